/*
 * Handles a guest's answer to a meeting and that guest's own display and reminder settings, inside
 * the calendar view model. Accept and reject load the stored meeting and set the decision on the
 * SelectedCalendarUser entry of CurrentMeetingModel.Guests. They then save that list back, patch
 * the same guest in _userMeetingsCache, and rebuild the meeting lists and view flags, all under
 * _lock. Accepting a new meeting first finds overlapping meetings the user already accepted and
 * declines them once the user agrees in a question dialog. Two change handlers on
 * CurrentMeetingModel save a new background color or reminder time for the guest the same way, and
 * lookup methods map brushes to indexes or stored color types by comparing color values.
 */
using Autofac;
using MvvmDialogs;
using MvvmDialogs.FrameworkDialogs.FolderBrowser;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Enum = System.Enum;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar;

internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
{
    /// <summary>
    /// Returns the presence type for the day of the current meeting. It first looks for a presence
    /// booking on that day and otherwise falls back to GetPresenceType for the same day and user.
    /// </summary>
    private PresenceType GetPresenceTypeOfMeetingDay()
    {
        // With no current meeting there is no day to look up, so the method ends with NotSet.
        if (CurrentMeetingModel != null)
        {
            if (CurrentMeetingModel.MeetingSourceType == MeetingSourceType.ComesFromCalendarPLanning)
            {
                // A meeting from calendar planning belongs to the planning user chosen there, so
                // that user is loaded from the database instead of using SelectedCalendarUser.
                var planningUser = _manageDatabaseMeetingContext.GetUser(CurrentMeetingModel.SelectedPlanningUserID);

                // Both sides are cut to their date part, so a meeting starting at 14:30 matches a
                // booking whose DateToday falls on the same day at any time. If several bookings
                // share that day, the first one wins.
                var currentBooking = planningUser.PresenceTimeBookings
                    .FirstOrDefault(x => x.DateToday.Date == CurrentMeetingModel.From.Date);

                if (currentBooking != null)
                {
                    return currentBooking.PresenceType;
                }
                else
                {
                    // With no booking for that day, the fallback looks up the planning user as
                    // well.
                    return this.GetPresenceType(CurrentMeetingModel.From.Date, CurrentMeetingModel.SelectedPlanningUserID);
                }
            }
            else
            {
                // Every other source type reads the bookings of SelectedCalendarUser, which is
                // already in memory.
                var currentBooking = SelectedCalendarUser.PresenceTimeBookings
                    .FirstOrDefault(x => x.DateToday.Date == CurrentMeetingModel.From.Date);

                if (currentBooking != null)
                {
                    return currentBooking.PresenceType;
                }
                else
                {
                    return this.GetPresenceType(CurrentMeetingModel.From.Date, SelectedCalendarUser.ID);
                }
            }
        }

        return PresenceType.NotSet;
    }


    /// <summary>
    /// Saves Accepted for the selected user's guest entry, then refreshes lists and caches and
    /// selects the reloaded meeting again. For a new meeting, overlapping accepted meetings must be
    /// declined first; if the user refuses, nothing is saved.
    /// </summary>
    private void OnAcceptMeetingCommandExecute(object obj)
    {
        // Accept and reject both take _lock, so two answers cannot change and save the same
        // meeting records at once.
        lock (_lock)
        {
            // First check if there are conflicts.
            // If there are conflicts then ask the use to do the agreement to decline the other meetings.
            
            
            
            var meeting = _manageDatabaseMeetingContext.GetMeetingAsync(CurrentMeetingModel.ID, false).Result;
            
            // The guest is taken from the model's own list, not from the stored record. That list
            // is assigned to the stored meeting further down, so this change is what gets saved.
            var guest = CurrentMeetingModel.Guests.Where(g => g.UserID == SelectedCalendarUser.ID).FirstOrDefault();

            // Only meetings that pass IsOtherMeetingAcceptedBySelectedUser take part in the
            // conflict check below.
            var acceptedOtherMeetings = SelectedCalendarUser.Meetings.Where(IsOtherMeetingAcceptedBySelectedUser).ToList();

            // Check if there are conflict.
            if (meeting.MessageType == MeetingMessageType.NewMeeting)
            {
                // Get all meetings where there is a conflict
                var conflictDates = acceptedOtherMeetings.Where(x => x.From >= CurrentMeetingModel.From && x.To <= CurrentMeetingModel.To || 
                                                                  x.From < CurrentMeetingModel.From && x.To > CurrentMeetingModel.From ||
                                                                  x.From < CurrentMeetingModel.To && x.To > CurrentMeetingModel.To).ToList();
                
                // conflictDates holds each accepted meeting that overlaps the current one. For a
                // current meeting from 10:00 to 11:00: 10:15–10:45 matches the first test,
                // 09:30–10:15 and 09:00–12:00 match the second, and 10:45–11:30 matches the third.
                // 09:00–10:00 matches none, because meetings that only touch at an end do not
                // count as conflicts.
                if (conflictDates != null && conflictDates.Count > 0)
                {
                    // Get the names of the meeting with the conflict place.
                    var conflictMeetings = "";

                    // Each conflicting subject goes on its own line so the dialog can list them.
                    conflictDates.ForEach(x =>
                    {
                        conflictMeetings += x.Subject + " " + Environment.NewLine;
                    });    
                    
                
                    // The subjects are inserted by the inner Format call, and the result is passed
                    // as the format string of the outer call. Doubling the braces first keeps them
                    // intact: a subject "Plan {A}" becomes "Plan {{A}}" and the outer call turns
                    // it back into "Plan {A}", instead of reading it as a format item.
                    var messageboxViewModel = new QuestionDialogViewModel(
                        LanguageTranslator.Instance["Calendar.DeclineMeetings"],
                        string.Format(string.Format(LanguageTranslator.Instance
                            ["Calendar.YouHaveToToDeclineTheMeetings{0}ThatAreInConflictWithTheNewMeetingToAcceptTheNewCurrentMeeting"], conflictMeetings.Replace("{", "{{").Replace("}", "}}") ) , "text else TEST"));
                    // The dialog result is a nullable bool. Only an explicit true goes on to
                    // decline; false or null (dialog closed without an answer) leads to the else
                    // branch.
                    var result =
                        _dialogService.ShowCustomDialog<QuestionDialog>(this, messageboxViewModel);

                    if (result != null && result == true)
                    {
                        // So we have to decline the other meetings so the new one can be accepted now.

                        foreach (var x in conflictDates)
                        {
                            // Each conflicting meeting is reloaded from the database, so its
                            // stored guest list is the one changed and saved. A meeting that no
                            // longer loads is skipped.
                            var meetingToRejectByConflict = _manageDatabaseMeetingContext.GetMeetingAsync(x.ID, false).Result;
                            
                            if (meetingToRejectByConflict != null)
                            {
                                var guestOfMeetingCOnflict = meetingToRejectByConflict.Guestsss.Where(g => g.UserID == SelectedCalendarUser.ID).FirstOrDefault();

                                guestOfMeetingCOnflict.DecisionType = MeetingDecisionType.Declined;
                                guestOfMeetingCOnflict.AnswerToOrganizator = "Another meeting.";

                                // Save conclist meeting to declines
                                _manageDatabaseMeetingContext.UpdateMeetingAsync(meetingToRejectByConflict).Wait();
                            }
                        }
                    }
                    else
                    {
                        // Returning here leaves the current meeting and every conflicting meeting
                        // unchanged in the database.
                        _log.Warning(
                            "The meeting was not accepted. You have to set the conflict meetings on declined to accept the te current meeting");

                        return;
                    }
                }
            }



            // The user's answer text typed into the model travels with the decision to the
            // organizer.
            guest.DecisionType = MeetingDecisionType.Accepted;
            guest.AnswerToOrganizator = CurrentMeetingModel.AnswerToOrganizator;

            meeting.Guestsss = CurrentMeetingModel.Guests;

            // Blocking until the save finishes makes the list rebuilds and the reload below read
            // the updated record.
            _manageDatabaseMeetingContext.UpdateMeetingAsync(meeting).Wait();

            // This rebuild runs before the cache is patched below, while the later
            // InitializeListWithMeetingModels runs after it.
            InitializeListOfCurrentDayPLusOneMeetingModels();


            // The cached copy is patched in place rather than reloaded. When the meeting is not
            // cached or has no guest list, the null-conditional chain yields null and the patch is
            // skipped.
            var cachedMeeting = _userMeetingsCache.FirstOrDefault(x => x.ID == CurrentMeetingModel.ID);

            var cachedGuest = cachedMeeting?.Guestsss?.Where(g => g.UserID == SelectedCalendarUser.ID)
                .FirstOrDefault();
            
            
            if (cachedGuest != null)
            {
                cachedGuest.DecisionType = MeetingDecisionType.Accepted;
                cachedGuest.AnswerToOrganizator = CurrentMeetingModel.AnswerToOrganizator;
            }

            InitializeListWithMeetingModels();
            RefreshMeetingsCommandExecute(null);

            // All view buttons and task buttons are switched off first; the block below switches
            // the meeting view on again only when the reload confirms the acceptance.
            SetAllActiveButtonsOnInactive();

            IsEditTaskButtonEnabled = false;
            IsAddTaskButtonActive = false;

            // Reload meeting
            var newMeeting = _manageDatabaseMeetingContext.GetMeetingAsync(meeting.ID, false).Result;
            // The meeting is rebuilt from the fresh database copy and tagged as coming from the
            // right panel, so the reselection goes through the same path as a click in the right
            // column.
            var updatedMeetingModel = GetMeetingModelFromMeeting(newMeeting, MeetingSourceType.ComesFromRightPanel);
            
            // The reselection and view changes happen only when ValidHistoryMeetingType accepts
            // the model, its decision reads Accepted and the selected user is still among its
            // guests; otherwise the views stay off.
            if (updatedMeetingModel != null && ValidHistoryMeetingType(updatedMeetingModel))
            {
                if (updatedMeetingModel.DecisionType == MeetingDecisionType.Accepted)
                {
                    if (updatedMeetingModel.Guests.Any(x => x.UserID == SelectedCalendarUser.ID))
                    {
                        // Selecting the model through the right-column handler loads it as the
                        // current meeting before the flags below turn the task, meeting and
                        // calendar views back on.
                        OnSelectedRightColumnMeetingModelChangedCommandExecute(updatedMeetingModel);
                        updatedMeetingModel.IsItemSelected = true;

                        SetAllActiveButtonsOnInactive();

                        IsEditTaskButtonEnabled = false;
                        IsAddTaskButtonActive = false;
                        IsTaskShowViewActive = true;
                        IsShowMeetingViewActive = true;
                        IsCalendarMainContentActive = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps a brush to its index in MeetingBackgroundBrushes: White is 0 and the last hex entry is 13.
    /// Colors not in the list also give 0, so they look the same as White.
    /// </summary>
    private int GetBackgroundBrushIndex(SolidColorBrush backgroundEmailBrush)
    {
        var brush = backgroundEmailBrush;

        // Brushes are compared by Color, not by reference, because MeetingBackgroundBrushes
        // creates new brush objects on every enumeration. Color equality also covers alpha, so a
        // partly transparent brush of the same shade does not match.
        if (brush.Color == new SolidColorBrush(Colors.White).Color)
        {
            return 0;
        }
        else if (brush.Color == new SolidColorBrush(Colors.LightYellow).Color)
        {
            return 1;
        }
        else if (brush.Color == new SolidColorBrush(Colors.AliceBlue).Color)
        {
            return 2;
        }
        else if (brush.Color == new SolidColorBrush(Colors.OldLace).Color)
        {
            return 3;
        }
        else if (brush.Color == new SolidColorBrush(Colors.Honeydew).Color)
        {
            return 4;
        }
        else if (brush.Color == new SolidColorBrush(Colors.MistyRose).Color)
        {
            return 5;
        }
        else if (brush.Color == new SolidColorBrush(Colors.Azure).Color)
        {
            return 6;
        }
        else if (brush.Color == new SolidColorBrush(Colors.Lavender).Color)
        {
            return 7;
        }
        else if (brush.Color == new SolidColorBrush(Colors.LavenderBlush).Color)
        {
            return 8;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#ffb3ba"))).Color)
        {
            return 9;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#ffdfba"))).Color)
        {
            return 10;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#ffffba"))).Color)
        {
            return 11;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#baffc9"))).Color)
        {
            return 12;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#bae1ff"))).Color)
        {
            return 13;
        }

        return 0;
    }

    /// <summary>
    /// Same lookup with every index shifted up by one: WhiteSmoke takes 0, White is 1 and the last
    /// hex entry is 14. A null brush, WhiteSmoke and any color not listed all give 0 and cannot be
    /// told apart.
    /// </summary>
    private int GetBackgroundBrushIndexWithNull(SolidColorBrush backgroundEmailBrush)
    {
        if (backgroundEmailBrush== null)
        {
            return 0;
        }

        var brush = backgroundEmailBrush;

        if (brush.Color == new SolidColorBrush(Colors.WhiteSmoke).Color)
        {
            return 0;
        }
        else if (brush.Color == new SolidColorBrush(Colors.White).Color)
        {
            return 1;
        }
        else if (brush.Color == new SolidColorBrush(Colors.LightYellow).Color)
        {
            return 2;
        }
        else if (brush.Color == new SolidColorBrush(Colors.AliceBlue).Color)
        {
            return 3;
        }
        else if (brush.Color == new SolidColorBrush(Colors.OldLace).Color)
        {
            return 4;
        }
        else if (brush.Color == new SolidColorBrush(Colors.Honeydew).Color)
        {
            return 5;
        }
        else if (brush.Color == new SolidColorBrush(Colors.MistyRose).Color)
        {
            return 6;
        }
        else if (brush.Color == new SolidColorBrush(Colors.Azure).Color)
        {
            return 7;
        }
        else if (brush.Color == new SolidColorBrush(Colors.Lavender).Color)
        {
            return 8;
        }
        else if (brush.Color == new SolidColorBrush(Colors.LavenderBlush).Color)
        {
            return 9;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#ffb3ba"))).Color)
        {
            return 10;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#ffdfba"))).Color)
        {
            return 11;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#ffffba"))).Color)
        {
            return 12;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#baffc9"))).Color)
        {
            return 13;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#bae1ff"))).Color)
        {
            return 14;
        }

        return 0;
    }

 
    /// <summary>
    /// Saves Declined for the selected user's guest entry, with no conflict check, then refreshes
    /// the lists and cache the same way as accepting. Afterwards the calendar and meeting views are
    /// switched off instead of reselecting the meeting.
    /// </summary>
    private void OnRejectMeetingCommandExecute(object obj)
    {
        lock (_lock)
        {
            var meeting = _manageDatabaseMeetingContext.GetMeetingAsync(CurrentMeetingModel.ID, false).Result;

            var guest = CurrentMeetingModel.Guests.Where(g => g.UserID == SelectedCalendarUser.ID).FirstOrDefault();

            // The guest comes from the model's list, and that list replaces the stored guest list,
            // so the decision and answer text are written with the update below.
            guest.DecisionType = MeetingDecisionType.Declined;
            guest.AnswerToOrganizator = CurrentMeetingModel.AnswerToOrganizator;

            meeting.Guestsss = CurrentMeetingModel.Guests;

            _manageDatabaseMeetingContext.UpdateMeetingAsync(meeting).Wait();

            InitializeListOfCurrentDayPLusOneMeetingModels();

            var cachedMeeting = _userMeetingsCache.FirstOrDefault(x => x.ID == CurrentMeetingModel.ID);

            var cachedGuest = cachedMeeting?.Guestsss?.Where(g => g.UserID == SelectedCalendarUser.ID)
                .FirstOrDefault();

            
            // As in accepting, a meeting missing from the cache is skipped, and only the lists
            // rebuilt afterwards see the patched guest.
            if (cachedGuest != null)
            {
                cachedGuest.DecisionType = MeetingDecisionType.Declined;
                cachedGuest.AnswerToOrganizator = CurrentMeetingModel.AnswerToOrganizator;
            }

            InitializeListWithMeetingModels();
            RefreshMeetingsCommandExecute(null);

            SetAllActiveButtonsOnInactive();

            // With the meeting declined, all main, add, edit and show meeting views are closed, so
            // the declined meeting is no longer displayed.
            IsCalendarMainContentActive = false;
            IsMainContentActive = false;
            IsAddMeetingViewActive = false;
            IsEditMeetingViewActive = false;
            IsShowMeetingViewActive = false;
        }
    }

    /// <summary>
    /// Runs when the current meeting's background brush changes. It turns the brush into a stored
    /// color type on the selected user's guest entry and saves the meeting.
    /// </summary>
    private void CurrentEmailMessageModel_OnBackgroundEmailBrushChanged(object sender,
        SolidColorBrush newBackGroundColor)
    {
        var meeting = _manageDatabaseMeetingContext.GetMeetingAsync(CurrentMeetingModel.ID, false).Result;

        // The handler is detached while the guest list is changed and saved and attached again at
        // the end, so a change raised in between does not call this handler again.
        CurrentMeetingModel.OnBackgroundEmailBrushChanged -= CurrentEmailMessageModel_OnBackgroundEmailBrushChanged;

        var guest = CurrentMeetingModel.Guests.Where(g => g.UserID == SelectedCalendarUser.ID).FirstOrDefault();

        // When the selected user is not a guest, nothing is changed, but the meeting is still
        // saved with the model's guest list.
        if (guest != null) guest.BackgroundMeetingBrush = this.GetBackGroundColor(newBackGroundColor);

        meeting.Guestsss = CurrentMeetingModel.Guests;

        _manageDatabaseMeetingContext.UpdateMeetingAsync(meeting).Wait();

        CurrentMeetingModel.OnBackgroundEmailBrushChanged += CurrentEmailMessageModel_OnBackgroundEmailBrushChanged;

        // Only the current-day list is rebuilt here; the cache and the other meeting lists are
        // left as they are.
        InitializeListOfCurrentDayPLusOneMeetingModels();
    }

    /// <summary>
    /// Same steps as the background handler, for the guest's reminder time. The model's value is
    /// written to the selected user's guest entry and saved, with the handler detached during the
    /// work.
    /// </summary>
    private void NewMeetingModel_OnReminderInMinutesChanged(object sender, int reminderInMinutes)
    {
        var meeting = _manageDatabaseMeetingContext.GetMeetingAsync(CurrentMeetingModel.ID, false).Result;

        CurrentMeetingModel.OnReminderInMinutesChanged -= NewMeetingModel_OnReminderInMinutesChanged;

        var guest = CurrentMeetingModel.Guests.Where(g => g.UserID == SelectedCalendarUser.ID).FirstOrDefault();

        if (guest != null) guest.ReminderInMinutes = reminderInMinutes;

        meeting.Guestsss = CurrentMeetingModel.Guests;

        _manageDatabaseMeetingContext.UpdateMeetingAsync(meeting).Wait();

        CurrentMeetingModel.OnReminderInMinutesChanged += NewMeetingModel_OnReminderInMinutesChanged;

        InitializeListOfCurrentDayPLusOneMeetingModels();
    }

    /// <summary>
    /// Maps each brush of MeetingBackgroundBrushes to its stored color type, in the same order as GetBackgroundBrushIndex.
    /// The type names do not describe the shades, so the order here is what has to stay in step
    /// with the list and the index methods.
    /// </summary>
    private MeetingColorBackgroundColorType GetBackGroundColor(SolidColorBrush newBackGroundColor)
    {
        var brush = newBackGroundColor;

        if (brush.Color == new SolidColorBrush(Colors.White).Color)
        {
            return MeetingColorBackgroundColorType.White;
        }
        else if (brush.Color == new SolidColorBrush(Colors.LightYellow).Color)
        {
            return MeetingColorBackgroundColorType.Yellow;
        }
        else if (brush.Color == new SolidColorBrush(Colors.AliceBlue).Color)
        {
            return MeetingColorBackgroundColorType.Aqua;
        }
        else if (brush.Color == new SolidColorBrush(Colors.OldLace).Color)
        {
            return MeetingColorBackgroundColorType.Orange;
        }
        else if (brush.Color == new SolidColorBrush(Colors.Honeydew).Color)
        {
            return MeetingColorBackgroundColorType.Lime;
        }
        else if (brush.Color == new SolidColorBrush(Colors.MistyRose).Color)
        {
            return MeetingColorBackgroundColorType.Red;
        }
        else if (brush.Color == new SolidColorBrush(Colors.Azure).Color)
        {
            return MeetingColorBackgroundColorType.Maroon;
        }
        else if (brush.Color == new SolidColorBrush(Colors.Lavender).Color)
        {
            return MeetingColorBackgroundColorType.Purple;
        }
        else if (brush.Color == new SolidColorBrush(Colors.LavenderBlush).Color)
        {
            return MeetingColorBackgroundColorType.Fuchsia;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#ffb3ba"))).Color)
        {
            return MeetingColorBackgroundColorType.Olive;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#ffdfba"))).Color)
        {
            return MeetingColorBackgroundColorType.Gold;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#ffffba"))).Color)
        {
            return MeetingColorBackgroundColorType.Teal;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#baffc9"))).Color)
        {
            return MeetingColorBackgroundColorType.Lightseagreen;
        }
        else if (brush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(("#bae1ff"))).Color)
        {
            return MeetingColorBackgroundColorType.Navy;
        }

        // A color not in the list is stored as White, the same as index 0 in
        // GetBackgroundBrushIndex.
        return MeetingColorBackgroundColorType.White;
    }

    /// <summary>
    /// Only the model property is set to zero minutes here; this method itself writes nothing to
    /// the database.
    /// </summary>
    private void OnNoMeetingReminderCommandExecute(object obj)
    {
        CurrentMeetingModel.ReminderInMinutes = 0;
    }

    /// <summary>
    /// The order of this list fixes the indexes that GetBackgroundBrushIndex returns and the order of the color
    /// types in GetBackGroundColor; adding or moving an entry has to be done in all three places.
    /// </summary>
    public IEnumerable<SolidColorBrush> MeetingBackgroundBrushes
    {
        // Being an iterator, the getter builds fresh brush objects each time it is enumerated. The
        // lookup methods therefore match by color value, never by the instance.
        get
        {
            yield return new SolidColorBrush(Colors.White);
            yield return new SolidColorBrush(Colors.LightYellow);
            yield return new SolidColorBrush(Colors.AliceBlue);
            yield return new SolidColorBrush(Colors.OldLace);
            yield return new SolidColorBrush(Colors.Honeydew);
            yield return new SolidColorBrush(Colors.MistyRose);
            yield return new SolidColorBrush(Colors.Azure);
            yield return new SolidColorBrush(Colors.Lavender);
            yield return new SolidColorBrush(Colors.LavenderBlush);
            // BrushConverter returns a SolidColorBrush for a hex color string, which makes the
            // cast valid. With six digits and no alpha part, the brush is fully opaque.
            yield return (SolidColorBrush)new BrushConverter().ConvertFrom(("#ffb3ba"));
            yield return (SolidColorBrush)new BrushConverter().ConvertFrom(("#ffdfba"));
            yield return (SolidColorBrush)new BrushConverter().ConvertFrom(("#ffffba"));
            yield return (SolidColorBrush)new BrushConverter().ConvertFrom(("#baffc9"));
            yield return (SolidColorBrush)new BrushConverter().ConvertFrom(("#bae1ff"));
        }
    }
}
