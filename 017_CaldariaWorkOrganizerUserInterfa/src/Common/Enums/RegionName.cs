namespace Caldaria.WorkOrganizer.UserInterface.Common.Enums
{
    /// <summary>
    /// 1 : Information Panel Region
    /// 2 : Command Panel Region
    /// </summary>
    public enum RegionName
    {
        /// <summary>
        /// Values are implicit: InformationPanelRegion is 0 and CommandPanelRegion is 1.
        /// </summary>
        InformationPanelRegion,
        CommandPanelRegion
    }
}
