/*
 * Holds one email account's settings for sending and receiving: SMTP and POP addresses, passwords,
 * server names, ports and SSL flags, plus owner users, permissions and the last synchronisation
 * time. Each backed property signals its own name on set. The server and port setters also signal
 * a combined "server:port" text, which is formatted on every read. The constructor gives the
 * synchronisation time a value so its display text can be read straight away. CreatedDate, GUID,
 * EmailFolder and Index are plain properties with no change signal.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using System;
using System.Collections.ObjectModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Email
{
    using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;

    public class EmailAccountModel : BaseViewModel
    {
        /// <summary>
        /// Both collections start empty, so callers can add items without a null check. Replacing
        /// either collection through its setter signals nothing.
        /// </summary>
        public ObservableCollection<User> BelongsToUsers { get; set; } = new ObservableCollection<User>();
        public ObservableCollection<EmailAccountPermission> Permissions { get; set; } = new ObservableCollection<EmailAccountPermission>();

        public EmailAccountModel() {
            // LastSynchronisedDateText reads LastSynchronisedDate.Value, so it needs a date to be
            // present. This gives every new instance one, set to the current local time.
            LastSynchronisedDate = DateTime.Now;
        }
        private long _id;
        private string _emailSmtp;
        private string _passwordSmtp;
        private DateTime? _lastSynchronisedDate;
        private string _smtpServer;
        private int _smtpServerPort;
        private bool _smtpServerSslIsEnabled;
        private string _popServer;
        private int _popServerPort;
        private bool _popServerSslIsEnabled;
        private User _createdBy;
        private string _emailPop;
        private string _passwordPop;
        private string _emailProviderDescription;
        public long ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnPropertyChanged("ID");
            }
        }
        public string EmailSmtp
        {
            get
            {
                return _emailSmtp;
            }
            set
            {
                _emailSmtp = value;
                OnPropertyChanged("EmailSmtp");
            }
        }

        public string PasswordSmtp
        {
            get
            {
                return _passwordSmtp;
            }
            set
            {
                _passwordSmtp = value;
                OnPropertyChanged("PasswordSmtp");
            }
        }
        public string EmailPop
        {
            get
            {
                return _emailPop;
            }
            set
            {
                _emailPop = value;
                OnPropertyChanged("EmailPop");
            }
        }

        public string PasswordPop
        {
            get
            {
                return _passwordPop;
            }
            set
            {
                _passwordPop = value;
                OnPropertyChanged("PasswordPop");
            }
        }
        public DateTime? LastSynchronisedDate
        {
            get
            {
                return _lastSynchronisedDate;
            }
            set
            {
                // The display text is derived from this date, so the setter signals both.
                _lastSynchronisedDate = value;
                OnPropertyChanged("LastSynchronisedDate");
                OnPropertyChanged("LastSynchronisedDateText");
            }
        }
        public string LastSynchronisedDateText
        {
            get
            {
                // Joins the short date and the short time, each in the current culture's format,
                // with one space between them. Taking .Date first does not change the date part
                // that is shown.
                return LastSynchronisedDate.Value.Date.ToShortDateString() + " " + LastSynchronisedDate.Value.ToShortTimeString();
            }
        }
        public string SmtpServer
        {
            get
            {
                return _smtpServer;
            }
            set
            {
                _smtpServer = value;
                OnPropertyChanged("SmtpServer");
                // SmtpServerWithPort reads both the server and the port, so both setters signal
                // it.
                OnPropertyChanged("SmtpServerWithPort");
            }
        }
        public int SmtpServerPort
        {
            get
            {
                return _smtpServerPort;
            }
            set
            {
                _smtpServerPort = value;
                OnPropertyChanged("SmtpServerPort");
                OnPropertyChanged("SmtpServerWithPort");
            }
        }
        public string SmtpServerWithPort
        {
            get
            {
                // Example: server "mailhost" and port 465 give "mailhost:465". A null server gives
                // ":465", and an unset port shows as 0.
                return string.Format("{0}:{1}", SmtpServer, SmtpServerPort);
            }
        }
        public bool SmtpServerSslIsEnabled
        {
            get
            {
                return _smtpServerSslIsEnabled;
            }
            set
            {
                _smtpServerSslIsEnabled = value;
                OnPropertyChanged("SmtpServerSslIsEnabled");
            }
        }

        public string PopServer
        {
            get
            {
                return _popServer;
            }
            set
            {
                _popServer = value;
                OnPropertyChanged("PopServer");
                // Same pairing as on the SMTP side: PopServer and PopServerPort both signal
                // PopServerWithPort.
                OnPropertyChanged("PopServerWithPort");
            }
        }
        public string EmailProviderDescription
        {
            get
            {
                return _emailProviderDescription;
            }
            set
            {
                _emailProviderDescription = value;
                OnPropertyChanged("EmailProviderDescription");
            }
        }
        public int PopServerPort
        {
            get
            {
                return _popServerPort;
            }
            set
            {
                _popServerPort = value;
                OnPropertyChanged("PopServerPort");
                OnPropertyChanged("PopServerWithPort");
            }
        }
        public string PopServerWithPort
        {
            get
            {
                return string.Format("{0}:{1}", PopServer, PopServerPort);
            }
        }

        public bool PopServerSslIsEnabled
        {
            get
            {
                return _popServerSslIsEnabled;
            }
            set
            {
                _popServerSslIsEnabled = value;
                OnPropertyChanged("PopServerSslIsEnabled");
            }
        }

        public User CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                _createdBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }

        /// <summary>
        /// These four auto-properties signal nothing through OnPropertyChanged when changed.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public Guid GUID { get; set; }
        public CommonLayout.Database.Models.EmailFolder EmailFolder { get; set; }
        public int Index { get; internal set; }
    }
}
