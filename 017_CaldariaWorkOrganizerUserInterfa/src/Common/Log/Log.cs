/*
 * Each public method picks a level label and the matching business log method, then hands both to
 * Write. Write traces the line, passes the message and exception to that business method and, only
 * when asked, adds the message to the title panel. The class keeps no state beyond its two
 * injected services.
 */
using System;
using System.Diagnostics;
using Caldaria.WorkOrganizer.BusinessLayout.Log.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Log
{
    /// <summary>
    /// The user interface log: each message is traced with its level, handed on to the business
    /// layer's log (the Logs table) and, when isShownInTitlePanel is true, also added to the
    /// notifications of the title panel.
    /// </summary>
    public class Log : ILog
    {
        /// <summary>
        /// Read only in Write, and only when isShownInTitlePanel is true.
        /// </summary>
        private readonly ITitlePanelVM _titlePanelVM;
        private readonly IManageLog _manageLog;

        public Log(ITitlePanelVM titlePanelVM, IManageLog manageLog)
        {
            _titlePanelVM = titlePanelVM;
            _manageLog = manageLog;
        }

        public void Info(string message, Exception exception = null, bool isShownInTitlePanel = false)
        {
            Write("INFO", _manageLog.Info, message, exception, isShownInTitlePanel);
        }

        /// <summary>
        /// The overloads without an exception pass null, so Write traces the bare message.
        /// </summary>
        public void Info(string message, bool isShownInTitlePanel = false)
        {
            Write("INFO", _manageLog.Info, message, null, isShownInTitlePanel);
        }

        public void Warning(string message, Exception exception = null, bool isShownInTitlePanel = false)
        {
            Write("WARNING", _manageLog.Warning, message, exception, isShownInTitlePanel);
        }

        public void Warning(string message, bool isShownInTitlePanel = false)
        {
            Write("WARNING", _manageLog.Warning, message, null, isShownInTitlePanel);
        }

        public void Error(string message, Exception exception = null, bool isShownInTitlePanel = false)
        {
            Write("ERROR", _manageLog.Error, message, exception, isShownInTitlePanel);
        }

        public void Error(string message, bool isShownInTitlePanel = false)
        {
            Write("ERROR", _manageLog.Error, message, null, isShownInTitlePanel);
        }

        public void Debug(string message, Exception exception = null, bool isShownInTitlePanel = false)
        {
            Write("DEBUG", _manageLog.Debug, message, exception, isShownInTitlePanel);
        }

        public void Debug(string message, bool isShownInTitlePanel = false)
        {
            Write("DEBUG", _manageLog.Debug, message, null, isShownInTitlePanel);
        }

        /// <summary>
        /// Order matters: if the business log call throws, the title panel never gets the
        /// notification. The notification shows the message alone, never the exception.
        /// </summary>
        private void Write(string level, Action<string, Exception> manageLogWrite, string message, Exception exception, bool isShownInTitlePanel)
        {
            // Example: Error("Save failed", ex) traces "ERROR: Save failed " followed by
            // ex.ToString(), which includes the exception type, message and stack trace.
            Trace.WriteLine(level + ": " + message + (exception != null ? " " + exception : string.Empty));
            manageLogWrite(message, exception);
            if (isShownInTitlePanel)
            {
                _titlePanelVM.AddNotification(message);
            }
        }
    }
}
