namespace Caldaria.WorkOrganizer.Common.Enums
{
    /// <summary>
    /// Country typess
    /// </summary>
    public enum CountryType
    {
        /// <summary>
        /// A default.
        /// </summary>
        Default = 0,

        /// <summary>
        /// A China.
        /// </summary>
        China = 1,

        /// <summary>
        /// A Russia.
        /// </summary>
        Russia = 2,

        /// <summary>
        /// A Germany.
        /// </summary>
        Germany = 3,

        /// <summary>
        /// A France.
        /// </summary>
        France = 4,

        /// <summary>
        /// A Mexico.
        /// </summary>
        Mexico = 5,

        /// <summary>
        /// A Poland.
        /// </summary>
        Poland = 6,

        /// <summary>
        /// A United Kingdom.
        /// </summary>
        UnitedKingdom = 7,

        /// <summary>
        /// A Spain.
        /// </summary>
        Spain = 8,

        /// <summary>
        /// A India.
        /// </summary>
        India = 9,

        /// <summary>
        /// A Egypt.
        /// </summary>
        Egypt = 10,

        /// <summary>
        /// A Portugal.
        /// </summary>
        Portugal = 11,

        /// <summary>
        /// A Indonesia.
        /// </summary>
        Indonesia = 12,

        /// <summary>
        /// A Japan.
        /// </summary>
        Japan = 13,

        /// <summary>
        /// A Somalia.
        /// </summary>
        Somalia = 14,

        /// <summary>
        /// A Nigeria.
        /// </summary>
        Nigeria = 15,

        /// <summary>
        /// A Turkey.
        /// </summary>
        Turkey = 16,

        /// <summary>
        /// A Vietnam.
        /// </summary>
        Vietnam = 17,

        /// <summary>
        /// A Korea.
        /// </summary>
        Korea = 18,

        /// <summary>
        /// A Italy.
        /// </summary>
        Italy = 19,

        /// <summary>
        /// A Israel.
        /// </summary>
        Israel = 20,

        /// <summary>
        /// A Ukraine.
        /// </summary>
        Ukraine = 21
    }
}
