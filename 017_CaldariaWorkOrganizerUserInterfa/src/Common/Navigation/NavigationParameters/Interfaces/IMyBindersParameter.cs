/*
 * Carries a binder's numeric ID and GUID, the navigation tag and a nullable public flag, so that
 * flag can be left unset.
 */
using System;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces
{
	public interface IMyBindersParameter
	{
		long BinderID { get; set; }
		Guid BinderGUID { get; set; }
		NaviagtionParameterType? NaviagtionParameterType { get; set; }
		bool? IsPublicBinder { get; set; }
	}
}
