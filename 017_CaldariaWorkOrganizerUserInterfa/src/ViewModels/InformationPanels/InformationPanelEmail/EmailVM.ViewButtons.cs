/*
 * Decides which view the email panel shows and which navigation button is lit. Each handler first
 * clears both flag sets: the view flags through SetAllActiveButtonsOnInactive and the button flags
 * through SetAllActiveCommandButtonsOnInactive. It then sets its own flag and clears the tree
 * folder's selection. Folder buttons then set the folder type on CurrentEmailFilter and rebuild
 * the message list, while settings buttons resolve a view model from the Autofac container and put
 * a new user control into the main content area. InitializeListWithEmailMessageModels is where
 * filter state turns into list rows and the lit button, so the filter must be set before it runs.
 * The filter buttons flip flags on CurrentEmailFilter and clear any mouse cursor override.
 */
using Autofac;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.WindowsAPICodePack.Dialogs;
using Caldaria.WorkOrganizer.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Password;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;
using MvvmDialogs;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    internal partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Backing fields for the view flags; each setter below raises change notification only
        /// when the value actually changes.
        /// </summary>
        private bool _isTaskShowViewActive;
        private bool _isDocumentViewerEnabled;
        private bool _isPlanningViewActive;

        /// <summary>
        /// Also raises IsDocumentViewerEnabledOrTaskViewShowActive, because that property has no
        /// setter of its own and its bindings refresh only when a source setter announces it.
        /// </summary>
        public bool IsTaskShowViewActive
        {
            get => _isTaskShowViewActive;
            set
            {
                if (value == _isTaskShowViewActive) return;
                _isTaskShowViewActive = value;
                OnPropertyChanged("IsTaskShowViewActive");
                OnPropertyChanged("IsDocumentViewerEnabledOrTaskViewShowActive");
            }
        }

        /// <summary>
        /// Raises both derived properties, since each of them reads this flag.
        /// </summary>
        public bool IsDocumentViewerEnabled
        {
            get => _isDocumentViewerEnabled;
            set
            {
                if (value == _isDocumentViewerEnabled) return;
                _isDocumentViewerEnabled = value;
                OnPropertyChanged("IsDocumentViewerEnabled");
                OnPropertyChanged("IsDocumentViewerEnabledOrTaskViewShowActive");
                OnPropertyChanged("IsDocumentViewerEnabledOrSendEmailEditOrNew");
            }
        }

        /// <summary>
        /// Reads only IsDocumentViewerEnabled, so that setter is the one that notifies for it; if
        /// more values are added here, their setters must raise this name too.
        /// </summary>
        public bool IsDocumentViewerEnabledOrSendEmailEditOrNew => IsDocumentViewerEnabled;
        /// <summary>
        /// True when either view is active; for example, task view true and document viewer false
        /// gives true.
        /// </summary>
        public bool IsDocumentViewerEnabledOrTaskViewShowActive => IsTaskShowViewActive || IsDocumentViewerEnabled;
        public bool IsPlanningViewActive
        {
            get => _isPlanningViewActive;
            set
            {
                if (value == _isPlanningViewActive) return;
                _isPlanningViewActive = value;
                OnPropertyChanged("IsPlanningViewActive");
            }
        }

        /// <summary>
        /// Resets the view-state flags; a flag that is already false raises no notification,
        /// because of the equality guards in the setters.
        /// </summary>
        private void SetAllActiveButtonsOnInactive()
        {

            IsEditEmailFolderButtonActive = false;
            IsAddEmailFolderButtonActive = false;
            IsEmailMainContentActive = false;
            IsMainContentActive=false;
            IsAddTaskButtonActive = false;
            IsEditTaskButtonEnabled = false;
            IsAddNewTaskButtonActive = false;
            IsTaskShowViewActive = false;
            IsDocumentViewerEnabled = false;
            IsPlanningViewActive = false;
        }

        /// <summary>
        /// Handles a click on a tree folder. It shows the email content before the null check, so
        /// even an empty selection leaves the email list visible; a null argument only refreshes
        /// the tree items and leaves the filter untouched.
        /// </summary>
        private void SelectedTreeViewItemClickedCommandExecute(object obj)
        {
            try
            {
                ResetListWithEmailHstoryEtc();
                SetAllActiveCommandButtonsOnInactive();
                SetAllActiveButtonsOnInactive();
                IsEmailMainContentActive = true;
                if (obj == null)
                {
                    _treeViewEmailFolders.Items.Refresh();
                    return;
                }
                CurrentEmailFolderModel = obj as EmailFolderModel;
                // Keeps the open message model pointing at the folder just chosen.
                if (CurrentEmailMessageModel != null)
                {
                    CurrentEmailMessageModel.CurrentEmailFolderModel = this.CurrentEmailFolderModel;
                }
                // Trimming makes a whitespace-only password count as none. Only a user who did not
                // create the account is asked for it, so the creator always enters directly.
                var emailFolderPassword = this.CurrentEmailFolderModel?.Password?.Trim();
                if (!string.IsNullOrEmpty(emailFolderPassword) && UserIsCreatorOfTheEmailAccount() == false)
                {
                    PasswordDialogViewModel passwordDialogViewModel = new PasswordDialogViewModel(emailFolderPassword);
                    // The dialog result is a nullable bool, so both false and a dialog closed
                    // without an answer stop here. CurrentEmailFolderModel has already been
                    // replaced, but the filter still points at the previous folder.
                    if (_dialogService.ShowCustomDialog<PasswordDialog>(this, passwordDialogViewModel) != true)
                    {
                        ((IPanelLog)_log).Warning("Password was false.You can not enter the folder", true);
                        return;
                    }
                }
                // The filter's type and GUID must both be set before the list is rebuilt, because
                // InitializeListWithEmailMessageModels matches messages on exactly these two
                // values.
                CurrentEmailFolderModel.IsItemSelected = true;
                CurrentEmailFilter.EmailFolderType = EmailFolderType.Folder;
                this.CurrentEmailFilter.FolderGUID = this.CurrentEmailFolderModel.FolderGuid;
                InitializeListWithEmailMessageModels();
            }
            catch (Exception e)
            {
                ((IPanelLog)_log).Warning("Could not open the email reload it please. " + e.Message, true);
            }
            finally
            {
                // Runs on every path, including the early returns and the catch, so the cursor
                // override never stays behind.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }

        }

        /// <summary>
        /// Compares the account creator's ID with the logged-in user's ID. If only one side is null
        /// the result is false, while two nulls compare equal and give true.
        /// </summary>
        private bool UserIsCreatorOfTheEmailAccount()
        {
            return this.SelectedUserEmailAccount?.CreatedBy.ID == this.CurrentLoggedUser?.ID;
        }

        /// <summary>
        /// Opens the contacts page. Without a container the control is built with a null view
        /// model; a new control replaces the main content on each click.
        /// </summary>
        private void OnContactsButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            this.IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonContactsActive = true;
            NoSelectionForEmailsFolderModel();
            IEmailContactsVM emailContactsVM = null;
            if (this._container != null)
            {
                emailContactsVM = this._container.Resolve<IEmailContactsVM>();
            }
            EmailContactsUC emailContactsUc = new EmailContactsUC(emailContactsVM);
            this._emailUC.MainContentControl.Content = emailContactsUc;
        }

        /// <summary>
        /// Shows the inbox. It sets both the folder type and the rules filter type before the
        /// rebuild, then initializes the filter and reloads the incoming-mail rule filters from the
        /// logged-in user's settings, so the rules are refreshed on each visit.
        /// </summary>
        private void OnEmailsButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonEmailsActive = true;
            NoSelectionForEmailsFolderModel();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Emails;
            CurrentEmailFilter.EmailRulesFolderFilterType = EmailFolderType.Emails;
            InitializeListWithEmailMessageModels();
            InitializeEmailFilter();
            UserSettings userSettings = CurrentLoggedUser.GetUserSettings();
            _emailRulesFilters = userSettings.GetEmailFilterIncomingRulesSettings<EmailFilter>();
        }

        /// <summary>
        /// Clears the highlight on the tree's selected folder, so no tree folder looks chosen while
        /// a fixed folder or a settings page is shown. The direct cast expects every tree item to
        /// be an EmailFolderModel.
        /// </summary>
        private void NoSelectionForEmailsFolderModel()
        {
            if(this._treeViewEmailFolders!=null && _treeViewEmailFolders.SelectedItem!=null)
                ((EmailFolderModel)this._treeViewEmailFolders.SelectedItem).IsItemSelected = false;
        }

        /// <summary>
        /// Shows the archive. The folder type is set before the rebuild because the list filters on
        /// it; the later lines set the same type again together with the rules filter type.
        /// </summary>
        private void OnArchivButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonArchivActive = true;
            NoSelectionForEmailsFolderModel();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Archiv;
            InitializeListWithEmailMessageModels();
            ResetListWithEmailHstoryEtc();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Archiv;
            CurrentEmailFilter.EmailRulesFolderFilterType = EmailFolderType.Archiv;
        }

        /// <summary>
        /// Same sequence as the archive, for the spam folder.
        /// </summary>
        private void OnSpamButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonSpamActive = true;
            NoSelectionForEmailsFolderModel();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Spam;
            InitializeListWithEmailMessageModels();
            ResetListWithEmailHstoryEtc();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Spam;
            CurrentEmailFilter.EmailRulesFolderFilterType = EmailFolderType.Spam;
        }

        /// <summary>
        /// Same sequence as the archive, for deleted messages.
        /// </summary>
        private void OnDeletedButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonDeletedActive = true;
            NoSelectionForEmailsFolderModel();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Deleted;
            InitializeListWithEmailMessageModels();
            ResetListWithEmailHstoryEtc();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Deleted;
            CurrentEmailFilter.EmailRulesFolderFilterType = EmailFolderType.Deleted;
        }

        /// <summary>
        /// Same sequence as the archive, for drafts.
        /// </summary>
        private void OnDraftButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonDraftActive = true;
            NoSelectionForEmailsFolderModel();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Drafts;
            InitializeListWithEmailMessageModels();
            ResetListWithEmailHstoryEtc();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Drafts;
            CurrentEmailFilter.EmailRulesFolderFilterType = EmailFolderType.Drafts;
        }

        /// <summary>
        /// Same sequence as the archive, for sent messages.
        /// </summary>
        private void OnSentButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonSentActive = true;
            NoSelectionForEmailsFolderModel();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Sent;
            InitializeListWithEmailMessageModels();
            ResetListWithEmailHstoryEtc();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.Sent;
            CurrentEmailFilter.EmailRulesFolderFilterType = EmailFolderType.Sent;
        }

        /// <summary>
        /// Same sequence as the archive, for messages not sent.
        /// </summary>
        private void OnNotSentButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonNotSentActive = true;
            NoSelectionForEmailsFolderModel();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.NotSent;
            InitializeListWithEmailMessageModels();
            ResetListWithEmailHstoryEtc();
            CurrentEmailFilter.EmailFolderType = EmailFolderType.NotSent;
            CurrentEmailFilter.EmailRulesFolderFilterType = EmailFolderType.NotSent;
        }

        /// <summary>
        /// Settings pages set IsMainContentActive rather than IsEmailMainContentActive, so the main
        /// content area is shown in place of the email list. A new control and view model are
        /// created on each click.
        /// </summary>
        private void OnGeneralSettingsButtonCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonGeneralSettingsActive = true;
            NoSelectionForEmailsFolderModel();
            IEmailGeneralSettingsVM emailGeneralSettingsVM = null;
            if (this._container != null)
            {
                emailGeneralSettingsVM = this._container.Resolve<IEmailGeneralSettingsVM>();
            }
            EmailGeneralSettingsUC emailGeneralSettingsUc = new EmailGeneralSettingsUC(emailGeneralSettingsVM);
            this._emailUC.MainContentControl.Content = emailGeneralSettingsUc;
            ResetListWithEmailHstoryEtc();
        }

        /// <summary>
        /// Same pattern as the general settings page, for business cards.
        /// </summary>
        private void OnVisitscardsSettingsCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonVisitscardsSettingsActive = true;
            NoSelectionForEmailsFolderModel();
            IEmailVisitscardsSettingsVM emailVisitscardsSettingsVM = null;
            if (this._container != null)
            {
                emailVisitscardsSettingsVM = this._container.Resolve<IEmailVisitscardsSettingsVM>();
            }
            EmailVisitscardsSettingsUC emailVisitscardsSettingsUc = new EmailVisitscardsSettingsUC(emailVisitscardsSettingsVM);
            this._emailUC.MainContentControl.Content = emailVisitscardsSettingsUc;
            ResetListWithEmailHstoryEtc();
        }

        /// <summary>
        /// Same pattern, for account settings.
        /// </summary>
        private void OnAcountsSettingsCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonAccountsSettingsActive = true;
            NoSelectionForEmailsFolderModel();
            IEmailAccountSettingsVM emailAccountSettingsVM = null;
            if (this._container != null)
            {
                emailAccountSettingsVM = this._container.Resolve<IEmailAccountSettingsVM>();
            }
            EmailAccountSettingsUC emailAccountSettingsUc = new EmailAccountSettingsUC(emailAccountSettingsVM);
            this._emailUC.MainContentControl.Content = emailAccountSettingsUc;
        }

        /// <summary>
        /// Same pattern, for signatures.
        /// </summary>
        private void OnSignatureSettingsCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonSignatureSettingsActive = true;
            NoSelectionForEmailsFolderModel();
            IEmailSignatureSettingsVM emailSignatureSettingsVM=null;
            if (this._container != null)
            {
                emailSignatureSettingsVM=this._container.Resolve<IEmailSignatureSettingsVM>();
            }
            EmailSignatureSettingsUC emailSignatureSettingsUc = new EmailSignatureSettingsUC(emailSignatureSettingsVM);
            this._emailUC.MainContentControl.Content = emailSignatureSettingsUc;
        }

        /// <summary>
        /// Same pattern, for auto reply. This handler alone skips placing the control when _emailUC
        /// is null.
        /// </summary>
        private void OnAutoreplaySettingsCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true;
            SetAllActiveCommandButtonsOnInactive();
            IsButtonAutoreplaySettingsActive = true;
            NoSelectionForEmailsFolderModel();
            IEmailAutoreplaySettingsVM emailAutoreplaySettingsVM=null;
            if (this._container != null)
            {
                emailAutoreplaySettingsVM = this._container.Resolve<IEmailAutoreplaySettingsVM>();
            }
            EmailAutoreplaySettingsUC emailAutoreplaySettingsUc = new EmailAutoreplaySettingsUC(emailAutoreplaySettingsVM);
            if(this._emailUC!=null)
                this._emailUC.MainContentControl.Content = emailAutoreplaySettingsUc;
        }

        /// <summary>
        /// Same pattern, for mail rules.
        /// </summary>
        private void OnRulesSettingsCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true; 
            SetAllActiveCommandButtonsOnInactive();
            IsButtonRulesSettingsActive = true;
            NoSelectionForEmailsFolderModel();
            IEmailRulesSettingsVM emailRulesSettingsVM=null;
            if (this._container != null)
            {
                emailRulesSettingsVM = this._container.Resolve<IEmailRulesSettingsVM>();
            }
            EmailRulesSettingsUC emailRulesSettingsUc = new EmailRulesSettingsUC(emailRulesSettingsVM);
            this._emailUC.MainContentControl.Content = emailRulesSettingsUc;
        }

        /// <summary>
        /// Same pattern, for account permissions.
        /// </summary>
        private void OnPermissionSettingsCommandExecute(object obj)
        {
            SetAllActiveButtonsOnInactive();
            IsMainContentActive = true; 
            SetAllActiveCommandButtonsOnInactive();
            this.IsButtonPermissionsSettingsActive = true;
            this.NoSelectionForEmailsFolderModel();
            IEmailAccountPermissionsVM emailAccountPermissionsVM=null;
            if (this._container != null)
            {
                emailAccountPermissionsVM = this._container.Resolve<IEmailAccountPermissionsVM>();
            }
            EmailAccountPermissionsUC emailAccountPermissionsUc = new EmailAccountPermissionsUC(emailAccountPermissionsVM);
            this._emailUC.MainContentControl.Content = emailAccountPermissionsUc;
        }

        /// <summary>
        /// Clears all fifteen navigation button flags, leaving each handler to light its own button
        /// afterwards.
        /// </summary>
        private void SetAllActiveCommandButtonsOnInactive()
        {
            this.IsButtonSignatureSettingsActive = false;
            this.IsButtonGeneralSettingsActive = false;
            this.IsButtonAccountsSettingsActive = false;
            this.IsButtonPermissionsSettingsActive = false;
            this.IsButtonRulesSettingsActive = false;
            this.IsButtonAutoreplaySettingsActive = false;
            this.IsButtonContactsActive = false;
            this.IsButtonVisitscardsSettingsActive = false;
            this.IsButtonDraftActive = false;
            this.IsButtonSentActive = false;
            this.IsButtonArchivActive = false;
            this.IsButtonEmailsActive = false;
            this.IsButtonSpamActive = false;
            this.IsButtonDeletedActive = false;
            this.IsButtonNotSentActive = false;
        }

        /// <summary>
        /// Marks this view model as belonging to an information panel.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        /// <summary>
        /// Rebuilds the visible list from the selected account. AddMonths with a negative count
        /// reaches back in time, and the strict comparison against midnight today means that with
        /// -3 a message sent exactly at midnight three months back is left out. A null account
        /// leaves the cache null, so the list is only cleared.
        /// </summary>
        private void InitializeListWithEmailMessageModels()
        {
            this._emailMessagesCache = this.SelectedUserEmailAccount?.EmailMessages.Where(x => x.DateSent > DateTime.Today.AddMonths(EMAIL_FROM_LAST_MONTH_COUNT)).ToList();
            ListWithEmailMessageModels.Clear();
            // Works on a copy of the cache, so the loop does not enumerate the cache itself.
            List<CommonLayout.Database.Models.EmailMessage> emailMessages = this._emailMessagesCache?.ToList();
            List<EmailMessageModel> emailMessageModels = new List<EmailMessageModel>();
            if (emailMessages != null && emailMessages.Count > 0)
            {
                foreach (CommonLayout.Database.Models.EmailMessage emailMessage in emailMessages)
                {
                    // Messages flagged as really archived are skipped whatever the current folder
                    // type is.
                    if (emailMessage.IsReallyArchived) continue;
                    // A message must sit in the same folder type as the current filter. A filter
                    // of Folder means a user folder chosen in the tree.
                    if (emailMessage.EmailFolderType != CurrentEmailFilter.EmailFolderType) continue;
                    if (emailMessage.EmailFolderType == EmailFolderType.Folder)
                    {
                        // User folders all share the Folder type, so they are told apart only
                        // by GUID. It has to match the FolderGUID set on the filter.
                        if (emailMessage.FolderGUID != this.CurrentEmailFilter.FolderGUID) continue;
                    }
                    EmailMessageModel emailMessageModel = GetEmailMessageModelFromEmailMessage(emailMessage);
                    // Adds through the backing field, which is why a single change notification
                    // for the list property follows the loop.
                    _listWithEmailMessageModels.Add(emailMessageModel);
                }
            }
            OnPropertyChanged("ListWithEmailMessageModels");
            // The filter button is switched off after every rebuild.
            IsFilterButtonEnabled = false;
            SetAllActiveCommandButtonsOnInactive();
            // Re-lights the one button that matches the folder just loaded, after all of them were
            // cleared. Folder lights none because a tree folder is shown instead. Any unlisted
            // type falls back to the inbox button.
            switch (CurrentEmailFilter.EmailFolderType)
            {
                case EmailFolderType.Emails:
                    IsButtonEmailsActive = true;
                    break;
                case EmailFolderType.Deleted:
                    IsButtonDeletedActive = true;
                    break;
                case EmailFolderType.Sent:
                    IsButtonSentActive = true;
                    break;
                case EmailFolderType.Drafts:
                    IsButtonDraftActive = true;
                    break;
                case EmailFolderType.Archiv:
                    IsButtonArchivActive = true;
                    break;
                case EmailFolderType.NotSent:
                    IsButtonNotSentActive = true;
                    break;
                case EmailFolderType.Spam:
                    IsButtonSpamActive = true;
                    break;
                case EmailFolderType.Folder:
                {
                    break;
                }
                default:
                    IsButtonEmailsActive = true;
                    break;
            }
            // Puts the current count before the search text; with 12 messages loaded the text
            // becomes "(12) " followed by the result of GetNewFindTextBox.
            var newFindTextBox = GetNewFindTextBox(CurrentEmailFilter.FindTextBox);
            CurrentEmailFilter.FindTextBox =
                $"({ListWithEmailMessageModels?.Count}) " + newFindTextBox;
            // Runs after the list is filled, so the statistics are computed from the rows just
            // loaded.
            CalculateStatisticEmail();
        }

        /// <summary>
        /// Search delegates to InitializeListWithEmailMessageModelsSeekEmails.
        /// </summary>
        private void FindEmailsCommandExecute()
        {
            InitializeListWithEmailMessageModelsSeekEmails();
        }

        /// <summary>
        /// Flips the unread filter flag. The cursor override is cleared so that a wait cursor set
        /// elsewhere does not stay after the toggle.
        /// </summary>
        private void OnEmailIsUnreadenFilterButtonCommandExecute()
        {
            CurrentEmailFilter.IsEmailUnReadenButtonActive = CurrentEmailFilter.IsEmailUnReadenButtonActive
                ? false
                : true;
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Flips the read filter flag and clears the cursor override.
        /// </summary>
        private void OnEmailIsReadenFilterButtonCommandExecute()
        {
            CurrentEmailFilter.IsEmailReadenButtonActive = CurrentEmailFilter.IsEmailReadenButtonActive ? false : true;
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Flips the sent-only-to-me filter flag and clears the cursor override.
        /// </summary>
        private void OnEmailIsSendOnlyToMeFilterButtonCommandExecute()
        {
            CurrentEmailFilter.IsEmailSendOnlyToMeButtonActive = CurrentEmailFilter.IsEmailSendOnlyToMeButtonActive ? false : true;
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        private void EmailPriorityFilterbuttonCommandExecute(object obj)
        {
           
            // Each click cycles the priority All, High, Low and back to All. Any other
            // value resets to All.
            if(CurrentEmailFilter.EmailPriority==EmailPriorityGetSentType.All)
                CurrentEmailFilter.EmailPriority = EmailPriorityGetSentType.High;
            else if (CurrentEmailFilter.EmailPriority == EmailPriorityGetSentType.High)
                CurrentEmailFilter.EmailPriority = EmailPriorityGetSentType.Low;
            else if (CurrentEmailFilter.EmailPriority == EmailPriorityGetSentType.Low)
                CurrentEmailFilter.EmailPriority = EmailPriorityGetSentType.All;
            else
                CurrentEmailFilter.EmailPriority = EmailPriorityGetSentType.All;
            
            // Raises the priority change explicitly on the filter object, so listeners see the new
            // value even if the property setter alone does not notify.
            CurrentEmailFilter.PropertyChangedTrigger("EmailPriority");
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Flips the open-state filter flag and clears the cursor override.
        /// </summary>
        private void OpenStateFilterButtonCommandExecute(object obj)
        {
            CurrentEmailFilter.IsOpenStateFilterActive = CurrentEmailFilter.IsOpenStateFilterActive ? false : true;
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Flips the in-work state filter flag and clears the cursor override.
        /// </summary>
        private void IsInWorkStateFilterButtonCommandExecute(object obj)
        {
            CurrentEmailFilter.IsInWorkStateFilterActive = CurrentEmailFilter.IsInWorkStateFilterActive ? false : true;
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Flips the later-state filter flag and clears the cursor override.
        /// </summary>
        private void LaterStateFilterButtonCommandExecute(object obj)
        {
            CurrentEmailFilter.IsLatrerStateFilterActive = CurrentEmailFilter.IsLatrerStateFilterActive ? false : true;
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Flips the closed-state filter flag and clears the cursor override.
        /// </summary>
        private void CloseStateFilterButtonCommandExecute(object obj)
        {
            CurrentEmailFilter.IsCloseStateFilterActive = CurrentEmailFilter.IsCloseStateFilterActive ? false : true;
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
    }
}
