/*
 * Holds the user list as an observable collection, so bound lists update on add and remove, plus
 * an add-user button selection flag.
 */
using System.Collections.ObjectModel;
using Caldaria.WorkOrganizer.UserInterface.Models;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings
{
	public interface IManageUsersVM
	{
		ObservableCollection<Models.User> Users { get; }
		bool IsAddUserButtonSelected { get; set; }
	}
}
