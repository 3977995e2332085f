using System;
using System.Diagnostics;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Log
{
    /// <summary>
    /// The user interface log: each message is traced with its level and, when isShownInTitlePanel
    /// is true, also added to the notifications of the title panel.
    /// </summary>
    public class Log : ILog
    {
        private readonly ITitlePanelVM _titlePanelVM;

        public Log(ITitlePanelVM titlePanelVM)
        {
            _titlePanelVM = titlePanelVM;
        }

        public void Info(string message, Exception exception = null, bool isShownInTitlePanel = false)
        {
            Write("INFO", message, exception, isShownInTitlePanel);
        }

        public void Info(string message, bool isShownInTitlePanel = false)
        {
            Write("INFO", message, null, isShownInTitlePanel);
        }

        public void Warning(string message, Exception exception = null, bool isShownInTitlePanel = false)
        {
            Write("WARNING", message, exception, isShownInTitlePanel);
        }

        public void Warning(string message, bool isShownInTitlePanel = false)
        {
            Write("WARNING", message, null, isShownInTitlePanel);
        }

        public void Error(string message, Exception exception = null, bool isShownInTitlePanel = false)
        {
            Write("ERROR", message, exception, isShownInTitlePanel);
        }

        public void Error(string message, bool isShownInTitlePanel = false)
        {
            Write("ERROR", message, null, isShownInTitlePanel);
        }

        public void Debug(string message, Exception exception = null, bool isShownInTitlePanel = false)
        {
            Write("DEBUG", message, exception, isShownInTitlePanel);
        }

        public void Debug(string message, bool isShownInTitlePanel = false)
        {
            Write("DEBUG", message, null, isShownInTitlePanel);
        }

        private void Write(string level, string message, Exception exception, bool isShownInTitlePanel)
        {
            Trace.WriteLine(level + ": " + message + (exception != null ? " " + exception : string.Empty));
            if (isShownInTitlePanel)
            {
                _titlePanelVM.AddNotification(message);
            }
        }
    }
}
