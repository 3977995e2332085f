/*
 * Registers the WorkOrganizer user interface's shell services, view models and user controls with
 * an Autofac ContainerBuilder, so that they can later be created through constructor injection.
 * Register makes a single pass of RegisterType calls that only records entries. Nothing is
 * constructed until a container built from this builder resolves a service, and a constructor
 * parameter that has no registration only surfaces as an error at that point. View models are
 * exposed through their interfaces, while user controls are exposed under their own concrete
 * class. Entries without a lifetime modifier produce a new object on every resolve, and entries
 * marked InstancePerLifetimeScope are shared within one lifetime scope.
 */
using Autofac;
using MvvmDialogs;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Alarm;
using Caldaria.WorkOrganizer.UserInterface.Common.EventManager;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Log;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation;
using Caldaria.WorkOrganizer.UserInterface.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Shutdown;
using Caldaria.WorkOrganizer.UserInterface.Common.Skins;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBrowser;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.Intro;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using Caldaria.WorkOrganizer.UserInterface.UserControls;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBrowser;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;      
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.UserControls.Intro;
using Caldaria.WorkOrganizer.UserInterface.UserControls.MenuPanel.Settings;
using Caldaria.WorkOrganizer.UserInterface.ViewModels;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBrowser;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMain;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.Intro;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.MenuPanel.Settings;

