/*
 * Backs the navigation panel with alarm flags, one active flag per navigation button and a call
 * that sets them all inactive. It also holds a text box value, one execute method per destination
 * and the observable collection of button view models. Some execute methods take a navigation
 * parameter.
 */
using System.Collections.ObjectModel;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces
{
    public interface INavigationPanelVM
    {
        bool IsAlarmOn { get; set; }
        bool IsEmailAlarmOn { get; set; }

        bool IsMainButtonActive { get; set; }
        bool IsBinderButtonActive { get; set; }
        bool IsProjectButtonActive { get; set; }
        bool IsAutomateButtonActive { get; set; }
        bool IsChatButtonActive { get; set; }
        bool IsBrowserButtonActive { get; set; }
        bool IsMaintainButtonActive { get; set; }
        bool IsSystemButtonActive { get; set; }
        bool IsAlarmButtonActive { get; set; }
        bool IsApplicationButtonActive { get; set; }
        bool IsEmailButtonActive { get; set; }
        bool IsCalendarButtonActive { get; set; }


        void SetAllNavigationButtonsOnInactive(bool commandPanelInactive = true);

        string NavigationTextBox { get; set; }

        void SystemCommandExecute();
        void MainCommandExecute();
        void MaintainCommandExecute();
        void BrowserCommandExecute();
        void BinderCommandExecute(IMyBindersParameter myBindersParameter = null);
        /// <summary>
        /// A call with no arguments binds to this parameterless overload, because C# prefers a
        /// method that needs no default values. The overload below runs only when an argument, even
        /// null, is passed.
        /// </summary>
        void ProjectCommandExecute();
        void ProjectCommandExecute(IMyProjectsParameter myProjectsParameter = null); //general method ProjectCommandExecute
        void EmailCommandExecute();
        /// <summary>
        /// As with the project overloads, this one is reached only when a parameter argument is
        /// given.
        /// </summary>
        void EmailCommandExecute(IMyEmailParameter myEmailParameter = null);
        void CalendarCommandExecute();
        void ChatCommandExecute(IMyChatParameter mychatParameter = null);
        /// <summary>
        /// A call without arguments picks this overload over the one above with a defaulted
        /// parameter.
        /// </summary>
        void ChatCommandExecute();
        void ApplicationsCommandExecute();
        void CalendarCommandExecute(IMyCalendarMeetingParameter myCalendarMeetingParameter = null);

        bool IsCalendarRedAlarmOn { get; set; }
        bool IsCalendarOrangeAlarmOn { get; set; }
        bool IsCalendarGreenAlarmOn { get; set; }
        bool IsChatGreenAlarmOn { get; set; }
        ObservableCollection<INavigationButtonVM> NavigationButtons { get; }
    }
}
