using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Data
{
    /// <summary>
    /// The program's main and chat SQLite databases in a temp folder, their clients made by the
    /// container the way App's container makes them.
    /// </summary>
    public sealed class SQLiteDatabases : IDisposable
    {
        private readonly IContainer _container;

        static SQLiteDatabases()
        {
            // Mono has no WPF, and EF looks at every type of CommonLayout, one of which holds a
            // WPF UserControl: an empty type of that name lets Mono load it. The application
            // agent's interface names a WPF Window as well.
            AssemblyBuilder presentationFramework = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
            ModuleBuilder presentationFrameworkModule = presentationFramework.DefineDynamicModule("PresentationFramework");
            // The view models under test read and write these members of their views and panels;
            // each is an empty shape: an auto property, or a static one that answers null.
            TypeBuilder frameworkElement = presentationFrameworkModule.DefineType("System.Windows.FrameworkElement", TypeAttributes.Public);
            DefineProperty(frameworkElement, "DataContext", typeof(object));
            DefineProperty(frameworkElement, "ActualWidth", typeof(double));
            DefineProperty(frameworkElement, "ActualHeight", typeof(double));
            Type control = DefineType(presentationFrameworkModule, "System.Windows.Controls.Control", frameworkElement.CreateType());
            TypeBuilder contentControl = presentationFrameworkModule.DefineType("System.Windows.Controls.ContentControl", TypeAttributes.Public, control);
            DefineProperty(contentControl, "Content", typeof(object));
            Type contentControlType = contentControl.CreateType();
            DefineType(presentationFrameworkModule, "System.Windows.Controls.UserControl", contentControlType);
            DefineType(presentationFrameworkModule, "System.Windows.Window", contentControlType);
            DefineType(presentationFrameworkModule, "System.Windows.Shapes.Path", control);
            Type itemsControl = DefineType(presentationFrameworkModule, "System.Windows.Controls.ItemsControl", control);
            DefineType(presentationFrameworkModule, "System.Windows.Controls.ListView", itemsControl);
            DefineType(presentationFrameworkModule, "System.Windows.Controls.DataGrid", itemsControl);
            DefineType(presentationFrameworkModule, "System.Windows.Controls.TreeView", itemsControl);
            presentationFrameworkModule.DefineType("System.Windows.Thickness", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.SequentialLayout, typeof(ValueType)).CreateType();
            TypeBuilder application = presentationFrameworkModule.DefineType("System.Windows.Application", TypeAttributes.Public);
            DefineProperty(application, "Current", application, true);
            application.CreateType();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => new AssemblyName(e.Name).Name == "PresentationFramework" ? presentationFramework : null;
            // The e-mail filter that the calendar's meeting filter extends holds a brush of
            // PresentationCore; the view models set the wait cursor while they work.
            AssemblyBuilder presentationCore = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("PresentationCore"), AssemblyBuilderAccess.Run);
            ModuleBuilder presentationCoreModule = presentationCore.DefineDynamicModule("PresentationCore");
            presentationCoreModule.DefineType("System.Windows.Media.SolidColorBrush", TypeAttributes.Public).CreateType();
            // The program's assembly names its content files with an attribute of PresentationCore,
            // which the resource manager reads.
            TypeBuilder contentFileAttribute = presentationCoreModule.DefineType("System.Windows.Resources.AssemblyAssociatedContentFileAttribute", TypeAttributes.Public, typeof(Attribute));
            contentFileAttribute.DefineDefaultConstructor(MethodAttributes.Public);
            ConstructorBuilder contentFileConstructor = contentFileAttribute.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(string) });
            contentFileConstructor.GetILGenerator().Emit(OpCodes.Ret);
            contentFileAttribute.CreateType();
            Type cursor = DefineType(presentationCoreModule, "System.Windows.Input.Cursor", typeof(object));
            TypeBuilder mouse = presentationCoreModule.DefineType("System.Windows.Input.Mouse", TypeAttributes.Public);
            DefineProperty(mouse, "OverrideCursor", cursor, true);
            mouse.CreateType();
            TypeBuilder cursors = presentationCoreModule.DefineType("System.Windows.Input.Cursors", TypeAttributes.Public);
            DefineProperty(cursors, "Wait", cursor, true);
            cursors.CreateType();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => new AssemblyName(e.Name).Name == "PresentationCore" ? presentationCore : null;
        }

        private static Type DefineType(ModuleBuilder module, string name, Type parent) => module.DefineType(name, TypeAttributes.Public, parent).CreateType();

        /// <summary>
        /// A property over a field of its own, static where asked: a static one that nothing sets
        /// answers null.
        /// </summary>
        private static void DefineProperty(TypeBuilder type, string name, Type propertyType, bool isStatic = false)
        {
            FieldBuilder field = type.DefineField("_" + name, propertyType, isStatic ? FieldAttributes.Private | FieldAttributes.Static : FieldAttributes.Private);
            MethodAttributes attributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig | (isStatic ? MethodAttributes.Static : 0);
            MethodBuilder getter = type.DefineMethod("get_" + name, attributes, propertyType, Type.EmptyTypes);
            ILGenerator il = getter.GetILGenerator();
            if (isStatic)
            {
                il.Emit(OpCodes.Ldsfld, field);
            }
            else
            {
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldfld, field);
            }
            il.Emit(OpCodes.Ret);
            MethodBuilder setter = type.DefineMethod("set_" + name, attributes, null, new[] { propertyType });
            il = setter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            if (isStatic)
            {
                il.Emit(OpCodes.Stsfld, field);
            }
            else
            {
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Stfld, field);
            }
            il.Emit(OpCodes.Ret);
            PropertyBuilder property = type.DefineProperty(name, PropertyAttributes.None, propertyType, null);
            property.SetGetMethod(getter);
            property.SetSetMethod(setter);
        }

        public SQLiteDatabases()
        {
            ContainerBuilder containerBuilder = new ContainerBuilder();
            WorkOrganizer.DataLayout.ChatDatabaseSQLite.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseMsSQL.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseMySQL.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseSQLite.Installer.Register(containerBuilder);
            _container = containerBuilder.Build();
            Configuration = new DatabaseConfiguration(Path.Combine(Folder, "Database", "CaldariaDatabase.db"), DatabaseInitializer.CreateDatabaseIfNotExists,
                new Version(1, 0, 0, 0), new Version(1, 0, 0, 0), new Version(1, 0, 0, 0), Path.Combine(Folder, "ChatDatabase", "CaldariaDatabase.db"));
        }

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "caldaria-data-" + Guid.NewGuid().ToString("N"));

        public DatabaseConfiguration Configuration { get; }

        public IDatabaseClient NewClient() => _container.Resolve<Func<IDatabaseConfiguration, IDatabaseClient>>()(Configuration);

        /// <summary>
        /// Adds the user (by default one with the login as first name) and returns its new ID.
        /// </summary>
        public long AddUser(string login, User user = null)
        {
            using (IDatabaseClient client = NewClient())
            {
                user = user ?? new User { Login = login, FirstName = login };
                Assert.True(client.AddUser(user));
                return user.ID;
            }
        }

        public IChatDatabaseClient NewChatClient() => _container.Resolve<Func<IDatabaseConfiguration, IChatDatabaseClient>>()(Configuration);

        public void Dispose()
        {
            _container.Dispose();

            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
