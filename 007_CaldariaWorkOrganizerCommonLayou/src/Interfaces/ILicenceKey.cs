/*
 * Five long values, four shared by name with IFingerPrint; this one has CurrentTeamCountInDatabase
 * instead of the database fingerprint.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ILicenceKey
    {
        long LicenceFinishDateTicks { get; set; }

        long UsersAllowedToUseCount { get; set; }

        long LicenceType { get; set; }

        long CurrenUserCountInDatabase { get; set; }

        long CurrentTeamCountInDatabase { get; set; }
    }
}
