/*
 * Describes a user row by login, password and role, all as strings.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Models.Interfaces
{
	interface IUser
	{
		string Login { get; set; }
		string Password { get; set; }
		string Role { get; set; }
	}
}
