using System;
using System.Drawing;
using System.Windows.Input;
using Autofac;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Common.Shutdown;
using Caldaria.WorkOrganizer.UserInterface.Common.Skins;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    public class SkinsAndShutdownTests
    {
        [Fact]
        public void ASkinChosenInTheMenuGivesThePanelsTheColoursOfTheShippedSkinsFile()
        {
            using (var screens = new SettingsScreens())
            {
                // As App starts: the container's translator hands SkinTranslator.Instance, which the
                // panels' SkinExtension bindings read, the skins configuration.
                screens.Container.Resolve<SkinTranslator>();
                var skinCommand = SettingsScreens.Get<ICommand>(screens.Container.Resolve<IMenuPanelVM>(), "SkinCommand");

                skinCommand.Execute(SkinType.One);
                string barBackground = SkinTranslator.Instance["BarBackground"];
                var changed = 0;
                SkinTranslator.Instance.PropertyChanged += (sender, e) => changed++;
                skinCommand.Execute(SkinType.Two);

                // The bindings fetch their colours again when the translator tells of the change.
                Assert.Equal(1, changed);
                Assert.NotEqual(barBackground, SkinTranslator.Instance["BarBackground"]);
                Assert.Equal(screens.Container.Resolve<IManageSkinsConfiguration>().GetString("BarBackground", SkinType.Two), SkinTranslator.Instance["BarBackground"]);
            }
        }

        [Fact]
        public void ShutdownNeedsEveryConstraintAndSeesKeysAndCursorMovesInTheQueuedSamples()
        {
            // ManageShutdown is internal to the program and is made through reflection, as the container makes it.
            var shutdown = (IManageShutdown)Activator.CreateInstance(
                typeof(SkinTranslator).Assembly.GetType("Caldaria.WorkOrganizer.UserInterface.Common.Shutdown.ManageShutdown", true));
            shutdown.Constraints.Add(() => true);
            Assert.True(shutdown.AreConstraintsFulfilled);
            shutdown.Constraints.Add(() => false);
            Assert.False(shutdown.AreConstraintsFulfilled);

            shutdown.KeyPressedOnKeyboardQueue.Enqueue(false);
            Assert.False(shutdown.KeyWasPressedOnKeyboard);
            shutdown.KeyPressedOnKeyboardQueue.Enqueue(true);
            Assert.True(shutdown.KeyWasPressedOnKeyboard);

            shutdown.CursorPositionQueue.Enqueue(new Point(1, 1));
            shutdown.CursorPositionQueue.Enqueue(new Point(1, 1));
            shutdown.CursorPositionQueue.Enqueue(new Point(5, 1));
            // The oldest sample is taken out as the reference, so two reads see the move and then
            // only the last two samples.
            Assert.False(shutdown.CursorPositionDidNotChanged);
            Assert.False(shutdown.CursorPositionDidNotChanged);
            Assert.Single(shutdown.CursorPositionQueue);
        }
    }
}
