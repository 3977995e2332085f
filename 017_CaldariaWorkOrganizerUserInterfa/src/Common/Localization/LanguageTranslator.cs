using System.Resources;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Localization
{
    /// <summary>
    /// Looks up the user interface texts of the application (Language/Resource.resx) by their key, in
    /// the current UI culture. A key the resources do not hold is returned as it is.
    /// </summary>
    public sealed class LanguageTranslator
    {
        private static readonly LanguageTranslator _instance = new LanguageTranslator();
        private readonly ResourceManager _resourceManager = new ResourceManager("Caldaria.WorkOrganizer.UserInterface.Language.Resource", typeof(LanguageTranslator).Assembly);

        private LanguageTranslator()
        {
        }

        public static LanguageTranslator Instance
        {
            get { return _instance; }
        }

        public string this[string key]
        {
            get { return _resourceManager.GetString(key) ?? key; }
        }
    }
}
