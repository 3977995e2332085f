namespace Caldaria.WorkOrganizer.UserInterface.Common.Enums
{
	/// <summary>
	/// Light Status
	/// 1 : Red
	/// 2 : Green
	/// 3 : Yellow
	/// 4 : Light Green
	/// </summary>
	public enum LightStatus
	{
		/// <summary>
		/// Values are implicit, so Red is 0 and LightLightGreen… LightGreen is 3, one lower than
		/// the summary's numbering.
		/// </summary>
		Red,
		Green,
		Yellow,
		LightGreen
	}
}
