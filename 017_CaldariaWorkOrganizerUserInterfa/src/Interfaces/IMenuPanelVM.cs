/*
 * Backs the menu panel: user name and nullable role, with a read-only role name and has-value
 * flags for both. It also holds the current time and date as strings, the current language and
 * skin, the permissions manager, commands for managing users and permissions, and the version
 * text.
 */
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces
{
	public interface IMenuPanelVM
	{
		string UserName { get; set; }
		UserRole? UserRole { get; set; }
		string RoleName { get; }
		bool UserNameHasValue { get; }
		bool RoleNameHasValue { get; }
		string CurrentTime { get; set; }
		string CurrentDate { get; set; }
		CountryType CurrentLanguage { get; set; }
		IManagePermissions ManagePermissions { get; }
		ICommand ManageUsersCommand { get; }
		ICommand PermissionsCommand { get; }
		string ApplicationVersion { get; }
		SkinType? CurrentSkinType { get; set; }
	}
}
