/*
 * Navigation data for a calendar meeting, with subject, description, attachment paths and an email
 * ID beside the inherited parameter type.
 */
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters
{
    public class MyCalendarMeetingParameter : NavigationParameter, IMyCalendarMeetingParameter
    {
        #region constructors
        public MyCalendarMeetingParameter() 
        {
            // Starts with an empty list so paths can be added at once, though the nullable setter
            // still allows null.
            this.AttachmentPaths = new List<string>();
        }
        #endregion
        #region Properties
        public string? Subject {get; set;}
        public string? Description { get; set; }

        public List<string>? AttachmentPaths { get; set; }

        public long EmailID { get; set; }


        #endregion
    }
}
