namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// The kind of record a log entry is about.
    /// </summary>
    public enum LogRecordType
    {
        Binder = 0,
    }
}
