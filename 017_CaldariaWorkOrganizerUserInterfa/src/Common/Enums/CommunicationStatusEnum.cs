/*
 * Lists the two communication states, Active at 0 and Idle at 1, each with a title-panel text key
 * in its Description attribute.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Enums
{
	/// <summary>
	/// Communication Status
	///1 : Active
	///2 : Idle
	/// </summary>
	public enum CommunicationStatusEnum
    {
        [Description("TitlePanel.Enum.CommunicationStatusEnum.Active")]
        Active = 0,
        [Description("TitlePanel.Enum.CommunicationStatusEnum.Idle")]
        Idle = 1
    }
}
