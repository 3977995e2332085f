/*
 * Navigation data for a binder: its numeric ID, its GUID and a nullable public flag, beside the
 * parameter type inherited from NavigationParameter.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters
{
    using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
    using System;

    public class MyBindersParameter : NavigationParameter, IMyBindersParameter
    {
        #region constructors
        public MyBindersParameter() { }
        #endregion
        #region Properties
        public long BinderID
        {
            get; set;
        }

        public Boolean? IsPublicBinder 
        { 
            get; 
            set; 
        }
        public Guid BinderGUID
        {
            get; set;
        }
        #endregion
    }
}
