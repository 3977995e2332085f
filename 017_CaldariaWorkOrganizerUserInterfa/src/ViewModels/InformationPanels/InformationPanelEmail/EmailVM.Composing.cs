/*
 * Builds and checks outgoing email for the email view model. Recipient strings are split,
 * validated and written back with invalid addresses marked, and the HTML body becomes a MimeKit
 * body in which local file images are turned into inline linked resources with cid references, and
 * the attachments are added. Typed addresses go into the selected account's autocomplete list,
 * which a later save prunes and persists only when something new was added. Signatures of the
 * sending account are loaded into a sorted list that starts with a blank entry, and the user can
 * insert them into the HTML editor. The file also keeps bound display state: the folder-type list,
 * today's birthday text and today's meetings sorted by start time.
 */
using HtmlAgilityPack;
using MimeKit;
using MimeKit.Utils;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    partial class EmailVM:BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        /// <summary>
        /// Turns each raw string into an EmailAddress that uses the same text as address and
        /// display name. A null or empty input gives an empty list rather than null.
        /// </summary>
        private List<EmailAddress> GetEmailAddressList(IList<string> enumerable)
        {
            List<EmailAddress> emailAddresses = new List<EmailAddress>();

            if(enumerable != null && enumerable.Count > 0)
            {
                foreach(var item in enumerable)
                {
                    emailAddresses.Add(new EmailAddress()
                    {
                        Email = item,
                        DisplayName = item
                    });
                }
            }

            return emailAddresses;
        }

        /// <summary>
        /// Any priority other than Low, High or Normal falls through to Low, so an unexpected value
        /// never maps to a higher priority.
        /// </summary>
        private EmailPriorityGetSentType GetEmailPriorityGetSentType(EmailPriority emailPriority)
        {
            if(emailPriority == EmailPriority.Low)
            {
                return EmailPriorityGetSentType.Low;
            }
            else if(emailPriority == EmailPriority.High)
            {
                return EmailPriorityGetSentType.High;
            }
            else if(emailPriority == EmailPriority.Normal)
            {
                return EmailPriorityGetSentType.Normal;
            }
            else
            {
                return EmailPriorityGetSentType.Low;
            }
        }

        /// <summary>
        /// Maps to the MimeKit X-Priority header value, using the extremes Lowest and Highest for
        /// Low and High. Unknown values map to Lowest.
        /// </summary>
        private XMessagePriority GetXMessagePriority(EmailPriority emailPriority)
        {
            switch(emailPriority)
            {
                case EmailPriority.Low:
                    return XMessagePriority.Lowest;
                case EmailPriority.Normal:
                    return XMessagePriority.Normal;
                case EmailPriority.High:
                    return XMessagePriority.Highest;
                default:
                    return XMessagePriority.Lowest;
            }
        }

        /// <summary>
        /// Maps to the MimeKit Priority header value. Unknown values map to NonUrgent, as Low does.
        /// </summary>
        private MessagePriority GetMessagePriority(EmailPriority emailPriority)
        {
            switch (emailPriority)
            {
                case EmailPriority.Low:
                    return MessagePriority.NonUrgent;
                case EmailPriority.Normal:
                    return MessagePriority.Normal;
                case EmailPriority.High:
                    return MessagePriority.Urgent;
                default:
                    return MessagePriority.NonUrgent;
            }
        }


        /// <summary>
        /// Maps to the MimeKit Importance header value. Unlike the other mappers, an unknown value
        /// maps to Normal here.
        /// </summary>
        private MessageImportance GetMessageImportance(EmailPriority emailPriority)
        {
            switch (emailPriority)
            {
                case EmailPriority.Low:
                    return MessageImportance.Low;
                case EmailPriority.Normal:
                    return MessageImportance.Normal;
                case EmailPriority.High:
                    return MessageImportance.High;
                default:
                    return MessageImportance.Normal;
            }
        }

        /// <summary>
        ///   Here we delete email autocomplete list ef 13 monsths..
        /// </summary>
        private void SaveEmailsToEmailsAutocompleteList()
        {
            // The flag is set only by AddEmailsToEmailsAutocompleteList, so nothing is written to
            // the database unless a new address was added since the last save.
            if(_newEmailAutocompleteAddressWasAdded)
            {
                // ToList materializes the filtered entries before Clear runs, so clearing the old
                // list does not empty the new one. Entries older than 13 months or with an empty
                // email are dropped.
                var newListOfEmailAutocompleteAddress = SelectedUserEmailAccount.EmailAutoCompleteList.Where(x => x.CreatedDate > DateTime.Now.AddMonths(-13) && !string.IsNullOrEmpty(x.Email)).ToList();
                SelectedUserEmailAccount.EmailAutoCompleteList.Clear();
                SelectedUserEmailAccount.EmailAutoCompleteList = newListOfEmailAutocompleteAddress;
                _manageDatabase.UpdateEmailAccountAsync(SelectedUserEmailAccount);
                // The flag is reset so that later saves stay no-ops until another address is
                // added.
                _newEmailAutocompleteAddressWasAdded = false;
            }
        }

        private void AddEmailsToEmailsAutocompleteList(string email)
        {
            email = email?.Trim();
            var emailExist = SelectedUserEmailAccount.EmailAutoCompleteList.Any(x => x.Email.Trim() == email);
            if (!emailExist)
            {
                if (!string.IsNullOrEmpty(email))
                {
                    _newEmailAutocompleteAddressWasAdded = true;
                    // CreatedDate is the value SaveEmailsToEmailsAutocompleteList later uses to
                    // prune entries older than 13 months.
                    SelectedUserEmailAccount.EmailAutoCompleteList.Add(new EmailAutocompleteAddress() { Email = email, CreatedDate = DateTime.Now,  DisplayName = email });
                }
            }
        }

        /// <summary>
        ///    Vlidate all the email To:, cc: bcc:
        /// </summary>
        /// <param name="responseEmailProxyMessageModel"></param>
        /// <returns></returns>
        private bool ValidateEmailMessage(EmailMessageModel responseEmailProxyMessageModel)
        {
            // Cc and Bcc are checked even after an invalid To address, so every bad address is
            // logged in one pass. This flag carries the combined result to the end.
            bool emailOkFor_ToCcBcc = true;

            if (string.IsNullOrEmpty(responseEmailProxyMessageModel.ToListString?.Trim()))
            {
                _log.Error("The field  To:   can not be empty", isShownInTitlePanel: true);
                return false;
            }
            else
            {
                // Splitting on both ';' and space accepts either separator. Distinct removes exact
                // duplicates, case-sensitive. Empty tokens from adjacent separators are skipped
                // below.
                var to = responseEmailProxyMessageModel.ToListString?.Split(separator: new char[] { ';', ' ' }).ToList().Distinct();
                string toStringifyAgain = "";
                if (to != null && to.Count() > 0)
                {
                    foreach (var toEmail in to)
                    {
                        if (!string.IsNullOrEmpty(toEmail))
                        {
                            if (IsValidEmail(toEmail))
                            {
                                toStringifyAgain += " " + toEmail + " ";
                            }
                            else
                            {
                                toStringifyAgain += " /*" + toEmail + "*/ ";
                                _log.Error("The email TO: is wrong:" + toEmail + " ", isShownInTitlePanel: true);
                                emailOkFor_ToCcBcc = false;
                            }
                        }
                    }
                }

                // The rewritten text is pushed back into the bound field and change notification
                // is raised so the view shows the marked addresses.
                ResponseEmailProxyMessageModel.ToListString = toStringifyAgain ?? "";
                ResponseEmailProxyMessageModel.PropertyChangedTrigger(nameof(responseEmailProxyMessageModel.ToListString));
            }

            // Cc is optional. An empty or whitespace-only field is left unchanged and does not
            // affect the result.
            if (!string.IsNullOrEmpty(responseEmailProxyMessageModel.CcListString?.Trim()))
            {
                var cc = responseEmailProxyMessageModel.CcListString?.Split(separator: new char[] { ';', ' ' }).ToList().Distinct();
                string ccStringifyAgain = "";
                if (cc != null && cc.Count() > 0)
                {
                    foreach (var ccEmail in cc)
                    {
                        if (!string.IsNullOrEmpty(ccEmail))
                        {
                            if (IsValidEmail(ccEmail))
                            {
                                ccStringifyAgain += " " + ccEmail + " ";
                            }
                            else
                            {
                                ccStringifyAgain += " /*" + ccEmail + "*/ ";
                                _log.Error("The email Cc: is wrong:" + ccEmail + " ", isShownInTitlePanel: true);
                                emailOkFor_ToCcBcc = false;
                            }
                        }
                    }
                }

                ResponseEmailProxyMessageModel.CcListString = ccStringifyAgain ?? "";
                ResponseEmailProxyMessageModel.PropertyChangedTrigger(nameof(responseEmailProxyMessageModel.CcListString));
            }

            // Bcc is optional and handled exactly as Cc is.
            if(!string.IsNullOrEmpty(responseEmailProxyMessageModel.BccListString?.Trim()))
            {
                var Bccs = responseEmailProxyMessageModel.BccListString?.Split(separator: new char[] { ';', ' ' }).ToList().Distinct();
                string BccStringifyAgain = "";
                if (Bccs != null && Bccs.Count() > 0)
                {
                    foreach (var bccEmail in Bccs)
                    {
                        if (!string.IsNullOrEmpty(bccEmail))
                        {
                            if (IsValidEmail(bccEmail))
                            {
                                BccStringifyAgain += " " + bccEmail + " ";
                            }
                            else
                            {
                                BccStringifyAgain += " /*" + bccEmail + "*/ ";
                                _log.Error("The email Bcc: is wrong:" + bccEmail + " ", isShownInTitlePanel: true);
                                emailOkFor_ToCcBcc = false;
                            }
                        }
                    }
                }

                ResponseEmailProxyMessageModel.BccListString = BccStringifyAgain ?? "";
                ResponseEmailProxyMessageModel.PropertyChangedTrigger(nameof(responseEmailProxyMessageModel.BccListString));
            }

            // A missing subject returns false even when every address is valid. The recipient
            // fields have already been rewritten by this point.
            if (string.IsNullOrEmpty(responseEmailProxyMessageModel.Subject) || string.IsNullOrEmpty(responseEmailProxyMessageModel.Subject.Trim()))
            {
                _log.Error("The field Subject:     can not be empty", isShownInTitlePanel: true);
                return false;
            }

            return emailOkFor_ToCcBcc;
        }

        public bool IsValidEmail(string email)
        {
            // Rejects strings with no '@' or with '@' as the first character before the
            // MailAddress parser is even tried.
            if (!(email.IndexOf("@") > 0))
                return false;

            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a MimeKit body built from the editor HTML and the current attachment list.
        /// Images are embedded as linked resources, so the message does not depend on local file
        /// paths.
        /// </summary>
        public MimeEntity GetMessageBody(string htmlString)
        {

            var document = new HtmlAgilityPack.HtmlDocument();
            document.LoadHtml(htmlString);
            
            // Only img tags whose src starts with "file:" are collected. Web and cid images are
            // left untouched.
            List<HtmlNode> imageSrcNodes = document.DocumentNode.Descendants("img").Where(x => {
                string src = x.GetAttributeValue("src", null) ?? "";

                return !string.IsNullOrEmpty(src) && src.StartsWith("file:");
            }).ToList();

            var builder = new BodyBuilder();

            foreach(var imageSrcNode in imageSrcNodes)
            {
                var src = imageSrcNode.GetAttributeValue("src", null);
                var prepareSrcPathNameForAttachment = GetPathToFile(src);

                bool isPathFullyQualified = IsPathFullyQualified(prepareSrcPathNameForAttachment);
                // Absolute paths, such as images inserted from disk, are used directly. Other
                // paths are resolved against this message's stored body folder.
                if (isPathFullyQualified)
                {
                    if (File.Exists(prepareSrcPathNameForAttachment))
                    {
                        var image = builder.LinkedResources.Add(prepareSrcPathNameForAttachment);

                        // A fresh message-id style value serves as the Content-Id. The src is
                        // rewritten to cid:<id> so mail clients resolve the image from the linked
                        // resource. Images whose file is not found keep their original file: src.
                        image.ContentId = MimeUtils.GenerateMessageId();
                        imageSrcNode.SetAttributeValue("src", $"cid:{image.ContentId}");
                    }
                }
                else
                {
                    // email documents files from document viewer
                    var preparedCurrentEmailMessageModelBodyPathName = GetAbsolutePathToEmailBodyEmbededAttachmentsDocumentViewer(CurrentEmailMessageModel, prepareSrcPathNameForAttachment);
                    if (File.Exists(preparedCurrentEmailMessageModelBodyPathName))
                    {
                        var image = builder.LinkedResources.Add(preparedCurrentEmailMessageModelBodyPathName);
                        image.ContentId = MimeUtils.GenerateMessageId();
                        imageSrcNode.SetAttributeValue("src", $"cid:{image.ContentId}");
                    }
                }
            }

            // The HTML is serialized only after all src rewrites, so the body carries the cid
            // references.
            var html = document.DocumentNode.OuterHtml;
            builder.HtmlBody = html;

            if (EmailAttachmentModels != null && EmailAttachmentModels.Count > 0)
            {
                foreach (var item in EmailAttachmentModels)
                {
                    // Each attachment is read from its local path when it is added to the builder.
                    builder.Attachments.Add(item.Path);
                }
            }
            // BodyBuilder combines the HTML, the linked resources and the attachments into a
            // single MIME tree.
            var body = builder.ToMessageBody();

            return body;
        }

        /// <summary>
        ///     file:/.../C:/Users/xy/Temp/piskotek.jpg
        ///     file:///C:/Users/xy/Temp/piskotek.jpg
        /// </summary>
        /// <param name="currentSrcValue"></param>
        /// <returns></returns>
        private string GetPathToFile(string currentSrcValue)
        {
            currentSrcValue = currentSrcValue.Replace("file:", "");
            int backslashCount = 0;
            string prepareSrcPathNameForAttachment = "";
            foreach (var item in currentSrcValue)
            {
                if (item == '/' || 
                    item == '\\')
                {
                    backslashCount++;
                }
                else
                {
                    // Counting stops at the first character that is not a slash, so slashes inside
                    // the path are kept.
                    break;
                }
            }

            prepareSrcPathNameForAttachment = currentSrcValue.Substring(backslashCount, currentSrcValue.Length - backslashCount);

            return prepareSrcPathNameForAttachment;
        }

        public bool IsPathFullyQualified(string path)
        {
            // Accepts UNC roots and drive roots that end in a separator. For example,
            // "C:\Temp\a.jpg" gives root "C:\" (true), "\\srv\share\a.jpg" gives root
            // "\\srv\share" (true), "\Temp\a.jpg" gives root "\" (false), and "C:a.jpg" gives root
            // "C:" (false).
            string root = Path.GetPathRoot(path);
            return root.StartsWith(@"\\") || (root.EndsWith(@"\") && root != @"\");
        }

        private string GetAbsolutePathToEmailBodyEmbededAttachmentsDocumentViewer(EmailMessageModel currentEmailMessageModel, string fileName)
        {
            var absolutePathToEmailBodyEmbededAttachmentsDocumentViewer = string.Empty;
            // Resolution happens only when the message has a relative body path. Otherwise, or
            // when the account folder is missing, an empty string is returned, and File.Exists on
            // that string makes the caller skip the image.
            if (currentEmailMessageModel != null &&
                !string.IsNullOrEmpty(currentEmailMessageModel.PathBodyName) &&
                !Path.IsPathRooted(currentEmailMessageModel.PathBodyName))
            {
                var prepareFullPathNameWithoutFileName = _applicationAgent.PathToEmailAccountsMainDirectoryName("");
                var emailAccountFolder = GetPathToEmailAccountDirectory(prepareFullPathNameWithoutFileName, this.SelectedUserEmailAccount.ID);
                if (emailAccountFolder != null)
                {
                    // The folder layout is account folder / emails folder / message ID / body
                    // folder, built from the shared constants.
                    var emailBodyFolder = Path.Combine(emailAccountFolder, CommonLayout.Constants.Constants.EMAILACCOUNTS_FOLDER_EMAILS, currentEmailMessageModel.ID.ToString(), CommonLayout.Constants.Constants.EMAILACCOUNTS_FOLDER_BODY);
                    // GetFullPath collapses ".." and "." segments so the containment check below
                    // compares real locations.
                    absolutePathToEmailBodyEmbededAttachmentsDocumentViewer = Path.GetFullPath(Path.Combine(emailBodyFolder, fileName ?? ""));

                    // A trailing separator is appended so that a sibling such as "Body2" does not
                    // pass a prefix test for "Body". For example, a fileName of "../x.jpg"
                    // resolves to the message-ID folder and is rejected.
                    var emailBodyFolderFullPath = Path.GetFullPath(emailBodyFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (!absolutePathToEmailBodyEmbededAttachmentsDocumentViewer.StartsWith(emailBodyFolderFullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        absolutePathToEmailBodyEmbededAttachmentsDocumentViewer = string.Empty;
                    }
                    else if (!File.Exists(absolutePathToEmailBodyEmbededAttachmentsDocumentViewer ?? ""))
                    {
                        // A file that is inside the folder but missing is logged to the title
                        // panel, and the result is cleared to an empty string.
                        _log.Error("201020221654 The email(path to email body): " + absolutePathToEmailBodyEmbededAttachmentsDocumentViewer + " does not exist", isShownInTitlePanel: true);
                        absolutePathToEmailBodyEmbededAttachmentsDocumentViewer = string.Empty;
                    }
                }

            }

            return absolutePathToEmailBodyEmbededAttachmentsDocumentViewer;
        }

        public ObservableCollection<EnumEnumerationMember> EmailSignatures
        {
            get
            {
                if (_emailSignatures == null)
                {
                    _emailSignatures = new ObservableCollection<EnumEnumerationMember>();
                }

                // Every read replaces the backing field with a newly sorted copy, so a binding
                // receives a new instance sorted by Description after each change notification.
                // The blank entry sorts first.
                _emailSignatures = new ObservableCollection<EnumEnumerationMember>(_emailSignatures.OrderBy(x => x.Description));

                return _emailSignatures;
            }
        }

        private void InitializeSignatures()
        {
            // Clearing through the getter clears the freshly sorted instance that _emailSignatures
            // now points to, so the adds below go into the same collection.
            EmailSignatures.Clear();
            // The blank entry, with ID 0 and a null Value, lets the user choose no signature.
            // Selecting it leads InsertSignature to insert nothing.
            var emailSignaturesItem = new EnumEnumerationMember() { Description = "", ID = 0, Value = null };
            this._emailSignatures.Add(emailSignaturesItem);

            if (SelectedFromEmailAccount != null && SelectedFromEmailAccount.Signatures != null && SelectedFromEmailAccount.Signatures.Count > 0)
            {
                foreach (var signature in SelectedFromEmailAccount.Signatures)
                {
                    EnumEnumerationMember emailSignaturesItem2 = new EnumEnumerationMember();
                    var defaultString = "";
                    // A default marker is appended to the name. For example, "Work" with
                    // IsFirstDefault becomes "Work (1)", and a signature with no default becomes
                    // "Work " with a trailing space.
                    if (signature.EmailSignatureDefaultType == EmailSignatureDefaultType.IsFirstDefault)
                    {
                        defaultString = "(1)";
                    }
                    else
                    {
                        if (signature.EmailSignatureDefaultType == EmailSignatureDefaultType.IsSecondDefault)
                        {
                            defaultString = "(2)";
                        }
                    }

                    var item = SelectedFromEmailAccount.Signatures?.FirstOrDefault(x => x.ID == signature.ID);
                    if (item != null)
                    {
                        emailSignaturesItem2.Description = signature.Name + " " + defaultString;
                        emailSignaturesItem2.ID = signature.ID;
                        emailSignaturesItem2.Value = SelectedFromEmailAccount.Signatures?.FirstOrDefault(x => x.ID == signature.ID);

                        // Signatures whose ID is already in the list are skipped, so repeated IDs
                        // appear only once.
                        if (this._emailSignatures.FirstOrDefault(x => x.ID == signature.ID) == null)
                        {
                            this._emailSignatures.Add(emailSignaturesItem2);
                        }
                    }
                }
            }

            OnPropertyChanged(nameof(EmailSignatures));
        }

        public EmailAccountSignature SelectedEmailAccountSignature
        {
            get { return _selectedEmailAccountSignature; }
            set
            {
                _selectedEmailAccountSignature = value;
                // Each time a signature is set, its text is inserted into the editor, even if the
                // same one is chosen again. A null value inserts nothing.
                InsertSignature(value);
                OnPropertyChanged(nameof(SelectedEmailAccountSignature));
            }
        }

        private void InsertSignature(EmailAccountSignature signature)
        {
            if (signature == null) return;
            // Environment.NewLine is replaced by <br> so the signature's line breaks survive in
            // the HTML editor.
            var textPrepared = signature.Text.Replace(System.Environment.NewLine, "<br>");
            _emailUC.HtmlEmailEditor.InsertNewLineWithText(textPrepared);
        }

        public ObservableCollection<EnumEnumerationMember> EmailFolderTypesWithNUll
        {
            get
            {
                if (_emailFolderTypesWithNUll == null)
                {
                    _emailFolderTypesWithNUll = new ObservableCollection<EnumEnumerationMember>();
                }

                return _emailFolderTypesWithNUll;
            }
        }

        private void InitializeTaskTypesWithNull()
        {
            // The old collection is cleared and then replaced with a new instance. Raising the
            // property change afterwards makes bindings pick up the new instance.
            _emailFolderTypesWithNUll?.Clear();

            // The enum values of EmailFolderType are requested with the withNull option set.
            var enumerators = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(EmailFolderType), withNull: true));
            _emailFolderTypesWithNUll = enumerators;

            OnPropertyChanged(nameof(EmailFolderTypesWithNUll));
        }

        private void OnFirstSignatureCommandExecute(object obj)
        {
            // Searches the already loaded EmailSignatures list, so InitializeSignatures must have
            // run for the current sending account. If no first default is found, a warning is
            // shown in the title panel instead.
            var first = this.EmailSignatures.FirstOrDefault(x => x.Value != null && ((EmailAccountSignature)x.Value).EmailSignatureDefaultType == EmailSignatureDefaultType.IsFirstDefault);

            if(first != null)
            {
                var textPrepared = ((EmailAccountSignature)first.Value).Text.Replace(System.Environment.NewLine, "<br>");

                _emailUC.HtmlEmailEditor.InsertNewLineWithText(textPrepared);
            }
            else
            {
                _log.Warning("There is no first signature set yet", true);
            }
        }

        private void OnSecondSignatureCommandExecute(object obj)
        {
            // This is the same lookup as the first-signature command but for IsSecondDefault, with
            // the same dependence on InitializeSignatures.
            var second = this.EmailSignatures.FirstOrDefault(x => x.Value != null && ((EmailAccountSignature)x.Value).EmailSignatureDefaultType == EmailSignatureDefaultType.IsSecondDefault);

            if (second != null)
            {
                var textPrepared = ((EmailAccountSignature)second.Value).Text.Replace(System.Environment.NewLine, "<br>");

                _emailUC.HtmlEmailEditor.InsertNewLineWithText(textPrepared);
            }
            else
            {
                _log.Warning("There is no second signature set yet", true);
            }
        }

        private void OnEmailDraftButtonCommandExecute(object obj)
        {
            // Each execution flips the draft button state.
            IsButtonEmailDraftActive = !IsButtonEmailDraftActive;
        }

        internal override string  ReturnViewTitle()
        {
            // The title comes from the translator, looked up by a fixed resource key.
            return LanguageTranslator.Instance["Email.ViewTitle.NaviagtionPanelEmail"];
        }

        private string Translate(string description)
        {
            return LanguageTranslator.Instance[description];
        }

        public void NewUserLoggedRefreshViewWithViewModel()
        {
            // The existing user control is reused, and the view-loading routine runs again to
            // reload the view for the newly logged-in user.
            ViewLoaded(_emailUC);
        }

        private void InitializeAllCelebretiansPersonsBirthdayEtcString()
        {
            string result = "";

            // Uses the cached user list and keeps only users who opted in and whose stored
            // birthday date equals today's date.
            var itemsWhereBirthday = _usersFromdatabaseCache.Where(x => x.InformaAboutMyBirthday && x.BirthadayDate.Date == DateTime.Today.Date).ToList();
            if(itemsWhereBirthday != null && itemsWhereBirthday.Count > 0)
            {
                itemsWhereBirthday.ForEach(x => {
                    // Each person adds a line in the form "LastName FirstName (FirstName)"
                    // followed by a newline.
                    result += x.LastName + " " + x.FirstName + " (" + x.FirstName + ") " + System.Environment.NewLine;
                });
            }

            // Trim removes the final newline. When there are no matches the text is empty, which
            // makes CelebretiansPersonsBirthdayEtcExist false.
            result = result.Trim();
            AllCelebretiansPersonsBirthdayEtcString = result;

            OnPropertyChanged(nameof(AllCelebretiansPersonsBirthdayEtcString));
        }

        public string AllCelebretiansPersonsBirthdayEtcString
        {
            get
            {
                return _allCelebretiansPersonsBirthdayEtcString;
            }
            set
            {
                _allCelebretiansPersonsBirthdayEtcString = value;
                OnPropertyChanged(nameof(AllCelebretiansPersonsBirthdayEtcString));
                // The existence flag is derived from this text, so its change is raised together
                // with it.
                OnPropertyChanged(nameof(CelebretiansPersonsBirthdayEtcExist));
            }
        }

        public bool CelebretiansPersonsBirthdayEtcExist
        {
            get
            {
                // The flag is true only when the birthday text contains more than whitespace.
                return !string.IsNullOrEmpty(AllCelebretiansPersonsBirthdayEtcString.Trim());
            }
        }

        public ObservableCollection<MeetingModel> ListOfCurrentDayMeetingModels
        {
            get
            {
                // The first read creates an empty collection. Every later read replaces the field
                // with a new copy sorted by From, so callers get a fresh instance ordered by
                // meeting start.
                if (_listOfCurrentDayMeetingModels == null)
                {
                    _listOfCurrentDayMeetingModels = new ObservableCollection<MeetingModel> ();
                }
                else
                {
                    _listOfCurrentDayMeetingModels = new ObservableCollection<MeetingModel>(_listOfCurrentDayMeetingModels.OrderBy(x => x.From).ToList());
                }

                return _listOfCurrentDayMeetingModels;
            }
        }
    }
}
