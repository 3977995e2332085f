using System.Resources;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project
{
    /// <summary>
    /// Looks up the user interface texts of the project area (Language/Project/Resource.resx) by their
    /// key, in the current UI culture. A key the resources do not hold is returned as it is.
    /// </summary>
    public sealed class LanguageProjectTranslator
    {
        private static readonly LanguageProjectTranslator _instance = new LanguageProjectTranslator();
        private readonly ResourceManager _resourceManager = new ResourceManager("Caldaria.WorkOrganizer.UserInterface.Language.Project.Resource", typeof(LanguageProjectTranslator).Assembly);

        private LanguageProjectTranslator()
        {
        }

        public static LanguageProjectTranslator Instance
        {
            get { return _instance; }
        }

        public string this[string key]
        {
            get { return _resourceManager.GetString(key) ?? key; }
        }
    }
}
