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
            DefineType(presentationFrameworkModule, "System.Windows.Controls.Button", contentControlType);
            DefineType(presentationFrameworkModule, "System.Windows.Controls.TextBox", control);
            DefineType(presentationFrameworkModule, "System.Windows.Interop.HwndHost", control.BaseType);
            DefineType(presentationFrameworkModule, "System.Windows.Window", contentControlType);
            DefineType(presentationFrameworkModule, "System.Windows.Shapes.Path", control);
            // An items control holds its items from the start: a list that a view refreshes and
            // sorts live, as the project view models fill their task trees.
            TypeBuilder collectionView = presentationFrameworkModule.DefineType("System.Windows.Data.CollectionView", TypeAttributes.Public, typeof(System.Collections.ArrayList));
            collectionView.DefineMethod("Refresh", MethodAttributes.Public, null, Type.EmptyTypes).GetILGenerator().Emit(OpCodes.Ret);
            TypeBuilder itemCollection = presentationFrameworkModule.DefineType("System.Windows.Controls.ItemCollection", TypeAttributes.Public, collectionView.CreateType());
            DefineProperty(itemCollection, "IsLiveSorting", typeof(bool?));
            Type itemCollectionType = itemCollection.CreateType();
            TypeBuilder itemsControlBuilder = presentationFrameworkModule.DefineType("System.Windows.Controls.ItemsControl", TypeAttributes.Public, control);
            FieldBuilder items = DefineProperty(itemsControlBuilder, "Items", itemCollectionType);
            ILGenerator constructor = itemsControlBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes).GetILGenerator();
            constructor.Emit(OpCodes.Ldarg_0);
            constructor.Emit(OpCodes.Call, control.GetConstructor(Type.EmptyTypes));
            constructor.Emit(OpCodes.Ldarg_0);
            constructor.Emit(OpCodes.Newobj, itemCollectionType.GetConstructor(Type.EmptyTypes));
            constructor.Emit(OpCodes.Stfld, items);
            constructor.Emit(OpCodes.Ret);
            Type itemsControl = itemsControlBuilder.CreateType();
            DefineType(presentationFrameworkModule, "System.Windows.Controls.ListView", itemsControl);
            TypeBuilder treeView = presentationFrameworkModule.DefineType("System.Windows.Controls.TreeView", TypeAttributes.Public, itemsControl);
            DefineProperty(treeView, "SelectedItem", typeof(object));
            treeView.CreateType();
            // The team tree's check box; a view whose template hooks an event is a style connector.
            TypeBuilder toggleButton = presentationFrameworkModule.DefineType("System.Windows.Controls.Primitives.ToggleButton", TypeAttributes.Public, contentControlType);
            DefineProperty(toggleButton, "IsChecked", typeof(bool?));
            DefineType(presentationFrameworkModule, "System.Windows.Controls.CheckBox", toggleButton.CreateType());
            TypeBuilder styleConnector = presentationFrameworkModule.DefineType("System.Windows.Markup.IStyleConnector", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
            styleConnector.DefineMethod("Connect", MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot, null, new[] { typeof(int), typeof(object) });
            styleConnector.CreateType();
            TypeBuilder selector = presentationFrameworkModule.DefineType("System.Windows.Controls.Primitives.Selector", TypeAttributes.Public, itemsControl);
            DefineProperty(selector, "SelectedIndex", typeof(int));
            Type selectorType = selector.CreateType();
            Array.ForEach(new[] { "DataGrid", "ListBox", "ComboBox" }, name => DefineType(presentationFrameworkModule, "System.Windows.Controls." + name, selectorType));
            // The named elements of the project views, which a view model's type checks load.
            foreach (string element in new[] { "Controls.RichTextBox", "Controls.Label", "Controls.Image", "Controls.Border", "Controls.Grid", "Controls.DockPanel", "Controls.StackPanel", "Controls.ColumnDefinition", "Controls.Primitives.Popup", "Shapes.Rectangle" })
            {
                DefineType(presentationFrameworkModule, "System.Windows." + element, control);
            }
            presentationFrameworkModule.DefineType("System.Windows.Thickness", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.SequentialLayout, typeof(ValueType)).CreateType();
            TypeBuilder application = presentationFrameworkModule.DefineType("System.Windows.Application", TypeAttributes.Public);
            DefineProperty(application, "Current", application, true);
            application.CreateType();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => new AssemblyName(e.Name).Name == "PresentationFramework" ? presentationFramework : null;
            // The e-mail filter that the calendar's meeting filter extends holds a brush of
            // PresentationCore; the view models set the wait cursor while they work.
            AssemblyBuilder presentationCore = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("PresentationCore"), AssemblyBuilderAccess.Run);
            ModuleBuilder presentationCoreModule = presentationCore.DefineDynamicModule("PresentationCore");
            // The calendar's meetings and the chat's settings show their colours as brushes.
            // All colours are one empty value, so any two are equal.
            TypeBuilder colorBuilder = presentationCoreModule.DefineType("System.Windows.Media.Color", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.SequentialLayout, typeof(ValueType));
            ILGenerator equality = colorBuilder.DefineMethod("op_Equality", MethodAttributes.Public | MethodAttributes.Static | MethodAttributes.SpecialName, typeof(bool), new Type[] { colorBuilder, colorBuilder }).GetILGenerator();
            equality.Emit(OpCodes.Ldc_I4_1);
            equality.Emit(OpCodes.Ret);
            Type color = colorBuilder.CreateType();
            TypeBuilder colors = presentationCoreModule.DefineType("System.Windows.Media.Colors", TypeAttributes.Public);
            Array.ForEach("AliceBlue Azure Black GhostWhite Gray Green Honeydew Lavender LavenderBlush LightYellow MistyRose OldLace Orange Red SteelBlue White WhiteSmoke Yellow".Split(' '), name => DefineProperty(colors, name, color, true));
            colors.CreateType();
            TypeBuilder solidColorBrush = presentationCoreModule.DefineType("System.Windows.Media.SolidColorBrush", TypeAttributes.Public);
            solidColorBrush.DefineDefaultConstructor(MethodAttributes.Public);
            solidColorBrush.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { color }).GetILGenerator().Emit(OpCodes.Ret);
            DefineProperty(solidColorBrush, "Color", color);
            solidColorBrush.CreateType();
            DefineType(presentationCoreModule, "System.Windows.Media.BrushConverter", typeof(System.ComponentModel.TypeConverter));
            // The event handlers of the view models (the licence's link among them) take the routed
            // event's arguments.
            DefineType(presentationCoreModule, "System.Windows.RoutedEventArgs", typeof(EventArgs));
            // The program's assembly names its content files with an attribute of PresentationCore,
            // which the resource manager reads.
            TypeBuilder contentFileAttribute = presentationCoreModule.DefineType("System.Windows.Resources.AssemblyAssociatedContentFileAttribute", TypeAttributes.Public, typeof(Attribute));
            contentFileAttribute.DefineDefaultConstructor(MethodAttributes.Public);
            ConstructorBuilder contentFileConstructor = contentFileAttribute.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(string) });
            contentFileConstructor.GetILGenerator().Emit(OpCodes.Ret);
            contentFileAttribute.CreateType();
            // The chat keeps the focus in its send area.
            TypeBuilder uiElement = presentationCoreModule.DefineType("System.Windows.UIElement", TypeAttributes.Public);
            ILGenerator focus = uiElement.DefineMethod("Focus", MethodAttributes.Public, typeof(bool), Type.EmptyTypes).GetILGenerator();
            focus.Emit(OpCodes.Ldc_I4_1);
            focus.Emit(OpCodes.Ret);
            uiElement.CreateType();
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
        private static FieldBuilder DefineProperty(TypeBuilder type, string name, Type propertyType, bool isStatic = false)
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
            return field;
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
