/*
 * Drives the attachment viewer of the binder panel. It builds the version choices for the current
 * document, picks which attachment of the chosen version to show, checks whether the user may see
 * it, and fills the viewer's cache path, file type and absolute path.
 * InitializeAttachmentVersionsWithNull fills the version list and, if no version is chosen yet,
 * picks one from the enabled main-document attachment. OnCurrentShowAttachmentVerssionChanged
 * reruns viewer setup and reapplies the selection highlight, and
 * InitalizeDocumentViewerWithAttachment runs the same permission checks for an attachment given
 * directly. The read-only flags then work out open, edit, copy and save availability from the
 * shown attachment, the viewer path and the file type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Models.Attachment;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Attachment = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Attachment;
using FileType = Caldaria.WorkOrganizer.CommonLayout.Database.Enums.FileType;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    using System.ComponentModel;
    using Caldaria.WorkOrganizer.BusinessLayout.Permissions.Interfaces;

    /// <summary>
    ///     Bindey details
    /// </summary>
    internal partial class BindersMyBindersVM
        : BaseMvvmViewModel, IBindersMyBindersVM
    {
        #region public properties

        /// <summary>
        /// Gets or sets the current showing attachement.
        /// </summary>
        /// <value>The current showing attachement.</value>
        public Attachment CurrentAttachementToShow
        {
            get => _currentAttachementToShow;

            set
            {
                // The setter has no equality check, so every assignment raises the change
                // notification, even one that sets the same attachment again.
                _currentAttachementToShow = value;
                OnPropertyChanged("CurrentAttachementToShow");
            }
        }

        #endregion public properties

        #region Private Members

        /// <summary>
        /// Rebuilds the version choices, then makes sure a version is selected and the dependent
        /// attachment and version models are refreshed. The two steps have separate try blocks, so
        /// a failure in the first is logged and the second still runs.
        /// </summary>
        private void InitializeAttachmentVersionsWithNull()
        {
            try
            {
                // Clearing first means repeated calls rebuild the list instead of appending to it.
                this._attachmentVersionsWithNull?.Clear();

                // The leading entry with a null Value is the "no version" choice. When it is
                // selected, the viewer shows enabled attachments whose Versions contain null or
                // are empty.
                this._attachmentVersionsWithNull.Add(new EnumEnumerationMember()
                {
                    Value = null,
                    Description = "",
                });

                // Sorted by Version descending, so versions 1, 3 and 2 appear as 3, 2, 1 after the
                // blank entry.
                var allVersionsOrdered = new
                    ObservableCollection<Verssion>(this.CurrentDocumentItemModel.Versions.OrderByDescending(x => x.Version));

                foreach (var verssion in allVersionsOrdered)
                {
                    var enumItem =
                        new EnumEnumerationMember { Description = verssion.VersionName ?? "", ID = verssion.ID, Value = verssion };

                    // Entries whose ID is already in the list are skipped, so the first one met,
                    // the one with the highest Version, is kept.
                    if (this._attachmentVersionsWithNull.FirstOrDefault(x => x.ID == verssion.ID) == null)
                    {
                        this._attachmentVersionsWithNull.Add(enumItem);
                    }
                }

                this.OnPropertyChanged("AttachmentVersionsWithNull");
            }
            catch
            {
                _log.Warning($"can not initialise attachment versions ", true);
            }

            try
            {
                // Nothing here runs without a current document, but the notification below is
                // still raised.
                if (CurrentDocumentItemModel != null)
                {
                    // A version is chosen automatically only when none is selected yet. The first
                    // enabled attachment flagged as the main document decides it, and its newest
                    // non-null version is taken, or null if it has none.
                    if (CurrentShowAttachmentVerssion == null)
                    {
                        this.ShowHideVersionsElements(this.CurrentDocumentItemModel);

                        var firsAttachmentOfCurrentBinder = this.CurrentDocumentItemModel.Attachments.Where(x=>x.IsEnabled && x.IsMainDocument).FirstOrDefault();

                        this.CurrentShowAttachmentVerssion = this.GetCurrentAttachmentVerssion(firsAttachmentOfCurrentBinder);
                        
                    }

                    this.OnPropertyChanged("CurrentShowAttachmentVerssion");
                    
                    // Called after the version is settled, so the attachment and version models
                    // are built for that version.
                    this.InitializeAtachmentModelsOfCurrentDocument();
                    this.InitializeVersionModels();
                }

                
                this.OnPropertyChanged("CurrentShowAttachmentVerssion");
            }
            catch
            {
                _log.Warning($"can not initialise attachments 222 ", true);
            }
        }

        /// <summary>
        /// After the viewer is set up, the attachment models are initialized again. The highlight
        /// of the shown attachment is then set on the models as they stand after that call. When
        /// nothing is shown, every item is deselected.
        /// </summary>
        private void OnCurrentShowAttachmentVerssionChanged()
        {
            this.InitalizeDocumentViewerOnCurrentShowAttachmentVerssionChanged();
            this.InitializeAtachmentModelsOfCurrentDocument();

            if (this.CurrentAttachementToShow != null)
            {
                var attachementToSelect =
                    this.AtachmentModelsOfCurrentDocument.FirstOrDefault(x => x.ID == this.CurrentAttachementToShow.ID);

                if (attachementToSelect != null)
                    attachementToSelect.IsItemSelected = true;
            }
            else
            {
                foreach (var atachmentModelsOfCurrentDocument in this.AtachmentModelsOfCurrentDocument)
                {
                    atachmentModelsOfCurrentDocument.IsItemSelected = false;

                }
            }
        }

        /// <summary>
        /// Chooses and shows an attachment for the currently selected version. The absolute path is
        /// cleared first, so any early return leaves the viewer without a file.
        /// </summary>
        private void InitalizeDocumentViewerOnCurrentShowAttachmentVerssionChanged()
        {
            try
            {
                this.AbsolutePathToAttachmentDocumentViewer = string.Empty;

                // No viewer update happens while the document is being edited, added, deleted or
                // reordered.
                if (this.CurrentDocumentItemModel == null ||
                    this.IsEditDocumentationButtonEnabled ||
                    this.IsAddDocumentationButtonActive ||
                    this.IsDeletingDocument ||
                    this.IsReorderingStructureOfTheDocument == true)
                {
                    return;
                }

                Attachment attachmentToShow = null;

                IEnumerable<Attachment> attachmentsToshow = null;
                // With a version selected, candidates are enabled attachments listing that
                // version. With the blank choice, candidates are enabled attachments that list
                // null or have no versions at all.
                if (this.CurrentShowAttachmentVerssion != null)
                    attachmentsToshow = this.CurrentDocumentItemModel.Attachments.Where(x =>
                            x.IsEnabled && x.Versions.Contains(this.CurrentShowAttachmentVerssion));
                else
                    attachmentsToshow = this.CurrentDocumentItemModel.Attachments.Where(x =>
                            x.IsEnabled && ((x.Versions.Contains(null) && x.Versions != null) || (x.Versions != null && x.Versions.Count == 0)));

                // GetAttachmentToShow receives the attachment shown before, so that switching
                // versions can keep an attachment with the same or a similar name.
                if (attachmentsToshow != null && attachmentsToshow.Count() > 0)
                    attachmentToShow = this.GetAttachmentToShow(this.CurrentAttachementToShow, attachmentsToshow);

                // if binder is not public: users has to be logged to see attachements
                // if attachment is not puclic: attachment owner, and binder owenr and admins can see the attachement!
                if ((attachmentToShow != null && !this.UserCanSeeAttachment(attachmentToShow.IsVisibleForPublic)) || !this.UserCanSeeAttachment(this.CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers))
                {
                    // Access is denied if the chosen attachment is not visible to this user, or if
                    // the document itself is not, even when no attachment was found. The viewer is
                    // then reset to the cache path with type Unknown and an empty path. The
                    // warning is logged only when an attachment was actually chosen.
                    this.CurrentAttachementToShow = null;
                    this.PathToDocumentCacheDocumentViewer = this.GetPathToDocumentCache();
                    this.FileTypeOfAttachmentDocumentViewer = FileType.Unknown;
                    this.AbsolutePathToAttachmentDocumentViewer = string.Empty;

                    if (attachmentToShow != null)
                        _log.Warning("You are not allowed to see the attachement. You must be a member.", true);

                    return;
                }

                // if user can see attachement
                if (attachmentToShow != null &&
                    this.UserCanSeeAttachment(attachmentToShow.IsVisibleForPublic) &&
                    this.UserCanSeeAttachment(this.CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers))
                {
                    // Allowed case: the attachment becomes the shown one, the viewer gets its type
                    // and absolute path, and the matching item in the attachment list is
                    // highlighted.
                    this.CurrentAttachementToShow = attachmentToShow;

                    this.PathToDocumentCacheDocumentViewer = this.GetPathToDocumentCache();
                    this.FileTypeOfAttachmentDocumentViewer = this.GetAttachmentType(attachmentToShow);
                    this.AbsolutePathToAttachmentDocumentViewer = this.GetAbsoluteAttachmentPath(attachmentToShow);

                    var atts = this.AtachmentModelsOfCurrentDocument.FirstOrDefault(x => x.ID == attachmentToShow.ID);
                    if (atts != null)
                        atts.IsItemSelected = true;
                }


            }
            catch (Exception)
            {
                // Any exception leaves the viewer with an empty path and type Unknown.
                // CurrentAttachementToShow is not changed here.
                this.AbsolutePathToAttachmentDocumentViewer = string.Empty;
                this.FileTypeOfAttachmentDocumentViewer = FileType.Unknown;
            }
        }

        /// <summary>
        /// Shows a given attachment, using the same guards and visibility checks as the
        /// version-based method, but with no version filtering and no list highlight. With a null
        /// argument and a visible document, only the path is cleared and CurrentAttachementToShow
        /// keeps its previous value.
        /// </summary>
        private void InitalizeDocumentViewerWithAttachment(Attachment attachmmentToShow)
        {
            try
            {
                this.AbsolutePathToAttachmentDocumentViewer = string.Empty;

                if (this.CurrentDocumentItemModel == null ||
                    this.IsEditDocumentationButtonEnabled ||
                    this.IsAddDocumentationButtonActive ||
                    this.IsDeletingDocument ||
                    this.IsReorderingStructureOfTheDocument == true)
                {
                    return;
                }

                Attachment attachmentToShow = null;


                attachmentToShow = attachmmentToShow;

                if ((attachmentToShow != null && !this.UserCanSeeAttachment(attachmentToShow.IsVisibleForPublic)) || !this.UserCanSeeAttachment(this.CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers))
                {
                    this.CurrentAttachementToShow = null;
                    this.PathToDocumentCacheDocumentViewer = this.GetPathToDocumentCache();
                    this.FileTypeOfAttachmentDocumentViewer = FileType.Unknown;
                    this.AbsolutePathToAttachmentDocumentViewer = string.Empty;

                    if (attachmentToShow != null)
                        _log.Warning("You are not allowed to see the attachement. You must be a member.", true);

                    return;
                }
                if (attachmentToShow != null &&
                    this.UserCanSeeAttachment(attachmentToShow.IsVisibleForPublic) &&
                    this.UserCanSeeAttachment(this.CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers))
                {
                    this.CurrentAttachementToShow = attachmentToShow;

                    this.PathToDocumentCacheDocumentViewer = this.GetPathToDocumentCache();
                    this.FileTypeOfAttachmentDocumentViewer = this.GetAttachmentType(attachmentToShow);
                    this.AbsolutePathToAttachmentDocumentViewer = this.GetAbsoluteAttachmentPath(attachmentToShow);
                }
            }
            catch (Exception)
            {
                this.AbsolutePathToAttachmentDocumentViewer = string.Empty;
                this.FileTypeOfAttachmentDocumentViewer = FileType.Unknown;
            }
        }


        /// <summary>
        /// Picks one attachment from the candidates. One candidate is returned as is, and none
        /// gives null. With several, the previous attachment's name is matched in this order:
        /// exact, starts with, contains, contained in it, then contains its first half, third or
        /// quarter. If there is no previous name, the result is null.
        /// </summary>
        private Attachment GetAttachmentToShow(Attachment currentAttachementToShow,
            IEnumerable<Attachment> attachmentsToShow)
        {
            var previuosAttachementName = currentAttachementToShow?.Name;
            Attachment attachmentToShow = null;
            // attachmentsToShow is a deferred Where query, so each Count() and match below
            // enumerates it again against the current attachment list.
            if (attachmentsToShow.Count() == 1)
            {
                attachmentToShow = attachmentsToShow.FirstOrDefault();
            }
            else if (attachmentsToShow.Count() > 1)
            {
                // With several candidates but no previous name, no branch assigns a value, so null
                // is returned.
                if (!string.IsNullOrEmpty(previuosAttachementName))
                {
                    //Take attachemnet with full name or simular 
                    attachmentToShow = attachmentsToShow.Where(x => x.Name == previuosAttachementName).FirstOrDefault();

                    if (attachmentToShow == null)
                    {
                        attachmentToShow = attachmentsToShow.Where(x => x.Name.StartsWith(previuosAttachementName)).FirstOrDefault();
                        if (attachmentToShow == null)
                        {
                            attachmentToShow = attachmentsToShow.Where(x => x.Name.Contains(previuosAttachementName)).FirstOrDefault();
                        }
                        if (attachmentToShow == null)
                        {
                            attachmentToShow = attachmentsToShow.Where(x => previuosAttachementName.Contains(x.Name)).FirstOrDefault();

                            if (attachmentToShow == null)
                            {
                                // Integer division: for a previous name "Report2023" (length 10),
                                // the prefixes tried are "Repor" (5), "Rep" (3) and "Re" (2). For
                                // a one-character name the half is 0, the prefix is the empty
                                // string, and Contains("") matches the first candidate.
                                var splitLengh = previuosAttachementName.Length / 2;
                                var halfPreviuosAttachementName = previuosAttachementName.Substring(0, splitLengh);
                                attachmentToShow = attachmentsToShow.Where(x => x.Name.Contains(halfPreviuosAttachementName)).FirstOrDefault();

                                //take smaller part of first name
                                if (attachmentToShow == null)
                                {
                                    var thirdLength = previuosAttachementName.Length / 3;
                                    var previousAttachmentNameThird = previuosAttachementName.Substring(0, thirdLength);
                                    attachmentToShow = attachmentsToShow.Where(x => x.Name.Contains(previousAttachmentNameThird)).FirstOrDefault();


                                    if (attachmentToShow == null)
                                    {
                                        var quarterLength = previuosAttachementName.Length / 4;
                                        var previousAttachmentNameQuarter = previuosAttachementName.Substring(0, quarterLength);
                                        attachmentToShow = attachmentsToShow.Where(x => x.Name.Contains(previousAttachmentNameQuarter)).FirstOrDefault();
                                    }

                                }
                            }
                        }
                    }
                }
            }
            else
            {
                attachmentToShow = null;
            }

            return attachmentToShow;
        }

        /// <summary>
        /// Shows the version label when the document has exactly one non-null version, and the
        /// combo box when it has more than one. With no versions, or a single null one, both stay
        /// hidden because they are reset first.
        /// </summary>
        private void ShowHideVersionsElements(DocumentItemModel currentDocumentItemModel)
        {
            this.ResetShowVersionsElements();
            var allDocumentVersions = currentDocumentItemModel.Versions;
            if (allDocumentVersions.Count == 1)
            {
                if (allDocumentVersions.FirstOrDefault() != null)
                {
                    this.ShowVersionLabel = true;
                }
            }
            else if (allDocumentVersions.Count > 1)
            {
                this.ShowVersionComboBox = true;
            }
        }

        /// <summary>
        /// Works out which version to select for an attachment. With takeCurrentVersion false, the
        /// result is the attachment's newest non-null version, or null when its only version is
        /// null or it has none. With true, the current selection is kept when the attachment has no
        /// real version choice. When it has several, the entry whose Version number equals the
        /// current selection's is returned, or null if none matches.
        /// </summary>
        private Verssion GetCurrentAttachmentVerssion(Attachment attachmentToShow, bool takeCurrentVersion = false)
        {
            Verssion result = null;

            if (attachmentToShow == null)
            {
                result = null;
            }
            else
            {
                var allVersionsOfTheAttachment = attachmentToShow.Versions;
                if (allVersionsOfTheAttachment.Count == 1)
                {
                    if (allVersionsOfTheAttachment.FirstOrDefault() == null)
                    {
                        if (takeCurrentVersion == false)
                        {
                            result = null;
                        }
                        else
                        {
                            result = this.CurrentShowAttachmentVerssion;
                        }

                    }
                    else
                    {
                        result = allVersionsOfTheAttachment.FirstOrDefault();
                    }
                }

                else if (allVersionsOfTheAttachment.Count > 1)
                {
                    if (takeCurrentVersion == false)
                    {
                        // For versions numbered 1, 3 and null, the null is filtered out and
                        // version 3 is returned.
                        var recentVersion = allVersionsOfTheAttachment.Where(x => x != null).OrderByDescending(x => x.Version)
                        .FirstOrDefault();
                        result = recentVersion;
                    }
                    else
                    {
                        // This path reads CurrentShowAttachmentVerssion.Version, so it expects a
                        // version to be selected already.
                        var recentVersion = allVersionsOfTheAttachment.Where(x => x != null && x.Version == this.CurrentShowAttachmentVerssion.Version)
                        .FirstOrDefault();
                        result = recentVersion;
                    }
                }
                else
                {
                    if (takeCurrentVersion == false)
                    {
                        result = null;
                    }
                    else
                    {
                        result = this.CurrentShowAttachmentVerssion;
                    }
                }
            }

            return result;
        }

        private void ResetShowVersionsElements()
        {
            // Both controls are hidden before ShowHideVersionsElements decides which one to show.
            this.ShowVersionComboBox = false;
            this.ShowVersionLabel = false;
        }

        #endregion Private Members

        #region IInformationPanelBinderVM

        /// <summary>
        /// Gets a value indicating whether [attachemtn can be edited directly].
        /// </summary>
        /// <value><c>true</c> if [attachemtn can be edited directly]; otherwise, <c>false</c>.</value>
        public bool AttachmentCanBeOpenEndEditDirect
        {
            get
            {
                // Direct editing needs the user permission, a shown attachment with a non-empty
                // viewer path, and edit rights on the document. The file type must be Document,
                // PowerPoint, Excel, PDF or Image. The attachment null check comes before
                // CurrentDocumentItemModel is read.
                return _managePermissions.UserCanOpenAndEditDocumentDirectInBinder && CurrentAttachementToShow != null &&
                       !string.IsNullOrEmpty(this.AbsolutePathToAttachmentDocumentViewer)
                       && this.CurrentDocumentItemModel.UserCanEditDocument
                       && ((this.CurrentAttachementToShow.FileType == FileType.Document) ||
                       (this.CurrentAttachementToShow.FileType == FileType.PowerPoint) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Excel) ||
                       (this.CurrentAttachementToShow.FileType == FileType.PDF)
                       ||
                       (this.CurrentAttachementToShow.FileType == FileType.Image)
                       );
            }
        }

        public bool UserSeeAdditionalMenuInBinder
        {
            get { return _managePermissions.UserSeeAdditionalMenuInBinder; }
        }


        /// <summary>
        /// Gets a value indicating whether the attachment can be opened and edited.
        /// </summary>
        /// <value><c>true</c> if the attachment can be opened and edited; otherwise, <c>false</c>.</value>
        public bool AttachmentCanBeOpenEndEdited
        {
            get
            {
                // Same as direct editing, but without the permission check, and word2010 and news
                // files are also accepted.
                return CurrentAttachementToShow != null && !string.IsNullOrEmpty(this.AbsolutePathToAttachmentDocumentViewer)
                       && this.CurrentDocumentItemModel.UserCanEditDocument
                       && ((this.CurrentAttachementToShow.FileType == FileType.Document) ||
                       (this.CurrentAttachementToShow.FileType == FileType.PowerPoint) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Excel) ||
                       (this.CurrentAttachementToShow.FileType == FileType.PDF) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Image) ||
                       (this.CurrentAttachementToShow.FileType == FileType.word2010) ||
                       (this.CurrentAttachementToShow.FileType == FileType.news));
            }
        }

        public bool DocumentCanBeSaved
        {
            get
            {
                // Saving is offered only when direct editing is possible and the document was
                // opened directly.
                return this.AttachmentCanBeOpenEndEditDirect && this.IsDocumentOpenedDirectly;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [attachemtn can be opend].
        /// </summary>
        /// <value><c>true</c> if [attachemtn can be opend]; otherwise, <c>false</c>.</value>
        public bool AttachmentCanBeOpen
        {
            get
            {
                // Opening accepts the widest set of types, including Link, Table, Text, onlineword
                // and Unknown. It still needs a shown attachment and a non-empty viewer path, but
                // no edit rights.
                return this.CurrentAttachementToShow != null && !string.IsNullOrEmpty(this.AbsolutePathToAttachmentDocumentViewer)
                       && ((this.CurrentAttachementToShow.FileType == FileType.Document) ||
                       (this.CurrentAttachementToShow.FileType == FileType.PowerPoint) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Excel) ||
                       (this.CurrentAttachementToShow.FileType == FileType.PDF) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Image) ||
                       (this.CurrentAttachementToShow.FileType == FileType.word2010) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Link) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Table) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Unknown) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Text) ||
                       (this.CurrentAttachementToShow.FileType == FileType.news) ||
                       (this.CurrentAttachementToShow.FileType == FileType.onlineword));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the attachment can be copied.
        /// </summary>
        /// <value><c>true</c> if the attachment can be copied; otherwise, <c>false</c>.</value>
        public bool AttachmentCanBeCopied
        {
            get
            {
                // Copying accepts the opening set plus FreeWriting. It likewise needs a shown
                // attachment and a viewer path, but no edit rights.
                return CurrentAttachementToShow != null && !string.IsNullOrEmpty(this.AbsolutePathToAttachmentDocumentViewer)
                       && ((CurrentAttachementToShow.FileType == FileType.Document) ||
                       (this.CurrentAttachementToShow.FileType == FileType.PowerPoint) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Excel) ||
                       (this.CurrentAttachementToShow.FileType == FileType.PDF) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Image) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Table) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Link) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Unknown) ||
                       (this.CurrentAttachementToShow.FileType == FileType.word2010) ||
                       (this.CurrentAttachementToShow.FileType == FileType.FreeWriting) ||
                       (this.CurrentAttachementToShow.FileType == FileType.news) ||
                       (this.CurrentAttachementToShow.FileType == FileType.Text) ||
                       (this.CurrentAttachementToShow.FileType == FileType.onlineword));
            }
        }

        public bool UserCanCopyDocumentLink
        {
            get
            {
                // Copying the link depends only on whether the user can see the document, not on
                // any attachment, and it is false without a current document.
                if(CurrentDocumentItemModel != null)
                    return this.UserCanSeeAttachment(this.CurrentDocumentItemModel.PrivateDocumentIsVisibleForPublicMembers);

                return false;
            }
        }



        /// <summary>
        /// Gets a value indicating whether the news can be executed by the user.
        /// </summary>
        /// <value><c>true</c> if the news can be executed by the user; otherwise, <c>false</c>.</value>
        public bool NewsCanBeExecutedByTheUser
        {
            get
            {
                // No file type is checked here: a shown attachment, edit rights on the document
                // and a non-empty viewer path are enough.
                return this.CurrentAttachementToShow != null
                       && this.CurrentDocumentItemModel.UserCanEditDocument && !string.IsNullOrEmpty(this.AbsolutePathToAttachmentDocumentViewer);
            }
        }

        #endregion IInformationPanelBinderVM

        #region helpmethods

        private string GetPathToDocumentCache()
        {
            // The cache path is the same whichever attachment is shown.
            return this.CachePath;
        }



        private FileType GetAttachmentType(Attachment attachmentToShow)
        {
            // A null attachment maps to Unknown, matching the type the viewer uses when access is
            // denied.
            if (attachmentToShow == null)
            {
                return FileType.Unknown;
            }

            return attachmentToShow.FileType;
        }

        #endregion helpmethods
    }
}
