/*
 * Holds a task's ID and name and shows them as one combined label. Each setter signals its own
 * property and also TaskRelationName, because that label has no field of its own and is rebuilt
 * from both values on every read.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    public class CalendarTaskRelationModel : BaseViewModel
    {
        public CalendarTaskRelationModel() { }
        private string _taskName;
        private long _taskID;
        public long TaskID { get
            {
                return _taskID;
            }
            set
            {
                _taskID = value;
                this.OnPropertyChanged("TaskID");
                this.OnPropertyChanged("TaskRelationName");
            }
        }
        public string TaskName
        {
            get
            {
                return _taskName;
            }
            set
            {
                _taskName = value;
                this.OnPropertyChanged("TaskName");
                this.OnPropertyChanged("TaskRelationName");
            }
        }

        public string TaskRelationName
        {
            get
            {
                // Example: TaskID 42 and TaskName "Report" give "(42) Report". A null name gives
                // "(42) " with the trailing space kept, and an unset ID shows as 0.
                return string.Format("({0}) {1}",TaskID,TaskName);
            }
        }
        /// <summary>
        /// Only code in this assembly can set Index, and setting it signals nothing.
        /// </summary>
        public int Index { get; internal set; }
    }
}
