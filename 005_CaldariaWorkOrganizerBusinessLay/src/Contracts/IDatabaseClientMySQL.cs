namespace Caldaria.WorkOrganizer.BusinessLayout.Contracts
{
    /// <summary>
    /// The MySQL database client. It serves ManageDatabase as an <see cref="IDatabaseClient"/> and
    /// ManageChatDatabase as an <see cref="IChatDatabaseClient"/>.
    /// </summary>
    public interface IDatabaseClientMySQL : IDatabaseClient, IChatDatabaseClient
    {
    }
}
