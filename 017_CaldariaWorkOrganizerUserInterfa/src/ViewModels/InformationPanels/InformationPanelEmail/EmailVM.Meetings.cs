/*
 * Builds the email panel's list of the logged-in user's remaining meetings for today. Refresh
 * reads meetings from the database under a lock, while initialization reads the user's own
 * Meetings collection without one. Both paths empty ListOfCurrentDayMeetingModels and keep only
 * new or edited meetings starting today that the user has accepted as a guest and that have not
 * yet ended. Each kept meeting is converted by GetMeetingModelFromMeeting, and then a
 * property-changed notification refreshes bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using HtmlAgilityPack;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    internal partial class EmailVM: BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        private static readonly object _locker = new object();
        private static bool _synchronisationIsAllowed = true;
        
        #region Commands

        private void OnRefreshMeetingsCommandExecute(object obj)
        {
            // Holding the lock for the whole clear-and-refill keeps another holder of the same
            // lock object from seeing or adding to a half-built list.
            lock (_lock)
            {
                // Clearing first makes each refresh rebuild the list instead of appending
                // duplicates of meetings already shown.
                ListOfCurrentDayMeetingModels.Clear();
               
                DateTime dateTooday = DateTime.Today;
                User user = CurrentLoggedUser;
                // Reading Result blocks the calling thread until the asynchronous query completes,
                // so the filtering below always works on the full result set.
                var meetings=_manageDatabase.GetMeetingsAsync(false).Result.ToList();
                List<Meeting> meetings2 = new List<Meeting>();
                // Keeps meetings that are new or edited and start today by calendar date, where
                // the logged-in user is a guest with an accepted decision.
                meetings2 = meetings.Where(x => (x.MessageType == MeetingMessageType.NewMeeting || x.MessageType == MeetingMessageType.MeetingEdited) 
                                                && x.From.Date == dateTooday.Date 
                                                && x.Guestsss.Count>0
                                                && x.Guestsss.Where(g=>g.DecisionType==MeetingDecisionType.Accepted && g.UserID==CurrentLoggedUser.ID).Count()>0).ToList();
                // Keeps meetings whose end time has not passed, so a running meeting stays listed.
                // For example, a 09:00–10:00 meeting is kept at 09:30 and dropped at 10:30.
                var sortedList = meetings2.ToList().Where(x => x.To >= DateTime.Now);
                if (sortedList != null)
                {
                    var list = sortedList?.ToList();
                    if(list != null && list.Count>0)
                    {
                        
                        foreach (var meeting in list)
                        {
                            // Each meeting is converted before it is added, so the bound list
                            // holds MeetingModel objects rather than database Meeting entities.
                            MeetingModel meetingModel = GetMeetingModelFromMeeting(meeting);
                            this._listOfCurrentDayMeetingModels.Add(meetingModel);
                        }
                    }
                }

                // Raised even when no meeting matched, so the view also updates to an empty list.
                OnPropertyChanged(nameof(ListOfCurrentDayMeetingModels));

            }

        }
        #endregion
       
        #region Methods
        /// <summary>
        /// Applies the same filter and end-time cut as the refresh command, but reads the meetings
        /// already attached to CurrentLoggedUser, without a database call and without taking the
        /// lock.
        /// </summary>
        private void InitializeListOfCalendarUserControlMeetings()
        {
            ListOfCurrentDayMeetingModels.Clear();
            DateTime dateTooday = DateTime.Today;
            User user = CurrentLoggedUser;
            List<Meeting> meetings = new List<Meeting>();
            meetings = CurrentLoggedUser.Meetings.Where(x => (x.MessageType == MeetingMessageType.NewMeeting || x.MessageType == MeetingMessageType.MeetingEdited) 
                                                             && x.From.Date == dateTooday.Date
                                                             && x.Guestsss.Count > 0
                                                             && x.Guestsss.Where(g => g.DecisionType == MeetingDecisionType.Accepted && g.UserID == CurrentLoggedUser.ID).Count() > 0).ToList();
            var sortedList = meetings.ToList().Where(x => x.To >= DateTime.Now);
            if (sortedList != null)
            {
                var list = sortedList?.ToList();
                if(list != null && list.Count>0)
                {
                   
                    foreach (var meeting in list)
                    {
                        MeetingModel meetingModel = GetMeetingModelFromMeeting(meeting);
                        this._listOfCurrentDayMeetingModels.Add(meetingModel);
                    }
                }
            }
          

            // Bindings are notified only after the whole list has been rebuilt.
            OnPropertyChanged(nameof(ListOfCurrentDayMeetingModels));
        }

        /// <summary>
        /// Copies the meeting's fields one by one into a new MeetingModel for display. Guests are
        /// copied with ToList, so the model gets its own list rather than the meeting's collection.
        /// </summary>
        private MeetingModel GetMeetingModelFromMeeting(Meeting meeting)
        {
            MeetingModel meetingModel = new MeetingModel();
            meetingModel.Subject = meeting.Subject;
            meetingModel.Description = meeting.Description;
            meetingModel.MessageType = meeting.MessageType;
            meetingModel.CreatedDate = meeting.CreatedDate;
            meetingModel.UpdatedDate = meeting.UpdatedDate;
            meetingModel.Organizer = meeting.Organizer;
            meetingModel.Private = meeting.Private;
            meetingModel.IsRemoteMeeting = meeting.IsRemoteMeeting;
            meetingModel.ID = meeting.ID;
            meetingModel.From = meeting.From;
            meetingModel.To = meeting.To;
            meetingModel.MeetingPriority = meeting.MeetingPriority;
            meetingModel.ToEmails = (meeting.ToEmails);
            meetingModel.RoomOrLocation = meeting.RoomOrLocation;
            meetingModel.ToListString = meeting.ToListGuestsString;
            // A null Attachments collection counts as having no attachments, as an empty one does.
            meetingModel.HasAttachments = meeting.Attachments != null ? meeting.Attachments.Count > 0 : false;
            meetingModel.Guests = meeting.Guestsss.ToList();
            meetingModel.BccListString = meeting.RoomOrLocation;
            meetingModel.CcListString = meeting.ToEmails;
            meetingModel.TaskRelations = meeting.TaskRelations;
            return meetingModel;
        }
        #endregion
    }
}
