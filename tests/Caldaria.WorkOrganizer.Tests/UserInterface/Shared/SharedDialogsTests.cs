using System;
using System.Collections.Generic;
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

            Assert.Equal("first<br>second", notification.InformationText);
        }

        [Fact]
        public void AQuestionsAnswerRaisesPropertyChangedOnWhichTheDialogServiceClosesTheDialog()
        {
            var question = new QuestionDialogViewModel("Delete", "Delete the meeting?");
            var changed = new List<string>();
            question.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            question.NoCommand.Execute(null);

            Assert.Equal(new[] { nameof(QuestionDialogViewModel.DialogResult) }, changed);
            Assert.False(question.DialogResult);
        }
    }
}
