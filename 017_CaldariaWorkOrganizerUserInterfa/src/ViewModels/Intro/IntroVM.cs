using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.Intro;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.Intro
{
    /// <summary>
    /// View model of the intro screen, shown while the application loads and until a user logs in.
    /// </summary>
    internal class IntroVM : BaseViewModel, IIntroVM
    {
        private bool _progressRingVisible;

        public string IntroText
        {
            get { return LanguageTranslator.Instance["Intro.IntroText"]; }
        }

        public bool ProgressRingVisible
        {
            get { return _progressRingVisible; }
            set
            {
                _progressRingVisible = value;
                OnPropertyChanged(nameof(ProgressRingVisible));
            }
        }
    }
}
