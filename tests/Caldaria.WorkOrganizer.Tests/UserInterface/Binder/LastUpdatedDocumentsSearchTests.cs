using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.Tests.BusinessLayout;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.UserInterface.Binder
{
    /// <summary>
    /// The search behind the last-updated documents of my binders, called as BindersMyBindersVM
    /// calls it, over the database reads the business layer answers with.
    /// </summary>
    public class LastUpdatedDocumentsSearchTests
    {
        private readonly User _alice = new User { ID = 1, Login = "alice" };
        private readonly User _bob = new User { ID = 2, Login = "bob" };
        private readonly User _carol = new User { ID = 3, Login = "carol" };
        private readonly CommonLayout.Database.Models.Binder _contracts = new CommonLayout.Database.Models.Binder { ID = 10, GUID = Guid.NewGuid() };
        private readonly CommonLayout.Database.Models.Binder _offers = new CommonLayout.Database.Models.Binder { ID = 11, GUID = Guid.NewGuid() };
        private readonly TestDouble<IManageDatabase> _manageDatabase = new TestDouble<IManageDatabase>();

        public LastUpdatedDocumentsSearchTests()
        {
            _contracts.Owners.Add(_alice);
            _contracts.PrivateMembers.Add(_bob);
            _offers.Owners.Add(_carol);
            _alice.OwnsBinders.Add(_contracts);
            _bob.PrivateMemberInBinders.Add(_contracts);

            var documents = new List<Document>
            {
                new Document { GUID = Guid.NewGuid(), Binder = _contracts, LastUpdatedBy = _bob, LastUpdatedDate = DateTime.Now, Responsible = _alice },
                new Document { GUID = Guid.NewGuid(), Binder = _offers, LastUpdatedBy = _carol, LastUpdatedDate = DateTime.Now, Responsible = _carol },
                new Document { GUID = Guid.NewGuid(), Binder = _contracts, LastUpdatedBy = _alice, LastUpdatedDate = DateTime.Now, IsArchived = true }
            };
            _manageDatabase
                .Answer("GetBindersAsync", arguments => Task.FromResult<IList<CommonLayout.Database.Models.Binder>>(new[] { _contracts, _offers }))
                .Answer("GetUsersAsync", arguments => Task.FromResult<IList<User>>(new[] { _alice, _bob, _carol }))
                .Answer("GetDocumentsAsync", arguments => Task.FromResult<IList<Document>>(documents));
        }

        [Fact]
        public void TheDocumentsChangedByTheUsersOfTheBinderAreFoundWithoutTheArchivedOnes()
        {
            var users = _manageDatabase.Object.GetUsersFromBinders(_contracts.GUID).Result;

            var found = _manageDatabase.Object.GetModifiedSearchTestFilterResult(MonthType.All, YearType.All, "False", null,
                string.Join(",", users), null, null, null, null, null, "0", "0").Result;

            Assert.Equal(new[] { "alice", "bob" }, users.OrderBy(x => x));
            var row = Assert.Single(found);
            Assert.Equal(_contracts.GUID, row.Value.BinderGUID);
            Assert.Equal("bob", row.Value.LastUpdatedByName);
        }

        [Fact]
        public void TheResponsibleFilterKeepsOnlyTheDocumentsOfThatUser()
        {
            // BindersMyBindersVM passes the ID of the responsible that the filter names.
            var found = _manageDatabase.Object.GetModifiedSearchTestFilterResult(MonthType.All, YearType.All, "False", null,
                null, null, null, _carol.ID.ToString(), null, null, "0", "0").Result;

            Assert.Equal(_offers.GUID, Assert.Single(found).Value.BinderGUID);
        }

        [Fact]
        public void TheBindersOfAUserAreListedByHisPartAndAnUnknownUserHasNone()
        {
            var binders = _manageDatabase.Object.GetBindersIdsFromUser("bob").Result;

            Assert.Equal("", binders.Owned);
            Assert.Equal(_contracts.GUID.ToString(), binders.Private);
            Assert.Null(_manageDatabase.Object.GetBindersIdsFromUser("nobody").Result);
        }
    }
}
