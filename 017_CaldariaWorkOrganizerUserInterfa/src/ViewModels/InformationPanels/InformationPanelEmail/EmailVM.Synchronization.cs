/*
 * Syncs the selected email account with its POP server and stores each fetched message in the
 * database and as files on disk. Picking an account sets up the email client with the account's
 * servers and decrypted passwords, then starts _backgroundWorker. BackgroundWorker_DoWork fetches
 * the messages and reports progress through its sender BackgroundWorker. For each message it
 * builds an EmailMessage and applies the user's rule filters, creates Body and Attachments folders
 * under the account directory, writes the files there and updates the row. The newest sent date
 * and a stop marker are then saved on the account and fed back into the client for the next fetch.
 * Every step reads SelectedUserEmailAccount as shared state, and GetEmailMessage creates one
 * message at a time under lockObject.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using OpenPop.Mime;
using OpenPop.Mime.Header;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Email.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    /// <summary>
    /// Email ViewModel
    /// </summary>
    internal partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        #region Private methods
        /// <summary>
        /// Select last active user email account
        /// </summary>
        private void SelectLastActiveUserEmailAccount()
        {
            // The wait cursor is set inside the try so the finally always clears it, even when
            // reading settings or the account list throws.
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // The saved account ID is copied into the application agent, which later code
                // reads back when it rebuilds the account selection.
                var settings = this.CurrentLoggedUser.GetUserSettings();
                _applicationAgent.SelectLastActiveUserEmailAccountID = settings.SelectLastActiveUserEmailAccountID;
                // A zero ID (the long default) means no account was saved. With a saved ID that
                // matches nothing in the list, FirstOrDefault gives null and the selection becomes
                // null rather than falling back to the first account.
                if (_applicationAgent.SelectLastActiveUserEmailAccountID != default)
                {
                    this.SelectedUserEmailAccount = (EmailAccount) this._userEmailAccountsList.FirstOrDefault(x => x.ID == _applicationAgent.SelectLastActiveUserEmailAccountID)?.Value;
                }
                else
                {
                    // With no saved ID the first account in the list is chosen. An empty list
                    // leaves the selection null through the null-conditional.
                    this.SelectedUserEmailAccount = (EmailAccount) this._userEmailAccountsList.FirstOrDefault()?.Value;
                }

            }
            catch (Exception)
            {
                // Any failure is logged and swallowed, so the previous selection stays in place.
                this._log.Error("EmailVM.SelectLastActiveUserEmailAccount.16122023125698774", true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// This method create an email folder view for special email account.
        /// </summary>
        /// <param name="emailAccount"></param>
        private void InitialiseViewEmailsList(EmailAccount emailAccount)
        {
            // A null account or a tree that is not yet built skips the server entirely. The view
            // is only rebuilt from what the database already holds, and the method returns before
            // the client is configured.
            if (emailAccount == null || _treeViewEmailFolders == null)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Loading the list is guarded on its own, so a failure still lets the folder tree
                // and the size values below be rebuilt.
                try
                {
                    InitializeListWithEmailMessageModels();
                }
                catch (Exception ex)
                {
                    this._log.Error("EmailVM.InitialiseViewEmailsList 101220231252  " + ex.Message, true);
                }
                InitialiseTreeViewEmailFolders();
                // Clearing every active button and showing the main email content puts the panel
                // into its email view, whichever view was open before.
                this.SetAllActiveButtonsOnInactive();

                this.IsEmailMainContentActive = true;
                this.IsTaskShowViewActive = false;

                this.CalculateCurrentDiscSizeOfEmails();
                this.CalculateEmailSpaceSize();
                this.CalculateCalendarValues();

                Mouse.OverrideCursor = null;
                return;
            }

            // From here the account is real: its ID is remembered as the last active one, and the
            // rule filters are loaded before syncing, because GetEmailMessage applies
            // _emailRulesFilters to every new message.
            Mouse.OverrideCursor = Cursors.Wait;
            _applicationAgent.SelectLastActiveUserEmailAccountID = emailAccount.ID;
            InitializeEmailFilter();

            // The client gets both the POP and SMTP settings of the account. Passwords are
            // decrypted from their stored form with a fixed int array. LastSynchronisedDate and
            // StopSynchronisation tell the client where the previous sync ended.
            // AdjustEmailClientConfiguration builds the same configuration after a sync.
            this._manageEmailClient.SetEmailClientConfiguration(new CommonLayout.Models.EmailClientConfiguration()
            {
                PopServerName = emailAccount.PopServer,
                PopServerPort = emailAccount.PopServerPort,
                PopSslEnabled = emailAccount.PopServerSslIsEnabled,
                PopTimeouts = 5000,

                LoginSmtp = emailAccount.EmailSmtp,
                PasswordSmtp = StringOperationHelper.DecryptWithDefaultPublicKey(emailAccount.PasswordSmtp, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }),

                LoginPop = emailAccount.EmailPop,
                PasswordPop = StringOperationHelper.DecryptWithDefaultPublicKey(emailAccount.PasswordPop, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }),

                LastSynchronisedDate = emailAccount.LastSynchronisedDate,
                StopSynchronisation = emailAccount.StopSynchronisation,

                SmtpServerName = emailAccount.SmtpServer,
                SmtpServerPort = emailAccount.SmtpServerPort,
                SmtpSslEnabled = emailAccount.SmtpServerSslIsEnabled
            });

            // The tree is rebuilt before syncing so the folders of the newly chosen account show
            // at once, even while the worker is still fetching.
            InitialiseTreeViewEmailFolders();
            this.SetAllActiveButtonsOnInactive();

            this.IsEmailMainContentActive = true;
            this.IsTaskShowViewActive = false;

            // A sync failure is only logged. The account list is still refreshed below.
            try
            {
                SynchroniseEmailsFromServerAndWriteIntoDatabase();
            }
            catch (Exception ex)
            {
                this._log.Error("EmailVM.InitialiseViewEmailsList 1012202312533  " + ex.Message, true);
            }
            // Raising the change for UserEmailAccountsList lets bindings re-read the list once the
            // selected account has changed.
            this.OnPropertyChanged(nameof(UserEmailAccountsList));
        }
        /// <summary>
        /// True when the selected account was created by the logged-in user, or when one of its
        /// permissions grants that user EmailPermissionType.All. With no account selected it is
        /// false. Null permission entries are skipped.
        /// </summary>
        public bool UserCanEditMail
        {
            get
            {
                bool UserCanEditMail = false;

                if (SelectedUserEmailAccount != null)
                    UserCanEditMail = SelectedUserEmailAccount?.CreatedBy.ID == CurrentLoggedUser?.ID
                        || (SelectedUserEmailAccount?.Permissions?.Count > 0 && SelectedUserEmailAccount.Permissions.Any(x => x != null && x.EmailPermissionType == CommonLayout.Database.Enums.EmailPermissionType.All && x.User?.ID == CurrentLoggedUser.ID));
                
                return UserCanEditMail;
            }
        } 
        /// <summary>
        /// Save all emails in the database
        /// </summary>
        private void SynchroniseEmailsFromServerAndWriteIntoDatabase()
        {
            // The cursor is set before the busy check, so while a sync is still running, a second
            // call returns here and does nothing else.
            Mouse.OverrideCursor = Cursors.Wait;

            if (_backgroundWorker.IsBusy)
                return;

            // This flag decides whether the finally block reloads the list and tree. It is cleared
            // only in the no-new-mail branch, after that branch has already reloaded them, so that
            // branch does not reload twice.
            bool backgroundWorker_RunWorkerCompleted = true;

            try
            {
                // NewEmailsExist asks the client whether the server has mail past the stored stop
                // marker. Only then is the worker started.
                if (_manageEmailClient.NewEmailsExist())
                {
                    // The progress bar is reset and the visible list emptied before the worker
                    // fills the database, so old rows are not shown while new ones arrive.
                    ProgressBarValue = 0;
                    IsProgressBarVisible = true;
                    Mouse.OverrideCursor = Cursors.Wait;
                    ListWithEmailMessageModels.Clear();
                    OnPropertyChanged(nameof(ListWithEmailMessageModels));
                    // CalculateEmailSpaceSize returning false blocks the sync. The user is told to
                    // delete emails instead, and the worker never starts.
                    if (CalculateEmailSpaceSize())
                    {
                        // The UI thread pauses briefly before the worker is started.
                        // RunWorkerAsync returns at once, and the work continues in
                        // BackgroundWorker_DoWork.
                        Thread.Sleep(379);
                        _backgroundWorker.RunWorkerAsync();
                    }
                    else
                    {
                        _log.Error("Delete some emails there is no space", true);
                    }
                }
                else
                {

                    // With no new mail, the view is reloaded straight from the database. Errors
                    // here are ignored, and the flag is cleared so the finally block does not
                    // repeat the reload.
                    if (backgroundWorker_RunWorkerCompleted)
                    {
                        try
                        {
                            BackGroundWorkerSyncCompleted();
                        }
                        catch
                        {
                        }
                        finally
                        {
                            backgroundWorker_RunWorkerCompleted = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure of the server check, including network or port errors, lands here
                // and is logged with the exception text.
                this._log.Error("Check internet connection.Email. EmailAccount port or server.  " + ex.Message, true);
            }
            finally
            {
                // When the worker was started or the space check failed, the flag is still true.
                // The list and tree are then reloaded here at once, without waiting for the worker
                // to finish.
                if (backgroundWorker_RunWorkerCompleted)
                {
                    BackGroundWorkerSyncCompleted();
                }

                this.CalculateCurrentDiscSizeOfEmails();
                this.CalculateCalendarValues();
            }

            Mouse.OverrideCursor = null;
        }

        private void CalculateCalendarValues()
        {
        }

        /// <summary>
        /// Calculate email space size.
        /// </summary>
        private void CalculateCurrentDiscSizeOfEmails()
        {
        }

        /// <summary>
        /// This method is executed when the information from the server about the email 
        /// account were fetched into the database
        /// </summary>
        private void BackGroundWorkerSyncCompleted()
        {
            // List and tree each get their own try, so a failure loading messages still lets the
            // folder tree be rebuilt, and the reverse.
            try
            {
                InitializeListWithEmailMessageModels();
            }
            catch (Exception ex)
            {
                this._log.Error("EmailVM.BackGroundWorkerSyncCompleted 10122023111 " + ex.Message, true);
            }

            try
            {
                InitialiseTreeViewEmailFolders();
            }
            catch (Exception ex)
            {
                this._log.Error("EmailVM.BackGroundWorkerSyncCompleted 1012202322 " + ex.Message, true);
            }
        }

        /// <summary>
        /// Runs on the worker thread. Every error meant for the user is posted to the UI dispatcher
        /// with BeginInvoke instead of being shown here. The outer try catches whatever escapes the
        /// inner handler, and the finally hides the progress bar and recomputes space use whatever
        /// happened.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                try
                {
                    var worker = sender as BackgroundWorker;
                    // The worker is passed to the client, which reads it while fetching.
                    var emailsFromServer = _manageEmailClient.GetEmails(worker);

                    // The first message as returned by the client is kept before the list is
                    // reversed. The stop marker below is built from this message.
                    Message lastEmail = null;
                    if (emailsFromServer.Count > 0)
                        lastEmail = emailsFromServer[0];

                    emailsFromServer.Reverse();

                    // Both branches end with indexees = 1, so progress is reported for every
                    // message. howMuchIsOne is an offset set only for 1 to 99 messages. With 4
                    // messages: 100 / 4 = 25, so reports are 25, 26, 27, 28. With 150 messages it
                    // stays 0, and reports run 0 to 100 before stopping.
                    int indexees = emailsFromServer.Count / 100;
                    int howMuchIsOne = 0;
                    if (indexees == 0)
                    {
                        if (emailsFromServer.Count > 0)
                        {
                            howMuchIsOne = 100 / emailsFromServer.Count;
                            indexees = 1;
                        }
                        else
                            indexees = 1;
                    }
                    else
                    {
                        indexees = 1;
                    }

                    int oneHundredAndOne = 0;
                    int emailCounter = 0;

                    // The bar starts at zero before any message is stored.
                    worker.ReportProgress(0);

                    // Tracks the newest DateSent across all fetched messages. It starts at
                    // DateTime.MinValue, so with no messages it can never pass the stored date.
                    DateTime latestDate = DateTime.MinValue;
                    if (emailsFromServer != null && emailsFromServer.Count > 0)
                    {
                        foreach (var emailFromServer in emailsFromServer)
                        {
                            if (emailFromServer.Headers.DateSent > latestDate)
                            {
                                latestDate = emailFromServer.Headers.DateSent;
                            }


                            // A failure on one message is posted to the UI, and the loop moves on
                            // to the next message.
                            try
                            {
                                // Each message is added to the database first, then gets its
                                // folders and files, and is then updated so the body path and
                                // attachment rows are written too. An exception skips only that
                                // message, shown to the user, and the loop carries on with the
                                // next one.
                                var emailMessage = GetEmailMessage(emailFromServer);

                                // Save Email Body in the directories of email.
                                SaveEmailBodyInEmailFolderStructure(emailMessage.ID);

                                // Copy body to the folder and write relative path to database
                                CopyEmailBodyToFolderAndWriteRelativePathToDatabase(emailMessage, emailFromServer);

                                // Save Email Attachment in the directories of email.
                                SaveEmailAttachmentInEmailFolderStructure(emailMessage.ID);

                                // Copy attachments to the folder and write relative path to database
                                CopyEmailAttachmentsToFolderAndWriteRelativePathToDatabase(emailMessage, emailFromServer);

                                // This update writes everything set after the first insert: the
                                // body file name, the attachment rows, and any folder, colour,
                                // priority or key that a rule filter set.
                                _manageDatabase.UpdateEmailMessageAsync(emailMessage);

                                if (emailCounter % indexees == 0)
                                {
                                    // Once 101 reports have been sent (values 0 to 100 on top of
                                    // the offset), further reports are skipped. The continue only
                                    // skips the report, because it is the last step of the loop
                                    // body.
                                    if (oneHundredAndOne > 100)
                                        continue;

                                    worker.ReportProgress(howMuchIsOne + oneHundredAndOne++);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The error is posted at Background priority so it is shown once
                                // the UI thread is idle.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    _log.Error(LanguageTranslator.Instance["Common.ERROR:"] + " " + ex.Message, true);
                                }), DispatcherPriority.Background);
                            }
                        }
                    }

                    var someDateTime = latestDate;
                    // LastSynchronisedDate only moves forward. An older latest date, or none at
                    // all, leaves it unchanged.
                    if (someDateTime > SelectedUserEmailAccount.LastSynchronisedDate)
                    {
                        SelectedUserEmailAccount.LastSynchronisedDate = latestDate;
                    }

                    if (emailsFromServer.Count > 0 && lastEmail != null)
                    {
                        // The stop marker is the sent date, message id and sender address of that
                        // captured item joined together, the address empty when it has no sender,
                        // as the client compares it. It is stored on the account and handed back
                        // to the client configuration for the next fetch.
                        SelectedUserEmailAccount.StopSynchronisation = lastEmail.Headers.Date + lastEmail.Headers.MessageId + lastEmail.Headers.From?.Address;
                    }

                    // The account is saved with its new date and marker, then the client is
                    // rebuilt from it so the next NewEmailsExist and GetEmails start from that
                    // point.
                    _manageDatabase.UpdateEmailAccountAsync(SelectedUserEmailAccount);
                    AdjustEmailClientConfiguration(SelectedUserEmailAccount);
                }
                catch (Exception ex)
                {
                    // A failure before or after the per-message loop, such as in the fetch, hides
                    // the bar on the UI thread and logs a connection hint.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsProgressBarVisible = false;
                        _log.Error("Check internet connection. " + ex.Message, true);
                    }), DispatcherPriority.Background);
                }
            }
            catch (Exception ex)
            {
                // The exception is copied into a local before being captured by the posted action.
                var ex2 = ex;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _log.Error(LanguageTranslator.Instance["Common.ERROR:"], ex2, true);
                }), DispatcherPriority.Background);
            }
            finally
            {
                // The bar is hidden and space use recomputed after every run, whether it succeeded
                // or failed.
                IsProgressBarVisible = false;
                CalculateEmailSpaceSize();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="emailMessage"></param>
        /// <param name="message"></param>
        private void CopyEmailAttachmentsToFolderAndWriteRelativePathToDatabase(EmailMessage emailMessage, OpenPop.Mime.Message message)
        {
            // Any exception while writing attachments is swallowed. The message is still updated
            // without the attachments that were not reached.
            try
            {
                string pathToEmailAccountsMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");
                string emailAccountId = emailMessage.ID.ToString();
                // GetPathToEmailAccountDirectory creates the account folder if needed, and returns
                // null on an I/O error. Nothing is written in that case.
                string pathToEmailAccountDirectory = GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, SelectedUserEmailAccount.ID);
                if (pathToEmailAccountDirectory != null)
                {
                    string pathToDirectory = Path.Combine(pathToEmailAccountDirectory, Constants.EMAILACCOUNTS_FOLDER_EMAILS, emailMessage.ID.ToString(), Constants.EMAILACCOUNTS_FOLDER_ATTACHMENTS);

                    // Save the attachment
                    string guidName = "";
                    string path = "";
                    string attachmentExtension = ".html";

                    var allAttachments = message.FindAllAttachments();
                    int incrementalAttachmentValue = 0;
                    // Each attachment is stored as its name without extension, a running counter
                    // starting at 1, and its extension. Two attachments both named "a.pdf" become
                    // "a1.pdf" and "a2.pdf", so they do not overwrite each other. The GUID made
                    // here is not part of the file name.
                    foreach (var attachment in message.FindAllAttachments())
                    {
                        attachmentExtension = Path.GetExtension(attachment.FileName);
                        guidName = Guid.NewGuid().ToString();

                        incrementalAttachmentValue++;
                        var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(attachment.FileName);
                        path = Path.Combine(pathToDirectory, string.Format("{0}{1}{2}", fileNameWithoutExtension, incrementalAttachmentValue, attachmentExtension));
                        // Any attachment whose name resolves outside the Attachments folder is
                        // skipped, and so gets no file and no database row.
                        if (!IsPathInsideDirectory(path, pathToDirectory))
                            continue;
                        // FileMode.Create overwrites a file of the same name. The writer is closed
                        // right after writing, which also closes the stream.
                        FileStream fileStream = new FileStream(path, FileMode.Create);
                        BinaryWriter binaryWriter = new BinaryWriter(fileStream, attachment.BodyEncoding);
                        binaryWriter.Write(attachment.Body);
                        binaryWriter.Close();

                        // Path holds only the file name, relative to this message's Attachments
                        // folder, not the full path. Inline follows the content disposition, and a
                        // missing disposition counts as not inline.
                        var attachmentModel = new AttachmentEmail()
                        {
                            Name = attachment.FileName,
                            FileType = GetDefaultFileTypeIfFileTypeIsAnother(path),
                            Path = string.Format("{0}{1}{2}", fileNameWithoutExtension, incrementalAttachmentValue, attachmentExtension),
                            Inline = attachment.ContentDisposition != null && attachment.ContentDisposition.Inline,
                            CurrentEmailMessage = emailMessage,
                            CurrentEmailMessageId = emailMessage.ID,
                            CreatedDate = DateTime.Now,
                            UpdatedDate = DateTime.Now
                        };

                        // The row is only added to the message here. It reaches the database
                        // through the UpdateEmailMessageAsync call in the worker loop.
                        emailMessage.Attachments.Add(attachmentModel);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="emailMessage"></param>
        /// <param name="message"></param>
        private void CopyEmailBodyToFolderAndWriteRelativePathToDatabase(EmailMessage emailMessage, OpenPop.Mime.Message message)
        {
            // Errors are swallowed, and PathBodyName then stays unset, because it is assigned only
            // after the body file is written.
            try
            {

                string pathToEmailAccountsMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");
                string emailAccountId = emailMessage.ID.ToString();
                string pathToEmailAccountDirectory = GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, SelectedUserEmailAccount.ID);
                if (pathToEmailAccountDirectory != null)
                {
                    string pathToDirectory = Path.Combine(pathToEmailAccountDirectory, Constants.EMAILACCOUNTS_FOLDER_EMAILS, emailMessage.ID.ToString(), Constants.EMAILACCOUNTS_FOLDER_BODY);

                    // Save the body
                    string fileName = "";
                    string path = "";
                    string attachmentExtension = ".html";

                    // The body file gets a new GUID name with an .html extension, in this
                    // message's Body folder.
                    fileName = Guid.NewGuid().ToString();
                    path = Path.GetFullPath(Path.Combine(pathToDirectory, fileName + attachmentExtension));

                    var bodyContent = message.ToMailMessage().Body;
                    // Each inline attachment with a Content-ID is saved beside the body as
                    // Content-ID plus its extension, and the body's "cid:" links to it are
                    // rewritten to "file:" links. Content-ID "img1" on "logo.png" is saved as
                    // "img1.png", and "cid:img1" becomes "file:img1.png".
                    foreach (var attachment in message.FindAllAttachments())
                    {
                        if (!string.IsNullOrEmpty(attachment.ContentId) && attachment.ContentDisposition != null && attachment.ContentDisposition.Inline)
                        {
                            string attachmentExtension2 = Path.GetExtension(attachment.FileName);
                            string image = attachment.ContentId + attachmentExtension2;
                            string path2 = Path.Combine(pathToDirectory, image);
                            // An inline image whose name resolves outside the Body folder is
                            // skipped, and its "cid:" link is left unchanged.
                            if (!IsPathInsideDirectory(path2, pathToDirectory))
                                continue;
                            FileStream fileStream = new FileStream(path2, FileMode.Create);
                            BinaryWriter binaryWriter = new BinaryWriter(fileStream, attachment.BodyEncoding);
                            binaryWriter.Write(attachment.Body);
                            binaryWriter.Close();
                            bodyContent = bodyContent.Replace("cid:" + attachment.ContentId, "file:" + image);
                        }

                    }

                    // The rewritten body is written using the mail message's own body encoding.
                    File.WriteAllText(path.ToString(), bodyContent, message.ToMailMessage().BodyEncoding);


                    // Only the file name is stored. Readers combine it with this message's Body
                    // folder.
                    emailMessage.PathBodyName = fileName + attachmentExtension;
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Save Email body in the email folder structure.
        /// </summary>
        private void SaveEmailBodyInEmailFolderStructure(long emailID)
        {
            // Builds <account folder>/<emails folder>/<message ID>/<body folder>. It must run
            // before CopyEmailBodyToFolderAndWriteRelativePathToDatabase writes into that folder.
            string pathToEmailAccountsMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");
            string emailAccountId = emailID.ToString();
            string pathToEmailAccountDirectory = GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, SelectedUserEmailAccount.ID);
            if (pathToEmailAccountDirectory != null)
            {
                string pathToDirectory = Path.Combine(pathToEmailAccountDirectory, Constants.EMAILACCOUNTS_FOLDER_EMAILS, emailID.ToString(), Constants.EMAILACCOUNTS_FOLDER_BODY);
                CreateDocumentsDirectory(pathToDirectory);
            }

        }

        /// <summary>
        /// Save Email attachment in email folder structure.
        /// </summary>
        private void SaveEmailAttachmentInEmailFolderStructure(long emailID)
        {
            // Same layout as the body folder but ending in the attachments folder. It must run
            // before attachment files are written there.
            string pathToEmailAccountsMainDirectoryName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");
            string emailAccountId = emailID.ToString();
            string pathToEmailAccountDirectory = GetPathToEmailAccountDirectory(pathToEmailAccountsMainDirectoryName, SelectedUserEmailAccount.ID);
            if (pathToEmailAccountDirectory != null)
            {
                string pathToDirectory = Path.Combine(pathToEmailAccountDirectory, Constants.EMAILACCOUNTS_FOLDER_EMAILS, emailID.ToString(), Constants.EMAILACCOUNTS_FOLDER_ATTACHMENTS);
                CreateDocumentsDirectory(pathToDirectory);
            }
        }

        /// <summary>
        /// Get the file type based on the given extension
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public FileType GetDefaultFileTypeIfFileTypeIsAnother(string path)
        {
            // The extension is tested against each file type in a fixed order, and the first match
            // wins. Reordering the checks changes the result for any extension that more than one
            // type accepts. No match gives FileType.Other.
            string fileExtension = Path.GetExtension(path);
            if (Helper.FileIs(fileExtension, FileType.Document))
                return FileType.Document;
            else if (Helper.FileIs(fileExtension, FileType.Excel))
                return FileType.Excel;
            else if (Helper.FileIs(fileExtension, FileType.Text))
                return FileType.Text;
            else if (Helper.FileIs(fileExtension, FileType.Presentation))
                return FileType.Presentation;
            else if (Helper.FileIs(fileExtension, FileType.ArchiveFile))
                return FileType.ArchiveFile;
            else if (Helper.FileIs(fileExtension, FileType.Audio))
                return FileType.Audio;
            else if (Helper.FileIs(fileExtension, FileType.Video))
                return FileType.Video;
            else if (Helper.FileIs(fileExtension, FileType.Image))
                return FileType.Image;
            else if (Helper.FileIs(fileExtension, FileType.Email))
                return FileType.Email;
            else if (Helper.FileIs(fileExtension, FileType.PDF))
                return FileType.PDF;

            return FileType.Other;
        }

        /// <summary>
        /// Joins the root email folder with the account's folder name and creates that directory if
        /// it is missing. An IOException is logged and gives null, which makes callers skip their
        /// work. Any other exception reaches the caller.
        /// </summary>
        private string GetPathToEmailAccountDirectory(string pathToEmailAccountsMainDirectoryName, long emailAccountID)
        {
            string pathToEmailAccountDirectory = null;

            try
            {
                string emailDirectoryName = _applicationAgent.EmailAccountFolderName(emailAccountID);
                pathToEmailAccountDirectory = Path.Combine(pathToEmailAccountsMainDirectoryName, emailDirectoryName);
                // If directory does not exist, create it. 
                if (!Directory.Exists(pathToEmailAccountDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathToEmailAccountDirectory);
                }
            }
            catch (IOException e)
            {
                _log.Error(e.Message, true);
                return null;
            }

            return pathToEmailAccountDirectory;
        }

        /// <summary>
        /// Both paths are made absolute, and the folder gets exactly one trailing separator. The
        /// check therefore cannot match a sibling folder that merely shares a prefix, such as
        /// "Attachments2" for "Attachments". The test ignores case.
        /// </summary>
        private static bool IsPathInsideDirectory(string path, string directory)
        {
            string fullDirectory = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullDirectory, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// An IOException is logged and not rethrown. A later write into the folder then fails and
        /// is caught by the copy method.
        /// </summary>
        private void CreateDocumentsDirectory(string pathToDirectory)
        {
            try
            {
                // If directory does not exist, create it. 
                if (!Directory.Exists(pathToDirectory))
                {
                    DirectoryInfo di = Directory.CreateDirectory(pathToDirectory);
                }
            }
            catch (IOException e)
            {
                _log.Error(e.Message, true);
            }
        }

        /// <summary>
        /// Rebuilds the client configuration from the account after a sync, so the updated
        /// LastSynchronisedDate and StopSynchronisation take effect on the next fetch.
        /// </summary>
        private void AdjustEmailClientConfiguration(EmailAccount selectedUserEmailAccount)
        {
            _manageEmailClient.SetEmailClientConfiguration(new CommonLayout.Models.EmailClientConfiguration()
            {
                PopServerName = selectedUserEmailAccount.PopServer,
                PopServerPort = selectedUserEmailAccount.PopServerPort,
                PopSslEnabled = selectedUserEmailAccount.PopServerSslIsEnabled,
                PopTimeouts = 5000,

                LoginSmtp = selectedUserEmailAccount.EmailSmtp,
                PasswordSmtp = StringOperationHelper.DecryptWithDefaultPublicKey(selectedUserEmailAccount.PasswordSmtp, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }),

                LoginPop = selectedUserEmailAccount.EmailPop,
                PasswordPop = StringOperationHelper.DecryptWithDefaultPublicKey(selectedUserEmailAccount.PasswordPop, new int[] { 135748, 1748, 28448, 138578, 1444874, 955785 }),

                LastSynchronisedDate = selectedUserEmailAccount.LastSynchronisedDate,
                StopSynchronisation = selectedUserEmailAccount.StopSynchronisation,

                SmtpServerName = selectedUserEmailAccount.SmtpServer,
                SmtpServerPort = selectedUserEmailAccount.SmtpServerPort,
                SmtpSslEnabled = selectedUserEmailAccount.SmtpServerSslIsEnabled
            });
        }

        /// <summary>
        /// Builds a new incoming EmailMessage from the server message, inserts it, applies the rule
        /// filters and returns it. The lock makes calls that share lockObject run one at a time.
        /// </summary>
        private EmailMessage GetEmailMessage(Message emailFromServer)
        {
            lock (lockObject)
            {
                // The subject and body are turned into UTF-8 bytes and then read back as UTF-8.
                var subjectencode = Encoding.UTF8.GetBytes(emailFromServer.ToMailMessage()?.Subject);
                var subject = Encoding.UTF8.GetString(subjectencode);

                var bodyencode = Encoding.UTF8.GetBytes(emailFromServer.ToMailMessage()?.Body);
                var body = Encoding.UTF8.GetString(bodyencode);

                
                // Fixed starting values: the message is unread, incoming, in the Emails folder,
                // with a white background and no priority. HasAttachments counts only parts with a
                // disposition that is not inline, while HasAnyAttachments counts every part found.
                var emailMessage = new EmailMessage()
                {
                    MessageID = emailFromServer.Headers.MessageId,
                    DateSent = emailFromServer.Headers.DateSent,
                    FromAddress = emailFromServer.Headers.From.Address,
                    FromDisplayName = emailFromServer.Headers.From.DisplayName,
                    Subject = subject,
                    Body = body,
                    IsBodyHtml = emailFromServer.ToMailMessage().IsBodyHtml,
                    EmailWasRead = false, // default
                    IsIncomingEmail = true,
                    EmailAccount = this.SelectedUserEmailAccount,
                    EmailAccountId = SelectedUserEmailAccount.ID,
                    EmailPriority = EmailPriority.NotSet, // default
                    EmailPriorityGetSentType = GetEmailPriorityGetSentType(emailFromServer.Headers.Importance), // default
                    GUID = Guid.NewGuid(),
                    BackgroundEmailBrush = CommonLayout.Database.Enums.EmailBackgrounColorType.White, // default
                    HasAttachments = emailFromServer.FindAllAttachments().Any(x => x.ContentDisposition != null && !x.ContentDisposition.Inline), // default
                    HasAnyAttachments = emailFromServer.FindAllAttachments().Any(),
                    EmailFolderType = EmailFolderType.Emails, // default
                    CreatedDate = DateTime.Now,

                    References = emailFromServer.Headers.References,
                    ToList = GetEmailAddresses(emailFromServer.Headers.To),
                    CcList = GetEmailAddresses(emailFromServer.Headers.Cc),
                    BccList = GetEmailAddresses(emailFromServer.Headers.Bcc),

                    IsReallyArchived = false, // default
                };


                // The insert is waited on synchronously. The caller builds folder paths from
                // emailMessage.ID right after this method returns.
                _manageDatabase.AddEmailMessageAsync(emailMessage).GetAwaiter().GetResult();

                // Filters run in list order, so a later matching filter overwrites folder, colour,
                // key or priority set by an earlier one. These changes are made after the insert
                // and reach the database only through the later update in the worker loop.
                if (_emailRulesFilters != null && _emailRulesFilters.Count > 0)
                {
                    foreach (var emailRuleFilter in _emailRulesFilters)
                    {
                        // A filter with both the sender text and the search text blank is ignored.
                        if (string.IsNullOrEmpty(emailRuleFilter.FindTextEmailFromBox?.Trim()) && string.IsNullOrEmpty(emailRuleFilter.FindTextBox?.Trim()))
                            continue;
                        // Filter texts and message fields are trimmed and lower-cased before
                        // ValidateEmailRuleFilter compares them, so case and outer spaces do not
                        // matter. Fields that are null stay null.
                        var emailRuleFilterFindTextEmailFrom = emailRuleFilter.FindTextEmailFromBox?.Trim().ToLower();
                        var emailFromAddress = emailMessage.FromAddress?.Trim().ToLower();
                        var emailRuleFilterFindText = emailRuleFilter.FindTextBox?.Trim().ToLower();
                        var emailSubject = emailMessage.Subject?.Trim().ToLower();
                        var emailBody = emailMessage.Body?.Trim().ToLower();

                        if (ValidateEmailRuleFilter(
                                    emailRuleFilterFindTextEmailFrom, emailFromAddress,
                                    emailRuleFilterFindText, emailSubject, emailBody))
                        {
                            // A folder type on the filter moves the message to that folder. When
                            // the type equals the enum's default value, the filter's folder GUID
                            // is also stored on the message.
                            if (emailRuleFilter.EmailRulesFolderFilterType != null)
                            {
                                emailMessage.EmailFolderType = (EmailFolderType)emailRuleFilter.EmailRulesFolderFilterType;



                                if (emailRuleFilter.EmailRulesFolderFilterType == default(EmailFolderType))
                                {
                                    emailMessage.FolderGUID = emailRuleFilter.CurrentEmaillRulesFilterFolderGuid; // write guid in database too
                                }
                            }

                            // background icon
                            if (emailRuleFilter.BackgroundEmailBrushFilter != null)
                            {
                                emailMessage.BackgroundEmailBrush = emailRuleFilter.BackgroundEmailBrushRulesFilter;
                            }

                            // Key and priority are copied only when the filter sets them, and
                            // otherwise keep their current values.
                            if (emailRuleFilter.NumberCommonKeyFilterType != null)
                            {
                                emailMessage.NumberCommonKey = emailRuleFilter.NumberCommonKeyFilterType;
                            }

                            if (emailRuleFilter.EmailPriorityFilter != null)
                            {
                                var emailPriority = emailRuleFilter.EmailPriorityFilter;
                                emailMessage.EmailPriority = emailPriority;
                            }

                            // Create new task for an email
                            if (emailRuleFilter.CreateTask)
                            {

                                // A task is created for every matching filter that asks for one,
                                // so one message can get several tasks.
                                var projectID = emailRuleFilter.SelectedProjectID;
                                CreateNewEmailTask(projectID, emailFromServer, emailMessage);
                            }
                        }
                    }
                }

                return emailMessage;
            }

        }
        #endregion
    }
}
