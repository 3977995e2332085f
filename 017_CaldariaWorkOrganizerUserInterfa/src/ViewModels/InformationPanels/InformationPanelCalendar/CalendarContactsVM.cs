using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// Data context of the calendar's contacts panel, which the calendar view model opens with a freshly resolved instance on each click.
    /// It lists the meeting contacts that the logged user owns and the public ones; a new one
    /// belongs to the logged user. The view edits the selected contact's fields.
    /// </summary>
    internal class CalendarContactsVM : CalendarRecordsVM<Contact>, ICalendarContactsVM
    {
        private readonly IApplicationAgent _applicationAgent;
        private readonly IManageDatabase _manageDatabase;

        public CalendarContactsVM(IApplicationAgent applicationAgent, IManageDatabase manageDatabase, ILog log) : base(log, "contact")
        {
            _applicationAgent = applicationAgent;
            _manageDatabase = manageDatabase;
            InitializeRecords(null);
        }

        protected override IEnumerable<Contact> ReadRecords() => _manageDatabase.GetContactsAsync().Result
            .Where(x => x.IsMeetingContact && (x.IsPublic || x.CurrentUserId == _applicationAgent.CurrentUserID)).OrderBy(x => x.Name);

        protected override long IdOf(Contact record) => record.ID;

        protected override long AddRecord() => _manageDatabase.AddContactAsync(new Contact
        {
            Name = "New contact", ContactType = ContactType.Person, IsMeetingContact = true, CurrentUserId = _applicationAgent.CurrentUserID, GUID = Guid.NewGuid()
        }).Result;

        protected override void UpdateRecord(Contact record) => _manageDatabase.UpdateContactAsync(record).Wait();

        protected override void DeleteRecord(long id) => _manageDatabase.DeleteContactAsync(id).Wait();
    }
}
