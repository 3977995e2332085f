using Caldaria.WorkOrganizer.Common.Enums;

namespace Caldaria.WorkOrganizer.Common.CalendarInterfaces
{
    /// <summary>
    /// This interface gives the possibility to an another plugin to
    /// return text to the calendar meeting description.
    /// </summary>
    public interface IAddTextToCalendarMeetingDescription
    {
        #region Public Methods

        /// <summary>
        /// Returns the text to the calendar meeting description.
        /// </summary>
        /// <returns>A text that sould be added to the calendar meeting description.</returns>
        string ReturnTextToCalendarMeetingDescription();

        #endregion Public Methods

        #region Public properties

        /// <summary>
        /// The button number of the calendar meeting link
        /// </summary>
        CalendarMeetingLinkButtonType ButtonNumber
        {
            // ButtonNumber is one of three enum values, 0 to 2; any other cast integer matches
            // none of the named buttons.
            get; set;
        }

        #endregion Public properties
    }
}
