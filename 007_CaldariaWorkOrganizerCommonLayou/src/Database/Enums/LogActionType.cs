namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// What was done with the record a log entry is about.
    /// </summary>
    public enum LogActionType
    {
        View = 0,
    }
}
