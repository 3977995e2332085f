using System;
using System.Collections.Generic;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.Licence.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.CommonLayout.Models;

namespace Caldaria.WorkOrganizer.BusinessLayout.Licence
{
	/// <summary>
	/// Reads the licence key (from the database settings, or as given) and answers what it allows.
	/// Without a key that decrypts, nothing is allowed: no valid licence, no module, no users.
	/// A module is enabled only while the key is valid, matches the database fingerprint and has
	/// not expired.
	/// </summary>
	public class ManageLicence : BaseClass, IManageLicence
	{
		// placeholder: the real licence coding key is not part of this code, so no key decrypts
		private static readonly int[] SecretCoding = { 0, 0, 0, 0, 0, 0 };

		/// <summary>
		/// A licence that ends within this many days counts as expiring in a few days.
		/// </summary>
		private const long FEW_DAYS = 14;

		private readonly IManageDatabase _manageDatabase;
		private readonly string _encryptedLicenceKey;

		/// <summary>
		/// The decrypted key; null when there is no key or it does not decrypt.
		/// </summary>
		private readonly LicenceKey _licenceKey;

		/// <summary>
		/// The licence stored in the database settings. While it is in force, its user limit
		/// becomes the database's limit for new users.
		/// </summary>
		public ManageLicence(IManageDatabase manageDatabase)
			: this(manageDatabase, ReadSetting(manageDatabase, SettingType.LicenceKey))
		{
			if (IsLicenceInForce)
			{
				_manageDatabase.MaxCountOfAllowesLicenceUsers = UsersAllowedToUseCount;
			}
		}

		/// <summary>
		/// A licence key entered by the customer; <see cref="UnlockLicenceKey"/> stores it if it is
		/// in force.
		/// </summary>
		public ManageLicence(IManageDatabase manageDatabase, string encryptedLicenceKey)
		{
			_manageDatabase = manageDatabase;
			_encryptedLicenceKey = encryptedLicenceKey;
			_licenceKey = DecryptLicenceKey(encryptedLicenceKey);
		}

		public bool IsLicenceKeyValid => _licenceKey != null;

		public long CurrentLicence => _licenceKey?.LicenceType ?? (long)LicenceType.NoLicence;

		public DateTime? LicenceFinishDate => _licenceKey == null ? (DateTime?)null : new DateTime(_licenceKey.LicenceFinishDateTicks);

		public long UsersAllowedToUseCount => _licenceKey?.UsersAllowedToUseCount ?? 0;

		public string LicenceGrantedForCompany => _licenceKey?.LicenceGrantedForCompany ?? string.Empty;

		public long FingerPrintOfDatabaseFromCustomer => _licenceKey?.FingerPrintOfDatabase ?? 0;

		public long CurrenUserCountInDatabase => _manageDatabase.GetUsers().Count;

		public long CurrentTeamCountInDatabase => _manageDatabase.GetTeams().Count;

		public long LeaftDaysToFinishLicence => LicenceFinishDate.HasValue ? Math.Max(0, (long)(LicenceFinishDate.Value - DateTime.Now).TotalDays) : 0;

		/// <summary>
		/// Compares the fingerprint in the key with the one the database holds.
		/// </summary>
		public bool FingerPrintIsEqualWithDatabase
		{
			get
			{
				if (!IsLicenceKeyValid)
				{
					return false;
				}

				long.TryParse(ReadSetting(_manageDatabase, SettingType.FingerPrintOfDatabase), out long fingerPrintOfDatabase);
				return fingerPrintOfDatabase != 0 && fingerPrintOfDatabase == FingerPrintOfDatabaseFromCustomer;
			}
		}

		public bool LicenceIsExpired()
		{
			return !LicenceFinishDate.HasValue || LicenceFinishDate.Value < DateTime.Now;
		}

		public bool LicenceExpiresInFewDays()
		{
			return !LicenceIsExpired() && LeaftDaysToFinishLicence <= FEW_DAYS;
		}

		public bool LicenceUsersCounWasExceeded()
		{
			return CurrenUserCountInDatabase > UsersAllowedToUseCount;
		}

		/// <summary>
		/// Unlocks only a key in force whose user limit the database keeps; the key is then saved
		/// in the database settings.
		/// </summary>
		public bool UnlockLicenceKey()
		{
			if (!IsLicenceInForce || LicenceUsersCounWasExceeded())
			{
				return false;
			}

			if (!WriteSetting(SettingType.LicenceKey, _encryptedLicenceKey))
			{
				return false;
			}

			_manageDatabase.MaxCountOfAllowesLicenceUsers = UsersAllowedToUseCount;
			return true;
		}

