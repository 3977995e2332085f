/*
 * Carries data for opening a calendar meeting: subject, description, a list of attachment file
 * paths, an email ID and the navigation tag.
 */
using System.Collections.Generic;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces
{
	public interface IMyCalendarMeetingParameter
	{
		NaviagtionParameterType? NaviagtionParameterType { get; set; }
		string Subject { get; set; }
		string Description { get; set; }
		List<string> AttachmentPaths { get; set; }
		long EmailID { get; set; }
	}
}
