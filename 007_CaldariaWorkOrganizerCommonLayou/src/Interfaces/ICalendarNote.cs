/*
 * A calendar note: one date and its description text.
 */
using System;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ICalendarNote
    {
        DateTime Date { get; set; }

        string Description { get; set; }
    }
}
