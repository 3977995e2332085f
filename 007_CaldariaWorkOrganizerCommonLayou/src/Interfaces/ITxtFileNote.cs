/*
 * Describes a single text note as a date paired with a description.
 */
using System;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ITxtFileNote
    {
        #region Public Properties
        DateTime Date { get; set; }
        string Description { get; set; }
        #endregion
    }
}
