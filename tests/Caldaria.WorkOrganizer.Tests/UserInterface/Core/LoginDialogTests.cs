/*
 * Drives the login view model against a database seeded by ProgramStart. The application agent and
 * the event manager are doubles that record what the view model does to them. A wrong password
 * must leave a notification, no dialog result and no event. The right password must then set the
 * agent's current user and raise exactly one login event.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.Data;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Login;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Core
{
    public class LoginDialogTests
    {
        [Fact]
        public void AUserLogsInWithThePasswordSetForHimAndAWrongOneIsRefused()
        {
            using (var start = new ProgramStart())
            {
                long userId = start.AddUser("anna", "secret");
                long? currentUserId = null;
                // The agent double captures the value passed to the CurrentUserID setter, so the
                // ID returned by AddUser can be compared with it.
                var agent = new TestDouble<IApplicationAgent>().Answer("set_CurrentUserID", arguments => { currentUserId = (long?)arguments[0]; return null; });
                var eventManager = new TestDouble<IManageEventManager>();
                var login = new LoginDialogViewModel(start.ManageDatabase, agent.Object, eventManager.Object) { Login = "anna", Password = "wrong" };

                login.LoginCommand.Execute(null);
                Assert.False(string.IsNullOrEmpty(login.Notification));
                Assert.Null(login.DialogResult);
                Assert.Empty(eventManager.Calls);

                login.Password = "secret";
                login.LoginCommand.Execute(null);
                Assert.True(login.DialogResult);
                Assert.Equal(userId, currentUserId);
                Assert.Equal(new[] { "OnUserLogedIn" }, eventManager.Calls);
            }
        }
    }
}
