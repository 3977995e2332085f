/*
 * Holds the observable permission list, the selected user role and a flag that enables the save
 * button.
 */
using System.Collections.ObjectModel;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models.Permission;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings
{
	public interface IPermissionsVM
	{
		ObservableCollection<Permission> Permissions { get; }
		UserRole SelectedUserRole { get; set; }
		bool IsSaveButtonEnabled { get; set; }
	}
}
