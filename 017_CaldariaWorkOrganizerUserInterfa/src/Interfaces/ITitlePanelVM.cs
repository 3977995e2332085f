/*
 * Extends the light-status contract with title panel state: a way to add a notification, an
 * application-running flag, a refresh call, and the communication, connection and light statuses.
 */
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces
{
	public interface ITitlePanelVM : ITitlePanelLightStatus
	{
		void AddNotification(string notification);
		bool IsApplicationRunning { get; set; }
		void Refresh();
		CommunicationStatusEnum CommunicationStatus { get; set; }
		ConnectionStatusEnum ConnectionStatus { get; set; }		
		LightStatus LightStatus { get; set; }
	}
}
