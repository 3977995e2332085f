/*
 * Holds one entry of the browser's website list for binding: name, URL, visibility, history flag,
 * date, creator, order type and selection state. Every setter stores the value and raises a change
 * notification on every assignment, with no check for an unchanged value. ID and Index are plain
 * auto-properties without notifications. PropertyChangedTrigger lets outside code raise a
 * notification by name, for example after changing one of them.
 */
using System;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Browser
{
    /// <summary>
    /// A website of the browser list: a stored website, or a history entry (IsHistory) that has
    /// no database ID.
    /// </summary>
    public class BrowserWebsiteModel : BaseViewModel
    {
        private string _name;
        private string _webUrl;
        private bool _isPublic;
        private bool _isHistory;
        /// <summary>
        /// Reads DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _updatedDate;
        private string _createdUser;
        /// <summary>
        /// Holds the enum's default value until assigned.
        /// </summary>
        private BrowserWebsiteUserOrderType _browserWebsiteUserOrderType;
        private bool _isItemSelected;

        public long ID { get; set; }

        /// <summary>
        /// Index is an int, while ID is a long.
        /// </summary>
        public int Index { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string WebUrl
        {
            get { return _webUrl; }
            set
            {
                _webUrl = value;
                OnPropertyChanged(nameof(WebUrl));
            }
        }

        public bool IsPublic
        {
            get { return _isPublic; }
            set
            {
                _isPublic = value;
                OnPropertyChanged(nameof(IsPublic));
            }
        }

        public bool IsHistory
        {
            get { return _isHistory; }
            set
            {
                _isHistory = value;
                OnPropertyChanged(nameof(IsHistory));
            }
        }

        public DateTime UpdatedDate
        {
            get { return _updatedDate; }
            set
            {
                _updatedDate = value;
                OnPropertyChanged(nameof(UpdatedDate));
            }
        }

        public string CreatedUser
        {
            get { return _createdUser; }
            set
            {
                _createdUser = value;
                OnPropertyChanged(nameof(CreatedUser));
            }
        }

        public BrowserWebsiteUserOrderType BrowserWebsiteUserOrderType
        {
            get { return _browserWebsiteUserOrderType; }
            set
            {
                _browserWebsiteUserOrderType = value;
                OnPropertyChanged(nameof(BrowserWebsiteUserOrderType));
            }
        }

        public bool IsItemSelected
        {
            get { return _isItemSelected; }
            set
            {
                _isItemSelected = value;
                OnPropertyChanged(nameof(IsItemSelected));
            }
        }

        /// <summary>
        /// Passes any name straight to OnPropertyChanged, so a name that matches no property still
        /// raises an event; using nameof keeps the name tied to a real member.
        /// </summary>
        public void PropertyChangedTrigger(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
