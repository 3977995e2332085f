using Caldaria.WorkOrganizer.Common.Enums;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// This interface was implemented because of a problem with an update.
    /// There were some problems to make an update in a standard way. With
    /// this solution there are no more problems with an update.
    /// This interface must be implemented in every ViewModel.
    /// </summary>
    public interface IBaseMvvmViewModel
    {
        /// <summary>
        /// The type of the pattern panel.
        /// </summary>
        PanelType PatternPanelType { get; }

        /// <summary>
        /// The title of the panel.
        /// </summary>
        string ViewTitle { get; }
    }
}
