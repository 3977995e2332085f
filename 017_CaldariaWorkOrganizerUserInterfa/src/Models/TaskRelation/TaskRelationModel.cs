/*
 * Presents a relation from the current task to another task. It derives shortened name,
 * responsible, date and description texts from RelationTask and Description. RelationTask is a
 * plain property, so the texts read from it are computed on each access and not notified when it
 * is replaced. Only the Description and RelationTaskId setters raise PropertyChanged.
 */
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Models.TaskRelation
{
    public class TaskRelationModel : BaseViewModel
    {
        private string _description;
        private string _relationTaskId;

        public TaskRelationModel()
        {
        }

        /// <summary>
        /// Requires RelationTask and its Name to be set. Names over 30 characters become their
        /// first 27 plus "... ".
        /// </summary>
        public string ShortNameRightPanel
        {
            get
            {
                var length = RelationTask.Name;

                if (length.Length > 30)
                    length = length.Substring(0, 27) + "... ";
                return length;
            }
        }

        public string ResponsibleShortText
        {
            get
            {
                // A null Responsible yields " ". Results over 24 characters keep their first 21
                // plus "... ".
                var length = RelationTask.Responsible?.FirstName + " " + RelationTask.Responsible?.LastName;

                if (length.Length > 24)
                    length = length.Substring(0, 21) + "... ";
                return length;
            }
        }

        public string CreatedDateText
        {
            // CreatedDate is nullable; when it is null both parts are empty and the result is " ".
            get { return RelationTask.CreatedDate?.ToShortDateString() + " " + RelationTask.CreatedDate?.ToShortTimeString(); }
        }

        /// <summary>
        /// A null Description stays null, because the lifted comparison is false. "Blocks the
        /// release" (18 characters) becomes "Blocks the... ".
        /// </summary>
        public string ShortDescription
        {
            get
            {
                var length = Description;
                if (length?.Length > 13)
                    length = length.Substring(0, 10) + "... ";
                return length;
            }
        }

        public long ID { get; set; }

        public string RelationTaskId
        {
            get => _relationTaskId;
            set
            {
                _relationTaskId = value;
                OnPropertyChanged("RelationTaskId");
            }
        }

        public virtual CommonLayout.Database.Models.Taask RelationTask { get; set; }

        public CommonLayout.Database.Enums.TaskRelationType TaskRelationType { get; set; }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged("Description");
                OnPropertyChanged("ShortDescription");
            }
        }

        public long? CurrentTaskId { get; set; }
        public CommonLayout.Database.Models.Taask CurrentTask { get; set; }
        public System.Guid GUID { get; set; }
        public int Index { get; internal set; }
    }
}
