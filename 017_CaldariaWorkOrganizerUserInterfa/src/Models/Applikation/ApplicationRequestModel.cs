/*
 * Holds one request entry for an application: who asked and when, the permission requested, the
 * entry's own decision and the decision of each responsible user. Field-backed setters other than
 * DecisionType skip repeated values before announcing themselves, while the DecisionType setter
 * announces only itself. The boolean properties are computed on each read from DecisionType, and
 * some also from ProjectResponsibles matched against CurrentLoggedUserID. CurrentLoggedUserID and
 * the responsibles therefore need to be filled before those flags are read.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Applikation
{
    public class ApplicationRequestModel : BaseViewModel
    {
        private DateTime _updatedDate;
        private DecisionType _decisionType;
        private string _index;
        private string _name;
        private string _requestedBy;
        private string _requestedByTooltip;
        private bool _isEditorUser;
        private bool _isPermissionNeeded;

        /// <summary>
        /// Starts empty rather than null; the flags below still check for null because the setter
        /// accepts it.
        /// </summary>
        public ICollection<ApplicationResponsible> ProjectResponsibles { get; set; } = new Collection<ApplicationResponsible>();

        public ApplicationRequestModel()
        {

        }

        public long ID { get; set; }
        public long CurrentLoggedUserID { get; set; }
        public Guid GUID { get; set; }
        public bool? IsPublicBinder { get; set; }
        public DateTime UpdatedDate
        {
            get
            {
                return _updatedDate;
            }

            set
            {
                // Equal values return early, so assigning the same date again raises no notice.
                if (value == _updatedDate)
                {
                    return;
                }

                _updatedDate = value;
                OnPropertyChanged("UpdatedDate");
            }
        }

        public bool IsEditorUser
        {
            get
            {
                return _isEditorUser;
            }

            set
            {
                if (value == _isEditorUser)
                {
                    return;
                }

                _isEditorUser = value;
                OnPropertyChanged("IsEditorUser");
            }
        }
        public bool IsPermissionNeeded
        {
            get
            {
                return _isPermissionNeeded;
            }

            set
            {
                if (value == _isPermissionNeeded)
                {
                    return;
                }

                _isPermissionNeeded = value;
                OnPropertyChanged("IsPermissionNeeded");
            }
        }

        public string RequestedBy
        {
            get
            {
                return _requestedBy;
            }

            set
            {
                if (value == _requestedBy)
                {
                    return;
                }

                _requestedBy = value;
                OnPropertyChanged("RequestedBy");
            }
        }

        public string RequestedByTooltip
        {
            get
            {
                return _requestedByTooltip;
            }

            set
            {
                if (value == _requestedByTooltip)
                {
                    return;
                }

                _requestedByTooltip = value;
                OnPropertyChanged("RequestedByTooltip");
            }
        }
        public string UpdatedDateString
        {
            get
            {
                // Formatted with the current culture's short date pattern on each read, and has no
                // notice of its own.
                return this.UpdatedDate.ToShortDateString();
            }
        }
        public DecisionType DecisionType
        {
            get
            {
                return _decisionType;
            }

            set
            {
                // Only DecisionType is announced; the flags below that are derived from it are not
                // named here.
                _decisionType = value;
                OnPropertyChanged("DecisionType");
            }
        }

        public bool AbsenceRequestIsInEnabled
        {
            get
            {
                // False only for Delete; every other decision, including Accepted and Declined,
                // gives true.
                if (this.DecisionType == DecisionType.Delete)
                {
                    return false;
                }

                return true;
            }
        }

        public bool BinderRequesDeletetIsNotInProgress
        {
            get
            {
                // Uses the same test as AbsenceRequestIsInEnabled: false only when the entry's
                // decision is Delete.
                if (this.DecisionType == DecisionType.Delete)
                {
                    return false;
                }

                return true;
            }
        }


        public bool IsImmeditallyBinderRequestEnabled
        {
            get
            {
                // True for any decision other than Accepted or Declined, for example Delete or
                // Irrelevant.
                if (this.DecisionType != DecisionType.Accepted
                    &&
                 this.DecisionType != DecisionType.Declined
                 )
                {
                    return true;
                }

                return false;
            }
        }
        public bool BinderRequesDeletetIsNotRequested
        {
            get
            {
                // Each early return gives true once no pending delete by the current user is
                // found: there are no responsibles, there is no entry for the user, or that
                // entry's decision is not Delete. Every responsible needs a non-null User, since
                // its ID is read.
                if (this.ProjectResponsibles == null || this.ProjectResponsibles.Count == 0) { return true; };
                var retVal =
            this.ProjectResponsibles.FirstOrDefault(x => x.User.ID == this.CurrentLoggedUserID);
                if (retVal == null) { return true; };
                if (retVal.DecisionType != DecisionType.Delete) { return true; };

                // Reached only when the user's own entry is Delete. The result is false when the
                // entry's decision is Delete or Accepted and true otherwise, so an entry with
                // Declined still gives true.
                if (this.DecisionType != DecisionType.Delete && this.DecisionType != DecisionType.Accepted)
                {
                    return true;
                }

                return false;
            }
        }

        public bool BinderRequesAcceptIsNotDeclinedButAccepted
        {
            get
            {
                // Accepted or Declined entries give false, Irrelevant entries defer to
                // UserSetTheStateByYourselv, and any other decision gives true. For example, an
                // Irrelevant entry where every other responsible Accepted and the current user
                // Declined gives true. ProjectResponsibles must be non-null for Irrelevant
                // entries, because the helper iterates it without a null check.
                if (this.DecisionType == DecisionType.Accepted || this.DecisionType == DecisionType.Declined)
                {
                    return false;
                }
                else
                {
                    if (this.DecisionType == DecisionType.Irrelevant)
                    {
                        if (UserSetTheStateByYourselv(this.ProjectResponsibles))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                    return false;
                }

            }
        }

        /// <summary>
        /// Expects a non-null collection; without an entry for CurrentLoggedUserID it gives false. It returns
        /// false as soon as any other responsible is Irrelevant or Declined. Otherwise it is true
        /// when the current user's own decision is Accepted, Irrelevant or Declined. Example:
        /// others all Accepted and the user Declined gives true; one other Irrelevant gives false.
        /// </summary>
        private bool UserSetTheStateByYourselv(ICollection<ApplicationResponsible> binderResponsibles)
        {
            // Reads item.User.ID for every entry, so an entry with a null User stops the method
            // with an exception instead of being skipped.
            foreach (var item in binderResponsibles)
            {
                if (item.User.ID != this.CurrentLoggedUserID)
                {
                    if (item.DecisionType == DecisionType.Irrelevant || item.DecisionType == DecisionType.Declined)
                    {
                        return false;
                    }
                }
            }
            var currentUser = binderResponsibles.FirstOrDefault(x => x.User.ID == this.CurrentLoggedUserID);
            if (currentUser == null)
            {
                return false;
            }
            if (currentUser.DecisionType == DecisionType.Accepted || currentUser.DecisionType == DecisionType.Irrelevant || currentUser.DecisionType == DecisionType.Declined)
            {
                return true;
            }

            return false;
        }
        public string Index
        {
            get
            {
                return _index;
            }

            set
            {
                if (value == _index)
                {
                    return;
                }

                _index = value;
                OnPropertyChanged("Index");
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (value == _name)
                {
                    return;
                }

                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string PermissionTypeString
        {
            get
            {
                // Text comes from Helper.GetDescriptionFromEnumValue for the current
                // PermissionType on each read. PermissionType is a plain auto-property, so
                // changing it raises no notice for this text.
                return Helper.GetDescriptionFromEnumValue(this.PermissionType, typeof(PermissionType));
            }
        }

        public PermissionType PermissionType { get; set; }

        /// <summary>
        /// Both setters are limited to this assembly and raise no notice.
        /// </summary>
        public User RequestedByUser { get; internal set; }
        public long ApplikationID { get; internal set; }
    }
}
