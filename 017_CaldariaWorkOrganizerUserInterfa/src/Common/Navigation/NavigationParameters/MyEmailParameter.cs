/*
 * Navigation data for an email: subject, description text, recipient address, attachment paths and
 * a task ID, beside the parameter type inherited from NavigationParameter.
 */
using System.Collections.Generic;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters
{
    public class MyEmailParameter : NavigationParameter, IMyEmailParameter
    {
        #region constructors
        public MyEmailParameter() 
        {
            // Starts with an empty list so paths can be added at once, though the nullable setter
            // still allows null.
            this.AttachmentPaths = new List<string>();
        }
        #endregion
        #region propertis
        public string? Subject {get; set;}
        /// <summary>
        /// This is the initial description
        /// </summary>
        public string? DescriptionSolution { get; set; }
        public string? ToEmail { get; set; }

        public List<string>? AttachmentPaths { get; set; }
        public long TaskID { get; set; }

        #endregion
    }
}
