using System.Resources;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Localization.Email
{
    /// <summary>
    /// Looks up the user interface texts of the e-mail area (Language/Email/Resource.resx) by their
    /// key, in the current UI culture. A key the resources do not hold is returned as it is.
    /// </summary>
    public sealed class LanguageEmailTranslator
    {
        private static readonly LanguageEmailTranslator _instance = new LanguageEmailTranslator();
        private readonly ResourceManager _resourceManager = new ResourceManager("Caldaria.WorkOrganizer.UserInterface.Language.Email.Resource", typeof(LanguageEmailTranslator).Assembly);

        private LanguageEmailTranslator()
        {
        }

        public static LanguageEmailTranslator Instance
        {
            get { return _instance; }
        }

        public string this[string key]
        {
            get { return _resourceManager.GetString(key) ?? key; }
        }
    }
}
