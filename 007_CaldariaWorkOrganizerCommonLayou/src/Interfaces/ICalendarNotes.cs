/*
 * Get-only list of the concrete CalendarNote model, not of ICalendarNote.
 */
using Caldaria.WorkOrganizer.CommonLayout.Models;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ICalendarNotes
    {
        List<CalendarNote> CalendarsNotes { get; }
    }
}
