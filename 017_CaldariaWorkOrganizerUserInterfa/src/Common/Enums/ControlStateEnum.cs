/*
 * Lists the two control states, Local at 0 and Remote at 1, each with a title-panel text key in
 * its Description attribute.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Enums
{
	/// <summary>
	/// Control State
	/// 1 : Local
	/// 2 : Remote
	/// </summary>
	public enum ControlStateEnum
    {
        [Description("TitlePanel.Enum.ControlStateEnum.Local")]
        Local = 0,
        [Description("TitlePanel.Enum.ControlStateEnum.Remote")]
        Remote = 1
    }
}
