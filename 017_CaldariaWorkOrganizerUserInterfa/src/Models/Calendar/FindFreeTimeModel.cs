/*
 * Describes one time slot within a day as minutes since midnight, together with a CountNotMatched
 * value. It renders the slot as a duration text and as an "H:MM - H:MM" range. Both minute setters
 * announce the two derived texts, which are computed on each read.
 */
using Caldaria.WorkOrganizer.CommonLayout;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Calendar
{
    public class FindFreeTimeModel : BaseViewModel
    {
        

        private int _fromMinuites;
        private int _toMinutes;

        public FindFreeTimeModel(int fromMinuites, int toMinutes, int countNotMatched)
        {
            FromMinuites = fromMinuites;

            // Only the constructor caps the end at 1440, the number of minutes in a day; the
            // ToMinutes setter and the start value are not clamped.
            if (toMinutes>1440)
            {
                ToMinutes = 1440;
            }
            else
            {
                ToMinutes = toMinutes;
            }
           
            CountNotMatched = countNotMatched;
        }

        public int FromMinuites
        {
            get
            {
                return _fromMinuites;
            }
            set
            {
                _fromMinuites = value;
                OnPropertyChanged(nameof(FromMinuites));
                OnPropertyChanged(nameof(DurationText));
                OnPropertyChanged(nameof(FromToTimeAsText));
            }
        }

        public int ToMinutes
        {
            get
            {
                return _toMinutes;
            }
            set
            {
                _toMinutes = value;
                OnPropertyChanged(nameof(ToMinutes));
                OnPropertyChanged(nameof(DurationText));
                OnPropertyChanged(nameof(FromToTimeAsText));
            }
        }

        public string DurationText
        {
            get
            {
                // Splits the span into hours and minutes and omits zero parts. From 545 to 1440 is
                // 895 minutes, so "(14h55m)"; exactly 120 gives "(2h)"; a zero or negative span
                // gives "()".
                var minutes = ToMinutes - FromMinuites;
                var h = minutes / 60;
                var m = minutes % 60;
                var hText = h > 0 ? string.Format("{0}h", h) : "";
                var mText = m > 0 ? string.Format("{0}m", m) : "";
                return "(" + hText + mText + ")";
            }
        }

       
        public string FromToTimeAsText
        {
            get
            {
               
                var result = "";
                var h = FromMinuites / 60;
                var m = FromMinuites % 60;
                // Hours are not padded (9 stays "9") but zero hours become "00". Minutes always
                // end up two digits: 0 gives "00" through the format, and 1 to 9 get a leading
                // zero below.
                var hText = h > 0 ? string.Format("{0}", h) : "00";
                var mText = m > 0 ? string.Format("{0}", m) : string.Format("0{0}", m);

                if (m > 0 && m < 10)
                {
                    mText = string.Format("0{0}", m);
                }

                var h2 = ToMinutes / 60;
                var m2 = ToMinutes % 60;
                var hText2 = h2 > 0 ? string.Format("{0}", h2) : "00";
                var mText2 = m2 > 0 ? string.Format("{0}", m2) : string.Format("0{0}", m2);

                if (m2 > 0 && m2 < 10)
                {
                    mText2 = string.Format("0{0}", m2);
                }

                // Example: a start of 545 and an end of 1440 give "9:05 - 24:00".
                result = hText + ":" + mText + " - " + hText2 + ":" + mText2;

                if (result.Length>58)
                {
                    result = result.Substring(0, 45) + "... ";
                }


                return result;
            }
        }
        public int CountNotMatched { get; set; }
    }
}
