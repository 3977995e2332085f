/*
 * Exposes the application version from the application agent as text for the footer.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels
{
    /// <summary>
    /// View model of the footer panel.
    /// </summary>
    internal class FooterPanelVM : BaseViewModel, IFooterPanelVM
    {
        private readonly IApplicationAgent _applicationAgent;

        public FooterPanelVM(IApplicationAgent applicationAgent)
        {
            _applicationAgent = applicationAgent;
        }

        public string ApplicationVersion
        {
            // The null-conditional call returns null when the agent has no version, so the binding
            // shows nothing instead of throwing.
            get { return _applicationAgent.ApplicationVersion?.ToString(); }
        }
    }
}
