namespace Caldaria.WorkOrganizer.BusinessLayout.Contracts
{
    /// <summary>
    /// The SQL Server database client. It serves ManageDatabase as an <see cref="IDatabaseClient"/>
    /// and ManageChatDatabase as an <see cref="IChatDatabaseClient"/>.
    /// </summary>
    public interface IDatabaseClientMsSQL : IDatabaseClient, IChatDatabaseClient
    {
    }
}
