/*
 * Names the two directions between a source and a target in the document viewer.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
    public enum Direction
    {
        SourceToTarget,
        TargetToSource
    }
}
