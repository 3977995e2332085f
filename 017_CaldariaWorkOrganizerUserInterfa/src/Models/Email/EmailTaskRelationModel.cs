/*
 * Holds one task linked to an email for binding. Setting TaskID or TaskName raises
 * TaskRelationName, which formats both: TaskID 7 with TaskName Report gives "(7) Report".
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    public class EmailTaskRelationModel : BaseViewModel
    {
        private string _taskName;
        private long _taskID;

        public EmailTaskRelationModel()
        {

        }

        public long TaskID
        {
            get
            {
                return _taskID;
            }

            set
            {
                _taskID = value;
                OnPropertyChanged("TaskID");
                OnPropertyChanged("TaskRelationName");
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
                OnPropertyChanged("TaskName");
                OnPropertyChanged("TaskRelationName");
            }
        }

        public string TaskRelationName
        {
            get
            {
                return $"({TaskID}) {TaskName}";
            }
        }

        /// <summary>
        /// Only code in the same assembly can set Index, and changing it raises no notification.
        /// </summary>
        public int Index { get; internal set; }
    }
}
