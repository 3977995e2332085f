using System.Resources;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Localization.Application
{
    /// <summary>
    /// Looks up the user interface texts of the application area (Language/Application/Resource.resx)
    /// by their key, in the current UI culture. A key the resources do not hold is returned as it is.
    /// </summary>
    public sealed class LanguageApplicationTranslator
    {
        private static readonly LanguageApplicationTranslator _instance = new LanguageApplicationTranslator();
        private readonly ResourceManager _resourceManager = UserInterface.Language.Application.Resource.ResourceManager;

        private LanguageApplicationTranslator()
        {
        }

        public static LanguageApplicationTranslator Instance
        {
            get { return _instance; }
        }

        public string this[string key]
        {
            get { return _resourceManager.GetString(key) ?? key; }
        }
    }
}
