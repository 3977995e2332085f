using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// Data context of the calendar's rooms panel, which the calendar view model opens with a freshly resolved instance on each click.
    /// The view edits the selected room's fields.
    /// </summary>
    internal class CalendarRoomsVM : CalendarRecordsVM<Room>, ICalendarRoomsVM
    {
        private readonly IManageDatabase _manageDatabase;

        public CalendarRoomsVM(IManageDatabase manageDatabase, ILog log) : base(log, "room")
        {
            _manageDatabase = manageDatabase;
            InitializeRecords(null);
        }

        protected override IEnumerable<Room> ReadRecords() => _manageDatabase.GetRoomsAsync().Result.OrderBy(x => x.Name);

        protected override long IdOf(Room record) => record.ID;

        protected override long AddRecord() => _manageDatabase.AddRoomAsync(new Room { Name = "New room", Capacity = 1, GUID = Guid.NewGuid() }).Result;

        protected override void UpdateRecord(Room record) => _manageDatabase.UpdateRoomAsync(record).Wait();

        protected override void DeleteRecord(long id) => _manageDatabase.DeleteRoomAsync(id).Wait();
    }
}
