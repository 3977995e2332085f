/*
 * Holds one chat room's ID, name, shared key, visibility, last update, creator and selection
 * state. Value setters return early when nothing changed and otherwise announce the property.
 * ShortName is a truncated display form of Name, computed on each read.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Chat
{
    public class ChatRoomModel : BaseViewModel
    {

        private string _name;
        private string _webUrl;
        private bool _isPublic;
        private DateTime _updatedDate;
        private string _createdUser;
        /// <summary>
        /// Nullable, so the selection has three states: true, false and null.
        /// </summary>
        private bool? _isItemSelected;
        private string _commonKey;

        public ChatRoomModel()
        {

        }

        public long ID { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value == _name)
                    return;

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string ShortName
        {
            get
            {
                // Null becomes empty. Names over 93 chars are cut to 90 plus "... ", so 100 chars
                // gives 94; a name of exactly 93 chars stays whole.
                string result = Name ?? "";
                if (result.Length > 93)
                {
                    result = result.Substring(0, 90) + "... ";
                }
                return result;
            }
        }

        public string CommonKey
        {
            get { return _commonKey; }
            set
            {
                if (value == _commonKey)
                    return;

                _commonKey = value;
                OnPropertyChanged(nameof(CommonKey));
            }
        }

        public bool? IsItemSelected
        {
            get { return _isItemSelected; }
            set
            {
                // There is no equality guard, so every assignment is announced, including null.
                _isItemSelected = value;
                OnPropertyChanged(nameof(IsItemSelected));
            }
        }

        public bool IsPublic
        {
            get { return _isPublic; }
            set
            {
                if (value == _isPublic)
                    return;

                _isPublic = value;
                OnPropertyChanged(nameof(IsPublic));
            }
        }

        public DateTime UpdatedDate
        {
            get { return _updatedDate; }
            set
            {
                // An identical timestamp raises nothing.
                if (value == _updatedDate)
                    return;

                _updatedDate = value;
                OnPropertyChanged(nameof(UpdatedDate));
            }
        }

        public string CreatedUser
        {
            get { return _createdUser; }
            set
            {
                if (value == _createdUser)
                    return;

                _createdUser = value;
                OnPropertyChanged(nameof(CreatedUser));
            }
        }


        /// <summary>
        /// With internal set, only code in the same assembly can assign this.
        /// </summary>
        public int Index { get; internal set; }
    }
}
