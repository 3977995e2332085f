/*
 * Holds one absence request for binding, with editable fields whose setters raise PropertyChanged
 * through the base view model. The read-only flags are recomputed on every read from Status. The
 * user-specific flags also read the AbsenceResponsibles decisions, matched against
 * CurrentLoggedUserID. The private helper checks the other responsibles first and then the current
 * user's own entry, and it decides the accept flag only while Status is Pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using AbsenceResponsible = Caldaria.WorkOrganizer.CommonLayout.Database.Models.AbsenceResponsible;
using ICollection = System.Collections.Generic.ICollection<Caldaria.WorkOrganizer.CommonLayout.Database.Models.AbsenceResponsible>;

namespace Caldaria.WorkOrganizer.UserInterface.Models.AbsenceRequestModels
{
    public class AbsenceRequestModel : Caldaria.WorkOrganizer.CommonLayout.BaseViewModel
    {
        public long Index { get; set; }

        public long ID { get; set; }
        /// <summary>
        /// Compared against each responsible's User.ID to find the current user's own decision. The
        /// user-specific flags read it on every call, so it must be set before they are bound.
        /// </summary>
        public long CurrentLoggedUserID { get; set; }
        public Guid GUID { get; set; }
        private DateTime _updatedDate;
        private AbsenceDecisionType _status;

        public DateTime UpdatedDate
        {
            get => _updatedDate;
            set
            {
                // Returning early on an equal value stops unchanged assignments from raising
                // PropertyChanged. Every editable setter here follows this pattern except Status,
                // which always notifies.
                if (value == _updatedDate)
                    return;
                _updatedDate = value;
                OnPropertyChanged("UpdatedDate");
            }
        }
       private string _requestedBy;
        public string RequestedBy
        {
            get => _requestedBy;
            set
            {
                if (value == _requestedBy)
                    return;
                _requestedBy = value;
                OnPropertyChanged("RequestedBy");
            }
        }

        private string _requestedByTooltip;
        public string RequestedByTooltip
        {
            get => _requestedByTooltip;
            set
            {
                if (value == _requestedByTooltip)
                    return;
                _requestedByTooltip = value;
                OnPropertyChanged("RequestedByTooltip");
            }
        }

        public string UpdatedDateString => UpdatedDate.ToShortDateString();
        public AbsenceDecisionType Status { get => _status; set { _status = value; OnPropertyChanged("Status"); } }




        /// <summary>
        /// Both flags are false only once every responsible has accepted. Any other status,
        /// including declined by all, leaves them true.
        /// </summary>
        public bool AbsenceRequestIsInEnabled => Status != AbsenceDecisionType.AcceptedByAllResponsibles;
        public bool AbsenceRequesDeletetIsNotInProgress => Status != AbsenceDecisionType.AcceptedByAllResponsibles;

        public bool IsImmeditallyAbsenceEnabled { get
            {
                // True for every status other than Accepted and Declined, including Pending and
                // both all-responsibles outcomes.
                if (Status != AbsenceDecisionType.Accepted && Status != AbsenceDecisionType.Declined)
                {
                    return true;
                }
                return false;
            }
        }

        public bool AbsenceRequesDeletetIsNotRequested
        {
            get
            {
                // With no responsibles, or no entry for the current user, there is nothing to
                // block, so the flag is true.
                if (AbsenceResponsibles == null || AbsenceResponsibles.Count == 0)
                    return true;

                var decision = AbsenceResponsibles.FirstOrDefault(x => x.User.ID == CurrentLoggedUserID);
                if (decision is null)
                    return true;


                // False only when the current user's own entry is DeclinedByAllResponsibles and
                // the whole request is closed as accepted or declined by all. For example, a
                // Pending status with that entry still gives true.
                return  !(decision.AbsenceDecisionType == AbsenceDecisionType.DeclinedByAllResponsibles)|| !(Status == AbsenceDecisionType.AcceptedByAllResponsibles||Status == AbsenceDecisionType.DeclinedByAllResponsibles);

                 

            }
        }
        public bool AbsenceRequesAcceptIsNotDeclinedButAccepted { get
            {
                
                // An Accepted or Declined status gives false, and any other non-Pending status
                // gives true. Only Pending defers to the responsibles' individual decisions.
                if (Status == AbsenceDecisionType.Accepted || Status == AbsenceDecisionType.Declined)
                {
                    return false;

                }else
                if (Status != AbsenceDecisionType.Pending)
                {
                    return true;
                }
                else
                {
                   
                   if(UserSetTheStateByYourselv(AbsenceResponsibles))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// For a Pending request, checks whether every other responsible is past Pending and
        /// Declined and the current user has an acceptable own entry. The loop enumerates without a
        /// null check, so AbsenceResponsibles must be set whenever Status is Pending.
        /// </summary>
        private bool UserSetTheStateByYourselv(ICollection absenceResponsibles)
        {
           

            foreach(var absenceResponsibleUser in absenceResponsibles)
            {
                if(absenceResponsibleUser.User.ID != CurrentLoggedUserID)
                {
                 if(  absenceResponsibleUser.AbsenceDecisionType == AbsenceDecisionType.Pending ||
                        absenceResponsibleUser.AbsenceDecisionType == AbsenceDecisionType.Declined)
                    {
                        return false;
                    }
                }
            }

           // When the current user is not among the responsibles, this is null and the result is
           // false.
           var currentUserResponsible =  absenceResponsibles.FirstOrDefault(x => x.User.ID == CurrentLoggedUserID);
            if (currentUserResponsible == null)
                return false;
            // The negated pair is true for Accepted or Pending, and the second test adds Declined.
            // Those three own decisions give true; any other gives false.
            if ( !(currentUserResponsible.AbsenceDecisionType != AbsenceDecisionType.Accepted && currentUserResponsible.AbsenceDecisionType != AbsenceDecisionType.Pending) || currentUserResponsible.AbsenceDecisionType == AbsenceDecisionType.Declined)
                    {
                        return true;
                    }
            
            return false;
        }

        private PresenceType _absenceType;
        private double _count;
        private string _description;

        public PresenceType AbsenceType { get => _absenceType; set {
                if (value == _absenceType)
                    return;
                _absenceType = value;
                OnPropertyChanged("AbsenceType");
            } }

        public double Count { get => _count; set {
                if (value == _count)
                    return;
                _count = value;
                OnPropertyChanged("Count");
            }
        }

        public string Description { get => _description; set {
                if (value == _description)
                    return;
                _description = value;
                OnPropertyChanged("Description");
            }
        }
       
        public ObservableCollection<DateTime> RequestedDateTimedays { get; set; }
        public ObservableCollection<string> RequestedStringDateTimeDays { get; set; }

        public ICollection AbsenceResponsibles { get; set; }

        public AbsenceRequestModel()
        {
        }
    }
}
