using System;
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums
{
	/// <summary>
	/// LicenceType
	/// </summary>
	[Flags]
	public enum LicenceType : long
	{
		/// <summary>
		/// NoLicence 
		/// </summary>
		NoLicence = (0),
		/// <summary>
		/// MaintanceResourcesModule
		/// </summary>
		[Description("MaintanceResourcesModule")]
		MaintanceResourcesModule = (1 << 0),
		/// <summary>
		/// EmailModule
		/// </summary>
		[Description("EmailModule")]
		EmailModule = (1 << 1),
		/// <summary>
		/// ProjectModule
		/// </summary>
		[Description("ProjectModule")]
		ProjectModule = (1 << 2),
		/// <summary>
		/// CalendarModule
		/// </summary>
		[Description("CalendarModule")]
		CalendarModule = (1 << 3),
		/// <summary>
		/// ApplicationModule
		/// </summary>
		[Description("ApplicationModule")]
		ApplicationModule = (1 << 4),
		/// <summary>
		/// VacationModule
		/// </summary>
		[Description("VacationModule")]
		VacationModule = (1 << 5),
		/// <summary>
		/// BinderModule
		/// </summary>
		[Description("BinderModule")]
		BinderModule = (1 << 6),
		/// <summary>
		/// BrowserModule
		/// </summary>
		[Description("BrowserModule")]
		BrowserModule = (1 << 7),
		/// <summary>
		/// ChatModule
		/// </summary>
		[Description("ChatModule")]
		ChatModule = (1 << 8),
		/// <summary>
		/// ArchitectureModule
		/// </summary>
		[Description("ArchitectureModule")]
		ArchitectureModule = (1 << 9),
		/// <summary>
		/// IsNotFreeVersionModule
		/// </summary>
		[Description("IsNotFreeVersionModule")]
		IsNotFreeVersionModule = (1 << 10),
		/// <summary>
		/// All excludes VacationModule and IsNotFreeVersionModule, so a licence holding All does
		/// not carry those two bits; each flag is one bit, so All has the value 0x3DF here.
		/// </summary>
		All = EmailModule | ProjectModule | BinderModule | ChatModule | ApplicationModule | CalendarModule | BrowserModule | MaintanceResourcesModule | ArchitectureModule,
	}
}
