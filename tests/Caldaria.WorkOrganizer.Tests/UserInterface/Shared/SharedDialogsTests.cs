/*
 * Checks dialog view models. The notification's text conversion and the question dialog's answer
 * are tested on plain instances. The alarm test runs on a SettingsScreens program start, so a
 * message sent through the alarm manager reaches the alarm view model and opens in a custom
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autofac;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Caldaria.WorkOrganizer.Tests.UserInterface.Settings;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question;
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

            // The platform's newline, whatever it is, must be replaced by a single <br>.
            Assert.Equal("first<br>second", notification.InformationText);
        }

        [Fact]
        public void AQuestionsAnswerRaisesPropertyChangedOnWhichTheDialogServiceClosesTheDialog()
        {
            var question = new QuestionDialogViewModel("Delete", "Delete the meeting?");
            var changed = new List<string>();
            question.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            question.NoCommand.Execute(null);

            // Answering No raises exactly one PropertyChanged, for DialogResult, and sets it to
            // false.
            Assert.Equal(new[] { nameof(QuestionDialogViewModel.DialogResult) }, changed);
            Assert.False(question.DialogResult);
        }

        [Fact]
        public void AMessageWithBracesInItsTextOpensInItsDialogAndIsDeletedOnceRead()
        {
            // The class keeps no shared screens, so this test makes and disposes its own.
            using (var screens = new SettingsScreens())
            {
                long userId = screens.AddUser("reader");
                screens.ApplicationAgent.Answer("get_CurrentUserID", arguments => (long?)userId);
                User user = screens.ManageDatabase.GetUser(userId);
                // Braces in the text would make String.Format throw if the text were used as a
                // format string; the message must still open and be deleted.
                screens.Container.Resolve<IManageAlarm>().SendAlarmToUser(user, user, null, null, null, "Lunch at {noon}", AlarmType.Message);
                // ShowCustomDialog answers true, as if the dialog were closed with a positive
                // result; Calls records that it was shown.
                var dialogs = new TestDouble<MvvmDialogs.IDialogService>().Answer("ShowCustomDialog", arguments => (bool?)true);
                object alarms = screens.Create("AlarmVM", dialogs.Object);

                SettingsScreens.Set(alarms, "SelectedAlarm", SettingsScreens.Get<ObservableCollection<WorkOrganizer.UserInterface.Models.Alarm.Alarm>>(alarms, "Alarms").Single());
                SettingsScreens.Execute(alarms, "GoToViewAlarmCommand");

                Assert.Contains("ShowCustomDialog", dialogs.Calls);
                Assert.Empty(SettingsScreens.Get<ObservableCollection<WorkOrganizer.UserInterface.Models.Alarm.Alarm>>(alarms, "Alarms"));
            }
        }
    }
}
