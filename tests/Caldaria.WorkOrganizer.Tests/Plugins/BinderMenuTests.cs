/*
 * Calls the binder menu plugin through both of its menu interfaces and checks that each call
 * writes one info message to the host's log. The host's log is replaced by the test's own
 * recording IPanelLog. The test also shows that the plugin fails when no log is set.
 */
using System;
using System.Collections.Generic;
using Caldaria.WorkOrganizer.Common.BinderInterface;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.Common.ProjectInterface;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Plugins
{
    public class BinderMenuTests
    {
        /// <summary>
        /// Only the Info overloads record messages and warnings and errors are dropped, so the
        /// count below counts info calls only.
        /// </summary>
        private class PanelLog : IPanelLog
        {
            public List<string> Infos { get; } = new List<string>();

            public void Info(string message, Exception exception = null, bool isShownInTitlePanel = false) => Infos.Add(message);

            public void Info(string message, bool isShownInTitlePanel = false) => Infos.Add(message);

            public void Warning(string message, Exception exception = null, bool isShownInTitlePanel = false) { }

            public void Warning(string message, bool isShownInTitlePanel = false) { }

            public void Error(string message, Exception exception = null, bool isShownInTitlePanel = false) { }

            public void Error(string message, bool isShownInTitlePanel = false) { }
        }

        [Fact]
        public void MenuOfBindersAndProjectsWritesToTheHostLog()
        {
            var log = new PanelLog();
            var menu = new BinderMenu.BinderMenu { Log = log };

            ((IShowAdditionalMenuInBinder)menu).ShowMenu();
            ((IShowAdditionalMenuInProject)menu).ShowMenu();

            Assert.Equal(2, log.Infos.Count);
            Assert.Contains("reserved for developers", log.Infos[0]);
            // When Log is not set the plugin throws NullReferenceException, so a host must assign
            // Log before it shows the menu.
            Assert.Throws<NullReferenceException>(() => new BinderMenu.BinderMenu().ShowMenu());
        }
    }
}
