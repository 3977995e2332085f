using System;
using System.Drawing;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Shutdown;
using Caldaria.WorkOrganizer.UserInterface.Common.Skins;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    public class SkinsAndShutdownTests
    {
        [Fact]
        public void SkinColoursComeFromTheConfigurationOfTheCurrentSkinWithTheDefaultColourForAMissingKey()
        {
            var configuration = new TestDouble<IManageSkinsConfiguration>()
                .Answer("GetString", a => (string)a[0] == "Background" && (SkinType)a[1] == SkinType.Three ? "#112233" : string.Empty);
            // The container creates the translator with the configuration; the XAML binds to Instance.
            new SkinTranslator(configuration.Object);
            var changed = 0;
            SkinTranslator.Instance.PropertyChanged += (s, e) => changed++;

            SkinTranslator.Instance.CurrentSkinType = SkinType.Three;

            Assert.Equal(1, changed);
            Assert.Equal("#112233", SkinTranslator.Instance["Background"]);
            Assert.Equal("#0673cc", SkinTranslator.Instance["Unknown"]);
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
            Assert.False(shutdown.CursorPosiotionDidNotChanged);
            Assert.False(shutdown.CursorPosiotionDidNotChanged);
            Assert.Single(shutdown.CursorPositionQueue);
        }
    }
}
