namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// Pairs a month number with the name to display for it.
    /// </summary>
    public class MonthType
    {
        public int MonthNumber { get; set; }
        public string MonthName { get; set; }
    }
}
