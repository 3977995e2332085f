/*
 * Turns data for the meeting editor into bindable view-model state: guest and free-time records
 * become models, and choosing a free slot moves the current meeting's start. The free-time and
 * guest-room collection getters rebuild their backing fields as sorted copies on every read, while
 * the initializer clears through the getter and then adds directly to the field, so bindings see
 * the order only after the property-changed notification makes them read again. The three
 * description-link commands share one plugin path: every click rescans the DLL folder, creates
 * every matching plugin, and appends the text of the plugin whose ButtonNumber fits that button.
 * The remaining members route a "go to" request to the list a meeting came from, decide whether
 * the user organizes the meeting, refresh an attachment, and supply the panel's type and title.
 */
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.CalendarInterfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using System;
using System.Collections;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using System.Collections.Generic;
using Microsoft.Win32;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.Common.Models;
using System.IO;
using System.Windows.Input;
using Autofac;
using Microsoft.WindowsAPICodePack.Dialogs;
using SelectionMode = System.Windows.Controls.SelectionMode;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {
        private GuestModel GetGuestModelFromGuest(GuestMeeting guest)
        {
            // The person data comes from the cached database users, matched on guest.UserID; only
            // the answer (trimmed, and left null when there is none) and the decision come from
            // the guest record itself.
            var user = _usersFromdatabaseCache.FirstOrDefault(x => x.ID == guest.UserID);
            var model = new GuestModel();
            model.FirstName = user.FirstName;
            model.LastName = user.LastName;
            model.Phone = user.PhoneNumberMobile;
            model.Email = user.Email;
            // Guests built here come from database users, so they are always marked as not being
            // remote email guests.
            model.IsRemotelyEmailGuest = false;
            model.AnswerToOrganizator = guest.AnswerToOrganizator?.Trim();
            model.DecisionType = guest.DecisionType;
            return model;
        }

        #region list/item views
        /// <summary>
        /// Each read replaces the backing field with a new collection sorted ascending by
        /// FromMinuites, so a caller gets a new instance each time. For example, slots starting at
        /// 600 and 480 come back as 480, 600. Items added straight to the field keep their
        /// insertion order until the next read.
        /// </summary>
        public ObservableCollection<FindFreeTimeModel> ListOfFindFreeTimeModels
        {
            get
            {
                if (_listOfFindFreeTimeModels == null)
                {
                    _listOfFindFreeTimeModels = new ObservableCollection<FindFreeTimeModel>();
                }
                else
                {
                    _listOfFindFreeTimeModels = new ObservableCollection<FindFreeTimeModel>(_listOfFindFreeTimeModels.OrderBy(x => x.FromMinuites).ToList());
                }
                return _listOfFindFreeTimeModels;
            }
        }

        /// <summary>
        /// Inital initalisierung im Background vom restlichen Datensatz getrennt; sollte den Start transparent beschleunigen. 
        /// </summary>
        /// <param name="findCommonFreeTimes"></param>
        private void InitializeListOfFindFreeTimeModels(List<FindFreeTime> findCommonFreeTimes)
        {
            lock (_lock)
            {
                // Clear goes through the getter, so the field is first replaced (or sorted) and
                // then emptied; the loop below adds to that same field instance.
                ListOfFindFreeTimeModels.Clear();

                if (findCommonFreeTimes != null)
                {

                    if (findCommonFreeTimes != null && findCommonFreeTimes.Count > 0)
                    {
                        foreach (var item in findCommonFreeTimes)
                        {
                            var freeModel = GetFindFreeTimeModelFromFindFreeTime(item);
                            // Items go into the field directly, not through the getter, so they
                            // are not re-sorted until the notification below makes bindings read
                            // the property again.
                            _listOfFindFreeTimeModels.Add(freeModel);
                        }
                    }
                }
            }

            // Raised after the lock is released, so a binding that reads the getter (which
            // re-sorts) does not do so while the rebuild holds the lock.
            OnPropertyChanged(nameof(ListOfFindFreeTimeModels));
        }


        private FindFreeTimeModel GetFindFreeTimeModelFromFindFreeTime(FindFreeTime guest)
        {
            // Widens the slot by one minute on each side: a slot from 480 to 540 becomes 479 to
            // 541. The third constructor argument is always 0 here.
            return new FindFreeTimeModel((guest.FromMinuites - 1), (guest.ToMinutes + 1), 0);
        }

        /// <summary>
        /// This property and the two below store the value and raise change notification; they do
        /// no validation or clamping.
        /// </summary>
        public int MaximalCountOfFreeTimeConflicts
        {
            get { return _maximalCountOfFreeTimeConflicts; }
            set
            {
                _maximalCountOfFreeTimeConflicts = value;
                OnPropertyChanged(nameof(MaximalCountOfFreeTimeConflicts));
            }
        }

        public bool IsCountOfFreeTimeConflictsControlVisible
        {
            get { return _isCountOfFreeTimeConflictsControlVisible; }
            set
            {
                _isCountOfFreeTimeConflictsControlVisible = value;
                OnPropertyChanged(nameof(IsCountOfFreeTimeConflictsControlVisible));
            }
        }

        public int CountOfFreeTimeConflicts
        {
            get { return _countOfFreeTimeConflicts; }
            set
            {
                _countOfFreeTimeConflicts = value;
                OnPropertyChanged(nameof(CountOfFreeTimeConflicts));
            }
        }

        private void OnSelectedFreeTimeChangedCommandExecute(object obj)
        {
            var model = obj as FindFreeTimeModel;
            if (model != null)
            {
                // Builds midnight of the day the meeting currently starts on, so only the slot's
                // minute offset decides the new time of day.
                var date = new DateTime(CurrentMeetingModel.From.Year, CurrentMeetingModel.From.Month, CurrentMeetingModel.From.Day, 0, 0, 0);
                var ranged = date.AddMinutes(model.FromMinuites);
                // Only the start is moved: with FromMinuites 479, From becomes 07:59 on the same
                // day. The end of the meeting is not touched here.
                CurrentMeetingModel.From = ranged;
            }
        }

        #endregion
        #region list/item models

        /// <summary>
        /// Same pattern as the free-time list: every read stores and returns a new collection
        /// sorted ascending by HasFreeAtThisTime.
        /// </summary>
        public ObservableCollection<GuestRoomModel> ListOfGuestRoomModels
        {
            get
            {
                if (_listOfFGuestRoomModels == null)
                {
                    _listOfFGuestRoomModels = new ObservableCollection<GuestRoomModel>();
                }
                else
                {
                    _listOfFGuestRoomModels = new ObservableCollection<GuestRoomModel>(_listOfFGuestRoomModels.OrderBy(x => x.HasFreeAtThisTime).ToList());
                }
                return _listOfFGuestRoomModels;
            }
        }
        #endregion
        #region Upload document try (2)
        /// <summary>
        /// HIER: NUR fÜR GENERISCHE DOCUMENTE.
        /// </summary>
        /// <param name="obj"></param>
        private void RefreshDocumentCommandExecute(object obj)
        {
            // The wait cursor is shown while the attachment selection command runs again; setting
            // it back to null restores the normal cursor.
            Mouse.OverrideCursor = Cursors.Wait;

            // Refreshing means replaying the selection of the attachment that is already selected,
            // which reloads it through that command.
            if (_selectedAttachmentModel != null)
                OnSelectedAttachmentOfCurrentDocumentChangedCommandExecute(_selectedAttachmentModel);
            else
            {
                // Without a selected attachment nothing can be reloaded, so an error is only
                // logged.
                _log.Error("Attachment could not be refreshed after upload try manuell", true);
            }

            Mouse.OverrideCursor = null;
        }
        #endregion

        #region check users whether meeting is from them
        public bool SelectedCalendarUserIsOrganizerOfTheMeeting
        {
            get { return IsSelectedCalendarUserOrganizerOfTheMeeting(); }
        }

        /// <summary>
        /// True if the selected calendar user is the organizer, or if any of the user's email
        /// accounts has a permission whose Creator is the organizer. Each account's Value is cast
        /// directly to CalendarPermission. The first test requires SelectedCalendarUser,
        /// CurrentMeetingModel and Organizer to be present; the second uses null-conditional access
        /// on the meeting and organizer.
        /// </summary>
        private bool IsSelectedCalendarUserOrganizerOfTheMeeting()
        {
            if ((SelectedCalendarUser != null && CurrentMeetingModel != null
                && CurrentMeetingModel.Organizer != null && SelectedCalendarUser.ID == CurrentMeetingModel.Organizer.ID) ||
                UserEmailAccountsList.Any(x => ((CalendarPermission)x.Value).Creator.ID == CurrentMeetingModel?.Organizer?.ID)) // falls ich der organisator bin
            {
                return true;
            }
            return false;
        }
        #endregion
        #region goto
        /// <summary>
        /// Ottions Filter hat gesagt, der Termin darf nicht angezeigt werden. 
        /// Dann suche ich den Termin in der anderen Liste. 
        /// Ist Blödsinn das nicht zusammenzufassen?
        /// </summary>
        /// <param name="meetingModelObject"></param>
        private void OngoToCalendarViewChangedCommandExecute(object meetingModelObject)
        {
            // Looks the meeting up by ID in the list that matches its source and selects the copy
            // found there, not the object that was passed in. Nothing happens if the argument is
            // not a MeetingModel.
            var meetingModel = meetingModelObject as MeetingModel;
            if (meetingModel != null)
            {
                // The model's ID is converted to Int64 so it can be compared with the IDs of the
                // listed models.
                var meetingID = Convert.ToInt64(meetingModel.ID);
                #region from maincalendar
                if (meetingModel.MeetingSourceType == MeetingSourceType.ComesFromCalendar)
                {
                    // Main calendar source: the matching entry in the person's meeting list is
                    // stamped with the source type and then selected.
                    var listedMeetingModel = ListOfCalendarPersonMeetingModels.FirstOrDefault(x => x.ID == meetingID);
                    if (listedMeetingModel != null)
                    {
                        listedMeetingModel.MeetingSourceType = MeetingSourceType.ComesFromCalendar;
                        MeetingModelWasSelected(listedMeetingModel);
                    }
                }
                #endregion
                #region from actualday
                else if (meetingModel.MeetingSourceType != MeetingSourceType.ComesFromCalendar && !(meetingModel.MeetingSourceType == MeetingSourceType.ComesFromCalendarPLanning))
                {
                    var listedMeetingModel = ListOfCurrentDayPLusOneMeetingModels.FirstOrDefault(x => x.ID == meetingID);
                    if (listedMeetingModel != null)
                    {

                        // Selection goes through the right-column command, and the entry is then
                        // flagged as selected so the list shows it.
                        OnSelectedRightColumnMeetingModelChangedCommandExecute(listedMeetingModel);
                        if (listedMeetingModel != null)
                            listedMeetingModel.IsItemSelected = true;
                    }

                }
                #endregion
                #region planning
                else if (meetingModel.MeetingSourceType == MeetingSourceType.ComesFromCalendarPLanning)
                {
                    var meetinID = Convert.ToInt64(meetingModel.ID);
                    // Planning source: First requires a day model whose UserID equals the
                    // meeting's SelectedPlanningUserID; the meeting is then searched in that day's
                    // meetings.
                    var dayModel = ListOfPlanningCalendarDaysModels.First(x => x.UserID == meetingModel.SelectedPlanningUserID);
                    var listedMeetingModel = dayModel.Meetings.FirstOrDefault(x => x.ID == meetinID);
                    listedMeetingModel.MeetingSourceType = MeetingSourceType.ComesFromCalendarPLanning;
                    MeetingModelWasSelected(listedMeetingModel);
                }
                #endregion
            }
        }
        #endregion
        #region Plugin,email,message item click
        /// <summary>
        /// The three link commands differ only in the ButtonNumber they look for. Plugins are
        /// loaded and created again on each call, and when the meeting is missing or no plugin
        /// matches, the description is left unchanged.
        /// </summary>
        private void OnCalendarAddThirdLinkToMeetingDescriptionCommandExecute(object obj)
        {
            var calendarAssemblies = LoadAllBinDirectoryAssemblies().ToList();
            var descriptionPlugins = new List<IAddTextToCalendarMeetingDescription>();
            if (calendarAssemblies != null && calendarAssemblies.Count > 0)
            {
                foreach (var pluginAssembly in calendarAssemblies)
                {
                    // An assembly whose types cannot be loaded is skipped.
                    IEnumerable<Type> pluginTypes;
                    try
                    {
                        // GetTypes runs inside the try, so a ReflectionTypeLoadException is caught
                        // there; the Where filter is lazy and only runs in the AddRange below.
                        pluginTypes = pluginAssembly.GetTypes().Where(ImplementsAddTextToCalendarMeetingDescription);
                    }
                    catch (ReflectionTypeLoadException)
                    {
                        continue;
                    }
                    // Each matching type is created by Instantiate, which needs a constructor
                    // without parameters.
                    descriptionPlugins.AddRange(pluginTypes.Select(Instantiate<IAddTextToCalendarMeetingDescription>).ToList());
                }
            }

            if (descriptionPlugins != null && descriptionPlugins.Count > 0)
            {
                // When several plugins report the same button number, the first one found, in
                // folder scan order, wins.
                var descriptionLinkPlugin = descriptionPlugins.FirstOrDefault(x => x.ButtonNumber == CalendarMeetingLinkButtonType.ButtonNumberThree);
                if (descriptionLinkPlugin != null)
                {
                    if (CurrentMeetingModel != null)
                        CurrentMeetingModel.Description += descriptionLinkPlugin.ReturnTextToCalendarMeetingDescription();
                }
            }
        }
        /// <summary>
        /// Same flow as the third-link command, selecting the plugin for button two.
        /// </summary>
        private void OnCalendarAddSecondLinkToMeetingDescriptionCommandExecute(object obj)
        {
            var calendarAssemblies = LoadAllBinDirectoryAssemblies().ToList();
            var descriptionPlugins = new List<IAddTextToCalendarMeetingDescription>();
            if (calendarAssemblies != null && calendarAssemblies.Count > 0)
            {
                foreach (var pluginAssembly in calendarAssemblies)
                {
                    IEnumerable<Type> pluginTypes;
                    try
                    {
                        pluginTypes = pluginAssembly.GetTypes().Where(ImplementsAddTextToCalendarMeetingDescription);
                    }
                    catch (ReflectionTypeLoadException)
                    {
                        continue;
                    }
                    descriptionPlugins.AddRange(pluginTypes.Select(Instantiate<IAddTextToCalendarMeetingDescription>).ToList());
                }
            }

            if (descriptionPlugins != null && descriptionPlugins.Count > 0)
            {
                var descriptionLinkPlugin = descriptionPlugins.FirstOrDefault(x => x.ButtonNumber == CalendarMeetingLinkButtonType.ButtonNumberTwo);
                if (descriptionLinkPlugin != null)
                {
                    if (CurrentMeetingModel != null)
                        CurrentMeetingModel.Description += descriptionLinkPlugin.ReturnTextToCalendarMeetingDescription();
                }
            }
        }

        /// <summary>
        /// Same flow as the third-link command, selecting the plugin for button one.
        /// </summary>
        private void OnCalendarAddFirstLinkToMeetingDescriptionCommandExecute(object obj)
        {
            var calendarAssemblies = LoadAllBinDirectoryAssemblies().ToList();
            var descriptionPlugins = new List<IAddTextToCalendarMeetingDescription>();
            if (calendarAssemblies != null && calendarAssemblies.Count > 0)
            {
                foreach (var pluginAssembly in calendarAssemblies)
                {
                    IEnumerable<Type> pluginTypes;
                    try
                    {
                        pluginTypes = pluginAssembly.GetTypes().Where(ImplementsAddTextToCalendarMeetingDescription);
                    }
                    catch (ReflectionTypeLoadException)
                    {
                        continue;
                    }
                    descriptionPlugins.AddRange(pluginTypes.Select(Instantiate<IAddTextToCalendarMeetingDescription>).ToList());
                }
            }

            if (descriptionPlugins != null && descriptionPlugins.Count > 0)
            {
                var descriptionLinkPlugin = descriptionPlugins.FirstOrDefault(x => x.ButtonNumber == CalendarMeetingLinkButtonType.ButtonNumberOne);
                if (descriptionLinkPlugin != null)
                {
                    if (CurrentMeetingModel != null)
                        CurrentMeetingModel.Description += descriptionLinkPlugin.ReturnTextToCalendarMeetingDescription();
                }
            }
        }
        /// <summary>
        /// Activator.CreateInstance uses the type's parameterless constructor; the result is cast
        /// to T.
        /// </summary>
        private static T Instantiate<T>(Type t) => (T)Activator.CreateInstance(t);

        /// <summary>
        /// Accepts any class type that can be assigned to the description plugin interface;
        /// interfaces themselves are excluded by IsClass.
        /// </summary>
        private static bool ImplementsAddTextToCalendarMeetingDescription(Type t) => typeof(IAddTextToCalendarMeetingDescription).IsAssignableFrom(t) && t.IsClass;

        public IList<Assembly> LoadAllBinDirectoryAssemblies()
        {
            var assemblies = new List<Assembly>();
            // The plugin folder is Common/CalendarAssemblies below the directory of the executing
            // assembly, not below the working directory.
            var assemblyDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Common", "CalendarAssemblies");
            // SearchOption.AllDirectories also picks up DLLs in subfolders.
            var allDllFiles = Directory.GetFiles(assemblyDirectory, "*.dll", SearchOption.AllDirectories);
            foreach (var dllFile in allDllFiles)
            {
                try
                {
                    // Each file is loaded on its own; a load failure is swallowed so the remaining
                    // DLLs are still tried, and the returned list may be empty.
                    var thisDllAssembly = Assembly.LoadFile(dllFile);
                    assemblies.Add(thisDllAssembly);
                }
                catch (FileLoadException)
                {
                }
                catch (BadImageFormatException)
                {
                }
                catch (Exception)
                {
                    //ignorieren
                }
            }

            return assemblies;
        }
        #endregion


        #region Attribute views
        /// <summary>
        /// Flag to indicate if the height of the EmailShower should be changed.
        /// 
        /// </summary>
        public bool ChangeHeighOfEmailShower
        {
            // Derived only from IsFilterButtonEnabled and has no change notification of its own.
            get
            {
                return !this.IsFilterButtonEnabled;
            }
        }
        #endregion

        #region All Views und views from base
        internal override PanelType ReturnPatternPanelType()
        {
            // Tells the base view model that this is the calendar panel.
            return PanelType.Calendar;
        }

        internal override string ReturnViewTitle()
        {
            // The title is looked up in the translator by key, so it follows the current language.
            return LanguageTranslator.Instance["Calendar.ViewTitle.NaviagtionPanelCalendar"];
        }
        #endregion



        #region Interface impementation
        /// <summary>
        /// Static, so one value is shared by every CalendarVM instance; it starts as true.
        /// </summary>
        private static bool _synchronisationIsAllowed = true;
        #endregion
    }
}
