/*
 * Holds one bindable calendar guest entry: its name, whether it is the user, whether it is free at
 * this time, its day presence type and a visibility flag. Each setter raises change notifications,
 * and setters that feed computed properties (IsNotUser and both name texts) also notify those.
 */
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar {
    public class GuestRoomModel : BaseViewModel {

        private string _name;
        private bool _isUser;
        private bool _hasFreeAtThisTime;
        private CommonLayout.Database.Enums.PresenceType _presenceTypeDay;


        private bool _upsanceTypeIsNotVisible;

        /// <summary>
        /// The presence type defaults to Work and the visibility flag to false. Values go through
        /// the properties, so notifications fire during construction.
        /// </summary>
        public GuestRoomModel(string name, bool isUser, bool hasFreeAtThisTime, bool upsanceTypeIsNotVisible = false, CommonLayout.Database.Enums.PresenceType presenceType = CommonLayout.Database.Enums.PresenceType.Work) {
            Name = name;
            IsUser = isUser;
            HasFreeAtThisTime = hasFreeAtThisTime;
            PresenceTypeDay = presenceType;
            UpsanceTypeIsNotVisible = upsanceTypeIsNotVisible;
        }


        public bool HasFreeAtThisTime {
            get {
                return _hasFreeAtThisTime;
            }
            set {
                _hasFreeAtThisTime = value;
                OnPropertyChanged(nameof(HasFreeAtThisTime));
            }
        }
        public bool IsUser {
            get {
                return _isUser;
            }
            set {
                _isUser = value;
                OnPropertyChanged(nameof(IsUser));
                // IsNotUser is computed and has no setter, so it must be raised here or bindings
                // to it would go stale.
                OnPropertyChanged(nameof(IsNotUser));
            }
        }

        public bool UpsanceTypeIsNotVisible {
            get {
                return _upsanceTypeIsNotVisible;
            }
            set {
                _upsanceTypeIsNotVisible = value;
                OnPropertyChanged(nameof(UpsanceTypeIsNotVisible));
            }
        }
        public bool IsNotUser {
            get {	
                return !IsUser;
            }
        }
        public CommonLayout.Database.Enums.PresenceType PresenceTypeDay {
            get {
                return _presenceTypeDay;
            }
            set {
                // This is the only setter that skips both the assignment and the notification when
                // the value is unchanged.
                if (value != _presenceTypeDay) {
                    _presenceTypeDay = value;
                    OnPropertyChanged(nameof(PresenceTypeDay));
                }
            }
        }

        public string Name {
            get {
                return _name;
            }
            set {
                _name = value;
                OnPropertyChanged(nameof(Name));
                // Both name texts are computed from Name, so they are raised with it.
                OnPropertyChanged(nameof(NameShortText));
                OnPropertyChanged(nameof(NameShrotTextToolTip));



            }
        }
        public string NameShortText {
            get {
                string tmp = Name ?? "";
                // Names of up to 58 characters pass through unchanged. A 60-character name becomes
                // its first 45 characters plus "... ", 49 characters in all. A null name gives an
                // empty string.
                if (tmp.Length>58) {
                    tmp = tmp.Substring(0, 45) + "... ";
                }
                return tmp;
            }
        }
        public string NameShrotTextToolTip {
            get {
                // Returns the full name for the tooltip, or an empty string when the name is null.
                return Name ?? "";
            }
        }

    }
}
