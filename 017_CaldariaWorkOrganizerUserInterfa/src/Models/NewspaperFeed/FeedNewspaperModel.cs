/*
 * Represents one news item together with the feed settings it came from: feed name, feed path,
 * order number, font colour and item limit. Title, description, image link, publish date and its
 * text form are set from outside and signal only when their value changes. Id, Link,
 * MaxCountOfNews and IsItemSelected are plain properties that signal nothing.
 */
using CodeHollow.FeedReader;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Linq;

namespace Caldaria.WorkOrganizer.UserInterface.Models.NewspaperFeed
{
    public class FeedNewspaperModel: BaseViewModel
    {
        public FeedNewspaperModel() { }
        private string _name;
        private string _pathToRssFeed;
        private int _orderNewsNumber;
        private string _title;
        private string _description;
        private string _imageUrl;
        /// <summary>
        /// Date from Feed
        /// </summary>
        private DateTime? _date;
        /// <summary>
        /// Date in String
        /// </summary>
        private string _dateString;
        private ColorDocumentType _fontColor;
        /// <summary>
        /// Only code in this assembly can set MaxCountOfNews, and unlike OrderNewsNumber it sends
        /// no change signal.
        /// </summary>
        public int MaxCountOfNews
        {
            get;internal set;
        }
        public int OrderNewsNumber
        {
            get => _orderNewsNumber;
            // Signals on every set, even when the order number stays the same.
            set { _orderNewsNumber = value; this.OnPropertyChanged("OrderNewsNumber"); }
        }
        public string Name
        {
            get => _name;
            set
            {
                if (value == _name) return;
                _name = value;
                this.OnPropertyChanged("Name");
            }
        }
        public string Title
        {
            get => _title;
            set
            {
                if (value == _title) return;
                _title = value;
                this.OnPropertyChanged("Title");
            }
        }
        public string Description
        {
            get => _description;
            set
            {
                if (value == _description) return;
                _description = value;
                this.OnPropertyChanged("Description");
            }
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                if (value == _imageUrl) return;
                _imageUrl = value;
                this.OnPropertyChanged("ImageUrl");
            }
        }
        public DateTime? PublishingDate
        {
            get => _date;
            set
            {
                // Nullable comparison: null equals null, and two dates must match exactly, so only
                // a real change is signalled.
                if (value == _date) return;
                _date = value;
                this.OnPropertyChanged("PublishingDate");
            }
        }
        /// <summary>
        /// Typed as object, so any kind of identifier can be stored. It has an internal setter.
        /// </summary>
        public object Id { get; internal set; }
        public string PublishingDateString
        {
            // This text is stored separately from PublishingDate and is not derived from it, so a
            // caller must set both to keep them matching.
            get => _dateString;
            set
            {
                if (value == _dateString) return;
                _dateString = value;
                this.OnPropertyChanged("PublishingDateString");
            }
        }
        public string Link { get; set; }
        public string PathToRssFeedUrl
        {
            get => _pathToRssFeed;
            set
            {
                if (value == _pathToRssFeed) return;
                _pathToRssFeed = value;
                // The signalled name is PathToRssFeedUrl, the property's own name, even though the
                // backing field is _pathToRssFeed.
                this.OnPropertyChanged("PathToRssFeedUrl");
            }
        }
        public ColorDocumentType FontColor
        {
            get => _fontColor;
            set
            {
                // Signals on each assignment, including one with the same colour.
                _fontColor = value;
                this.OnPropertyChanged("FontColor");
            }
        }
        /// <summary>
        /// Plain flag with no change signal.
        /// </summary>
        public bool IsItemSelected { get; set; }
    }
}
