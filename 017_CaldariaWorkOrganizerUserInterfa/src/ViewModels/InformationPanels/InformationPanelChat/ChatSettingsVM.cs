/*
 * View model for a chat settings panel. It loads the logged-in user's chat settings (emoji set,
 * two link strings, background colour) into bindable properties when the view loads, and writes
 * them back to the user record on Save. The user is fetched in the constructor and held in
 * CurrentLoggedUser, which both ViewLoaded and SaveCommandExecute read, so neither can run before
 * construction completes. The background colour is stored as a ChatBackgrounColorType enum but
 * shown as a SolidColorBrush. GetBackgroundChatBrush turns the enum into a brush, GetIndex turns
 * that brush into a position in ChatBackgroundBrushes for the view's colour list, and
 * GetBackGroundColor turns the chosen brush back into the enum for saving.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

using Autofac;

using GalaSoft.MvvmLight.Command;

using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat;

using WindowsInput;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelChat
{
    internal class ChatSettingsVM : BaseMvvmViewModel, IChatSettingsVM
    {
        #region Fields

        private readonly IApplicationAgent _applicationAgent;
        /// <summary>
        /// Created on first read of SaveCommand, so the RelayCommand is built once and the same
        /// instance is returned to every binding.
        /// </summary>
        private readonly Lazy<ICommand> _saveCommand;
        private string _binderPathTextBox;
        private string _userChatLinkOneTextBox;
        /// <summary>
        /// Source and target of all settings reads and writes; set once in the constructor and not
        /// reloaded by Refresh.
        /// </summary>
        private User _currentLoggedUser;
        private string _userChatLinkTwoTextBox;
        private string _chatEmojiTextBox;
        private readonly Lazy<ICommand> _selectPathToEmailArchivCommand;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly IManageDatabase _manageDatabase;
        private readonly ILog _log;
        /// <summary>
        /// Selected palette brush. It stays null until something assigns it, and a save while it is
        /// null fails inside GetBackGroundColor, which lands in the catch of SaveCommandExecute.
        /// </summary>
        private SolidColorBrush _currentBackgroundChatBrush;

        #endregion

        #region CTOR
        public ChatSettingsVM(IApplicationAgent applicationAgent,
                              IManageObservableObject manageObservableObject,
                              IManageDatabase managaDatabase,
                              IManageConfiguration manageConfiguration,
                              ILog log,
                              IManageDatabase manageDatabase)
            : base(applicationAgent, manageObservableObject)
        {
            _log = log;
            _manageDatabase = manageDatabase;
            _applicationAgent = applicationAgent;
            _manageConfiguration = manageConfiguration;
            // The CanExecute delegate returns true, so the command is always enabled.
            _selectPathToEmailArchivCommand = new Lazy<ICommand>(() => new RelayCommand(SelectArchivPathCommandExecute, () => true));
            // MvvmLight's RelayCommand(Action, bool) overload: the flag is keepTargetAlive, so the
            // command holds a strong reference to SaveCommandExecute. With no CanExecute given,
            // the command is always executable.
            _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, true));

            var defaultConfigurationCoreTool = _manageConfiguration.GetConfiguration();

            // Blocks on .Result until the user is loaded, so construction is synchronous and
            // CurrentLoggedUser is set before any view event can use it. A faulted task surfaces
            // here as an exception from the constructor.
            CurrentLoggedUser = _manageDatabase.GetUserAsync(_applicationAgent.CurrentUserID.Value, false).Result;

        }

        public string ChatEmojiTextBox
        {
            get
            {
                return _chatEmojiTextBox;
            }
            set
            {
                // Skipping equal values avoids raising PropertyChanged when ViewLoaded writes back
                // the same text the binding already shows.
                if (_chatEmojiTextBox == value)
                {
                    return;
                }
                _chatEmojiTextBox = value;
                OnPropertyChanged(nameof(ChatEmojiTextBox));
            }
        }
        public string UserChatLinkTwoTextBox
        {
            get
            {
                return _userChatLinkTwoTextBox;
            }
            set
            {
                if (_userChatLinkTwoTextBox == value)
                {
                    return;
                }
                _userChatLinkTwoTextBox = value;
                OnPropertyChanged(nameof(UserChatLinkTwoTextBox));
            }
        }
        public string UserChatLinkOneTextBox
        {
            get
            {
                return _userChatLinkOneTextBox;
            }
            set
            {
                if (_userChatLinkOneTextBox == value)
                {
                    return;
                }
                _userChatLinkOneTextBox = value;
                OnPropertyChanged(nameof(UserChatLinkOneTextBox));
            }
        }
        public User CurrentLoggedUser
        {
            get
            {
                return _currentLoggedUser;
            }
            set
            {
                // Unlike the text properties, this setter notifies on every assignment, even when
                // the same reference is assigned again.
                _currentLoggedUser = value;
                OnPropertyChanged(nameof(CurrentLoggedUser));
            }
        }
        #endregion

        #region Commands

        public ICommand SelectPathToEmailArchivCommand => _selectPathToEmailArchivCommand.Value;


        public ICommand SaveCommand => _saveCommand.Value;

        private void SelectArchivPathCommandExecute()
        {
        }

        /// <summary>
        /// Copies the four edited values into the user's settings and persists the user. Success
        /// and failure each post a localized message to the panel log, and the wait cursor is
        /// always cleared.
        /// </summary>
        private void SaveCommandExecute()
        {
            // Shows a wait cursor for the whole save; the finally block below resets it even when
            // the save throws.
            _ = Mouse.OverrideCursor = Cursors.Wait;


            try
            {
                var userSettings = CurrentLoggedUser.GetUserSettings();
                userSettings.UserChatEmoji = ChatEmojiTextBox;
                // Converts the selected brush back to the stored enum; an unmatched colour is
                // stored as White.
                userSettings.UserChatBackgrounColorType = GetBackGroundColor(CurrentBackgroundChatBrush);
                userSettings.UserChatLinkOne = UserChatLinkOneTextBox;
                userSettings.UserChatLinkTwo = UserChatLinkTwoTextBox;

                // Writes the edited settings back onto the user before UpdateUser, so the user
                // object handed to the database carries the new values.
                CurrentLoggedUser.SetUserSettings(userSettings);
                _manageDatabase.UpdateUser(CurrentLoggedUser);

                ((IPanelLog)_log).Info(LanguageEmailTranslator.Instance["Browser.TheBrowserSettingsWereChanged"], true);
            }
            catch (Exception )
            {
                ((IPanelLog)_log).Error(LanguageEmailTranslator.Instance["Browser.TheBrowserSettingsWereNotChanged"], true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }



        #endregion
        #region Override Methods
        /// <summary>
        /// No work on refresh; the settings fields are filled only from ViewLoaded.
        /// </summary>
        protected override void Refresh(RefreshType? refreshType = null)
        {

        }

        /// <summary>
        /// Fills the bound properties from the stored settings and preselects the colour in the
        /// view. Empty or null stored strings are replaced with built-in defaults, so the text
        /// boxes never start blank.
        /// </summary>
        protected override void ViewLoaded(object obj)
        {
            // The view is obtained with a non-throwing cast; if obj is not a ChatSettingsUC, the
            // colour preselection is skipped but the text fields are still filled.
            var view = obj as ChatSettingsUC;

            string userChatEmoj = null;
            string userChatLinkOne = null;
            string userChatLinkTwo = null;

            var userSettings = CurrentLoggedUser.GetUserSettings();



            userChatEmoj = userSettings.UserChatEmoji;
            if (view != null)
            {
                // Enum to brush to list index. Example: a stored Pink gives the brush #ffb3ba,
                // which GetIndex maps to 9, the tenth entry of ChatBackgroundBrushes. A stored
                // GhostWhite has no palette entry and ends up at index 0 (White).
                view.LiveBoxColor.SelectedIndex = GetIndex(GetBackgroundChatBrush(userSettings.UserChatBackgrounColorType));
            }

            userChatLinkOne = userSettings.UserChatLinkOne;
            userChatLinkTwo = userSettings.UserChatLinkTwo;


            // A null or empty stored emoji string falls to the else branch, where the default
            // emoji set is used.
            if (!string.IsNullOrEmpty(userChatEmoj))
            {

                ChatEmojiTextBox = userChatEmoj;
            }
            else
            {
                ChatEmojiTextBox = string.IsNullOrEmpty(userChatEmoj) ? "✈ 😇 😄 😂 😊 😞 😘 😅 ♥ ⚽ 🐍 🐙 👀 👽 💣 🌎 🌞 🔭 🕜   " +
                    "🔑 " : userChatEmoj;
            }

            // Each link falls back to the same placeholder text when its stored value is null or
            // empty.
            if (!string.IsNullOrEmpty(userChatLinkOne))
            {

                UserChatLinkOneTextBox = userChatLinkOne;
            }
            else
            {
                UserChatLinkOneTextBox = "www.chat-link.example";
            }
            if (!string.IsNullOrEmpty(userChatLinkTwo))
            {

                UserChatLinkTwoTextBox = userChatLinkTwo;
            }
            else
            {
                UserChatLinkTwoTextBox = "www.chat-link.example";
            }

            // Clears any cursor override left set, the same reset SaveCommandExecute does in its
            // finally block.
            _ = Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Nothing is released or saved on unload; unsaved edits stay only in this view model's
        /// fields.
        /// </summary>
        protected override void ViewUnloaded(object obj)
        {

        }
        public SolidColorBrush CurrentBackgroundChatBrush
        {
            get
            {
                return _currentBackgroundChatBrush;
            }
            set
            {
                _currentBackgroundChatBrush = value;
                OnPropertyChanged(nameof(CurrentBackgroundChatBrush));
            }
        }

        /// <summary>
        /// This is an iterator, so each enumeration yields new brush instances. That is why
        /// GetIndex and GetBackGroundColor compare Color values rather than references. The order
        /// here (14 entries, 0 to 13) must stay in step with the numbers returned by GetIndex.
        /// </summary>
        public IEnumerable<SolidColorBrush> ChatBackgroundBrushes
        {
            get
            {
                yield return new SolidColorBrush(Colors.White);
                yield return new SolidColorBrush(Colors.LightYellow);
                yield return new SolidColorBrush(Colors.AliceBlue);
                yield return new SolidColorBrush(Colors.OldLace);
                yield return new SolidColorBrush(Colors.Honeydew);
                yield return new SolidColorBrush(Colors.MistyRose);
                yield return new SolidColorBrush(Colors.Azure);
                yield return new SolidColorBrush(Colors.Lavender);
                yield return new SolidColorBrush(Colors.LavenderBlush);
                // The pastel hex colours are parsed with BrushConverter on every enumeration; the
                // same five literals appear in the mapping methods below and must match exactly.
                yield return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffb3ba");
                yield return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffdfba");
                yield return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffffba");
                yield return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#baffc9");
                yield return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#bae1ff");
            }
        }

        /// <summary>
        /// Turns a stored enum value into a brush. The enum and the palette differ: GhostWhite
        /// produces a brush that has no ChatBackgroundBrushes entry, and any value not listed falls
        /// back to White.
        /// </summary>
        private SolidColorBrush GetBackgroundChatBrush(ChatBackgrounColorType backgroundEmailBrush)
        {
            switch (backgroundEmailBrush)
            {
                case ChatBackgrounColorType.GhostWhite:
                    return new SolidColorBrush(Colors.GhostWhite);
                case ChatBackgrounColorType.White:
                    return new SolidColorBrush(Colors.White);
                case ChatBackgrounColorType.Pink:
                    // Pink, Orange, Yellow, Green and Blue map to the hex pastels, in the same
                    // order they appear at the end of the palette.
                    return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffb3ba"); ;

                case ChatBackgrounColorType.AliceBlue:
                    return new SolidColorBrush(Colors.AliceBlue);
                case ChatBackgrounColorType.LightYellow:
                    return new SolidColorBrush(Colors.LightYellow);
                case ChatBackgrounColorType.OldLace:
                    return new SolidColorBrush(Colors.OldLace);
                case ChatBackgrounColorType.Honeydew:
                    return new SolidColorBrush(Colors.Honeydew);
                case ChatBackgrounColorType.MistyRose:
                    return new SolidColorBrush(Colors.MistyRose);
                case ChatBackgrounColorType.Azure:
                    return new SolidColorBrush(Colors.Azure);
                case ChatBackgrounColorType.Lavender:
                    return new SolidColorBrush(Colors.Lavender);
                case ChatBackgrounColorType.LavenderBlush:
                    return new SolidColorBrush(Colors.LavenderBlush);
                case ChatBackgrounColorType.Orange:
                    return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffdfba"); ;
                case ChatBackgrounColorType.Yellow:
                    return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffffba");; ;
                case ChatBackgrounColorType.Green:
                    return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#baffc9");
                case ChatBackgrounColorType.Blue:
                    return (SolidColorBrush)new BrushConverter().ConvertFrom(@"#bae1ff");
                default:
                    // Reached for any enum value without its own case, including values cast from
                    // unlisted integers.
                    return new SolidColorBrush(Colors.White);
            }
        }

        /// <summary>
        /// Maps a brush to its position in ChatBackgroundBrushes so the view can preselect it. Colours are
        /// compared by value because ChatBackgroundBrushes creates fresh brushes each time. Any colour not in
        /// the palette falls through to 0, the White entry.
        /// </summary>
        private int GetIndex(SolidColorBrush backgroundEmailBrush)
        {
            var actualSoliedColorBrush = backgroundEmailBrush;

            if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.White).Color)
            {
                return 0;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.LightYellow).Color)
            {
                return 1;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.AliceBlue).Color)
            {
                return 2;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.OldLace).Color)
            {
                return 3;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.Honeydew).Color)
            {
                return 4;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.MistyRose).Color)
            {
                return 5;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.Azure).Color)
            {
                return 6;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.Lavender).Color)
            {
                return 7;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.LavenderBlush).Color)
            {
                return 8;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffb3ba")).Color)
            {
                return 9;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffdfba")).Color)
            {
                return 10;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffffba")).Color)
            {
                return 11;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#baffc9")).Color)
            {
                return 12;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#bae1ff")).Color)
            {
                return 13;
            }
            else
                return 0;
        }

        /// <summary>
        /// Reverse of GetBackgroundChatBrush: turns the brush chosen in the view into the enum
        /// that is stored. Matching is by Color value, checked top to bottom, and the first hit
        /// wins. A colour with no match, including one not in ChatBackgroundBrushes, is saved as White.
        /// </summary>
        private ChatBackgrounColorType GetBackGroundColor(SolidColorBrush newBackGroundColor)
        {

            var actualSoliedColorBrush = newBackGroundColor;
            // Reading Color here throws at once when the brush is null, before any comparison is
            // made.
            _ = actualSoliedColorBrush.Color;
            if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.White).Color)
            {
                return ChatBackgrounColorType.White;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.LightYellow).Color)
            {
                return ChatBackgrounColorType.LightYellow;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.AliceBlue).Color)
            {
                return ChatBackgrounColorType.AliceBlue;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.LightYellow).Color)
            {
                return ChatBackgrounColorType.LightYellow;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.OldLace).Color)
            {
                return ChatBackgrounColorType.OldLace;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.Honeydew).Color)
            {
                return ChatBackgrounColorType.Honeydew;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.MistyRose).Color)
            {
                return ChatBackgrounColorType.MistyRose;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.Azure).Color)
            {
                return ChatBackgrounColorType.Azure;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.Lavender).Color)
            {
                return ChatBackgrounColorType.Lavender;
            }
            else if (actualSoliedColorBrush.Color == new SolidColorBrush(Colors.LavenderBlush).Color)
            {
                return ChatBackgrounColorType.LavenderBlush;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffb3ba")).Color)
            {
                return ChatBackgrounColorType.Pink;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffdfba")).Color)
            {
                return ChatBackgrounColorType.Orange;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#ffffba")).Color)
            {
                return ChatBackgrounColorType.Yellow;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#baffc9")).Color)
            {
                return ChatBackgrounColorType.Green;
            }
            else if (actualSoliedColorBrush.Color == ((SolidColorBrush)new BrushConverter().ConvertFrom(@"#bae1ff")).Color)
            {
                return ChatBackgrounColorType.Blue;
            }
            else
                return ChatBackgrounColorType.White;
        }
        #endregion

        #region Helper methods




        #endregion



        /// <summary>
        /// Base-class hook reporting this panel's type; it returns PanelType.Calendar.
        /// </summary>
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.Calendar;
        }

        internal override string ReturnViewTitle()
        {
            // The title is looked up by key in the translator's current language; this key is a
            // calendar settings title.
            return LanguageEmailTranslator.Instance["Calendar.ViewTitle.CalendarGeneralSettings"];
        }
    }
}
