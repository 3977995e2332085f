/*
 * Describes one permission row: its index, read-only title and description, the permission value
 * and an enabled flag.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Interfaces
{
	interface IPermission
	{
		int Index { get; set; }
		string UserPermissionTitle { get; }
		string UserPermissionDescription { get; }
		UserPermission UserPermission { get; set; }
		bool IsPermissionEnabled { get; set; }
	}
}
