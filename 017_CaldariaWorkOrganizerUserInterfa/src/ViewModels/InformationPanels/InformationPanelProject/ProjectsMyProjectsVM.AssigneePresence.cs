/*
 * Manages the assignee, tester and watcher selections of the task editor and the task filter, plus
 * today's presence state of the chosen assignee. InitializeTaskAssigneeUsers builds the combo box
 * lists from the binder's members and all database users, and the Selected* properties map a
 * chosen list entry back to a User on CurrentTaskModel or CurrentTaskFilter. Choosing an assignee
 * runs SetAssignePresenceType, which asks GetPresenceTypeDay about today. An explicit presence
 * booking wins; otherwise a free day from the user's own list or the cached global list, or a zero
 * work time in the user's weekly template, yields FreeDayService, and any other day yields Work.
 * The presence helpers share _lock, _freeDays, _presenceFreeDaysTemplate and _userLocalCache, and
 * block on database calls while holding the lock.
 */
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
    using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
    using Caldaria.WorkOrganizer.UserInterface.Common.Models;
    using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
    using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Projekt-Ansicht für aktuelle Projekte
    /// </summary>
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        /// <summary>
        /// Aktuelle Liste der Assignee zur Darstellung in CemoBoxen, AssigneUser hat auch seine zuläßige Präsenz
        /// </summary>
        public List<EnumEnumerationMember> TaskAssigneeUsersList
        {
            get
            {
                return _taskAssigneeUsersList;
            }

            set
            {
                _taskAssigneeUsersList = value;
                OnPropertyChanged(nameof(TaskAssigneeUsersList));
            }
        }

        /// <summary>
        /// Aktuelle Liste der Assignee zur Darstellung in CemoBoxen, AssigneUser hat auch seine zuläßige Präsenz
        /// </summary>
        public List<EnumEnumerationMember> TaskAssigneeFilterUsersList
        {
            get
            {
                return _taskAssigneeFilterUsersList;
            }

            set
            {
                _taskAssigneeFilterUsersList = value;
                OnPropertyChanged(nameof(TaskAssigneeFilterUsersList));
            }
        }

        public EnumEnumerationMember SelectedTaskWatchtFilter
        {
            get
            {
                // Derives the selection from the filter's watcher ID instead of a stored field,
                // looking in the assignee list, which has no "*" entry; with no list or no match
                // it yields null.
                return TaskAssigneeUsersList?.FirstOrDefault(x => x.ID == CurrentTaskFilter?.WatcherIDFilter);
            }

            set
            {
                // Writes only the filter and raises no change notification here; a null choice
                // clears the watcher filter.
                CurrentTaskFilter.WatcherFilter = value != null ? (User)value.Value : null;
            }
        }

        public EnumEnumerationMember SelectedTaskAssigneeFilter
        {
            get
            {
                // Looks in the filter list, which starts with the "*" entry of ID 0, so a filter
                // ID of 0 selects that entry.
                return TaskAssigneeFilterUsersList?.FirstOrDefault(x => x.ID == CurrentTaskFilter?.AssigneeIDFilter);
            }

            set
            {
                // Choosing "*" stores the placeholder User created in InitializeTaskAssigneeUsers,
                // not null; only a null selection clears the filter.
                CurrentTaskFilter.AssigneeFilter = value != null ? (User)value.Value : null;
            }
        }

        public EnumEnumerationMember SelectedTaskAssigneeUsersList
        {
            get
            {
                // The getter reads the current task's assignee, not
                // _selectedTaskAssigneeUsersList, so the displayed choice follows
                // CurrentTaskModel.
                return TaskAssigneeUsersList?.FirstOrDefault(x => x.ID == CurrentTaskModel?.Assignee?.ID);
            }

            set
            {
                // In the planning view only the project owner may change the assignee; anyone else
                // gets a localized warning naming the project, and nothing changes.
                if (IsMyPlaningActive)
                {
                    if (!UserIsOwnerOfProject)
                    {
                        _log.Warning(string.Format(Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                        return;
                    }
                }

                // When an existing task is edited, reselecting its current assignee (same ID)
                // returns early, so the task is not marked as selected again and presence is not
                // recomputed; while a new task is added this guard is skipped.
                if (!IsAddTaskButtonActive)
                {
                    if (CurrentTaskModel?.Assignee?.ID == (value?.Value as User)?.ID)
                    {
                        return;
                    }
                }

                _selectedTaskAssigneeUsersList = value;
                OnPropertyChanged(nameof(SelectedTaskAssigneeUsersList));

                // Presence is refreshed for a new task too; a null or empty entry passes null,
                // which yields FreeDayService if today is in the global free-day list and Work
                // otherwise.
                SetAssignePresenceType(value != null && value.Value != null ? value.Value as User : null);

                // wenn neue Task, ist modell = null
                if (CurrentTaskModel != null)
                {
                    // Writing the model is what moves the getter above to the new entry; without a
                    // task model only the field and the presence state change.
                    CurrentTaskModel.Assignee = value != null && value.Value != null ? value.Value as User : null;

                    CurrentTaskModel.IsItemSelected = true;
                }
            }
        }

        /// <summary>
        /// Order matters: the visibility flag is computed from the presence type just stored,
        /// together with the permission flag and the leader's child users.
        /// </summary>
        private void SetAssignePresenceType(User user)
        {
            AssigneePresenceType = GetPresenceTypeDay(user, DateTime.Today);
            AssigneeUpsanceTypeIsNotVisible = GetUpsanceTypeIsNotVisible(user, AssigneePresenceType, _managePermissions.UserUpsenceTypeIsVisible, UserCurrentChildrenIfLeader.ToList());
        }

        /// <summary>
        /// Same computation as SetAssignePresenceType; the short delay runs only after both
        /// properties have been set.
        /// </summary>
        private async void SetAssignePresenceTypeAsync(User user)
        {
            AssigneePresenceType = GetPresenceTypeDay(user, DateTime.Today);
            AssigneeUpsanceTypeIsNotVisible = GetUpsanceTypeIsNotVisible(user, AssigneePresenceType, _managePermissions.UserUpsenceTypeIsVisible, UserCurrentChildrenIfLeader.ToList());
            await Task.Delay(10);
        }

        private PresenceType GetPresenceTypeDay(User selectedCalendarPerson, DateTime dateToday)
        {
            // The helpers called below take the same _lock again; Monitor locks are reentrant on
            // one thread, so this nesting does not deadlock.
            lock (_lock)
            {
                // A presence time booking whose date part matches the day wins over any derived
                // value, so a booked type is returned even on a holiday.
                var presenceTimEBooking = selectedCalendarPerson?.PresenceTimeBookings.FirstOrDefault(x => x.DateToday.Date == dateToday.Date);

                if (presenceTimEBooking != null)
                {
                    return presenceTimEBooking.PresenceType;
                }

                return GetPresenceType(dateToday, selectedCalendarPerson);
            }
        }

        private async Task<PresenceType> GetPresenceTypeDayAsync(User selectedCalendarPerson, DateTime dateToday)
        {
            // Unlike GetPresenceTypeDay, this variant takes no lock of its own and waits 21 ms
            // before running the same lookup.
            await Task.Delay(21);

            var presenceTimEBooking = selectedCalendarPerson?.PresenceTimeBookings.FirstOrDefault(x => x.DateToday.Date == dateToday.Date);

            if (presenceTimEBooking != null)
            {
                return presenceTimEBooking.PresenceType;
            }

            return GetPresenceType(dateToday, selectedCalendarPerson);
        }

        /// <summary>
        /// Bestimmung des Präsenzmodells
        /// </summary>
        private PresenceType GetPresenceType(DateTime bookkingDate, User user)
        {
            lock (_lock)
            {
                // Example: for a Saturday with SaturdayWorkTime 0 in the template, IsFreeDay is
                // true and FreeDayService is returned; a Saturday with 480 returns Work unless
                // that date is a free day.
                if (IsFreeDay(bookkingDate, user))
                {
                    return PresenceType.FreeDayService;
                }

                return PresenceType.Work;
            }
        }

        /// <summary>
        /// Bestimmung ob freier Tag ist
        /// </summary>
        /// <param name="bookkingDate">Tag für den die Ermittlung vollzogen werden soll</param>
        /// <param name="user">der aktuelle Nutzer in der Datenbank zu den freien Tagen</param>
        /// <returns>wenn frei an diesem Tag erhalte ich true sonst false</returns>
        private bool IsFreeDay(DateTime bookkingDate, User user)
        {
            lock (_lock)
            {
                // The holiday check runs first and refreshes the shared _freeDays as a side
                // effect.
                if (IsHolyDay(bookkingDate, user) || IsNoWorkTime(bookkingDate, user))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Bestimmung ob Feiertag ist
        /// </summary>
        /// <param name="bookkingDate">Tag für den die Ermittlung vollzogen werden soll</param>
        /// <param name="user">der aktuelle Nutzer in der Datenbank zu den freien Tagen</param>
        /// <returns>wenn frei an diesem Tag erhalte ich true sonst false</returns>
        private bool IsHolyDay(DateTime bookkingDate, User user)
        {
            lock (_lock)
            {
                // A user with their own free days uses those, converted to FreeDay; users without
                // any, and a null user, fall back to the shared template list.
                if (user != null && user.UserFreeDays != null && user.UserFreeDays.Count > 0)
                {
                    _freeDays = GetPresenceFreeDays(user.UserFreeDays);
                }
                else
                {
                    // Cache-Lock, holen der freien Tag aus der DB
                    if (_presenceFreeDaysTemplate?.Count == 0)
                    {
                        // Blocks on the async call while holding _lock; the result is kept in
                        // _presenceFreeDaysTemplate so later lookups for other users skip the database.
                        _freeDays = _manageDatabase.GetFreeDaysAsync().Result;
                        _presenceFreeDaysTemplate = _freeDays;
                    }
                    else
                    {
                        // Reuses the cached list once it holds entries, so the database is read
                        // only while the cache is empty.
                        _freeDays = _presenceFreeDaysTemplate;
                    }
                }

                // Matches on the date part of bookkingDate; CompareTo returns 0 only for identical
                // DateTime values, so a FreeDayDate carrying a time of day would not match.
                var holyDay = _freeDays.Where(fd => fd.FreeDayDate.CompareTo(bookkingDate.Date) == 0).FirstOrDefault();

                if (holyDay != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Abruf der Freie-Tage-Listen für den Nutzer
        /// </summary>
        private IList<FreeDay> GetPresenceFreeDays(ICollection<UserFreeDay> userFreeDays)
        {
            lock (_lock)
            {
                // Builds a new list on every call, copying Description, FreeDayDate and ID of each
                // UserFreeDay, so later changes to the result do not touch the user's collection.
                var freeDays = new List<FreeDay>();

                foreach (var userFreeDay in userFreeDays)
                {
                    var freeDay = new FreeDay();
                    freeDay.Description = userFreeDay.Description;
                    freeDay.FreeDayDate = userFreeDay.FreeDayDate;
                    freeDay.ID = userFreeDay.ID;
                    freeDays.Add(freeDay);
                }

                return freeDays;
            }
        }

        /// <summary>
        /// Bestimmung, ob an dem anstehenden Tag keine Arbeitszeit ist.
        /// </summary>
        /// <param name="bookkingDate">der anstehende Tag</param>
        /// <param name="user">den aktuell zu betrachtenden Nutzer Mitarbeiter</param>
        /// <returns>true keine Arbeitszeit, sonst false</returns>
        private bool IsNoWorkTime(DateTime bookkingDate, User user)
        {
            lock (_lock)
            {
                // Ohne Nutzer gilt der Tag als normaler Arbeitstag.
                if (user == null)
                {
                    return false;
                }

                // _userLocalCache is replaced only when the user ID changes; for the same ID the
                // earlier instance and its template are used, even if a newer User object was
                // passed.
                if (_userLocalCache == null || !(_userLocalCache.ID == user.ID))
                {
                    _userLocalCache = user;
                }

                if (_userLocalCache.WorkTimeTemplate == null)
                {
                    // The default template is written into the cached User object itself, so later
                    // calls for that user skip the database read.
                    _userLocalCache.WorkTimeTemplate = GetDefaultUSerWorktimeTemplate();
                }

                // A day counts as non-working only when that weekday's work time is exactly 0, and
                // pauses are ignored; for example, Sunday with SundayWorkTime 0 returns true.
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

                // normaler Arbeitstag
                return false;
            }
        }

        private WorkTimeUserTemaplate GetDefaultUSerWorktimeTemplate()
        {
            lock (_lock)
            {
                var worktimeUserTeplate = new WorkTimeUserTemaplate();
                // Blocks on the database call while _lock is held; when no default template
                // exists, the freshly constructed template from the line above is returned
                // instead.
                var worktimeTeplate = _manageDatabase.GetDefaultWorkTimeTemplateAsync().Result;
                if (worktimeTeplate != null)
                {
                    // Copies the work time and pause of all seven weekdays into a new user
                    // template.
                    worktimeUserTeplate = new WorkTimeUserTemaplate
                    {
                        MondayWorkTime = worktimeTeplate.MondayWorkTime,
                        MondayPause = worktimeTeplate.MondayPause,
                        TuesdayWorkTime = worktimeTeplate.TuesdayWorkTime,
                        TuesdayPause = worktimeTeplate.TuesdayPause,
                        WednesdayWorkTime = worktimeTeplate.WednesdayWorkTime,
                        WednesdayPause = worktimeTeplate.WednesdayPause,
                        ThursdayWorkTime = worktimeTeplate.ThursdayWorkTime,
                        ThursdayPause = worktimeTeplate.ThursdayPause,
                        FridayWorkTime = worktimeTeplate.FridayWorkTime,
                        FridayPause = worktimeTeplate.FridayPause,
                        SaturdayWorkTime = worktimeTeplate.SaturdayWorkTime,
                        SaturdayPause = worktimeTeplate.SaturdayPause,
                        SundayWorkTime = worktimeTeplate.SundayWorkTime,
                        SundayPause = worktimeTeplate.SundayPause
                    };
                }

                return worktimeUserTeplate;
            }
        }

        public PresenceType AssigneePresenceType
        {
            get
            {
                return _assigneePresenceType;
            }

            set
            {
                _assigneePresenceType = value;
                OnPropertyChanged(nameof(AssigneePresenceType));
            }
        }

        public EnumEnumerationMember SelectedTaskTestedBy
        {
            get
            {
                // Like the assignee getter, it derives the selection from the task model's
                // TestedBy ID, so the stored _selectedTaskTestedBy field does not drive what the
                // getter returns.
                return TaskAssigneeUsersList?.FirstOrDefault(x => x.ID == CurrentTaskModel?.TestedBy?.ID);
            }

            set
            {
                _selectedTaskTestedBy = value;
                OnPropertyChanged(nameof(SelectedTaskTestedBy));
                // wenn neue Task, ist modell = null
                if (CurrentTaskModel != null)
                {
                    // Unlike the assignee setter, there is no owner check and no early return for
                    // an unchanged value.
                    CurrentTaskModel.TestedBy = value != null ? (User)value.Value : null;
                }
            }
        }

        private void InitializeTaskAssigneeUsers()
        {
            lock (_lock)
            {
                // The reset clears the lists and notifies the bindings first; an exception here is
                // only logged, and the rebuild continues.
                try
                {
                    TaskAssigneeUsersList = null;
                    TaskAssigneeFilterUsersList = null;
                    OnPropertyChanged(nameof(SelectedTaskAssigneeUsersList));
                    _taskAssigneeUsers = null;
                    TaskAssigneeUsers.Clear();
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("{0} InitializeTaskAssigneeUsers {1}", "ProjectMyProjectsVM", ex.Message), false);
                }

                var projectMembers = new List<User>();

                // Team projects take private members and owners, Unknown projects take public
                // members and owners, and other types add no project members; a user found in both
                // lists is added once, checked by ID.
                if (BinderModel?.ProjectType == ProjectType.Team)
                {
                    foreach (var item in BinderModel?.PrivateMembers)
                    {
                        if (projectMembers?.FirstOrDefault(x => x.ID == item.ID) == null)
                        {
                            projectMembers.Add(item);
                        }
                    }

                    foreach (var item in BinderModel?.Owners)
                    {
                        if (projectMembers?.FirstOrDefault(x => x.ID == item.ID) == null)
                        {
                            projectMembers.Add(item);
                        }
                    }
                }
                else if (BinderModel.ProjectType == ProjectType.Unknown)
                {
                    foreach (var item in BinderModel?.PublicMembers)
                    {
                        if (projectMembers?.FirstOrDefault(x => x.ID == item.ID) == null)
                        {
                            projectMembers.Add(item);
                        }
                    }

                    foreach (var item in BinderModel?.Owners)
                    {
                        if (projectMembers?.FirstOrDefault(x => x.ID == item.ID) == null)
                        {
                            projectMembers.Add(item);
                        }
                    }
                }

                // Sorted by last name before entries are built; for example, owners Weber and
                // Adler plus member Adler give the order Adler, Weber.
                projectMembers = projectMembers.OrderBy(x => x.LastName).ToList();

                if (projectMembers != null)
                {
                    foreach (var user in projectMembers)
                    {
                        // Inactive users are skipped here and in the database pass below.
                        if (user.IsInactive)
                        {
                            continue;
                        }

                        var member = new EnumEnumerationMember();

                        var isEmplo = user.IsExternalEmployee ? "(o.)" : string.Empty;
                        var isLeade = "(o)";

                        // Project members get the external marker when IsExternalEmployee is set,
                        // and the "(o)" suffix in every case; users added only from the database
                        // below get no such suffix.
                        member.Description = user.LastName + " " + user.FirstName + " " + isEmplo + " " + isLeade;

                        member.ID = user.ID;
                        member.Value = user;

                        if (_taskAssigneeUsers.FirstOrDefault(x => x.ID == user.ID) == null)
                        {
                            _taskAssigneeUsers.Add(member);
                        }
                    }
                }

                // Every active user from the database is appended next, also sorted by last name
                // and skipping IDs already present, so project members stay at the top; for
                // example, members Adler, Weber and database users Adler, Bauer, Weber give Adler,
                // Weber, Bauer.
                var _taskAssigneeUsersTemplate = _manageDatabase.GetUsersAsync(false).Result;
                _taskAssigneeUsersTemplate = _taskAssigneeUsersTemplate.OrderBy(x => x?.LastName).ToList();

                foreach (var user in _taskAssigneeUsersTemplate)
                {
                    if (user.IsInactive)
                    {
                        continue;
                    }

                    var member = new EnumEnumerationMember();

                    var isEmplo = user.IsExternalEmployee ? "(o.)" : string.Empty;

                    member.Description = user.LastName + " " + user.FirstName + " " + isEmplo;
                    member.ID = user.ID;
                    member.Value = user;

                    if (_taskAssigneeUsers.FirstOrDefault(x => x.ID == user.ID) == null)
                    {
                        _taskAssigneeUsers.Add(member);
                    }
                }

                OnPropertyChanged(nameof(TaskAssigneeUsers));

                // A copy is published, so the combo list and _taskAssigneeUsers are separate list
                // objects.
                TaskAssigneeUsersList = _taskAssigneeUsers.ToList();

                OnPropertyChanged(nameof(TaskAssigneeUsersList));

                // die Filterung
                TaskAssigneeFilterUsersList = new List<EnumEnumerationMember>();

                // The filter list gets a leading "*" entry with ID 0 and an empty User as its
                // value, followed by the same entries as the assignee list.
                EnumEnumerationMember allUsers = new EnumEnumerationMember();
                allUsers.Description = "*";
                allUsers.ID = 0;
                allUsers.Value = new User();

                _taskAssigneeFilterUsersList.Add(allUsers);
                TaskAssigneeFilterUsersList.AddRange(_taskAssigneeUsers.ToList());

                // Reassigning a copy raises the change notification again with the complete list,
                // and the explicit call after it repeats that notification.
                TaskAssigneeFilterUsersList = _taskAssigneeFilterUsersList.ToList();

                OnPropertyChanged(nameof(TaskAssigneeFilterUsersList));
            }
        }

        public ObservableCollection<EnumEnumerationMember> FontColorsTypes
        {
            get
            {
                // Created on first read, so bindings get an empty collection before
                // InitializeFontColors runs.
                if (_fontColorsTypes == null)
                {
                    _fontColorsTypes = new ObservableCollection<EnumEnumerationMember>();
                }

                return _fontColorsTypes;
            }
        }

        /// <summary>
        /// Creates a list of FontColorsTypes Enumarations for the fontcolors combobox in the task toolbar
        /// </summary>
        private void InitializeFontColors()
        {
            _fontColorsTypes?.Clear();
            // Replaces the collection with a new one filled from the ColorProjectType values;
            // bindings still hold the old instance until the notification at the end of the
            // method.
            _fontColorsTypes = new ObservableCollection<EnumEnumerationMember>(Common.Helper.GetEnumValues(typeof(ColorProjectType), false));

            if (CurrentTaskModel != null) CurrentTaskModel.FontColor = (ColorProjectType)FontColorsTypes.FirstOrDefault(x => (ColorDocumentType)x.Value == ColorDocumentType.Blue).Value;

            OnPropertyChanged(nameof(FontColorsTypes));
        }
    }
}
