/*
 * Carries a project's ID and GUID, a task ID, a nullable public flag and the navigation tag for
 * opening the projects view.
 */
using System;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces
{
	public interface IMyProjectsParameter
	{
		long ProjectID { get; set; }
		Guid ProjectGUID { get; set; }
		NaviagtionParameterType? NaviagtionParameterType { get; set; }
		bool? IsPublicProject { get; set; }
		long TaskID { get; set; }
	}
}
