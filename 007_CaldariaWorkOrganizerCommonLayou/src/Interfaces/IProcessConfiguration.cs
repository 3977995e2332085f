/*
 * Process start options matching ProcessStartInfo fields plus RunAsAdministrator; if copied onto
 * one, RedirectStandardOutput needs UseShellExecute false or Process.Start throws.
 */
using System.Diagnostics;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IProcessConfiguration
    {
        string FileName { get; set; }

        string Arguments { get; set; }

        bool CreateNoWindow { get; set; }

        bool UseShellExecute { get; set; }

        ProcessWindowStyle WindowStyle { get; set; }

        bool RedirectStandardOutput { get; set; }

        bool RunAsAdministrator { get; set; }
    }
}
