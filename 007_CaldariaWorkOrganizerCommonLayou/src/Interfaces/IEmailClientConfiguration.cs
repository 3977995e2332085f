/*
 * Mail account settings with a parallel set for POP and SMTP: server name, port, SSL flag and
 * timeouts, plus a separate login and password for each. LastSynchronisedDate is nullable, so it
 * can hold no date, and StopSynchronisation is a string, not a flag.
 */
using System;

namespace Caldaria.WorkOrganizer.CommonLayout.Interfaces
{
    public interface IEmailClientConfiguration
    {
        string PopServerName { get; set; }

        int PopServerPort { get; set; }

        bool PopSslEnabled { get; set; }

        int PopTimeouts { get; set; }

        string LoginSmtp { get; set; }

        string PasswordSmtp { get; set; }

        string LoginPop { get; set; }

        string PasswordPop { get; set; }

        DateTime? LastSynchronisedDate { get; set; }

        string StopSynchronisation { get; set; }

        string SmtpServerName { get; set; }

        int SmtpServerPort { get; set; }

        bool SmtpSslEnabled { get; set; }

        int SmtpTimeouts { get; set; }
    }
}
