/*
 * Manages the worktime bookings of one selected presence day: it adds, edits, cancels, deletes and
 * saves them, and keeps the day's start, end, diagrams and month report in step. Add and Edit fill
 * the form fields and switch on one of two mode flags. Save then writes the form into the
 * PresenceTimeBooking entity and the selected day model, and persists through _manageDatabase.
 * After each change the same sequence runs: rebuild the list rows, copy StartWorkManual into model
 * and entity, call AdjustStartWorkAndFinishWork, copy FinishWorkManual into EndDateTime, then
 * persist again. The last used team, costtrager and work system are written to the configuration
 * so the next Add starts with them.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Database;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums.UserUnits;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking;
using Caldaria.WorkOrganizer.UserInterface.Models.PresenceWorkttimeBooking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain
{
    internal partial class WorktimeVM : BaseMvvmViewModel, IWorktimeVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Add-mode flag. SaveCommandExecute checks it first, so it wins over the edit flag when
        /// both are true.
        /// </summary>
        public bool IsAddPresenceWorktimeBookingButtonSelected
        {
            get
            {
                return _isAddPresenceWorktimeBookingButtonSelected;
            }
            set
            {
                // Assigning the current value returns early, so no change notifications are
                // raised.
                if (value == _isAddPresenceWorktimeBookingButtonSelected)
                {
                    return;
                }

                _isAddPresenceWorktimeBookingButtonSelected = value;
                OnPropertyChanged(nameof(IsAddPresenceWorktimeBookingButtonSelected));
                // IsGroupBoxVisible is announced as well, so bindings read it again whenever add
                // mode changes.
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        /// <summary>
        /// The row chosen in the day's list. EditCommandExecute copies its fields into the form,
        /// and DeleteCommandExecute removes the booking with its ID.
        /// </summary>
        public PresenceWorktimeBookingModel SelectedPresenceWorktimeBookingModel
        {
            get
            {
                return _selectedPresenceWorktimeBookingModel;
            }
            set
            {
                if (value == _selectedPresenceWorktimeBookingModel)
                {
                    return;
                }

                _selectedPresenceWorktimeBookingModel = value;
                OnPropertyChanged(nameof(SelectedPresenceWorktimeBookingModel));
            }
        }

        /// <summary>
        /// Edit-mode flag. It is honoured by SaveCommandExecute only while the add flag is false.
        /// </summary>
        public bool IsEditPresenceWorktimeBookingButtonSelected
        {
            get
            {
                return _isEditPresenceWorktimeBookingButtonSelected;
            }
            set
            {
                if (value == _isEditPresenceWorktimeBookingButtonSelected)
                {
                    return;
                }
                _isEditPresenceWorktimeBookingButtonSelected = value;
                OnPropertyChanged(nameof(IsEditPresenceWorktimeBookingButtonSelected));
                OnPropertyChanged(nameof(IsGroupBoxVisible));
            }
        }

        /// <summary>
        /// ID captured when editing starts. Save in edit mode finds the entity by this value, not
        /// through SelectedPresenceWorktimeBookingModel.
        /// </summary>
        public long SelectedPresenceWorktimeBookingModelID
        {
            get
            {
                return _selectedPresenceWorktimeBookingModelID;
            }
            set
            {
                if (value == _selectedPresenceWorktimeBookingModelID)
                {
                    return;
                }
                _selectedPresenceWorktimeBookingModelID = value;
                OnPropertyChanged(nameof(SelectedPresenceWorktimeBookingModelID));
            }
        }

        /// <summary>
        /// Start of work as a time of day. Every real change, including one made from code, reaches
        /// StartWorkChanged, which writes the day's start and end to the database when a day with
        /// an entity is selected.
        /// </summary>
        public TimeSpan StartWork
        {
            get
            {
                return _startWork;
            }
            set
            {
                if (value == _startWork)
                {
                    return;
                }

                _startWork = value;
                OnPropertyChanged(nameof(StartWork));
                // StartWorkManual is derived from StartWork, so it must be announced here; it has
                // no setter of its own.
                OnPropertyChanged(nameof(StartWorkManual));
                StartWorkChanged();
            }
        }

        /// <summary>
        /// Reinterprets the TimeSpan ticks as a DateTime on the minimum date. For example, 8 h 30
        /// min becomes 08:30 on that day. A negative span would make the DateTime constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public DateTime StartWorkManual
        {
            get
            {
                return new DateTime(StartWork.Ticks);
            }
        }

        /// <summary>
        /// Unlike StartWork, changing the finish time only raises notifications; it writes nothing
        /// to the database.
        /// </summary>
        public TimeSpan FinishWork
        {
            get
            {
                return _finishWork;
            }
            set
            {
                if (value == _finishWork)
                {
                    return;
                }

                _finishWork = value;
                OnPropertyChanged(nameof(FinishWork));
                OnPropertyChanged(nameof(FinishWorkManual));
            }
        }

        public DateTime FinishWorkManual
        {
            get
            {
                // Same tick conversion as StartWorkManual, used when copying the finish into the
                // entity's EndDateTime.
                return new DateTime(FinishWork.Ticks);
            }
        }

        /// <summary>
        /// Display text for the worktime summaries. This setter and the two below only notify on a
        /// real change.
        /// </summary>
        public string WorktimeInformation
        {
            get
            {
                return _worktimeInformation;
            }
            set
            {
                if (value == _worktimeInformation)
                {
                    return;
                }

                _worktimeInformation = value;
                OnPropertyChanged(nameof(WorktimeInformation));
            }
        }

        public string WorktimeMonthInformation
        {
            get
            {
                return _worktimeMonthInformation;
            }
            set
            {
                if (value == _worktimeMonthInformation)
                {
                    return;
                }

                _worktimeMonthInformation = value;

                OnPropertyChanged(nameof(WorktimeMonthInformation));
            }
        }

        public string WorktimeWholeCurrentMonthInformation
        {
            get
            {
                return _worktimeWholeCurrentMonthInformation;
            }
            set
            {
                if (value == _worktimeWholeCurrentMonthInformation)
                {
                    return;
                }

                _worktimeWholeCurrentMonthInformation = value;

                OnPropertyChanged(nameof(WorktimeWholeCurrentMonthInformation));
            }
        }

        /// <summary>
        /// True exactly when a team item is selected. It is re-announced by the
        /// SelectedUserTeamListItem setter.
        /// </summary>
        public bool SelectedUserTeamListItemIsEnabled
        {
            get
            {
                return SelectedUserTeamListItem != null;
            }
        }

        public List<EnumEnumerationMember> UserTeamsList
        {
            get
            {
                return _userTeamsList;
            }

            // No equality guard: every assignment, even of the same list, raises a notification.
            set
            {
                _userTeamsList = value;
                OnPropertyChanged(nameof(UserTeamsList));
            }
        }

        public EnumEnumerationMember SelectedUserTeamListItem
        {
            get
            {
                return _selectedUserTeamListItem;
            }

            // No equality guard, so each assignment reloads the team's costtragers through
            // InitializeTeamCosttragers. Value must hold a Team, otherwise the cast throws
            // InvalidCastException.
            set
            {
                _selectedUserTeamListItem = value;
                OnPropertyChanged(nameof(SelectedUserTeamListItem));
                OnPropertyChanged(nameof(SelectedUserTeamListItemIsEnabled));
                InitializeTeamCosttragers(value != null ? (Team)value.Value : null);
            }
        }

        public Team SelectedUserPrimaryTeam
        {
            get
            {
                // A view of SelectedUserTeamListItem with no field of its own; it yields null when
                // no item is chosen.
                return SelectedUserTeamListItem != null ? (Team)SelectedUserTeamListItem.Value : null;
            }

            set
            {
                // Matches by ID, not by reference. When no entry in UserTeamsList has the team's
                // ID, FirstOrDefault yields null and the team selection is cleared.
                if (value != null) SelectedUserTeamListItem = UserTeamsList.FirstOrDefault(x => x.ID == value.ID);
                else SelectedUserTeamListItem = null;
                OnPropertyChanged(nameof(SelectedUserPrimaryTeam));
            }
        }

        public ICommand AddPresenceWorktimeBookingCommand
        {
            get
            {
                return _addPresenceWorktimeBookingCommand.Value;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand.Value;
            }
        }


        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand.Value;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand.Value;
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return _editCommand.Value;
            }
        }
        // Methods
        #region _addPresenceWorktimeBookingCommand

        private void AddPresenceWorktimeBookingCommandExecute(object worktimeListView)
        {
            // Both mode flags are cleared first, so the form is reset and IsGroupBoxVisible
            // re-announced before add mode is switched on near the end.
            IsAddPresenceWorktimeBookingButtonSelected = false;
            IsEditPresenceWorktimeBookingButtonSelected = false;

            CurrentWorkTime = 0;
            Description = string.Empty;

            CurrentBookingWorktimeType = BookingTimeType.Work;

            // Team choice, in order: the configured DefaultTeamID if the user has it; else
            // PrimaryTeam, but only when the user has more than one team; else the only team. For
            // example, teams 1 and 2, DefaultTeamID 3 and PrimaryTeam 2 give team 2. With no
            // teams, or several teams and no primary, the previous selection is left in place.
            Team defaultTeam = CurrentUser.Teams.FirstOrDefault(x => x.ID == DefaultTeamID);
            if (defaultTeam != null)
            {
                SelectedUserPrimaryTeam = defaultTeam;
            }
            else
            {
                if (CurrentUser.PrimaryTeam != null && CurrentUser.Teams.Count > 1)
                {
                    SelectedUserPrimaryTeam = CurrentUser.PrimaryTeam;
                }
                else if (CurrentUser.Teams.Count == 1)
                {
                    SelectedUserPrimaryTeam = CurrentUser.Teams.FirstOrDefault();
                }
            }

            if (SelectedUserPrimaryTeam != null)
            {
                // Applied only when the team contains the configured DefaultCostragersID.
                // Otherwise SelectedTeamCosttrager is not touched here.
                Costtrager costtrager = SelectedUserPrimaryTeam?.Costtragers.FirstOrDefault(x => x.ID == DefaultCostragersID);
                if (costtrager != null)
                {
                    SelectedTeamCosttrager = costtrager;
                }
            }

            SelectedWorkSystem = DefaultWorkSystem;

            IsAddPresenceWorktimeBookingButtonSelected = true;

            // A day without bookings first gets two automatically generated bookings, one for work
            // and one for pause, before the user adds their own.
            IfNoWorktimeBookingsExistAddDefaultItems();

            ClearFocusOnCurrentUserListView(worktimeListView);
        }
        #endregion

        #region _editCommand

        private void EditCommandExecute(object userListView)
        {
            // Both flags are reset first, so a switch from add to edit also clears add mode.
            IsAddPresenceWorktimeBookingButtonSelected = false;
            IsEditPresenceWorktimeBookingButtonSelected = false;

            if (SelectedPresenceWorktimeBookingModel != null)
            {
                CurrentWorkTime = (int)SelectedPresenceWorktimeBookingModel?.DurationInMinutes;
                Description = SelectedPresenceWorktimeBookingModel.Description;
                CurrentBookingWorktimeType = SelectedPresenceWorktimeBookingModel.Type;
                // Each list item is first replaced by a new empty member and then set from the
                // booking's team, costtrager and work system. If no team in UserTeamsList has the
                // booking team's ID, the team selection ends up null.
                SelectedUserTeamListItem = new EnumEnumerationMember();
                SelectedUserPrimaryTeam = SelectedPresenceWorktimeBookingModel.Team;
                SelectedTeamCosttragersListItem = new EnumEnumerationMember();
                SelectedTeamCosttrager = SelectedPresenceWorktimeBookingModel.Costtrager;
                SelectedWorkSystemsListItem = new EnumEnumerationMember();
                SelectedWorkSystem = SelectedPresenceWorktimeBookingModel.WorkSystem;

                OnPropertyChanged(nameof(SelectedUserTeamListItem));

                // Remembered for Save, which looks the entity up by this ID.
                SelectedPresenceWorktimeBookingModelID = SelectedPresenceWorktimeBookingModel.ID;
            }
            // Edit mode is entered even when nothing is selected. Save then uses whatever
            // SelectedPresenceWorktimeBookingModelID last held.
            IsEditPresenceWorktimeBookingButtonSelected = true;

            SetFocusOnCurrentUserListViewItem(userListView);
        }
        #endregion

        #region _cancelCommand
        private void CancelCommandExecute()
        {
            // Leaves both modes and resets duration, description, team and type. Costtrager and
            // work system keep their values; clearing the team calls InitializeTeamCosttragers
            // with null.
            IsAddPresenceWorktimeBookingButtonSelected = false;
            IsEditPresenceWorktimeBookingButtonSelected = false;

            CurrentWorkTime = 0;
            Description = string.Empty;
            SelectedUserPrimaryTeam = null;
            CurrentBookingWorktimeType = BookingTimeType.Work;
        }
        #endregion

        #region _deleteCommand
        /// <summary>
        /// async void, so the surrounding try/catch is the only place its failures are handled. Any
        /// exception, including a null selection, is logged and the rest of the sequence is
        /// skipped.
        /// </summary>
        private async void DeleteCommandExecute(object obj)
        {
            try
            {
                IsAddPresenceWorktimeBookingButtonSelected = false;
                IsEditPresenceWorktimeBookingButtonSelected = false;

                PresenceTimeBooking presenceTimeBooking = SelectedPresenceTimeBookingModel.PresenceTimeBooking;
                // The booking is removed from the entity's collection and the entity is saved
                // before the row itself is deleted by ID. If no entry has the ID, Remove receives
                // null.
                presenceTimeBooking.PresenceWorkTimeBookings.Remove(presenceTimeBooking.PresenceWorkTimeBookings.FirstOrDefault(x => x.ID == SelectedPresenceWorktimeBookingModel.ID));
                await _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);
                await _manageDatabase.DeletePresenceWorkTimeBookingAsync(SelectedPresenceWorktimeBookingModel.ID);

                // The day model keeps its own list, which is updated separately from the entity's
                // list.
                SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings.Remove(SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings.FirstOrDefault(x => x.ID == SelectedPresenceWorktimeBookingModel.ID));

                // Rows are rebuilt before the start and end are recomputed, so the list shows the
                // remaining bookings.
                InitializePresenceWorktimeBookingOfOneDayModels();

                // The same four steps appear in Save and StartWorkChanged: copy the start into
                // model and entity, run AdjustStartWorkAndFinishWork, then copy FinishWorkManual
                // into EndDateTime.
                SelectedPresenceTimeBookingModel.StartWork = StartWorkManual;
                presenceTimeBooking.StartDateTime = StartWorkManual;
                AdjustStartWorkAndFinishWork(SelectedPresenceTimeBookingModel);
                presenceTimeBooking.EndDateTime = FinishWorkManual;

                // Persists the recomputed start and end of the day.
                _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);
                _log.Info("The worktime was deleted", true);

                InitializeWorktimeBookingDiagrams();

                // On a free day, the manual free-day worktime and meeting time are recomputed from
                // the remaining bookings.
                if (SelectedPresenceTimeBookingModel.IsFreeDay)
                {
                    SelectedPresenceTimeBookingModel.WorktimeDayIsManualFreeDay = GetWorktimeDayIsManualFreeDay(SelectedPresenceTimeBookingModel);
                    SelectedPresenceTimeBookingModel.MeetingTimeDayManualFreeDay = GetMeetingTimeDayManualFreeDayFreeDay(SelectedPresenceTimeBookingModel);
                }

                SelectedPresenceTimeBookingModel.Refresh();
                // AdjustStartWorkAndFinishWork runs again after Refresh, with the refreshed model.
                AdjustStartWorkAndFinishWork(SelectedPresenceTimeBookingModel);

                AdjustMonthReport(false);
            }
            catch (Exception exception)
            {
                // Only the exception message is logged; the stack trace is not kept.
                _log.Error(exception.Message, true);
            }
        }
        #endregion

        #region _saveCommand

        /// <summary>
        /// Branches on the mode flags, add first. If neither flag is set, nothing is stored, but
        /// the refresh, month report and configuration steps at the end still run.
        /// </summary>
        private void SaveCommandExecute(object userListView)
        {
            if (IsAddPresenceWorktimeBookingButtonSelected)
            {
                // Without an entity for the selected day, add mode stores nothing.
                if (SelectedPresenceTimeBookingModel.PresenceTimeBooking != null)
                {
                    PresenceTimeBooking presenceTimeBooking = SelectedPresenceTimeBookingModel.PresenceTimeBooking;
                    PresenceWorkTimeBooking presenceWorkTimeBooking = new PresenceWorkTimeBooking
                    {
                        DurationInMinutes = (long)CurrentWorkTime,
                        Description = Description,
                        BookingTimeType = CurrentBookingWorktimeType,
                        Team = SelectedUserPrimaryTeam,
                        Costtrager = SelectedTeamCosttrager,
                        WorkSystem = SelectedWorkSystem,
                    };

                    // If the category is null, the entry is new begin and the first worktimebooking must be stored to store the entry in the database 
                    if (presenceTimeBooking.PresenceWorkTimeBookings == null)
                    {
                        presenceTimeBooking.PresenceWorkTimeBookings = new List<PresenceWorkTimeBooking>();
                        _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);
                        SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings = new List<PresenceWorkTimeBooking>();
                        SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings.Add(presenceWorkTimeBooking);
                    }

                    // The same instance goes into both the entity's list and the model's list, so
                    // later edits through the entity also show in the model's list.
                    presenceTimeBooking.PresenceWorkTimeBookings.Add(presenceWorkTimeBooking);
                    SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings.Add(presenceWorkTimeBooking);

                    _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);

                    // Rows are rebuilt from the model's list before the day's start and end are
                    // recomputed and saved.
                    InitializePresenceWorktimeBookingOfOneDayModels();

                    SelectedPresenceTimeBookingModel.StartWork = StartWorkManual;
                    presenceTimeBooking.StartDateTime = StartWorkManual;
                    AdjustStartWorkAndFinishWork(SelectedPresenceTimeBookingModel);
                    presenceTimeBooking.EndDateTime = FinishWorkManual;

                    _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);
                    _log.Info($"The worktime with id:/{presenceWorkTimeBooking.ID}/ was added", true);

                    // userListView must be a ListView; any other object makes the cast throw
                    // InvalidCastException.
                    ScrollToListViewIndex((ListView)userListView, presenceWorkTimeBooking.ID);

                    SelectedPresenceTimeBookingModel.Refresh();
                }
            }
            else if (IsEditPresenceWorktimeBookingButtonSelected)
            {
                // Unlike the add branch, the entity is not checked for null here.
                PresenceTimeBooking presenceTimeBooking = SelectedPresenceTimeBookingModel.PresenceTimeBooking;

                if (presenceTimeBooking.PresenceWorkTimeBookings != null)
                {
                    // If no booking has the stored ID, nothing changes, but the entity is still
                    // persisted and the update is logged.
                    PresenceWorkTimeBooking presenceWorkTimeBooking = presenceTimeBooking.PresenceWorkTimeBookings.FirstOrDefault(x => x.ID == SelectedPresenceWorktimeBookingModelID);
                    if (presenceWorkTimeBooking != null)
                    {
                        presenceWorkTimeBooking.DurationInMinutes = CurrentWorkTime;
                        presenceWorkTimeBooking.Description = Description;
                        presenceWorkTimeBooking.BookingTimeType = CurrentBookingWorktimeType;
                        presenceWorkTimeBooking.Team = SelectedUserPrimaryTeam;
                        presenceWorkTimeBooking.Costtrager = SelectedTeamCosttrager;
                        presenceWorkTimeBooking.WorkSystem = SelectedWorkSystem;
                    }
                }

                _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);

                InitializePresenceWorktimeBookingOfOneDayModels();

                SelectedPresenceTimeBookingModel.StartWork = StartWorkManual;
                presenceTimeBooking.StartDateTime = StartWorkManual;
                AdjustStartWorkAndFinishWork(SelectedPresenceTimeBookingModel);
                presenceTimeBooking.EndDateTime = FinishWorkManual;

                _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);
                _log.Info($"The worktime with id:/{SelectedPresenceWorktimeBookingModelID}/ was updated", true);

                ScrollToListViewIndex((ListView)userListView, SelectedPresenceWorktimeBookingModelID);

                // Only the edit branch leaves its mode after saving. Add mode stays on, so further
                // bookings can be added straight away.
                IsAddPresenceWorktimeBookingButtonSelected = false;
                IsEditPresenceWorktimeBookingButtonSelected = false;

                SelectedPresenceTimeBookingModel.Refresh();
            }

            // Runs after both branches, so free-day values also follow edits.
            if (SelectedPresenceTimeBookingModel.IsFreeDay)
            {
                SelectedPresenceTimeBookingModel.WorktimeDayIsManualFreeDay = GetWorktimeDayIsManualFreeDay(SelectedPresenceTimeBookingModel);
                SelectedPresenceTimeBookingModel.MeetingTimeDayManualFreeDay = GetMeetingTimeDayManualFreeDayFreeDay(SelectedPresenceTimeBookingModel);
            }

            SelectedPresenceTimeBookingModel.Refresh();

            InitializeWorktimeBookingDiagrams();

            AdjustStartWorkAndFinishWork(SelectedPresenceTimeBookingModel);
            AdjustMonthReport(false);

            // store last used control in configuration
            if (SelectedTeamCosttrager != null)
            {
                // 0 stands for "none". The Add lookup by ID then finds a costtrager only if one
                // has ID 0.
                DefaultCostragersID = SelectedTeamCosttrager.ID;
            }
            else
            {
                DefaultCostragersID = 0;
            }

            if (SelectedWorkSystem != null)
            {
                // SelectedWorkSystem is nullable; a missing value is stored as
                // WorkSystemType.None.
                DefaultWorkSystem = SelectedWorkSystem.Value;
            }
            else
            {
                DefaultWorkSystem = WorkSystemType.None;
            }

            if (SelectedUserPrimaryTeam != null)
            {
                DefaultTeamID = SelectedUserPrimaryTeam.ID;
            }
            else
            {
                DefaultTeamID = 0;
            }

            // save configuration
            IApplicationConfiguration configuration = _manageConfiguration.GetConfiguration();
            // DefaultWorkSystem was just set to a non-null value above, so reading its Value
            // cannot fail here.
            configuration.UserLocalSettingsConfiguration.DefaultCostragersID = DefaultCostragersID;
            configuration.UserLocalSettingsConfiguration.DefaultTeamID = DefaultTeamID;
            configuration.UserLocalSettingsConfiguration.DefaultWorkSystem = DefaultWorkSystem.Value;
            // The configuration is fetched, changed and written back as one object.
            _manageConfiguration.SetConfiguration(configuration);
        }

        /// <summary>
        /// This method is trigger when startwork timespan is changed.
        /// </summary>
        private void StartWorkChanged()
        {
            // Runs only when a day with an entity is selected. Otherwise the new start stays only
            // in the view model.
            if (SelectedPresenceTimeBookingModel != null && SelectedPresenceTimeBookingModel.PresenceTimeBooking != null)
            {
                PresenceTimeBooking presenceTimeBooking = SelectedPresenceTimeBookingModel.PresenceTimeBooking;
                SelectedPresenceTimeBookingModel.StartWork = StartWorkManual;
                presenceTimeBooking.StartDateTime = StartWorkManual;
                AdjustStartWorkAndFinishWork(SelectedPresenceTimeBookingModel);
                presenceTimeBooking.EndDateTime = FinishWorkManual;

                // Every change of StartWork triggers this database update.
                _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);

                InitializeWorktimeBookingDiagrams();

                // Adjusted again after the diagrams are rebuilt, matching the order used after
                // delete.
                AdjustStartWorkAndFinishWork(SelectedPresenceTimeBookingModel);
            }
        }

        /// <summary>
        /// This method add default items if no items exists in the list.
        /// </summary>
        private void IfNoWorktimeBookingsExistAddDefaultItems()
        {
            // Acts only when the selected day has an entity and its model has no bookings, whether
            // the list is null or empty.
            if (SelectedPresenceTimeBookingModel != null && SelectedPresenceTimeBookingModel.PresenceTimeBooking != null && (SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings == null || SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings.Count == 0))
            {
                PresenceTimeBooking presenceTimeBooking = SelectedPresenceTimeBookingModel.PresenceTimeBooking;

                // Manual worktime plus meeting time is raised to the day's target if lower. For
                // example, 300 + 60 = 360 with a target of 480 gives 480; 500 stays 500.
                int worktimeManualDurationInMinutes = GetWorktimeDayIsManual(SelectedPresenceTimeBookingModel) + GetMeetingTimeDayManual(SelectedPresenceTimeBookingModel);

                if (worktimeManualDurationInMinutes < GetWorktimeDayShouldBe(CurrentUser, SelectedPresenceTimeBookingModel))
                    worktimeManualDurationInMinutes = GetWorktimeDayShouldBe(CurrentUser, SelectedPresenceTimeBookingModel);

                PresenceWorkTimeBooking presenceWorkTimeBooking = new PresenceWorkTimeBooking
                {
                    DurationInMinutes = worktimeManualDurationInMinutes,
                    Description = LanguageTranslator.Instance["Common.AutomaticallyGenerated"],
                    BookingTimeType = BookingTimeType.Work,
                    Team = GetPrimaryTeam(),
                    Costtrager = GetDefaultCosttrager(),
                    WorkSystem = DefaultWorkSystem,
                };

                // The second default booking is a pause whose length comes from the user's
                // template for that day.
                PresenceWorkTimeBooking presenceWorkTimeBooking2 = new PresenceWorkTimeBooking
                {
                    DurationInMinutes = GetPauseDayShouldBeFromTemplate(CurrentUser, SelectedPresenceTimeBookingModel),
                    Description = LanguageTranslator.Instance["Common.AutomaticallyGenerated"],
                    BookingTimeType = BookingTimeType.Pause,
                    Team = GetPrimaryTeam(),
                    Costtrager = GetDefaultCosttrager(),
                    WorkSystem = DefaultWorkSystem,
                };

                // If the category is null, the entry is new begin and the first worktimebooking must be stored to store the entry in the database 
                if (presenceTimeBooking.PresenceWorkTimeBookings == null)
                {
                    presenceTimeBooking.PresenceWorkTimeBookings = new List<PresenceWorkTimeBooking>();
                    _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);
                    SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings = new List<PresenceWorkTimeBooking>();
                    SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings.Add(presenceWorkTimeBooking);
                    SelectedPresenceTimeBookingModel.PresenceWorkTimeBookings.Add(presenceWorkTimeBooking2);
                }

                // Both generated bookings go into the entity's list and are persisted together.
                presenceTimeBooking.PresenceWorkTimeBookings.Add(presenceWorkTimeBooking);
                presenceTimeBooking.PresenceWorkTimeBookings.Add(presenceWorkTimeBooking2);

                _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);

                InitializePresenceWorktimeBookingOfOneDayModels();

                // Start and end are copied directly from StartWork and FinishWork. Unlike Save,
                // the model's StartWork is not assigned and no adjustment runs before this.
                presenceTimeBooking.StartDateTime = new DateTime(StartWork.Ticks);
                presenceTimeBooking.EndDateTime = new DateTime(FinishWork.Ticks);

                _manageDatabase.UpdatePresenceTimeBookingAsync(presenceTimeBooking, CurrentUser.ID);

                SelectedPresenceTimeBookingModel.Refresh();

                InitializeWorktimeBookingDiagrams();

                AdjustMonthReport(false);
            }
        }

        /// <summary>
        /// Returns the configured DefaultCostragersID costtrager of the form's selected team. It
        /// returns null when no team is selected or no costtrager matches.
        /// </summary>
        private Costtrager GetDefaultCosttrager()
        {
            if (SelectedUserPrimaryTeam != null)
            {
                Costtrager costtragers = SelectedUserPrimaryTeam?.Costtragers.FirstOrDefault(x => x.ID == DefaultCostragersID);
                if (costtragers != null)
                {
                    return costtragers;
                }
            }

            return null;
        }

        private Team GetPrimaryTeam()
        {
            // Same choice order as in AddPresenceWorktimeBookingCommandExecute, but when no rule
            // applies this returns null instead of keeping a previous team.
            Team team = null;

            Team defaultTeam = CurrentUser.Teams.FirstOrDefault(x => x.ID == DefaultTeamID);
            if (defaultTeam != null)
            {
                team = defaultTeam;
            }
            else
            {
                if (CurrentUser.PrimaryTeam != null && CurrentUser.Teams.Count > 1)
                {
                    team = CurrentUser.PrimaryTeam;
                }
                else if (CurrentUser.Teams.Count == 1)
                {
                    team = CurrentUser.Teams.FirstOrDefault();
                }
            }

            return team;
        }

        /// <summary>
        /// This method sets the worktimeBookings of the list view.
        /// </summary>
        private void InitializePresenceWorktimeBookingOfOneDayModels()
        {
            // The bound collection is cleared first, so with no day selected or no bookings the
            // list view ends up empty.
            _presenceWorktimeBookingOfOneDayModels.Clear();

            if (SelectedPresenceTimeBookingModel != null)
            {
                AdjustStartWorkAndFinishWork(SelectedPresenceTimeBookingModel);
            }

            // One row is built per booking in the model's list, in list order.
            if (SelectedPresenceTimeBookingModel?.PresenceWorkTimeBookings != null && SelectedPresenceTimeBookingModel?.PresenceWorkTimeBookings.Count > 0)
            {
                foreach (PresenceWorkTimeBooking presenceWorkTimeBooking in SelectedPresenceTimeBookingModel?.PresenceWorkTimeBookings)
                {
                    _presenceWorktimeBookingOfOneDayModels.Add(new PresenceWorktimeBookingModel
                    {
                        ID = presenceWorkTimeBooking.ID,
                        DurationInMinutes = presenceWorkTimeBooking.DurationInMinutes,
                        Description = presenceWorkTimeBooking.Description,
                        Type = presenceWorkTimeBooking.BookingTimeType,
                        Team = presenceWorkTimeBooking.Team,
                        Costtrager = presenceWorkTimeBooking.CosttragerId == null ? null : _manageDatabase.GetCosttragerAsync(presenceWorkTimeBooking.CosttragerId.GetValueOrDefault()).Result,
                        WorkSystem = presenceWorkTimeBooking.WorkSystem == null ? WorkSystemType.None : presenceWorkTimeBooking.WorkSystem.GetValueOrDefault()
                    });
                }
            }

            // Raised once after the whole rebuild, not per added row.
            OnPropertyChanged(nameof(PresenceWorktimeBookingOfOneDayModels));
        }

        #endregion
    }
}
