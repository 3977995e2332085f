using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    /// <summary>
    /// Signature default markers: None at 0, then first default at 1 and second default at 2.
    /// </summary>
    public enum EmailSignatureDefaultType
    {
        [Description("Email.Enums.None")]
        None = 0,
        [Description("Email.Enums.IsFirstDefault")]
        IsFirstDefault = 1,
        [Description("Email.Enums.IsSecondDefault")]
        IsSecondDefault = 2,
    }
}
