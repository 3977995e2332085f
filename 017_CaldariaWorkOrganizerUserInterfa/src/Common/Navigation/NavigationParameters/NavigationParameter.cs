/*
 * Base class of every navigation parameter type here, holding only an optional parameter type;
 * null means none has been set. NavigationManager starts with a plain instance of it.
 */
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters
{
    public class NavigationParameter : INavigationParameter
    {
        public NavigationParameter() { }

        public NaviagtionParameterType? NaviagtionParameterType { get; set; }

    }
}