		/// <summary>
		/// Makes a new database fingerprint, stores it in the database settings and returns it
		/// encrypted for the customer to send; returns null when it cannot be encrypted or stored.
		/// </summary>
		public string GetEncryptedFingerPrintToGeneratewNeLicenceKey()
		{
			try
			{
				var random = new Random();
				long fingerPrintOfDatabase = random.Next(1, int.MaxValue);
				var fingerPrint = new FingerPrint(_licenceKey?.LicenceFinishDateTicks ?? 0, UsersAllowedToUseCount, CurrentLicence,
					CurrenUserCountInDatabase, fingerPrintOfDatabase, LicenceGrantedForCompany);

				var encryptedFingerPrint = StringOperationHelper.EncryptFingerPrint(fingerPrint, random.Next(100, 1000).ToString(), SecretCoding);
				if (string.IsNullOrEmpty(encryptedFingerPrint) || !WriteSetting(SettingType.FingerPrintOfDatabase, fingerPrintOfDatabase.ToString()))
				{
					return null;
				}

				return encryptedFingerPrint;
			}
			catch
			{
				return null;
			}
		}

		public bool IsOnlyArchitectureModuleEnabled()
		{
			return IsLicenceInForce && CurrentLicence == (long)LicenceType.ArchitectureModule;
		}

		public bool IsMaintanceResourcesModuleEnabled => IsModuleEnabled(LicenceType.MaintanceResourcesModule);
		public bool IsEmailModuleEnabled => IsModuleEnabled(LicenceType.EmailModule);
		public bool IsApplicationModuleEnabled => IsModuleEnabled(LicenceType.ApplicationModule);
		public bool IsCalendarModuleEnabled => IsModuleEnabled(LicenceType.CalendarModule);
		public bool IsChatModuleEnabled => IsModuleEnabled(LicenceType.ChatModule);
		public bool IsBrowserModuleEnabled => IsModuleEnabled(LicenceType.BrowserModule);
		public bool IsArchitectureModuleEnabled => IsModuleEnabled(LicenceType.ArchitectureModule);
		/// <summary>
		/// The team communicator is the chat.
		/// </summary>
		public bool IsTeamCommunicatorEnabled => IsModuleEnabled(LicenceType.ChatModule);
		public bool IsVacationModuleEnabled => IsModuleEnabled(LicenceType.VacationModule);
		public bool IsBinderModuleEnabled => IsModuleEnabled(LicenceType.BinderModule);
		public bool IsProjectModuleEnabled => IsModuleEnabled(LicenceType.ProjectModule);
		public bool IsNotFreeVersionModuleEnabled => IsModuleEnabled(LicenceType.IsNotFreeVersionModule);

		private bool IsLicenceInForce => IsLicenceKeyValid && FingerPrintIsEqualWithDatabase && !LicenceIsExpired();

		private bool IsModuleEnabled(LicenceType module)
		{
			return IsLicenceInForce && ((LicenceType)CurrentLicence & module) == module;
		}

		/// <summary>
		/// A missing, short or undecryptable key gives null.
		/// </summary>
		private static LicenceKey DecryptLicenceKey(string encryptedLicenceKey)
		{
			try
			{
				return string.IsNullOrEmpty(encryptedLicenceKey) ? null : StringOperationHelper.DecryptLicenceKeyToObject(encryptedLicenceKey, SecretCoding);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Reads one value of the first settings record; null when there is none.
		/// </summary>
		private static string ReadSetting(IManageDatabase manageDatabase, SettingType settingType)
		{
			try
			{
				var settings = manageDatabase.GetSettings();
				if (settings.Count > 0 && settings[0].GetSettings().TryGetValue(settingType, out string value))
				{
					return value;
				}
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Writes one value into the first settings record.
		/// </summary>
		private bool WriteSetting(SettingType settingType, string value)
		{
			try
			{
				var settings = _manageDatabase.GetSettings();
				if (settings.Count == 0)
				{
					return false;
				}

				Dictionary<SettingType, string> values = settings[0].GetSettings() ?? new Dictionary<SettingType, string>();
				values[settingType] = value;
				return _manageDatabase.UpdateSetting(settings[0].ID, values);
			}
			catch
			{
				return false;
			}
		}
	}
}
