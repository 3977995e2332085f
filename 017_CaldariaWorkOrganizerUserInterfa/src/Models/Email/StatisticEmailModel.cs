namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    /// <summary>
    /// Counts of the mails in the list the e-mail panel shows.
    /// </summary>
    public class StatisticEmailModel
    {
        public int AllEmailsCount { get; set; }

        public int UnreadEmailsCount { get; set; }
    }
}
