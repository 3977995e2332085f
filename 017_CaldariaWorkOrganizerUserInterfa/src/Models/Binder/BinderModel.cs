/*
 * Holds one binder for display as bindable properties. When built over a loaded binder, it also
 * finds a document anywhere in that binder's document tree and turns it into a tree item. Most
 * setters notify on every assignment, a few skip equal values, and the BinderType setter also sets
 * the two visibility flags. The membership, following and member-count properties are worked out
 * on each read from CurrentLoggedUser, BinderType, IsPublicBinder and the member lists. They raise
 * no notification of their own, so PropertyChangedTrigger can announce them by name.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Binder
{
    using User = CommonLayout.Database.Models.User;
    using Binder = CommonLayout.Database.Models.Binder;
    using Document = CommonLayout.Database.Models.Document;
    using Attachment = CommonLayout.Database.Models.Attachment;
    using Verssion = CommonLayout.Database.Models.Verssion;

    /// <summary>
    /// Display model for a binder. It tests membership and following for CurrentLoggedUser and sets
    /// the public and private visibility by BinderType.
    /// </summary>
    public class BinderModel : BaseViewModel
    {
        private string _name;
        private string _index;
        private string _email;
        private string _phoneNumber;
        private bool _isArchived;
        private int _year;
        private ColorBinderType _colorBinderType;
        private BinderType _binderType;
        /// <summary>
        /// These two flags are set by the BinderType setter, but each can also be assigned on its
        /// own, which may leave them out of step with BinderType.
        /// </summary>
        private bool _isPublicBinderVisible;
        private bool _isPrivateBinderVisible;
        private DateTime _lastUpdatedDate;
        private bool _isVisibleOnlyForMembers;
        private string _description;
        private string _descriptiontoShow;
        private string _absolutePathToLogo;
        private string _logoPath;
        /// <summary>
        /// Three states: null and false are both counted as private by CountOfMembers.
        /// </summary>
        private bool? _isPublicBinder;
        private string _notificationDescriptionToShow;
        private ICollection<User> _privateMembers;
        private ICollection<User> _publicMembers;
        private ICollection<User> _owners;
        private bool _isProjectMember;

        /// <summary>
        /// These are plain auto-properties, so replacing them raises no notification. Only the
        /// follower pair is read here, by UserFollowsBinder.
        /// </summary>
        public ICollection<User> PrivateEditors { get; set; } = new Collection<User>();
        public ICollection<User> PublicEditors { get; set; } = new Collection<User>();
        public ICollection<User> PrivateFollowers { get; set; } = new Collection<User>();
        public ICollection<User> PublicFollowers { get; set; } = new Collection<User>();

        /// <summary>
        /// Starts the owner and member lists empty, so the counts and lookups see no members rather
        /// than null. _binder stays null in a model built this way.
        /// </summary>
        public BinderModel()
        {
            _owners = new Collection<User>();
            _privateMembers = new Collection<User>();
            _publicMembers = new Collection<User>();
        }

        private readonly Binder _binder;
        private readonly ILog _log;

        /// <summary>
        /// A model over a loaded binder, used to find documents of its tree.
        /// </summary>
        public BinderModel(Binder binder, ILog log) : this()
        {
            _binder = binder;
            _log = log;
            // Because of the this() chain, the empty lists exist before these assignments. A null
            // binder leaves ID at 0, GUID at Guid.Empty, and Name and Index null. Since Name and
            // Index start null, assigning null to them raises no notification.
            ID = binder?.ID ?? 0;
            GUID = binder?.GUID ?? Guid.Empty;
            Name = binder?.Name;
            Index = binder?.Index;
        }

        /// <summary>
        /// The document of the given GUID in the tree of the binder model's binder, as a tree item
        /// with its comments, versions, attachments and history, or null when it is not found.
        /// </summary>
        public DocumentItemModel SearchDocumentItemModelStatusesAndCommentsAndBoundDocumensAndVersions(Guid documentGuid, BinderModel binderModel)
        {
            // Reads the tree from the binderModel argument's private _binder, not from this
            // instance's. A null argument, or one built with the parameterless constructor, gives
            // a null root, so the method returns null.
            var document = FindDocument(binderModel?._binder?.Document, documentGuid);
            if (document == null)
                return null;

            // Each list is copied into a new ObservableCollection, and a null list becomes an
            // empty one, so the item never holds a null list. The Document entities inside are the
            // same objects as in the loaded tree.
            return new DocumentItemModel
            {
                ID = document.ID,
                Name = document.Name,
                Index = document.Index,
                Description = document.Description,
                Binder = binderModel._binder,
                CreatedDate = document.CreatedDate,
                CreatedBy = document.CreatedBy,
                LastUpdatedDate = document.LastUpdatedDate,
                LastUpdatedBy = document.LastUpdatedBy,
                Responsible = document.Responsible,
                NotificationShowLevelType = document.NotificationShowLevelType,
                VersionOfDocument = document.Version,
                Versions = new ObservableCollection<Verssion>(document.Versions ?? new List<Verssion>()),
                Attachments = new ObservableCollection<Attachment>(document.Attachments ?? new List<Attachment>()),
                Histories = new ObservableCollection<DocumentHistory>(document.Histories ?? new List<DocumentHistory>()),
                Comments = new ObservableCollection<DocumentComment>(document.Comments ?? new List<DocumentComment>())
            };
        }

        /// <summary>
        /// Depth-first search, checking the node before its children. Select is lazy, so
        /// FirstOrDefault stops at the first subtree that yields a match. Example: root A has
        /// children B (with child D) and C; searching D's GUID checks A, then B, then D, and never
        /// visits C. If two documents share a GUID, the first one in that order wins.
        /// </summary>
        private static Document FindDocument(Document document, Guid documentGuid)
        {
            if (document == null || document.GUID == documentGuid)
                return document;

            // A node with null or empty Children gives null, so that branch ends without a match.
            return document.Children?.Select(x => FindDocument(x, documentGuid)).FirstOrDefault(x => x != null);
        }

        public long ID { get; set; }

        public Guid GUID { get; set; }

        public long IdNumber { get; set; }

        public DateTime CreatedDate { get; set; }

        public User CurrentLoggedUser { get; set; }

        public bool? IsPublicBinder
        {
            get => _isPublicBinder;
            set
            {
                _isPublicBinder = value;
                OnPropertyChanged("IsPublicBinder");
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                // An equal value returns early and raises no notification. String == compares
                // contents, so re-assigning the same text, or null over null, is skipped.
                if (value == _name)
                    return;

                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Index
        {
            get => _index;
            set
            {
                if (value == _index)
                    return;

                _index = value;
                OnPropertyChanged("Index");
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                if (value == _email)
                    return;

                _email = value;
                OnPropertyChanged("Email");
            }
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (value == _phoneNumber)
                    return;

                _phoneNumber = value;
                OnPropertyChanged("PhoneNumber");
            }
        }

        public bool IsArchived
        {
            get => _isArchived;
            set
            {
                if (value == _isArchived)
                    return;

                _isArchived = value;
                OnPropertyChanged("IsArchived");
            }
        }

        public int Year
        {
            get => _year;
            set
            {
                // Unlike Name, this setter notifies even when the value is unchanged, as do most
                // setters below.
                _year = value;
                OnPropertyChanged("Year");
            }
        }

        public ColorBinderType ColorBinderType
        {
            get => _colorBinderType;
            set
            {
                _colorBinderType = value;
                OnPropertyChanged("ColorBinderType");
            }
        }

        public string LogoPath
        {
            get => _logoPath;
            set
            {
                _logoPath = value;
                OnPropertyChanged("LogoPath");
            }
        }

        public string AbsolutePathToLogo
        {
            get => _absolutePathToLogo;
            set
            {
                _absolutePathToLogo = value;
                OnPropertyChanged("AbsolutePathToLogo");
            }
        }

        /// <summary>
        /// Sets the visibility flags before the notification, so handlers see them matching the
        /// new type; PrivateAndPublic hides both.
        /// </summary>
        public BinderType BinderType
        {
            get => _binderType;
            set
            {
                // The field is stored before the flags change, so a handler for either visibility
                // flag that reads BinderType already sees the new value.
                _binderType = value;
                switch (value)
                {
                    case BinderType.Private:
                        this.IsPrivateBinderVisible = true;
                        this.IsPublicBinderVisible = false;
                        break;
                    case BinderType.Public:
                        this.IsPrivateBinderVisible = false;
                        this.IsPublicBinderVisible = true;
                        break;
                    // Any value other than Private or Public lands here, not only
                    // PrivateAndPublic.
                    default:
                        this.IsPrivateBinderVisible = false;
                        this.IsPublicBinderVisible = false;
                        break;
                }
                OnPropertyChanged("BinderType");
            }
        }

        public bool IsPublicBinderVisible
        {
            get => _isPublicBinderVisible;
            set
            {
                _isPublicBinderVisible = value;
                OnPropertyChanged("IsPublicBinderVisible");
            }
        }

        public bool IsPrivateBinderVisible
        {
            get => _isPrivateBinderVisible;
            set
            {
                _isPrivateBinderVisible = value;
                OnPropertyChanged("IsPrivateBinderVisible");
            }
        }

        public bool IsVisibleOnlyForMembers
        {
            get => _isVisibleOnlyForMembers;
            set
            {
                _isVisibleOnlyForMembers = value;
                OnPropertyChanged("IsVisibleOnlyForMembers");
            }
        }

        public string DescriptionToShow
        {
            get => _descriptiontoShow;
            set
            {
                _descriptiontoShow = value;
                OnPropertyChanged("DescriptionToShow");
            }
        }

        public string NotificationDescriptionToShow
        {
            get => _notificationDescriptionToShow;
            set
            {
                _notificationDescriptionToShow = value;
                OnPropertyChanged("NotificationDescriptionToShow");
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public DateTime LastUpdatedDate
        {
            get => _lastUpdatedDate;
            set
            {
                _lastUpdatedDate = value;
                OnPropertyChanged("LastUpdatedDate");
            }
        }

        /// <summary>
        /// Lets outside code raise a notification under any name, such as CountOfMembers or
        /// UserBelongsToBinder, which have no setter to raise one.
        /// </summary>
        public void PropertyChangedTrigger(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Whether the binder belongs to the project being edited, in the project's binder list.
        /// </summary>
        public bool IsProjectMember
        {
            get => _isProjectMember;
            set
            {
                _isProjectMember = value;
                OnPropertyChanged("IsProjectMember");
            }
        }

        /// <summary>
        /// Only replacing a list raises a notification. Adding users to or removing them from the
        /// current list raises none from this class.
        /// </summary>
        public ICollection<User> Owners
        {
            get => _owners;
            set
            {
                _owners = value;
                OnPropertyChanged("Owners");
            }
        }

        public ICollection<User> PrivateMembers
        {
            get => _privateMembers;
            set
            {
                _privateMembers = value;
                OnPropertyChanged("PrivateMembers");
            }
        }

        public ICollection<User> PublicMembers
        {
            get => _publicMembers;
            set
            {
                _publicMembers = value;
                OnPropertyChanged("PublicMembers");
            }
        }

        /// <summary>
        /// The System role counts as a member; otherwise only the member list that matches
        /// BinderType is searched. Any exception reads as not a member.
        /// </summary>
        public bool UserBelongsToBinder
        {
            get
            {
                try
                {
                    // With no logged user, the null-conditional makes this test false. The member
                    // search below then throws if the list is non-empty, and the catch returns
                    // false.
                    if (this.CurrentLoggedUser?.Role == UserRole.System)
                    {
                        return true;
                    }
                    if (this.BinderType == BinderType.Private)
                    {
                        // Example: BinderType Private, logged user ID 5, PrivateMembers IDs {3, 5}
                        // gives true. PublicMembers is not looked at, even if it also holds ID 5.
                        return this.PrivateMembers.Any(x => x.ID == this.CurrentLoggedUser.ID);
                    }
                    if (this.BinderType == BinderType.Public)
                    {
                        return this.PublicMembers.Any(x => x.ID == this.CurrentLoggedUser.ID);
                    }
                    // PrivateAndPublic, and any other type, gives false for every user except the
                    // System role.
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Only the follower list that matches BinderType is searched.
        /// </summary>
        public bool UserFollowsBinder
        {
            get
            {
                // The null checks cover only the lists. An empty list never runs the lambda, so it
                // gives false even with no CurrentLoggedUser, while a non-empty list needs
                // CurrentLoggedUser to be set. Unlike UserBelongsToBinder, this getter has no
                // catch.
                if (BinderType == BinderType.Private && PrivateFollowers != null)
                {
                    return PrivateFollowers.Any(x => x.ID == CurrentLoggedUser.ID);
                }
                if (BinderType == BinderType.Public && PublicFollowers != null)
                {
                    return PublicFollowers.Any(x => x.ID == CurrentLoggedUser.ID);
                }
                return false;
            }
        }

        /// <summary>
        /// Driven by IsPublicBinder: a null or false value counts the private members.
        /// </summary>
        public int CountOfMembers
        {
            get
            {
                // The count does not depend on BinderType. Example: BinderType Public with
                // IsPublicBinder null counts PrivateMembers; IsPublicBinder true with four
                // PublicMembers gives 4.
                if (IsPublicBinder.HasValue && IsPublicBinder.Value)
                {
                    return PublicMembers != null ? PublicMembers.Count() : 0;
                }
                // A null list counts as 0 here, where UserBelongsToBinder would reach its catch
                // instead.
                return PrivateMembers != null ? PrivateMembers.Count() : 0;
            }
        }
    }
}
