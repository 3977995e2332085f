/*
 * Handles calendar week navigation, the two-week date window and the list of people whose
 * calendars can be opened. Setting SelectedDate or CalendarWeekNumber computes a range from the
 * Monday of the selected week to 14 days later. It then reloads the shown person's accepted
 * meetings from a cache and their calendar day models, and raises change notifications for the
 * bound properties. Person search rebuilds CalendarPersons from active database users, filtered by
 * the search text and contact filters, and restores WasSelected marks from _lastSelectedPersons.
 * Most members take _lock; a C# lock is reentrant on one thread, so nested calls such as
 * SelectedDate into InitializeNewCalendarView into the range calculation do not block themselves.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
   internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
   {
      /// <summary>
      /// Rebuilds _userProjectList from projects the user owns or belongs to, newest
      /// LastUpdatedDate first, skipping archived ones, and publishes a copy as UserProjectsList.
      /// </summary>
      void InitializeUserProjects(User currentUser)
      {
         lock (_lock)
         {
            // A null user returns before the cursor override is cleared at the end.
            if (currentUser == null)
            {
               return;
            }

            if (_userProjectList == null)
            {
               _userProjectList = new List<EnumEnumerationMember>();
            }

            _userProjectList.Clear();
            // Union drops duplicates by project equality; OrderBy followed by Reverse yields
            // descending LastUpdatedDate.
            var projects = currentUser.OwnsProjects.Union(currentUser.PrivateMemberInProjects).Union(currentUser.PublicMemberInProjects).OrderBy(x => x.LastUpdatedDate)
               .Reverse().ToList();
            if (projects != null && projects.Count > 0)
            {
               foreach (var project in projects)
               {
                  if (!project.IsArchived)
                  {
                     var p = new EnumEnumerationMember();
                     // The index is appended in parentheses only when it is not blank: name Alpha
                     // with index 7 gives "Alpha (7)", while a blank index gives "Alpha " with a
                     // trailing space.
                     string projectIndex = !string.IsNullOrEmpty(project.Index?.Trim()) ? "(" + project.Index + ")" : string.Empty;
                     p.Description = project.Name + " " + projectIndex;
                     p.ID = project.ID;
                     // The team is fetched from the database and written onto the project object
                     // itself, not only onto the list entry.
                     project.Team = _manageDatabaseMeetingContext.GetTeam(project.TeamId);
                     p.Value = project;
                     // This catches projects that Union kept as separate objects but that share an
                     // ID; the first one in date order wins.
                     if (_userProjectList.FirstOrDefault(x => x.ID == project.ID) == null)
                     {
                        _userProjectList.Add(p);
                     }
                  }
               }

               // UserProjectsList is replaced only when at least one project exists; with none it
               // keeps its previous value even though _userProjectList was cleared.
               UserProjectsList = _userProjectList.ToList();
               OnPropertyChanged("UserProjectsList");
            }

            Mouse.OverrideCursor = null;
         }
      }

      /// <summary>
      /// Runs GoToCalendarDayViewCommand: finds the clicked meeting by ID in the loaded calendar
      /// meeting models, tags it as coming from the calendar and hands it to
      /// MeetingModelWasSelected. Arguments that are not MeetingModel are ignored.
      /// </summary>
      void OngoToCalendarDayViewChangedCommandExecute(object meetingObject)
      {
         lock (_lock)
         {
            var meetingObjectCasted = meetingObject as MeetingModel;
            if (meetingObjectCasted != null)
            {
               long meetingID = Convert.ToInt64(meetingObjectCasted.ID);
               var meeting = ListOfCalendarPersonMeetingModels.FirstOrDefault(x => x.ID == meetingID);
               meeting.MeetingSourceType = MeetingSourceType.ComesFromCalendar;
               MeetingModelWasSelected(meeting);
            }
         }
      }

      /// <summary>
      /// Switches back to SelectedCalendarUser's own calendar. IsMyCalendarShown is cleared because
      /// it is true only while another person's calendar is shown.
      /// </summary>
      void OnGoToMyCalendarViewCommandExecute(object obj)
      {
         lock (_lock)
         {
            SelectedCalendarPerson = GetContactModelFromUser(SelectedCalendarUser);
            InitializeNewCalendarView();
            OnPropertyChanged("NameOfSelectedCalendarPerson");
            IsMyCalendarShown = false;
         }
      }

      /// <summary>
      /// Jumps to today; the SelectedDate setter reloads the range and raises the week
      /// notifications.
      /// </summary>
      void OnGoToCurrentWeekViewCommandExecute(object obj)
      {
         lock (_lock)
         {
            SelectedDate = DateTime.Today;
            // A WPF Calendar keeps mouse capture after a click, so capture is released to let the
            // next click reach other controls.
            if (Mouse.Captured is System.Windows.Controls.Calendar || Mouse.Captured is System.Globalization.Calendar || Mouse.Captured is CalendarItem)
            {
               Mouse.Capture(null);
            }

            OnPropertyChanged("CurrentWeekViewIsSelected");
         }
      }

      /// <summary>
      /// Despite the name, this is true when the selected week differs from
      /// _currrentCalendarWeekNumber. Only week numbers are compared, so week 10 of another year
      /// counts as the current week.
      /// </summary>
      public bool CurrentWeekViewIsSelected
      {
         get
         {
            return GetCalendarWeekKW(SelectedDate) != _currrentCalendarWeekNumber ? true : false;
         }
      }

      /// <summary>
      /// Each command property returns the Value of its backing field, or null while that field is
      /// unset. SelectCalendarPersonCommand and UnselectCalendarPersonCommand read Value without
      /// that null check.
      /// </summary>
      public ICommand GoToCalendarDayViewCommand
      {
         get
         {
            return _goToCalendarDayViewCommand?.Value;
         }
      }

      public ICommand GoToCurrentWeekViewCommand
      {
         get
         {
            return _goToCurrentWeekViewCommand?.Value;
         }
      }

      public ICommand GoToMyCalendarViewCommand
      {
         get
         {
            return _goToMyCalendarViewCommand?.Value;
         }
      }

      public ICommand FindCalendarPersonsCommand
      {
         get
         {
            return _findCalendarPersons?.Value;
         }
      }

      public ICommand FilterCalendarPersonCommand
      {
         get
         {
            return _filterCalendarPersonCommand?.Value;
         }
      }

      public ICommand SelectCalendarPersonCommand
      {
         get
         {
            return _selectCalendarPersonCommand.Value;
         }
      }

      public ICommand UnselectCalendarPersonCommand
      {
         get
         {
            return _unselectCalendarPersonCommand.Value;
         }
      }


      public ICommand SelectedCalendarPersonChangedCommand
      {
         get
         {
            return _selectedCalendarPersonChangedCommand?.Value;
         }
      }

      public ICommand DeleteCalendarFilterCommand
      {
         get
         {
            return _deleteCalendarFilterCommand?.Value;
         }
      }

      public ICommand GoToCalendarPlanningViewCommand
      {
         get
         {
            return _goToCalendarPlanningViewCommand?.Value;
         }
      }

      public bool IsFilterCalendaPersonsButtonEnabled
      {
         get
         {
            return _isFilterCalendaPersonsButtonEnabled;
         }
         set
         {
            // Notification is skipped when the value is unchanged, unlike IsMyCalendarShown, which
            // notifies on every set.
            if (value == _isFilterCalendaPersonsButtonEnabled)
            {
               return;
            }

            _isFilterCalendaPersonsButtonEnabled = value;
            OnPropertyChanged("IsFilterCalendaPersonsButtonEnabled");
         }
      }


      /// <summary>
      /// True while a calendar other than SelectedCalendarUser's is shown; set by
      /// OnSelectedCalendarPersonChangedCommandExecute.
      /// </summary>
      public bool IsMyCalendarShown
      {
         get
         {
            return _isMyCalendarShown;
         }
         set
         {
            _isMyCalendarShown = value;
            OnPropertyChanged("IsMyCalendarShown");
         }
      }

      public CalendarFilter CalendarFilter
      {
         get
         {
            return _calendarFilter;
         }
         set
         {
            _calendarFilter = value;
            OnPropertyChanged("CalendarFilter");
         }
      }

      public int CalendarWeekNumber
      {
         get
         {
            return _calendarWeekNumber;
         }
         set
         {
            // The year comes from the current SelectedDate. A week number past the year's last
            // week maps into the next year, because the date is computed by adding whole weeks.
            lock (_lock)
            {
               _calendarWeekNumber = value;
               OnPropertyChanged("CalendarWeekNumber");
               // The incoming week is turned into a date with the culture's own rule, which the
               // SelectedDate setter also uses to recompute _calendarWeekNumber.
               SelectedDate = FirstDateOfCalendarWeek(SelectedDate.Year, value, CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule);
               // The SelectedDate setter already raised these three; they are raised again after
               // it returns.
               OnPropertyChanged("MaxCountOfYearWeekNumber");
               OnPropertyChanged("CalendarWeekText");
               OnPropertyChanged("CurrentWeekViewIsSelected");
            }
         }
      }
      
      /// <summary>
      /// Names the two weeks covered by the 14-day range: week 12 gives "(12, 13)". The second
      /// number does not wrap at year end, so week 52 gives "(52, 53)".
      /// </summary>
      public string CalendarWeekText
      {
         get
         {
            return string.Format("({0}, {1})", CalendarWeekNumber, CalendarWeekNumber + 1);
         }
      }

      /// <summary>
      /// Recomputes the range and reloads meetings for SelectedDate, then tells bindings to refresh
      /// the meeting and day lists.
      /// </summary>
      void InitializeNewCalendarView()
      {
         lock (_lock)
         {
            CalculateFromRangeDateAndToRangeDateAndInitializeListOfCalendarPersonMeetings(SelectedDate);
            OnPropertyChanged("ListOfCalendarPersonMeeting");
            OnPropertyChanged("ListOfUserCalendarDaysModels");
            OnPropertyChanged("ListOfCalendarPersonMeeting");
         }
      }

      /// <summary>
      /// Returns the Monday that starts week weekNum of the year. The rule decides which week
      /// counts as week 1, while the first day is always Monday.
      /// </summary>
      DateTime FirstDateOfCalendarWeek(int year, int weekNum, CalendarWeekRule rule)
      {

         lock (_lock)
         {
            DateTime Jan1 = new DateTime(year, 1, 1);
            // DayOfWeek numbers Sunday as 0 and Monday as 1, so a Jan 1 on Sunday gives +1
            // (firstMonday is Jan 2), and a Jan 1 on Wednesday (3) gives -2, landing on a Monday
            // in the previous December.
            int daysOffset = DayOfWeek.Monday - Jan1.DayOfWeek;
            DateTime firstMonday = Jan1.AddDays(daysOffset);
            var cal = CultureInfo.CurrentCulture.Calendar;
            int firstWeek = cal.GetWeekOfYear(firstMonday < Jan1 ? Jan1 : firstMonday, rule, DayOfWeek.Monday);
            // When firstMonday already counts as week 1, weekNum is shifted down so that week 1
            // maps to firstMonday itself. When firstMonday lies in the previous December, Jan 1 of
            // the same week is checked instead; if that week is not week 1, no shift happens, so
            // week 1 maps to firstMonday + 7 days.
            if (firstWeek <= 1)
            {
               weekNum -= 1;
            }

            // After the shift, week 1 gives firstMonday and week 10 gives firstMonday plus 63
            // days.
            return firstMonday.AddDays(weekNum * 7);
         }
      }

      /// <summary>
      /// Before the new hour is stored, the hour held until now is written to the user settings and
      /// saved through the database context, and only when it differs from the saved value. The
      /// view range is then reloaded with the new hour.
      /// </summary>
      public int StartHour
      {
         get
         {
            return _startHour;
         }
         set
         {
            lock (_lock)
            {
               UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
               if (userSettings.LastStartHourShiftInCalendar != _startHour)
               {
                  userSettings.LastStartHourShiftInCalendar = _startHour;
                  CurrentLoggedUser.SetUserSettings(userSettings);
                  _manageDatabaseMeetingContext.UpdateUser(CurrentLoggedUser);
               }

               _startHour = value;
               OnPropertyChanged("StartHour");
               OnPropertyChanged("MaxStartHour");
               // This reloads the meeting and day data but raises none of the list notifications
               // that InitializeNewCalendarView raises.
               CalculateFromRangeDateAndToRangeDateAndInitializeListOfCalendarPersonMeetings(SelectedDate);

            }

         }
      }

      public int MaxStartHour
      {
         get
         {
            return 13;
         }
      }

      public DateTime SelectedDate
      {
         get
         {
            return _selectaedDate;
         }
         set
         {
            lock (_lock)
            {

               // The date is stored first because InitializeNewCalendarView reads SelectedDate.
               _selectaedDate = value;
               InitializeNewCalendarView();
               // The week number goes straight into the field; using the CalendarWeekNumber setter
               // would set SelectedDate again and recurse.
               _calendarWeekNumber = GetCalendarWeekKW(value);
               OnPropertyChanged("CalendarWeekNumber");
               OnPropertyChanged("MaxCountOfYearWeekNumber");
               OnPropertyChanged("CalendarWeekText");
               OnPropertyChanged("CurrentWeekViewIsSelected");
               OnPropertyChanged("SelectedDate");
               if (Mouse.Captured is System.Windows.Controls.Calendar || Mouse.Captured is System.Globalization.Calendar || Mouse.Captured is CalendarItem)
               {
                  Mouse.Capture(null);
               }
            }

         }
      }

      public int MaxCountOfYearWeekNumber
      {
         get
         {
            // The week of December 29 of the selected year, under the culture's rule and first
            // day, is taken as the year's highest week number.
            return GetCalendarWeekKW(new DateTime(SelectedDate.Year,12,29,0,0,0));
         }
      }

      public int GetCalendarWeekKW(DateTime Datum)
      {
         CultureInfo ci = CultureInfo.CurrentCulture;
         // Uses the culture's FirstDayOfWeek, whereas FirstDateOfCalendarWeek always counts from
         // Monday. In a culture whose week starts on Sunday, the two can number the same date
         // differently.
         return ci.Calendar.GetWeekOfYear(Datum, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
      }

      public DateTime FromRangeDate
      {
         get
         {
            return _fromRangeDate;
         }
         set
         {
            _fromRangeDate = value;
            OnPropertyChanged("FromRangeDate");
         }
      }

      public DateTime ToRangeDate
      {
         get
         {
            return _toRangeDate;
         }
         set
         {
            _toRangeDate = value;
            OnPropertyChanged("ToRangeDate");
         }
      }

      /// <summary>
      /// Sets the range to the Monday on or before selectedDate through 14 days later, then reloads
      /// the selected person's meetings and calendar days for that range.
      /// </summary>
      void CalculateFromRangeDateAndToRangeDateAndInitializeListOfCalendarPersonMeetings(DateTime selectedDate)
      {
         lock (_lock)
         {
            DateTime selectedDateManipulated = selectedDate;
            int actualIndexOfDayInWeek = 0;

            // Maps the day to a Monday-based index: Wednesday gives 2, so the range starts two
            // days earlier. All seven days have a case, so the default arm is not reached.
            switch (selectedDate.DayOfWeek)
            {
               case DayOfWeek.Monday:
                  actualIndexOfDayInWeek = 0;
                  break;
               case DayOfWeek.Tuesday:
                  actualIndexOfDayInWeek = 1;
                  break;
               case DayOfWeek.Wednesday:
                  actualIndexOfDayInWeek = 2;
                  break;
               case DayOfWeek.Thursday:
                  actualIndexOfDayInWeek = 3;
                  break;
               case DayOfWeek.Friday:
                  actualIndexOfDayInWeek = 4;
                  break;
               case DayOfWeek.Saturday:
                  actualIndexOfDayInWeek = 5;
                  break;
               case DayOfWeek.Sunday:
                  actualIndexOfDayInWeek = 6;
                  break;
               default:
                  actualIndexOfDayInWeek = 0;
                  break;
            }

            FromRangeDate = selectedDateManipulated.AddDays(-actualIndexOfDayInWeek);
            // The time of day of selectedDate carries over into both ends of the range. The range
            // ends on the Monday two weeks after FromRangeDate.
            ToRangeDate = FromRangeDate.AddDays(14);
            // With no selected person, the range is updated but the previously loaded meetings and
            // days stay as they are.
            if (SelectedCalendarPerson != null)
            {
               InitializeListOfCalendarPersonMeetings(SelectedCalendarPerson.ID, FromRangeDate, ToRangeDate);
               var selectedUser = _manageDatabaseMeetingContext.GetUser(SelectedCalendarPerson.ID);
               InitializeListOfUserCalendarDaysModels(selectedUser, FromRangeDate, ToRangeDate);

            }
         }
      }

      #region Calendarpersons
      /// <summary>
      /// Every read builds a new sorted collection and stores it in _calendarPersons before
      /// returning it, so Clear and Add through this property affect the stored collection.
      /// Bindings see the new instance only after a CalendarPersons notification.
      /// </summary>
      public ObservableCollection<ContactModel> CalendarPersons
      {
         get
         {
            lock (_lock)
            {
               if (_calendarPersons == null)
               {
                  _calendarPersons = new ObservableCollection<ContactModel>();
               }
               else
               {
                  // OrderBy is stable and each call sets a new primary key, so the effective order
                  // is: selected persons first, within each group SelectedCalendarUser first, then
                  // by last name. SelectedCalendarUser must be set whenever the collection is
                  // non-empty.
                  _calendarPersons = new ObservableCollection<ContactModel>(_calendarPersons.OrderBy(x => x.LastName).OrderBy(x => x.UserID != SelectedCalendarUser.ID).OrderBy(x => !x.WasSelected));
               }

               return _calendarPersons;
            }
         }
      }

      public ContactModel SelectedCalendarPerson
      {
         get
         {
            return _selectedCalendarPerson;
         }
         set
         {
            lock (_lock)
            {
               _selectedCalendarPerson = value;
               OnPropertyChanged("SelectedCalendarPerson");
               // The user is loaded again only when the person's UserID differs from the cached
               // user. Setting null keeps the old user, so the displayed name does not change.
               if (_selectedCalendarPerson != null && (_selectedCalendarPersonUser == null || _selectedCalendarPersonUser.ID != _selectedCalendarPerson.UserID))
               {
                  _selectedCalendarPersonUser = _manageDatabaseMeetingContext.GetUser(_selectedCalendarPerson.UserID);
               }

               OnPropertyChanged("NameOfSelectedCalendarPerson");
            }
         }
      }

      public string NameOfSelectedCalendarPerson
      {
         get
         {
            // Gives "Last First"; with no cached user it is a single space.
            return _selectedCalendarPersonUser?.LastName + " " + _selectedCalendarPersonUser?.FirstName;
         }
      }

      public string FindCalendarPerson
      {
         get
         {
            return _findCalendarPerson;
         }
         set
         {
            _findCalendarPerson = value;
            OnPropertyChanged("FindCalendarPerson");
         }
      }

      /// <summary>
      /// Shows the chosen contact's calendar and sets IsMyCalendarShown unless the contact is
      /// SelectedCalendarUser. A null argument also sets it true, since null UserID never equals
      /// the ID.
      /// </summary>
      void OnSelectedCalendarPersonChangedCommandExecute(object obj)
      {
         lock (_lock)
         {
            var contactModel = obj as ContactModel;
            SelectedCalendarPerson = contactModel;

            InitializeNewCalendarView();
            OnPropertyChanged("NameOfSelectedCalendarPerson");
            if (SelectedCalendarPerson?.UserID == SelectedCalendarUser.ID)
            {
               IsMyCalendarShown = false;
            }
            else
            {
               IsMyCalendarShown = true;
            }
         }
      }

      public void GotFocusFinCalendarPerson(object sender, RoutedEventArgs routedEventArgs)
      {
         // FindCalendarPersons writes a "(count) " prefix into this text; the text is passed
         // through GetNewFindTextBox here and before each search.
         FindCalendarPerson = GetNewFindTextBox(FindCalendarPerson);
      }


      /// <summary>
      /// The user ID is removed from _lastSelectedPersons even when the contact was already
      /// unselected; the filter button is enabled only when the mark actually changes.
      /// </summary>
      void OnUnselectCalendarPersonCommandExecute(object obj)
      {
         lock (_lock)
         {
            var contactModel = obj as ContactModel;
            if (contactModel != null)
            {
               _lastSelectedPersons.Remove(contactModel.UserID);
               if (!contactModel.WasSelected)
               {
                  return;
               }

               contactModel.WasSelected = false;
               IsFilterCalendaPersonsButtonEnabled = true;
            }
         }
      }

      /// <summary>
      /// Records the user ID for restoring after later searches; the filter button is enabled only
      /// when the mark actually changes.
      /// </summary>
      void OnSelectCalendarPersonCommandExecute(object obj)
      {
         lock (_lock)
         {
            var contactModel = obj as ContactModel;
            if (contactModel != null)
            {
               _lastSelectedPersons.Add(contactModel.UserID);
               if (contactModel.WasSelected)
               {
                  return;
               }

               contactModel.WasSelected = true;
               IsFilterCalendaPersonsButtonEnabled = true;
            }
         }
      }


      /// <summary>
      /// This marks as selected every member of the user's teams plus every creator of a calendar
      /// permission that targets this user with any level other than None. Union and Distinct
      /// use User equality.
      /// </summary>
      void SetTeamMembersWasSelectedToCalendarPersons()
      {
         lock (_lock)
         {
            // Team members and permission creators are merged into one list without duplicates;
            // each user found in CalendarPersons by ID is then marked selected.
            IList<User> userIList = new List<User>();

            if (SelectedCalendarUser.Teams != null && SelectedCalendarUser.Teams.Count > 0)
            {
               foreach (var t in SelectedCalendarUser.Teams)
               {
                  userIList = userIList.Union(t.Members).Distinct().ToList();
               }
            }

            var userList = SelectedCalendarUser.CalendarPermissions.Where(x => x.User?.ID == SelectedCalendarUser.ID && x.CalendarPermissionType != CalendarPermissionType.None).Select(x => x.Creator).ToList();
            if (userList != null)
            {
               userIList = userIList.Union(userList).Distinct().ToList();
            }


            if (userIList != null && userIList.Count > 0)
            {
               foreach (var teamUser in userIList)
               {
                  var s = CalendarPersons.FirstOrDefault(x => x.ID == teamUser.ID);
                  if (s != null)
                  {
                     s.WasSelected = true;
                  }
               }
            }

            OnPropertyChanged("CalendarPersons");
         }

      }


      void FindCalendarPersonsCommandExecute()
      {

         FindCalendarPersons();
      }
      void FilterCalendarPersonsCommandExecute()
      {
         // Toggles the button state and clears any busy cursor.
         IsFilterCalendaPersonsButtonEnabled = !IsFilterCalendaPersonsButtonEnabled;
         Mouse.OverrideCursor = null;
      }

      /// <summary>
      /// Rebuilds CalendarPersons from active users whose "First Last" contains the search text and
      /// who pass the email contact filter and the public or private filter. The user's selection
      /// marks are then restored, and the match count is prefixed to the search text.
      /// </summary>
      void FindCalendarPersons()
      {
         lock (_lock)
         {
            int count = 0;
            string findTextBox = GetNewFindTextBox(FindCalendarPerson);

            // The selection snapshot replaces _lastSelectedPersons only when there is search text;
            // an empty search restores from the list kept by the select and unselect commands.
            if (!string.IsNullOrEmpty(findTextBox))
            {
               _lastSelectedPersons = CalendarPersons.Where(x => x.WasSelected).Select(y => y.UserID).ToList();
            }

            CalendarPersons.Clear();
            var userList = _manageDatabaseMeetingContext.GetUsers();
            var userListOfNotSuspendedList = _manageDatabaseMeetingContext.GetUsers().Where(x => x.IsInactive == false).ToList();
            if (userListOfNotSuspendedList != null && userListOfNotSuspendedList.Count > 0)
            {
               foreach (var user in userListOfNotSuspendedList)
               {
                  var interestedValue = user.FirstName + " " + user.LastName;
                  if (!string.IsNullOrEmpty(findTextBox))
                  {
                     // String.Contains is ordinal and case-sensitive, so "ann" does not match "Ann
                     // Smith".
                     if (!interestedValue.Contains(findTextBox))
                     {
                        continue;
                     }
                  }

                  ContactModel contactModel = GetContactModelFromUser(user);
                  // Selection starts cleared and is restored afterwards from _lastSelectedPersons.
                  contactModel.WasSelected = false;

                  if (!InformationPanelEmail.EmailVM.ContactIsIsPersonOrGroup(CurrentEmailContactFilter, contactModel))
                  {
                     continue;
                  }

                  if (!ContactIsIsPublicOrPrivate(contactModel))
                  {
                     continue;
                  }

                  count++;
                  CalendarPersons.Add(contactModel);
               }
            }

            CalendarPersons?.ToList().Where(x => _lastSelectedPersons.Contains(x.UserID)).ToList().ForEach(c => c.WasSelected = true);

            OnPropertyChanged("CalendarPersons");
            var t = GetNewFindTextBox(FindCalendarPerson);
            // With three matches and text "Ann", the box reads "(3) Ann".
            FindCalendarPerson = string.Format("({0}) ", count) + t;
         }
      }


      #endregion

      /// <summary>
      /// Fills the meeting list from _allMeetingsOfSelectedCalendarPersonCache with new or edited
      /// meetings inside the range in which the given person is a guest who accepted, and converts
      /// each one to a calendar meeting model.
      /// </summary>
      void InitializeListOfCalendarPersonMeetings(long selectedCalendarPersonID, DateTime fromRangeDate, DateTime toRangeDate)
      {
         lock (_lock)
         {
            ListOfCalendarPersonMeetingModels.Clear();
            // The start compares dates only, while the end compares To.Date with the full
            // ToRangeDate. With a midnight range end, a meeting that ends on that last Monday
            // still qualifies.
            var meetingsOfSelectedCalendarPerson = _allMeetingsOfSelectedCalendarPersonCache.Where(x => (x.MessageType == MeetingMessageType.NewMeeting || x.MessageType == MeetingMessageType.MeetingEdited)
             && (x.From.Date >= fromRangeDate.Date) && (x.To.Date <= toRangeDate && x.Guestsss.Count > 0 && x.Guestsss.Where(g => g.DecisionType == MeetingDecisionType.Accepted && g.UserID == selectedCalendarPersonID).Count() > 0)).ToList();
            if (meetingsOfSelectedCalendarPerson != null && meetingsOfSelectedCalendarPerson.Count > 0)
            {
               foreach (var meeting in meetingsOfSelectedCalendarPerson)
               {
                  var meetingModel = GetMeetingModelFromMeeting(meeting, MeetingSourceType.ComesFromCalendar, null);
                  meetingModel.MeetingSourceType = MeetingSourceType.ComesFromCalendar;
                  meetingModel.SelectedCalendarPersonID = SelectedCalendarPerson.ID;

                  _listOfCalendarPersonMeetingModels.Add(meetingModel);
               }
            }

            OnPropertyChanged("ListOfCalendarPersonMeetingModels");
            OnPropertyChanged("ListOfCalendarPersonMeeting");
         }
      }
   }
}
