/*
 * Lists presence states; every member except NotSet carries a text key in its Description
 * attribute.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models.PresenceTiumeBooking
{
	public enum PresenceModelType
	{
		[Description("Common.Enums.IsPresent")]
		IsPresent,
		[Description("Common.Enums.ISAbsent")]
		IsAbsent,
		[Description("Common.Enums.WasPresent")]
		WasPresent,
		NotSet
	}
}
