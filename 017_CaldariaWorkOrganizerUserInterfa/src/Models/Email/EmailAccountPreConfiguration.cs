/*
 * A plain data holder for a provider's preset mail settings. It carries SMTP and POP server names,
 * ports and SSL flags, plus the provider name, description, and text fields for settings and
 * vacation auto-reply information. Nothing here signals changes or checks values.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    public class EmailAccountPreConfiguration
    {
        public EmailAccountPreConfiguration()
        { }

        public string EmailProviderName { get; set; }
        public string EmailProviderDescription { get; set; }
        public string EmailProviderSettingsInformationWww { get; set; }
        public string SmtpServer { get; set; }
        public int SmtpServerPort { get; set; }
        public bool SmtpServerSslIsEnabled { get; set; }
        public string PopServer { get; set; }
        public int PopServerPort { get; set; }
        public bool PopServerSslIsEnabled { get; set; }
        public string AutoreplayVacationWww { get; set; }
        public string AutoreplayVacationDescription { get; set; }
    }
}
