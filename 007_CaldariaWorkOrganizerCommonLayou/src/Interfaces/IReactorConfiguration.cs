/*
 * Declares a reactor endpoint contract: a read-only Name, plus settable Index, Url and Port
 * values.
 */
using System;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IReactorConfiguration
    {
        #region Public Properties
        string Name { get; }
        int Index { get; set; }
        string Url { get; set; }
        int Port { get; set; }
        #endregion
    }
}
