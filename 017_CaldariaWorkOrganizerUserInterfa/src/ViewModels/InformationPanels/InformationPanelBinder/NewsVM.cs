/*
 * Reads the binder news from the database each time its view loads and exposes them through
 * BinderNews, which raises a change notification when it is replaced. Refresh and unload do
 * nothing, so the list changes only on the next load. It reports itself as an information panel
 * with a translated title.
 */
using System.Collections.Generic;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder
{
    /// <summary>
    /// View model of the binder news view; the view binds to it as its data context.
    /// </summary>
    internal class NewsVM : BaseMvvmViewModel, INewsVM
    {
        private readonly IManageDatabase _manageDatabase;
        /// <summary>
        /// The list starts empty rather than null, so a binding made before the first load shows no
        /// items.
        /// </summary>
        private IList<BinderNew> _binderNews = new List<BinderNew>();

        public NewsVM(IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject, IManageDatabase manageDatabase) : base(applicationAgent, manageObservableObject)
        {
            _manageDatabase = manageDatabase;
        }

        public IList<BinderNew> BinderNews
        {
            get { return _binderNews; }
            set { _binderNews = value; OnPropertyChanged(nameof(BinderNews)); }
        }

        /// <summary>
        /// No refresh is done here; new news shows only when the view loads again.
        /// </summary>
        protected override void Refresh(BusinessLayout.ObservableObject.Enums.RefreshType? refreshType = null)
        {
        }

        protected override void ViewLoaded(object obj)
        {
            // Result blocks the calling thread until the read finishes. Assigning through the
            // property raises the notification that redraws the bound view.
            BinderNews = _manageDatabase.GetBinderNewsAsync().Result;
        }

        protected override void ViewUnloaded(object obj)
        {
        }

        internal override PanelType ReturnPatternPanelType()
        {
            return PanelType.InformationPanel;
        }

        internal override string ReturnViewTitle()
        {
            // The title is looked up by key in the translator, so it follows the current language.
            return LanguageTranslator.Instance["News.ViewTitle.NaviagtionPanelNews"];
        }
    }
}
