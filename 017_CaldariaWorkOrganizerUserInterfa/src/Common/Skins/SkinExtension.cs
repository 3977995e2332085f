/*
 * Binds to SkinTranslator.Instance through the indexer path [name], one-way from source to target.
 */
using System.Windows.Data;

namespace Caldaria.WorkOrganizer.UserInterface.Common.Skins
{
    public sealed class SkinExtension : Binding
    {
        public SkinExtension(string name)
            : base("[" + name + "]") => (Mode, this.Source) = (BindingMode.OneWay, SkinTranslator.Instance);
    }
}
