using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Login;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    public class LoginDialogTests
    {
        [Fact]
        public void AnUnknownLoginShowsANotificationAndLogsNobodyIn()
        {
            using (var screens = new SettingsScreens())
            {
                screens.AddUser("anna");
                var eventManager = new TestDouble<IManageEventManager>();
                var login = new LoginDialogViewModel(screens.ManageDatabase, screens.ApplicationAgent.Object, eventManager.Object) { Login = "bob", Password = "secret" };

                login.LoginCommand.Execute(null);

                Assert.False(string.IsNullOrEmpty(login.Notification));
                Assert.Null(login.DialogResult);
                Assert.Empty(eventManager.Calls);
            }
        }
    }
}
