/*
 * Stores the settings of one news feed: its name, feed path, display order, how many items to show
 * and the font colour. Every setter here signals through OnPropertyChanged, and the two string
 * setters skip values equal to the current one.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;

namespace Caldaria.WorkOrganizer.UserInterface.Models.NewspaperFeed
{
    public class FeedNewspaper : BaseViewModel
    {
        public FeedNewspaper() { }
        private string _name;
        private string _pathToRssFeed;
        private int _orderNewsNumber;
        private int _maxCountOfNews;
        private ColorDocumentType _fontColor;
        /// <summary>
        /// OrderNewsNumber and MaxCountOfNews signal on each set, even when the value is unchanged.
        /// </summary>
        public int OrderNewsNumber
        {
            get => _orderNewsNumber;
            set { _orderNewsNumber = value; this.OnPropertyChanged("OrderNewsNumber"); }
        }

        public int MaxCountOfNews
        {
            get => _maxCountOfNews;
            set { _maxCountOfNews = value; this.OnPropertyChanged("MaxCountOfNews"); }
        }
        public string Name
        {
            get => _name;
            set
            {
                // Strings compare by value here, so assigning an equal string, or null over null,
                // returns without signalling.
                if (value == _name) return;
                _name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public string PathToRssFeed
        {
            get => _pathToRssFeed;
            set
            {
                if (value == _pathToRssFeed) return;
                _pathToRssFeed = value;
                this.OnPropertyChanged("PathToRssFeed");
            }
        }
        public ColorDocumentType FontColor
        {
            get => _fontColor;
            set
            {
                // FontColor signals on each set, with no equality check.
                _fontColor = value;
                this.OnPropertyChanged("FontColor");
            }
        }
    }
}
