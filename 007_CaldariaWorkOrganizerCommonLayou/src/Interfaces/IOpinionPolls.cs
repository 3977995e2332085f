using System.Collections.Generic;
using Caldaria.WorkOrganizer.CommonLayout.Models;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IOpinionPolls
    {
        #region Public Properties
        /// <summary>
        /// Getter only, so questions are added to or removed from this list, never swapped out.
        /// </summary>
        List<OpinionXml> Opinions { get; }
        #endregion
    }
}
