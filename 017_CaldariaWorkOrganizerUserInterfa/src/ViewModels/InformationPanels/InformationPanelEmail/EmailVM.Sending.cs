/*
 * Prepares reply-all, reply-one and forward drafts, then sends the composed message and records it
 * locally. Each prepare handler copies fields from CurrentEmailMessageModel into
 * ResponseEmailProxyMessageModel, points the HTML editor at the current body, fills
 * EmailAttachmentModels and toggles the panel's button flags. The send handler reads that proxy,
 * the editor's live HTML and SelectedFromEmailAccount, builds a MimeKit message and hands it to
 * _manageEmailClient. It then saves an EmailMessage record whose body file and attachment copies
 * go into per-message folders under the account directory. A failed send is still saved, as an
 * unread NotSent message, so it can later be reopened and sent again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using CodeHollow.FeedReader;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using GalaSoft.MvvmLight.Command;
using HtmlAgilityPack;
using MimeKit;
using Microsoft.Web.WebView2.Wpf;
using MvvmDialogs.FrameworkDialogs.OpenFile;
using MvvmDialogs.FrameworkDialogs.SaveFile;
using OpenPop.Pop3;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Dialogs;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Views;
using WindowsInput.Native;
using static System.Net.Mime.MediaTypeNames;
using File = System.IO.File;
using ListBox = System.Windows.Controls.ListBox;
using MessageBox = System.Windows.MessageBox;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    internal partial class EmailVM: BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Reply-all handler. A draft is reopened through the forward path instead, which keeps the
        /// draft's attachments and starts with empty recipients. Otherwise the sender plus every
        /// original To address become recipients, Cc is copied over, and the user's own SMTP
        /// address is cut out of the To string. The wait cursor is cleared both at the end and in
        /// finally, so an exception cannot leave it stuck.
        /// </summary>
        private void OnResponseEmailCommandExecute(object obj)
        {
            try
            {
                ResetContactEmailButtons();
                // Checked before the permission test, so a draft goes to the forward handler,
                // which runs its own permission check.
                if(CurrentEmailMessageModel.EmailFolderType == EmailFolderType.Drafts)
                {
                    OnResponseEmailForwardCommandExecute(null);
                    return;
                }
                if (UserCanEditMail== false)
                {
                    _log.Error("You have no permission to response email", true);
                    return;
                }
                // Marks the proxy as a reply, so the send step does not give it a fresh GUID-based
                // Message-Id.
                ResponseEmailProxyMessageModel.IsNewEmail = false;
                EmailAutocompleteList = GetEmailAutocompleteList();
                OnPropertyChanged("EmailAutocompleteList");
                // The reply starts with no attachments. The NotSent branch below adds the stored
                // ones back.
                EmailAttachmentModels.Clear();
                OnPropertyChanged("EmailAttachmentModels");
                Mouse.OverrideCursor = Cursors.Wait;
                IsButtonResponseAllEmailActive = true;
                IsButtonForwardEmailActive = false;
                IsButtonResponseOneEmailActive = false;
                SetAllActiveButtonsOnInactive();
                IsEmailMainContentActive = true;
                IsEditTaskButtonEnabled = true;
                IsAddTaskButtonActive = false;
                


                _emailUC.HtmlEmailEditor.DownloadPath = DownloadPath;
                AbsolutePathToEmailBodyHtmlEditor = CurrentEmailMessageModel.AbsolutePathToEmailBodyDocumentViewer;
                ResponseEmailProxyMessageModel.EmailPriority = EmailPriority.NotSet;
                ResponseEmailProxyMessageModel.Subject = CurrentEmailMessageModel.Subject;
                var emaillList = new List<EmailAddress>();
                // The original sender comes first in the reply's To list and is stored in lower
                // case.
                emaillList.Add(new EmailAddress(){ Email = CurrentEmailMessageModel.FromAddress.ToLower()});
                if (CurrentEmailMessageModel.ToList != null &&  CurrentEmailMessageModel.ToList.Count > 0)
                {
                    foreach (var email in CurrentEmailMessageModel.ToList)
                    {
                        // Skips addresses already collected, so an address that is both sender and
                        // recipient is listed once.
                        var userExist = emaillList.Any(x => x.Email == email.Email);
                        if (!userExist) 
                            emaillList.Add(new EmailAddress(){ Email = email.Email.ToLower()});
                    }
                }
                ResponseEmailProxyMessageModel.ToListString = string.Join(";", emaillList.Select(x => x.Email).ToArray());
                ResponseEmailProxyMessageModel.ToListString = ResponseEmailProxyMessageModel.ToListString.Replace(SelectedUserEmailAccount.EmailSmtp, "");
                ResponseEmailProxyMessageModel.PropertyChangedTrigger("ToListString");
                
                var emaillistCc = new List<EmailAddress>();
                if (CurrentEmailMessageModel.CcList != null && CurrentEmailMessageModel.CcList.Count > 0)
                {
                    foreach (var email in CurrentEmailMessageModel.CcList)
                    {
                        var userExist = emaillistCc.Any(x => x.Email == email.Email);
                        if (!userExist) emaillistCc.Add(new EmailAddress() { Email = email.Email });
                    }
                }
                ResponseEmailProxyMessageModel.CcListString = string.Join(";", emaillistCc.Select(x => x.Email).ToArray());
                ResponseEmailProxyMessageModel.PropertyChangedTrigger("CcListString");
                // Opens the Cc field only when the joined Cc string holds more than whitespace.
                if (ResponseEmailProxyMessageModel.CcListString != null && string.IsNullOrEmpty(ResponseEmailProxyMessageModel.CcListString.Trim()) == false)
                {
                    IsButtonEmailCCActive = true;
                }
                
                // Picks the first From entry whose Description ends with the selected account's
                // SMTP address. If none matches, the selection becomes null and a send to myself
                // will refuse to continue.
                SelectedFromEmailAccount = (EmailAccount)_userFromEmailAccountsList.FirstOrDefault(x=>x.Description.EndsWith(SelectedUserEmailAccount.EmailSmtp!))?.Value;
                OnPropertyChanged("SelectedFromEmailAccount");

                // Only a message that previously failed to send gets its stored attachments
                // re-attached. Each attachment's absolute path becomes a new EmailAttachmentModel,
                // and the attachment expander is opened so they are visible.
                if (CurrentEmailMessageModel.EmailFolderType == EmailFolderType.NotSent)
                {
                    EmailAttachmentModels.Clear();
                    if (AtachmentModelsOfCurrentDocument != null && AtachmentModelsOfCurrentDocument.Count() > 0)
                    {
                        foreach (var atachment in AtachmentModelsOfCurrentDocument)
                        {
                            EmailAttachmentModel emailAttachmentModel = new EmailAttachmentModel();
                            emailAttachmentModel.Path = atachment.AbsolutePath;
                            EmailAttachmentModels.Add(emailAttachmentModel); 
                        }
                        OnPropertyChanged("EmailAttachmentModels");
                        _emailUC.EmailAttachmentExpander.IsExpanded = true;
                    }
                }
                Mouse.OverrideCursor = null;

            }
            catch (Exception exception)
            {
                _log.Warning($"Problem upon sending email (check: System.Memory) {exception.Message}", true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }


        /// <summary>
        /// Gathers the non-empty addresses from the selected account's autocomplete entries. It
        /// returns an empty list when there is no account or no entries, so the bound list is never
        /// null.
        /// </summary>
        private List<string?> GetEmailAutocompleteList()
        {
            List<string?> autocompleteEmailList = new List<string?>();
            if(SelectedUserEmailAccount?.EmailAutoCompleteList != null && SelectedUserEmailAccount?.EmailAutoCompleteList.Count > 0)
            {
                foreach (var emailAutocomplete in SelectedUserEmailAccount.EmailAutoCompleteList)
                {
                    if (string.IsNullOrEmpty(emailAutocomplete.Email) == false)
                        autocompleteEmailList.Add(emailAutocomplete.Email);
                }
            }
            return autocompleteEmailList;
        }
        public string AbsolutePathToEmailBodyHtmlEditor
        {
            get { return _absolutePathToEmailBodyHtmlEditor; }
            // Raises a change notification only when the path actually differs, so the editor is
            // not reloaded on repeated assignments.
            set
            {
                if (value == _absolutePathToEmailBodyHtmlEditor)
                    return;
                _absolutePathToEmailBodyHtmlEditor = value;
                OnPropertyChanged(nameof(AbsolutePathToEmailBodyHtmlEditor));
            }
        }
        
        /// <summary>
        /// Reply-one handler. The To field holds only the original sender, exactly as stored (not
        /// lower-cased), and Cc is emptied. The subject is copied unchanged, and priority is reset
        /// to NotSet as in reply-all.
        /// </summary>
        private void OnResponseOneEmailCommandExecute(object obj)
        {
            if (UserCanEditMail == false)
            {
                _log.Error("You have no permission to response email", true);
                Mouse.OverrideCursor = null;
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            IsButtonResponseAllEmailActive = false;
            IsButtonForwardEmailActive = false;
            IsButtonResponseOneEmailActive = true;
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            IsEditTaskButtonEnabled = true;
            IsAddTaskButtonActive = false;

            _emailUC.HtmlEmailEditor.DownloadPath = DownloadPath;
            AbsolutePathToEmailBodyHtmlEditor = CurrentEmailMessageModel.AbsolutePathToEmailBodyDocumentViewer;
            ResponseEmailProxyMessageModel.EmailPriority = EmailPriority.NotSet;
            ResponseEmailProxyMessageModel.Subject = CurrentEmailMessageModel.Subject;
            var emaillList = new List<EmailAddress>();
            emaillList.Add(new EmailAddress(){ Email = CurrentEmailMessageModel.FromAddress});
            ResponseEmailProxyMessageModel.ToListString = string.Join(";", emaillList.Select(x => x.Email).ToArray());
            ResponseEmailProxyMessageModel.PropertyChangedTrigger("ToListString");
            ResponseEmailProxyMessageModel.CcListString = string.Empty;
            ResponseEmailProxyMessageModel.PropertyChangedTrigger("CcListString");
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Forward handler. It empties To and Cc, keeps the subject, and appends every attachment
        /// of the current document to EmailAttachmentModels. The list is not cleared here, so
        /// earlier entries stay. Priority is left as it was.
        /// </summary>
        private void OnResponseEmailForwardCommandExecute(object obj)
        {
            if (UserCanEditMail == false)
            {
                _log.Error("You have no permission to response email", true);
                Mouse.OverrideCursor = null;
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            IsButtonResponseAllEmailActive = false;
            IsButtonForwardEmailActive = true;
            IsButtonResponseOneEmailActive = false;
            SetAllActiveButtonsOnInactive();
            IsEmailMainContentActive = true;
            IsEditTaskButtonEnabled = true;
            IsAddTaskButtonActive = false;

            _emailUC.HtmlEmailEditor.DownloadPath = DownloadPath;
            AbsolutePathToEmailBodyHtmlEditor = CurrentEmailMessageModel.AbsolutePathToEmailBodyDocumentViewer;
            ResponseEmailProxyMessageModel.Subject = CurrentEmailMessageModel.Subject;
            
            ResponseEmailProxyMessageModel.ToListString = string.Empty;
            ResponseEmailProxyMessageModel.PropertyChangedTrigger("ToListString");
            ResponseEmailProxyMessageModel.CcListString = string.Empty;
            ResponseEmailProxyMessageModel.PropertyChangedTrigger("CcListString");
            if (AtachmentModelsOfCurrentDocument != null && AtachmentModelsOfCurrentDocument.Count() > 0)
            {
                foreach (var atachment in AtachmentModelsOfCurrentDocument)
                {
                    EmailAttachmentModel emailAttachmentModel = new EmailAttachmentModel();
                    emailAttachmentModel.Path = atachment.AbsolutePath;
                    EmailAttachmentModels.Add(emailAttachmentModel);
                }
                OnPropertyChanged("EmailAttachmentModels");
                _emailUC.EmailAttachmentExpander.IsExpanded = true;
            }
            Mouse.OverrideCursor = null;
        }
        #region ResponseEmail
        /// <summary>
        /// ---------------------------------------- send email  -------------------------------------------
        /// </summary>
        public ICommand SendEmailCommand
        {
            // Both command properties return the Value of a lazily created command, so each
            // command object is built on first access.
            get { return _sendEmailCommand.Value; }
        }
        public ICommand SendEmailToMyselfCommand
        {
            get { return _sendEmailToMyselfCommand.Value; }
        }

        private void OnSendEmailToMyselfCommandExecute(object obj)
        {
            if (SelectedFromEmailAccount == null)
            {
                _log.Warning($"Select the email account first. If you see no accounts close and open the application ", true);
                return;
            }
            ResponseEmailProxyMessageModel.ToListString = ResponseEmailProxyMessageModel.ToListString + " " + SelectedFromEmailAccount.EmailSmtp;
            ResponseEmailProxyMessageModel.PropertyChangedTrigger("ToListString");
        }
        /// <summary>
        /// Send handler with three stages: validate, build the MimeMessage, then send and persist.
        /// A build failure logs and returns without saving anything. A send failure still stores
        /// the message, in the NotSent folder. The navigation parameter is cleared on every path
        /// that reaches the end, and also on the permission-denied path.
        /// </summary>
        private void OnSendEmailCommandExecute(object obj)
        {
            ResetContactEmailButtons();
            if (UserCanEditMail == false)
            {
                _log.Error("You have no permission to response email", true);
                _navigationManager.NavigationParameter = null;
                Mouse.OverrideCursor = null;
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            // Captures the editor's current inner HTML as the outgoing body. The saved copy on
            // disk is read from the editor again later, in
            // CopyEmailBodyToFolderAndWriteRelativePathToDatabase.
            var m_AbsolutePathToEmailBodyHtmlEditor = _emailUC.HtmlEmailEditor.webBrowserEditor.htmlDocument.documentElement.innerHTML;
            string? messageBody = m_AbsolutePathToEmailBodyHtmlEditor;
            
            if (ValidateEmailMessage(ResponseEmailProxyMessageModel) == false)
            {
                _log.Error($"Check emails... the format is wrong", true);
                Mouse.OverrideCursor = null;
                return;
            }
            
            MimeKit.MimeMessage message = new MimeMessage();
            try
            {
                if (ResponseEmailProxyMessageModel.IsNewEmail)
                {
                    // Only new emails get this explicit Message-Id: a GUID followed by a fixed
                    // suffix. Replies keep whatever id the MimeMessage already has.
                    message.MessageId = Guid.NewGuid() + "www.caldaria.com";
                }

                
                message.Date = DateTime.Now;
                message.From.Add(new MailboxAddress("", SelectedFromEmailAccount.EmailSmtp ?? ""));
                var emailTo = ResponseEmailProxyMessageModel.ToListString?.Split(new char[] { ';', ' ' }).ToList().Distinct().ToList();
                if (emailTo != null && emailTo.Count() > 0)
                {
                    foreach (var email in emailTo)
                    {
                        if (string.IsNullOrEmpty(email) == false)
                            message.To.Add(new MailboxAddress("", email));
                        AddEmailsToEmailsAutocompleteList(email);
                    }
                }
                var emailToCc = ResponseEmailProxyMessageModel.CcListString?.Split(new char[] { ';', ' ' }).ToList().Distinct().ToList();
                if (emailToCc != null && emailToCc.Count() > 0)
                {
                    foreach (var email in emailToCc)
                    {
                        if (string.IsNullOrEmpty(email) == false)
                            message.Cc.Add(new MailboxAddress("", email));
                        AddEmailsToEmailsAutocompleteList(email);           
                    }
                }
                var emailToBcc = ResponseEmailProxyMessageModel.BccListString?.Split(new char[] { ';', ' ' }).ToList().Distinct().ToList();
                if (emailToBcc != null && emailToBcc.Count() > 0)
                {
                    foreach (var email in emailToBcc)
                    {
                        if (string.IsNullOrEmpty(email) == false)
                            message.Bcc.Add(new MailboxAddress("", email));
                        AddEmailsToEmailsAutocompleteList(email);
                    }
                }
                // Persists the autocomplete additions once, after every To, Cc and Bcc address has
                // been collected.
                SaveEmailsToEmailsAutocompleteList();
                message.Subject = ResponseEmailProxyMessageModel.Subject;
                // The same EmailPriority value is mapped three times because MimeKit keeps
                // Priority, X-Priority and Importance as separate headers.
                message.Priority = GetMessagePriority(ResponseEmailProxyMessageModel.EmailPriority);
                message.XPriority = GetXMessagePriority(ResponseEmailProxyMessageModel.EmailPriority);
                message.Importance = GetMessageImportance(ResponseEmailProxyMessageModel.EmailPriority);
                message.Body = GetMessageBody(messageBody);
            }
            catch (Exception exception)
            {
                _log.Error($"Email could not be sent {exception.Message} check emails pop and smtp", true);
                Mouse.OverrideCursor = null;
                return;
            }
            try
            {
                // Everything after this call runs only if sending does not throw. The message is
                // saved as Sent, or as Drafts when the draft button is active, and the view
                // returns to the email content.
                _manageEmailClient.SendMessage(message);
                SetAllActiveButtonsOnInactive();
                IsEmailMainContentActive = true;
                IsTaskShowViewActive = false;
                _log.Info($"Email was succesfull sent", true);
                AddResponseOrNewEmailToDatabase(message);
                // A successful reply to a NotSent message replaces it: the new record is added
                // above and the old NotSent record is deleted, so the list does not show the
                // message twice.
                if (ResponseEmailProxyMessageModel.IsNewEmail == false &&
                    CurrentEmailMessageModel.EmailFolderType == EmailFolderType.NotSent)
                {
                    _manageDatabase.DeleteEmailMessageAsync(CurrentEmailMessageModel.ID);
                }
                InitializeListWithEmailMessageModels();
                IsButtonEmailDraftActive = false;
            }
            catch (Exception exception2)
            {
                _log.Error($"Email coud not be sent. {exception2.Message}", true);
                // The unsent message is stored with wasNotSent set, which makes it an unread
                // NotSent entry. It can then be reopened through the reply-all path, which
                // restores its attachments.
                AddResponseOrNewEmailToDatabase(message, true);
                InitializeListWithEmailMessageModels();
                IsButtonEmailDraftActive = false;
                SetAllActiveButtonsOnInactive();
                IsEmailMainContentActive = true;
                IsTaskShowViewActive = false;
            }
            _navigationManager.NavigationParameter = null;
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// ---------------------------------------- new email  -------------------------------------------
        /// </summary>
        private void AddResponseOrNewEmailToDatabase(MimeMessage message, bool wasNotSent = false)
        {
            var emailMessage = GetEmailMessage(message);
            // Overrides the Drafts/Sent folder that GetEmailMessage chose, and marks the message
            // unread so the failure stands out.
            if (wasNotSent)
            {
                emailMessage.EmailFolderType = EmailFolderType.NotSent;
                emailMessage.EmailWasRead = false;
            }
            var taskAddEmailMessageDb = _manageDatabase.AddEmailMessageAsync(emailMessage);
            SaveEmailBodyInEmailFolderStructure(emailMessage.ID);
            CopyEmailBodyToFolderAndWriteRelativePathToDatabase(emailMessage, message);
            SaveEmailAttachmentInEmailFolderStructure(emailMessage.ID);
            CopyEmailAttachmentsToFolderAndWriteRelativePathToDatabase(emailMessage, message);
            
            _manageDatabase.UpdateEmailMessageAsync(emailMessage);
        }

        /// <summary>
        /// Copies each file in EmailAttachmentModels into
        /// &lt;account&gt;/&lt;EMAILS&gt;/&lt;message ID&gt;/&lt;ATTACHMENTS&gt; and adds an
        /// AttachmentEmail row for it. The row's Name is the original file name and its Path is the
        /// stored name relative to that folder. Any exception ends the loop silently, and rows
        /// already added stay on the record.
        /// </summary>
        private void CopyEmailAttachmentsToFolderAndWriteRelativePathToDatabase(EmailMessage emailMessage, MimeMessage message)
        {
            try
            {
                var emailAccountsFolderPath =
                    _applicationAgent.PathToEmailAccountsMainDirectoryName(EmailAccountsFolderName);
                var pathToEmailAccountEmails = GetPathToEmailAccountDirectory(emailAccountsFolderPath,
                    SelectedUserEmailAccount.ID);
                // With no account directory there is nowhere to copy to, so the record keeps no
                // attachment rows.
                if (pathToEmailAccountEmails == null)
                {
                    return;
                }
                var attachmentFolderPath = Path.Combine(pathToEmailAccountEmails, Constants.EMAILACCOUNTS_FOLDER_EMAILS, emailMessage.ID.ToString(),
                   Constants.EMAILACCOUNTS_FOLDER_ATTACHMENTS);
                string pathAndfilename = "";
                string extensionWithPoint = ".html";
                int i = 0;
                foreach (var attachmentModel in EmailAttachmentModels)
                {
                    extensionWithPoint = Path.GetExtension(attachmentModel.Path);
                    // A running counter is put before the extension so that same-named files do
                    // not collide. For example, two attachments named report.pdf are stored as
                    // report1.pdf and report2.pdf. File.Copy without an overwrite flag throws if a
                    // target already exists, which ends the loop through the catch.
                    i++;
                    string filenameWithoutExtension = Path.GetFileNameWithoutExtension(attachmentModel.Path);
                    pathAndfilename = Path.Combine(attachmentFolderPath, string.Format("{0}{1}{2}", filenameWithoutExtension, i, extensionWithPoint));
                    File.Copy(attachmentModel.Path, pathAndfilename);
                    AttachmentEmail attachmentEmail = new AttachmentEmail()
                    {
                        Name = Path.GetFileName(attachmentModel.Path),
                        FileType = GetDefaultFileTypeIfFileTypeIsAnother(pathAndfilename),
                        Path = string.Format("{0}{1}{2}", filenameWithoutExtension, i, extensionWithPoint),
                        Inline = false,
                        CurrentEmailMessage = emailMessage,
                        CurrentEmailMessageId = emailMessage.ID,
                        CreatedDate = DateTime.Now,
                        UpdatedDate = DateTime.Now
                    };
                    emailMessage.Attachments.Add(attachmentEmail);

                }
            }
            catch (Exception e)
            {
                
            }
        }


        /// <summary>
        /// Writes the editor's HTML as &lt;GUID&gt;.html in
        /// &lt;account&gt;/&lt;EMAILS&gt;/&lt;message ID&gt;/&lt;BODY&gt; and records only that
        /// file name in PathBodyName. On any exception PathBodyName stays unset and nothing is
        /// logged.
        /// </summary>
        private void CopyEmailBodyToFolderAndWriteRelativePathToDatabase(EmailMessage emailMessage, MimeMessage message)
        {
            try
            {
                var emailAccountsFolderPath =
                    _applicationAgent.PathToEmailAccountsMainDirectoryName(EmailAccountsFolderName);
                var pathToEmailAccountEmails = GetPathToEmailAccountDirectory(emailAccountsFolderPath,
                    SelectedUserEmailAccount.ID);
                if (pathToEmailAccountEmails == null)
                {
                    return;
                }

                var emailBodyFolderPath = Path.Combine(pathToEmailAccountEmails, Constants.EMAILACCOUNTS_FOLDER_EMAILS, emailMessage.ID.ToString(),
                   Constants.EMAILACCOUNTS_FOLDER_BODY);
                string emailBodyFilename = "";
                string emailBodyPathAndfilename = "";
                var extensionWithPoint = ".html";
                emailBodyFilename = Guid.NewGuid().ToString();
                emailBodyPathAndfilename =
                    Path.GetFullPath(Path.Combine(emailBodyFolderPath, emailBodyFilename+extensionWithPoint));
                var htmlString = _emailUC.HtmlEmailEditor.webBrowserEditor.htmlDocument.documentElement.innerHTML;
                // Rewrites local image references so that the saved body points at copies kept
                // beside it in the body folder.
                var htmlString2 = GetResponseMessageBody(htmlString, emailBodyFolderPath);
                File.WriteAllText(emailBodyPathAndfilename ?? "", htmlString2);
                emailMessage.PathBodyName = emailBodyFilename + extensionWithPoint;
            }
            catch (Exception e)
            {
                
            }
        }
        /// <summary>
        /// Parses the HTML and looks at every img whose src starts with "file:". For each, it turns
        /// the src into a path with GetPathToFile, and copies files that are fully qualified and
        /// exist into the body folder under a GUID name. The src is then rewritten to the bare
        /// "file:" plus that name. For example, if GetPathToFile yields C:\img\a.png, the image is
        /// copied as &lt;guid&gt;.png and src becomes "file:&lt;guid&gt;.png". Images that are
        /// missing or not fully qualified keep their original src.
        /// </summary>
        public string GetResponseMessageBody(string htmlString, string pathToEmailBodyFolder)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(htmlString);
            var nodeList = doc.DocumentNode.Descendants("img").Where(e =>
            {
                var src = e.GetAttributeValue("src", null) ?? "";
                return !String.IsNullOrEmpty(src) &&
                       (src.StartsWith("file:"));
            }).ToList();
            //now copy files to emailFolde
            foreach (var node in nodeList)
            {
                var pathFromHtml = node.GetAttributeValue("src", null);
                var pathFromHtml2 = GetPathToFile(pathFromHtml);
                var IsFilePath =  IsPathFullyQualified(pathFromHtml2);
                if (IsFilePath)
                {
                    if (File.Exists(pathFromHtml2))
                    {
                        var ext = Path.GetExtension(pathFromHtml2);
                        var guid = Guid.NewGuid();
                        var newFilename = $"{guid.ToString()}{ext}";
                        var newPath = Path.Combine(pathToEmailBodyFolder,newFilename);
                        File.Copy(pathFromHtml2, newPath);
                        node.SetAttributeValue("src","file:" + newFilename);
                    }
                }
            }
           
            string htmlBody = doc.DocumentNode.OuterHtml;
             return htmlBody;
        }

        /// <summary>
        /// Builds the stored record from the sent message plus the view model's state. Sender,
        /// subject, body text and recipients come from the proxy and the selected account, not from
        /// the MimeMessage headers. Recipients are split with the same separators used when
        /// sending.
        /// </summary>
        private EmailMessage GetEmailMessage(MimeMessage emailFromServer)
        {
            // HasAttachments reflects the files the user attached, while HasAnyAttachments
            // reflects the parts MimeKit lists as attachments of the built message. The two flags
            // can therefore differ.
            var emailMessageResult = new EmailMessage()
            {
                MessageID = emailFromServer.MessageId,
                DateSent = DateTime.Now,
                FromAddress = SelectedFromEmailAccount.EmailSmtp ?? "",
                FromDisplayName = "",
                Subject = ResponseEmailProxyMessageModel.Subject,
                Body = ResponseEmailProxyMessageModel.Body,
                IsBodyHtml = true,
                EmailWasRead = true,
                IsIncomingEmail = false,
                IsReallyArchived = false,
                EmailAccount = SelectedUserEmailAccount,
                EmailAccountId = SelectedUserEmailAccount.ID,
                EmailPriorityGetSentType = GetEmailPriorityGetSentType(ResponseEmailProxyMessageModel.EmailPriority),
                GUID = Guid.NewGuid(),
                BackgroundEmailBrush = EmailBackgrounColorType.White,
                HasAttachments = EmailAttachmentModels != null && EmailAttachmentModels.Count > 0,
                HasAnyAttachments = emailFromServer.Attachments.Any(),
                EmailFolderType = IsButtonEmailDraftActive
                    ? EmailFolderType.Drafts
                    : EmailFolderType.Sent,
                CreatedDate = DateTime.Now,
                References = new List<string>(),
                ToList = GetEmailAddressList(ResponseEmailProxyMessageModel.ToListString?.Split(new char[] { ';', ' ' }).ToList().Distinct().ToList()),
                CcList = GetEmailAddressList(ResponseEmailProxyMessageModel.CcListString?.Split(new char[] { ';', ' ' }).ToList().Distinct().ToList()),
                BccList = GetEmailAddressList(ResponseEmailProxyMessageModel.BccListString?.Split(new char[] { ';', ' ' }).ToList().Distinct().ToList()),
            };
            return emailMessageResult;
        }
        #endregion ResponseEmail
    }
}
