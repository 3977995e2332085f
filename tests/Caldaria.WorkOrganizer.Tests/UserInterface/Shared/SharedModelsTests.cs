/*
 * Tests UI models and helpers on plain instances, with no database or container: change tracking
 * in TrulyObservableCollection, computed properties of the user, project, request, guest and
 * meeting models, file-type lookup, and the password prompt. Each test sets inputs in turn and
 * checks the derived value after each step.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Common.Extensions;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.MultiSelectComboBox;
using Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Password;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Models.Project;
using Caldaria.WorkOrganizer.UserInterface.Models.ProjectRequestModel;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Shared
{
    public class SharedModelsTests
    {
        [Fact]
        public void AChangeOfAnItemIsReportedAsItsReplacementUntilTheItemIsRemoved()
        {
            var first = new Node("first");
            var second = new Node("second");
            var collection = new TrulyObservableCollection<Node>(new[] { first });
            collection.Add(second);
            var changes = new List<NotifyCollectionChangedEventArgs>();
            // The handler is attached after both items are in, so only changes made from here on
            // are counted.
            collection.CollectionChanged += (sender, e) => changes.Add(e);

            // A property change of an item is raised as a Replace at its index, 1 for the second
            // item, and carries the item itself.
            second.IsSelected = true;
            Assert.Single(changes);
            Assert.Equal(NotifyCollectionChangedAction.Replace, changes[0].Action);
            Assert.Equal(1, changes[0].NewStartingIndex);
            Assert.Same(second, changes[0].NewItems[0]);

            // An item taken over by the constructor is watched as well.
            first.Title = "renamed";
            Assert.Equal(2, changes.Count);

            collection.Remove(second);
            // Remove raises its own Remove event, and after it the item is no longer watched, so
            // this change adds nothing and the count stays at three.
            second.IsSelected = false;
            Assert.Equal(3, changes.Count);
            Assert.Equal(NotifyCollectionChangedAction.Remove, changes[2].Action);
        }

        [Fact]
        public void TheCountryOfAUserSetsTheLanguageOfItsInterfaceAndAnUnlistedCountryKeepsIt()
        {
            var user = new User { Country = CountryType.China };
            Assert.Equal(Caldaria.WorkOrganizer.UserInterface.Common.Enums.CountryGuiType.China, user.CountryGuiType);

            user.Country = CountryType.Default;
            Assert.Equal(Caldaria.WorkOrganizer.UserInterface.Common.Enums.CountryGuiType.Default, user.CountryGuiType);

            // A null country falls back to the default interface language.
            user.Country = null;
            Assert.Equal(Caldaria.WorkOrganizer.UserInterface.Common.Enums.CountryGuiType.Default, user.CountryGuiType);
        }

        [Fact]
        public void AUserBelongsToAPrivateProjectAsMemberOrAsSystemUserOnly()
        {
            var member = new CommonLayout.Database.Models.User { ID = 7 };
            var project = new ProjectModel { ProjectType = ProjectType.Private, CurrentLoggedUser = new CommonLayout.Database.Models.User { ID = 8 } };
            project.PrivateMembers.Add(member);
            // User 8 is neither a member nor a System user, so it does not belong.
            Assert.False(project.UserBelongsToBinder);

            project.CurrentLoggedUser = new CommonLayout.Database.Models.User { ID = 8, Role = UserRole.System };
            // The System role belongs whatever the membership.
            Assert.True(project.UserBelongsToBinder);

            project.CurrentLoggedUser = new CommonLayout.Database.Models.User { ID = 7 };
            // A different User instance with the member's ID 7 counts as that member.
            Assert.True(project.UserBelongsToBinder);

            project.ProjectType = ProjectType.Public;
            // Membership counts only for a private project.
            Assert.False(project.UserBelongsToBinder);
        }

        [Fact]
        public void AProjectRequestTheUserHasAddedCountsAsRequestedUntilItIsDecided()
        {
            var own = new Caldaria.WorkOrganizer.CommonLayout.Database.Models.ProjectResponsible { User = new Caldaria.WorkOrganizer.CommonLayout.Database.Models.User { ID = 3 }, DecisionType = DecisionType.Added };
            var request = new ProjectRequestModel { CurrentLoggedUserID = 3, DecisionType = DecisionType.InProgress };
            request.ProjectResponsibles.Add(own);
            // The user's own responsible entry is Added and the request is in progress, so
            // deleting counts as requested and the flag is false.
            Assert.False(request.BinderRequesDeletetIsNotRequested);

            request.DecisionType = DecisionType.Accepted;
            // Once the request itself is decided, the flag turns true.
            Assert.True(request.BinderRequesDeletetIsNotRequested);

            own.DecisionType = DecisionType.Accepted;
            request.DecisionType = DecisionType.InProgress;
            // The flag is also true when the user's own entry is decided, even with the request
            // still in progress.
            Assert.True(request.BinderRequesDeletetIsNotRequested);

            request.DecisionType = DecisionType.ForceDeclined;
            // A force-declined request neither enables the immediate request nor counts as
            // accepted.
            Assert.False(request.IsImmeditallyBinderRequestEnabled);
            Assert.False(request.BinderRequesAcceptIsNotDeclinedButAccepted);
        }

        [Fact]
        public void TheDecisionOfAGuestGivesItsAnswerAndAnEmailGuestHasNoAnswerYet()
        {
            var guest = new GuestModel { DecisionType = MeetingDecisionType.Maybe };
            Assert.Equal(GuestMeetingDecisionType.Maybe, guest.GuestMeetingDecisionType);

            guest.DecisionType = MeetingDecisionType.Declined;
            Assert.Equal(GuestMeetingDecisionType.Declined, guest.GuestMeetingDecisionType);

            guest.IsRemotelyEmailGuest = true;
            // An email guest reports no answer yet whatever its stored decision, which is Declined
            // here.
            Assert.Equal(GuestMeetingDecisionType.NoAnswerYet, guest.GuestMeetingDecisionType);
        }

        [Fact]
        public void AFileTypeIsFoundByItsExtensionOrItsOwnNameAndAnAddressMakesAWebFile()
        {
            // Extensions match without regard to case and with or without the leading dot.
            Assert.True(".DOCX".FileIs(FileType.Word));
            Assert.True("docx".FileIs(FileType.WordDocument));
            Assert.False(".docx".FileIs(FileType.Excel));
            // The program's own note files are matched by their extension, with an empty address.
            Assert.True(Helper.FileIs(".CalendarNotes", FileType.CalendarNotes, ""));
            // A non-empty address makes a file with no extension a web file; an empty address does
            // not.
            Assert.True(Helper.FileIs("", FileType.WWW, "https://example.org"));
            Assert.False(Helper.FileIs("", FileType.WWW, ""));

            Assert.Equal(FileType.PDF, Helper.GetFileType(".pdf"));
            Assert.Equal(FileType.Music, Helper.GetFileType(".mp3", null));
            // An unknown extension gives Another, even with a folder that does not exist.
            Assert.Equal(FileType.Another, Helper.GetFileType(".unknown", "/no/such/folder"));
        }

        [Fact]
        public void ThePasswordPromptAcceptsOnlyTheExpectedPasswordIgnoringOuterSpaces()
        {
            var prompt = new PasswordDialogViewModel("secret");

            // The typed password is trimmed before the compare, so outer spaces pass.
            prompt.PasswordByUser = " secret ";
            Assert.True(prompt.PasswordIsCorrect);

            prompt.PasswordByUser = "Secret";
            // The compare is case-sensitive, and a null entry is refused rather than throwing.
            Assert.False(prompt.PasswordIsCorrect);

            prompt.PasswordByUser = null;
            Assert.False(prompt.PasswordIsCorrect);
        }

        [Fact]
        public void AMeetingMovedToAnEarlierDayKeepsItsHourAndAnEndPastMidnightStopsAt2355()
        {
            var meeting = new MeetingModel { From = new System.DateTime(2027, 3, 10, 9, 0, 0) };

            meeting.From = new System.DateTime(2027, 3, 5, 9, 0, 0);
            // Moving the start to an earlier day puts the end one hour after the new start, on the
            // same day.
            Assert.Equal(new System.DateTime(2027, 3, 5, 10, 0, 0), meeting.To);

            // A new meeting at 23:30 gets its end one hour later, on the next day.
            meeting.From = new System.DateTime(2027, 3, 5, 23, 30, 0);
            meeting.To = meeting.From.AddHours(1);
            // An end one hour after a late start would fall after midnight, so it is held at 23:55
            // of the start's day.
            Assert.Equal(new System.DateTime(2027, 3, 5, 23, 55, 0), meeting.To);
        }
    }
}
