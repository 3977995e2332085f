/*
 * Checks what the program does once a user has logged in, by building MainWindowVM with a real
 * event manager and raising its login event. A stored Binder setting must reach the agent's binder
 * folder setter. An observer subscribed beforehand must receive an empty packet from the
 * standalone synchronization client within five seconds. Each test prepares its state first and
 * then calls the shared LogIn step.
 */
using System;
using System.Threading;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Synchronization.Interface;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Common.EventManager;
using Caldaria.WorkOrganizer.UserInterface.Common.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.Intro;
using MvvmDialogs;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    /// <summary>
    /// What MainWindowVM does when the login dialog reports a user logged in, on the program's
    /// managers; the panels and dialogs it opens are test doubles.
    /// </summary>
    public class UserLoggedInTests
    {
        [Fact]
        public void AtTheLoginTheAgentsBinderFolderComesFromTheStoredSetting()
        {
            using (var screens = new SettingsScreens())
            {
                // The settings row is read, changed and written back with UpdateSetting before the
                // login, so the new Binder path is what the database holds when MainWindowVM
                // handles the login.
                var setting = screens.ManageDatabase.GetSettings()[0];
                var settings = setting.GetSettings();
                settings[SettingType.Binder] = "/srv/binders";
                screens.ManageDatabase.UpdateSetting(setting.ID, settings);
                string binderFolder = null;
                // The agent double records the value passed to the PathToBinderMainFolder setter.
                screens.ApplicationAgent.Answer("set_PathToBinderMainFolder", arguments => { binderFolder = (string)arguments[0]; return null; });

                LogIn(screens);

                Assert.Equal("/srv/binders", binderFolder);
            }
        }

        [Fact]
        public void AfterTheLoginAPacketOfTheStandaloneSynchronizationClientReachesARegisteredObserver()
        {
            using (var screens = new SettingsScreens())
            {
                var manageSynchronizationData = screens.Container.Resolve<IManageSynchronizationData>();
                var observer = new Observer();
                // Subscribing before LogIn means a packet that follows from the login cannot
                // arrive before the observer is registered.
                manageSynchronizationData.Subscribe(observer);

                LogIn(screens);

                try
                {
                    // Waits up to five seconds for the observer's event. False means no empty
                    // packet arrived in time.
                    Assert.True(observer.EmptyPacketReceived.Wait(TimeSpan.FromSeconds(5)));
                }
                finally
                {
                    // Disconnecting in finally stops the synchronization client even when the wait
                    // fails.
                    manageSynchronizationData.DisconnectSynchronizationClient();
                }
            }
        }

        private static void LogIn(SettingsScreens screens)
        {
            var manageEventManager = new ManageEventManager();
            // The real ManageEventManager is passed in so that raising OnUserLogedIn on it
            // afterwards takes the place of the login dialog's report. Every other constructor
            // argument is a double.
            screens.Create("MainWindowVM", manageEventManager, new TestDouble<ITitlePanelVM>().Object, new TestDouble<IMenuPanelVM>().Object,
                new TestDouble<INavigationPanelVM>().Object, new TestDouble<ICommandPanelVM>().Object, new TestDouble<IInformationPanelVM>().Object,
                new TestDouble<IFooterPanelVM>().Object, new TestDouble<INavigationManager>().Object, new TestDouble<IIntroVM>().Object,
                new TestDouble<IDialogService>().Object);
            manageEventManager.OnUserLogedIn(EventArgs.Empty);
        }

        /// <summary>
        /// Only the empty-packet overload acts: it sets the event that the synchronization test
        /// waits on. The main and server notification packets are ignored.
        /// </summary>
        private sealed class Observer : IDataSynchronizationObserver
        {
            public ManualResetEventSlim EmptyPacketReceived { get; } = new ManualResetEventSlim();

            public void SynchronizeData(IDataSynchronizationMainPacket synchronizationMainDataPacket)
            {
            }

            public void SynchronizeData(IDataSynchronizationServerNotificationPacket synchronizationServerNotificationPacket)
            {
            }

            public void SynchronizeData(IDataSynchronisationEmptyPacket dataSynchronizationEmptyPacket) => EmptyPacketReceived.Set();
        }
    }
}
