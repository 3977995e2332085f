/*
 * Carries no data of its own; only the inherited parameter type and the IMySupportParameter
 * interface set it apart from the base class.
 */
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters
{
    public class MySupportParameter : NavigationParameter, IMySupportParameter
    {
        #region constructors
        public MySupportParameter() { }
        #endregion
        #region Properties

        #endregion
    }
}
