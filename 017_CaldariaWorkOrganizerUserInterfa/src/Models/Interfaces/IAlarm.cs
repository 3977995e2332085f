using System;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Interfaces
{
	/// <summary>
	/// One alarm row of the alarm list: who raised it, when, its type and the views it concerns.
	/// </summary>
	interface IAlarm
	{
		int Index { get; set; }
		long ID { get; set; }
		string CreatedDate { get; set; }
		string CreatedBy { get; set; }
		AlarmType AlarmType { get; set; }
		string AlarmEventType { get; set; }
		Type AffectedViewType { get; set; }
		Type AffectedCommandViewModelType { get; set; }
		string Description { get; set; }
	}
}
