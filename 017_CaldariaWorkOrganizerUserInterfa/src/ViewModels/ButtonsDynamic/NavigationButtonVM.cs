/*
 * Holds the state of one navigation button: a label, a command, an index, the full type name of
 * its plugin and an icon, plus six flags for focus, visibility, activity and three alarm colours.
 * Each flag setter stores the value and then raises a change notification so bound views update.
 * No setter compares with the old value, so assigning a flag the value it already holds still
 * notifies.
 */
using System.Windows.Input;
using System.Windows.Shapes;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.ButtonsDynamic
{
    /// <summary>
    /// A navigation button that the host makes for a plugin; its command opens the plugin's view.
    /// </summary>
    public class NavigationButtonVM : BaseViewModel, INavigationButtonVM
    {
        private bool _isFocused;
        /// <summary>
        /// The button starts visible; every other flag starts false until a caller sets it.
        /// </summary>
        private bool _isVisible = true;
        private bool _isButtonActive;
        private bool _isRedAlarmOn;
        private bool _isOrangeAlarmOn;
        private bool _isGreenAlarmOn;

        /// <summary>
        /// The constructor does not set ButtonIconPath, so it stays null until a caller assigns it.
        /// </summary>
        public NavigationButtonVM(string content, ICommand command, int index, string pluginTypeFullName)
        {
            Content = content;
            Command = command;
            Index = index;
            PluginTypeFullName = pluginTypeFullName;
        }

        /// <summary>
        /// These plain properties raise no change notification, so changing one after a view has
        /// bound to it does not update that view.
        /// </summary>
        public string Content { get; set; }
        public ICommand Command { get; set; }
        public int Index { get; set; }
        public string PluginTypeFullName { get; set; }
        public Path ButtonIconPath { get; set; }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                _isFocused = value;
                OnPropertyChanged(nameof(IsFocused));
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsButtonActive
        {
            get { return _isButtonActive; }
            set
            {
                _isButtonActive = value;
                OnPropertyChanged(nameof(IsButtonActive));
            }
        }

        public bool IsRedAlarmOn
        {
            get { return _isRedAlarmOn; }
            set
            {
                _isRedAlarmOn = value;
                OnPropertyChanged(nameof(IsRedAlarmOn));
            }
        }

        public bool IsOrangeAlarmOn
        {
            get { return _isOrangeAlarmOn; }
            set
            {
                _isOrangeAlarmOn = value;
                OnPropertyChanged(nameof(IsOrangeAlarmOn));
            }
        }

        public bool IsGreenAlarmOn
        {
            get { return _isGreenAlarmOn; }
            set
            {
                _isGreenAlarmOn = value;
                OnPropertyChanged(nameof(IsGreenAlarmOn));
            }
        }
    }
}
