/*
 * Declares an email client contract: a configuration is set and read back, messages are fetched as
 * OpenPop messages and sent as MimeKit messages, so reading and sending use two different
 * libraries.
 */
using MimeKit;
using OpenPop.Mime;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.BusinessLayout.Email.Interfaces
{
    public interface IManageEmailClient
    {
        void SetEmailClientConfiguration(IEmailClientConfiguration emailClientConfiguration);
        IEmailClientConfiguration GetEmailClientConfiguration();
        List<Message> GetEmails(BackgroundWorker backgroundWorker);
        bool NewEmailsExist();
        void SendMessage(MimeMessage emailMessage);
    }
}
