namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// Pairs a year with the name to display for it.
    /// </summary>
    public class YearType
    {
        /// <summary>
        /// Stands for every year (year 0).
        /// </summary>
        public static readonly YearType All = new YearType { Year = 0, YearName = "All" };

        public int Year { get; set; }
        public string YearName { get; set; }
    }
}
