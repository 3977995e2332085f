/*
 * Loads and shapes the calendar panel's meetings for display. ViewLoaded attaches the shared
 * background worker's events and prepares the email, filter and day lists. It then either opens a
 * new meeting pre-filled from an email or shows the calendar view, and ViewUnloaded resets those
 * lists and detaches the worker events. LoadMeetingsOfSelectedCalendarUser fills the meeting
 * caches from the database and starts the worker, whose completion rebuilds the meeting list and
 * deletes old meetings. GetMeetingModelFromMeeting turns each stored meeting into a display model,
 * masking the subject and description by privacy, guest status and calendar permissions.
 */
using GalaSoft.MvvmLight.CommandWpf;
using HtmlAgilityPack;
using Microsoft.Win32;
using Newtonsoft.Json;
using OpenPop.Common.Logging;
using OpenPop.Mime;
using OpenPop.Mime.Header;
using OpenPop.Pop3;
using Caldaria.WorkOrganizer.BusinessLayout.Email;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM 
    {
        #region Interface Methods
 
        /// <summary>
        /// After the View is loaded use this method for avoiding the content of the View flickers
        /// </summary>
        protected override void ViewLoaded(object calendarWindow)
        {
            // The outer catch logs any failure from the setup steps, and the finally clears the
            // wait cursor even on that path.
            try
            {
                lock (_lock)
                {
                    // Stays false if setup throws before the end of the lock block, so the view is
                    // marked loaded only after the inner try has run.
                    _viewIsLoaded = false;


                    // The navigation parameter is null when it is not an
                    // IMyCalendarMeetingParameter, and the code below then takes the plain
                    // calendar view branch.
                    IMyCalendarMeetingParameter data = _navigationManager.NavigationParameter as IMyCalendarMeetingParameter;

                    System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                    // The as cast leaves _calendarUC null when the argument is not a CalendarUC,
                    // without throwing.
                    _calendarUC = calendarWindow as CalendarUC;
                    _navigationPanelVM.IsCalendarButtonActive = true;

                    // The logged-in user must be loaded before InitializeEmailAccounts and before
                    // any meeting model is built, because the permission checks compare against
                    // CurrentLoggedUser.ID.
                    CurrentLoggedUser = _manageDatabaseMeetingContext.GetUser(_applicationAgent.CurrentUserID.Value);

                    _backgroundWorker.WorkerReportsProgress = true;
                    // ViewUnloaded removes these same three handlers. A second load without an
                    // unload in between would attach them twice, and each worker event would then
                    // run its handler twice.
                    _backgroundWorker.DoWork += BackgroundWorker_DoWork;
                    _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
                    _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;

                    SetAllActiveButtonsOnInactive();

                    IsCalendarMainContentActive = true;

                    InitializeEmailAccounts(CurrentLoggedUser);
                    InitializeEmailFilter();

                    InitializeCurrentDayMeetingsFilter();
                    InitializeListOfCurrentDayPLusOneMeetingModels();


                    try
                    {
                        // Only a CreateTaskFromEmail navigation pre-fills a new meeting; every
                        // other case, including a null parameter, shows the calendar view.
                        if (data != null && data.NaviagtionParameterType == NaviagtionParameterType.CreateTaskFromEmail)
                        {
                            OnAddNewMeetingCommandExecute(null);
                            // The email ID is appended straight after the subject with no
                            // separator, so subject "Report" with EmailID 42 gives
                            // "ReportEmailID:(42)".
                            CurrentMeetingModel.Subject = data.Subject + string.Format("EmailID:({0})", data.EmailID);
                            // Each property is raised by hand after it is set, so the view picks
                            // up the pre-filled subject and description.
                            CurrentMeetingModel.PropertyChangedTrigger(nameof(CurrentMeetingModel.Subject));
                            CurrentMeetingModel.Description = data.Description;
                            CurrentMeetingModel.PropertyChangedTrigger(nameof(CurrentMeetingModel.Description));

                            if (data.AttachmentPaths != null && data.AttachmentPaths.Count > 0)
                            {
                                foreach (var item in data.AttachmentPaths)
                                {
                                    string extension = Path.GetExtension(item);
                                    string filename = Path.GetFileName(item);

                                    string firstToken = "";
                                    string secondToken = "";

                                    // Each entry is read as a path followed by a short name, split
                                    // on spaces. "C:\t\a.pdf a.pdf" gives Path "C:\t\a.pdf" and
                                    // name "a.pdf". A path that itself contains a space is cut at
                                    // its first space, and an entry with no space leaves the name
                                    // empty.
                                    var stringSplitted = item.Split(' ');
                                    if (stringSplitted.Length > 0)
                                        firstToken = stringSplitted[0];
                                    if (stringSplitted.Length > 1)
                                        secondToken = stringSplitted[1];

                                    EmailAttachmentModel emailAttahcmentModel = new EmailAttachmentModel();
                                    emailAttahcmentModel.Path = firstToken;
                                    emailAttahcmentModel.AttachmentShrotNameDirectFromTask = secondToken.Trim();
                                    emailAttahcmentModel.Name = secondToken.Trim();

                                    EmailAttachmentModels.Add(emailAttahcmentModel);

                                }
                            }

                            // Raised once after all attachments are added, rather than once per
                            // item.
                            OnPropertyChanged(nameof(EmailAttachmentModels));

                        }
                        else
                        {
                            OnCalendarViewButtonCommandExecute(null);
                        }

                    }
                    catch (Exception)
                    {
                        // A failure in the email pre-fill or view switch is logged here, so
                        // loading still completes and _viewIsLoaded is set.
                        _log.Error("CalendarVM.ViewLoaded.1612202312356969", true);
                    }

                    _viewIsLoaded = true;

                    System.Windows.Input.Mouse.OverrideCursor = null;
                }

            }
            catch (Exception ex)
            {
                _log.Error("CalendarVM.ViewLoaded 100520232225 " + ex.Message,true);
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }

        }


        protected override void ViewUnloaded(object obj)
        {
            // Everything here is inside an empty catch, so any failure during unload is silently
            // ignored.
            lock (_lock)
            {
                try
                {
                    // Resets the day filter and the current-day-plus-one list, so the next load
                    // starts from the same state ViewLoaded builds.
                    InitializeCurrentDayMeetingsFilter();

                    InitializeListOfCurrentDayPLusOneMeetingModels();

                    _backgroundWorker.DoWork -= BackgroundWorker_DoWork;
                    _backgroundWorker.ProgressChanged -= BackgroundWorker_ProgressChanged;
                    _backgroundWorker.RunWorkerCompleted -= _backgroundWorker_RunWorkerCompleted;
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Private Functions


        private void LoadMeetingsOfSelectedCalendarUser()
        {
            lock (_lock)
            {
                // On the early busy return below, the cursor stays set to wait until the running
                // worker's completion handler clears it.
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;

                if (_backgroundWorker.IsBusy)
                {
                    return;
                }

                bool backGroundWorkerFinished = true;

                try
                {
                    // Blocks on the async call with .Result. The result is kept as the full cache
                    // that DeleteOlderMeetingsAsync later filters.
                    _allMeetingsCache = _manageDatabaseMeetingContext.GetMeetingsAsync().Result.ToList();

                    // Keeps only meetings where the selected calendar user has a guest entry with
                    // decision InProgress. For example, a meeting whose guest entry for that user
                    // is in any other decision state is left out.
                    _userMeetingsCache = _allMeetingsCache.Where(x => x.Guestsss.Count > 0 && x.Guestsss.Where(g => g.DecisionType == MeetingDecisionType.InProgress && g.UserID == SelectedCalendarUser.ID).Count() > 0 ).ToList();
                    if (_userMeetingsCache.Count > 0)
                    {
                        ProgressBarValue = 0;
                        // Progress is reset and shown before the worker starts, and
                        // BackgroundWorker_ProgressChanged updates it while the worker runs.
                        IsProgressBarVisible = true;
                        System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                       

                        ListWithMeetingModels.Clear();
                        OnPropertyChanged(nameof(ListWithMeetingModels));

                     
                        // The worker's completion handler rebuilds the list from
                        // _userMeetingsCache and hides the progress bar again.
                        _backgroundWorker.RunWorkerAsync();
                    }
                    else
                    {
                        // The list is rebuilt here for the empty case, and the flag is cleared so
                        // the finally block does not rebuild it a second time.
                        if (backGroundWorkerFinished)
                        {
                            BackGroundWorkerSyncCompleted();
                            backGroundWorkerFinished = false;
                        }
                    }


                }
                catch (Exception ex)
                {
                    _log.Error("Check internet connection.Email. EmailAccount port or server.  " + ex.Message, true);
                }
                finally
                {
                  
                    // The flag is still true when the worker was started or an exception was
                    // thrown, so in those cases the list is rebuilt here, synchronously from
                    // _userMeetingsCache. InitializeListWithMeetingModels takes _lock again, which
                    // is re-entrant on the same thread.
                    if (backGroundWorkerFinished)
                    {
                        BackGroundWorkerSyncCompleted();
                    }
                }

                // Runs whether or not the worker was started, so the wait cursor set above is
                // cleared here and not held for the worker's run.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises this on the thread that called RunWorkerAsync when that
            // thread has a synchronization context, so the bound property can be set directly.
            ProgressBarValue = e.ProgressPercentage;
        }

        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsFilterButtonEnabled = false;
            IsProgressBarVisible = false;
            // Rebuilds the visible list from the user cache before old meetings are deleted, so
            // the deletion does not change what this rebuild shows.
            BackGroundWorkerSyncCompleted();

            try
            {
                // Any exception from the deletion, including one from a null _allMeetingsCache, is
                // swallowed by the empty catch.
                DeleteOlderMeetingsAsync();
            }
            catch
            {

            }

            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        private void DeleteOlderMeetingsAsync()
        {
            // Age is measured from CreatedDate: with now on 15 August, anything created before
            // 15 February is removed once the meeting has ended. Meetings of every user in the
            // cache are included.
            var olderMeetings = _allMeetingsCache.Where(x => x.CreatedDate < DateTime.Now.AddMonths(-6) && x.To < DateTime.Now).ToList();

            // Each matching meeting is deleted by ID in turn. An empty list makes no database
            // calls.
            if (olderMeetings != null && olderMeetings.Count > 0)
            {
                foreach (var meeting in olderMeetings)
                {
                    _manageDatabaseMeetingContext.DeleteMeetingAsync(meeting.ID);
                }
            }


        }


        private void BackGroundWorkerSyncCompleted()
        {
            // Shared by the load method and the worker completion handler as the single point
            // where the list is rebuilt.
            InitializeListWithMeetingModels();
        }


        private void InitializeListWithMeetingModels()
        {
            lock (_lock)
            {
                try
                {
                    ListWithMeetingModels.Clear();

                    // Iterates a copy taken with ToList, so the loop still works if
                    // _userMeetingsCache is replaced while the list is built. A null cache leaves
                    // the list empty.
                    var copyList = _userMeetingsCache?.ToList();

                    if (copyList != null && copyList.Count > 0)
                    {
                        foreach (var meeting in copyList)
                        {
                            // Every meeting here is built as ComesFromRightPanel, so the selected
                            // calendar user decides ownership and guest-specific values.
                            var newMeetingModel = GetMeetingModelFromMeeting(meeting, MeetingSourceType.ComesFromRightPanel);
                            
                            _listWithMeetingModels.Add(newMeetingModel);
                        }
                    }

                    // Raised once after the list is filled, rather than once for each added model.
                    OnPropertyChanged(nameof(ListWithMeetingModels));

                    IsFilterButtonEnabled = false;
                    SetAllActiveCommandButtonsOnInactive();

                    // The current filter text is passed to GetNewFindTextBox, and its result gets
                    // the new count prefix. With 5 models and a result of "Search", the text
                    // becomes "(5) Search".
                    var textBoxTitle = GetNewFindTextBox(CurrentEmailFilter.FindTextBox);

                    CurrentEmailFilter.FindTextBox = $"({ListWithMeetingModels?.Count}) " + textBoxTitle;
                }
                catch (Exception ex)
                {
                    _log.Error("CalendarVM.InitializeListWithMeetingModels.161220231219.  " + ex.Message, true);
                }
            }
        }

        private MeetingModel GetMeetingModelFromMeeting(Meeting meeting, MeetingSourceType meetingSourceType, User planningViewUser = null)
        {
            lock (_lock)
            {
                // Starts with the real subject and description. The branches below overwrite one
                // or both where the current user may not see them.
                var newMeetingModel = new MeetingModel()
                {
                    Subject = meeting.Subject,
                    Description = meeting.Description,
                    MeetingSourceType = meetingSourceType,
                };

                // For private meetings only guest status matters: the calendar permission checks
                // below run for non-private meetings alone. A guest sees the real subject, and
                // anyone else sees the lock subject and a fixed description.
                if (meeting.Private)
                {
                    if (UserIsGuestOfTheMeeting(meeting.Guestsss))
                    {
                        newMeetingModel.Subject = meeting.Subject;
                        newMeetingModel.MeetingIsPrivateUserIsGuestOfTheMeeting = true;
                    }
                    else
                    {
                        newMeetingModel.Subject = "🔒🔒🔒🔒🔒🔒🔒";
                        newMeetingModel.Description = "private appointment";
                        newMeetingModel.MeetingIsPrivateUserIsGuestOfTheMeeting = false;
                    }
                }

                // Whose calendar is being viewed depends on the source: the selected calendar
                // user, the selected calendar person, or the given planning user. Any other source
                // type keeps the selected calendar user.
                var userWhoOwnsCalendarID = SelectedCalendarUser.ID;
                if (meetingSourceType == MeetingSourceType.ComesFromRightPanel)
                {
                    userWhoOwnsCalendarID = SelectedCalendarUser.ID;
                }
                else if (meetingSourceType == MeetingSourceType.ComesFromCalendar)
                {
                    userWhoOwnsCalendarID = this.SelectedCalendarPerson.ID;
                }
                else if (meetingSourceType == MeetingSourceType.ComesFromCalendarPLanning)
                {
                    // planningViewUser has a null default, so a planning-source call must pass a
                    // user or this line throws.
                    userWhoOwnsCalendarID = planningViewUser.ID;
                }

                if (!meeting.Private)
                {
                    // The owner of the calendar always sees the full content of a non-private
                    // meeting.
                    if (CurrentLoggedUser.ID == userWhoOwnsCalendarID)
                    {
                        newMeetingModel.Subject = meeting.Subject;
                    }

                    else
                    {
                        // Keeps only the entries the owner granted to the logged-in user, so
                        // permissions given to other users or by other owners are ignored. For
                        // example, user 7 viewing owner 3's calendar keeps only entries with
                        // Creator 3 and User 7.
                        var calendarPermissionsWhichBelongsToUser = CurrentLoggedUser.CalendarPermissions?.Where(x => x.Creator.ID == userWhoOwnsCalendarID && x.User.ID == CurrentLoggedUser.ID).OrderBy(x => x.ID).ToList();
                        if (calendarPermissionsWhichBelongsToUser != null && calendarPermissionsWhichBelongsToUser.Count > 0)
                        {
                            // None is checked first, so it wins when both
                            // restricting types are present for the same owner.
                            if (calendarPermissionsWhichBelongsToUser.Any(x => x.CalendarPermissionType == CalendarPermissionType.None))
                            {
                                // A guest of the meeting sees its subject and description even
                                // under a None permission.
                                if (UserIsGuestOfTheMeeting(meeting.Guestsss))
                                {
                                    newMeetingModel.Subject = meeting.Subject;
                                }
                                else
                                {
                                    newMeetingModel.Subject = "------";
                                    newMeetingModel.Description = "You have no permission to see the title and the content of the meeeting";
                                }
                            }
                            else if (calendarPermissionsWhichBelongsToUser.Any(x => x.CalendarPermissionType == CalendarPermissionType.ReadTitleNoContent))
                            {
                                if (UserIsGuestOfTheMeeting(meeting.Guestsss))
                                {
                                    newMeetingModel.Subject = meeting.Subject;
                                }
                                else
                                {
                                    // The subject stays visible to non-guests, and only the
                                    // description is replaced.
                                    newMeetingModel.Subject = meeting.Subject;
                                    newMeetingModel.Description = "You have no permission to see the content of the meeeting You can only see title";
                                }
                            }
                            else
                            {
                                // Any other permission type leaves the subject and description
                                // unchanged.
                                newMeetingModel.Subject = meeting.Subject;
                            }
                        }
                        else
                        {
                            // With no permission entries at all, a non-guest is treated like
                            // None.
                            if (UserIsGuestOfTheMeeting(meeting.Guestsss))
                            {
                                newMeetingModel.Subject = meeting.Subject;
                            }
                            else
                            {
                                newMeetingModel.Subject = "------";
                                newMeetingModel.Description = "you have no permission to see the title and the content of the meeeting";
                            }
                        }
                    }

                }

                newMeetingModel.MessageType = meeting.MessageType;
                newMeetingModel.CreatedDate = meeting.CreatedDate;
                newMeetingModel.UpdatedDate = meeting.UpdatedDate;
                newMeetingModel.Organizer = meeting.Organizer;
                newMeetingModel.SelectedCalendarUser = this.SelectedCalendarUser;
                newMeetingModel.Private = meeting.Private;
                newMeetingModel.IsRemoteMeeting = meeting.IsRemoteMeeting;
                newMeetingModel.ID = meeting.ID;
                newMeetingModel.From = meeting.From;
                newMeetingModel.To = meeting.To;
                newMeetingModel.MeetingPriority = meeting.MeetingPriority;
                // This value and the guest-derived ones below all go through
                // GetCurrentMeetingGuest with the same source type and planning user, so they all
                // read the same guest entry. Each call passes its own ToList copy of the guests.
                newMeetingModel.ReminderInMinutes = GetReminderFromSelectedCalenderUser(meeting.Guestsss.ToList(), meetingSourceType, planningViewUser);
                newMeetingModel.IsBusinessTravel = GetIsBusinessTravelFromSelectedCalenderUser(meeting.Guestsss.ToList(), meetingSourceType, planningViewUser);
                newMeetingModel.OnReminderInMinutesChanged -= NewMeetingModel_OnReminderInMinutesChanged;
                newMeetingModel.OnAnswerToOrganizatorChanged -= NewMeetingModel_OnAnswerToOrganizatorChanged;
                newMeetingModel.ToEmails = meeting.ToEmails;
                newMeetingModel.RoomOrLocation = meeting.RoomOrLocation;
                newMeetingModel.ToListString = meeting.ToListGuestsString;
                // Loads every attachment record, blocking on .Result, and keeps those whose
                // CurrentMeetingId matches. This runs once for each meeting model built.
                newMeetingModel.Attachments = _manageDatabaseMeetingContext.GetAttachmentMeetingsAsync().Result?.Where(x => x.CurrentMeetingId == meeting.ID)?.ToList();
                // False both when the query result is null and when no attachment matches.
                newMeetingModel.HasAttachments = (newMeetingModel.Attachments != null) && (newMeetingModel.Attachments.Count > 0);
                newMeetingModel.Guests = meeting.Guestsss.ToList();
                newMeetingModel.DecisionType = GetDecisionType(meeting.Guestsss.ToList(), meetingSourceType, planningViewUser);
                newMeetingModel.AnswerToOrganizator = GetAnswerToOrganizer(meeting.Guestsss.ToList(), meetingSourceType, planningViewUser);
                newMeetingModel.OnBackgroundEmailBrushChanged -= CurrentEmailMessageModel_OnBackgroundEmailBrushChanged;
                newMeetingModel.BackgroundEmailBrush = GetBackgroundEmailBrush(meeting.Guestsss.ToList(), meetingSourceType, planningViewUser);
                newMeetingModel.CurrentMeetingGuest = GetCurrentMeetingGuest(meeting.Guestsss.ToList(), meetingSourceType, planningViewUser);
                newMeetingModel.BccListString = meeting.RoomOrLocation;
                newMeetingModel.CcListString = meeting.ToEmails;

                newMeetingModel.TaskRelations = meeting.TaskRelations;
                return newMeetingModel;
            }
        }

        private void NewMeetingModel_OnAnswerToOrganizatorChanged(object sender, string answerToOrganizator)
        {
            // Reloads the stored meeting and saves CurrentMeetingModel's guests onto it. The
            // handler acts on CurrentMeetingModel, not on sender.
            var updatedMeeting = _manageDatabaseMeetingContext.GetMeetingAsync(CurrentMeetingModel.ID).Result;

            // The handler is detached while the meeting is saved and attached again afterwards.
            CurrentMeetingModel.OnAnswerToOrganizatorChanged -= NewMeetingModel_OnAnswerToOrganizatorChanged;
            // The answer is written to the selected calendar user's guest entry on the current
            // meeting, where it has one.
            var currentMeetingGuest = CurrentMeetingModel.Guests.Where(g => g.UserID == SelectedCalendarUser.ID).FirstOrDefault();
            if (currentMeetingGuest != null) currentMeetingGuest.AnswerToOrganizator = answerToOrganizator;
            updatedMeeting.Guestsss = CurrentMeetingModel.Guests;
            // Waits for the save to finish, so the list refresh below reads the updated answer.
            _manageDatabaseMeetingContext.UpdateMeetingAsync(updatedMeeting).Wait();
            CurrentMeetingModel.OnAnswerToOrganizatorChanged += NewMeetingModel_OnAnswerToOrganizatorChanged;
            InitializeListOfCurrentDayPLusOneMeetingModels();

            // Refreshes the guest list of the current meeting from its guests and its
            // CcListString.
            InitializeListOfGuestsOfCurrentMeetingModels(CurrentMeetingModel.Guests, CurrentMeetingModel.CcListString);
        }

        private bool UserIsGuestOfTheMeeting(List<GuestMeeting> guests)
        {
            bool userIsGuest = false;

            // Checks the logged-in user, not the selected calendar user. A null or empty guest
            // list gives false.
            if (guests != null && guests.Any(x => x.UserID == CurrentLoggedUser.ID))
            {
                return true;
            }

            return userIsGuest;
        }


        private SolidColorBrush GetBackgroundEmailBrush(List<GuestMeeting> meetingGuests, MeetingSourceType meetingSourceType, User planningViewUser = null)
        {
            // The colour comes from the guest entry chosen for this source type. With no such
            // entry, the background is white.
            var currentMeetingGuest = GetCurrentMeetingGuest(meetingGuests, meetingSourceType, planningViewUser);
            if (currentMeetingGuest != null)
                return GetBackgroundEmailBrush(currentMeetingGuest.BackgroundMeetingBrush);

            return new SolidColorBrush(System.Windows.Media.Colors.White);
        }

        private SolidColorBrush GetBackgroundEmailBrush(MeetingColorBackgroundColorType backgroundEmailBrush)
        {
            // Each call returns a new brush. Unknown enum values fall back to white.
            switch (backgroundEmailBrush)
            {
                case MeetingColorBackgroundColorType.GhostWhite:
                    return new SolidColorBrush(System.Windows.Media.Colors.GhostWhite);
                case MeetingColorBackgroundColorType.White:
                    return new SolidColorBrush(System.Windows.Media.Colors.White);
                case MeetingColorBackgroundColorType.AliceBlue:
                    return new SolidColorBrush(System.Windows.Media.Colors.AliceBlue);
                case MeetingColorBackgroundColorType.LightYellow:
                    return new SolidColorBrush(System.Windows.Media.Colors.LightYellow);
                case MeetingColorBackgroundColorType.OldLace:
                    return new SolidColorBrush(System.Windows.Media.Colors.OldLace);
                case MeetingColorBackgroundColorType.Honeydew:
                    return new SolidColorBrush(System.Windows.Media.Colors.Honeydew);
                case MeetingColorBackgroundColorType.MistyRose:
                    return new SolidColorBrush(System.Windows.Media.Colors.MistyRose);
                case MeetingColorBackgroundColorType.Azure:
                    return new SolidColorBrush(System.Windows.Media.Colors.Azure);
                case MeetingColorBackgroundColorType.Lavender:
                    return new SolidColorBrush(System.Windows.Media.Colors.Lavender);
                case MeetingColorBackgroundColorType.LavenderBlush:
                    return new SolidColorBrush(System.Windows.Media.Colors.LavenderBlush);
                case MeetingColorBackgroundColorType.CustomRed2:
                    // The custom types are parsed from hex colour strings with BrushConverter and
                    // cast to SolidColorBrush.
                    var brushConverter1 = new BrushConverter();

                    return (SolidColorBrush)brushConverter1.ConvertFrom("#ffb3ba");
                case MeetingColorBackgroundColorType.CustomRed1:
                    var brushConverter = new BrushConverter();
                    return (SolidColorBrush)brushConverter.ConvertFrom("#ffdfba");
                case MeetingColorBackgroundColorType.CustomOrange:
                    var brushConverter3 = new BrushConverter();
                    return (SolidColorBrush)brushConverter3.ConvertFrom("#ffffba");
                case MeetingColorBackgroundColorType.CustomGreen:
                    var brushConverter2 = new BrushConverter();
                    return (SolidColorBrush)brushConverter2.ConvertFrom("#baffc9");
                case MeetingColorBackgroundColorType.CustomBlue:
                    var brushConverter4 = new BrushConverter();
                    return (SolidColorBrush)brushConverter4.ConvertFrom("#bae1ff");
                default:
                    return new SolidColorBrush(System.Windows.Media.Colors.White);
            }

        }

        private int GetReminderFromSelectedCalenderUser(List<GuestMeeting> meetingGuests, MeetingSourceType meetingSourceType, User planningViewUser = null)
        {
            var currentMeetingGuest = GetCurrentMeetingGuest(meetingGuests, meetingSourceType, planningViewUser);
            // With no guest entry for the chosen user, the reminder is 0.
            if (currentMeetingGuest != null)
                return currentMeetingGuest.ReminderInMinutes;

            return 0;
        }

        private bool GetIsBusinessTravelFromSelectedCalenderUser(List<GuestMeeting> guestMeetings, MeetingSourceType meetingSourceType, User planningViewUser = null)
        {
            var currentMeetingGuest = GetCurrentMeetingGuest(guestMeetings, meetingSourceType, planningViewUser);
            // With no guest entry for the chosen user, business travel is reported as false.
            if (currentMeetingGuest != null)
                return currentMeetingGuest.IsBusinessTravel;

            return false;
        }


        #endregion
    }
}
