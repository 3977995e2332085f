/*
 * Pairs a nullable int Value with a ValueName string.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class NumberType
    {
        public int? Value { get; set; }
        public string ValueName { get; set; }
    }
}
