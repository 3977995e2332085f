/*
 * Lists the two connection states, Connected at 0 and Disconnected at 1, each with a title-panel
 * text key in its Description attribute.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Enums
{
	/// <summary>
	/// User connection status.
	///1 : Connected
	///2 : Disconnected
	/// </summary>
	public enum ConnectionStatusEnum
    {
        [Description("TitlePanel.Enum.ConnectionStatusEnum.Connected")]
        Connected = 0,
        [Description("TitlePanel.Enum.ConnectionStatusEnum.Disconnected")]
        Disconnected = 1
    }
}
