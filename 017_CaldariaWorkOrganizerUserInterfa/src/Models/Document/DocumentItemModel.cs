/*
 * Represents a binder document as a node of a tree, linked upward through Parent and downward
 * through Children, and carries the document's metadata, lock state, edit rights and related
 * collections. Only Name, IsItemSelected and IsItemExpanded raise change notifications, and only
 * when the new value differs. All other members are plain auto-properties, so a bound view is not
 * told when they change.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.ObjectModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Document
{
    using User = CommonLayout.Database.Models.User;
    using Binder = CommonLayout.Database.Models.Binder;
    using Verssion = CommonLayout.Database.Models.Verssion;
    using Attachment = CommonLayout.Database.Models.Attachment;

    /// <summary>
    /// A document of a binder shown as an item of the document tree.
    /// </summary>
    public class DocumentItemModel : BaseViewModel
    {
        private string _name;
        private bool _isItemSelected;
        private bool _isItemExpanded;

        /// <summary>
        /// Children is created here, so a new item starts with an empty child list; Versions,
        /// Attachments, Histories and Comments stay null until assigned.
        /// </summary>
        public DocumentItemModel()
        {
            Children = new ObservableCollection<DocumentItemModel>();
        }

        public long ID { get; set; }

        public string Name
        {
            get { return _name; }
            set { if (value != _name) { _name = value; OnPropertyChanged(nameof(Name)); } }
        }

        public bool IsItemSelected
        {
            get { return _isItemSelected; }
            set { if (value != _isItemSelected) { _isItemSelected = value; OnPropertyChanged(nameof(IsItemSelected)); } }
        }

        public bool IsItemExpanded
        {
            get { return _isItemExpanded; }
            set { if (value != _isItemExpanded) { _isItemExpanded = value; OnPropertyChanged(nameof(IsItemExpanded)); } }
        }

        /// <summary>
        /// Adding an item to Children does not set its Parent, so the code that builds the tree
        /// must assign both sides.
        /// </summary>
        public DocumentItemModel Parent { get; set; }

        public ObservableCollection<DocumentItemModel> Children { get; set; }

        public bool IsRoot { get; set; }

        public bool IsVirtual { get; set; }

        public string Description { get; set; }

        public bool IsArchived { get; set; }

        /// <summary>
        /// Level and Ordinal are stored values; the class does not compute them from Parent or from
        /// the position in Children.
        /// </summary>
        public long Level { get; set; }

        public long Ordinal { get; set; }

        public string Index { get; set; }

        public long Number { get; set; }

        public string NumberText { get; set; }

        public DateTime? CreatedDate { get; set; }

        public bool PrivateDocumentIsVisibleForPublicMembers { get; set; }

        public string Tags { get; set; }

        public bool AllowComments { get; set; }

        public ColorDocumentType FontColor { get; set; }

        public bool FontIsBold { get; set; }

        public NumberCommonKeyType? NumberCommonKey { get; set; }

        public User Responsible { get; set; }

        public long CurrentLoggedUserID { get; set; }

        public Binder Binder { get; set; }

        public bool UserCanOpenAndEditDocumentDirectInBinder { get; set; }

        public DateTime? LastUpdatedDate { get; set; }

        public string VersionOfDocument { get; set; }

        public User CreatedBy { get; set; }

        public User LastUpdatedBy { get; set; }

        public NotificationShowLevelType NotificationShowLevelType { get; set; }

        public string Password { get; set; }

        public User LockedBy { get; set; }

        public long CountOfFoundedWords { get; set; }

        public long CountOfReallFoundedWords { get; set; }

        public bool IsLockedDuringEditing { get; set; }

        /// <summary>
        /// Derived only from LockedBy being non-null; it does not read IsLockedDuringEditing.
        /// </summary>
        public bool IsLockedByUser => LockedBy != null;

        public bool UserCanEditDocument { get; set; }

        public string UsersAllowedToEditDocumentIDs { get; set; }

        public ObservableCollection<Verssion> Versions { get; set; }

        public ObservableCollection<Attachment> Attachments { get; set; }

        public ObservableCollection<DocumentHistory> Histories { get; set; }

        public ObservableCollection<DocumentComment> Comments { get; set; }
    }
}
