/*
 * Gives the e-mail panel its setup steps, the mapping from stored mails and folders to list and
 * tree models, and the handlers behind its buttons. Most handlers follow one pattern. They change
 * the stored mail through UpdateCurrentEmailMessage, mirror the change on CurrentEmailMessageModel
 * so the view matches, and reload or recount the lists where the change affects them. The path of
 * a mail's body file, built when a stored mail is mapped to its model, is later walked back up to
 * find the mail's own directory for attachments and export. Database calls block on their tasks
 * with Result or Wait, so each handler completes its reads and writes before returning.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;
using OpenPop.Mime;
using OpenPop.Mime.Header;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// The commands and helpers of the e-mail view model that its other pieces call.
    /// </summary>
    internal partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        #region Partial constructors
        /// <summary>
        /// Each command is wrapped in a Lazy, so it is built on first access from the view, and its
        /// can-execute function returns true, so the button is never disabled by the command
        /// itself.
        /// </summary>
        private void InitializeAcceptanceCriteriaPartialConstructor()
        {
            _addAcceptanceCriteriaCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddAcceptanceCriteriaCommandExecute, () => true));
            _addNewEmailTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddNewEmailTaskCommandExecute, () => true));
            _createNewEmailTaskCommand = new Lazy<ICommand>(() => new RelayParameterCommand(CreateNewEmailTaskCommandExecute, () => true));
            _saveAcceptanceCriteriaCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveAcceptanceCriteriaCommandExecute, () => true));
            _cancelAcceptanceCriteriaCommand = new Lazy<ICommand>(() => new RelayCommand(CancelCommandAceptanceCriteriaExecute, () => true));
            _deleteAcceptanceCriteriaCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteAcceptanceCriteriaCommandExecute, () => true));
            _selectedEmailTaskChangedCommand = new Lazy<ICommand>(() => new RelayParameterCommand(OnSelectedEmailTaskChangedChangedCommandExecute, () => true));
            ResetAllActiveAcceptanceCriteriasButtons();
            // The user's projects must be loaded before the next line picks the first of them;
            // with no projects, FirstOrDefault leaves the selection null.
            InitializeUserProjects(CurrentLoggedUser);
            SelectedUserBinderListItem = UserProjectsList.FirstOrDefault();
        }

        /// <summary>
        /// The attachment list of the mail being written starts empty.
        /// </summary>
        private void InitializeEmailAttachmentPartialConstructor()
        {
            // Both the attachments of the mail being written and those of the mail being shown are
            // emptied, so a new panel carries over no files.
            EmailAttachmentModels.Clear();
            AtachmentModelsOfCurrentDocument.Clear();
        }

        /// <summary>
        /// The contact search starts with every filter on, so persons and groups, public and
        /// private, are all found.
        /// </summary>
        private void InitializeEmailFindContactsPartialConstructor()
        {
            // Turning on both the group and the person filter, and both the public and the private
            // one, makes the search exclude no kind of contact.
            CurrentEmailContactFilter.IsEmailFilterOnlyGroupActive = true;
            CurrentEmailContactFilter.IsEmailFilterOnlyPersonnActive = true;
            CurrentEmailContactFilter.IsPublicFilterActive = true;
            CurrentEmailContactFilter.IsPrivateFilterActive = true;
            FindRaportTextBox = "";
        }

        /// <summary>
        /// The document viewer starts with no mail shown.
        /// </summary>
        private void InitializeDocumentViewerPartialConstructor()
        {
            // Clearing the body path and the current model together keeps the viewer and the
            // commands that act on CurrentEmailMessageModel from pointing at a mail no longer
            // listed.
            AbsolutePathToEmailBodyDocumentViewer = null;
            CurrentEmailMessageModel = null;
        }

        /// <summary>
        /// The month filter offers 1 to 36 months back (EMAIL_FROM_LAST_MONTH_COUNT), after an
        /// empty entry for no limit.
        /// </summary>
        private void InitializeLastMonths()
        {
            // Clearing first lets this run again without doubling the entries.
            LastMonths.Clear();
            LastMonths.Add(new EnumEnumerationMember() { Value = null, Description = "" });
            for (int month = 1; month <= -EMAIL_FROM_LAST_MONTH_COUNT; month++)
            {
                // Each entry carries the month count three times: as its ID, as the numeric value
                // the filter reads, and as the text shown. For month 3, all three hold 3.
                LastMonths.Add(new EnumEnumerationMember() { ID = month, Value = new NumberType() { Value = month, ValueName = month.ToString() }, Description = month.ToString() });
            }
        }

        /// <summary>
        /// The background colours offered by the colour filter, in the order GetColorIndex counts
        /// them.
        /// </summary>
        private void InitializeColors()
        {
            // Clearing first keeps the colour order fixed when the list is built again.
            BackgroundEmailBrushes.Clear();
            foreach (var brush in new[] { "WhiteSmoke", "White", "LightYellow", "AliceBlue", "OldLace", "Honeydew", "MistyRose", "Azure", "Lavender", "LavenderBlush", "#ffb3ba", "#ffdfba", "#ffffba", "#baffc9", "#bae1ff" })
            {
                // BrushConverter accepts both the named colours and the hex strings of this list,
                // and its result is cast to SolidColorBrush.
                BackgroundEmailBrushes.Add((SolidColorBrush)new BrushConverter().ConvertFrom(brush));
            }
        }

        public ObservableCollection<SolidColorBrush> BackgroundEmailBrushes { get; } = new ObservableCollection<SolidColorBrush>();

        /// <summary>
        /// Lists the tasks the current mail is linked to.
        /// </summary>
        private void InitializeAcceptanceCriteriaModels()
        {
            // A new collection is created rather than the old one cleared, so the PropertyChanged
            // calls below are needed for bindings to pick up the new instance.
            _emailTaskRelationModels = new ObservableCollection<EmailTaskRelationModel>();
            // The null-conditional operator covers the case of no current mail, which then leaves
            // the list empty.
            var taskRelations = CurrentEmailMessageModel?.TaskRelations;
            if (taskRelations != null)
            {
                foreach (var taskRelation in taskRelations)
                {
                    _emailTaskRelationModels.Add(GetTaskRelationOfEmailModel(taskRelation));
                }
            }

            OnPropertyChanged(nameof(EmailTaskRelationModels));
            OnPropertyChanged(nameof(EmailHasGotTaskRelations));
        }
        #endregion

        #region Folders and lists
        /// <summary>
        /// Shows the folder tree of the selected account, read anew from the database.
        /// </summary>
        private void InitialiseTreeViewEmailFolders()
        {
            // Before the tree view control is attached there is nothing to fill, so the call
            // returns without touching the database.
            if (_treeViewEmailFolders == null)
            {
                return;
            }

            // With no account selected, emailAccount stays null, GetEmailFolderModel returns null,
            // and the tree is given an empty list instead of a null source.
            EmailAccount emailAccount = SelectedUserEmailAccount == null ? null : _manageDatabase.GetEmailAccountAsync(SelectedUserEmailAccount.ID, true).Result;
            EmailFolderModel root = GetEmailFolderModel(emailAccount?.EmailFolder, null);
            _treeViewEmailFolders.ItemsSource = root == null ? new List<EmailFolderModel>() : new List<EmailFolderModel>() { root };
        }

        /// <summary>
        /// Builds the model of one folder and, through recursion, of its whole subtree, so the root
        /// call returns the full tree with each node linked to its parent.
        /// </summary>
        private EmailFolderModel GetEmailFolderModel(EmailFolder emailFolder, EmailFolderModel parent)
        {
            if (emailFolder == null)
            {
                return null;
            }

            var emailFolderModel = new EmailFolderModel()
            {
                ID = emailFolder.ID,
                Name = emailFolder.Name,
                Index = emailFolder.Index,
                Ordinal = emailFolder.Ordinal,
                Level = emailFolder.Level,
                FontColor = emailFolder.FontColor,
                NumberCommonKey = emailFolder.NumberCommonKey,
                FolderGuid = emailFolder.FolderGuid,
                LastSynchronisedDate = emailFolder.LastSynchronisedDate,
                CreatedBy = emailFolder.CreatedBy,
                Password = GetDecryptedPassword(emailFolder.Password),
                CurrentLoggedUserID = CurrentLoggedUser?.ID ?? 0,
                IsRoot = parent == null,
                Parent = parent
            };

            if (emailFolder.Children != null)
            {
                // Children are added in ascending Ordinal order, which sets their order in the
                // tree regardless of how the database returned them.
                foreach (var child in emailFolder.Children.OrderBy(x => x.Ordinal))
                {
                    emailFolderModel.Children.Add(GetEmailFolderModel(child, emailFolderModel));
                }
            }

            return emailFolderModel;
        }

        /// <summary>
        /// A new folder sits one level below its parent.
        /// </summary>
        private long GetLevel(EmailFolderModel parentEmailFolderModel)
        {
            // For example, a parent at level 2 gives 3 for its new child.
            return parentEmailFolderModel.Level + 1;
        }

        /// <summary>
        /// Clears the mail shown, its attachments and its task relations.
        /// </summary>
        private void ResetListWithEmailHstoryEtc()
        {
            // The current model and the body path are cleared together, so the viewer and the
            // commands lose the mail at the same time.
            CurrentEmailMessageModel = null;
            AbsolutePathToEmailBodyDocumentViewer = null;
            AtachmentModelsOfCurrentDocument.Clear();
            // The null-conditional operator allows this before InitializeAcceptanceCriteriaModels
            // has ever created the collection.
            _emailTaskRelationModels?.Clear();
            OnPropertyChanged(nameof(AtachmentModelsOfCurrentDocument));
            OnPropertyChanged(nameof(EmailTaskRelationModels));
            OnPropertyChanged(nameof(EmailHasGotTaskRelations));
        }

        /// <summary>
        /// Clears the contact search of the address fields.
        /// </summary>
        private void ResetContactEmailButtons()
        {
            // The text is emptied and the hits are cleared, and both properties are announced, so
            // the address fields show neither the old search nor its results.
            FindRaportTextBox = "";
            FoundRaportsFilter.Clear();
            OnPropertyChanged(nameof(FindRaportTextBox));
            OnPropertyChanged(nameof(FoundRaportsFilter));
        }

        /// <summary>
        /// Adds up the files of the selected account's folder. True while they take less than
        /// MaxEmailSpaceSize MB, so more mail may be fetched.
        /// </summary>
        private bool CalculateEmailSpaceSize()
        {
            // With no account, or no directory for it, the method returns true and applies no
            // limit, and UsedEmailSpaceSize keeps its old value.
            if (SelectedUserEmailAccount == null)
            {
                return true;
            }

            string pathToEmailAccountDirectory = GetPathToEmailAccountDirectory(_applicationAgent.PathToEmailAccountsMainDirectoryName(EmailAccountsFolderName), SelectedUserEmailAccount.ID);
            if (pathToEmailAccountDirectory == null)
            {
                return true;
            }

            // AllDirectories makes the sum include every file below the account directory, bodies
            // and attachments alike.
            long bytes = new DirectoryInfo(pathToEmailAccountDirectory).EnumerateFiles("*", SearchOption.AllDirectories).Sum(x => x.Length);
            // Integer division rounds down to whole MB. For example, 1,572,864 bytes gives 1 MB,
            // and anything under 1,048,576 bytes gives 0.
            UsedEmailSpaceSize = (int)(bytes / (1024 * 1024));
            return UsedEmailSpaceSize < MaxEmailSpaceSize;
        }

        /// <summary>
        /// The disk space the mails of the selected account take, in MB.
        /// </summary>
        public int UsedEmailSpaceSize
        {
            get { return _usedEmailSpaceSize; }
            set
            {
                _usedEmailSpaceSize = value;
                OnPropertyChanged(nameof(UsedEmailSpaceSize));
            }
        }
        private int _usedEmailSpaceSize;

        /// <summary>
        /// Counts the listed mails and the unread ones among them.
        /// </summary>
        private void CalculateStatisticEmail()
        {
            // A new model is assigned instead of changing the old one, and the property is
            // announced so bound labels show the new counts.
            StatisticEmailModel = new StatisticEmailModel()
            {
                AllEmailsCount = ListWithEmailMessageModels.Count,
                UnreadEmailsCount = ListWithEmailMessageModels.Count(x => !x.EmailWasRead)
            };
            OnPropertyChanged(nameof(StatisticEmailModel));
        }

        /// <summary>
        /// The search text without the hit count put in front of it, for example "(3) ber" gives
        /// "ber".
        /// </summary>
        private string GetNewFindTextBox(string findTextBox)
        {
            // A null text gives an empty string, so callers can use the result without a null
            // check.
            if (findTextBox != null)
            {
                string newToSearchString = findTextBox;
                if (findTextBox.StartsWith("("))
                {
                    // For "(3) ber", IndexOf finds ") " at 2 and findTextBoxLength is 7 - 2 = 5.
                    // Substring(4, 3) then gives "ber". If ") " is missing, IndexOf gives -1 and
                    // the result is the text after the leading "(".
                    int firstIndex = findTextBox.IndexOf(") ");
                    int findTextBoxLength = findTextBox.Length - firstIndex;
                    newToSearchString = findTextBox.Substring(firstIndex + 2, findTextBoxLength - 2);
                }

                return newToSearchString;
            }

            return "";
        }

        /// <summary>
        /// The list model of a stored mail, with its attachments and the path of its body file.
        /// </summary>
        private EmailMessageModel GetEmailMessageModelFromEmailMessage(EmailMessage emailMessage)
        {
            string pathToEmailDirectory = null;
            // A mail without an account has no directory, so its body path below stays null.
            string pathToEmailAccountDirectory = emailMessage.EmailAccountId == null ? null
                : GetPathToEmailAccountDirectory(_applicationAgent.PathToEmailAccountsMainDirectoryName(EmailAccountsFolderName), emailMessage.EmailAccountId.Value);
            if (pathToEmailAccountDirectory != null)
            {
                // Builds the mail's own directory as account directory, then the emails folder,
                // then the mail ID. OnSelectedEmailModelChangedCommandExecute and the export
                // command later go two levels up from the body file to get back here.
                pathToEmailDirectory = Path.Combine(pathToEmailAccountDirectory, Constants.EMAILACCOUNTS_FOLDER_EMAILS, emailMessage.ID.ToString());
            }

            return new EmailMessageModel()
            {
                ID = emailMessage.ID,
                MessageID = emailMessage.MessageID,
                CreatedDate = emailMessage.CreatedDate,
                DateSent = emailMessage.DateSent,
                FromAddress = emailMessage.FromAddress,
                FromDisplayName = emailMessage.FromDisplayName,
                Subject = emailMessage.Subject,
                Body = emailMessage.Body,
                PathBodyName = emailMessage.PathBodyName,
                IsBodyHtml = emailMessage.IsBodyHtml,
                EmailWasRead = emailMessage.EmailWasRead,
                IsIncomingEmail = emailMessage.IsIncomingEmail,
                HasAttachments = emailMessage.HasAttachments,
                HasAnyAttachments = emailMessage.HasAnyAttachments,
                EmailFolderType = emailMessage.EmailFolderType,
                EmailForegroundColorType = emailMessage.EmailForegroundColorType,
                BackgroundEmailBrush = GetBackgroundEmailBrush(emailMessage.BackgroundEmailBrush),
                NumberCommonKey = emailMessage.NumberCommonKey,
                FolderGUID = emailMessage.FolderGUID,
                References = emailMessage.References,
                TaskRelations = emailMessage.TaskRelations,
                ToList = emailMessage.ToList,
                CcList = emailMessage.CcList,
                BccList = emailMessage.BccList,
                EmailPriorityGetSentType = emailMessage.EmailPriorityGetSentType,
                EmailStateType = emailMessage.EmailStateType,
                EmailPriority = emailMessage.EmailPriority,
                IsReallArchived = emailMessage.IsReallyArchived,
                EmailAccount = emailMessage.EmailAccount,
                EmailWasSentOnlyToMe = GetEmailWasSentOnlyToMe(SelectedUserEmailAccount, emailMessage.ToList),
                Attachments = emailMessage.Attachments?.ToList() ?? new List<AttachmentEmail>(),
                AbsolutePathToEmailBodyDocumentViewer = pathToEmailDirectory == null || string.IsNullOrEmpty(emailMessage.PathBodyName) ? null
                    : Path.Combine(pathToEmailDirectory, Constants.EMAILACCOUNTS_FOLDER_BODY, emailMessage.PathBodyName)
            };
        }

        /// <summary>
        /// The brush of a stored background colour; the light tones are the ones the colour filter
        /// offers, the others are the named colours.
        /// </summary>
        private SolidColorBrush GetBackgroundEmailBrush(EmailBackgrounColorType emailBackgrounColorType)
        {
            // The five tones returned here are the same hex strings that InitializeColors offers,
            // so a stored colour matches one offered by the filter.
            switch (emailBackgrounColorType)
            {
                case EmailBackgrounColorType.Red:
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#ffb3ba");
                case EmailBackgrounColorType.Orange:
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#ffdfba");
                case EmailBackgrounColorType.Yellow:
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#ffffba");
                case EmailBackgrounColorType.Green:
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#baffc9");
                case EmailBackgrounColorType.SkyBlue:
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#bae1ff");
                default:
                    // Any other value is turned into its enum name and parsed as a colour name, so
                    // such members must carry a name BrushConverter recognises, or ConvertFrom
                    // throws.
                    return (SolidColorBrush)new BrushConverter().ConvertFrom(emailBackgrounColorType.ToString());
            }
        }

        /// <summary>
        /// True when the mail went to the account's own address and to no one else.
        /// </summary>
        private bool GetEmailWasSentOnlyToMe(EmailAccount emailAccount, List<EmailAddress> toList)
        {
            // Exactly one recipient is needed. The compare ignores case and surrounding spaces,
            // and a null address on either side makes the compare fail unless both are null.
            return emailAccount != null && toList != null && toList.Count == 1
                && string.Equals(toList[0].Email?.Trim(), emailAccount.EmailSmtp?.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Copies the address and display name of each parsed header address. A null input gives an
        /// empty list, so stored mails always get a list.
        /// </summary>
        private static List<EmailAddress> GetEmailAddresses(List<RfcMailAddress> rfcMailAddresses)
        {
            return rfcMailAddresses?.Select(x => new EmailAddress() { Email = x.Address, DisplayName = x.DisplayName }).ToList() ?? new List<EmailAddress>();
        }

        /// <summary>
        /// The importance a received mail was sent with.
        /// </summary>
        private EmailPriorityGetSentType GetEmailPriorityGetSentType(MailPriority mailPriority)
        {
            // Normal, and any value other than High and Low, maps to Normal.
            switch (mailPriority)
            {
                case MailPriority.High:
                    return EmailPriorityGetSentType.High;
                case MailPriority.Low:
                    return EmailPriorityGetSentType.Low;
                default:
                    return EmailPriorityGetSentType.Normal;
            }
        }

        /// <summary>
        /// A rule matches when its sender text is blank or found in the sender address, and its
        /// search text is blank or found in the subject or the body. The texts come in lowered.
        /// </summary>
        private bool ValidateEmailRuleFilter(string emailRuleFilterFindTextEmailFrom, string emailFromAddress,
            string emailRuleFilterFindText, string emailSubject, string emailBody)
        {
            // string.Contains compares ordinally and is case-sensitive, which is why the texts
            // must come in lowered. For example, a rule with a blank sender text and the search
            // text "invoice" matches a mail whose lowered subject is "your invoice".
            bool fromMatches = string.IsNullOrEmpty(emailRuleFilterFindTextEmailFrom)
                || (emailFromAddress != null && emailFromAddress.Contains(emailRuleFilterFindTextEmailFrom));
            bool textMatches = string.IsNullOrEmpty(emailRuleFilterFindText)
                || (emailSubject != null && emailSubject.Contains(emailRuleFilterFindText))
                || (emailBody != null && emailBody.Contains(emailRuleFilterFindText));
            // Both parts must match, so a rule with both texts blank matches every mail.
            return fromMatches && textMatches;
        }

        /// <summary>
        /// A rule that creates a task: the mail becomes a task of the rule's project, and the mail
        /// is linked to it. Without a project nothing is created.
        /// </summary>
        private void CreateNewEmailTask(long? projectID, Message emailFromServer, EmailMessage emailMessage)
        {
            if (projectID == null)
            {
                return;
            }

            // The user is read fresh from the database and set as creator, responsible, assignee
            // and last updater of the new task. This needs a logged-in user.
            User currentUser = _manageDatabase.GetUserAsync(CurrentLoggedUser.ID, false).Result;
            Taask newTask = new Taask()
            {
                ProjectId = projectID.Value,
                Parent = null,
                Name = emailMessage.Subject + string.Format("({0})", emailMessage.ID),
                Description = emailMessage.IsBodyHtml ? HtmlToPlainText(emailMessage.Body) : emailMessage.Body,
                TicketIsFromEmail = true,
                TicketFromEmail = emailMessage.FromAddress,
                IsActive = true,
                SupportTaskComesFromoSupportDesk = true,
                CreatedDate = DateTime.Now,
                LastUpdatedDate = DateTime.Now,
                StateType = TaskStateType.Open,
                CreatedBy = currentUser,
                Responsible = currentUser,
                Assignee = currentUser,
                LastUpdatedBy = currentUser,
                MainType = TaskMainType.Task,
                StructureType = TaskStructureType.MainTask,
                Tags = ""
            };

            // The new task's ID comes back from the insert and is used for the link below.
            long taskID = _manageDatabase.AddTaskAsync(newTask).Result;
            if (emailMessage.TaskRelations == null)
            {
                emailMessage.TaskRelations = new List<TaskRelationOfEmail>();
            }

            // The link is only added to the passed mail object; it reaches the database only if
            // that object is saved afterwards.
            emailMessage.TaskRelations.Add(new TaskRelationOfEmail() { TaskID = taskID, TaskName = newTask.Name });
        }
        #endregion

        #region Commands
        /// <summary>
        /// The control passed as the parameter gets the keyboard focus; any other object is
        /// ignored.
        /// </summary>
        private void ChangeFocusButtonExecute(object obj)
        {
            (obj as UIElement)?.Focus();
        }

        private void OpenStateCommandExecute(object obj)
        {
            SetEmailStateType(EmailStateType.Open);
        }

        private void InWorkStateCommandExecute(object obj)
        {
            SetEmailStateType(EmailStateType.InWork);
        }

        private void LaterStateCommandExecute(object obj)
        {
            SetEmailStateType(EmailStateType.Later);
        }

        private void CloseStateCommandExecute(object obj)
        {
            SetEmailStateType(EmailStateType.Closed);
        }

        /// <summary>
        /// Stores the working state of the current mail.
        /// </summary>
        private void SetEmailStateType(EmailStateType emailStateType)
        {
            // The stored mail is changed first and the shown model second, so the view shows the
            // state that was saved.
            UpdateCurrentEmailMessage(emailMessage => emailMessage.EmailStateType = emailStateType);
            if (CurrentEmailMessageModel != null)
            {
                CurrentEmailMessageModel.EmailStateType = emailStateType;
            }
        }

        /// <summary>
        /// Changes the stored current mail and saves it; without a current mail nothing happens.
        /// </summary>
        private void UpdateCurrentEmailMessage(Action<EmailMessage> change)
        {
            // With no current mail there is nothing to load, so callers may call this without
            // their own check.
            if (CurrentEmailMessageModel == null)
            {
                return;
            }

            // The mail is loaded anew and only the field set by change is written. Other stored
            // fields are not overwritten from the model, which may be out of date.
            EmailMessage emailMessage = _manageDatabase.GetEmailMessageAsync(CurrentEmailMessageModel.ID).Result;
            if (emailMessage != null)
            {
                change(emailMessage);
                _manageDatabase.UpdateEmailMessageAsync(emailMessage).Wait();
            }
        }

        private void CloseTaskCommandExecute(object obj)
        {
            // Hides the task view and brings back the mail content it was shown in place of.
            IsTaskShowViewActive = false;
            IsEmailMainContentActive = true;
        }

        /// <summary>
        /// Each click moves the current mail's priority on: NotSet, Low, Normal, High and back to
        /// NotSet.
        /// </summary>
        private void EmailPriorityChangedCommandExecute(object obj)
        {
            if (CurrentEmailMessageModel == null)
            {
                return;
            }

            // The next value is worked out once and used for both the database and the model, so
            // the two cannot differ.
            EmailPriority emailPriority = GetNextEmailPriority(CurrentEmailMessageModel.EmailPriority);
            UpdateCurrentEmailMessage(emailMessage => emailMessage.EmailPriority = emailPriority);
            CurrentEmailMessageModel.EmailPriority = emailPriority;
        }

        /// <summary>
        /// The same cycle for the mail being written.
        /// </summary>
        private void EmailSetPriorityChangedCommandExecute(object obj)
        {
            // Only the model of the mail being written changes; nothing is saved here.
            ResponseEmailProxyMessageModel.EmailPriority = GetNextEmailPriority(ResponseEmailProxyMessageModel.EmailPriority);
        }

        private static EmailPriority GetNextEmailPriority(EmailPriority emailPriority)
        {
            // High, and any value not listed, wraps round to NotSet.
            switch (emailPriority)
            {
                case EmailPriority.NotSet:
                    return EmailPriority.Low;
                case EmailPriority.Low:
                    return EmailPriority.Normal;
                case EmailPriority.Normal:
                    return EmailPriority.High;
                default:
                    return EmailPriority.NotSet;
            }
        }

        private void FilterCommandExecute()
        {
            // Each call flips the filter on or off.
            IsFilterButtonEnabled = !IsFilterButtonEnabled;
            // Clearing the cursor override gives the mouse its normal cursor again.
            Mouse.OverrideCursor = null;
        }

        private void OnEmailHasAttachmentsFilterCommandExecute()
        {
            // Off, then only mails with attachments, then off again.
            CurrentEmailFilter.HasAttachments = CurrentEmailFilter.HasAttachments == null ? true : (bool?)null;
            Mouse.OverrideCursor = null;
        }

        private void SwitchTasksSortCommandExecute(object obj)
        {
            // The sort direction is flipped, and the list is announced as changed so bound views
            // read it again under the new direction.
            IsAscendingEnabled = !IsAscendingEnabled;
            OnPropertyChanged(nameof(ListWithEmailMessageModels));
        }

        public bool IsAscendingEnabled
        {
            get { return _isAscendingEnabled; }
            set
            {
                _isAscendingEnabled = value;
                OnPropertyChanged(nameof(IsAscendingEnabled));
            }
        }
        private bool _isAscendingEnabled;

        private void SwitchEmailReadUnreadtCommandExecute(object obj)
        {
            if (CurrentEmailMessageModel == null)
            {
                return;
            }

            // Toggles between read and unread. The new value is stored, mirrored on the model, and
            // the unread count is worked out again.
            bool emailWasRead = !CurrentEmailMessageModel.EmailWasRead;
            UpdateCurrentEmailMessage(emailMessage => emailMessage.EmailWasRead = emailWasRead);
            CurrentEmailMessageModel.EmailWasRead = emailWasRead;
            CalculateStatisticEmail();
        }

        private void OnEmailCCbuttonCommandExecute(object obj)
        {
            IsButtonEmailCCActive = !IsButtonEmailCCActive;
            // The button state is put into the user's settings and the user is saved, so the CC
            // field keeps its visibility the next time the user opens the panel.
            var settings = CurrentLoggedUser.GetUserSettings();
            settings.IsButtonEmailCCActive = IsButtonEmailCCActive;
            CurrentLoggedUser.SetUserSettings(settings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
        }

        private void OnEmailBCCbuttonCommandExecute(object obj)
        {
            // Same as the CC button, for the BCC field.
            IsButtonEmailBCCActive = !IsButtonEmailBCCActive;
            var settings = CurrentLoggedUser.GetUserSettings();
            settings.IsButtonEmailBCCActive = IsButtonEmailBCCActive;
            CurrentLoggedUser.SetUserSettings(settings);
            _manageDatabase.UpdateUser(CurrentLoggedUser);
        }

        /// <summary>
        /// Fetches the new mail of the selected account from its server.
        /// </summary>
        private void RefreshEmailsCommandExecute(object obj)
        {
            // The new-mail alarm is turned off before the fetch starts.
            IsRefreshEmailAlarmOn = false;
            SynchroniseEmailsFromServerAndWriteIntoDatabase();
        }

        /// <summary>
        /// Shows the chosen mail: its body, its attachments and its tasks; an unread mail is
        /// marked as read.
        /// </summary>
        private void OnSelectedEmailModelChangedCommandExecute(object obj)
        {
            // Any parameter that is not a mail model is ignored, which leaves the current mail as
            // it was.
            if (!(obj is EmailMessageModel emailMessageModel))
            {
                return;
            }

            CurrentEmailMessageModel = emailMessageModel;
            AbsolutePathToEmailBodyDocumentViewer = emailMessageModel.AbsolutePathToEmailBodyDocumentViewer;

            AtachmentModelsOfCurrentDocument.Clear();
            // Going two directories up from the body file reaches the mail's own directory, as
            // built in GetEmailMessageModelFromEmailMessage; the attachments folder lies under it.
            string pathToAttachments = AbsolutePathToEmailBodyDocumentViewer == null ? null
                : Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(AbsolutePathToEmailBodyDocumentViewer)), Constants.EMAILACCOUNTS_FOLDER_ATTACHMENTS);
            foreach (var attachment in emailMessageModel.Attachments ?? new List<AttachmentEmail>())
            {
                // Without a body path, the attachment's stored path is used as it stands rather
                // than resolved against the mail's directory.
                string path = pathToAttachments == null ? attachment.Path : Path.Combine(pathToAttachments, attachment.Path);
                AtachmentModelsOfCurrentDocument.Add(new AttachmentEmailModel()
                {
                    Name = attachment.Name,
                    Inline = attachment.Inline,
                    FileType = attachment.FileType,
                    Path = path,
                    AbsolutePath = path
                });
            }
            OnPropertyChanged(nameof(AtachmentModelsOfCurrentDocument));

            // Only an unread mail is written back, so opening a mail that was already read costs
            // no database update.
            if (!emailMessageModel.EmailWasRead)
            {
                UpdateCurrentEmailMessage(emailMessage => emailMessage.EmailWasRead = true);
                emailMessageModel.EmailWasRead = true;
                CalculateStatisticEmail();
            }

            // Must follow the assignment of CurrentEmailMessageModel, because the task relations
            // are read from it.
            InitializeAcceptanceCriteriaModels();
            if (AbsolutePathToEmailBodyDocumentViewer != null)
            {
                // The WebView's CoreWebView2 stays null until the control is initialised, and then
                // the navigation is skipped. AbsoluteUri turns the local path into a file URI.
                _emailUC?.EmailBodyWebView.CoreWebView2?.Navigate(new Uri(AbsolutePathToEmailBodyDocumentViewer).AbsoluteUri);
            }
        }

        /// <summary>
        /// A mail chosen in the history is shown like one chosen in the list.
        /// </summary>
        private void OnSelectedLastTaskUpdatedChangedCommandExecute(object obj)
        {
            // The history passes a mail model just as the list does, so the same handler serves
            // both.
            OnSelectedEmailModelChangedCommandExecute(obj);
        }

        /// <summary>
        /// Opens the body of the current mail in the default web browser.
        /// </summary>
        private void OnEmailClientInWebBrowserCommandExecute(object obj)
        {
            // Without a body file nothing is opened.
            if (!string.IsNullOrEmpty(AbsolutePathToEmailBodyDocumentViewer))
            {
                _manageProcess.ProcessStart(AbsolutePathToEmailBodyDocumentViewer);
            }
        }

        /// <summary>
        /// Opens the current mail in a window of its own.
        /// </summary>
        private void OnOpenEmailCommandCommandExecute(object obj)
        {
            // The window receives the container to resolve what it needs; no mail is passed to it
            // here.
            new EmailWindow(_container).Show();
        }

        /// <summary>
        /// Prints the body of the current mail with the browser's print dialog.
        /// </summary>
        private void OnPrintEmailCommandExecute(object obj)
        {
            _emailUC?.EmailBodyWebView.CoreWebView2?.ShowPrintUI();
        }

        /// <summary>
        /// Copies the chosen attachment into the download folder.
        /// </summary>
        private void OnCopyCommandExecute(object obj)
        {
            // Other parameter types are ignored.
            if (obj is AttachmentEmailModel attachmentEmailModel)
            {
                CopyAttachmentToDownloadPath(attachmentEmailModel);
            }
        }

        private void OnCopyAllAttachmentsCommandExecute(object obj)
        {
            // A failed copy is caught and logged inside CopyAttachmentToDownloadPath, so the loop
            // carries on with the next attachment.
            foreach (var attachmentEmailModel in AtachmentModelsOfCurrentDocument)
            {
                CopyAttachmentToDownloadPath(attachmentEmailModel);
            }
        }

        /// <summary>
        /// Copies the chosen attachment into the download folder and opens it.
        /// </summary>
        private void OnDownloadDocumentCommandExecute(object obj)
        {
            if (obj is AttachmentEmailModel attachmentEmailModel)
            {
                string path = CopyAttachmentToDownloadPath(attachmentEmailModel);
                // A null path means the copy failed and was logged, so nothing is opened.
                if (path != null)
                {
                    _manageProcess.ProcessStart(path);
                }
            }
        }

        /// <summary>
        /// The copy keeps the attachment's name; a file of that name is replaced. Returns the
        /// path of the copy, or null when the file could not be copied.
        /// </summary>
        private string CopyAttachmentToDownloadPath(AttachmentEmailModel attachmentEmailModel)
        {
            try
            {
                // GetFileName drops any folders from the name. When the name is null, the file
                // name of the source path is used instead.
                string path = Path.Combine(DownloadPath, Path.GetFileName(attachmentEmailModel.Name ?? attachmentEmailModel.Path));
                // The third argument lets an earlier copy of the same name be overwritten instead
                // of failing.
                File.Copy(attachmentEmailModel.Path, path, true);
                return path;
            }
            catch (Exception exception)
            {
                // Any copy error is logged and turned into a null result rather than passed on to
                // the caller.
                _log.Error("The attachment could not be copied. " + exception.Message, true);
                return null;
            }
        }

        /// <summary>
        /// Opens the calendar with a new meeting that takes the current mail's subject, text and
        /// attachments.
        /// </summary>
        private void OnCreateCalendarMeetingFromEmailCommandExecute(object obj)
        {
            if (CurrentEmailMessageModel == null)
            {
                return;
            }

            // The calendar is opened through the navigation panel with a parameter of type
            // CreateTaskFromEmail that carries the current mail's data.
            _navigationPanelVM.CalendarCommandExecute(new MyCalendarMeetingParameter()
            {
                NaviagtionParameterType = NaviagtionParameterType.CreateTaskFromEmail,
                Subject = CurrentEmailMessageModel.Subject,
                Description = CurrentEmailMessageModel.IsBodyHtml ? HtmlToPlainText(CurrentEmailMessageModel.Body) : CurrentEmailMessageModel.Body,
                EmailID = CurrentEmailMessageModel.ID,
                AttachmentPaths = AtachmentModelsOfCurrentDocument.Select(x => x.Path + " " + x.Name).ToList()
            });
        }

        private void OnMoveEmailToMainFolderCommandExecute(object obj)
        {
            MoveCurrentEmailToFolder(EmailFolderType.Emails);
        }

        private void OnMoveEmailToMailsFolderCommandCommandExecute(object obj)
        {
            MoveCurrentEmailToFolder(EmailFolderType.Emails);
        }

        private void OnMoveEmailToArchivCommandExecute(object obj)
        {
            MoveCurrentEmailToFolder(EmailFolderType.Archiv);
        }

        private void OnMoveEmailToSpamCommandExecute(object obj)
        {
            MoveCurrentEmailToFolder(EmailFolderType.Spam);
        }

        /// <summary>
        /// Moves the current mail into a fixed folder and shows the list without it.
        /// </summary>
        private void MoveCurrentEmailToFolder(EmailFolderType emailFolderType)
        {
            // Without edit rights a warning is logged and the stored mail stays where it was.
            if (!UserCanEditMail)
            {
                _log.Warning("You have no permission to move the email", true);
                return;
            }

            UpdateCurrentEmailMessage(emailMessage => emailMessage.EmailFolderType = emailFolderType);
            // The shown mail is cleared and the list reloaded, so the moved mail leaves the view
            // of its old folder.
            ResetListWithEmailHstoryEtc();
            InitializeListWithEmailMessageModels();
        }

        /// <summary>
        /// A mail in the deleted folder is deleted for good; any other goes to the deleted folder.
        /// </summary>
        private void OnDeleteEmailCommandExecute(object obj)
        {
            if (CurrentEmailMessageModel == null)
            {
                return;
            }

            // Wraps the single mail in a list so it goes through the same rules as a multiple
            // delete.
            DeleteEmails(new List<EmailMessageModel>() { CurrentEmailMessageModel });
        }

        private void OnDeleteAllSelectedEmailsCommandExecute(object obj)
        {
            // ToList takes a fixed snapshot of the selected mails before any of them is deleted.
            DeleteEmails(ListWithEmailMessageModels.Where(x => x.IsItemSelected).ToList());
        }

        private void DeleteEmails(List<EmailMessageModel> emailMessageModels)
        {
            // The check comes before the loop, so without rights no mail in the list is touched.
            if (!UserCanEditMail)
            {
                _log.Warning("You have no permission to delete the email", true);
                return;
            }

            foreach (var emailMessageModel in emailMessageModels)
            {
                // A mail already in the deleted folder is removed from the database; any other
                // mail is only moved there, so it takes two deletes to remove it.
                if (emailMessageModel.EmailFolderType == EmailFolderType.Deleted)
                {
                    _manageDatabase.DeleteEmailMessageAsync(emailMessageModel.ID).Wait();
                }
                else
                {
                    EmailMessage emailMessage = _manageDatabase.GetEmailMessageAsync(emailMessageModel.ID).Result;
                    emailMessage.EmailFolderType = EmailFolderType.Deleted;
                    _manageDatabase.UpdateEmailMessageAsync(emailMessage).Wait();
                }
            }

            // After the loop, the shown mail is cleared and the list is rebuilt once, with the
            // deleted mails gone.
            ResetListWithEmailHstoryEtc();
            InitializeListWithEmailMessageModels();
        }

        /// <summary>
        /// Copies the files of the selected mails into the archive folder and takes them out of
        /// every folder list.
        /// </summary>
        private void OnExportAllSelectedEmailsCommandExecute(object obj)
        {
            foreach (var emailMessageModel in ListWithEmailMessageModels.Where(x => x.IsItemSelected).ToList())
            {
                // Two levels up from the body file is the mail's directory; a mail without a body
                // path has no files to copy and is skipped.
                string pathToEmailDirectory = emailMessageModel.AbsolutePathToEmailBodyDocumentViewer == null ? null
                    : Path.GetDirectoryName(Path.GetDirectoryName(emailMessageModel.AbsolutePathToEmailBodyDocumentViewer));
                if (pathToEmailDirectory == null)
                {
                    continue;
                }

                // Each mail gets its own archive directory named by its ID, which is what the
                // import command reads back.
                string archivedEmailDirectory = Path.Combine(ArchivPath, emailMessageModel.ID.ToString());
                Directory.CreateDirectory(archivedEmailDirectory);
                CommonHelper.Copy(pathToEmailDirectory, archivedEmailDirectory);
                EmailMessage emailMessage = _manageDatabase.GetEmailMessageAsync(emailMessageModel.ID).Result;
                // The files are copied, and IsReallyArchived is set only after the copy, so a
                // failed copy leaves the flag unset.
                emailMessage.IsReallyArchived = true;
                _manageDatabase.UpdateEmailMessageAsync(emailMessage).Wait();
            }

            ResetListWithEmailHstoryEtc();
            InitializeListWithEmailMessageModels();
        }

        /// <summary>
        /// Brings the mails exported into the archive folder back into their folder lists.
        /// </summary>
        private void OnImportAllSelectedEmailsCommandExecute(object obj)
        {
            // Without an archive folder the loop runs over no directories, and only the list is
            // reloaded.
            foreach (var directory in Directory.Exists(ArchivPath) ? Directory.GetDirectories(ArchivPath) : new string[0])
            {
                // Directory names that are not numbers are not mail IDs and are skipped.
                if (!long.TryParse(Path.GetFileName(directory), out long emailMessageId))
                {
                    continue;
                }

                EmailMessage emailMessage = _manageDatabase.GetEmailMessageAsync(emailMessageId).Result;
                // Only mails that still exist and are still flagged as archived are changed. The
                // archive files are left in place.
                if (emailMessage != null && emailMessage.IsReallyArchived)
                {
                    emailMessage.IsReallyArchived = false;
                    _manageDatabase.UpdateEmailMessageAsync(emailMessage).Wait();
                }
            }

            // The list is reloaded so the restored mails show again; unlike export, the shown mail
            // is not cleared first.
            InitializeListWithEmailMessageModels();
        }

        #endregion
    }
}