namespace Caldaria.WorkOrganizer.UserInterface
{
    /// <summary>
    /// Static holder with no fields or state of its own. Register must run on a builder before that
    /// builder's Build call, because the resulting container contains only what had been registered
    /// by then.
    /// </summary>
    public static class Installer
    {
        /// <summary>
        /// Adds every registration in one pass and returns nothing. The order of the lines does not
        /// matter for wiring, because Autofac matches constructor parameters at resolve time, so a
        /// type may appear after the components that depend on it. Calling Register twice on one
        /// builder records each entry twice. A single resolve then uses the last registration,
        /// while an IEnumerable of that service yields both.
        /// </summary>
        public static void Register(ContainerBuilder containerBuilder)
        {
            // This entry has no lifetime modifier, so Autofac's default of one instance per
            // dependency applies. If two view models each ask for IDialogService, they receive two
            // separate DialogService objects.
            containerBuilder.RegisterType<DialogService>().As<IDialogService>();
            // The namespace prefix names the Log class inside Common.Log explicitly. Log is shared
            // per lifetime scope, so every component resolved in the same scope that asks for ILog
            // receives the same Log instance.
            containerBuilder.RegisterType<Common.Log.Log>().As<ILog>().InstancePerLifetimeScope();
            // The intro view model and its control are both per scope. Repeated resolves within
            // one scope return the objects created the first time rather than fresh ones.
            containerBuilder.RegisterType<IntroVM>().As<IIntroVM>().InstancePerLifetimeScope();
            // Registering a control As its own class means it can only be resolved as IntroUC.
            // Requesting it by a base class or by an interface it implements fails unless some
            // other registration provides that service. The same applies to every control
            // registered this way below.
            containerBuilder.RegisterType<IntroUC>().As<IntroUC>().InstancePerLifetimeScope();
            // The title, menu and navigation panel view models are shared per scope. The footer,
            // information panel and main window view models that follow are built anew on each
            // resolve.
            containerBuilder.RegisterType<TitlePanelVM>().As<ITitlePanelVM>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<MenuPanelVM>().As<IMenuPanelVM>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<NavigationPanelVM>().As<INavigationPanelVM>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<FooterPanelVM>().As<IFooterPanelVM>();
            containerBuilder.RegisterType<InformationPanelVM>().As<IInformationPanelVM>();
            // MainWindowVM is created per dependency, but a per-dependency component that takes a
            // per-scope service receives that scope's shared instance. A new MainWindowVM
            // therefore never gets private copies of the panel view models registered per scope
            // above.
            containerBuilder.RegisterType<MainWindowVM>().As<IMainWindowVM>();
            // CommandPanelVM is one per scope. Resolving ICommandPanelVM twice in the same scope
            // yields one object, whereas resolving IFooterPanelVM twice yields two.
            containerBuilder.RegisterType<CommandPanelVM>().As<ICommandPanelVM>().InstancePerLifetimeScope();
            // There is one NavigationManager per lifetime scope. Components resolved in different
            // scopes get different managers and do not share whatever state a manager keeps.
            containerBuilder.RegisterType<NavigationManager>().As<INavigationManager>().InstancePerLifetimeScope();
            // From here on, registrations mostly come in pairs: a control under its concrete type
            // and a view model under its interface. Both are created per dependency unless the
            // line adds InstancePerLifetimeScope.
            containerBuilder.RegisterType<ManageUsersUC>().As<ManageUsersUC>();
            containerBuilder.RegisterType<ManageUsersVM>().As<IManageUsersVM>();
            containerBuilder.RegisterType<PermissionsVM>().As<IPermissionsVM>();
            containerBuilder.RegisterType<PermissionsUC>().As<PermissionsUC>();
            // The shutdown manager and the skin translator that follows are each one per scope.
            // Any per-scope component that takes one of them holds the shared instance for as long
            // as the scope lives.
            containerBuilder.RegisterType<ManageShutdown>().As<IManageShutdown>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<SkinTranslator>().As<SkinTranslator>().InstancePerLifetimeScope();
            // The test controls and their view model use the default lifetime, so each request
            // builds a new object.
            containerBuilder.RegisterType<UserControlTest1VM>().As<IUserControlTest1VM>();
            containerBuilder.RegisterType<UserControlTest1UC>().As<UserControlTest1UC>();
            containerBuilder.RegisterType<UserControlTest2UC>().As<UserControlTest2UC>();
            // The default command panel pair is built fresh on every resolve, unlike the general
            // CommandPanelVM, which is shared per scope.
            containerBuilder.RegisterType<CommandPanelDefaultUC>().As<CommandPanelDefaultUC>();
            containerBuilder.RegisterType<CommandPanelDefaultVM>().As<ICommandPanelDefaultVM>();
            // Like the other command panel pairs, the system panel's control and view model are
            // registered per dependency.
            containerBuilder.RegisterType<CommandPanelSystemUC>().As<CommandPanelSystemUC>();
            containerBuilder.RegisterType<CommandPanelSystemVM>().As<ICommandPanelSystemVM>();
            // Licence, database settings, database export and personalise screens follow the same
            // control-plus-interface pattern with the default lifetime.
            containerBuilder.RegisterType<LicenceUC>().As<LicenceUC>();
            containerBuilder.RegisterType<LicenceVM>().As<ILicenceVM>();
            containerBuilder.RegisterType<DatabaseSettingsUC>().As<DatabaseSettingsUC>();
            containerBuilder.RegisterType<DatabaseSettingsVM>().As<IDatabaseSettingsVM>();
            containerBuilder.RegisterType<DatabaseExportUC>().As<DatabaseExportUC>();
            containerBuilder.RegisterType<DatabaseExportVM>().As<IDatabaseExportVM>();
            containerBuilder.RegisterType<PersonaliseUC>().As<PersonaliseUC>();
            containerBuilder.RegisterType<PersonaliseVM>().As<IPersonaliseVM>();
            // GenerateLicenceKeyUC is registered on its own, so its constructor parameters, if
            // any, must be satisfied by other entries in this builder.
            containerBuilder.RegisterType<GenerateLicenceKeyUC>().As<GenerateLicenceKeyUC>();
            // The change-password pair is created per dependency, so each request builds new
            // instances of both.
            containerBuilder.RegisterType<ChangePasswordUC>().As<ChangePasswordUC>();
            containerBuilder.RegisterType<ChangePasswordVM>().As<IChangePasswordVM>();
            // The maintain command panel is registered per dependency, with no shared state
            // between resolves.
            containerBuilder.RegisterType<CommandPanelMaintainUC>().As<CommandPanelMaintainUC>();
            containerBuilder.RegisterType<CommandPanelMaintainVM>().As<ICommandPanelMaintainVM>();
            // AlarmUC and IAlarmVM are one per scope, while each resolve of IManageAlarm on the
            // next line but one gets a new ManageAlarm. A per-scope component that takes
            // IManageAlarm keeps the instance it received at construction for the whole life of
            // the scope.
            containerBuilder.RegisterType<AlarmUC>().As<AlarmUC>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<AlarmVM>().As<IAlarmVM>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<ManageAlarm>().As<IManageAlarm>();
            // The event manager is one per lifetime scope. Components resolved from different
            // scopes therefore receive different ManageEventManager objects.
            containerBuilder.RegisterType<ManageEventManager>().As<IManageEventManager>().InstancePerLifetimeScope();
            // Both the InformationPanelMaintain and the InformationPanelMain namespaces contain a
            // class named OrganisationUC, and both are imported above. The simple name would
            // therefore be ambiguous, so the full names are written out here and in the next
            // entries. The two types are distinct services, so neither registration replaces the
            // other.
            containerBuilder.RegisterType<UserControls.InformationPanels.InformationPanelMaintain.OrganisationUC>().As<UserControls.InformationPanels.InformationPanelMaintain.OrganisationUC>();
            // The view model is registered under the IOrganisationVM of the
            // InformationPanelMaintain namespace. A constructor asking for the
            // InformationPanelMain interface of the same name is served only by the entry a few
            // lines below.
            containerBuilder.RegisterType<ViewModels.InformationPanels.InformationPanelMaintain.OrganisationVM>().As<Interfaces.InformationPanels.InformationPanelMaintain.IOrganisationVM>();
            // The main command panel pair and the profile pair use the default lifetime.
            containerBuilder.RegisterType<CommandPanelMainUC>().As<CommandPanelMainUC>();
            containerBuilder.RegisterType<CommandPanelMainVM>().As<ICommandPanelMainVM>();
            containerBuilder.RegisterType<MyProfileUC>().As<MyProfileUC>();
            containerBuilder.RegisterType<MyProfileVM>().As<IMyProfileVM>();
            // This is the InformationPanelMain counterpart of the organisation pair, again fully
            // qualified to pick the right same-named types.
            containerBuilder.RegisterType<UserControls.InformationPanels.InformationPanelMain.OrganisationUC>().As<UserControls.InformationPanels.InformationPanelMain.OrganisationUC>();
            containerBuilder.RegisterType<ViewModels.InformationPanels.InformationPanelMain.OrganisationVM>().As<Interfaces.InformationPanels.InformationPanelMain.IOrganisationVM>();
            // The general, presence, free days and work time template settings screens all follow
            // the control-plus-interface pattern, with a new object per resolve.
            containerBuilder.RegisterType<SettingsGeneralUC>().As<SettingsGeneralUC>();
            containerBuilder.RegisterType<SettingsGeneralVM>().As<ISettingsGeneralVM>();
            containerBuilder.RegisterType<PresenceUC>().As<PresenceUC>();
            containerBuilder.RegisterType<PresenceVM>().As<IPresenceVM>();
            containerBuilder.RegisterType<SettingsFreeDaysUC>().As<SettingsFreeDaysUC>();
            containerBuilder.RegisterType<SettingsFreeDaysVM>().As<ISettingsFreeDaysVM>();
            containerBuilder.RegisterType<SettingsWorkTimeTemplateUC>().As<SettingsWorkTimeTemplateUC>();
            containerBuilder.RegisterType<SettingsWorkTimeTemplateVM>().As<ISettingsWorkTimeTemplateVM>();
            // The work time, cost carrier and absence screens are registered per dependency.
            containerBuilder.RegisterType<WorktimeUC>().As<WorktimeUC>();
            containerBuilder.RegisterType<WorktimeVM>().As<IWorktimeVM>();
            containerBuilder.RegisterType<CosttragersUC>().As<CosttragersUC>();
            containerBuilder.RegisterType<CosttragersVM>().As<ICosttragersVM>();
            containerBuilder.RegisterType<AbsenceAbsenceUC>().As<AbsenceAbsenceUC>();
            containerBuilder.RegisterType<AbsenceAbsenceVM>().As<IAbsenceAbsenceVM>();
            containerBuilder.RegisterType<AbsenceRequestsUC>().As<AbsenceRequestsUC>();
            containerBuilder.RegisterType<AbsenceRequestsVM>().As<IAbsenceRequestsVM>();
            containerBuilder.RegisterType<AbsenceYearViewsUC>().As<AbsenceYearViewsUC>();
            containerBuilder.RegisterType<AbsenceYearViewsVM>().As<IAbsenceYearViewsVM>();
            // Only the view model is shared here. Each resolve of CommandPanelBinderUC builds a
            // new control, while ICommandPanelBinderVM stays as one instance per scope.
            containerBuilder.RegisterType<CommandPanelBinderUC>().As<CommandPanelBinderUC>();
            containerBuilder.RegisterType<CommandPanelBinderVM>().As<ICommandPanelBinderVM>().InstancePerLifetimeScope();
            // News and the binder screens below use the default lifetime, so opening one twice
            // produces two view model instances.
            containerBuilder.RegisterType<NewsUC>().As<NewsUC>();
            containerBuilder.RegisterType<NewsVM>().As<INewsVM>();
            containerBuilder.RegisterType<BindersBindersUC>().As<BindersBindersUC>();
            containerBuilder.RegisterType<BindersBindersVM>().As<IBindersBindersVM>();
            containerBuilder.RegisterType<BindersMyBindersUC>().As<BindersMyBindersUC>();
            containerBuilder.RegisterType<BindersMyBindersVM>().As<IBindersMyBindersVM>();
            containerBuilder.RegisterType<BindersRequestsUC>().As<BindersRequestsUC>();
            containerBuilder.RegisterType<BindersRequestsVM>().As<IBindersRequestsVM>();
            // The binder and project settings pairs are registered per dependency.
            containerBuilder.RegisterType<SettingsBinderUC>().As<SettingsBinderUC>();
            containerBuilder.RegisterType<SettingsBinderVM>().As<ISettingsBinderVM>();
            containerBuilder.RegisterType<SettingsProjectUC>().As<SettingsProjectUC>();
            containerBuilder.RegisterType<SettingsProjectVM>().As<ISettingsProjectVM>();
            containerBuilder.RegisterType<BindersRequestsToMeUC>().As<BindersRequestsToMeUC>();
            containerBuilder.RegisterType<BindersRequestsToMeVM>().As<IBindersRequestsToMeVM>();
            // The binder settings pair uses the default lifetime, like the binder screens above.
            containerBuilder.RegisterType<BinderSettingsUC>().As<BinderSettingsUC>();
            containerBuilder.RegisterType<BinderSettingsVM>().As<IBinderSettingsVM>();
            // This mirrors the binder panel. The control is new on every resolve, and
            // ICommandPanelProjectVM is one per scope.
            containerBuilder.RegisterType<CommandPanelProjectUC>().As<CommandPanelProjectUC>();
            containerBuilder.RegisterType<CommandPanelProjectVM>().As<ICommandPanelProjectVM>().InstancePerLifetimeScope();
            // Project settings and the project list screens are built fresh for each request.
            containerBuilder.RegisterType<ProjectSettingsUC>().As<ProjectSettingsUC>();
            containerBuilder.RegisterType<ProjectSettingsVM>().As<IProjectSettingsVM>();
            containerBuilder.RegisterType<ProjectsProjectsUC>().As<ProjectsProjectsUC>();
            containerBuilder.RegisterType<ProjectsProjectsVM>().As<IProjectsProjectsVM>();
            containerBuilder.RegisterType<ProjectsMyRequestsUC>().As<ProjectsMyRequestsUC>();
            // ProjectsMyRequestsVM is exposed only under IProjectMyRequestsVM. A constructor must
            // ask for exactly that interface to receive it.
            containerBuilder.RegisterType<ProjectsMyRequestsVM>().As<IProjectMyRequestsVM>();
            // The six project controls in this group have no view model registered in this method.
            // Whatever their constructors take must come from other registrations, or resolution
            // throws when they are requested.
            containerBuilder.RegisterType<ProjectSupportUC>().As<ProjectSupportUC>();
            containerBuilder.RegisterType<ProjectMyWorkspaceUC>().As<ProjectMyWorkspaceUC>();
            containerBuilder.RegisterType<ProjectPlanningUC>().As<ProjectPlanningUC>();
            containerBuilder.RegisterType<ProjectDashboardUC>().As<ProjectDashboardUC>();
            containerBuilder.RegisterType<ProjectHelpDeskUC>().As<ProjectHelpDeskUC>();
            containerBuilder.RegisterType<ProjectPlanningReportUC>().As<ProjectPlanningReportUC>();
            // Requests-to-me, my-projects, versions and sprints complete the project section with
            // per-dependency pairs.
            containerBuilder.RegisterType<ProjectsRequestsToMeUC>().As<ProjectsRequestsToMeUC>();
            containerBuilder.RegisterType<ProjectsRequestsToMeVM>().As<IProjectRequestsToMeVM>();
            containerBuilder.RegisterType<ProjectsMyProjectsUC>().As<ProjectsMyProjectsUC>();
            containerBuilder.RegisterType<ProjectsMyProjectsVM>().As<IProjectsMyProjectsVM>();
            containerBuilder.RegisterType<ProjectVersionsUC>().As<ProjectVersionsUC>();
            containerBuilder.RegisterType<ProjectVersionsVM>().As<IProjectVersionsVM>();
            containerBuilder.RegisterType<ProjectSprintsUC>().As<ProjectSprintsUC>();
            containerBuilder.RegisterType<ProjectSprintsVM>().As<IProjectSprintsVM>();
            // The email control and its view model are both per scope. Every request in the same
            // scope returns the same two objects, and any data they hold is kept between requests.
            containerBuilder.RegisterType<EmailUC>().As<EmailUC>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<EmailVM>().As<IEmailVM>().InstancePerLifetimeScope();
            // The email settings, permission, rule, autoreply, contact and visiting card screens
            // are all per dependency, so each request builds a new pair.
            containerBuilder.RegisterType<EmailGeneralSettingsUC>().As<EmailGeneralSettingsUC>();
            containerBuilder.RegisterType<EmailGeneralSettingsVM>().As<IEmailGeneralSettingsVM>();
            containerBuilder.RegisterType<EmailAccountSettingsUC>().As<EmailAccountSettingsUC>();
            containerBuilder.RegisterType<EmailAccountSettingsVM>().As<IEmailAccountSettingsVM>();
            containerBuilder.RegisterType<EmailSignatureSettingsUC>().As<EmailSignatureSettingsUC>();
            containerBuilder.RegisterType<EmailSignatureSettingsVM>().As<IEmailSignatureSettingsVM>();
            containerBuilder.RegisterType<SettingsEmailUC>().As<SettingsEmailUC>();
            containerBuilder.RegisterType<SettingsEmailVM>().As<ISettingsEmailVM>();
            containerBuilder.RegisterType<EmailAccountPermissionsUC>().As<EmailAccountPermissionsUC>();
            containerBuilder.RegisterType<EmailAccountPermissionsVM>().As<IEmailAccountPermissionsVM>();
            containerBuilder.RegisterType<EmailRulesSettingsUC>().As<EmailRulesSettingsUC>();
            containerBuilder.RegisterType<EmailRulesSettingsVM>().As<IEmailRulesSettingsVM>();
            containerBuilder.RegisterType<EmailAutoreplaySettingsUC>().As<EmailAutoreplaySettingsUC>();
            containerBuilder.RegisterType<EmailAutoreplaySettingsVM>().As<IEmailAutoreplaySettingsVM>();
            containerBuilder.RegisterType<EmailContactsUC>().As<EmailContactsUC>();
            containerBuilder.RegisterType<EmailContactsVM>().As<IEmailContactsVM>();
            containerBuilder.RegisterType<EmailVisitscardsSettingsUC>().As<EmailVisitscardsSettingsUC>();
            containerBuilder.RegisterType<EmailVisitscardsSettingsVM>().As<IEmailVisitscardsSettingsVM>();
            // The calendar control and view model are per scope. Resolving ICalendarVM twice in
            // one scope returns a single object, while resolving ICalendarPermissionsVM twice
            // returns two.
            containerBuilder.RegisterType<CalendarUC>().As<CalendarUC>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<CalendarVM>().As<ICalendarVM>().InstancePerLifetimeScope();
            // Both calendar partial views are shared per scope as well, and no separate view model
            // is registered for them here.
            containerBuilder.RegisterType<CalendarViewPartialUC>().As<CalendarViewPartialUC>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<CalendarPlanningViewPartialUC>().As<CalendarPlanningViewPartialUC>().InstancePerLifetimeScope();
            // The calendar permissions, contacts, rooms, settings and notes screens use the
            // default lifetime.
            containerBuilder.RegisterType<CalendarPermissionsUC>().As<CalendarPermissionsUC>();
            containerBuilder.RegisterType<CalendarPermissionsVM>().As<ICalendarPermissionsVM>();
            containerBuilder.RegisterType<CalendarContactsUC>().As<CalendarContactsUC>();
            containerBuilder.RegisterType<CalendarContactsVM>().As<ICalendarContactsVM>();
            containerBuilder.RegisterType<CalendarRoomsUC>().As<CalendarRoomsUC>();
            containerBuilder.RegisterType<CalendarRoomsVM>().As<ICalendarRoomsVM>();
            containerBuilder.RegisterType<SettingsCalendarUC>().As<SettingsCalendarUC>();
            containerBuilder.RegisterType<SettingsCalendarVM>().As<ISettingsCalendarVM>();
            containerBuilder.RegisterType<CalendarGeneralSettingsUC>().As<CalendarGeneralSettingsUC>();
            containerBuilder.RegisterType<CalendarGeneralSettingsVM>().As<ICalendarGeneralSettingsVM>();
            containerBuilder.RegisterType<CalendarNotesUC>().As<CalendarNotesUC>();
            containerBuilder.RegisterType<CalendarNotesVM>().As<ICalendarNotesVM>();
            // The application section starts here. Its command panel pair is per dependency,
            // unlike the binder and project panels above.
            containerBuilder.RegisterType<CommandPanelApplicationUC>().As<CommandPanelApplicationUC>();
            containerBuilder.RegisterType<CommandPanelApplicationVM>().As<ICommandPanelApplicationVM>();
            containerBuilder.RegisterType<ApplicationManagerUC>().As<ApplicationManagerUC>();
            containerBuilder.RegisterType<ApplicationManagerVM>().As<IApplicationManagerVM>();
            containerBuilder.RegisterType<ApplicationApplicationsUC>().As<ApplicationApplicationsUC>();
            containerBuilder.RegisterType<ApplicationApplicationsVM>().As<IApplicationApplicationsVM>();
            containerBuilder.RegisterType<SettingsApplicationUC>().As<SettingsApplicationUC>();
            containerBuilder.RegisterType<SettingsApplicationVM>().As<ISettingsApplicationVM>();
            // The two application partial views are registered as controls only, with no view
            // model of their own in this method.
            containerBuilder.RegisterType<ApplicationEditViewPartialUC>().As<ApplicationEditViewPartialUC>();
            containerBuilder.RegisterType<ApplicationShowDocumentationViewPartialUC>().As<ApplicationShowDocumentationViewPartialUC>();
            // The application settings and request screens are built anew on each resolve.
            containerBuilder.RegisterType<ApplicationSettingsUC>().As<ApplicationSettingsUC>();
            containerBuilder.RegisterType<ApplicationSettingsVM>().As<IApplicationSettingsVM>();
            containerBuilder.RegisterType<ApplicationMyRequestsUC>().As<ApplicationMyRequestsUC>();
            containerBuilder.RegisterType<ApplicationMyRequestsVM>().As<IApplicationMyRequestsVM>();
            containerBuilder.RegisterType<ApplicationRequestsToMeUC>().As<ApplicationRequestsToMeUC>();
            containerBuilder.RegisterType<ApplicationRequestsToMeVM>().As<IApplicationRequestsToMeVM>();
            // The passwords pair follows the default lifetime, so nothing is shared between
            // resolves.
            containerBuilder.RegisterType<ApplicationPasswordsUC>().As<ApplicationPasswordsUC>();
            containerBuilder.RegisterType<ApplicationPasswordsVM>().As<IApplicationPasswordsVM>();
            // The eye saver control and view model are per scope, so every part of one scope that
            // requests them works on the same pair.
            containerBuilder.RegisterType<ApplicationEyeSaverUC>().As<ApplicationEyeSaverUC>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<ApplicationEyeSaverVM>().As<IApplicationEyeSaverVM>().InstancePerLifetimeScope();
            // The notification pair is created fresh for each request.
            containerBuilder.RegisterType<ApplicationNotificationUC>().As<ApplicationNotificationUC>();
            containerBuilder.RegisterType<ApplicationNotificationVM>().As<IApplicationNotificationVM>();
            containerBuilder.RegisterType<BrowserUC>().As<BrowserUC>();
            // The interface is fully qualified, which ties this entry to the IBrowserVM of the
            // InformationPanelSystem namespace. A constructor asking for a same-named interface
            // from another namespace is not matched by this registration.
            containerBuilder.RegisterType<BrowserVM>().As<Interfaces.InformationPanels.InformationPanelSystem.IBrowserVM>();
            // The browser general and website settings pairs are per dependency.
            containerBuilder.RegisterType<BrowserGeneralSettingsUC>().As<BrowserGeneralSettingsUC>();
            containerBuilder.RegisterType<BrowserGeneralSettingsVM>().As<IBrowserGeneralSettingsVM>();
            containerBuilder.RegisterType<BrowserWebsitesSettingsUC>().As<BrowserWebsitesSettingsUC>();
            containerBuilder.RegisterType<BrowserWebsitesSettingsVM>().As<IBrowserWebsitesSettingsVM>();
            // The chat control and view model are both one per scope, while the chat settings
            // screens that follow are per dependency.
            containerBuilder.RegisterType<ChatUC>().As<ChatUC>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<ChatVM>().As<IChatVM>().InstancePerLifetimeScope();
            containerBuilder.RegisterType<ChatSettingsUC>().As<ChatSettingsUC>();
            containerBuilder.RegisterType<ChatSettingsVM>().As<IChatSettingsVM>();
            containerBuilder.RegisterType<ChatGeneralSettingsUC>().As<ChatGeneralSettingsUC>();
            containerBuilder.RegisterType<ChatGeneralSettingsVM>().As<IChatGeneralSettingsVM>();
            containerBuilder.RegisterType<ChatRoomsSettingsUC>().As<ChatRoomsSettingsUC>();
            containerBuilder.RegisterType<ChatRoomsSettingsVM>().As<IChatRoomsSettingsVM>();
            // There is one plugin manager per lifetime scope, shared by every component in that
            // scope that requests IManagePlugins.
            containerBuilder.RegisterType<ManagePlugins>().As<IManagePlugins>().InstancePerLifetimeScope();
            // The database paths and change-database screens use the default lifetime, with a new
            // object on each resolve.
            containerBuilder.RegisterType<DatabasePathsUC>().As<DatabasePathsUC>();
            containerBuilder.RegisterType<DatabasePathsVM>().As<IDatabasePathsVM>();
            containerBuilder.RegisterType<ChangeDatabaseUC>().As<ChangeDatabaseUC>();
            containerBuilder.RegisterType<ChangeDatabaseVM>().As<IChangeDatabaseVM>();
            // The general settings pair is registered per dependency.
            containerBuilder.RegisterType<GeneralSettingsUC>().As<GeneralSettingsUC>();
            containerBuilder.RegisterType<GeneralSettingsVM>().As<IGeneralSettingsVM>();
            // The final entry registers the feed newspaper pair, also with the default lifetime.
            containerBuilder.RegisterType<FeedNewspaperUC>().As<FeedNewspaperUC>();
            containerBuilder.RegisterType<FeedNewspaperVM>().As<IFeedNewspaperVM>();
        }
    }
}
