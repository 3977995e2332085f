namespace Caldaria.WorkOrganizer.UserInterface.Common.Enums
{
	/// <summary>
	/// The members take implicit values from 0 upward, so inserting a member shifts the value of
	/// every later country.
	/// </summary>
	public enum CountryGuiType
	{
		/// <summary>
		/// Default is 0, so an unset field of this type reads as Default.
		/// </summary>
		Default,
		//Chinese
		China,

		//Russian
		Russia,

		//German
		Germany,

		//French
		France,

		//Spanish(Mexico)
		Mexico,

		//Polish
		Poland,

		//English(United Kingdom)
		UnitedKingdom,

		//Spanish(Spain)
		Spain,

		//English(India)
		India,

		//Arabic(Egypt)
		Egypt,

		//Portuguese(Portugal)
		Portugal,

		//Indonesia
		Indonesia,

		//Japanese
		Japan,

		//Somalia
		Somalia,

		//Nigerian
		Nigeria,

		//Turkish
		Turkey,

		//Vietnam
		Vietnam,

		//Korean
		Korea,

		//Italian
		Italy,

		//Israel
		Israel,

		//Ukraine
		Ukraine
	}
}
