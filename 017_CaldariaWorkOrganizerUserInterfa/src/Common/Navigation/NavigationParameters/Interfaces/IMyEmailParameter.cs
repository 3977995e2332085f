/*
 * Carries data for opening the email view: subject, a description text, recipient address,
 * attachment file paths, a task ID and the navigation tag.
 */
using System.Collections.Generic;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces
{

	public interface IMyEmailParameter
	{
		NaviagtionParameterType? NaviagtionParameterType { get; set; }
		string Subject { get; set; }
		string DescriptionSolution { get; set; }
		string ToEmail { get; set; }
		List<string> AttachmentPaths { get; set; }
		long TaskID { get; set; }
	}
}
