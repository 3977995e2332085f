using GalaSoft.MvvmLight;
using Caldaria.WorkOrganizer.BusinessLayout.Configuration.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email;
using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// Pairs an ObjectId with the IsUser flag, which tells whether that id belongs to a user or to
    /// a room.
    /// </summary>
    public class FreeTimeUserRoom
    {
        public FreeTimeUserRoom(string objectId, bool isUser)
        {
            ObjectId = objectId;
            IsUser = isUser;
        }

        public string ObjectId { get; set; }
        public bool IsUser { get; set; }
    }

    /// <summary>
    /// Holds a minute range from FromMinuites to ToMinutes together with a CountNotMatched count; the
    /// constructor stores the values as given and checks no order or range.
    /// </summary>
    public class FindFreeTime
    {
        public FindFreeTime(int fromMinuites, int toMinutes, int countNotMatched)
        {
            FromMinuites = fromMinuites;
            ToMinutes = toMinutes;
            CountNotMatched = countNotMatched;
        }

        public int FromMinuites { get; set; }
        public int ToMinutes { get; set; }
        public int CountNotMatched { get; set; }
    }
}
