/*
 * Maps one Type to another in a settable dictionary and records a single last navigation panel
 * Type.
 */
using System;
using System.Collections.Generic;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ILastActivePathsConfiguration
    {
        Dictionary<Type, Type> LastActivePathsConfigurationCommandTypeWithViewType { get; set; }

        Type LastActiveNavigationPanelType { get; set; }
    }
}
