using System.Resources;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Localization.Binder
{
    /// <summary>
    /// Looks up the user interface texts of the binder area (Language/Binder/Resource.resx) by their
    /// key, in the current UI culture. A key the resources do not hold is returned as it is.
    /// </summary>
    public sealed class LanguageBinderTranslator
    {
        private static readonly LanguageBinderTranslator _instance = new LanguageBinderTranslator();
        private readonly ResourceManager _resourceManager = UserInterface.Language.Binder.Resource.ResourceManager;

        private LanguageBinderTranslator()
        {
        }

        public static LanguageBinderTranslator Instance
        {
            get { return _instance; }
        }

        public string this[string key]
        {
            get { return _resourceManager.GetString(key) ?? key; }
        }
    }
}
