/*
 * Lists alarm categories numbered 0 to 11. Each number is given explicitly, so reordering the
 * lines does not change any stored value.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum AlarmType
    {
        [Description("Common.Enums.UserAlarm")]
        UserAlarm = 0,
        [Description("Common.Enums.TeamAlarm")]
        TeamAlarm = 1,
        [Description("Common.Enums.Message")]
        Message = 2,
        [Description("Common.Enums.ITAlarm")]
        ITAlarm = 3,
        [Description("Common.Enums.OrganisationAlarm")]
        OrganisationAlarm = 4,
        [Description("Common.Enums.ProjectAlarm")]
        ProjectAlarm = 5,
        [Description("Common.Enums.OrganisationOrIt")]
        OrganisationOrIt = 6,
        [Description("Common.Enums.Idea")]
        Idea = 7,
        [Description("Common.Enums.Personal")]
        Personal = 8,
        [Description("Common.Enums.WriteText")]
        WriteText = 9,
        /// <summary>
        /// ObservableObject and Both carry no Description attribute, unlike members 0 to 9.
        /// </summary>
        ObservableObject = 10,
        Both = 11,
    }
}
