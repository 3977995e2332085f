/*
 * Represents one project sprint with a start, a duration and a derived end date, plus flags for
 * current, future and gap display. Setting StartDate or DurationInDays recomputes EndDate. Setting
 * EndDate raises its text forms and the remaining-day figures, so a single assignment updates
 * every bound date. All notifying setters raise on each assignment, whether or not the value
 * changed.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using System;
using ProjectModel = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Project;

namespace Caldaria.WorkOrganizer.UserInterface.Models.ProjectSprint
{
	public class ProjectSprintModel : BaseViewModel
	{
        private string _sprintName;
        private DateTime _startDate;
        private int _durationInDays;
        private bool _isCurrenSprint;
        private DateTime _endDate;
        private string _description;
        private bool _isCurrentOrFutureSprint;
        private bool _isGapBetween;

        public ProjectSprintModel()
		{
		}

		public long ID { get; set; }

        public string SprintName
        {
            get => _sprintName;

            set
            {
                _sprintName = value;
                OnPropertyChanged(nameof(SprintName));
            }
        }

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                OnPropertyChanged(nameof(StartDate));
                OnPropertyChanged(nameof(StartDateShortText));
                // EndDate is assigned through its setter rather than the field, which is what
                // raises the end-date text and LeftDaysInSprint notifications.
                EndDate = GetEndDate();
            }
        }

        public string StartDateShortText => StartDate.Date.ToShortDateString();

        public int DurationInDays
        {
            get => _durationInDays;
            set
            {
                _durationInDays = value;
                OnPropertyChanged(nameof(DurationInDays));
                OnPropertyChanged(nameof(DurationInDaysText));
                // Setting StartDate then DurationInDays, or the reverse, ends at the same EndDate,
                // because each setter recomputes it from both current values.
                EndDate = GetEndDate();
            }
        }
        public string DurationInDaysText => DurationInDays.ToString();

        private DateTime GetEndDate()
        {
            // Drops the time of day before adding the days, so a start at 14:30 with a duration of
            // 10 ends at midnight ten days after the start day.
            var newDateTimeWithoutHours = new DateTime(this.StartDate.Year, this.StartDate.Month, this.StartDate.Day);
            return newDateTimeWithoutHours.AddDays(this.DurationInDays);
        }


        public bool IsCurrentOrFutureSprint
        {
            get => _isCurrentOrFutureSprint;
            set
            {
                _isCurrentOrFutureSprint = value;
                OnPropertyChanged(nameof(IsCurrentOrFutureSprint));
            }
        }
        public bool IsGapBetween
        {
            get => _isGapBetween;
            set
            {
                _isGapBetween = value;
                OnPropertyChanged(nameof(IsGapBetween));
            }
        }

        public bool IsCurrenSprint
        {
            get => _isCurrenSprint;
            set
            {
                _isCurrenSprint = value;
                OnPropertyChanged(nameof(IsCurrenSprint));
            }
        }

        /// <summary>
        /// A direct assignment here lasts only until StartDate or DurationInDays is next set, which
        /// overwrites it.
        /// </summary>
        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                OnPropertyChanged(nameof(EndDate));
                OnPropertyChanged(nameof(EndDateText));
                OnPropertyChanged(nameof(EndDateShortText));
                OnPropertyChanged(nameof(LeftDaysInSprint));
                OnPropertyChanged(nameof(SprintIsInTime));
            }
        }



        public string EndDateText => EndDate.Date.ToLongDateString();
        public string EndDateShortText => EndDate.Date.ToShortDateString();

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public double LeftDaysInSprint
        {
            get
            {
                // Counts from midnight today, so an EndDate three days ahead gives 3, and an
                // EndDate today or in the past gives 0. A time-of-day part in a directly set
                // EndDate yields a fraction.
                var result =  (EndDate - DateTime.Today).TotalDays;
                return result > 0 ? result : 0;
            }
        }

        public bool SprintIsInTime
        {
            get
            {
                var result = LeftDaysInSprint;
                // True only while EndDate lies after today. Because both values depend on the
                // clock, a change of day raises no notification.
                return result > 0;
            }
        }
        public long? ProjectId { get; set; }
        public ProjectModel Project { get; set; }
        public int Index { get; internal set; }
    }
}
