namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
	/// <summary>
	/// Argument of a meeting's change event: the new value and which field it belongs to.
	/// </summary>
	public class MeetingEventConfiguration
	{
		public MeetingEventConfiguration(object value, MeetingEventValueType meetingEventValueType)
		{
			Value = value;
			MeetingEventValueType = meetingEventValueType;
		}

		public object Value { get; }

		public MeetingEventValueType MeetingEventValueType { get; }
	}
}
