using System;

namespace Caldaria.WorkOrganizer.BusinessLayout.Contracts
{
    /// <summary>
    /// The log4net logger that ManageLog writes through; the exception is optional.
    /// </summary>
    public interface ILog4net
    {
        void Info(string message, Exception exception = null);
        void Warning(string message, Exception exception = null);
        void Error(string message, Exception exception = null);
        void Debug(string message, Exception exception = null);
    }
}
