/*
 * Holds the bindable state of one day cell: its date, day number, the current date, a note text,
 * and flags for note presence, notes before today, free day and visibility. Every setter raises a
 * change notification on every assignment. The flags are stored values set by the caller; nothing
 * here derives them from the dates.
 */
using System;
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Models.CalendarNote
{
    /// <summary>
    /// One day cell of the document viewer's calendar of notes.
    /// </summary>
    public class CalendarNoteModel : BaseViewModel
    {
        /// <summary>
        /// Until set, both dates are DateTime.MinValue, DayNumber is 0, Description is null and
        /// every flag is false, so a new cell starts hidden.
        /// </summary>
        private DateTime _date;
        private int _dayNumber;
        private DateTime _dateToday;
        private string _description;
        private bool _hasNote;
        private bool _hasNoteBeforeCurrentDay;
        private bool _isFreeDay;
        private bool _isVisible;

        /// <summary>
        /// Date of the note a search result came from.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set
            {
                _date = value;
                OnPropertyChanged(nameof(Date));
            }
        }

        /// <summary>
        /// Stored apart from Date; nothing here keeps the two in step.
        /// </summary>
        public int DayNumber
        {
            get { return _dayNumber; }
            set
            {
                _dayNumber = value;
                OnPropertyChanged(nameof(DayNumber));
            }
        }

        /// <summary>
        /// Each cell holds its own copy of the current date, set by the caller.
        /// </summary>
        public DateTime DateToday
        {
            get { return _dateToday; }
            set
            {
                _dateToday = value;
                OnPropertyChanged(nameof(DateToday));
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public bool HasNote
        {
            get { return _hasNote; }
            set
            {
                _hasNote = value;
                OnPropertyChanged(nameof(HasNote));
            }
        }

        /// <summary>
        /// Set from outside and not computed here from Date, DateToday or HasNote.
        /// </summary>
        public bool HasNoteBeforeCurrentDay
        {
            get { return _hasNoteBeforeCurrentDay; }
            set
            {
                _hasNoteBeforeCurrentDay = value;
                OnPropertyChanged(nameof(HasNoteBeforeCurrentDay));
            }
        }

        public bool IsFreeDay
        {
            get { return _isFreeDay; }
            set
            {
                _isFreeDay = value;
                OnPropertyChanged(nameof(IsFreeDay));
            }
        }

        /// <summary>
        /// False for the empty cells before the first day of the month.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }
    }
}
