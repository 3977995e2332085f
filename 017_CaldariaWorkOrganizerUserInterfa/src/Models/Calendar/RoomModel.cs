using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
    /// <summary>
    /// A room as the calendar shows it: the room's own data, plus how many guests and e-mail
    /// guests the current meeting brings.
    /// </summary>
    public class RoomModel : BaseViewModel
    {
        public RoomModel() { }
        public long ID { get; set; }
        public string Name { get; set; }
        public int Capacity { get; set; }
        public bool CanBookParallel { get; set; }
        public string Key { get; set; }
        public bool IsInactive { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string RoomMeetingRemoteLink { get; set; }
        public string Description { get; set; }
        public ICollection<Meeting> Meetings { get; set; }
        public int CountOfGuests { get; set; }
        public int CountOfEmailGuestsd { get; set; }
    }
}
