/*
 * Holds one Costtrager record: ID, number, name, description, an inactive flag and its teams.
 * Every scalar setter calls OnPropertyChanged without comparing values, so reassigning an equal
 * value is still announced.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.ObjectModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Costtrager
{
    public class CosttragerModel : BaseViewModel
    {
        private long _id;
        private int _number;
        private string _name;
        private string _description;
        private bool _inactive;

        public long ID
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
                OnPropertyChanged(nameof(ID));
            }
        }

        public int Number
        {
            get
            {
                return _number;
            }

            set
            {
                _number = value;
                OnPropertyChanged(nameof(Number));
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }


        public bool Inactive
        {
            get
            {
                return _inactive;
            }

            set
            {
                _inactive = value;
                OnPropertyChanged(nameof(Inactive));
            }
        }


        /// <summary>
        /// Starts as an empty collection so teams can be added at once. ObservableCollection
        /// reports adds and removes through its own CollectionChanged event, but replacing the
        /// whole collection through this setter raises no property notification.
        /// </summary>
        public ObservableCollection<CommonLayout.Database.Models.Team> Teams { get; set; } = new ObservableCollection<CommonLayout.Database.Models.Team>();

        /// <summary>
        /// With internal set, only code in the same assembly can assign this.
        /// </summary>
        public int Index { get; internal set; }
    }
}
