/*
 * Groups a user's preferences: colour, language and skin, email button toggles, calendar hour,
 * last-used account and database path, and six filter lists. Each filter list has a generic
 * Get/Set pair next to a string property whose name ends in JSON. The interface itself does not
 * link a pair to its string, so how the typed lists map to those strings is left to the
 * implementation.
 */
using System.Collections.Generic;
using Caldaria.WorkOrganizer.CommonLayout.Enums;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IUserSettings
    {
        #region Public Methods
        /// <summary>
        /// T is unconstrained and chosen per call, so the caller picks the element type on both Get
        /// and Set; the bool from each Set lets an implementation report whether the list was
        /// stored.
        /// </summary>
        List<T> GetWorkspaceFiltersSettings<T>();
        bool SetWorkspaceFiltersSettings<T>(List<T> WorkspaceFiltersSettings);

        List<T> GetSupportFiltersSettings<T>();
        bool SetSupportFiltersSettings<T>(List<T> WorkspaceFiltersSettings);

        List<T> GetMyWorkspaceFiltersSettings<T>();
        bool SetMyWorkspaceFiltersSettings<T>(List<T> myWorkspaceFiltersSettings);

        List<T> GetMyPlanningFiltersSettings<T>();
        bool SetMyPlanningFiltersSettings<T>(List<T> myPlanningFiltersSettings);

        List<T> GetEmailFiltersSettings<T>();
        bool SetEmailFiltersSettings<T>(List<T> WorkspaceFiltersSettings);

        List<T> GetEmailFilterIncomingRulesSettings<T>();
        bool SetEmailFilterIncomingRulesSettings<T>(List<T> emailRulesFiltersSettings);
        #endregion

        #region Public Properties
        string FavoriteColor { get; set; }
        string UserLanguage { get; set; }
        /// <summary>
        /// Nullable, so an implementation can express that no skin type has been chosen.
        /// </summary>
        SkinType? UserSkinType { get; set; }
        string WorkspaceFiltersSettingsJSON { get; set; }
        string SupportFiltersSettingsJSON { get; set; }
        string MyWorkspaceFiltersSettingsJSON { get; set; }
        string MyPlanningFiltersSettingsJSON { get; set; }
        bool IsButtonEmailBCCActive { get; set; }
        bool IsButtonEmailCCActive { get; set; }
        bool IsButtonMeetingEmailsActive { get; set; }
        bool IsMeetingAttachmentAreaActive { get; set; }
        int LastStartHourShiftInCalendar { get; set; }
        long SelectLastActiveUserEmailAccountID { get; set; }
        string EmailFiltersSettingsJSON { get; set; }
        string LastSelcetedDatabasePathName { get; set; }
        string EmailFilterIncomingRulesSettingsJSON { get; set; }
        #endregion
    }
}
