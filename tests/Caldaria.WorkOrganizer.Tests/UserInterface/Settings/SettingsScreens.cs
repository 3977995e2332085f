using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Input;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.Data;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Settings
{
    /// <summary>
    /// The settings, system and maintain view models as the UI container makes them, on the
    /// business layer's own managers of the program's default start.
    /// </summary>
    internal sealed class SettingsScreens : IDisposable
    {
        private readonly ProgramStart _start;

        public SettingsScreens()
        {
            ApplicationAgent.Answer("get_CurrentUserRole", arguments => UserRole.Service);
            _start = new ProgramStart(applicationAgent: ApplicationAgent.Object);
        }

        public IManageDatabase ManageDatabase => _start.ManageDatabase;

        public IManageConfiguration ManageConfiguration => Container.Resolve<IManageConfiguration>();

        public IContainer Container => _start.Container;

        public TestDouble<IApplicationAgent> ApplicationAgent { get; } = new TestDouble<IApplicationAgent>();

        /// <summary>
        /// The messages the view models log, each after its level.
        /// </summary>
        public List<string> Logged { get; } = new List<string>();

        /// <summary>
        /// Makes the view model named, handing it each constructor parameter by its type: the
        /// managers, the application agent, the log and a do-nothing observable object.
        /// </summary>
        public object Create(string viewModel, params object[] others)
        {
            Type type = typeof(WorkOrganizer.UserInterface.Common.HelperAutostart).Assembly.GetType("Caldaria.WorkOrganizer.UserInterface.ViewModels." + viewModel, true);
            ConstructorInfo constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)[0];
            var log = new TestDouble<ILog>();
            foreach (var level in new[] { "Info", "Warning", "Error" })
            {
                log.Answer(level, arguments => { Logged.Add(level + ": " + arguments[0]); return null; });
            }
            var arguments = new List<object>();
            foreach (ParameterInfo parameter in constructor.GetParameters())
            {
                Type parameterType = parameter.ParameterType;
                object argument =
                    parameterType == typeof(IApplicationAgent) ? ApplicationAgent.Object :
                    parameterType == typeof(ILog) ? log.Object :
                    parameterType == typeof(IManageObservableObject) ? new TestDouble<IManageObservableObject>().Object :
                    Array.Find(others, other => parameterType.IsInstanceOfType(other)) ?? Container.Resolve(parameterType);
                arguments.Add(argument);
            }
            return constructor.Invoke(arguments.ToArray());
        }

        /// <summary>
        /// Runs the private method of a view model that its command runs.
        /// </summary>
        public static object Run(object viewModel, string method, params object[] arguments)
        {
            return viewModel.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewModel, arguments);
        }

        public static T Get<T>(object viewModel, string property) => (T)viewModel.GetType().GetProperty(property).GetValue(viewModel);

        public static void Set(object viewModel, string property, object value) => viewModel.GetType().GetProperty(property).SetValue(viewModel, value);

        /// <summary>
        /// A WPF stand-in of the test data (Data/SQLiteDatabases.cs), made by its name.
        /// </summary>
        public static object StandIn(string type) => Activator.CreateInstance(Type.GetType(type + ", PresentationFramework", true));

        /// <summary>
        /// A view as its view model reads it: made without its XAML (which needs WPF), each named
        /// element of a PresentationFramework type a stand-in.
        /// </summary>
        public static object View(Type viewType)
        {
            object shown = FormatterServices.GetUninitializedObject(viewType);
            foreach (FieldInfo element in viewType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(field => field.FieldType.Assembly.GetName().Name == "PresentationFramework"))
            {
                element.SetValue(shown, Activator.CreateInstance(element.FieldType));
            }
            return shown;
        }

        /// <summary>
        /// Runs the view model's load command as its view's Loaded does, in a stand-in navigation
        /// panel; returns the view's tree of teams, TreeViewTeams.
        /// </summary>
        public object LoadTeamTree(object viewModel, Type view)
        {
            object shown = View(view);
            ApplicationAgent.Answer("get_NavigationPanel", arguments => StandIn("System.Windows.Controls.UserControl"));
            Get<ICommand>(viewModel, "ViewLoadedCommand").Execute(shown);
            return shown.GetType().GetField("TreeViewTeams", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shown);
        }

        /// <summary>
        /// Calls the event handler as its control raises the routed event: the control as the
        /// sender, and the event's arguments.
        /// </summary>
        public static void Raise(object handlerOwner, string handler, object control) => handlerOwner.GetType().GetMethod(handler).Invoke(handlerOwner, new[] { control, Activator.CreateInstance(Type.GetType("System.Windows.RoutedEventArgs, PresentationCore", true)) });

        /// <summary>
        /// Drops files, written to the working directory, onto an attachment list (a stand-in
        /// ListView) whose Drop event the view hooks to the view model's TextBox_Drop.
        /// </summary>
        public static void Drop(object viewModel, params string[] files)
        {
            string[] paths = files.Select(file => System.IO.Path.Combine(Environment.CurrentDirectory, file)).ToArray();
            foreach (string path in paths)
            {
                System.IO.File.WriteAllText(path, "the dropped file");
            }
            object drop = Activator.CreateInstance(typeof(System.Windows.DragEventArgs));
            Set(drop, "Data", new System.Windows.DataObject(System.Windows.DataFormats.FileDrop, paths));
            viewModel.GetType().GetMethod("TextBox_Drop").Invoke(viewModel, new[] { StandIn("System.Windows.Controls.ListView"), drop });
        }

        /// <summary>
        /// Runs the command of a view model that its view binds, with the parameter the view hands
        /// it.
        /// </summary>
        public static void Execute(object viewModel, string command, object parameter = null) => Get<ICommand>(viewModel, command).Execute(parameter);

        /// <summary>
        /// Runs a command of a screen that lists its records in a ListView, with the view's list
        /// (a stand-in) as the command's parameter, as the view hands it on.
        /// </summary>
        public static void ExecuteWithItsListView(object viewModel, string command) => Execute(viewModel, command, StandIn("System.Windows.Controls.ListView"));

        public long AddUser(string login, UserRole role = UserRole.Simple, string password = null) => _start.AddUser(login, password, role);

        public WorkOrganizer.BusinessLayout.Contracts.IDatabaseClient NewClient() => _start.NewClient();

        public void Dispose() => _start.Dispose();
    }
}
