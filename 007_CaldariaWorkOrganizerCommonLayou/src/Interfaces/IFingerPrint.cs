/*
 * Five long values; the first four match ILicenceKey's by name, and FingerPrintOfDatabase takes
 * the place of its team count.
 */
namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IFingerPrint
    {
        long LicenceFinishDateTicks { get; set; }
 
        long UsersAllowedToUseCount { get; set; }

        long LicenceType { get; set; }

        long CurrenUserCountInDatabase { get; set; }

        long FingerPrintOfDatabase { get; set; }
    }
}
