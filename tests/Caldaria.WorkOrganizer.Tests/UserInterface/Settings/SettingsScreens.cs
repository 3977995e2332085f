using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.Data;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Settings
{
    /// <summary>
    /// The settings, system and maintain view models as the UI container makes them, on the
    /// business layer's own managers over a SQLite file. ManageDatabase opens a SQLite file only
    /// through a hidden path key, so it is configured for SQL Server here and its client hands
    /// every call on to the SQLite client of the same database.
    /// </summary>
    internal sealed class SettingsScreens : IDisposable
    {
        private readonly SQLiteDatabases _databases = new SQLiteDatabases();
        private readonly BusinessLayoutContainer _businessLayout;

        public SettingsScreens()
        {
            _businessLayout = new BusinessLayoutContainer(containerBuilder =>
                containerBuilder.Register(c => new Forward<IDatabaseClientMsSQL>(_databases.NewClient()).Object).As<IDatabaseClientMsSQL>());
            _businessLayout.Configure(new ApplicationConfiguration
            {
                DatabaseConnectionType = DatabaseConnectionType.MsSQL,
                DatabaseConnectionStringEntityFramework = "Server=127.0.0.1;Database=caldaria",
                DatabaseVersion = new Version(1, 0, 0, 0)
            });
            ManageDatabase = _businessLayout.Container.Resolve<IManageDatabase>();
            ManageConfiguration = _businessLayout.Container.Resolve<IManageConfiguration>();
            ApplicationAgent.Answer("get_CurrentUserRole", arguments => UserRole.Service);
        }

        public IManageDatabase ManageDatabase { get; }

        public IManageConfiguration ManageConfiguration { get; }

        public IContainer Container => _businessLayout.Container;

        public TestDouble<IApplicationAgent> ApplicationAgent { get; } = new TestDouble<IApplicationAgent>();

        /// <summary>
        /// The messages the view models log, each after its level.
        /// </summary>
        public List<string> Logged { get; } = new List<string>();

        public IDatabaseClient NewClient() => _databases.NewClient();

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

        public long AddUser(string login, UserRole role = UserRole.Simple)
        {
            using (IDatabaseClient client = _databases.NewClient())
            {
                var user = new CommonLayout.Database.Models.User { Login = login, FirstName = login, LastName = login, Role = role, CreatedDate = DateTime.Now };
                Xunit.Assert.True(client.AddUser(user));
                return user.ID;
            }
        }

        public void Dispose()
        {
            _businessLayout.Dispose();
            _databases.Dispose();
        }

        /// <summary>
        /// Hands each call of an interface on to the object given, which implements the interface
        /// the member is declared in.
        /// </summary>
        private sealed class Forward<T> : RealProxy where T : class
        {
            private readonly object _target;

            public Forward(object target) : base(typeof(T))
            {
                _target = target;
            }

            public T Object => (T)GetTransparentProxy();

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                try
                {
                    object result = call.MethodBase.Invoke(_target, call.Args);
                    return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException e)
                {
                    return new ReturnMessage(e.InnerException, call);
                }
            }
        }
    }
}
