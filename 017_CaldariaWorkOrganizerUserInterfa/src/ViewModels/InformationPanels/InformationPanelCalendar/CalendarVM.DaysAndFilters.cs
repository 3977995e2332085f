/*
 * Builds the per-day calendar models for one person over a date range and manages saved calendar
 * filters, which are named sets of selected person IDs. Each day's presence type comes from an
 * explicit presence booking if one exists; otherwise it is FreeDay when the date is a holiday or a
 * zero-hour weekday in the work-time template, and NotSet otherwise. Filters are read from the
 * logged-in user's settings, changed, written back and persisted through UpdateUser, and the
 * filter dropdown list is rebuilt on every read. Nearly every member takes _lock; C# locks are
 * reentrant, so these methods can call one another on the same thread without deadlocking.
 */
using Autofac;
using GalaSoft.MvvmLight.Messaging;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
	internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
	{
		#region Meeting model properties

		/// <summary>
		/// Returns a snapshot copy, so adding to or removing from the returned list does not change
		/// the bound collection.
		/// </summary>
		public List<MeetingModel> ListOfCalendarPersonMeeting
		{
			get
			{
				return ListOfCalendarPersonMeetingModels.ToList();
			}
		}

		/// <summary>
		/// Every read replaces the backing field with a new collection sorted by From. A reference
		/// obtained earlier is therefore detached from later changes, and bindings see a new
		/// instance on each get.
		/// </summary>
		public ObservableCollection<MeetingModel> ListOfCalendarPersonMeetingModels
		{
			get
			{
				lock (_lock)
				{
					if (_listOfCalendarPersonMeetingModels == null)
					{
						_listOfCalendarPersonMeetingModels = new ObservableCollection<MeetingModel>();
					}
					else
					{
						_listOfCalendarPersonMeetingModels = new ObservableCollection<MeetingModel>(_listOfCalendarPersonMeetingModels.OrderBy(x => x.From).ToList());
					}

					return _listOfCalendarPersonMeetingModels;
				}

			}
		}
		#endregion
		#region Calendar model properties and methods
		/// <summary>
		/// Because this is a do-while loop, at least one day is always added, even when toRangeDate
		/// is before fromRangeDate. With from = 3rd 10:00 and to = 5th, days 3, 4 and 5 are added.
		/// Only the dates are compared, so the time of day stays on DayDateTime but does not change
		/// the count.
		/// </summary>
		private void InitializeListOfUserCalendarDaysModels(User selectedCalendarPerson, DateTime fromRangeDate, DateTime toRangeDate)
		{
			lock (_lock)
			{
				// Reading the property first swaps in a sorted copy, so the Clear and the Adds
				// below act on that same new instance in _listOfUserCalendarDaysModels.
				ListOfUserCalendarDaysModels.Clear();

				do
				{
					CalendarDayModel calendarDayModel = new CalendarDayModel();

					calendarDayModel.UserID = selectedCalendarPerson.ID;
					calendarDayModel.DayDateTime = fromRangeDate;
					calendarDayModel.PresenceTypeDay = GetPresenceTypeDay(selectedCalendarPerson, fromRangeDate);
					// StartHour has to be set before this runs; CalendarViewParialLoaded assigns
					// it before initializing the view.
					calendarDayModel.StartHour = StartHour;

					_listOfUserCalendarDaysModels.Add(calendarDayModel);

					fromRangeDate = fromRangeDate.AddDays(1);
				} while (fromRangeDate.Date <= toRangeDate.Date);

				OnPropertyChanged(nameof(ListOfUserCalendarDaysModels));
			}
		}

		/// <summary>
		/// A presence booking for the same calendar date takes precedence. Without one, the result
		/// can only be FreeDay or NotSet.
		/// </summary>
		private PresenceType GetPresenceTypeDay(User selectedCalendarPerson, DateTime dateToday)
		{
			PresenceTimeBooking presenceTimeBooking = selectedCalendarPerson.PresenceTimeBookings.FirstOrDefault(x => x.DateToday.Date == dateToday.Date);

			if (presenceTimeBooking != null)
			{
				return presenceTimeBooking.PresenceType;
			}
			else
			{
				return GetPresenceType(dateToday, selectedCalendarPerson.ID);
			}
		}

		/// <summary>
		/// Like the meeting list, every read replaces the field with a copy sorted by DayDateTime.
		/// </summary>
		public ObservableCollection<CalendarDayModel> ListOfUserCalendarDaysModels
		{
			get
			{
				lock (_lock)
				{
					if (_listOfUserCalendarDaysModels == null)
					{
						_listOfUserCalendarDaysModels = new ObservableCollection<CalendarDayModel>();
					}
					else
					{
						_listOfUserCalendarDaysModels = new ObservableCollection<CalendarDayModel>(_listOfUserCalendarDaysModels.OrderBy(x => x.DayDateTime).ToList());
					}

					return _listOfUserCalendarDaysModels;
				}
			}
		}
		#endregion
		public void CalendarViewParialLoaded()
		{
			lock (_lock)
			{
				// Does nothing unless the calendar view button is the active one.
				if (!IsButtonCalendarViewActive)
				{
					return;
				}

				UserSettings userSettings = CurrentLoggedUser.GetUserSettings();

				// A stored value of 0 is treated as unset, so the view opens at hour 8.
				if (userSettings.LastStartHourShiftInCalendar == 0)
				{
					StartHour = 8;
				}
				else
				{
					StartHour = userSettings.LastStartHourShiftInCalendar;
				}

				SelectedDate = DateTime.Today;

				// Blocks on the async query with .Result while the lock is held, and refills the
				// meeting cache before the view is built.
				_allMeetingsOfSelectedCalendarPersonCache = _manageDatabaseMeetingContext.GetMeetingsAsync(false).Result.ToList();

				SelectedCalendarPerson = GetContactModelFromUser(SelectedCalendarUser);

				InitializeNewCalendarView();

				OnPropertyChanged(nameof(NameOfSelectedCalendarPerson));

				// IsMyCalendarShown is false when the selected contact's UserID equals
				// SelectedCalendarUser.ID, and true otherwise.
				if (SelectedCalendarPerson.UserID == SelectedCalendarUser.ID)
				{
					IsMyCalendarShown = false;
				}
				else
				{
					IsMyCalendarShown = true;
				}

				OnPropertyChanged(nameof(CurrentWeekViewIsSelected));

				if (CurrentMeetingModel != null) CurrentMeetingModel.MeetingRelationsExpanderIsVisible = false;
			}
		}

		#region Presence type

		/// <summary>
		/// Returns the <see cref="PresenceType"/> of a given DateTime
		/// </summary>
		private PresenceType GetPresenceType(DateTime bookkingDate, long userID)
		{
			lock (_lock)
			{
				if (IsFreeDay(bookkingDate, userID))
				{
					return PresenceType.FreeDay;
				}
				else
				{
					return PresenceType.NotSet;
				}
			}
		}

		private bool IsFreeDay(DateTime bookkingDate, long userID)
		{
			lock (_lock)
			{
				// Evaluation stops early, so the work-time check, which may load a user from the
				// database, runs only when the date is not a holiday.
				if (IsHolyDay(bookkingDate, userID) || IsNoWorkTime(bookkingDate, userID))
				{
					return true;
				}

				return false;
			}
		}
		/// <summary>
		/// Returns true if given day is a holiday is defined in Database.
		/// </summary>
		private bool IsHolyDay(DateTime bookkingDate, long userID)
		{
			lock (_lock)
			{
				// Free days stored on the user take precedence over the shared free-day list. They
				// come from the in-memory users cache and are converted to FreeDay objects.
				User user = _usersFromdatabaseCache.Where(x => x.ID == userID).FirstOrDefault();

				if (user != null && user.UserFreeDays != null && user.UserFreeDays.Count > 0)
				{
					_freeDays = this.GetFreeDays(user.UserFreeDays);
				}
				else
				{
					// The shared list is fetched from the database only while the cached template
					// holds zero entries. After that it is reused, so later database changes are
					// not seen.
					if (_freeDaysTemplate?.Count == 0)
					{
						_freeDays = _manageDatabaseMeetingContext.GetFreeDaysAsync().Result;

						_freeDaysTemplate = _freeDays;
					}
					else
					{
						_freeDays = _freeDaysTemplate;
					}
				}

				// CompareTo == 0 needs exact tick equality with midnight of the booking date, so a
				// FreeDayDate that carries a time part never matches.
				FreeDay freeDay = _freeDays.Where(fd => fd.FreeDayDate.CompareTo(bookkingDate.Date) == 0).FirstOrDefault();

				if (freeDay != null)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Copies only Description, FreeDayDate and ID into new FreeDay objects, in input order.
		/// </summary>
		private IList<FreeDay> GetFreeDays(ICollection<UserFreeDay> userFreeDays)
		{
			lock (_lock)
			{
				List<FreeDay> freeDays = new List<FreeDay>();

				foreach (UserFreeDay userFreeDay in userFreeDays)
				{
					FreeDay freeDay = new FreeDay();

					freeDay.Description = userFreeDay.Description;
					freeDay.FreeDayDate = userFreeDay.FreeDayDate;
					freeDay.ID = userFreeDay.ID;

					freeDays.Add(freeDay);
				}

				return freeDays;
			}
		}

		private bool IsNoWorkTime(DateTime bookkingDate, long userID)
		{
			lock (_lock)
			{
				// Only one user is cached. Asking for a different ID replaces it, so alternating
				// between two users reloads on every call.
				if (_userLocalCache == null || _userLocalCache.ID != userID)
				{
					_userLocalCache = _manageDatabaseMeetingContext.GetUser(userID);
				}

				// The default template is assigned onto the cached user object, so later calls for
				// the same user skip this fetch.
				if (_userLocalCache.WorkTimeTemplate == null)
				{
					/*If no user worktime tempalte is defined, it must be fetched from Default*/
					_userLocalCache.WorkTimeTemplate = GetDefaultUSerWorktimeTemplate();
				}

				// A weekday counts as non-working when that day's WorkTime is 0. For example,
				// SaturdayWorkTime = 0 makes every Saturday a free day even if no holiday is
				// stored.
				switch (bookkingDate.DayOfWeek)
				{
					case DayOfWeek.Monday:
						if (_userLocalCache.WorkTimeTemplate.MondayWorkTime == 0)
						{
							return true;
						}
						break;
					case DayOfWeek.Tuesday:
						if (_userLocalCache.WorkTimeTemplate.TuesdayWorkTime == 0)
						{
							return true;
						}
						break;
					case DayOfWeek.Wednesday:
						if (_userLocalCache.WorkTimeTemplate.WednesdayWorkTime == 0)
						{
							return true;
						}
						break;
					case DayOfWeek.Thursday:
						if (_userLocalCache.WorkTimeTemplate.ThursdayWorkTime == 0)
						{
							return true;
						}
						break;
					case DayOfWeek.Friday:
						if (_userLocalCache.WorkTimeTemplate.FridayWorkTime == 0)
						{
							return true;
						}
						break;
					case DayOfWeek.Saturday:
						if (_userLocalCache.WorkTimeTemplate.SaturdayWorkTime == 0)
						{
							return true;
						}
						break;
					case DayOfWeek.Sunday:
						if (_userLocalCache.WorkTimeTemplate.SundayWorkTime == 0)
						{
							return true;
						}
						break;
				}

				return false;
			}
		}

		/// <summary>
		/// When the database has no default template, a newly constructed WorkTimeUserTemaplate
		/// with its fields left at their default values is returned instead of null.
		/// </summary>
		private WorkTimeUserTemaplate GetDefaultUSerWorktimeTemplate()
		{
			lock (_lock)
			{
				WorkTimeUserTemaplate workTimeUserTemaplate = new WorkTimeUserTemaplate();

				// Blocks on the async call with .Result while holding the lock.
				WorkTimeTemplate workTimeTemplate = _manageDatabaseMeetingContext.GetDefaultWorkTimeTemplateAsync().Result;

				if (workTimeTemplate != null)
				{
					workTimeUserTemaplate = new WorkTimeUserTemaplate()
					{
						MondayWorkTime = workTimeTemplate.MondayWorkTime,
						MondayPause = workTimeTemplate.MondayPause,
						TuesdayWorkTime = workTimeTemplate.TuesdayWorkTime,
						TuesdayPause = workTimeTemplate.TuesdayPause,
						WednesdayWorkTime = workTimeTemplate.WednesdayWorkTime,
						WednesdayPause = workTimeTemplate.WednesdayPause,
						ThursdayWorkTime = workTimeTemplate.ThursdayWorkTime,
						ThursdayPause = workTimeTemplate.ThursdayPause,
						FridayWorkTime = workTimeTemplate.FridayWorkTime,
						FridayPause = workTimeTemplate.FridayPause,
						SaturdayWorkTime = workTimeTemplate.SaturdayWorkTime,
						SaturdayPause = workTimeTemplate.SaturdayPause,
						SundayWorkTime = workTimeTemplate.SundayWorkTime,
						SundayPause = workTimeTemplate.SundayPause
					};
				}

				return workTimeUserTemaplate;

			}
		}
		#endregion

		/// <summary>
		/// Uses the settings' filter list to disable saving whenever the text box holds the exact,
		/// case-sensitive name of an existing filter.
		/// </summary>
		public void GotFocusFilterName(object sender, RoutedEventArgs routedEventArgs)
		{
			lock (_lock)
			{
				var taskFilterr = sender as TextBox;

				if (taskFilterr != null)
				{
					UserSettings userSettings = CurrentLoggedUser.GetUserSettings();

					List<CalendarFilter> calendarFilterList = null;

					calendarFilterList = userSettings.GetCalendarFilterSelectedPersonsSettings<CalendarFilter>();

					var filter = calendarFilterList?.FirstOrDefault(x => x?.FilterName == taskFilterr?.Text);

					if (filter != null)
					{
						IsSaveFilterButtonEnabled = false;
					}
					else
					{
						IsSaveFilterButtonEnabled = true;
					}
				}
			}
		}

		public bool IsSaveFilterButtonEnabled
		{
			get
			{
				return _isSaveFilterButtonEnabled;
			}
			set
			{
				_isSaveFilterButtonEnabled = value;
				OnPropertyChanged(nameof(IsSaveFilterButtonEnabled));
			}
		}

		public ICommand AddSaveCalendarFilterCommand
		{
			get
			{
				// The command is created lazily on first access and is null if the lazy wrapper
				// was never set.
				return _addSaveCalendarFilterCommand?.Value;
			}
		}

		private void DeleteTaskFilterCommandExecute(object obj)
		{
			lock (_lock)
			{
				// An empty name is logged as an error and nothing is changed.
				if (string.IsNullOrEmpty(CalendarFilter.FilterName))
				{
					_log.Error("The filter name can not be empty", true);
					return;
				}

				UserSettings userSettings = CurrentLoggedUser.GetUserSettings();

				List<CalendarFilter> calendarFilterList = null;

				calendarFilterList = userSettings.GetCalendarFilterSelectedPersonsSettings<CalendarFilter>();

				if (calendarFilterList == null)
				{
					calendarFilterList = new List<CalendarFilter>();
				}

				// Matches by name only. If no filter matches, the unchanged list is still written
				// back and persisted.
				CalendarFilter foundFilter = calendarFilterList.FirstOrDefault(x => x.FilterName == CalendarFilter?.FilterName);

				if (foundFilter != null)
				{
					_log.Info($"Filter {foundFilter.FilterName} was deleted.", true);

					calendarFilterList.Remove(foundFilter);
				}

				userSettings.SetCalendarFilterSelectedPersonsSettings(calendarFilterList);

				CurrentLoggedUser.SetUserSettings(userSettings);

				_manageDatabaseMeetingContext.UpdateUser(CurrentLoggedUser);

				OnPropertyChanged(nameof(CalendarFilters));

				// Setting null goes through the setter, which installs a fresh empty filter and
				// restores the team-member selection.
				CurrentCalendarFilter = null;

				Mouse.OverrideCursor = null;
			}
		}

		private void AddSaveTaskFilterCommandExecute(object obj)
		{
			lock (_lock)
			{
				Mouse.OverrideCursor = Cursors.Wait;

				// A pending person search is cleared and rerun first, so the full person list is
				// present when the selected people are read.
				if (!string.IsNullOrEmpty(GetNewFindTextBox(FindCalendarPerson)))
				{
					FindCalendarPerson = "";
					FindCalendarPersons();
				}

				if (string.IsNullOrEmpty(CalendarFilter.FilterName))
				{
					_log.Error("The filter name can not be empty", true);
					Mouse.OverrideCursor = null;
					return;
				}

				UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
				List<CalendarFilter> calendarFilterList = null;

				calendarFilterList = userSettings.GetCalendarFilterSelectedPersonsSettings<CalendarFilter>();

				if (calendarFilterList == null)
				{
					calendarFilterList = new List<CalendarFilter>();
				}

				if (CalendarFilter != null)
				{
					if (string.IsNullOrEmpty(GetNewFindTextBox(FindCalendarPerson)))
					{
						CalendarFilter.SelectedCalendarPersons = (CalendarPersons.Where(x => x.WasSelected).Select(y => y.UserID)).ToList();
					}
					else
					{
						// When search text is present, people remembered in _lastSelectedPersons
						// are kept in the filter even if they are not currently marked selected.
						CalendarFilter.SelectedCalendarPersons = (CalendarPersons.Where(x => x.WasSelected || _lastSelectedPersons.Contains(x.UserID)).Select(y => y.UserID)).ToList();
					}
				}

				string lastFilterName = "";

				// Saving under an existing name replaces that filter instead of adding a
				// duplicate. List order does not matter because CalendarFilters sorts by name.
				CalendarFilter foundCalendarFilter = calendarFilterList.FirstOrDefault(x => x?.FilterName == CalendarFilter?.FilterName);

				if (foundCalendarFilter != null)
				{
					calendarFilterList.Remove(foundCalendarFilter);

					calendarFilterList.Add(CalendarFilter);

					_log.Info($"Existing filter {foundCalendarFilter.FilterName} was adjusted.", true);

					// On overwrite the name just saved is the one to re-select.
					lastFilterName = CalendarFilter?.FilterName;
				}
				else
				{
					CalendarFilter.FilterName = CalendarFilter?.FilterName;
					lastFilterName = CalendarFilter?.FilterName;

					calendarFilterList.Add(CalendarFilter);

					_log.Info($"New filter {CalendarFilter.FilterName} was added.", true);
				}

				userSettings.SetCalendarFilterSelectedPersonsSettings(calendarFilterList);

				CurrentLoggedUser.SetUserSettings(userSettings);

				// Persists the whole user, with the changed settings, to the database.
				_manageDatabaseMeetingContext.UpdateUser(CurrentLoggedUser);

				IsSaveFilterButtonEnabled = false;

				OnPropertyChanged(nameof(CalendarFilters));

				// Looks the saved filter up again by name to reapply its person selection. The
				// name is then restored on the editing filter and the matching dropdown entry is
				// selected.
				CalendarFilter foundFilter = calendarFilterList?.FirstOrDefault(x => x.FilterName == lastFilterName);

				SelectCalendarPersonsFromFilter(foundFilter);

				CalendarFilter.FilterName = lastFilterName;

				EnumEnumerationMember newSelectedEnumerationMember = CalendarFilters.FirstOrDefault(x => x.Description == lastFilterName);

				// Assumes the name just saved appears in the rebuilt list; FirstOrDefault returns
				// null otherwise.
				CurrentCalendarFilter = newSelectedEnumerationMember.Value as CalendarFilter;
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		/// Each read clears and refills the same collection instance. An empty placeholder with a
		/// null Value always comes first, and the rest are ordered by name, so filters "Team B" and
		/// "Alpha" give "", "Alpha", "Team B".
		/// </summary>
		public ObservableCollection<EnumEnumerationMember> CalendarFilters
		{
			get
			{
				lock (_lock)
				{
					if (_calendarFilters == null)
					{
						_calendarFilters = new ObservableCollection<EnumEnumerationMember>();
					}

					_calendarFilters.Clear();

					_calendarFilters.Add(new EnumEnumerationMember() { Value = null, Description = "" });

					UserSettings userSettings = CurrentLoggedUser.GetUserSettings();

					List<CalendarFilter> calendarFilterList = null;

					calendarFilterList = userSettings.GetCalendarFilterSelectedPersonsSettings<CalendarFilter>();

					if (calendarFilterList == null)
					{
						calendarFilterList = new List<CalendarFilter>();
					}

					if (calendarFilterList != null && calendarFilterList.Count > 0)
					{
						List<CalendarFilter> calendarFilterOrdererList = new List<CalendarFilter>(calendarFilterList.OrderBy(x => x?.FilterName));

						foreach (CalendarFilter calendarFilter in calendarFilterOrdererList)
						{
							_calendarFilters.Add(new EnumEnumerationMember() { Value = calendarFilter, Description = calendarFilter?.FilterName });
						}
					}

					return _calendarFilters;
				}
			}
		}

		public CalendarFilter CurrentCalendarFilter
		{
			get
			{
				return _currentCalendarFilter;
			}

			set
			{
				lock (_lock)
				{
					// A non-null filter copies its name into the editing filter and reapplies its
					// selected persons.
					if (value != null)
					{
						_currentCalendarFilter = value;
						CalendarFilter.FilterName = value.FilterName;
						SelectCalendarPersonsFromFilter(_currentCalendarFilter);
					}
					else
					{
						// Null is replaced by assigning a new empty filter through this same
						// setter, which runs the non-null branch. Team members are then reselected
						// as the default selection.
						CurrentCalendarFilter = new CalendarFilter();

						OnPropertyChanged(nameof(CurrentCalendarFilter));

						SetTeamMembersWasSelectedToCalendarPersons();
					}

					OnPropertyChanged(nameof(CurrentCalendarFilter));
				}
			}
		}

		private void SelectCalendarPersonsFromFilter(CalendarFilter currentCalendarFilter)
		{
			lock (_lock)
			{
				if (currentCalendarFilter != null)
				{
					// Clears every selection first, so only the filter's user IDs end up selected.
					CalendarPersons?.ToList().ForEach(x => x.WasSelected = false);
					CalendarPersons?.ToList().Where(x => currentCalendarFilter.SelectedCalendarPersons.Contains(x.UserID))?.ToList().ForEach(c => c.WasSelected = true);
					OnPropertyChanged(nameof(CalendarPersons));
				}
			}
		}

		private void OnGoToCalendarPlanningViewCommandExecute(object obj)
		{
			lock (_lock)
			{
				Mouse.OverrideCursor = Cursors.Wait;

				ComesFromCalendarViewNotFromRightPanel = true;

				SetAllActiveButtonsOnInactive();

				IsMainContentActive = true;

				SetAllActiveCommandButtonsOnInactive();

				IsButtonCalendarPlanningViewActive = true;

				ICalendarVM _calendarVM = null;

				if (_container != null)
				{
					// Uses the view model resolved from the Autofac container for the planning
					// view, or null when there is no container.
					_calendarVM = _container.Resolve<ICalendarVM>();
				}

				// The planning control is created once and reused on later visits, keeping
				// whatever view model it was first given.
				if (calendarPlanningViewPartialUC == null)
				{
					calendarPlanningViewPartialUC = new CalendarPlanningViewPartialUC(_calendarVM);
				}

				_calendarUC.MainContentControl.Content = calendarPlanningViewPartialUC;

				Mouse.OverrideCursor = null;
			}
		}
	}
}
