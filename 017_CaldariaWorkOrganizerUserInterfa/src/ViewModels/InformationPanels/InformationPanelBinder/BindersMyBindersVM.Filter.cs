/*
 * Searches and filters the documents of the selected binder, fills the month and year lists behind
 * the date filters, and passes the current document context to a menu class found in the
 * BinderAssemblies folder. A search takes the search box text and strips any "(N) " count prefix
 * that an earlier search wrote into it. It then scores each document of the binder with
 * ValidateDocument and writes the number of results back in front of the text. Scored items go
 * into FilteredDocumentItemModels, whose getter keeps only the 33 best-scored items. The plugin
 * path loads assemblies, creates every class implementing IShowAdditionalMenuInBinder, converts
 * the logged-in user and their teams into plugin models, shows the first menu and then refreshes
 * the document view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using System.Globalization;
using Caldaria.WorkOrganizer.Common.BinderInterface;
using Caldaria.WorkOrganizer.Common.Models;
using Caldaria.WorkOrganizer.Common.Plugins;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    internal partial class BindersMyBindersVM : BaseMvvmViewModel, IBindersMyBindersVM
    {
        #region private commands

        /// <summary>
        /// Reloads the selected binder and records a view entry in the log; any exception thrown in
        /// the block ends the command without a message.
        /// </summary>
        private void RefreshBinderCommandExecute()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                InitializeBinder(SelectedBinderNow, false);

                Mouse.OverrideCursor = Cursors.Wait;

                // The log write runs on a task that is not awaited, so the cursor is reset and the
                // command returns before the record is stored, and an error in the write never
                // reaches the catch below.
                Task.Run(async () =>
                {
                    await _log.CreateAsync(SelectedBinderNow.ID, LogRecordType.Binder, 
                        LogActionType.View, "Binder view was opened", "", CurrentLoggedUser);
                });
             
                Mouse.OverrideCursor = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the result list from the search text and every active filter. All documents are
        /// read and awaited synchronously through Result, so the UI thread waits for the database;
        /// only documents whose Binder ID equals the selected binder's ID are kept.
        /// </summary>
        private void FindDocumentsCommandExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            //clear all items

            FilteredDocumentItemModels.Clear();

            //this view load all documents
            var allDocuments = _manageDatabase.GetDocumentsAsync(false).Result
                .Where(x => x.Binder?.ID == SelectedBinderNow.ID).ToList();

            if (allDocuments != null && allDocuments.Count > 0)
            {
                // Stripping the count prefix before validation keeps the previous result count out
                // of the text matched against each document.
                foreach (var document in allDocuments)
                {
                    //remove state description
                    FindTextBox = GetNewFindTextBox(FindTextBox);

                    // Both counters start at zero for every document and are filled by
                    // ValidateDocument through ref; the first is a weighted score used for
                    // ranking, the second counts matched fields and tag words.
                    long countOfFoundedWords = 0;
                    long countOfReallyFoundedWords = 0;

                    var isValid = ValidateDocument(document, FindTextBox,
                                        ref countOfFoundedWords, ref countOfReallyFoundedWords);

                    if (isValid)
                    {
                        var documentItemModel = new DocumentItemModel
                        {
                            ID = document.ID,

                            CountOfFoundedWords = countOfFoundedWords,
                            CountOfReallFoundedWords = countOfReallyFoundedWords,

                            Name = document.Name,
                            Index = document.Index
                        };

                        // Each Add first reads FilteredDocumentItemModels, whose getter re-sorts
                        // and trims the collection to 33 items, so it never holds more than 34
                        // during the loop.
                        FilteredDocumentItemModels.Add(documentItemModel);
                    }
                }
            }

            //set number found dcument to text box
            var old = GetNewFindTextBox(FindTextBox);
            // Count also goes through the trimming getter, so the prefix reports at most 33: with
            // 50 matching documents and the text "invoice", the box becomes "(33) invoice".
            FindTextBox = $"({FilteredDocumentItemModels.Count}) " + old;

            // The getter has replaced the collection instance several times during the adds, so
            // bindings holding an earlier instance only see the final items once this notification
            // makes them read the property again.
            OnPropertyChanged(nameof(FilteredDocumentItemModels));
            // Every search leaves the filter button enabled, whatever FilterCommandExecute had
            // toggled it to.
            IsFilterButtonEnabled = true;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Scores one document against the search text, then applies the year, month, archive, user
        /// and key filters; a failing filter rejects the document even when the text matched. A hit
        /// in Name or Index, or an exact ID match, adds 3 to the score, and a hit in Description
        /// adds 2; each of these also adds 1 to the second counter.
        /// </summary>
        private bool ValidateDocument
        (Document document, string findTextBox, 
            ref long countOfFoundedWords, ref long countOfReallyFoundedWords)
        {
            var valid = false;

            // Lowering the search text and each field makes the Contains checks ignore case under
            // the current culture; the caller never passes null, because GetNewFindTextBox turns
            // null into "".
            findTextBox = findTextBox.ToLower();

            #region find test


            //search in name the word
            if (!string.IsNullOrEmpty(findTextBox))
            {
                if (!string.IsNullOrEmpty(document.Name))
                {
                    var name = document.Name.ToLower();
                    {
                        if (name.Contains(findTextBox))
                        {
                            countOfFoundedWords = countOfFoundedWords + 1;
                            countOfFoundedWords = countOfFoundedWords + 1;
                            countOfFoundedWords = countOfFoundedWords + 1;

                            countOfReallyFoundedWords = countOfReallyFoundedWords + 1;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(document.Index))
                {
                    var index = document.Index.ToLower();
                    if (index.Contains(findTextBox))
                    {
                        countOfFoundedWords = countOfFoundedWords + 1;
                        countOfFoundedWords = countOfFoundedWords + 1;
                        countOfFoundedWords = countOfFoundedWords + 1;

                        countOfReallyFoundedWords = countOfReallyFoundedWords + 1;
                    }
                }

                // The ID must equal the whole search text, so typing only part of an ID adds
                // nothing.
                if (!string.IsNullOrEmpty(document.ID.ToString()))
                {
                    var nameID = document.ID.ToString();
                    if (nameID == findTextBox)
                    {
                        countOfFoundedWords = countOfFoundedWords + 1;
                        countOfFoundedWords = countOfFoundedWords + 1;
                        countOfFoundedWords = countOfFoundedWords + 1;

                        countOfReallyFoundedWords = countOfReallyFoundedWords + 1;
                    }
                }

                if (!string.IsNullOrEmpty(document.Description))
                {
                    var description = document.Description.ToLower();
                    if (description.Contains(findTextBox))
                    {
                        countOfFoundedWords = countOfFoundedWords + 1;
                        countOfFoundedWords = countOfFoundedWords + 1;

                        countOfReallyFoundedWords = countOfReallyFoundedWords + 1;
                    }
                }

                if (!string.IsNullOrEmpty(document.Tags))
                {
                    var tag = document.Tags.ToLower();
                    // The whole search text is first checked against the whole tag string, and a
                    // hit adds only 1 to the score.
                    if (tag.Contains(findTextBox))
                    {
                        countOfFoundedWords = countOfFoundedWords + 1;
                    }

                    var charSeparators = new[] 
                    {
                        ' ',
                        '\r',
                        '\n'
                    };

                    // Both texts are then split on spaces and line breaks, and each search word is
                    // compared with each tag word. Example with empty Index and Description:
                    // searching "plan" in a document named "Project plan" with tags "plan2024
                    // budget" gives 3+1 from the name, 1 from the whole-tag hit and 1+1 from the
                    // word pair, ending at 5 and 2.
                    var findTextBoxArray = findTextBox
                        .Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);

                    var tagArray = document.Tags
                        .Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var findTextBoxArrayItem in findTextBoxArray)
                    {
                        var lowerFindTextBoxArrayItem = findTextBoxArrayItem.ToLower();
                        foreach (var tagItem in tagArray)
                        {
                            var lowerTagItem = tagItem.ToLower();

                            if (lowerTagItem.Contains(lowerFindTextBoxArrayItem))
                            {
                                countOfFoundedWords = countOfFoundedWords + 1;

                                countOfReallyFoundedWords = countOfReallyFoundedWords + 1;
                            }
                        }
                    }
                }

            }

            // A search that is empty or only whitespace accepts the document here, so only the
            // filters below decide; whitespace still runs the field checks above, since it is not
            // an empty string.
            if (countOfFoundedWords > 0 || string.IsNullOrEmpty(findTextBox.Trim()))
            {
                valid = true;
            }

            #endregion

            //YEAR FILTER
            if (DocumentYearFilter != null
                && (DocumentYearFilter.Year != document.LastUpdatedDate?.Year
                && DocumentYearFilter.Year != document.CreatedDate?.Year))
            {
                // Reached when a year is chosen and neither the last-update year nor the creation
                // year equals it; a document with neither date set fails any year filter.
                return false;
            }

            //MONTH FILTER
            if (DocumentMonthFilter != null
                && !(DocumentMonthFilter.MonthNumber == document.LastUpdatedDate?.Month
                && (DocumentYearFilter == null || DocumentYearFilter.Year == document.LastUpdatedDate?.Year))
                && !(DocumentMonthFilter.MonthNumber == document.CreatedDate?.Month 
                && (DocumentYearFilter == null || DocumentYearFilter.Year == document.CreatedDate?.Year)))
            {
                // Reached when a month is chosen and no date matches it; with a year chosen as
                // well, month and year must match on the same date. Example with March and year Y:
                // a document created in March of Y-1 and updated in May of Y passes the year check
                // but is rejected here.
                return false;
            }

            //DOCUMENT IS ARCHIVD
            if (DocumentIsArchivedFilter && DocumentIsArchivedFilter != document.IsArchived)
            {
                // The archive flag only narrows the results: when set, only archived documents
                // pass; when cleared, archived and active documents both pass.
                return false;
            }

            //LAST UPDATED BY FILTER 
            if (LastUpdatedByFilter != null
                && (document.LastUpdatedBy == null || LastUpdatedByFilter.ID != document.LastUpdatedBy.ID)
                )
            {
                // Users are compared by ID, and a document with no LastUpdatedBy is rejected
                // whenever this filter is set.
                return false;
            }

            //RESPONSIBLE FILTER 
            if (ResponsibleDocumentFilter != null
                && (document.Responsible == null || ResponsibleDocumentFilter.ID != document.Responsible.ID)
                )
            {
                // Same ID rule for the responsible person: a document with no Responsible fails
                // whenever a person is chosen.
                return false;
            }

            //NUMBER COMMON KEY FILTER
            if (NumberCommonKeyTypeFilter != null
                && (NumberCommonKeyTypeFilter != document.NumberCommonKey)
                )
            {
                // A chosen key rejects every document whose NumberCommonKey differs from it under
                // the != operator.
                return false;
            }
              
            //END VALIDATION - document is finded able to show
            return valid;
        }

        #endregion

        #region public property

        /// <summary>
        /// Chosen month, where null (the blank list entry) means any month; assigning the current
        /// value raises no notification, and the setter itself does not run a search.
        /// </summary>
        public MonthType DocumentMonthFilter
        {
            get => _documentMonthFilter;
            set
            {
                if (value == _documentMonthFilter) return;

                _documentMonthFilter = value;
                OnPropertyChanged(nameof(DocumentMonthFilter));
            }
        }
        /// <summary>
        /// Chosen year, where null (the blank list entry) means any year; its setter follows the
        /// month setter's rules.
        /// </summary>
        public YearType DocumentYearFilter
        {
            get => _documentYearFilter;
            set
            {
                if (value == _documentYearFilter) return;

                _documentYearFilter = value;
                OnPropertyChanged(nameof(DocumentYearFilter));
            }
        }

        /// <summary>
        /// Every read, not only the first, replaces the backing field with a new collection sorted
        /// by CountOfFoundedWords in descending order and cut to 33 items. OrderByDescending is
        /// stable, so items with equal scores keep the order in which they were added.
        /// </summary>
        public ObservableCollection<DocumentItemModel> FilteredDocumentItemModels
        {
            get
            {
                if (_filteredDocumentItemModels == null)
                {
                    _filteredDocumentItemModels = new ObservableCollection<DocumentItemModel>();
                }
                else
                {
                    //sorting and select TOP 33 items
                    _filteredDocumentItemModels=
                        new ObservableCollection<DocumentItemModel>(
                            _filteredDocumentItemModels.OrderByDescending(x => x.CountOfFoundedWords).Take(33));
                }

                return _filteredDocumentItemModels;
            }

        }

        /// <summary>
        /// Created on first read; InitializeDocumentMonths fills it.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> DocumentMonths
        {
            get
            {
                if (_documentMonths == null)
                {
                    _documentMonths = new ObservableCollection<EnumEnumerationMember>();
                }

                return _documentMonths;
            }
        }
        /// <summary>
        /// Rebuilds the month list as a blank no-filter entry followed by the twelve month names of
        /// the current culture, then clears the chosen month. Select runs lazily, so index++ inside
        /// it only runs when the foreach enumerates it: the blank entry gets ID 0 and the months
        /// get IDs 1 to 12.
        /// </summary>
        private void InitializeDocumentMonths()
        {
            _documentMonths?.Clear();

            var index = 0;
            var allMonths = Enumerable.Range(1, 12).Select(x =>
                new EnumEnumerationMember
                {
                    Value = new MonthType
                    {
                        MonthNumber = x,
                        MonthName = DateTimeFormatInfo.CurrentInfo.GetMonthName(x)
                    },

                    Description = DateTimeFormatInfo.CurrentInfo.GetMonthName(x),
                    ID = index++
                });

            // Clear above is null-conditional but this Add is not, so the backing collection must
            // already exist, as reading DocumentMonths ensures.
            _documentMonths.Add(new EnumEnumerationMember
            {
                Value = null,
                Description = "",
                ID = index++
            });

            foreach (var month in allMonths)
            {
                _documentMonths.Add(month);
            }

            DocumentMonthFilter = null;
            OnPropertyChanged(nameof(DocumentMonths));
        }

        public ObservableCollection<EnumEnumerationMember> DocumentYears
        {
            get
            {
                if (_documentYears == null)
                {
                    _documentYears = new ObservableCollection<EnumEnumerationMember>();
                }

                return _documentYears;
            }
        }
        /// <summary>
        /// Builds the year list the same way: a blank entry with ID 0, then 41 years counting down
        /// from the current year, so when the clock is in year Y the list runs from Y with ID 1 to
        /// Y-40 with ID 41.
        /// </summary>
        private void InitializeDocumentYears()
        {
            _documentYears?.Clear();

            var yearNow = DateTime.Now.Year;
            var index = 0;
            var alllYears = Enumerable.Range(0, 41).Select(x =>
                new EnumEnumerationMember
                {
                    Value = new YearType
                    {
                        Year = yearNow - x,
                        YearName = (yearNow - x).ToString()
                    },

                    Description = (yearNow - x).ToString(),

                    ID = index++
                });

            _documentYears.Add(new EnumEnumerationMember
            {
                Value = null,
                Description = "",
                ID = index++
            });

            foreach (var year in alllYears)
            {
                _documentYears.Add(year);
            }

            DocumentYearFilter = null;
            OnPropertyChanged(nameof(DocumentYears));
        }

        #endregion

        #region bool events

        /// <summary>
        /// Remove from standard text
        /// </summary>
        private string GetNewFindTextBox(string FindTextBox)
        {
            
            // Removes the count prefix. Example: for "(5) invoice", ") " is at index 2, len is 11
            // - 2 = 9, and Substring(4, 7) returns "invoice". Text that does not start with "(" is
            // returned unchanged.
            if (FindTextBox != null)
            {
                //remove results trace
                var justText = FindTextBox;
                if (FindTextBox.StartsWith("("))
                {
                    var ord = FindTextBox.IndexOf(") ");
                    var len = FindTextBox.Length - ord;

                    justText = FindTextBox.Substring(ord + 2, len -2);
                }

                return justText;
            }

            return "";
        }

        #endregion

        #region Filter commands

        /// <summary>
        /// Flips the filter button state; the next search sets it back to true.
        /// </summary>
        private void FilterCommandExecute()
        {
            //refresh from binderitem
            IsFilterButtonEnabled = !IsFilterButtonEnabled;
        }
        /// <summary>
        /// Flips the flag that shows or hides the binder part of the panel.
        /// </summary>
        private void OnHideOrShowBinderCommandExecute()
        {
            IsHiderOrShowBinderEnabled = !IsHiderOrShowBinderEnabled;
        }
        

        #endregion

        #region LOAD COMMAND

        /// <summary>
        /// Creates an instance of every class implementing IShowAdditionalMenuInBinder in the
        /// plugin folder, but sets up and shows only the first one, in the order of the file
        /// listing and of each assembly's types. When none is found, an error is written through
        /// IPanelLog instead.
        /// </summary>
        private void OnShowAdditionalMenuInBinderCommandExecute()
        {
            //Find all implemeneted interface within assembly
            var allAssemblies = LoadAllBinDirectoryAssemblies().ToList();

            var AllImplementedClasses = new List<IShowAdditionalMenuInBinder>();
            if (allAssemblies != null && allAssemblies.Count > 0)
            {
                foreach (var assembly in allAssemblies)
                {
                    // An assembly whose types cannot be loaded is skipped. Each matching class
                    // needs a public parameterless constructor for Activator.
                    IEnumerable<Type> classes;
                    try
                    {
                        // Where runs lazily: the filter and Activator.CreateInstance only run when
                        // AddRange enumerates them, so only the type loading in GetTypes is
                        // covered by this try.
                        classes = assembly.GetTypes().Where(ImplementsShowAdditionalMenuInBinder);
                    }
                    catch (ReflectionTypeLoadException)
                    {
                        continue;
                    }
                    //found implemented classes
                    AllImplementedClasses.AddRange(classes.Select(Instantiate<IShowAdditionalMenuInBinder>).ToList());
                }
            }

            //preapere implemented classes first class
            if (AllImplementedClasses != null && AllImplementedClasses.Count > 0)
            {
                var firstImplementedClass = AllImplementedClasses.FirstOrDefault();
                if (firstImplementedClass != null)
                {
                    // With nobody logged in, pluginUser stays null and the plugin gets a null
                    // CurrentLoggedUser.
                    PluginUser pluginUser = null;
                    if (_currentLoggedUser != null)
                        pluginUser = GetPluginUser(_currentLoggedUser);
                    
                    // The log, alarm manager and user reach the plugin through casts to the plugin
                    // interfaces, which throw InvalidCastException if an object does not implement
                    // them.
                    firstImplementedClass.Log = (IPanelLog)_log;
                    firstImplementedClass.Alarm = (INavigationAlarm)_manageAlarm;
                    firstImplementedClass.CurrentLoggedUser = (IPluginUser)pluginUser;
                    // Despite the property name, the value is plain text of key:value pairs
                    // separated by semicolons and line breaks; the null-conditional reads leave a
                    // value empty when no attachment or document is selected.
                    firstImplementedClass.DataFromBinderAsJson = 
                        $"CurrentAttachementToShowID:{CurrentAttachementToShow?.ID};\r\n" +
                        $"                                                        AbsolutePathToAttachment:{AbsolutePathToAttachmentDocumentViewer};\r\n" +
                        $"                                                        UserCanEditDocument:{CurrentDocumentItemModel?.UserCanEditDocument};\r\n" +
                        $"FileType:{CurrentAttachementToShow?.FileType};\r\n" +
                        $"UserCanEditDocument:{CurrentDocumentItemModel?.UserCanEditDocument}\r\n" +
                        $"CurrentDocumentId.{CurrentAttachementToShow?.CurrentDocumentId};\r\n" +
                        $"BinderID:{CurrentDocumentItemModel?.Binder?.ID};";

                    firstImplementedClass.ShowMenu();


                    //refresh document controcls because some belongs to data and can be changed
                    RefreshDocumentCommandExecute(null);
                }


 
            }
            else
            {
                ((IPanelLog)_log).Error("The interface is not implemented in binder yet - developers can extend it adding  e.g additionally menu", true);
            }

        }

        private static T Instantiate<T>(Type t) => (T)Activator.CreateInstance(t);
        /// <summary>
        /// IsClass rules out the interface type itself, for which IsAssignableFrom would also be
        /// true.
        /// </summary>
        private static bool ImplementsShowAdditionalMenuInBinder(Type t) =>
            typeof(IShowAdditionalMenuInBinder).IsAssignableFrom(t) && t.IsClass;


        /// <summary>
        /// Loads every .dll under Common/BinderAssemblies, including subfolders, next to the
        /// executing assembly. The folder must exist, because Directory.GetFiles throws otherwise.
        /// Files that fail to load for any reason are skipped, so the list holds only the
        /// assemblies that loaded.
        /// </summary>
        public IList<Assembly> LoadAllBinDirectoryAssemblies()
        {
            var assemblies = new List<Assembly>();
            var path = Path.Combine
                    (Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Common", "BinderAssemblies");


            foreach (var dllFile in Directory.GetFiles(path, "*.dll", SearchOption.AllDirectories))
            {
                try
                {
                    var loadedAssembly = Assembly.LoadFile(dllFile);
                    assemblies.Add(loadedAssembly);
                }
                catch (FileLoadException loadEx) { }// The Assembly has already been loaded.
                catch (BadImageFormatException imgEx) { } // If a BadImageFormatException exception is thrown, the file is not an assembly.
                catch (Exception ex) { }
            }
            return assemblies;

        }

        #endregion

        #region GetPluginUser / USED
        /// <summary>
        /// Copies the user into the PluginUser form given to plugins; Role and Gender are turned
        /// into their ToString text, JsonString is set to empty, and the teams are converted one by
        /// one.
        /// </summary>
        private static PluginUser GetPluginUser(User user)
        {
            var pluginUser = new PluginUser();
            pluginUser.UserID = user.ID;
            pluginUser.Email = user.Email;
            pluginUser.FirstName = user.FirstName;
            pluginUser.LastName = user.LastName;
            pluginUser.Login = user.Login;
            pluginUser.MetaData = ((BaseModel)user).MetaData;
            pluginUser.PhoneMobile = user.PhoneNumberMobile;
            pluginUser.PhoneOfiice = user.PhoneNumberOffice;
            pluginUser.Role = user.Role.ToString();
            pluginUser.Gender = user.Gender.ToString();
            pluginUser.JsonString = "";
            pluginUser.ScienceTitle = user.ScienceTitle;
            pluginUser.Room = user.Room;
            pluginUser.RoleInTeam = user.RoleInTeam;
            pluginUser.IsInactive = user.IsInactive;
            pluginUser.IsExternalEmployee = user.IsExternalEmployee;

            pluginUser.Teams = GetUserTeams(user.Teams);

            return pluginUser;
        }

        /// <summary>
        /// Never returns null: a null or empty team collection gives an empty list.
        /// </summary>
        private static IList<IPluginTeam> GetUserTeams(ICollection<Team> userTeams)
        {
            IList<IPluginTeam> pluginUserTeamsList = new List<IPluginTeam>();
            if (userTeams != null && userTeams.Count > 0)
            {
                foreach (var userTeam in userTeams)
                {
                    //get plugin team
                    var pluginUserTeam = GetPluginTeam(userTeam);
                    pluginUserTeamsList.Add(pluginUserTeam);
                }
            }

            return pluginUserTeamsList;
        }

        /// <summary>
        /// Linked teams and people are reduced to lists of IDs. Unlike GetUserTeams, a null
        /// collection here leaves the property null, not empty, and a team without a parent gets a
        /// null parent ID.
        /// </summary>
        private static PluginTeam GetPluginTeam(Team userTeam)
        {
            var pluginTeam = new PluginTeam();

            //basic data
            pluginTeam.TeamID = userTeam.ID;
            pluginTeam.TeamName = userTeam.Name;

            //relation data
            pluginTeam.TeamParetnID = userTeam.Parent?.ID;
            pluginTeam.TeamLeaderID = userTeam.TeamLeaderId;
            pluginTeam.TeamDeputyID = userTeam.TeamDeputyId;
            pluginTeam.SupervisorsIDs = userTeam.VacationConfirmators?.Select(x => x.ID).ToList();
            pluginTeam.Members = userTeam.Members?.Select(x => x.ID).ToList();
            pluginTeam.TeamChildreenIDs = userTeam.Children?.Select(y => y.ID).ToList();

            //other data
            pluginTeam.IsEnabled = userTeam.IsEnabled;
            pluginTeam.IsVirtual = userTeam.IsVirtual;
            pluginTeam.Description = userTeam.Description;
            pluginTeam.DocumantationFolderPath = userTeam.DocumantationFolderPath;

            return pluginTeam;
        }

        #endregion

        /// <summary>
        /// Focusing the search box removes the count prefix of the last search, so the user edits
        /// only the search text.
        /// </summary>
        public void GotFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            FindTextBox = GetNewFindTextBox(FindTextBox);
        }

        /// <summary>
        /// Switches the information panel region to the binder list view and passes the command
        /// panel view model along.
        /// </summary>
        private void GoToBindersCommandExecute()
        {
            _navigationManager.NavigateToRegion(RegionName.InformationPanelRegion, typeof(BindersBindersUC), _commandPanelBinderVM);
        }
    }
}
