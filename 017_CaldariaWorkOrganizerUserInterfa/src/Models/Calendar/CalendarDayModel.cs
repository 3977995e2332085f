/*
 * Holds one user's entry for a single calendar day: the date, the presence type, a start hour, a
 * refresh flag, the user's display name and the day's meetings. Each setter stores its value and
 * calls OnPropertyChanged. The name setter also announces the shortened name derived from it, so
 * bindings to either text stay in step.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;



namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
    public class CalendarDayModel : BaseViewModel
    {
       

        private User _user;
        private PresenceType _presenceTypeDay;
        private DateTime _dayDateTime;

        private int _startHour;
        private bool _refresh;
        private string _userLastNAmeFirstName;


        public CalendarDayModel()
        {

        }

        public long UserID { get; set; }

        public DateTime DayDateTime
        {
            get { return _dayDateTime; }
            set
            {
                _dayDateTime = value;
                OnPropertyChanged(nameof(DayDateTime));
            }
        }

        public PresenceType PresenceTypeDay
        {
            get { return _presenceTypeDay; }
            set
            {
                // Only a real change is announced; assigning the current presence type again
                // raises nothing.
                if (!(value == _presenceTypeDay))
                {
                    _presenceTypeDay = value;
                    OnPropertyChanged(nameof(PresenceTypeDay));

                }


            }
        }

        public int StartHour
        {
            get { return _startHour; }
            set
            {
                _startHour = value;
                OnPropertyChanged(nameof(StartHour));
            }
        }

        public bool Refresh
        {
            get { return _refresh; }
            // There is no equality check, so assigning the same value still calls
            // OnPropertyChanged.
            set
            {
                _refresh = value;
                OnPropertyChanged(nameof(Refresh));
            }
        }

        public string UserLastNAmeFirstName
        {
            get { return _userLastNAmeFirstName; }
            set
            {
                _userLastNAmeFirstName = value;
                OnPropertyChanged(nameof(UserLastNAmeFirstName));
                // ShortUserLastNAmeFirstName has no setter of its own, so this is the only place
                // its change is announced.
                OnPropertyChanged(nameof(ShortUserLastNAmeFirstName));
            }
        }


        public string ShortUserLastNAmeFirstName
        {
            get
            {
                // Null becomes empty. Names over 46 chars are cut to 43 plus "... ", so 50 chars
                // gives 47. A name of exactly 46 chars is kept whole.
                string result = UserLastNAmeFirstName ?? "";
                if (result.Length > 46)
                {
                    result = result.Substring(0, 43) + "... ";
                }
                return result;
            }
        }

        /// <summary>
        /// This plain auto-property stays null until assigned, and changes to it raise no
        /// notification.
        /// </summary>
        public List<MeetingModel> Meetings { get; set; }

    }
}
