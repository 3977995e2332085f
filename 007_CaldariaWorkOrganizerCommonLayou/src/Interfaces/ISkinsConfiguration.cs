/*
 * Exposes skins as a getter-only List, so callers can still change its items.
 */
using System.Collections.Generic;
using Caldaria.WorkOrganizer.CommonLayout.Models;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ISkinsConfiguration
    {
        List<SkinConfiguration> Skins { get; }
    }
}
