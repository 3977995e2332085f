/*
 * Effort sizes numbered 0 to 10, each with a Project.Enums Description key.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum EffortType
    {
        [Description("Project.Enums.Null_0")]
        Null_0 = 0,
        /// <summary>
        /// The stored number is the member's rank, not the size in its name: XXXS_0125 is 1, S_1 is
        /// 4 and XL_5 is 7. Only XXL_8 happens to match, at 8, so compare efforts by their number
        /// rather than by parsing the name.
        /// </summary>
        [Description("Project.Enums.XXXS_0125_1h")]
        XXXS_0125 = 1,
        [Description("Project.Enums.XXS_0.25_2h")]
        XXS_025 = 2,
        [Description("Project.Enums.XS_0.5_4h")]
        XS_05 = 3,
        [Description("Project.Enums.S_1_8h_1d")]
        S_1 = 4,
        [Description("Project.Enums.M_2_16h_2d")]
        M_2 = 5,
        [Description("Project.Enums.L_3_24h_3d")]
        L_3 = 6,
        [Description("Project.Enums.XL_5_40h_5d")]
        XL_5 = 7,
        [Description("Project.Enums.XXL_8_64h_8d")]
        XXL_8 = 8,
        [Description("Project.Enums.XXXL_13_104h_13d")]
        XXXL_13 = 9,
        [Description("Project.Enums.XXXX_21_168_21d")]
        XXXX_21 = 10,
    }
}
