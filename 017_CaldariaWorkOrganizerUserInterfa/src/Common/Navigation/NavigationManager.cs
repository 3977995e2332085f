/*
 * Shows views inside named WPF content regions and keeps a back and forward history of them.
 * Content controls register themselves under a region name through the attached RegionName
 * property. NavigateToRegion then looks up a region by enum name, resolves the view from the
 * Autofac container or a loaded plugin, and records the step. Each recorded step is pushed as a
 * HistoryPath onto the right stack, and assigning ActiveHistoryPathStack moves entries between the
 * right and left stacks and shows the popped view again. The manager also remembers the last view
 * shown per master-detail command panel and per information panel, seeded from configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Autofac.Core;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelApplication;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelMaintain;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelProject;
using Caldaria.WorkOrganizer.UserInterface.UserControls.CommandPanels.CommandPanelSystem;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.UserControls.Intro;
using Caldaria.WorkOrganizer.Common;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.CommandPanels;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelBrowser;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelChat;
using Caldaria.WorkOrganizer.UserInterface.Common.Navigation.NavigationParameters.Enums;
using Caldaria.WorkOrganizer.Common.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Navigation
{


    public class NavigationManager : INavigationManager
    {
        // #################################### WorkOrganizater Regions ##################################################
        private static Dictionary<string, System.Windows.Controls.ContentControl> _regionNameWithRegionContentControl =
                        new Dictionary<string, System.Windows.Controls.ContentControl>();

        /// <summary>
        /// Attached property set in XAML on a ContentControl; its change callback registers that
        /// control as a region.
        /// </summary>
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
                                                                                                 "RegionName",
                                                                                                 typeof(string),
                                                                                                 typeof(NavigationManager),
                                                                                                 new PropertyMetadata(null, OnSetRegionNameCallback));
        /// <summary>
        /// Back side of the history: entries move here when stepping back and are popped again when
        /// stepping forward.
        /// </summary>
        private static LimitedStack<HistoryPath> _historyPathStackLeft = new LimitedStack<HistoryPath>(111);
        /// <summary>
        /// Main history: every navigation recorded by PushHistoryPathOnStack lands here, and its
        /// top is the view currently on screen.
        /// </summary>
        private static LimitedStack<HistoryPath> _historyPathStackRight = new LimitedStack<HistoryPath>(111);
        /// <summary>
        /// Static and filled with Add in the constructor, so a second NavigationManager in the same
        /// process throws on the duplicate Left key.
        /// </summary>
        private static Dictionary<ActiveStack, LimitedStack<HistoryPath>> _historyPathStackDictionary = new Dictionary<ActiveStack, LimitedStack<HistoryPath>>();

        private static ActiveStack _activeHistoryPathStack = ActiveStack.Left;
        /// <summary>
        /// Maps a command panel view model type, or an information panel key, to the last view type
        /// it showed; the constructor may replace it with the configuration's dictionary.
        /// </summary>
        private static Dictionary<Type, Type> _lastActivePathsConfigurationCommandTypeWithViewType = new Dictionary<Type, Type>();
        private static Type _lastActiveNavigationPanelType = null;
        // #################################### WorkOrganizater Regions ##################################################

        private readonly IComponentContext _componentContext;
        private readonly IManageConfiguration _manageConfiguration;
        private readonly ICommandPanelVM _commandPanelVM;
        private readonly IApplicationAgent _applicationAgent;
        /// <summary>
        /// Assigned the right stack in the constructor and not switched afterwards, so new history
        /// always goes to the right stack.
        /// </summary>
        private LimitedStack<HistoryPath> _historyPathStack;
        private bool _activeHistoryPathStackChanged = false;
        private INavigationParameter _navigationParameter;
        private List<IPlugger> _plugins = new List<IPlugger>();
        private readonly IManagePlugins _managePlugins;
        public NavigationManager(
               IComponentContext componentContext,
               IManageConfiguration manageConfiguration,
               ICommandPanelVM commandPanelVM,
               IApplicationAgent applicationAgent,
               IManagePlugins managePlugins)
        {
            _commandPanelVM = commandPanelVM;
            _componentContext = componentContext;
            _manageConfiguration = manageConfiguration;
            _managePlugins = managePlugins;
            // Plugins are fetched once here; later lookups by full type name only see this list.
            _plugins = _managePlugins.GetPluginInstances();
            //Init Dictionary
            _historyPathStackDictionary.Add(ActiveStack.Left, _historyPathStackLeft);
            _historyPathStackDictionary.Add(ActiveStack.Right, _historyPathStackRight);

            InitializeCommandPanelViewTypeWithLastViewTypeFromConfiguration();
            InitializeLastActiveNavigationType();

            // Must be set before ActiveHistoryPathStack, because that setter may navigate, and
            // NavigateToView reads the navigation panel through the application agent.
            _applicationAgent = applicationAgent;
            // Setting Right runs a forward step: if the left stack still holds entries, its newest
            // entry is popped and shown. The changed flag is then reset, so it reads false after
            // construction whatever the previous static value was.
            ActiveHistoryPathStack = ActiveStack.Right;
            ActiveHistoryPathStackChanged = false;
            _historyPathStack = _historyPathStackDictionary[ActiveStack.Right];
            // Starts as a plain NavigationParameter with no parameter type set.
            NavigationParameter = new NavigationParameter();
        }

        #region Properties

        /// <summary>
        /// These four read the two static stacks directly, whichever side is active.
        /// </summary>
        public bool HistoryPathStackLeftHasValues
        {
            get 
            { 
                return _historyPathStackLeft. Count > 0;    
            }
        }
        public bool HistoryPathStackRightHasValues
        {
            get
            {
                return _historyPathStackRight.Count > 0;
            }
        }
        public int HistoryPathStackLeftItemsCount
        {
            get
            {
                return _historyPathStackLeft.Count;
            }
        }
        public int HistoryPathStackRightItemsCount
        {
            get
            {
                return _historyPathStackRight.Count;
            }
        }
        public bool ActiveHistoryPathStackChanged
        {
            get
            {
                return _activeHistoryPathStackChanged;
            }
            set
            {
                _activeHistoryPathStackChanged = value;
            }
        }

        public ActiveStack ActiveHistoryPathStack
        {
            get
            {
                return _activeHistoryPathStack;
            }

            // The flag records whether the side actually changed, but one history step runs on
            // every assignment, even an unchanged one: Left steps back, Right steps forward.
            set
            {
                if (value == _activeHistoryPathStack)
                {
                    ActiveHistoryPathStackChanged = false;
                }
                else
                {
                    ActiveHistoryPathStackChanged = true;
                }
                _activeHistoryPathStack = value;
                NavigateToPreviousOrNextViewStoredInStack(_activeHistoryPathStack);
            }
        }
        public INavigationParameter NavigationParameter
        {
            get { return _navigationParameter; }
            set { _navigationParameter = value; }
        }
        #endregion
        #region Member/Methodes
        /// <summary>
        /// Stepping back needs at least two entries on the right stack, the top being the view on
        /// screen. That top moves to the left stack unless an equal entry already tops it, and the
        /// entry below is popped and shown. Stepping forward pops the left top and shows it.
        /// Example with entries that have no source: right [A,B,C], left empty. Back gives left
        /// [C]; B is shown and pushed again, so right is [A,B]. Forward then shows C and right
        /// becomes [A,B,C]. With one right entry, back does nothing.
        /// </summary>
        private void NavigateToPreviousOrNextViewStoredInStack(ActiveStack activeHistoryPathStack)
        {
            if (activeHistoryPathStack == ActiveStack.Left)
            {
                if (_historyPathStackRight.Count > 1)
                {
                    HistoryPath activeStackTop = _historyPathStackRight.Pop();
                    if (!_historyPathStackLeft.IsTop(activeStackTop))
                        _historyPathStackLeft.Push(activeStackTop);
                    activeStackTop = _historyPathStackRight.Pop();
                    NavigateToView(activeStackTop);
                }
            }
            else
            {
                if (_historyPathStackLeft.Count > 0)
                {
                    HistoryPath pass = _historyPathStackLeft.Pop();
                    NavigateToView(pass);
                }
            }
       
        }
        /// <summary>
        /// Resolves the view only to read its title for the navigation panel text, then sets the
        /// navigation buttons inactive. Entries that came from a command panel show that command
        /// panel again in its region and highlight its button. All other entries hide the command
        /// panel and show the view again in its own region, which records it in history again.
        /// </summary>
        private void NavigateToView(HistoryPath historyPath)
        {
            // Check from where it comes. Normaly from the command panel or from another user control (Then both navigation arrows for forward and back from the navigation panel must be set to inactiv).

            object viewTypeObject = GetInstanceOfViewFromContainer(historyPath.ViewType);
            // The hard cast requires the resolved view to be a UserControl; its DataContext
            // supplies the title.
            object viewModelObject = ((UserControl)viewTypeObject).DataContext as IBaseMvvmViewModel;
            INavigationPanelVM navigationPanelVM = (INavigationPanelVM)_applicationAgent?.NavigationPanel?.DataContext;
            if (viewModelObject != null && navigationPanelVM != null)
            {
                IBaseMvvmViewModel baseMvvmViewModel =  (IBaseMvvmViewModel)viewModelObject;
                navigationPanelVM.NavigationTextBox = baseMvvmViewModel.ViewTitle;
                navigationPanelVM.SetAllNavigationButtonsOnInactive(true);
            }
            else if (navigationPanelVM != null)
            {
                navigationPanelVM.NavigationTextBox = string.Empty;
                navigationPanelVM.SetAllNavigationButtonsOnInactive(true);
            }

            // If it comses from the command panel
            if (historyPath.SourceViewType != null && historyPath.SourceViewTypeIsCommandPanel)
            {
                _commandPanelVM.CommandPanelVisibility = true;
                AdjustLastActiveTypeForCommandPanel(historyPath);
                NavigateToRegion(historyPath.SourceViewTypeRegionName, historyPath.SourceViewType);
                ActiveButtonInNavigationPanel(historyPath.SourceViewType ,navigationPanelVM);
            }
            else
            {
                _commandPanelVM.CommandPanelVisibility = false;
                NavigateToRegion(historyPath.ViewTypeRegionName, historyPath.ViewType);
            }


        }

        /// <summary>
        /// Casts without checking, so it is only called for entries whose source object is a
        /// command panel view model. For master-detail panels it stores the entry's view type as
        /// the last view for that view model type, adding the key or overwriting it.
        /// </summary>
        private void AdjustLastActiveTypeForCommandPanel(HistoryPath historyPath)
        {

            if (((ICommandPanelBaseVM)historyPath.SourceViewObject).PatternPanelType.HasFlag(PanelType.MasterDetail))
            {
                if (!_lastActivePathsConfigurationCommandTypeWithViewType.ContainsKey(historyPath.SourceViewObject.GetType()))
                {
                    _lastActivePathsConfigurationCommandTypeWithViewType.Add(historyPath.SourceViewObject.GetType(), historyPath.ViewType);
                }
                else
                {
                    _lastActivePathsConfigurationCommandTypeWithViewType[historyPath.SourceViewObject.GetType()] = historyPath.ViewType;
                }
            }
        }
        /// <summary>
        /// Resets all buttons, then marks the one matching the exact command panel control type. A
        /// null panel returns at once, and an unlisted type leaves no button marked.
        /// </summary>
        private void ActiveButtonInNavigationPanel(Type sourceViewType, INavigationPanelVM navigationPanelVM)
        {
            if (navigationPanelVM==null)
            {
                return;
            }
            navigationPanelVM.SetAllNavigationButtonsOnInactive(false);
            switch (sourceViewType)
            {
                case var expression when sourceViewType == typeof(CommandPanelSystemUC):
                    navigationPanelVM.IsSystemButtonActive = true;
                    break;
                case var expression when sourceViewType == typeof(CommandPanelMaintainUC):
                    navigationPanelVM.IsMaintainButtonActive = true;
                    break;
                case var expression when sourceViewType == typeof(CommandPanelMainUC):
                    navigationPanelVM.IsMainButtonActive = true;
                    break;
                case var expression when sourceViewType == typeof(CommandPanelBinderUC):
                    navigationPanelVM.IsBinderButtonActive = true;
                    break;
                case var expression when sourceViewType == typeof(CommandPanelProjectUC):
                    navigationPanelVM.IsProjectButtonActive = true;
                    break;
                case var expression when sourceViewType == typeof(CommandPanelApplicationUC):
                    navigationPanelVM.IsApplicationButtonActive = true;
                    break;
            }
        }
        /// <summary>
        /// Takes the configuration's dictionary object itself when it has entries, so later updates
        /// through this manager change that same object. An empty or missing dictionary keeps the
        /// current static one.
        /// </summary>
        private void InitializeCommandPanelViewTypeWithLastViewTypeFromConfiguration()
        {
            if (_manageConfiguration?.LastActivePathsConfiguration?.LastActivePathsConfigurationCommandTypeWithViewType?.Count > 0)
            {
                _lastActivePathsConfigurationCommandTypeWithViewType = _manageConfiguration.LastActivePathsConfiguration.LastActivePathsConfigurationCommandTypeWithViewType;
            }
        }
        /// <summary>
        /// Copies the configured navigation panel type only when one is set; otherwise the static
        /// value stays as it was.
        /// </summary>
        private void InitializeLastActiveNavigationType()
        {
            if (_manageConfiguration?.LastActivePathsConfiguration?.LastActiveNavigationPanelType != null)
            {
                _lastActiveNavigationPanelType = _manageConfiguration.LastActivePathsConfiguration.LastActiveNavigationPanelType;
            }
        }
        /// <summary>
        /// Returns the live dictionary rather than a snapshot, the same object that
        /// LastNavigationPathFromCommandPanelTypeWithLastClickedType returns.
        /// </summary>
        public Dictionary<Type, Type> LastActivePathsConfigurationCommandTypeWithViewType
        {
            get
            {
                return _lastActivePathsConfigurationCommandTypeWithViewType;
            }
        }

        // ##############################################################################################
        // ######################################### Region CRUD ########################################
        // ##############################################################################################
        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            // Standard accessor pair for the attached RegionName property; a null target throws
            // before the property is touched.
            if (regionTarget == null)
            {
                throw new ArgumentNullException("regionTarget");
            }

            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            if (regionTarget == null)
            {
                throw new ArgumentNullException("regionTarget");
            }

            // Returns null while no region name has been set, since that is the registered
            // default.
            return regionTarget.GetValue(RegionNameProperty) as string;
        }

        #region Events
        private static void OnSetRegionNameCallback(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            // Skipped in the designer, so regions register only at run time.
            if (!DesignerProperties.GetIsInDesignMode(element))
            {
                RegisterRegion(element, args);
            }
        }
        #endregion
        /// <summary>
        ///  Es wird der Regionname im Dictionary angehängt. Der Regionname ist der Name eines ContentControls der die View anzeigt.
        /// </summary>
        private static void RegisterRegion(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {

            // Only ContentControls become regions; setting the property on any other element has
            // no effect.
            ContentControl region = element as ContentControl;
            if (region != null)
            {
                RegisterRegionNameWithRegion( args.NewValue.ToString(), region);
            }
        }

        public static void RegisterRegionNameWithRegion(string regionName, ContentControl region)
        {
            // A null or empty name throws ArgumentNullException, with the message passed as its
            // parameter name.
            if (string.IsNullOrEmpty(regionName))
            {
                throw new ArgumentNullException("NavigationManager the region name can not be null or empty.");
            }
            // The first control registered under a name stays; a later one with the same name is
            // ignored, and because the map is static it lasts for the whole process.
            if (!_regionNameWithRegionContentControl.ContainsKey(regionName))
            {
                _regionNameWithRegionContentControl.Add(regionName, region);
            }
        }
        // #################################################################################################################
        // ######################################## Region CRUD ############################################################
        // #################################################################################################################
        ///<summary>
        /// Source is optional and is the object that initiates the navigation.
        /// </summary>
        public void NavigateToRegion(RegionName regionName, Type viewType, object source = null)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            // The lookup key is the enum member's name, e.g. RegionName.CommandPanelRegion looks
            // up "CommandPanelRegion". The XAML RegionName must therefore match exactly, and a
            // name that was never registered throws KeyNotFoundException.
            var keyStringOfEnum = Enum.GetName(regionName.GetType(), regionName);
            ContentControl contentRegion = _regionNameWithRegionContentControl[keyStringOfEnum];
            // Replacing Content swaps the view shown in the region; the instance comes from the
            // container or from a plugin, and it is null for a plugin type with no loaded match.
            contentRegion.Content = GetInstanceOfViewFromContainer(viewType);

            // For plugin views the title is read from the control itself as IBaseMvvmViewModel,
            // not from its DataContext as in NavigateToView; the text is emptied when the control
            // does not implement it.
            if ((UserControl)contentRegion.Content is IPlugger)
            {
                object viewModelObject = (UserControl)contentRegion.Content as IBaseMvvmViewModel;
                INavigationPanelVM navigationPanelVM = (INavigationPanelVM)_applicationAgent?.NavigationPanel?.DataContext;
                if (viewModelObject != null && navigationPanelVM != null)
                {
                    IBaseMvvmViewModel baseMvvmViewModel = (IBaseMvvmViewModel)viewModelObject;
                    navigationPanelVM.NavigationTextBox = baseMvvmViewModel.ViewTitle;
                }
                else if (navigationPanelVM != null)
                {
                    navigationPanelVM.NavigationTextBox = string.Empty;
                }
            }



            // Recording happens after the view is shown and receives the displayed object, so
            // history and last-view tracking see the actual instance.
            AddLastNavigationPathFromCommandPanelTypeWithLastClickedType(regionName, viewType, contentRegion.Content, source);
        }
        /// <summary>
        /// Damit die Letezte verwendete View für die kommandopanel gespeichert werden kann. (Template Methode, die erste View, verwedetete View etc.)
        ///  Argument vieType: Der Type der letzen View die nacheinender ausgeführt wird.
        ///  Argument source ist die View die den  Übergang initiiert. Wenn es eine UC ist, dann wird nur der Type übergeben aber null nicht das object
        /// </summary>
        private void AddLastNavigationPathFromCommandPanelTypeWithLastClickedType(RegionName regionName, Type viewType, object viewObject, object sourceObject)
        {
            // Store in history path for later usage navigate forwards and back
            PushHistoryPathOnStack(regionName, viewType, viewObject, sourceObject);


            if (sourceObject != null)//Normally commandpaneles are here
            {
                switch (sourceObject)
                {
                    case ICommandPanelBaseVM when ((ICommandPanelBaseVM)sourceObject).PatternPanelType.HasFlag(PanelType.MasterDetail): // Store only the masterpanled based control panels
                        if (!_lastActivePathsConfigurationCommandTypeWithViewType.ContainsKey(sourceObject.GetType()))
                        {
                            _lastActivePathsConfigurationCommandTypeWithViewType.Add(sourceObject.GetType(), viewType);
                        }
                        else
                        {
                            _lastActivePathsConfigurationCommandTypeWithViewType[sourceObject.GetType()] = viewType;
                        }
                        break;
                }
            }
            else //Normally information panels are here
            {

                // Information panels are recognised by comparing full type names, not type
                // identity.
                if (viewType.FullName == typeof(EmailUC).FullName)
                {
                    if (!_lastActivePathsConfigurationCommandTypeWithViewType.ContainsKey(viewType.GetType()))
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType.Add(viewType.GetType(), viewType);
                    }
                    else
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType[viewType.GetType()] = viewType;
                    }

                }

                if (viewType.FullName == typeof(CalendarUC).FullName)
                {
                    if (!_lastActivePathsConfigurationCommandTypeWithViewType.ContainsKey(viewType.GetType()))
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType.Add(viewType.GetType(), viewType);
                    }
                    else
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType[viewType.GetType()] = viewType;
                    }
                }
                if (viewType.FullName == typeof(BrowserUC).FullName)
                {
                    if (!_lastActivePathsConfigurationCommandTypeWithViewType.ContainsKey(viewType.GetType()))
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType.Add(viewType.GetType(), viewType);
                    }
                    else
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType[viewType.GetType()] = viewType;
                    }
                }
                if (viewType.FullName == typeof(ChatUC).FullName)
                {
                    if (!_lastActivePathsConfigurationCommandTypeWithViewType.ContainsKey(viewType.GetType()))
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType.Add(viewType.GetType(), viewType);
                    }
                    else
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType[viewType.GetType()] = viewType;
                    }
                }
                // A view counts as a plugin view when any loaded plugin instance has the same full
                // type name.
                if (_plugins != null && _plugins.Any(x => x.GetType().FullName == viewType.FullName))
                {
                    if (!_lastActivePathsConfigurationCommandTypeWithViewType.ContainsKey(viewType.GetType()))
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType.Add(viewType.GetType(), viewType);
                    }
                    else
                    {
                        _lastActivePathsConfigurationCommandTypeWithViewType[viewType.GetType()] = viewType;
                    }
                }
            }
        }
        /// <summary>
        /// Requires viewObject to be a UserControl, since the cast throws otherwise.
        /// IsAssignableFrom is true when viewType is IntroUC or one of its base types, so those are
        /// skipped. An entry equal to the current top (same region, view type and source type) is
        /// not pushed a second time.
        /// </summary>
        private void PushHistoryPathOnStack(RegionName regionName, Type viewType, object viewObject, object sourceViewObject)
        {
            // Dont push the intro view and the CommandPanelUC on the historyPathStack and only if a type is visibale
            if (viewType != null && !(((UserControl)viewObject).DataContext is ICommandPanelBaseVM) && !viewType.IsAssignableFrom(typeof(IntroUC)))
            {
                HistoryPath historyPath = new HistoryPath(regionName, viewType, GetSourceViewType(sourceViewObject), viewObject, sourceViewObject);
                if (!_historyPathStack.IsTop(historyPath))
                {
                    _historyPathStack.Push(historyPath);
                }
            }
        }
        // Determines the history path stack current right or left.
        private LimitedStack<HistoryPath> GetHistoryPathStackSite()
        {
            // Chooses the stack for the current ActiveHistoryPathStack from the dictionary filled
            // in the constructor.
            if (ActiveHistoryPathStack == ActiveStack.Left)
            {
                return _historyPathStackDictionary[ActiveStack.Left];
            }

            else
            {
                return _historyPathStackDictionary[ActiveStack.Right];
            }
        }
        // Gets the type of the source view of the navigation.
        private Type GetSourceViewType(object sourceViewObject)
        {
            // Only a command panel view model yields a type, its ViewType. A user control or null
            // source gives null, which makes NavigateToView treat the entry as a plain view.
            Type sourceViewType = null;
            if (sourceViewObject != null)
            {


                switch (sourceViewObject)
                {
                    case ICommandPanelBaseVM commandPanelObject:
                        return commandPanelObject.ViewType;
                }
            }
            return sourceViewType;
        }

        /// <summary>
        /// Container registrations take precedence. An unregistered IPlugger type is matched by
        /// full name among the loaded plugins and built with GetPlugger, and the result is null
        /// when nothing matches. Any other unregistered type throws.
        /// </summary>
        private object GetInstanceOfViewFromContainer(Type type)
        {
            object viewInstance = null;
            if (this._componentContext.IsRegistered(type))
            {
                viewInstance = _componentContext.Resolve(type);
            }
            if (viewInstance == null)
            {
                if (typeof(IPlugger).IsAssignableFrom(type))
                {
                    IPlugger plugger = _plugins.FirstOrDefault(x => x.GetType().FullName == type.FullName);
                    if (plugger != null)
                    {
                        viewInstance = plugger.GetPlugger();
                      
                    }
                }
                else
                {
                    throw new Exception("There is no instance of the type " + type.Name + " in the container. Register the " + type.Name + " in the container.");
                }
                return viewInstance;
            }

            return viewInstance;
        }

        /// <summary>
        /// Empties both history stacks; the active side and the remembered last views stay as they
        /// are.
        /// </summary>
        public void ClearHistoryPathStack()
        {
            _historyPathStackLeft.Clear();
            _historyPathStackRight.Clear();
        }
        #endregion

        #region interface IManageNavigation
        // __________________________________________ Region Properties _______________________________________________


        public Dictionary<Type, Type> LastNavigationPathFromCommandPanelTypeWithLastClickedType
        {
            get
            {
                return _lastActivePathsConfigurationCommandTypeWithViewType;
            }
        }

        public Type LastActiveNavigationPanelType
        { 
            get
            {
                return _lastActiveNavigationPanelType;
            }
            set
            {
                // Assigning the current value returns early; otherwise the static field is
                // replaced, so every instance sees the new type.
                if (value == _lastActiveNavigationPanelType)
                {
                    return;
                }
                _lastActiveNavigationPanelType = value;
            }
        }


        #endregion


    }
}
