/*
 * Holds one user's capacity figures for a sprint and derives day and hour views of them for
 * display. The maximum effort is stored in minutes and the reserved effort (meetings, unplanned
 * tasks, support) in hours. The derived values divide by 60 and by WorkTimeProDayMiddle, the hours
 * of a working day, then round to two decimals. Each effort setter notifies every derived property
 * that depends on it, so the over-capacity flag RealEffortOfUserIsBiggerThanAllowedEffort follows
 * changes to any effort input.
 */
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Sprint
{
    public class UserSprintModel : BaseViewModel
    {
        private string _nameLastName;
        /// <summary>
        /// Backs UserMaxEffortInSprintInMinutes, so the value is in minutes.
        /// </summary>
        private double _userMaxEffortInSprint;
        /// <summary>
        /// Backs UserEffortMeetingsNotPlannedTasksSupportEtcInHours, so the value is in hours. The
        /// derived properties multiply it by 60 before subtracting it from minutes.
        /// </summary>
        private int _userEffortMeetingsNotPlannedTasksSupportEtc;
        private int _countOfFreeDaysOfAUserInSprint;
        private double _userRealEffortInSprintInDays;

        public long ID { get; set; }

        public string NameLastName
        {
            get => _nameLastName;
            set
            {
                if (value == _nameLastName)
                    return;

                _nameLastName = value;
                OnPropertyChanged("NameLastName");
                OnPropertyChanged("NameLastNameShortText");
            }
        }

        /// <summary>
        /// Null becomes empty. Names over 24 characters keep their first 21 plus "... ", so 30
        /// characters become 25.
        /// </summary>
        public string NameLastNameShortText
        {
            get
            {
                var item = NameLastName ?? "";
                if (item.Length > 24)
                {
                    item = item.Substring(0, 21) + "... ";
                }
                return item;
            }
        }

        public double UserMaxEffortInSprintInMinutes
        {
            get => _userMaxEffortInSprint;
            set
            {
                if (value == _userMaxEffortInSprint)
                    return;
                _userMaxEffortInSprint = value;
                OnPropertyChanged("UserMaxEffortInSprintInMinutes");
                OnPropertyChanged("UserMaxEffortInSprintInDays");
                OnPropertyChanged("UserMaxEffortInSprintInHours");
                OnPropertyChanged("UserMaxEffortInSprintInDaysMinusUserEffortMeetingsNotPlannedTasksSupportEtc");
                OnPropertyChanged("RealEffortOfUserIsBiggerThanAllowedEffort");
            }
        }

        /// <summary>
        /// Converts minutes to hours to days, e.g. 4800 minutes with an 8-hour day gives 4800 / 60
        /// / 8 = 10.00. A WorkTimeProDayMiddle of 0 makes the double division give infinity, or NaN
        /// when the minutes are also 0.
        /// </summary>
        public double UserMaxEffortInSprintInDays
        {
            get => System.Math.Round(UserMaxEffortInSprintInMinutes / 60 / WorkTimeProDayMiddle, 2);
        }

        /// <summary>
        /// Subtracts the reserved hours first, e.g. 4800 minutes and 16 reserved hours with an
        /// 8-hour day gives (4800 - 960) / 60 / 8 = 8.00.
        /// </summary>
        public double UserMaxEffortInSprintInDaysMinusUserEffortMeetingsNotPlannedTasksSupportEtc
        {
            get => System.Math.Round((UserMaxEffortInSprintInMinutes - (_userEffortMeetingsNotPlannedTasksSupportEtc * 60)) / 60 / WorkTimeProDayMiddle, 2);
        }

        public double UserMaxEffortInSprintInHours
        {
            get => System.Math.Round(UserMaxEffortInSprintInMinutes / 60, 2);
        }

        /// <summary>
        /// Compares real effort with the capacity left after reserved hours. 8.5 real days against
        /// 8.00 gives true, and equal values give false.
        /// </summary>
        public bool RealEffortOfUserIsBiggerThanAllowedEffort { get => UserRealEffortInSprintInDays > UserMaxEffortInSprintInDaysMinusUserEffortMeetingsNotPlannedTasksSupportEtc; }

        public int UserEffortMeetingsNotPlannedTasksSupportEtcInHours
        {
            get => _userEffortMeetingsNotPlannedTasksSupportEtc;
            set
            {
                // Clamps the input to the range from 0 to the sprint's maximum hours before the
                // equality check. For example, -5 becomes 0, and with 37.5 maximum hours, 40
                // becomes 37 because the cast truncates.
                if (value < 0)
                    value = 0;

                if (value > UserMaxEffortInSprintInHours)
                    value = (int)UserMaxEffortInSprintInHours;

                if (value == _userEffortMeetingsNotPlannedTasksSupportEtc)
                    return;

                _userEffortMeetingsNotPlannedTasksSupportEtc = value;
                OnPropertyChanged("UserEffortMeetingsNotPlannedTasksSupportEtcInHours");
                OnPropertyChanged("UserMaxEffortInSprintInMinutes");
                OnPropertyChanged("UserMaxEffortInSprintInDays");
                OnPropertyChanged("UserMaxEffortInSprintInHours");
                OnPropertyChanged("UserMaxEffortInSprintInDaysMinusUserEffortMeetingsNotPlannedTasksSupportEtc");
                OnPropertyChanged("RealEffortOfUserIsBiggerThanAllowedEffort");
            }
        }

        public int CountOfFreeDaysOfAUserInSprint
        {
            get => _countOfFreeDaysOfAUserInSprint;
            set
            {
                if (value == _countOfFreeDaysOfAUserInSprint)
                    return;

                _countOfFreeDaysOfAUserInSprint = value;
                OnPropertyChanged("CountOfFreeDaysOfAUserInSprint");
            }
        }

        public double UserRealEffortInSprintInDays
        {
            get => _userRealEffortInSprintInDays;
            set
            {
                if (value == _userRealEffortInSprintInDays)
                    return;

                _userRealEffortInSprintInDays = value;
                OnPropertyChanged("UserRealEffortInSprintInDays");
                OnPropertyChanged("RealEffortOfUserIsBiggerThanAllowedEffort");
            }
        }

        /// <summary>
        /// Setting it raises no notification, so day figures already shown are not refreshed when
        /// it changes.
        /// </summary>
        public double WorkTimeProDayMiddle { get; internal set; }

        public UserSprintModel()
        {
        }
    }
}
