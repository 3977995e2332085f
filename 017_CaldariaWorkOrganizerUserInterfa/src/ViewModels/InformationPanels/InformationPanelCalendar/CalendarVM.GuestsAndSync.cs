/*
 * Checks a meeting's guests and rooms for time conflicts, builds the email autocomplete lists and
 * keeps the calendar alarm flags up to date from a worker thread. ValidateGuests and ValidateRooms
 * read the guest and Bcc strings of CurrentMeetingModel, look each entry up by the number after
 * its underscore and add one GuestRoomModel per entry to _listOfFGuestRoomModels. For each
 * conflict they also append a line to a tooltip string passed by ref. An empty synchronization
 * packet starts a thread running UpdateRefreshMeetingsAlarm, which holds _lock, reads meetings
 * from the database and posts flag changes to the WPF dispatcher at Background priority. Refresh
 * reloads the view only for the home page.
 */
using CodeHollow.FeedReader;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;
using MimeKit;
using MvvmDialogs;
using MvvmDialogs.FrameworkDialogs.FolderBrowser;
using Caldaria.WorkOrganizer.BusinessLayout.Database;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Permissions;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Xps.Packaging;

using WinForms = System.Windows.Forms;
using Point = System.Windows.Point;
using WindowsInput.Native;
using WindowsInput;
using System.Security.Policy;
using QRCoder;
using System.Windows.Xps.Serialization;
using System.Windows.Documents;
using MimeKit.Cryptography;
using OpenPop.Pop3;
using System.Net.NetworkInformation;
using CodeHollow.FeedReader.Feeds;
using HtmlAgilityPack;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;
using System.Windows.Media.Animation;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;
using DocumentFormat.OpenXml;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    partial class CalendarVM : BaseMvvmViewModel, ICalendarVM,  IDataSynchronizationObserver
    {
        /// <summary>
        /// Returns true unless some guest that resolves to a user is busy. A null or empty guest
        /// string gives true, and entries whose user is not found are skipped without affecting the
        /// result. The tooltip is only appended to, never cleared here.
        /// </summary>
        private bool ValidateGuests(ref string descritptionGuestsToolTip)
        {
            // Shares _lock with the background refresh in UpdateRefreshMeetingsAlarm,
            // so the guest check and the alarm update never run at the same time.
            lock (_lock)
            {
                var valid = true;
                // Splitting on both ';' and ' ' turns "Doe.John_12; Roe.Ann_7" into "Doe.John_12",
                // "", "Roe.Ann_7"; the blank is dropped and Distinct keeps a guest listed twice
                // from being checked and added twice. A null ToListString makes the whole chain
                // null and skips the loop.
                var usersFromGuestList = CurrentMeetingModel.ToListString?.Split(';', ' ')?.ToList().Where(x => !string.IsNullOrWhiteSpace(x) && IsValidRoomFormat(x)).Distinct().ToList();
                if (usersFromGuestList != null && usersFromGuestList.Count() > 0)
                {
                    foreach (var userFromGuestList in usersFromGuestList)
                    {
                        if (!string.IsNullOrEmpty(userFromGuestList))
                        {
                            // "Doe.John_12" splits into "Doe.John" and "12", and the second part
                            // is read as the user ID; Convert.ToInt64 throws if that part is not
                            // numeric.
                            var splitRoom = userFromGuestList.Split('_');
                            var userID = splitRoom[1];
                            if (splitRoom.Length == 2)
                            {
                                var guestUser = _manageDatabaseMeetingContext.GetUser(Convert.ToInt64(userID));
                                if (guestUser != null)
                                {
                                    List<Meeting> fromCorrectMeetings = new List<Meeting>();
                                    // While editing, the meeting being edited is left out so it is
                                    // not counted as a conflict with itself. Unlike the room
                                    // check, guest meetings are not narrowed to the same day here.
                                    if (IsEditTaskButtonEnabled)
                                    {
                                        fromCorrectMeetings = guestUser.Meetings.Where(x => x.ID != CurrentMeetingModel.ID).ToList();
                                    }
                                    else
                                    {
                                        fromCorrectMeetings = guestUser.Meetings.ToList();
                                    }

                                    // The guest's remaining meetings are compared with the From–To
                                    // span of the current meeting, and the result decides both the
                                    // tooltip line and the hasFreeAtThisTime flag.
                                    var isfreeRoomOrGuest = IsFreeRoomOrGuest(CurrentMeetingModel.From, CurrentMeetingModel.To, fromCorrectMeetings);

                                    if (!isfreeRoomOrGuest)
                                    {
                                        // Both branches add a GuestRoomModel labelled
                                        // "LastName.FirstName_ID"; they differ only in
                                        // hasFreeAtThisTime, and only a busy guest adds a tooltip
                                        // line.
                                        descritptionGuestsToolTip += string.Format("GUEST:/ {0}.{1}_{2}/ -has no free at this time ", guestUser.LastName, guestUser.FirstName, guestUser.ID) + Environment.NewLine;
                                        
                                        // Presence is looked up for the day of the meeting's
                                        // start, and the visibility flag then decides whether that
                                        // presence may be shown to the current viewer.
                                        var isUserPresent = GetPresenceTypeDay(guestUser, CurrentMeetingModel.From);

                                        var checkForUpsanceVisibility = GetUpsanceTypeIsNotVisible(guestUser, isUserPresent, _managePermissions.UserUpsenceTypeIsVisible, _userCurrentChildrenIfLeader.ToList());

                                        _listOfFGuestRoomModels.Add(new GuestRoomModel(string.Format("{0}.{1}_{2}", guestUser.LastName, guestUser.FirstName, guestUser.ID),
                                            isUser: true,
                                            hasFreeAtThisTime: false,
                                            upsanceTypeIsNotVisible: checkForUpsanceVisibility,
                                            presenceType: isUserPresent));
                                    }
                                    else
                                    {
                                        var isUserPresent = GetPresenceTypeDay(guestUser, CurrentMeetingModel.From);

                                        var checkForUpsanceVisibility = GetUpsanceTypeIsNotVisible(guestUser, isUserPresent, _managePermissions.UserUpsenceTypeIsVisible, _userCurrentChildrenIfLeader.ToList());

                                        _listOfFGuestRoomModels.Add(new GuestRoomModel(string.Format("{0}.{1}_{2}", guestUser.LastName, guestUser.FirstName, guestUser.ID),
                                            isUser: true,
                                            hasFreeAtThisTime: true,
                                            upsanceTypeIsNotVisible: checkForUpsanceVisibility,
                                            presenceType: isUserPresent));
                                    }

                                    // Once valid is false it stays false, while the loop still
                                    // runs so every guest gets a model. For guests free, busy,
                                    // free, valid goes true, false, false.
                                    if (valid)
                                    {
                                        valid = isfreeRoomOrGuest;
                                    }
                                }

                            }
                        }
                    }
                }

                return valid;
            }
        }

        /// <summary>
        /// Returns true only when the viewer is neither Administrator nor Leader, is not the user,
        /// the user is absent from the passed list, the permission flag is off and the presence
        /// type is one of the eight listed. With CurrentLoggedUser and user both null, null equals
        /// null, so the second check returns false.
        /// </summary>
        private bool GetUpsanceTypeIsNotVisible(User? user, PresenceType presenceType, bool userUpsenceTypeIsVisible, List<EnumEnumerationMember> enumEnumerationMembers)
        {
            if (CurrentLoggedUser?.Role == UserRole.Administrator || CurrentLoggedUser?.Role == UserRole.Leader)
            {
                return false;
            }

            if (user?.ID == CurrentLoggedUser?.ID)
            {
                return false;
            }

            // A member of the passed list with the same ID as the user makes the presence visible,
            // whatever the permission flag says.
            if(enumEnumerationMembers.FirstOrDefault(x => x.ID == user?.ID) != null)
            {
                return false;
            }

            // With the permission on, every presence type is visible. With it off, types not
            // listed in the switch, such as NotSet, still fall through to false.
            if (!userUpsenceTypeIsVisible)
            {
                switch (presenceType)
                {
                    case PresenceType.Work:
                    case PresenceType.Holiday:
                    case PresenceType.SevaBizIsk:
                    case PresenceType.CallOfDutyMilitare:
                    case PresenceType.OrganisationEtWork:
                    case PresenceType.Sick:
                    case PresenceType.Retirement:
                    case PresenceType.OtherAbsence:
                        {
                            return true;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// The method body has no await, so the lookup runs at once on the calling thread and the
        /// returned task is already complete.
        /// </summary>
        private async Task<User> GetUserFromDatabaseSynchronSafe(long userId)
        {
            return  _manageDatabaseMeetingContext.GetUser(userId);
        }

        /// <summary>
        /// True when every guest has declined. An empty guest list also gives true (0 ==
        /// 0), so meetings without guests are ignored by the room check.
        /// </summary>
        private bool AllGuestsDeclinedTheMeeting(List<GuestMeeting> guests)
        {
            // Three guests with three declined gives 3 == 3 and true, while three guests with two
            // declined gives false.
            if (guests.Where(x => x.DecisionType == MeetingDecisionType.Declined).Count() == guests.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors ValidateGuests for the rooms in the Bcc string, but does not take _lock.
        /// Parallel-bookable rooms are judged by capacity, and the other rooms by time overlap.
        /// </summary>
        private bool ValidateRooms(ref string descritptionToolTip)
        {

            var valid = true;
            // Same parsing as the guest list: split on ';' and ' ', drop blanks, keep valid
            // formats and remove duplicates, so "Hall_3 Hall_3" checks room 3 once.
            var roomFormList = CurrentMeetingModel.BccListString?.Split(';', ' ')?.ToList().Where(x => !string.IsNullOrWhiteSpace(x) && IsValidRoomFormat(x)).Distinct().ToList();
            if (roomFormList != null && roomFormList.Count() > 0)
            {
                foreach (var roomForm in roomFormList)
                {
                    if (!string.IsNullOrEmpty(roomForm))
                    {
                        var splitRoom = roomForm.Split('_');
                        var roomID = splitRoom[1];
                        if (splitRoom.Length == 2)
                        {
                            // .Result blocks the calling thread until the room is loaded, and a
                            // failure surfaces as an AggregateException.
                            var room = _manageDatabaseMeetingContext.GetRoomAsync(Convert.ToInt64(roomID), false).Result;

                            if (room != null)
                            {
                                List<Meeting> fromCorrectMeetings = new List<Meeting>();
                                // Only meetings on the same date as the start are considered, and
                                // removed ones are skipped. When editing, or for a
                                // parallel-bookable room, the current meeting's own ID is left out
                                // so it does not count against itself.
                                if (IsEditTaskButtonEnabled || room.CanBookParallel)
                                {
                                    fromCorrectMeetings = room.Meetings.Where(x => x.From.Date == CurrentMeetingModel.From.Date && x.MessageType != MeetingMessageType.Removed && !AllGuestsDeclinedTheMeeting(x.Guestsss) 
                                    && x.ID != CurrentMeetingModel.ID
                                    ).ToList();
                                }
                                else
                                {
                                    fromCorrectMeetings = room.Meetings.Where(x => x.From.Date == CurrentMeetingModel.From.Date && x.MessageType != MeetingMessageType.Removed && !AllGuestsDeclinedTheMeeting(x.Guestsss)).ToList();
                                }
                                var roomIsFree = false;

                                if (room.CanBookParallel)
                                {
                                    
                                    // A parallel-bookable room is free only while the computed
                                    // usage stays strictly below Capacity: capacity 10 with usage
                                    // 9 is free, and usage 10 is not.
                                    var CapacityUseOfRoom = CalculateUserCapacityOfRoom(CurrentMeetingModel.From, CurrentMeetingModel.To, fromCorrectMeetings);

                                    if (CapacityUseOfRoom < room.Capacity)
                                    {
                                        roomIsFree = true;
                                    }
                                    else
                                    {
                                        roomIsFree = false;
                                    }
                                    
                                }
                                else
                                {
                                    // A room that cannot be shared uses the same overlap check as
                                    // a guest, against that day's remaining meetings.
                                    roomIsFree = IsFreeRoomOrGuest(CurrentMeetingModel.From, CurrentMeetingModel.To, fromCorrectMeetings);
                                }

                                
                                if (!roomIsFree)
                                {
                                    descritptionToolTip += string.Format("ROOM: /{0}_{1}/ -not free at this time ",room.Name, room.ID) + Environment.NewLine;
                                    // Room models always carry upsanceTypeIsNotVisible true and
                                    // PresenceType.NotSet, since presence applies only to users.
                                    _listOfFGuestRoomModels.Add(new GuestRoomModel(string.Format("{0}_{1}",room.Name, room.ID), 
                                        isUser: false, 
                                        hasFreeAtThisTime: false,
                                        upsanceTypeIsNotVisible: true,
                                        presenceType: PresenceType.NotSet));
                                }
                                else
                                {
                                    _listOfFGuestRoomModels.Add(new GuestRoomModel(string.Format("{0}_{1}", room.Name, room.ID), 
                                        isUser: false, 
                                        hasFreeAtThisTime: true,
                                        upsanceTypeIsNotVisible: true,
                                        presenceType: PresenceType.NotSet));
                                }

                                // Same latch as for guests: one busy room makes the whole result
                                // false, and the rest still get their models.
                                if (valid)
                                {
                                    valid = roomIsFree;
                                }
                            }
                        }
                    }
                }
            }

            return valid;
        }
        /// <summary>
        /// Raises PropertyChanged on every set, even when the same list is assigned again.
        /// </summary>
        public List<string>? EmailAutocompleteList
        {
            get => _emailAutocompleteList;
            set
            {
                _emailAutocompleteList = value;
                OnPropertyChanged(nameof(EmailAutocompleteList));
            }
        }
        /// <summary>
        /// Collects the non-empty Email values of SelectedCalendarUser's autocomplete entries in
        /// their stored order, keeping duplicates. With no selected user or no entries it returns
        /// an empty list, not null.
        /// </summary>
        private List<string>? GetEmailAutocompleteList()
        {
            var list = new List<string>();
            if (SelectedCalendarUser?.CalendarEmailAutoCompleteList != null && SelectedCalendarUser?.CalendarEmailAutoCompleteList.Count > 0)
                foreach (var autcompleteAddress in SelectedCalendarUser?.CalendarEmailAutoCompleteList)
                {
                    if (!string.IsNullOrEmpty(autcompleteAddress.Email))
                        list.Add(autcompleteAddress.Email);
                }
            return list;
        }
        public List<string>? EmailAutocompleteListGuests
        {
            get => _emailAutocompleteListGuests;
            set
            {
                _emailAutocompleteListGuests = value;
                OnPropertyChanged(nameof(EmailAutocompleteListGuests));
            }
        }
        /// <summary>
        /// Same as GetEmailAutocompleteList, but reads the Guest value of each entry from the
        /// guests autocomplete list.
        /// </summary>
        private List<string>? GetEmailAutocompleteListGuests()
        {
            var list = new List<string>();
            if (SelectedCalendarUser?.CalendarEmailAutoCompleteListGuests != null && SelectedCalendarUser?.CalendarEmailAutoCompleteListGuests.Count > 0)
                foreach (var autcompleteAddress in SelectedCalendarUser?.CalendarEmailAutoCompleteListGuests)
                {
                    if (!string.IsNullOrEmpty(autcompleteAddress.Guest))
                        list.Add(autcompleteAddress.Guest);
                }
            return list;
        }

        /// <summary>
        /// Clears all nine view and button flags at once. This includes IsEditTaskButtonEnabled,
        /// which the guest and room checks read to decide whether to exclude the current meeting.
        /// </summary>
        private void SetAllActiveButtonsOnInactive()
        {
            IsCalendarMainContentActive = false;
            IsMainContentActive = false;
            IsAddTaskButtonActive = false;
            IsEditTaskButtonEnabled = false;
            IsTaskShowViewActive = false;
            IsDocumentViewerEnabled = false;
            IsAddMeetingViewActive = false;
            IsEditMeetingViewActive = false;
            IsShowMeetingViewActive = false;
        }

        public void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
           
        }

        public void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket)
        {
            
        }

        public void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
        {
            
        }

        /// <summary>
        /// Each empty packet starts a new thread while _synchronisationIsAllowed is true. Threads
        /// started close together wait on _lock and run one after another.
        /// </summary>
        public void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket)
        {
            if (_synchronisationIsAllowed)
            {
                var thread = new Thread(UpdateRefreshMeetingsAlarm);
                thread.Start();
            }
        }

        /// <summary>
        /// Recomputes the red, orange and green calendar alarms and the mail alarm. The database
        /// work and the checks run on this thread, and every flag change is queued to the UI
        /// dispatcher.
        /// </summary>
        private void UpdateRefreshMeetingsAlarm()
        {

            lock (_lock)
            {
                try
                {
                    // With no selected calendar user, nothing is read and every flag keeps its
                    // previous value.
                    if (SelectedCalendarUser == null)
                    {
                        return;
                    }

                    // Blocking with .Result here holds up only this worker thread, not the UI
                    // thread.
                    var meetings = _manageDatabaseMeetingContext.GetMeetingsAsync(false).Result.ToList();
                    // The cache keeps meetings in which the selected user appears as a guest with
                    // a Modified decision.
                    _userMeetingsCache = meetings
                    .Where(x => x.Guestsss.Count > 0 && x.Guestsss.Where(g => g.DecisionType == MeetingDecisionType.Modified && g.UserID == SelectedCalendarUser.ID).Count() > 0
                    ).ToList();

                    // A cached meeting that is not yet in ListWithMeetingModels counts as new
                    // and switches the email alarm on.
                    var newTask = _userMeetingsCache.
                        Where(p => !ListWithMeetingModels.ToList().Any(l => l.ID == p.ID)
                        ).FirstOrDefault();

                    if (_userMeetingsCache != null && _userMeetingsCache.Count > 0)
                    {
                        // BeginInvoke only queues the action, and actions queued at the same
                        // priority run in order. With the red alarm off, a non-empty cache and no
                        // new meeting, the first action sets the mail flag and the red alarm on,
                        // then the next one turns the mail flag back off.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (!_navigationPanelVM.IsCalendarRedAlarmOn)
                            {
                                IsRefreshMeetingsAlarmOn = true;
                                _navigationPanelVM.IsCalendarRedAlarmOn = true;
                            }
                        }), System.Windows.Threading.DispatcherPriority.Background);

                        if (newTask == null)
                        {
                            //mail sound off
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (IsRefreshMeetingsAlarmOn)
                                {
                                    IsRefreshMeetingsAlarmOn = false;
                                }
                            }), System.Windows.Threading.DispatcherPriority.Background);
                        }
                        else
                        {
                            //mail sound on
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (!IsRefreshMeetingsAlarmOn)
                                {
                                    IsRefreshMeetingsAlarmOn = true;
                                }
                            }), System.Windows.Threading.DispatcherPriority.Background);

                        }
                    }
                    else
                    {
                        // When Application.Current is null, the action is simply not posted.
                        Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (_navigationPanelVM.IsCalendarRedAlarmOn)
                            {
                                IsRefreshMeetingsAlarmOn = false;
                                _navigationPanelVM.IsCalendarRedAlarmOn = false;
                            }
                        }), System.Windows.Threading.DispatcherPriority.Background);
                    }


                    // Raises change notifications for the five time-based properties of each
                    // meeting so bindings re-read them as time passes. ToList takes a copy before
                    // iterating.
                    Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ListOfCurrentDayPLusOneMeetingModels.ToList().ForEach(x => x.PropertyChangedTrigger(nameof(MeetingModel.MeetingReminderIsActiveColorOrange)));
                        ListOfCurrentDayPLusOneMeetingModels.ToList().ForEach(x => x.PropertyChangedTrigger(nameof(MeetingModel.MeetingIsNowActiveColorLightGreen)));
                        ListOfCurrentDayPLusOneMeetingModels.ToList().ForEach(x => x.PropertyChangedTrigger(nameof(MeetingModel.MeetingIsInFeautureColorGreen)));
                        ListOfCurrentDayPLusOneMeetingModels.ToList().ForEach(x => x.PropertyChangedTrigger(nameof(MeetingModel.MeetingIsInPastColorGray)));
                        ListOfCurrentDayPLusOneMeetingModels.ToList().ForEach(x => x.PropertyChangedTrigger(nameof(MeetingModel.ReminderInMinutes)));

                    }), System.Windows.Threading.DispatcherPriority.Background);

                    // Reads the orange reminder state on this worker thread, separately from the
                    // queued notifications. Any meeting now in its reminder window turns the
                    // orange alarm on.
                    var atTriggerReminderMeetingBySettings = ListOfCurrentDayPLusOneMeetingModels.ToList().FirstOrDefault(x => x.MeetingReminderIsActiveColorOrange);

                    if (atTriggerReminderMeetingBySettings != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (!_navigationPanelVM.IsCalendarOrangeAlarmOn)
                            {
                                _navigationPanelVM.IsCalendarOrangeAlarmOn = true;
                            }
                        }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                    else
                    {
                        Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (_navigationPanelVM.IsCalendarOrangeAlarmOn)
                            {
                                _navigationPanelVM.IsCalendarOrangeAlarmOn = false;
                            }
                        }), System.Windows.Threading.DispatcherPriority.Background);
                    }

                    // The green alarm follows whether any of these meetings is active right now.
                    var isCurrentActiveMeeting = ListOfCurrentDayPLusOneMeetingModels.ToList().FirstOrDefault(x => x.MeetingIsNowActiveColorLightGreen);

                    if (isCurrentActiveMeeting != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (!_navigationPanelVM.IsCalendarGreenAlarmOn)
                            {
                                _navigationPanelVM.IsCalendarGreenAlarmOn = true;
                            }
                        }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                    else
                    {
                        Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (_navigationPanelVM.IsCalendarGreenAlarmOn)
                            {
                                _navigationPanelVM.IsCalendarGreenAlarmOn = false;
                            }
                        }), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
                catch (Exception)
                {
                    // Any exception ends this pass quietly and leaves the flags as they were last
                    // set. The next empty packet starts a fresh pass.
                    return;
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every set. UpdateRefreshMeetingsAlarm only sets it from
        /// dispatcher actions, that is, on the UI thread.
        /// </summary>
        public bool IsRefreshMeetingsAlarmOn
        {
            get => _isRefreshMeetingsAlarmOn;
            set
            {
                _isRefreshMeetingsAlarmOn = value;
                OnPropertyChanged(nameof(IsRefreshMeetingsAlarmOn));
            }
        }

        /// <summary>
        /// Only RefreshType.HomePage does anything: it reloads the view through ViewLoaded and then
        /// reruns the task-relation setup. Null and all other types are ignored.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {
            if (refreshType == RefreshType.HomePage)
            {
                ViewLoaded(_calendarUC);
                InitializeCalendarTaskRelationsPartialConstructor();
            }
        }
    }
}
