/*
 * Navigation data for a project: numeric ID, GUID, a nullable public flag and a task ID, beside
 * the parameter type inherited from NavigationParameter.
 */
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters
{
   public class MyProjectsParameter : NavigationParameter, IMyProjectsParameter
    {
        #region constructors
        public MyProjectsParameter() {}
        #endregion
        #region Properties
        public long ProjectID
        {
            get; set;
        }

        public Boolean? IsPublicProject
        { 
            get; 
            set; 
        }

        public Guid ProjectGUID { get; set; }

        public long TaskID { get; set; }
        #endregion
    }
}
