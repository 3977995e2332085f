/*
 * Holds the POP and SMTP server settings of an email client, with separate login and password
 * pairs for each protocol, plus synchronisation state. Every member is a plain get/set with no
 * validation, and the empty constructor leaves strings null, numbers 0 and flags false.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Linq;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class EmailClientConfiguration : IEmailClientConfiguration
    {
        string _popServerName;
        Int32 _popPort;
        bool _popSslEnabled;
        Int32 _popTimeouts;
        string _login;
        string _password;
        string _stopSynchronisation;
        string _smtpServerName;
        string _loginPop;
        string _passwordPop;
        bool _smtpSslEnabled;
        Int32 _smtpServerPort;
        Int32 _smtpTimeouts;

        public EmailClientConfiguration()
        {
        }

        #region Properties from IEmailClientConfiguration
        public string PopServerName
        {
            get { return _popServerName; }
            set { _popServerName = value; }
        }

        /// <summary>
        /// Reads and writes _popPort, so the property and its field do not share a name.
        /// </summary>
        public Int32 PopServerPort
        {
            get { return _popPort; }
            set { _popPort = value; }
        }

        public bool PopSslEnabled
        {
            get { return _popSslEnabled; }
            set { _popSslEnabled = value; }
        }

        public Int32 PopTimeouts
        {
            get { return _popTimeouts; }
            set { _popTimeouts = value; }
        }

        /// <summary>
        /// LoginSmtp and PasswordSmtp are stored in _login and _password, while the POP pair has
        /// its own _loginPop and _passwordPop fields, so the two accounts can differ.
        /// </summary>
        public string LoginSmtp
        {
            get { return _login; }
            set { _login = value; }
        }

        public string PasswordSmtp
        {
            get { return _password; }
            set { _password = value; }
        }

        public string LoginPop
        {
            get { return _loginPop; }
            set { _loginPop = value; }
        }

        public string PasswordPop
        {
            get { return _passwordPop; }
            set { _passwordPop = value; }
        }

        /// <summary>
        /// This is the only auto-property here; null means no date is stored, and nothing in this
        /// class updates it.
        /// </summary>
        public DateTime? LastSynchronisedDate { get; set; }

        /// <summary>
        /// Held as a string, not a bool, and the class puts no restriction on its content.
        /// </summary>
        public string StopSynchronisation
        {
            get { return _stopSynchronisation; }
            set { _stopSynchronisation = value; }
        }

        public string SmtpServerName
        {
            get { return _smtpServerName; }
            set { _smtpServerName = value; }
        }

        public Int32 SmtpServerPort
        {
            get { return _smtpServerPort; }
            set { _smtpServerPort = value; }
        }

        public bool SmtpSslEnabled
        {
            get { return _smtpSslEnabled; }
            set { _smtpSslEnabled = value; }
        }

        public Int32 SmtpTimeouts
        {
            get { return _smtpTimeouts; }
            set { _smtpTimeouts = value; }
        }
        #endregion Properties from IEmailClientConfiguration

    }
}
