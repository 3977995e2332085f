/*
 * Wraps a support label for display: name, description, needed information, responsible user and
 * image path. From these it derives shortened names, a responsible-person line and a combined
 * tooltip. Setters raise PropertyChanged for the property and for the texts built from it. Index
 * drives a set of color flags computed by divisibility, so the flags vary from one Index to the
 * next.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;

namespace Caldaria.WorkOrganizer.UserInterface.Models.SupportLabel
{
    using User = CommonLayout.Database.Models.User;

    public class SupportLabelModel : BaseViewModel
    {
        private string _name;
        private string _description;
        private string _pathToImage;
        private string _neededInformnation;
        private User _responsible;
        private int _index;
        private bool? _isItemSelected;

        public SupportLabelModel()
        {
        }

        public bool? IsItemSelected
        {
            get => _isItemSelected;
            set
            {
                _isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        public long ID { get; set; }

        /// <summary>
        /// Notifies the short name, long name and tooltip texts as well, since all three read Name.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("SupportLabelShortNameText");
                OnPropertyChanged("ToolTipSupportLabel");
                OnPropertyChanged("SupportLabelLongNameText");
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged("Description");
                OnPropertyChanged("ToolTipSupportLabel");
            }
        }

        public string NeededInformnation
        {
            get => _neededInformnation;
            set
            {
                _neededInformnation = value;
                OnPropertyChanged("NeededInformnation");
                OnPropertyChanged("ToolTipSupportLabel");
            }
        }

        public User Responsible
        {
            get => _responsible;
            set
            {
                _responsible = value;
                OnPropertyChanged("Responsible");
                OnPropertyChanged("ResponsibleShortText");
                OnPropertyChanged("ResponsibleText");
            }
        }

        /// <summary>
        /// Joins first and last name with a space, so a null Responsible yields " ". Results over
        /// 24 characters keep their first 21 plus "... ".
        /// </summary>
        public string ResponsibleShortText
        {
            get
            {
                var length = Responsible?.FirstName + " " + Responsible?.LastName;

                if (length.Length > 24)
                    length = length.Substring(0, 21) + "... ";
                return length;
            }
        }

        /// <summary>
        /// Null parts concatenate as empty strings, so missing contact values leave runs of spaces
        /// rather than failing.
        /// </summary>
        public string ResponsibleText
        {
            get
            {
                return "Responsible fort the support label, topic: " + Responsible?.FirstName + " " + Responsible?.LastName + " " + Responsible?.PhoneNumberMobile + " " + Responsible?.PhoneNumberOffice + " " + Responsible?.Email + " ";
            }
        }

        /// <summary>
        /// Puts name, description and needed information on separate lines. Null parts become
        /// empty.
        /// </summary>
        public string ToolTipSupportLabel
        {
            get
            {
                return Name + " " + System.Environment.NewLine + " " + Description + " " + System.Environment.NewLine + " " + NeededInformnation;
            }
        }

        /// <summary>
        /// Trims, then wraps in parentheses with a trailing space. A 20-character name gives "("
        /// plus its first 13 characters plus "... ) ".
        /// </summary>
        public string SupportLabelShortNameText
        {
            get
            {
                var item = Name?.Trim() ?? "";
                if (item.Length > 16)
                {
                    item = item.Substring(0, 13) + "... ";
                }
                return "(" + item + ") ";
            }
        }
        /// <summary>
        /// Trims and appends a space. Names over 30 characters keep their first 27 plus "... ", so
        /// a 40-character name gives 32 characters.
        /// </summary>
        public string SupportLabelLongNameText
        {
            get
            {
                var item = Name?.Trim() ?? "";
                if (item.Length > 30)
                {
                    item = item.Substring(0, 27) + "... ";
                }
                return item + " ";
            }
        }

        public string PathToImage
        {
            get => _pathToImage;
            set
            {
                _pathToImage = value;
                OnPropertyChanged("PathToImage");
            }
        }

        /// <summary>
        /// Each color flag tests Index for divisibility by its own number, 2 through 8. Index 12
        /// makes IsRed, IsOrange, IsYellow and IsBlue true; 7 only IsFiolet; 1 none; and 0 every
        /// flag, since 0 is divisible by each divisor.
        /// </summary>
        public bool IsRed 
        {
            get
            {
                return this.Index % 2 == 0;
            }
        
        }
        public bool IsOrange
        {
            get
            {
                return this.Index % 3 == 0;
            }
        }
        public bool IsYellow
        {
            get
            {
                return this.Index % 4 == 0;
            }
        }
        public bool IsGreen
        {
            get
            {
                return this.Index % 5 == 0;
            }
        }
        public bool IsBlue
        {
            get
            {
                return this.Index % 6 == 0;
            }
        }
        public bool IsFiolet
        {
            get
            {
                return this.Index % 7 == 0;
            }
        }
        public bool IsRosa
        {
            get
            {
                return this.Index % 8 == 0;
            }
        }
        public long? CurrentProjectId { get; set; }
        public CommonLayout.Database.Models.Project Project { get; set; }
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                OnPropertyChanged("Index");
                OnPropertyChanged("IsRed");
                
            }
        } // Index of the support label, only for make the controle more "collorfull"
    }
}
