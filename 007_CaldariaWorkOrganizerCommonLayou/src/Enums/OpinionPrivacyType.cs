/*
 * Anonymity choice for an opinion: Anonym 0, NotAnonym 1; a zero-initialised field reads Anonym.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Enums
{
    public enum OpinionPrivacyType
    {
        [Description("Common.OpinionPrivacyType.Anonym")]
        Anonym = 0,
        [Description("Common.OpinionPrivacyType.NotAnonym")]
        NotAnonym
    }
}
