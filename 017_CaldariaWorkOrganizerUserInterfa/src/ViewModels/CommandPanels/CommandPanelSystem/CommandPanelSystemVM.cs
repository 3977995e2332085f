/*
 * Binds the system area's command panel: the constructor gives the shared base this panel's
 * control, the licence view to start with and a key, and each of the thirteen command properties
 * asks the base's NavigateCommand for a command bound to one system information-panel view type.
 * The panel keeps no state of its own.
 */
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelSystem
{
    /// <summary>
    /// Command panel of the system area: the licence, the database and the system settings of
    /// each area; it opens the licence the first time.
    /// </summary>
    internal class CommandPanelSystemVM : CommandPanelBaseVM, ICommandPanelSystemVM
    {
        /// <summary>
        /// LicenceUC is both the start view and the target of LicenceCommand.
        /// </summary>
        public CommandPanelSystemVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, INavigationManager navigationManager)
            : base(applicationAgent, manageObservableObject, navigationManager, typeof(CommandPanelSystemUC), typeof(LicenceUC), "CommandPanelSystem.SYSTEM")
        {
        }

        /// <summary>
        /// Getters re-evaluate NavigateCommand on every read, as no field caches the command.
        /// </summary>
        public ICommand LicenceCommand => NavigateCommand(typeof(LicenceUC));
        public ICommand DatabaseSettingsCommand => NavigateCommand(typeof(DatabaseSettingsUC));
        public ICommand DatabasePathsCommand => NavigateCommand(typeof(DatabasePathsUC));
        public ICommand DatabaseExportCommand => NavigateCommand(typeof(DatabaseExportUC));
        public ICommand PersonaliseCommand => NavigateCommand(typeof(PersonaliseUC));
        /// <summary>
        /// The settings commands each target a separate view type, one per settings page, rather
        /// than one view chosen by a parameter.
        /// </summary>
        public ICommand SettingsGeneralCommand => NavigateCommand(typeof(SettingsGeneralUC));
        public ICommand SettingsWorkTimeTemplateCommand => NavigateCommand(typeof(SettingsWorkTimeTemplateUC));
        public ICommand SettingsFreeDaysCommand => NavigateCommand(typeof(SettingsFreeDaysUC));
        public ICommand SettingsBinderCommand => NavigateCommand(typeof(SettingsBinderUC));
        public ICommand SettingsProjectCommand => NavigateCommand(typeof(SettingsProjectUC));
        public ICommand SettingsEmailCommand => NavigateCommand(typeof(SettingsEmailUC));
        public ICommand SettingsCalendarCommand => NavigateCommand(typeof(SettingsCalendarUC));
        public ICommand SettingsApplicationCommand => NavigateCommand(typeof(SettingsApplicationUC));
    }
}
