using System;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// This interface gives the possibility to send
    /// an alarm to an another user in the team organizer application
    /// or to jump automaticaly to a plugin.
    /// </summary>
    public interface INavigationAlarm
    {
        /// <summary>
        /// This method sends an alarm information to the another user.
        /// </summary>
        /// <param name="toUserID">User id to that person to what the alarm should be sended.</param>
        /// <param name="description">An alarm message.</param>
        void SendAlarm(long toUserID, string description);

        /// <summary>
        /// This method sends an alarm information to the another user.
        /// </summary>
        /// <param name="toUserID">User id to that person to what the alarm should be sended.</param>
        /// <param name="description">An alarm message.</param>
        /// <param name="gotoView">The type of the view of this what the alarm is send and when the user
        ///  is going to that window the gotoview presses that window.</param>
        void SendAlarm(long toUserID, string description, Type gotoView);
    }
}
