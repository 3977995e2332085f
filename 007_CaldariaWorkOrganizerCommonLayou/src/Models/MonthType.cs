namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// Pairs a month number with the name to display for it.
    /// </summary>
    public class MonthType
    {
        /// <summary>
        /// Stands for every month (month number 0).
        /// </summary>
        public static readonly MonthType All = new MonthType { MonthNumber = 0, MonthName = "All" };

        public int MonthNumber { get; set; }
        public string MonthName { get; set; }
    }
}
