namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// Pairs a year with the name to display for it.
    /// </summary>
    public class YearType
    {
        public int Year { get; set; }
        public string YearName { get; set; }
    }
}
