/*
 * Get-only error string list: contents changeable, reference not replaceable.
 */
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IApplicationErrors
    {
        List<string> Errors { get; }
    }
}
