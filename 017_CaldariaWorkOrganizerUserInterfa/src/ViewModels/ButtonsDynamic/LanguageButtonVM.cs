/*
 * View model for a single language button. It holds the button's label, command and position,
 * tracks whether the button has focus, and exposes the chosen country both as the shared
 * CountryType and as the interface-side CountryGuiType. Assigning CountryType first converts the
 * value into the matching CountryGuiType, which raises its own change notification. It then stores
 * CountryType and announces it only when the value has changed. The constructor assigns every
 * property through its setter, so this conversion runs once when the button is created.
 */
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.ButtonsDynamic;
using System.Windows.Input;

#nullable enable
namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.ButtonsDynamic
{
    public class LanguageButtonVM : BaseViewModel, ILanguageButton
    {
        #region Fields (virtual Interface calls)
        private bool _isFocused;
        private CountryType _countryType;
        /// <summary>
        /// Stays null until a CountryType with a matching case is assigned.
        /// </summary>
        private CountryGuiType? _countryGuiType;

        /// <summary>
        /// These three auto-properties raise no PropertyChanged, so bindings will not see changes
        /// made to them after construction.
        /// </summary>
        public string Content { get; set; }
        public ICommand Command { get; set; }
        public int Index { get; set; }

        public CountryType CountryType
        {
            get 
            { 
                return _countryType; 
            }
            set
            {
                // The conversion runs before the equality check, so CountryGuiType is reassigned
                // and announced even when the same CountryType is set again; for example, setting
                // Germany twice raises two CountryGuiType notifications but only one CountryType
                // notification.
                switch (value)
                {
                    case CountryType.China:
                        CountryGuiType = Common.Enums.CountryGuiType.China;
                        break;
                    case CountryType.Default:
                        CountryGuiType = Common.Enums.CountryGuiType.Default;
                        break;
                    case CountryType.France:
                        CountryGuiType = Common.Enums.CountryGuiType.France;
                        break;
                    case CountryType.Germany:
                        CountryGuiType = Common.Enums.CountryGuiType.Germany;
                        break;
                    case CountryType.Mexico:
                        CountryGuiType = Common.Enums.CountryGuiType.Mexico;
                        break;
                    case CountryType.India:
                        CountryGuiType = Common.Enums.CountryGuiType.India;
                        break;
                    case CountryType.Ukraine:
                        CountryGuiType = Common.Enums.CountryGuiType.Ukraine;
                        break;
                    case CountryType.Israel:
                        CountryGuiType = Common.Enums.CountryGuiType.Israel;
                        break;
                    case CountryType.Italy:
                        CountryGuiType = Common.Enums.CountryGuiType.Italy;
                        break;
                    case CountryType.Korea:
                        CountryGuiType = Common.Enums.CountryGuiType.Korea;
                        break;
                    case CountryType.Vietnam:
                        CountryGuiType = Common.Enums.CountryGuiType.Vietnam;
                        break;
                    case CountryType.Turkey:
                        CountryGuiType = Common.Enums.CountryGuiType.Turkey;
                        break;
                    case CountryType.Nigeria:
                        CountryGuiType = Common.Enums.CountryGuiType.Nigeria;
                        break;
                    case CountryType.Somalia:
                        CountryGuiType = Common.Enums.CountryGuiType.Somalia;
                        break;
                    case CountryType.Japan:
                        CountryGuiType = Common.Enums.CountryGuiType.Japan;
                        break;
                    case CountryType.Indonesia:
                        CountryGuiType = Common.Enums.CountryGuiType.Indonesia;
                        break;
                    case CountryType.Egypt:
                        CountryGuiType = Common.Enums.CountryGuiType.Egypt;
                        break;
                    case CountryType.Portugal:
                        CountryGuiType = Common.Enums.CountryGuiType.Portugal;
                        break;
                    case CountryType.Poland:
                        CountryGuiType = Common.Enums.CountryGuiType.Poland;
                        break;
                    case CountryType.Russia:
                        CountryGuiType = Common.Enums.CountryGuiType.Russia;
                        break;
                    case CountryType.Spain:
                        CountryGuiType = Common.Enums.CountryGuiType.Spain;
                        break;
                    case CountryType.UnitedKingdom:
                        CountryGuiType = Common.Enums.CountryGuiType.UnitedKingdom;
                        break;
                    // A CountryType with no case here leaves CountryGuiType at its previous value,
                    // which is null on a newly created button.
                    default:
                        break;
                }
                // On a new instance _countryType starts at the enum's zero value, so passing that
                // value to the constructor raises no CountryType notification, although
                // CountryGuiType is still set and announced.
                if (_countryType == value)
                    return;

                _countryType = value;
                OnPropertyChanged(nameof(CountryType));
            }
        }

        public CountryGuiType? CountryGuiType
        {
            get
            {
                return _countryGuiType;
            }
            set
            {
                // There is no equality check here, so every assignment raises PropertyChanged,
                // including the repeated assignments that come from the CountryType setter.
                _countryGuiType = value;
                OnPropertyChanged(nameof(CountryGuiType));
            }
        }

        public bool IsFocused
        {
            get
            {
                return _isFocused;
            }
            set
            {
                // Setting focus to its current value is ignored, so listeners are notified only on
                // a real change.
                if (_isFocused == value)
                    return;

                _isFocused = value;
                OnPropertyChanged(nameof(IsFocused));
            }
        }
        #endregion


        /// <summary>
        /// isFocused defaults to false, so a button is unfocused unless the caller asks otherwise.
        /// IsFocused and CountryType are assigned through their setters, so their change logic and
        /// the country conversion run during construction.
        /// </summary>
        public LanguageButtonVM(string content, ICommand command, int index, CountryType countryType, bool isFocused = false)
        {
            IsFocused = isFocused;
            Content = content;
            Command = command;
            Index = index;
            CountryType = countryType;
        }
    }
}
