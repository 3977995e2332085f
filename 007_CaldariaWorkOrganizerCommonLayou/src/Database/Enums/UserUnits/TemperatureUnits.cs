/*
 * Temperature unit choices: Celsius 0, Kelvin 1, Fahrenheit 2, each key ending in its symbol; a
 * zero-initialised field reads Celsius.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits
{
    public enum TemperatureUnits
    {
        [Description("Common.Enum.TemperatureUnits.Degree_Celsius_(°C)")]
        DegreeCelsius = 0,
        [Description("Common.Enum.TemperatureUnits.Degree_Kelvin_(°K)")]
        DegreeKelvin,
        [Description("Common.Enum.TemperatureUnits.Degree_Fahrenheit_(°F)")]
        DegreeFahrenheit
    }
}
