using System;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.Notification;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Shared
{
    public class SharedDialogsTests
    {
        [Fact]
        public void TheNotificationShowsLineBreaksAsHtmlBreaks()
        {
            var notification = new NotificationDialogViewModel("Header", "first" + Environment.NewLine + "second");

            Assert.Equal("first<br>second", notification.InformationText);
        }
    }
}
