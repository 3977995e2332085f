/*
 * Narrows the selected email account's recent messages to those passing every criterion of the
 * shared CurrentEmailFilter, then shows the result count in the search box and recalculates
 * statistics. InitializeEmailFilter resets that filter to its defaults: both read states shown, a
 * 24-month window, and every other criterion off. Named filters are kept in the logged-in user's
 * settings, keyed by name and account ID, and written to the database when saved or deleted.
 * EmailFilters rebuilds the combo-box list from those settings on every read. Choosing an entry
 * through CurrentEmaillFilter makes it the current filter and syncs the month and colour controls
 * to it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Autofac;
using GalaSoft.MvvmLight.CommandWpf;
using OpenPop.Mime;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Rebuilds ListWithEmailMessageModels from the account's messages; call it after any
        /// change to CurrentEmailFilter so the list, the count and the statistics match the filter.
        /// </summary>
        private void InitializeListWithEmailMessageModelsSeekEmails()
        {
            // The cache keeps only messages whose DateSent is later than today shifted by
            // EMAIL_FROM_LAST_MONTH_COUNT months; the checks below can only narrow this set
            // further.
            _emailMessagesCache = SelectedUserEmailAccount.EmailMessages.Where(x => x.DateSent > DateTime.Today.AddMonths(EMAIL_FROM_LAST_MONTH_COUNT)).ToList();
            ListWithEmailMessageModels.Clear();

            var listWithEmailMessagesFromCache = _emailMessagesCache.ToList();
            if (listWithEmailMessagesFromCache != null && listWithEmailMessagesFromCache.Count > 0)
            {
                foreach (var emailMessage in listWithEmailMessagesFromCache)
                {
                    // Archived messages are dropped before any filter check, so no filter setting
                    // can bring them back.
                    if (emailMessage.IsReallyArchived)
                    {
                        continue;
                    }

                    // Each check short-circuits with continue, so a message is shown only when it
                    // passes all of them; their order only changes how much work is done.
                    if (!IsValid(emailMessage)) continue;

                    if (!EmailIsReadOrUnread(emailMessage)) continue;

                    if (!IsLastMonth(emailMessage)) continue;

                    if (!HasAttachments(emailMessage)) continue;


                    if (!EmailIsSendOnlyToMe(emailMessage)) continue;
                    if (!EmailPriorityIsValid(emailMessage)) continue;
                    if (!IsEmailState(emailMessage)) continue;
                    if (!IsEmalFolderType(emailMessage)) continue;
                    if (!IsEmalColorType(emailMessage)) continue;
                    if (!IsEmalNumberCommonType(emailMessage)) continue;
                    if (!EmailOlderThan(emailMessage)) continue;

                    if (!IsValidEmailFromFilter(emailMessage)) continue;
                    if (!IsValidEmailToFilter(emailMessage)) continue;

                    var emailMessageModel = GetEmailMessageModelFromEmailMessage(emailMessage);
                    // Models are added to the backing field, and the change is raised once after
                    // the loop rather than per item.
                    _listWithEmailMessageModels.Add(emailMessageModel);
                }
            }

            OnPropertyChanged("ListWithEmailMessageModels");
            SetAllActiveCommandButtonsOnInactive();

            // The message count is put in front of the search text in parentheses: if
            // GetNewFindTextBox returns "invoice" and 12 models were added, the box reads "(12)
            // invoice".
            var t2 = GetNewFindTextBox(CurrentEmailFilter.FindTextBox);
            CurrentEmailFilter.FindTextBox = $"({ListWithEmailMessageModels?.Count}) " + t2;

            CalculateStatisticEmail();

        }

        /// <summary>
        /// All lets every message through; any other value needs an exact match with the message's
        /// priority.
        /// </summary>
        private bool EmailPriorityIsValid(EmailMessage x)
        {
            if (CurrentEmailFilter.EmailPriority == EmailPriorityGetSentType.All) return true;

            if (CurrentEmailFilter.EmailPriority == x.EmailPriorityGetSentType)
            {
                return true;
            }

            return false;
        }

        private bool HasAttachments(EmailMessage x)
        {
            // A null HasAttachments means no attachment filter; true or false keeps only messages
            // with that exact value.
            bool result = CurrentEmailFilter.HasAttachments == null ? true : x.HasAttachments == CurrentEmailFilter.HasAttachments.Value;
            return result;
        }

        private bool IsLastMonth(EmailMessage x)
        {
            // LastMonthCount holds a number of months despite the local name, because it is passed
            // to AddMonths below.
            int? days = CurrentEmailFilter.LastMonthCount?.Value;

            if (days != null) days = -1 * (int)days;

            // With 24 months the value becomes -24, and a message passes if it was created or sent
            // after now minus 24 months; a null LastMonthCount turns the window off.
            bool isValid = days == null ? true : x.CreatedDate > DateTime.Now.AddMonths((int)days) || x.DateSent > DateTime.Now.AddMonths((int)days);

            return isValid;
        }

        private bool EmailOlderThan(EmailMessage x)
        {
            DateTime? days = CurrentEmailFilter.EmailOlderThanDateTime;

            // Only the message dates are cut to midnight; a message passes if either its created
            // or sent date is on or before the chosen date, and a null date turns the check off.
            var isValid = days == null ? true : x.CreatedDate.Date  <= days || x.DateSent.Date <= days;

            return isValid;
        }

        /// <summary>
        /// A message passes when its read state matches an active button. With both buttons off
        /// nothing passes, and InitializeEmailFilter turns both on.
        /// </summary>
        private bool EmailIsReadOrUnread(EmailMessage emailMessage)
        {
            if (CurrentEmailFilter.IsEmailReadenButtonActive)
            {
                if (emailMessage.EmailWasRead) return true;
            }

            if (CurrentEmailFilter.IsEmailUnReadenButtonActive)
            {
                if (emailMessage.EmailWasRead == false) return true;
            }

            return false;
        }

        private bool EmailIsSendOnlyToMe(EmailMessage emailMessage)
        {
            if (CurrentEmailFilter.IsEmailSendOnlyToMeButtonActive)
            {

                // When the button is active, the result is decided by GetEmailWasSentOnlyToMe for
                // the selected account and the message's To list; otherwise every message passes.
                bool isSendMeOnly = GetEmailWasSentOnlyToMe(SelectedUserEmailAccount, emailMessage.ToList);
                if (isSendMeOnly) return true;

                return false;
            }
            else return true;
        }

        private bool IsValid(EmailMessage x)
        {
            // The search text is taken through GetNewFindTextBox, the same helper used when the
            // count is written into the box. Blank text matches everything.
            var t1 = GetNewFindTextBox(CurrentEmailFilter.FindTextBox).Trim();

            // A message matches if its ID equals the text exactly, or if its subject or body
            // contains it, ignoring case.
            bool isValid = string.IsNullOrEmpty(t1) ? true : x.ID.ToString() == t1 ||
                                                          (x.Subject != null && x.Subject.ToLower().Contains(t1.ToLower())) ||
                                                          (x.Body != null && x.Body.ToLower().Contains(t1.ToLower())
                                                           );

            return isValid;
        }

        private bool IsValidEmailFromFilter(EmailMessage x)
        {
            // Only the search text is lowercased, so a substring hit needs the address to hold it
            // in lower case, while the exact comparison keeps the original case.
            var t1 = CurrentEmailFilter.FindTextEmailFromBox.Trim();
            var t2 = x.FromAddress.Trim();

            bool isValid = string.IsNullOrEmpty(t1) ? true : 
                t2 == t1 || t2.Contains(t1.ToLower());

            return isValid;
        }

        private bool IsValidEmailToFilter(EmailMessage x)
        {
            var t1 = CurrentEmailFilter.FindTextEmailToBox.Trim();
            // To and Cc strings are joined with no separator, and the search runs over the joined
            // text.
            var t2 = x.ToListString.Trim() + x.CcListString.Trim();

            bool isValid = string.IsNullOrEmpty(t1) ? true :
                t2 == t1 || t2.Contains(t1.ToLower());

            return isValid;
        }

        private bool IsEmailState(EmailMessage x)
        {
            bool isValid = true;
            // With no state button active, the state filter is off and every message passes.
            if (CurrentEmailFilter.IsOpenStateFilterActive == false &&
                CurrentEmailFilter.IsInWorkStateFilterActive == false &&
                CurrentEmailFilter.IsLatrerStateFilterActive == false &&
                CurrentEmailFilter.IsCloseStateFilterActive == false) return isValid;

            // Active buttons combine with OR: with Open and Later active, a message in either
            // state passes.
            if (CurrentEmailFilter.IsOpenStateFilterActive && x.EmailStateType == EmailStateType.Open)
            {
                return true;
            }

            if (CurrentEmailFilter.IsInWorkStateFilterActive && x.EmailStateType == EmailStateType.InWork)
            {
                return true;
            }

            if (CurrentEmailFilter.IsLatrerStateFilterActive && x.EmailStateType == EmailStateType.Later)
            {
                return true;
            }

            if (CurrentEmailFilter.IsCloseStateFilterActive && x.EmailStateType == EmailStateType.Closed)
            {
                return true;
            }

            return false;
        }

        private bool IsEmalNumberCommonType(EmailMessage x)
        {
            // A null NumberCommonKeyFilterType turns this filter off; otherwise the message's key
            // must be equal to it.
            bool isValid = x.NumberCommonKey == CurrentEmailFilter.NumberCommonKeyFilterType ? true : CurrentEmailFilter.NumberCommonKeyFilterType == null;
            return isValid;
        }

        private bool IsEmalFolderType(EmailMessage x)
        {
            // A null EmailRulesFolderFilterType turns this filter off; otherwise the folder type
            // must be equal to it.
            bool isValid = x.EmailFolderType == CurrentEmailFilter.EmailRulesFolderFilterType ? true : CurrentEmailFilter.EmailRulesFolderFilterType == null;
            return isValid;
        }

        private bool IsEmalColorType(EmailMessage x)
        {
            SolidColorBrush brush = CurrentEmailFilter.BackgroundEmailBrushFilter;
            // Choosing GhostWhite counts as no colour filter; colours are compared through their
            // string form, not by brush identity.
            if (CurrentEmailFilter.BackgroundEmailBrushFilter?.Color.ToString() == new SolidColorBrush(Colors.GhostWhite).Color.ToString())
                return true;

            // The message's stored brush value is resolved through GetBackgroundEmailBrush before
            // its colour is compared with the chosen one.
            var isValid = brush == null ? true : GetBackgroundEmailBrush(x.BackgroundEmailBrush).Color.ToString() == brush.Color.ToString();
            return isValid;
        }

        private void InitializeEmailFilter()
        {
            CurrentEmailFilter.FindTextBox = "";
            CurrentEmailFilter.IsEmailReadenButtonActive = true;
            CurrentEmailFilter.IsEmailUnReadenButtonActive = true;
            // The default window is the LastMonths entry whose NumberType value is 24, so the same
            // instance the month combo box holds is selected.
            CurrentEmailFilter.LastMonthCount = (NumberType)LastMonths?.FirstOrDefault(x => x.Value != null && ((NumberType)x.Value).Value == 24).Value;
            CurrentEmailFilter.HasAttachments = null;
            CurrentEmailFilter.IsEmailSendOnlyToMeButtonActive = false;
            CurrentEmailFilter.EmailPriority = EmailPriorityGetSentType.All;

            CurrentEmailFilter.IsOpenStateFilterActive = false;
            CurrentEmailFilter.IsInWorkStateFilterActive = false;
            CurrentEmailFilter.IsLatrerStateFilterActive = false;
            CurrentEmailFilter.IsCloseStateFilterActive = false;

            CurrentEmailFilter.EmailRulesFolderFilterType = null;
            CurrentEmailFilter.BackgroundEmailBrushFilter = null;
            CurrentEmailFilter.NumberCommonKeyFilterType = null;

            CurrentEmailFilter.EmailOlderThanDateTime = null;

            CurrentEmailFilter.FindTextEmailFromBox = "";
            CurrentEmailFilter.FindTextEmailToBox = "";
        }

        /// <summary>
        /// Handles focus on the filter-name box: saving is disabled when the typed text equals the
        /// name of a saved filter.
        /// </summary>
        public void GotFocusFilterName(object sender, RoutedEventArgs routedEventArgs)
        {
            var taskFilterr = sender as TextBox;
            if (taskFilterr != null)
            {
                var userSettings = CurrentLoggedUser.GetUserSettings();
                List<EmailFilter> taskFilters = null;

                taskFilters = userSettings.GetEmailFiltersSettings<EmailFilter>();

                // This name lookup covers the saved filters of every account, not only the
                // selected one.
                var existingWorkSpaceFilter = taskFilters?.FirstOrDefault(x => x?.FilterName == taskFilterr?.Text);
                if (existingWorkSpaceFilter != null)
                {
                    IsSaveFilterButtonEnabled = false;
                }
                else
                {
                    IsSaveFilterButtonEnabled = true;
                }
            }
        }

        public bool IsSaveFilterButtonEnabled
        {
            get { return _isSaveFilterButtonEnabled; }
            set
            {
                _isSaveFilterButtonEnabled = value;
                OnPropertyChanged("IsSaveFilterButtonEnabled");
            }
        }

        public ICommand AddSaveTaskFilterCommand => _addSaveTaskFilterCommand?.Value;

        /// <summary>
        /// Saves CurrentEmailFilter under its name for the selected account, replacing a stored
        /// filter with the same name and account.
        /// </summary>
        private void AddSaveTaskFilterCommandExecute(object obj)
        {
            CurrentEmailFilter.InitializeFilterSupportLabels();

            // An empty name is logged as an error and nothing is stored.
            if (string.IsNullOrEmpty(CurrentEmailFilter.FilterName))
            {
                _log.Error("The filter name can not be empty", true);
                return;
            }

            var userSettings = CurrentLoggedUser.GetUserSettings();
            List<EmailFilter> taskFilters = null;

            taskFilters = userSettings.GetEmailFiltersSettings<EmailFilter>();

            if (taskFilters == null)
            {
                taskFilters = new List<EmailFilter>();
            }

            if (CurrentEmailFilter != null)
            {
                // The filter is tagged with the account so EmailFilters lists it only for that
                // account.
                CurrentEmailFilter.EmailAccountID = SelectedUserEmailAccount.ID;
            }
            var existingTaskFilter = taskFilters.FirstOrDefault(x => x?.FilterName == CurrentEmailFilter?.FilterName && x.EmailAccountID == SelectedUserEmailAccount.ID);

            if (existingTaskFilter != null)
            {
                // Replacing removes the old entry and appends the current one; list order does not
                // matter for display because EmailFilters sorts by name.
                taskFilters.Remove(existingTaskFilter);
                taskFilters.Add(CurrentEmailFilter);

                _log.Info($"Existing filter {existingTaskFilter.FilterName} was adjusted.", true);
            }
            else
            {
                CurrentEmailFilter.FilterName = CurrentEmailFilter?.FilterName;
                taskFilters.Add(CurrentEmailFilter);

                _log.Info($"New filter {CurrentEmailFilter.FilterName} was added.", true);
            }

            // The list goes back into the settings, the settings into the user, and the user into
            // the database; skipping a step leaves the change unsaved.
            userSettings.SetEmailFiltersSettings(taskFilters);

            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);

            IsSaveFilterButtonEnabled = false;
            // Raising EmailFilters makes the bound combo box read the getter again, which rebuilds
            // the list with the new entry.
            OnPropertyChanged("EmailFilters");

            // Clears any cursor override so the normal cursor comes back after the command.
            Mouse.OverrideCursor = null;
        }


        /// <summary>
        /// The getter clears and refills the same collection on every read, so it always reflects
        /// the current settings and selected account.
        /// </summary>
        public ObservableCollection<EnumEnumerationMember> EmailFilters
        {
            get
            {
                if (_emailFilters == null)
                {
                    _emailFilters = new ObservableCollection<EnumEnumerationMember>();
                }

                _emailFilters.Clear();
                // The first entry has a null value and empty text and stands for choosing no saved
                // filter.
                _emailFilters.Add(new EnumEnumerationMember() { Value = null, Description = "" });

                var userSettings = CurrentLoggedUser.GetUserSettings();
                List<EmailFilter> taskFilters = null;

                taskFilters = userSettings.GetEmailFiltersSettings<EmailFilter>();

                // Only filters whose EmailAccountID matches the selected account are kept; with no
                // account selected, only filters with a null account ID would match.
                taskFilters = taskFilters != null ? 
                    taskFilters.ToList().Where(x => x.EmailAccountID == SelectedUserEmailAccount?.ID).ToList() : null;

                if (taskFilters == null)
                {
                    taskFilters = new List<EmailFilter>();
                }

                if (taskFilters != null && taskFilters.Count > 0)
                {
                    // Saved filters are listed after the empty entry in name order.
                    var modifiedTaskFilters = new List<EmailFilter>(taskFilters.OrderBy(x => x?.FilterName));
                    foreach (EmailFilter taskFilter in modifiedTaskFilters)
                    {
                        _emailFilters.Add(new EnumEnumerationMember() { Value = taskFilter, Description = taskFilter?.FilterName });
                    }
                }

                return _emailFilters;
            }
        }

        /// <summary>
        /// Setting a saved filter makes it CurrentEmailFilter and then syncs the month and colour
        /// controls.
        /// </summary>
        public EmailFilter CurrentEmaillFilter
        {
            get { return _currentWorkSpaceFilter; }
            set
            {
                if (value != null)
                {
                    _currentWorkSpaceFilter = value;
                    CurrentEmailFilter = _currentWorkSpaceFilter;
                    InitializeTaskFilter(_currentWorkSpaceFilter);
                }
                else
                {
                    // A null value is replaced by a new EmailFilter through this same setter,
                    // which then takes the non-null branch, so the property never holds null after
                    // a set.
                    CurrentEmaillFilter = new EmailFilter();
                    OnPropertyChanged("CurrentEmaillFilter");
                }
            }
        }

        private void InitializeTaskFilter(EmailFilter emailFilter)
        {
            if (emailFilter == null)
            {
                return;
            }

            // The chosen LastMonthCount is swapped for the matching instance from LastMonths, so
            // the combo box can show it as selected. If no entry matches, the age filter becomes
            // null. A stored filter without a LastMonthCount keeps the age filter off.
            var emailLastMonth = LastMonths?.Where(x => x.Value != null && ((NumberType)x.Value).Value == emailFilter.LastMonthCount?.Value)?.FirstOrDefault();
            CurrentEmailFilter.LastMonthCount = emailLastMonth != null && emailLastMonth.Value != null ? (NumberType)emailLastMonth.Value : null;

            // The colour combo box index is taken from EmailRulesSettingsVM.GetColorIndex for the
            // filter's brush.
            _emailUC.LiveBoxColorFilter.SelectedIndex = EmailRulesSettingsVM.GetColorIndex(CurrentEmailFilter.BackgroundEmailBrushFilter);

        }

        public ICommand DeleteTaskFilterCommand => _deleteTaskFilterCommand?.Value;

        /// <summary>
        /// Removes the saved filter with the current name for the selected account; if none
        /// matches, the unchanged list is still written back and the user is still saved.
        /// </summary>
        private void DeleteTaskFilterCommandExecute(object obj)
        {
            if (string.IsNullOrEmpty(CurrentEmailFilter.FilterName))
            {
                _log.Error("The filter name can not be empty", true);
                return;
            }

            var userSettings = CurrentLoggedUser.GetUserSettings();
            List<EmailFilter> taskFilters = null;

            taskFilters = userSettings.GetEmailFiltersSettings<EmailFilter>();

            if (taskFilters == null)
            {
                taskFilters = new List<EmailFilter>();
            }

            var existingTaskFilter = taskFilters.FirstOrDefault(x => x.FilterName == CurrentEmailFilter?.FilterName && x.EmailAccountID == SelectedUserEmailAccount.ID);
            if (existingTaskFilter != null)
            {
                _log.Info($"Filter {existingTaskFilter.FilterName} was deleted.", true);
                taskFilters.Remove(existingTaskFilter);
            }

            userSettings.SetEmailFiltersSettings(taskFilters);

            CurrentLoggedUser.SetUserSettings(userSettings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);

            OnPropertyChanged("EmailFilters");
            Mouse.OverrideCursor = null;
        }
    }
}
