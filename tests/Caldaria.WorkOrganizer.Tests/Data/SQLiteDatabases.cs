/*
 * Gives the tests a temporary main and chat SQLite database and makes their clients through an
 * Autofac container built from the data layer's installers. A static constructor first builds
 * in-memory assemblies named PresentationFramework, PresentationCore and ReachFramework, made of
 * empty types with the WPF names the program's code uses. It hooks them to the domain's assembly
 * resolution, so those types load where no WPF is present. Each instance owns one folder, and both
 * clients share one configuration. Dispose releases the container and then deletes the folder.
 */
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
        /// <summary>
        /// Holds the data layer's registrations. NewClient and NewChatClient resolve their
        /// factories from it, and Dispose releases it.
        /// </summary>
        private readonly IContainer _container;

        /// <summary>
        /// Runs once per application domain, before the first instance is made or a static member
        /// is used. Every type the program touches must exist by then, because the resolve handlers
        /// at the end hand out these assemblies as they stand.
        /// </summary>
        static SQLiteDatabases()
        {
            // Mono has no WPF, and EF looks at every type of CommonLayout, one of which holds a
            // WPF UserControl: an empty type of that name lets Mono load it. The application
            // agent's interface names a WPF Window as well.
            AssemblyBuilder presentationFramework = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
            // One module holds every framework type below, so their names resolve within one
            // assembly.
            ModuleBuilder presentationFrameworkModule = presentationFramework.DefineDynamicModule("PresentationFramework");
            // The view models under test read and write these members of their views and panels;
            // each is an empty shape: an auto property, a static one that answers null, or a
            // method that answers the default of its type.
            TypeBuilder frameworkElement = presentationFrameworkModule.DefineType("System.Windows.FrameworkElement", TypeAttributes.Public);
            // Each property is an auto property over a private field, so a view model can write a
            // DataContext or read a width, which answers 0.0 until something sets it.
            DefineProperty(frameworkElement, "DataContext", typeof(object));
            DefineProperty(frameworkElement, "ActualWidth", typeof(double));
            DefineProperty(frameworkElement, "ActualHeight", typeof(double));
            DefineMethod(frameworkElement, "BringIntoView", typeof(void));
            // Each parent is finished with CreateType before a type derives from it, which keeps
            // the chain FrameworkElement, Control, ContentControl, and their subtypes, in this
            // order.
            Type frameworkElementType = frameworkElement.CreateType();
            Type control = DefineType(presentationFrameworkModule, "System.Windows.Controls.Control", frameworkElementType);
            DefineType(presentationFrameworkModule, "System.Windows.Interop.HwndHost", frameworkElementType);
            // ContentControl's Content property is declared on the builder before CreateType,
            // since no member can be added once a type is finished.
            TypeBuilder contentControl = presentationFrameworkModule.DefineType("System.Windows.Controls.ContentControl", TypeAttributes.Public, control);
            DefineProperty(contentControl, "Content", typeof(object));
            Type contentControlType = contentControl.CreateType();
            DefineType(presentationFrameworkModule, "System.Windows.Controls.UserControl", contentControlType);
            DefineType(presentationFrameworkModule, "System.Windows.Controls.Button", contentControlType);
            // The team tree's check box; a view whose template hooks an event is a style connector.
            TypeBuilder toggleButton = presentationFrameworkModule.DefineType("System.Windows.Controls.Primitives.ToggleButton", TypeAttributes.Public, contentControlType);
            DefineProperty(toggleButton, "IsChecked", typeof(bool?));
            // CheckBox takes IsChecked from ToggleButton, and the nullable bool answers null until
            // set.
            DefineType(presentationFrameworkModule, "System.Windows.Controls.CheckBox", toggleButton.CreateType());
            TypeBuilder styleConnector = presentationFrameworkModule.DefineType("System.Windows.Markup.IStyleConnector", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
            // Abstract, virtual and NewSlot give the interface method a slot of its own, so a
            // view's generated class can implement Connect(int, object).
            styleConnector.DefineMethod("Connect", MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot, null, new[] { typeof(int), typeof(object) });
            styleConnector.CreateType();
            DefineType(presentationFrameworkModule, "System.Windows.Window", contentControlType);
            DefineType(presentationFrameworkModule, "System.Windows.Shapes.Path", control);
            // An items control holds an empty collection of items, which the view models walk, and
            // a generator that has made no row yet.
            TypeBuilder collectionView = presentationFrameworkModule.DefineType("System.Windows.Data.CollectionView", TypeAttributes.Public, typeof(System.Collections.ArrayList));
            DefineMethod(collectionView, "Refresh", typeof(void));
            DefineMethod(collectionView, "GetItemAt", typeof(object), typeof(int));
            TypeBuilder itemCollection = presentationFrameworkModule.DefineType("System.Windows.Controls.ItemCollection", TypeAttributes.Public, collectionView.CreateType());
            DefineProperty(itemCollection, "IsLiveSorting", typeof(bool?));
            Type itemCollectionType = itemCollection.CreateType();
            TypeBuilder generator = presentationFrameworkModule.DefineType("System.Windows.Controls.ItemContainerGenerator", TypeAttributes.Public);
            // The generator's lookups answer null, as a WPF generator does for a row it has not
            // made.
            DefineMethod(generator, "ContainerFromIndex", typeof(System.Windows.DependencyObject), typeof(int));
            DefineMethod(generator, "ContainerFromItem", typeof(System.Windows.DependencyObject), typeof(object));
            TypeBuilder itemsControlBuilder = presentationFrameworkModule.DefineType("System.Windows.Controls.ItemsControl", TypeAttributes.Public, control);
            Type generatorType = generator.CreateType();
            // The backing fields of Items and ItemContainerGenerator are kept, so the constructor
            // below can fill them.
            FieldBuilder itemContainerGenerator = DefineProperty(itemsControlBuilder, "ItemContainerGenerator", generatorType);
            DefineProperty(itemsControlBuilder, "ItemsSource", typeof(System.Collections.IEnumerable));
            FieldBuilder items = DefineProperty(itemsControlBuilder, "Items", itemCollectionType);
            // Calls Control's parameterless constructor, which is the default one that CreateType
            // gave it. It then stores a new ItemCollection and a new generator in the backing
            // fields, so Items and ItemContainerGenerator are never null on a new items control,
            // unlike the other emitted properties.
            ILGenerator il = itemsControlBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes).GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, control.GetConstructor(Type.EmptyTypes));
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Newobj, itemCollectionType.GetConstructor(Type.EmptyTypes));
            il.Emit(OpCodes.Stfld, items);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Newobj, generatorType.GetConstructor(Type.EmptyTypes));
            il.Emit(OpCodes.Stfld, itemContainerGenerator);
            il.Emit(OpCodes.Ret);
            Type itemsControl = itemsControlBuilder.CreateType();
            // Selector adds SelectedItem and SelectedIndex. SelectedIndex answers 0 while unset,
            // not -1.
            TypeBuilder selector = presentationFrameworkModule.DefineType("System.Windows.Controls.Primitives.Selector", TypeAttributes.Public, itemsControl);
            DefineProperty(selector, "SelectedItem", typeof(object));
            DefineProperty(selector, "SelectedIndex", typeof(int));
            Type selectorType = selector.CreateType();
            TypeBuilder listBox = presentationFrameworkModule.DefineType("System.Windows.Controls.ListBox", TypeAttributes.Public, selectorType);
            DefineMethod(listBox, "ScrollIntoView", typeof(void), typeof(object));
            // ListView inherits ScrollIntoView from ListBox, and the call does nothing.
            DefineType(presentationFrameworkModule, "System.Windows.Controls.ListView", listBox.CreateType());
            DefineType(presentationFrameworkModule, "System.Windows.Controls.ListViewItem", contentControlType);
            DefineType(presentationFrameworkModule, "System.Windows.Controls.DataGrid", selectorType);
            DefineType(presentationFrameworkModule, "System.Windows.Controls.ComboBox", selectorType);
            // TreeView derives from ItemsControl and not from Selector, so it declares a
            // SelectedItem of its own.
            TypeBuilder treeView = presentationFrameworkModule.DefineType("System.Windows.Controls.TreeView", TypeAttributes.Public, itemsControl);
            DefineProperty(treeView, "SelectedItem", typeof(object));
            treeView.CreateType();
            TypeBuilder expander = presentationFrameworkModule.DefineType("System.Windows.Controls.Expander", TypeAttributes.Public, contentControlType);
            DefineProperty(expander, "IsExpanded", typeof(bool));
            // Expander answers false for IsExpanded until something sets it.
            expander.CreateType();
            // The named elements of the views that the tests load their view models with, and of
            // the document viewer.
            foreach (string name in new[] { "Controls.Border", "Controls.Canvas", "Controls.ColumnDefinition", "Controls.DockPanel", "Controls.DocumentViewer", "Controls.Grid", "Controls.GroupBox", "Controls.Image", "Controls.Label", "Controls.Primitives.Popup", "Controls.RichTextBox", "Controls.StackPanel", "Controls.TextBlock", "Controls.TextBox", "Controls.WebBrowser", "Shapes.Rectangle" })
            {
                // Each name becomes a bare subclass of Control. For example, "Controls.Grid" gives
                // System.Windows.Controls.Grid, with only the members inherited from Control and
                // FrameworkElement.
                DefineType(presentationFrameworkModule, "System.Windows." + name, control);
            }
            DefineType(presentationFrameworkModule, "System.Windows.Media.Animation.BeginStoryboard", typeof(object));
            // Thickness is an empty value type: sealed, with sequential layout and ValueType as
            // parent, so its default is a struct with no fields.
            presentationFrameworkModule.DefineType("System.Windows.Thickness", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.SequentialLayout, typeof(ValueType)).CreateType();
            TypeBuilder application = presentationFrameworkModule.DefineType("System.Windows.Application", TypeAttributes.Public);
            // Application.Current is a static property of Application's own type; nothing sets it,
            // so it answers null.
            DefineProperty(application, "Current", application, true);
            application.CreateType();
            // Only the simple name is compared, so a request for PresentationFramework of any
            // version, culture or key gets the dynamic assembly. Any other name gets null, which
            // leaves it to the other handlers or to the normal failure. The handler fires only
            // after the normal load has failed.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => new AssemblyName(e.Name).Name == "PresentationFramework" ? presentationFramework : null;
            // The calendar's meetings, the chat's settings and the e-mail filter show their colours
            // as brushes (all colours are one empty value, so any two are equal); the view models
            // set the wait cursor while they work.
            AssemblyBuilder presentationCore = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("PresentationCore"), AssemblyBuilderAccess.Run);
            ModuleBuilder presentationCoreModule = presentationCore.DefineDynamicModule("PresentationCore");
            TypeBuilder color = presentationCoreModule.DefineType("System.Windows.Media.Color", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.SequentialLayout, typeof(ValueType));
            // The emitted op_Equality ignores both operands and loads 1, so comparing two colours
            // with == always gives true.
            ILGenerator equality = color.DefineMethod("op_Equality", MethodAttributes.Public | MethodAttributes.Static | MethodAttributes.SpecialName, typeof(bool), new Type[] { color, color }).GetILGenerator();
            equality.Emit(OpCodes.Ldc_I4_1);
            equality.Emit(OpCodes.Ret);
            Type colorType = color.CreateType();
            TypeBuilder colors = presentationCoreModule.DefineType("System.Windows.Media.Colors", TypeAttributes.Public);
            // Each name becomes a static property of type Color on Colors. Color is a value type,
            // so an unset one answers Color's default and not null; for example, Colors.Red and
            // Colors.White both answer it.
            foreach (string name in "AliceBlue Azure Black GhostWhite Gray Green Honeydew Lavender LavenderBlush LightYellow MistyRose OldLace Orange Red SteelBlue White WhiteSmoke Yellow".Split(' '))
            {
                DefineProperty(colors, name, colorType, true);
            }
            colors.CreateType();
            TypeBuilder solidColorBrush = presentationCoreModule.DefineType("System.Windows.Media.SolidColorBrush", TypeAttributes.Public);
            DefineProperty(solidColorBrush, "Color", colorType);
            // A brush can be made without arguments or from a colour. The colour constructor's
            // body is only a return, so the argument is dropped and the brush's Color stays its
            // default.
            solidColorBrush.DefineDefaultConstructor(MethodAttributes.Public);
            solidColorBrush.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { colorType }).GetILGenerator().Emit(OpCodes.Ret);
            solidColorBrush.CreateType();
            // The event handlers of the view models (the licence's link among them) take the routed
            // event's arguments.
            Type routedEventArgs = DefineType(presentationCoreModule, "System.Windows.RoutedEventArgs", typeof(EventArgs));
            // A drop hands its data, which answers the one format it was made with (the dropped
            // files' paths under FileDrop).
            TypeBuilder dataInterface = presentationCoreModule.DefineType("System.Windows.IDataObject", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
            dataInterface.DefineMethod("GetData", MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot, typeof(object), new[] { typeof(string) });
            Type dataInterfaceType = dataInterface.CreateType();
            // DataObject implements the emitted IDataObject and keeps the format and the data it
            // was made with in two private fields.
            TypeBuilder dataObject = presentationCoreModule.DefineType("System.Windows.DataObject", TypeAttributes.Public, typeof(object), new[] { dataInterfaceType });
            FieldBuilder dataFormat = dataObject.DefineField("_format", typeof(string), FieldAttributes.Private);
            FieldBuilder dataValue = dataObject.DefineField("_data", typeof(object), FieldAttributes.Private);
            // The constructor calls object's constructor, then stores argument 1 as the format and
            // argument 2 as the data.
            il = dataObject.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(string), typeof(object) }).GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes));
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, dataFormat);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_2);
            il.Emit(OpCodes.Stfld, dataValue);
            il.Emit(OpCodes.Ret);
            // GetData compares the asked format with the stored one through string equality, which
            // is ordinal and case-sensitive. For example, new DataObject("FileDrop",
            // paths).GetData("FileDrop") answers paths, while GetData("Text") or
            // GetData("filedrop") answers null.
            il = dataObject.DefineMethod("GetData", MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot, typeof(object), new[] { typeof(string) }).GetILGenerator();
            Label sameFormat = il.DefineLabel();
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, dataFormat);
            il.Emit(OpCodes.Call, typeof(string).GetMethod("op_Equality", new[] { typeof(string), typeof(string) }));
            il.Emit(OpCodes.Brtrue_S, sameFormat);
            il.Emit(OpCodes.Ldnull);
            il.Emit(OpCodes.Ret);
            il.MarkLabel(sameFormat);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, dataValue);
            il.Emit(OpCodes.Ret);
            dataObject.CreateType();
            TypeBuilder dataFormats = presentationCoreModule.DefineType("System.Windows.DataFormats", TypeAttributes.Public);
            // FileDrop is a static readonly field that the type initializer sets to "FileDrop". A
            // DataObject made with DataFormats.FileDrop therefore matches a later
            // GetData(DataFormats.FileDrop).
            FieldBuilder fileDrop = dataFormats.DefineField("FileDrop", typeof(string), FieldAttributes.Public | FieldAttributes.Static | FieldAttributes.InitOnly);
            il = dataFormats.DefineTypeInitializer().GetILGenerator();
            il.Emit(OpCodes.Ldstr, "FileDrop");
            il.Emit(OpCodes.Stsfld, fileDrop);
            il.Emit(OpCodes.Ret);
            dataFormats.CreateType();
            // DragEventArgs adds a settable Data of the emitted IDataObject type, so a test can
            // hand a drop its DataObject.
            TypeBuilder dragEventArgs = presentationCoreModule.DefineType("System.Windows.DragEventArgs", TypeAttributes.Public, routedEventArgs);
            DefineProperty(dragEventArgs, "Data", dataInterfaceType);
            dragEventArgs.CreateType();
            // UIElement has object as its parent here and takes no part in the FrameworkElement
            // chain. Focus answers false, and AllowDrop and IsEnabled answer false until set.
            TypeBuilder uiElement = presentationCoreModule.DefineType("System.Windows.UIElement", TypeAttributes.Public);
            DefineProperty(uiElement, "AllowDrop", typeof(bool));
            DefineProperty(uiElement, "IsEnabled", typeof(bool));
            DefineMethod(uiElement, "Focus", typeof(bool));
            uiElement.CreateType();
            TypeBuilder brushConverter = presentationCoreModule.DefineType("System.Windows.Media.BrushConverter", TypeAttributes.Public, typeof(System.ComponentModel.TypeConverter));
            // The method is Virtual without NewSlot, so it takes the slot of TypeConverter's
            // ConvertFrom with the same three parameters. A call through a TypeConverter reference
            // reaches it too and answers null.
            DefineMethod(brushConverter, "ConvertFrom", typeof(object), typeof(System.ComponentModel.ITypeDescriptorContext), typeof(System.Globalization.CultureInfo), typeof(object));
            brushConverter.CreateType();
            // The program's assembly names its content files with an attribute of PresentationCore,
            // which the resource manager reads.
            TypeBuilder contentFileAttribute = presentationCoreModule.DefineType("System.Windows.Resources.AssemblyAssociatedContentFileAttribute", TypeAttributes.Public, typeof(Attribute));
            // The string constructor's body is only a return, so the content file's path is
            // dropped. The constructor exists so the program assembly's attribute data can be
            // built when it is read.
            contentFileAttribute.DefineDefaultConstructor(MethodAttributes.Public);
            ConstructorBuilder contentFileConstructor = contentFileAttribute.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(string) });
            contentFileConstructor.GetILGenerator().Emit(OpCodes.Ret);
            contentFileAttribute.CreateType();
            Type cursor = DefineType(presentationCoreModule, "System.Windows.Input.Cursor", typeof(object));
            TypeBuilder mouse = presentationCoreModule.DefineType("System.Windows.Input.Mouse", TypeAttributes.Public);
            // Mouse.OverrideCursor is a static, settable property. Cursors.Wait answers null, so
            // setting the wait cursor stores null and reading it back gives null.
            DefineProperty(mouse, "OverrideCursor", cursor, true);
            mouse.CreateType();
            TypeBuilder cursors = presentationCoreModule.DefineType("System.Windows.Input.Cursors", TypeAttributes.Public);
            DefineProperty(cursors, "Wait", cursor, true);
            cursors.CreateType();
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => new AssemblyName(e.Name).Name == "PresentationCore" ? presentationCore : null;
            // The binder converts office attachments to XPS documents of ReachFramework.
            AssemblyBuilder reachFramework = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("ReachFramework"), AssemblyBuilderAccess.Run);
            // XpsDocument is only a name with object as its parent, enough for code that names the
            // type to load.
            DefineType(reachFramework.DefineDynamicModule("ReachFramework"), "System.Windows.Xps.Packaging.XpsDocument", typeof(object));
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => new AssemblyName(e.Name).Name == "ReachFramework" ? reachFramework : null;
        }

        /// <summary>
        /// Finishes a public type under the given parent. With no constructor declared, CreateType
        /// gives it a public parameterless one, which the ItemsControl constructor and DataObject
        /// rely on calling.
        /// </summary>
        private static Type DefineType(ModuleBuilder module, string name, Type parent) => module.DefineType(name, TypeAttributes.Public, parent).CreateType();

        /// <summary>
        /// A method that does nothing and answers the default of its type.
        /// </summary>
        private static void DefineMethod(TypeBuilder type, string name, Type returnType, params Type[] parameters)
        {
            // Public, HideBySig and Virtual, with no NewSlot, so a method with the same signature
            // as a virtual of the parent takes the parent's slot.
            ILGenerator il = type.DefineMethod(name, MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.Virtual, returnType, parameters).GetILGenerator();
            if (returnType != typeof(void))
            {
                // Loads a fresh local of the return type. The method's locals start zeroed, so the
                // result is 0, false, null or an all-default struct; for example, Focus answers
                // false and ContainerFromIndex answers null.
                il.Emit(OpCodes.Ldloc, il.DeclareLocal(returnType));
            }
            il.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// A property over a field of its own, static where asked: a static one that nothing sets
        /// answers null.
        /// </summary>
        private static FieldBuilder DefineProperty(TypeBuilder type, string name, Type propertyType, bool isStatic = false)
        {
            // The backing field is named after the property with a leading underscore; for
            // example, DataContext is stored in _DataContext.
            FieldBuilder field = type.DefineField("_" + name, propertyType, isStatic ? FieldAttributes.Private | FieldAttributes.Static : FieldAttributes.Private);
            MethodAttributes attributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig | (isStatic ? MethodAttributes.Static : 0);
            MethodBuilder getter = type.DefineMethod("get_" + name, attributes, propertyType, Type.EmptyTypes);
            ILGenerator il = getter.GetILGenerator();
            if (!isStatic)
            {
                il.Emit(OpCodes.Ldarg_0);
            }
            // An instance getter loads this and reads the field; a static getter reads the static
            // field directly.
            il.Emit(isStatic ? OpCodes.Ldsfld : OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);
            MethodBuilder setter = type.DefineMethod("set_" + name, attributes, null, new[] { propertyType });
            il = setter.GetILGenerator();
            // The value is the first argument of a static setter, the second of an instance one.
            il.Emit(OpCodes.Ldarg_0);
            if (!isStatic)
            {
                il.Emit(OpCodes.Ldarg_1);
            }
            il.Emit(isStatic ? OpCodes.Stsfld : OpCodes.Stfld, field);
            il.Emit(OpCodes.Ret);
            // Ties both accessors to a property of the given name. The field is returned so a
            // caller can store into it directly, as the ItemsControl constructor does.
            PropertyBuilder property = type.DefineProperty(name, PropertyAttributes.None, propertyType, null);
            property.SetGetMethod(getter);
            property.SetSetMethod(setter);
            return field;
        }

        public SQLiteDatabases()
        {
            // Only the four data-layer installers are registered (chat SQLite, MsSQL, MySQL and
            // SQLite), so the container makes clients and nothing of the business or interface
            // layers.
            ContainerBuilder containerBuilder = new ContainerBuilder();
            WorkOrganizer.DataLayout.ChatDatabaseSQLite.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseMsSQL.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseMySQL.Installer.Register(containerBuilder);
            WorkOrganizer.DataLayout.DatabaseSQLite.Installer.Register(containerBuilder);
            _container = containerBuilder.Build();
            // Folder's initializer has run before this body, so both paths lie under this
            // instance's folder. The main database is created if it does not exist, and the chat
            // database path is the last argument.
            Configuration = new DatabaseConfiguration(Path.Combine(Folder, "Database", "CaldariaDatabase.db"), DatabaseInitializer.CreateDatabaseIfNotExists,
                new Version(1, 0, 0, 0), new Version(1, 0, 0, 0), new Version(1, 0, 0, 0), Path.Combine(Folder, "ChatDatabase", "CaldariaDatabase.db"));
        }

        /// <summary>
        /// A new GUID in "N" format (32 hex digits, no hyphens) gives each instance a folder of its
        /// own in the temp directory.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "caldaria-data-" + Guid.NewGuid().ToString("N"));

        public DatabaseConfiguration Configuration { get; }

        /// <summary>
        /// Resolves the client factory and calls it with the shared configuration, so each call
        /// answers a new client over the same files; the caller disposes it.
        /// </summary>
        public IDatabaseClient NewClient() => _container.Resolve<Func<IDatabaseConfiguration, IDatabaseClient>>()(Configuration);

        /// <summary>
        /// Adds the user (by default one with the login as first name) and returns its new ID.
        /// </summary>
        public long AddUser(string login, User user = null)
        {
            using (IDatabaseClient client = NewClient())
            {
                // A user handed in is written as it is, and its ID is read from that same object
                // after AddUser; otherwise a new user is made with the login as first name.
                user = user ?? new User { Login = login, FirstName = login };
                Assert.True(client.AddUser(user));
                return user.ID;
            }
        }

        /// <summary>
        /// Chat clients get the same configuration object as the main clients, whose last path
        /// names the chat database file.
        /// </summary>
        public IChatDatabaseClient NewChatClient() => _container.Resolve<Func<IDatabaseConfiguration, IChatDatabaseClient>>()(Configuration);

        public void Dispose()
        {
            // The container is disposed first, so the disposable components it made are released
            // before their files are deleted.
            _container.Dispose();

            // Nothing in this class creates the folder, and Directory.Delete throws
            // DirectoryNotFoundException on a missing one, so an instance whose clients never
            // wrote a file skips the delete.
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
