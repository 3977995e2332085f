using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Application;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelApplication;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelApplication
{
    /// <summary>
    /// View model of the applications list and of its edit and documentation partial views.
    /// </summary>
    internal class ApplicationApplicationsVM : BaseMvvmViewModel, IApplicationApplicationsVM
    {
        public ApplicationApplicationsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject) : base(applicationAgent, manageObservableObject)
        {
        }

        #region BaseOverride
        protected override void Refresh(RefreshType? refreshType = null)
        {
        }
        protected override void ViewLoaded(object obj)
        {
        }
        protected override void ViewUnloaded(object obj)
        {
        }
        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.NavigationAndControl;
        }
        internal override string ReturnViewTitle()
        {
            return Caldaria.WorkOrganizer.UserInterface.Common.Localization.LanguageTranslator.Instance["MyProfile.ViewTitle.NaviagtionPanelApplicationMAnager"];
        }
        #endregion
    }
}
