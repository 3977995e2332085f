using System;
using System.Collections.Generic;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// Data context of the calendar's notes panel, which the calendar view model opens with a freshly resolved instance on each click.
    /// A note keeps its name in the record and its date and text in the record's encrypted
    /// settings: the view edits the selected note's name, and the date and text shown here.
    /// </summary>
    internal class CalendarNotesVM : CalendarRecordsVM<CalenderNote>, ICalendarNotesVM
    {
        private readonly IManageDatabase _manageDatabase;
        private DateTime _date = DateTime.Today;
        private string _description;

        public CalendarNotesVM(IManageDatabase manageDatabase, ILog log) : base(log, "calendar note")
        {
            _manageDatabase = manageDatabase;
            InitializeRecords(null);
        }

        public DateTime Date
        {
            get => _date;
            set
            {
                _date = value;
                OnPropertyChanged(nameof(Date));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        protected override IEnumerable<CalenderNote> ReadRecords() => _manageDatabase.GetCalenderNotesAsync().Result.OrderBy(x => x.Name);

        protected override long IdOf(CalenderNote record) => record.ID;

        protected override long AddRecord()
        {
            var calenderNote = new CalenderNote { Name = "New note", GuidID = Guid.NewGuid().ToString(), GUID = Guid.NewGuid() };
            calenderNote.SetCalenderNotesSettings(new CalendarNote { Date = DateTime.Today, Description = "" });
            return _manageDatabase.AddCalenderNoteAsync(calenderNote).Result;
        }

        protected override void UpdateRecord(CalenderNote record)
        {
            record.SetCalenderNotesSettings(new CalendarNote { Date = Date, Description = Description });
            _manageDatabase.UpdateCalenderNoteAsync(record).Wait();
        }

        protected override void DeleteRecord(long id) => _manageDatabase.DeleteCalenderNoteAsync(id).Wait();

        /// <summary>
        /// Shows the date and text of the selected note's settings.
        /// </summary>
        protected override void RecordSelected(CalenderNote record)
        {
            var note = record?.GetCalenderNotesSettings<CalendarNote>();
            Date = note?.Date ?? DateTime.Today;
            Description = note?.Description;
        }
    }
}
