/*
 * Exposes notes as a getter-only List of concrete TxtFileNote, whose items stay mutable.
 */
using System.Collections.Generic;
using Caldaria.WorkOrganizer.CommonLayout.Models;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ITxtFileNotes
    {
        #region Public Properties
        List<TxtFileNote> TextFileNotes { get; }
        #endregion
    }
}
