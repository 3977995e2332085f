/*
 * Declares the licence contract: module switches, validity and expiry checks, user and team
 * counts, and a comparison with a database fingerprint. Most members are read-only properties,
 * with a few query methods alongside.
 */
using System;

namespace Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces
{
	public interface IManageLicence
	{
		/// <summary>
		/// IsOnlyArchitectureModuleEnabled is a method, while the other module checks are
		/// properties.
		/// </summary>
		bool IsOnlyArchitectureModuleEnabled();
		DateTime? LicenceFinishDate { get; }
		long UsersAllowedToUseCount { get; }
		/// <summary>
		/// Returned as a long, the same underlying type as the LicenceType flags enum.
		/// </summary>
		long CurrentLicence { get; }
		string LicenceGrantedForCompany { get; }
		long CurrenUserCountInDatabase { get; }
		long CurrentTeamCountInDatabase { get; }
		long FingerPrintOfDatabaseFromCustomer { get; }
		long LeaftDaysToFinishLicence { get; }
		bool FingerPrintIsEqualWithDatabase { get; }
		bool IsMaintanceResourcesModuleEnabled { get; }
		bool IsEmailModuleEnabled { get; }
		bool IsApplicationModuleEnabled { get; }
		bool IsCalendarModuleEnabled { get; }
		bool IsChatModuleEnabled { get; }
		bool IsBrowserModuleEnabled { get; }
		bool IsArchitectureModuleEnabled { get; }
		/// <summary>
		/// No LicenceType flag carries this name, unlike the other module checks here.
		/// </summary>
		bool IsTeamCommunicatorEnabled { get; }
		bool IsLicenceKeyValid { get; }
		bool UnlockLicenceKey();
		bool LicenceIsExpired();
		bool LicenceExpiresInFewDays();
		bool LicenceUsersCounWasExceeded();
		string GetEncryptedFingerPrintToGeneratewNeLicenceKey();
		bool IsVacationModuleEnabled { get; }
		bool IsBinderModuleEnabled { get; }
		bool IsProjectModuleEnabled { get; }
		bool IsNotFreeVersionModuleEnabled { get; }

	}
}
