/*
 * Holds one project's state for the user interface as a change-notifying view model. Most setters
 * store a backing field and raise PropertyChanged for the property and for any computed property
 * built from it, such as the shortened name or the click-count text. Questions about the
 * CurrentLoggedUser (member, owner, editor or follower) are answered on each read by matching user
 * IDs in the member, owner and follower collections. The System role short-circuits the member,
 * owner and editor checks. Setting ProjectType updates the two binder visibility flags before
 * raising OnProjectTypeChanged, and setting UserCurrentTeam raises TeamChanged.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Project
{
    using Binder = CommonLayout.Database.Models.Binder;
    using User = CommonLayout.Database.Models.User;

    public class ProjectModel : BaseViewModel
    {
        /// <summary>
        /// Raised from the UserCurrentTeam setter with the new team, before the matching
        /// PropertyChanged notification.
        /// </summary>
        public event EventHandler<TeamItem> TeamChanged;

        private string _name;

        private TeamItem _userCurrentTeam;

        private string _index;

        private string _email;

        private string _phoneNumber;

        private bool _isArchived;
        private int _year;
        private ColorProjectType _colorProjectType;
        private ProjectType _projectType;
        private bool _isPublicBinderVisible;
        private bool _isPrivateBinderVisible;
        private DateTime _lastUpdatedDate;
        private bool _isVisibleOnlyForMembers;
        private string _description;
        private bool _userBelongsToBinder;
        private bool _userIsOwner;
        private string _descriptiontoShow;
        private string _absolutePathToLogo;
        private string _logoPath;
        private bool? _isPublicBinder;
        private string _notificationDescriptionToShow;
        private bool _supportIsEnabled;
        private ObservableCollection<EnumEnumerationMember> _supportResponsibleUsers;
        private ICollection<User> _privateMembers;
        private ICollection<User> _publicMembers;
        private ICollection<User> _owners;
        private User _responsible;
        private int _clicksCount;
        private int _countOfFoundedWords;
        private int _foundWeight;
        private bool? _isItemSelected;

        public ICollection<User> PrivateEditors { get; set; } = new Collection<User>();
        public ICollection<User> PublicEditors { get; set; } = new Collection<User>();
        public ICollection<User> PrivateFollowers { get; set; } = new Collection<User>();
        public ICollection<User> PublicFollowers { get; set; } = new Collection<User>();
        public ICollection<CommonLayout.Database.Models.SupportLabel> SupportLabels { get; set; } = new Collection<CommonLayout.Database.Models.SupportLabel>();
        public ICollection<Binder> Binders { get; set; } = new Collection<Binder>();

        /// <summary>
        /// Starts the owner, member and follower collections empty rather than null, so the access
        /// checks below can iterate them on a fresh instance.
        /// </summary>
        public ProjectModel()
        {
            _owners = new Collection<User>();
            PrivateFollowers = new Collection<User>();
            _privateMembers = new Collection<User>();
            _publicMembers = new Collection<User>();
        }

        /// <summary>
        /// An ID of 0 or below makes ClicksCountText and FoundWeightText empty and both Exists
        /// flags false.
        /// </summary>
        public long ID { get; set; }

        public System.Guid GUID { get; set; }

        /// <summary>
        /// Three-state flag read by the two editor-button properties and by CountOfMembers. True
        /// selects public, false selects private, and null selects neither button.
        /// </summary>
        public bool? IsPublicBinder
        {
            get => _isPublicBinder;
            set
            {
                _isPublicBinder = value;
                OnPropertyChanged("IsPublicBinder");
            }
        }

        public bool? IsItemSelected
        {
            get => _isItemSelected;
            set
            {
                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        /// <summary>
        /// True only when IsPublicBinder holds true. A null flag gives false here and in
        /// ShowAddPrivateEditorButton alike.
        /// </summary>
        public bool ShowAddPublicEditorButton
        {
            get => IsPublicBinder.HasValue ? IsPublicBinder.Value : false;
        }

        /// <summary>
        /// True only when IsPublicBinder holds false. Null gives false.
        /// </summary>
        public bool ShowAddPrivateEditorButton
        {
            get => IsPublicBinder.HasValue ? !IsPublicBinder.Value : false;
        }

        /// <summary>
        /// Skips notification when the value is unchanged. Otherwise it also notifies
        /// ShortNameRightPanel and ProjectToolTip, because both are built from Name.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (value == _name)
                    return;

                _name = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("ShortNameRightPanel");
                OnPropertyChanged("ProjectToolTip");
            }
        }

        /// <summary>
        /// Names longer than 47 characters are cut to their first 44 plus "... ", so a 50-character
        /// name becomes 48 characters. Names of 47 or fewer are returned unchanged. Length is read
        /// directly, so Name must not be null here.
        /// </summary>
        public string ShortNameRightPanel
        {
            get
            {
                var length = Name;

                if (length.Length > 47)
                    length = length.Substring(0, 44) + "... ";
                return length;
            }
        }
        /// <summary>
        /// Joins Name and ID, e.g. name Alpha with ID 12 gives "Alpha project id: (12)".
        /// </summary>
        public string ProjectToolTip
        {
            get
            {
                string toolTip = "";
                toolTip = $"{Name} project id: ({ID})";
                return toolTip;
            }
        }

        /// <summary>
        /// There is no equality check, so assigning the same team again still raises TeamChanged
        /// and PropertyChanged.
        /// </summary>
        public TeamItem UserCurrentTeam
        {
            get => _userCurrentTeam;
            set
            {
                _userCurrentTeam = value;
                TeamChanged?.Invoke(this, value);
                OnPropertyChanged("UserCurrentTeam");
            }
        }

        public long IdNumber { get; set; }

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

        public System.DateTime CreatedDate { get; set; }

        /// <summary>
        /// Also notifies ClicksCountExists and ClicksCountText, which are computed from this value
        /// together with ID.
        /// </summary>
        public int ClicksCount
        {
            get => _clicksCount;
            set
            {
                _clicksCount = value;
                OnPropertyChanged("ClicksCount");
                OnPropertyChanged("ClicksCountExists");
                OnPropertyChanged("ClicksCountText");
            }
        }

        /// <summary>
        /// True only when both the click count and ID are positive, so a project with ID 0 never
        /// reports clicks.
        /// </summary>
        public bool ClicksCountExists
        {
            get { return this.ClicksCount > 0 && this.ID > 0; }
        }

        /// <summary>
        /// Returns an empty string while ID is 0 or below. For a positive ID even a count of 0 is
        /// returned, as "0".
        /// </summary>
        public string ClicksCountText
        {
            get { return this.ID > 0 ? this.ClicksCount.ToString() : ""; }
        }

        public int CountOfFoundedWords
        {
            get => _countOfFoundedWords;
            set
            {
                _countOfFoundedWords = value;
                OnPropertyChanged("CountOfFoundedWords");
            }

        }
        public int Year
        {
            get => _year;
            set
            {
                _year = value;
                OnPropertyChanged("Year");
            }
        }

        public ColorProjectType ColorProjectType
        {
            get => _colorProjectType;
            set
            {
                _colorProjectType = value;
                OnPropertyChanged("ColorProjectType");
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

        public event EventHandler OnProjectTypeChanged;
        /// <summary>
        /// The switch leaves at most one visibility flag true. Private shows only the private
        /// binder, Public only the public binder, and any other value clears both.
        /// </summary>
        public ProjectType ProjectType
        {
            get => _projectType;
            set
            {
                _projectType = value;
                switch (value)
                {
                    case ProjectType.Private:
                        this.IsPrivateBinderVisible = true;
                        this.IsPublicBinderVisible = false;
                        break;
                    case ProjectType.Public:
                        this.IsPrivateBinderVisible = false;
                        this.IsPublicBinderVisible = true;
                        break;
                    default:
                        this.IsPrivateBinderVisible = false;
                        this.IsPublicBinderVisible = false;
                        break;
                }
                // Raised after the visibility flags are updated, so handlers already see the
                // matching flags. PropertyChanged for ProjectType follows it.
                OnProjectTypeChanged?.Invoke(this, System.EventArgs.Empty);
                OnPropertyChanged("ProjectType");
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

        public bool HasNotifications
        {
            get
            {
                // Trims first, so null, an empty string or whitespace alone all count as no
                // notification.
                return !string.IsNullOrEmpty(NotificationDescriptionToShow?.Trim());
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

        /// <summary>
        /// Computed on every read and never raised by this class's setters. Bindings see a new
        /// value only when a change is raised for this name, for example through
        /// PropertyChangedTrigger.
        /// </summary>
        public bool UserBelongsToBinder
        {
            get => UserIsMemberOrOwnerOfTheBinder();
        }

        /// <summary>
        /// Checks only the member list that matches ProjectType and does not consult Owners. For a
        /// non-System user, any project type other than Private or Public yields false.
        /// </summary>
        private bool UserIsMemberOrOwnerOfTheBinder()
        {
            try
            {
                // Users with the System role count as members of every project, whatever the lists
                // hold.
                if (this.CurrentLoggedUser?.Role == UserRole.System)
                {
                    return true;
                }
                if (this.ProjectType == ProjectType.Private)
                {
                    foreach (var item in this.PrivateMembers)
                    {
                        if (item.ID == this.CurrentLoggedUser.ID)
                        {
                            return true;
                        }
                    }
                }
                if (this.ProjectType == ProjectType.Public)
                {
                    foreach (var item in this.PublicMembers)
                    {
                        if (item.ID == this.CurrentLoggedUser.ID)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                // Any exception during the scan is turned into false, for instance a null member
                // collection or a null CurrentLoggedUser met while iterating a non-empty list.
                return false;
            }
        }
        /// <summary>
        /// Also notifies LastUpdateInMinutes, which is derived from this date.
        /// </summary>
        public DateTime LastUpdatedDate
        {
            get => _lastUpdatedDate;
            set
            {
                _lastUpdatedDate = value;
                OnPropertyChanged("LastUpdatedDate");
                OnPropertyChanged("LastUpdateInMinutes");

            }
        }

        /// <summary>
        /// Raises PropertyChanged for any given name. This is how a computed property such as
        /// LastUpdateInMinutes can be refreshed when only the clock has moved.
        /// </summary>
        public void PropertyChangedTrigger(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }

        public long LastUpdateInMinutes
        {
            get
            {
                // Subtracts raw ticks from DateTime.Now on each read, ignoring DateTimeKind, and
                // the cast truncates toward zero, so 90.9 minutes gives 90. A LastUpdatedDate in
                // the future gives a negative value.
                var span = new TimeSpan(DateTime.Now.Ticks - LastUpdatedDate.Ticks);
                return (long)span.TotalMinutes;
            }
        }
        /// <summary>
        /// Plain auto-property, so assigning it raises no notification. The access properties below
        /// reflect a new user only when read again.
        /// </summary>
        public User CurrentLoggedUser { get; set; }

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
        /// The System role returns true. Otherwise the result is true only if some user in Owners
        /// has the same ID as CurrentLoggedUser, and a null or empty Owners gives false.
        /// </summary>
        public bool UserIsOwner
        {
            get
            {
                if (CurrentLoggedUser?.Role == UserRole.System)
                {
                    return true;
                }
                if (Owners != null && Owners.Count > 0)
                {
                    foreach (var user in Owners)
                    {
                        if (user.ID == CurrentLoggedUser.ID)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Applies the same test as UserIsOwner: the System role, or an ID match in Owners.
        /// </summary>
        public bool UserIsEditor
        {
            get
            {
                if (CurrentLoggedUser.Role == UserRole.System)
                {
                    return true;
                }
                if (Owners != null && Owners.Count > 0)
                {
                    foreach (var user in Owners)
                    {
                        if (user.ID == CurrentLoggedUser.ID)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Chooses PrivateFollowers or PublicFollowers by ProjectType and looks for the current
        /// user's ID. There is no System-role shortcut, and other project types give false.
        /// </summary>
        public bool UserFollowsBinder
        {
            get
            {
                if (ProjectType == ProjectType.Private)
                {
                    if (PrivateFollowers != null && PrivateFollowers.Count > 0)
                    {
                        foreach (var user in PrivateFollowers)
                        {
                            if (user.ID == CurrentLoggedUser.ID)
                            {
                                return true;
                            }
                        }
                    }
                }
                if (ProjectType == ProjectType.Public)
                {
                    if (PublicFollowers != null && PublicFollowers.Count > 0)
                    {
                        foreach (var user in PublicFollowers)
                        {
                            if (user.ID == CurrentLoggedUser.ID)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the public member list only when IsPublicBinder is true; false or null falls back
        /// to PrivateMembers. A null list counts as 0. The choice follows IsPublicBinder, not
        /// ProjectType.
        /// </summary>
        public int CountOfMembers
        {
            get
            {
                if (IsPublicBinder.HasValue && IsPublicBinder.Value)
                {
                    return PublicMembers != null ? PublicMembers.Count() : 0;
                }
                return PrivateMembers != null ? PrivateMembers.Count() : 0;

            }
        }

        public bool SupportIsEnabled
        {
            get => _supportIsEnabled;
            set
            {
                _supportIsEnabled = value;
                OnPropertyChanged("SupportIsEnabled");
            }
        }

        public string Tags { get; internal set; }

        public CommonLayout.Database.Models.Team Team { get; internal set; }
        /// <summary>
        /// Also notifies FoundWeightExists and FoundWeightText, which are derived from this value
        /// and ID in the same way as the click-count pair.
        /// </summary>
        public int FoundWeight
        {
            get => _foundWeight;
            set
            {
                _foundWeight = value;
                OnPropertyChanged("FoundWeight");
                OnPropertyChanged("FoundWeightExists");
                OnPropertyChanged("FoundWeightText");
            }
        }
        public bool FoundWeightExists
        {
            get { return this.FoundWeight > 0 && this.ID > 0; }
        }

        public string FoundWeightText
        {
            get { return this.ID > 0 ? this.FoundWeight.ToString() : ""; }
        }

    }
}
