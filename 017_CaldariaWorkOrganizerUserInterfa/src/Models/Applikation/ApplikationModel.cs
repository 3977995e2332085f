/*
 * Backs one application entry for data binding: values live in private fields, and the setters
 * raise PropertyChanged through the base view model. Display strings such as NameWithIndex,
 * ResponsibleWithContact, DescriptionToShow and DescriptionShowView are computed on every read.
 * For that reason the setters of Name, Index, Responsible, ResponsibleContact, Description, Tags
 * and IsVisibleOnlyForMembers also notify the computed names that depend on them.
 * PropertyChangedTrigger lets outside code raise a notification for any property, and the
 * constructor only prepares an empty Members collection.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Team;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonBaseLayout = Caldaria.WorkOrganizer.CommonLayout;
using CommonDbEnums = Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using CommonEnumerations = Caldaria.WorkOrganizer.UserInterface.Common.Models;
using CommonModels = Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using CommonResources = Caldaria.WorkOrganizer.Common;
namespace Caldaria.WorkOrganizer.UserInterface.Models.Applikation
{
    public class ApplikationModel : CommonBaseLayout.BaseViewModel
    {
        string _name;
        private TeamItem _userCurrentTeam;
        string _index;
        string _email;
        string _phoneNumber;
        bool _isArchived;
        private int _year;
        private CommonDbEnums.ColorApplicationType _colorApplicationType;
        ProjectType _projectType;
        bool _isPublicBinderVisible;
        bool _isPrivateBinderVisible;
        DateTime _lastUpdatedDate;
        private bool _isVisibleOnlyForMembers;
        string _description;
        bool _userBelongsToBinder;
        bool _userIsOwner;
        string _descriptiontoShow;

        string _absolutePathToLogo;
        string _logoPath;
        bool? _isPublicBinder;


        string _notificationDescriptionToShow;
        bool _supportIsEnabled;
        ObservableCollection<CommonEnumerations.EnumEnumerationMember> _supportResponsibleUsers;
        private ICollection<User> _members;
        private ICollection<User> _publicMembers;
        private ICollection<User> _owners;
        string _responsible;

        public long ID { get; set; }
        public Guid GUID { get; set; }
        public event EventHandler<TeamItem> TeamChanged;
        private int _clicksCount;
        private int _countOfFoundedWords;
        private int _foundWeight;
        bool? _isItemSelected;
        /// <summary>
        /// Nullable, so it can hold an unset state besides true and false. The setter notifies on
        /// every assignment.
        /// </summary>
        public bool? IsItemSelected { get => _isItemSelected; set { _isItemSelected = value; OnPropertyChanged("IsItemSelected"); } }

        string _nameToShow;
        private bool _isPublicSeeForAll;
        private bool _mustBeStartedLocal;
        private bool _isPermissionFromSupervisorNeeded;
        private string _executableFileName;
        private string _responsibleContact;
        private string _tags;
        private CommonDbEnums.ApplicationUserOrderType _applicationUserOrderType;
        private bool _currentUserIsMemberInApplication;

        public string NameToShow { get => _nameToShow; set { if (value == _nameToShow) return; _nameToShow = value; OnPropertyChanged("NameToShow"); } }
        /// <summary>
        /// Reads NameToShow.Length and Index.Length, so both must be non-null. A name over 64
        /// characters is cut to 61 plus "... ", and an index over 27 characters is cut to 24 plus
        /// "... ". For example, a 70-character name with index "P-1" becomes its first 61
        /// characters, "... ", a space and "(P-1)".
        /// </summary>
        public string NameWithIndex => $"{NameToShow.Substring(0, NameToShow.Length > 64 ? 61 : NameToShow.Length) + (NameToShow.Length > 64 ? "... " : "")} {"(" + Index.Substring(0, Index.Length > 27 ? 24 : Index.Length) + (Index.Length > 27 ? "... " : "") + ")"}";


        public string Name
        {
            get => _name;
            set
            {
                // Each computed property that reads Name is notified here as well, since those
                // properties have no storage of their own from which to raise changes.
                if (value == _name)
                    return;
                _name = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("ShortNameRightPanel");
                OnPropertyChanged("ProjectToolTip");
                OnPropertyChanged("NameWithIndex");
            }
        }

        /// <summary>
        /// Names over 47 characters become their first 44 characters plus "... ". Like
        /// NameWithIndex, this needs Name to be non-null.
        /// </summary>
        public string ShortNameRightPanel => $"{Name.Substring(0, Name.Length > 47 ? 44 : Name.Length) + (Name.Length > 47 ? "... " : "")}";

        public string ProjectToolTip
        {
            get
            {
                string toolTip = "";
                // For Name "Alpha" and ID 7 this gives "Alpha project id: (7)".
                toolTip = $"{Name} project id: ({ID})";
                return toolTip;
            }
        }


        public long IdNumber { get; set; }

        public string Index
        {
            get => _index;
            set
            {
                // Unlike most setters here, this one has no equality check, so every assignment
                // notifies Index and NameWithIndex.
                _index = value;
                OnPropertyChanged("Index");
                OnPropertyChanged("NameWithIndex");
            }
        }

        public bool IsArchived
        {
            get => _isArchived; set
            {
                if (value == _isArchived)
                    return;
                _isArchived = value;
                OnPropertyChanged("IsArchived");
            }
        }

        public bool MustBeStartedLocal
        {
            get => _mustBeStartedLocal; set
            {
                if (value == _mustBeStartedLocal)
                    return;
                _mustBeStartedLocal = value;
                OnPropertyChanged("MustBeStartedLocal");
            }
        }
        public bool IsPermissionFromSupervisorNeeded
        {
            get => _isPermissionFromSupervisorNeeded; set
            {
                if (value == _isPermissionFromSupervisorNeeded)
                    return;
                _isPermissionFromSupervisorNeeded = value;
                OnPropertyChanged("IsPermissionFromSupervisorNeeded");
            }
        }
        public string ExecutableFileName
        {
            get => _executableFileName; set
            {
                if (value == _executableFileName)
                    return;
                _executableFileName = value;
                OnPropertyChanged("ExecutableFileName");
            }
        }



        public string Responsible
        {
            get { return _responsible; }
            // Both contact strings are rebuilt on read, so this setter and the ResponsibleContact
            // setter notify them along with the property itself.
            set
            {
                if (value == _responsible)
                    return;
                _responsible = value;
                OnPropertyChanged("Responsible");
                OnPropertyChanged("ResponsibleWithContact");
                OnPropertyChanged("ResponsibleWithContactShowView");
            }
        }

        public string ResponsibleContact
        {
            get { return _responsibleContact; }
            set
            {
                if (value == _responsibleContact)
                    return;
                _responsibleContact = value;
                OnPropertyChanged("ResponsibleContact");
                OnPropertyChanged("ResponsibleWithContact");
                OnPropertyChanged("ResponsibleWithContactShowView");
            }
        }

        /// <summary>
        /// A null Responsible or ResponsibleContact simply drops out of the interpolation, leaving
        /// the surrounding spaces.
        /// </summary>
        public string ResponsibleWithContact => $"Responsible {Responsible} {ResponsibleContact}";
        /// <summary>
        /// Puts the contact on its own line for the detail view.
        /// </summary>
        public string ResponsibleWithContactShowView => $" {Responsible} {Environment.NewLine} {ResponsibleContact}";

        public DateTime CreatedDate { get; set; }

        public int CountOfFoundedWords
        {
            get => _countOfFoundedWords; set
            {
                _countOfFoundedWords = value;
                OnPropertyChanged("CountOfFoundedWords");
            }
        }

        public CommonDbEnums.ColorApplicationType ColorApplicationType
        {
            get => _colorApplicationType;
            set
            {
                _colorApplicationType = value;
                OnPropertyChanged("ColorApplicationType");
            }
        }


        public CommonDbEnums.ApplicationUserOrderType ApplicationUserOrderType
        {
            get => _applicationUserOrderType;
            set
            {
                _applicationUserOrderType = value;
                OnPropertyChanged("ApplicationUserOrderType");
            }
        }


        /// <summary>
        /// The setter also notifies IsPublic, which is simply the inverse of this flag.
        /// </summary>
        public bool IsVisibleOnlyForMembers { get => _isVisibleOnlyForMembers; set { _isVisibleOnlyForMembers = value; OnPropertyChanged("IsVisibleOnlyForMembers"); OnPropertyChanged("IsPublic"); } }
        public bool IsPublic => !IsVisibleOnlyForMembers;
        public bool CurrentUserIsMemberInApplication { get => _currentUserIsMemberInApplication; set { _currentUserIsMemberInApplication = value; OnPropertyChanged("CurrentUserIsMemberInApplication"); } }
        /// <summary>
        /// A fixed lead-in sentence, then the responsible with contact, then the description, each
        /// on its own line.
        /// </summary>
        public string DescriptionToShow => $"Administrator or service decide about the application. {Environment.NewLine} {ResponsibleWithContact} {Environment.NewLine} {Description}";
        public string Description
        {
            get => _description;
            // Notifies both display strings built from Description.
            set { _description = value; OnPropertyChanged("Description"); OnPropertyChanged("DescriptionToShow"); OnPropertyChanged("DescriptionShowView"); }
        }
        public string Tags
        {
            get => _tags;
            set { _tags = value; OnPropertyChanged("Tags"); OnPropertyChanged("DescriptionShowView"); }
        }

        public string DescriptionShowView
        {
            get
            {
                // A null Description or Tags concatenates as empty text. For example, Description
                // "Build" and Tags "ci" give "Build ", a line break and "Tags:ci", and the line
                // break then becomes "<br>".
                var descriptionWithTags = Description + $" {Environment.NewLine}Tags:" + Tags;
                return descriptionWithTags?.Replace(Environment.NewLine ?? "", "<br>" ?? "") ?? "";
            }
          
        }


        /// <summary>
        /// Lets owners of the model raise PropertyChanged for any name, for instance after changing
        /// state that has no notifying setter, such as ID or CurrentLoggedUser.
        /// </summary>
        public void PropertyChangedTrigger(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }



        public CommonModels.User CurrentLoggedUser { get; set; }
        /// <summary>
        /// Replacing the collection notifies, but adding or removing items does not, since a
        /// Collection&lt;T&gt; raises no change events.
        /// </summary>
        public ICollection<User> Members { get => _members; set { _members = value; OnPropertyChanged("Members"); } }

        /// <summary>
        /// Only code in the same assembly can assign it.
        /// </summary>
        public string AbsoluteLogoPath { get; internal set; }
        public List<long> ApplicationSelectedTeamIDS { get; set; }

        public ApplikationModel()
        {
            // Members starts as an empty collection, so readers can enumerate it and add to it
            // without a null check. Other collections such as ApplicationSelectedTeamIDS start
            // null.
            _members = new Collection<User>();
        }
    }
}
