using System;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// This interface gives the possibility to log a
    /// information to the plugin panel.
    /// </summary>
    public interface IPanelLog
    {
        /// <summary>
        /// Logs the information to the view log panel.
        /// </summary>
        /// <param name="message">The message with the information.</param>
        /// <param name="exception">The exception, or null.</param>
        /// <param name="isShownInTitlePanel">A true if a small part of the messege is
        /// shown in the title panel of the application window, else false.</param>
        void Info(string message, Exception exception, bool isShownInTitlePanel = false);

        /// <summary>
        /// Logs the information to the view log panel.
        /// </summary>
        /// <param name="message">The message with the information.</param>
        /// <param name="isShownInTitlePanel">A true if a small part of the messege is
        /// shown in the title panel of the application window, else false.</param>
        void Info(string message, bool isShownInTitlePanel = false);

        /// <summary>
        /// Logs the warning to the view log panel.
        /// </summary>
        /// <param name="message">The message with the warning.</param>
        /// <param name="exception">The exception, or null.</param>
        /// <param name="isShownInTitlePanel">A true if a small part of the messege is
        /// shown in the title panel of the application window, else false.</param>
        void Warning(string message, Exception exception, bool isShownInTitlePanel = false);

        /// <summary>
        /// Logs the warning to the view log panel.
        /// </summary>
        /// <param name="message">The message with the warning.</param>
        /// <param name="isShownInTitlePanel">A true if a small part of the messege is
        /// shown in the title panel of the application window, else false.</param>
        void Warning(string message, bool isShownInTitlePanel = false);

        /// <summary>
        /// Logs the error to the view log panel.
        /// </summary>
        /// <param name="message">The message with the error.</param>
        /// <param name="exception">The exception, or null.</param>
        /// <param name="isShownInTitlePanel">A true if a small part of the messege is
        /// shown in the title panel of the application window, else false.</param>
        void Error(string message, Exception exception, bool isShownInTitlePanel = false);

        /// <summary>
        /// Logs the error to the view log panel.
        /// </summary>
        /// <param name="message">The message with the error.</param>
        /// <param name="isShownInTitlePanel">A true if a small part of the messege is
        /// shown in the title panel of the application window, else false.</param>
        void Error(string message, bool isShownInTitlePanel = false);
    }
}
