/*
 * Extends IPanelLog with two Debug overloads: a bool second argument picks the second one, an
 * Exception or null picks the first.
 */
using Caldaria.WorkOrganizer.Common.Plugins;
using System;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface ILog:IPanelLog
    {
        void Debug(string message, Exception exception = null, bool isShownInTitlePanel = false);

        void Debug(string message, bool isShownInTitlePanel = false);
    }
}
