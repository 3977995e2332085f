/*
 * Draws one calendar day tile: a date header, a presence icon and colours, nine hourly rows, the
 * meetings that fall within those rows, and a highlighted time range. All updates run from static
 * dependency-property callbacks, which cast the target back to the tile and then read its current
 * property values. StartHourShift drives both the hour labels and the meeting band, so changing
 * it, or changing Refresh, relabels the rows and redraws both the range marker and the meeting
 * blocks. Meetings above or below the band are summarised in tooltips on the areas at the band's
 * edges. Clicking those areas moves the band one hour, and clicking a meeting runs CommandGoTo.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PresenceTypes = Caldaria.WorkOrganizer.CommonLayout.Database.Enums.PresenceType;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Calendar
{
    /// <summary>
    /// Interaction logic for CalendarDayUC.xaml
    /// </summary>
    public partial class CalendarDayUC : UserControl
    {
        /// <summary>
        /// Changing the date recolours the header for today versus other days, refreshes the date
        /// labels and presence display, and redraws the meetings, since only meetings whose From
        /// falls on this date are drawn.
        /// </summary>
        public static readonly DependencyProperty DateTimeProperty = DependencyProperty.Register("DateTime", typeof(DateTime), typeof(CalendarDayUC), new PropertyMetadata(DateTime.Today, new PropertyChangedCallback(OnSomeDateTimePropertyChanged)));
        /// <summary>
        /// A null presence type gets no icon, the grey fill and black text, because it falls into
        /// the default branch of OnSomeWorktimeIsPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty PresenceTypeProperty = DependencyProperty.Register("PresenceType", typeof(PresenceType?), typeof(CalendarDayUC), new PropertyMetadata(null, new PropertyChangedCallback(OnSomePresenceTypePropertyChanged)));
        /// <summary>
        /// A negative shift makes the hour labels count back from midnight, so the default −6
        /// starts them at 18. The meeting band then starts at midnight and ends with the last row.
        /// </summary>
        public static readonly DependencyProperty StartHourShiftProperty = DependencyProperty.Register("StartHourShift", typeof(int), typeof(CalendarDayUC), new PropertyMetadata(-6, new PropertyChangedCallback(OnStartHourShiftPropertyChanged)));
        /// <summary>
        /// StartDateTime and EndDateTime bound the highlighted range; StartDateTime's calendar date
        /// is also the day on which the meeting band's start and end are built.
        /// </summary>
        public static readonly DependencyProperty StartDateTimeProperty = DependencyProperty.Register("StartDateTime", typeof(DateTime), typeof(CalendarDayUC), new PropertyMetadata(DateTime.Today, new PropertyChangedCallback(OnSomeStartDateTimePropertyChanged)));
        public static readonly DependencyProperty EndDateTimeProperty = DependencyProperty.Register("EndDateTime", typeof(DateTime), typeof(CalendarDayUC), new PropertyMetadata(DateTime.Today, new PropertyChangedCallback(OnSomeEndDateTimePropertyChanged)));
        /// <summary>
        /// The default value is a single empty list created once here and shared by every tile
        /// whose Meetings is not set; the layout code only filters it.
        /// </summary>
        public static readonly DependencyProperty MeetingsProperty = DependencyProperty.Register("Meetings", typeof(List<MeetingModel>), typeof(CalendarDayUC), new FrameworkPropertyMetadata(new List<MeetingModel>(), new PropertyChangedCallback(OnMeetingsPropertyChanged)));
        /// <summary>
        /// Null and false both mean unselected; clearing the selection restores the today or normal
        /// header colours.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool?), typeof(CalendarDayUC), new PropertyMetadata(null, new PropertyChangedCallback(OnIsSelectedPropertyChanged)));
        /// <summary>
        /// Only true shows the range marker; null and false hide it.
        /// </summary>
        public static readonly DependencyProperty IsRangeActiveProperty = DependencyProperty.Register("IsRangeActive", typeof(bool?), typeof(CalendarDayUC), new PropertyMetadata(null, new PropertyChangedCallback(OnIsRangeActivePropertyChanged)));
        /// <summary>
        /// The value itself is never read: any change reruns the label and layout pass with the
        /// current shift. WPF raises the callback only when the value actually changes, so a caller
        /// must alter it, for instance by toggling it, to force a redraw.
        /// </summary>
        public static readonly DependencyProperty RefreshProperty = DependencyProperty.Register("Refresh", typeof(bool?), typeof(CalendarDayUC), new PropertyMetadata(null, new PropertyChangedCallback(OnRefreshPropertyChanged)));
        /// <summary>
        /// Runs with the clicked meeting as its parameter; it has no callback, so rebinding it
        /// needs no redraw.
        /// </summary>
        public static readonly DependencyProperty CommandGoToProperty = DependencyProperty.Register("CommandGoTo", typeof(ICommand), typeof(CalendarDayUC));
        /// <summary>
        /// Static, so shared by every tile; holds the most recently set shift, clamped to zero or
        /// above.
        /// </summary>
        private static int _shiftHour = 0;
        /// <summary>
        /// Static and shared by every tile: holds whichever tile a callback handled last.
        /// </summary>
        private static CalendarDayUC _calendarDayUC = null;
        public CalendarDayUC()
        {
            // Default metadata values raise no changed callbacks, so the hour labels and meeting
            // blocks are first filled in only when a property is set after construction.
            InitializeComponent();
        }

        public ICommand CommandGoTo
        {
            get { return (ICommand)GetValue(CommandGoToProperty); }
            set { SetValue(CommandGoToProperty, value); }
        }

        public bool? IsRangeActive
        {
            get { return (bool?)GetValue(IsRangeActiveProperty); }
            set { SetValue(IsRangeActiveProperty, value); }
        }

        public bool? Refresh
        {
            get { return (bool?)GetValue(RefreshProperty); }
            set { SetValue(RefreshProperty, value); }
        }
        public bool? IsSelected
        {
            get { return (bool?)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public List<MeetingModel> Meetings
        {
            get { return (List<MeetingModel>)GetValue(MeetingsProperty); }
            set { SetValue(MeetingsProperty, value); }
        }

        public DateTime DateTime
        {
            get { return (DateTime)GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }

        public DateTime StartDateTime
        {
            get { return (DateTime)GetValue(StartDateTimeProperty); }
            set { SetValue(StartDateTimeProperty, value); }
        }

        public DateTime EndDateTime
        {
            get { return (DateTime)GetValue(EndDateTimeProperty); }
            set { SetValue(EndDateTimeProperty, value); }
        }

        public PresenceType? PresenceType
        {
            get { return (PresenceType?)GetValue(PresenceTypeProperty); }
            set { SetValue(PresenceTypeProperty, value); }
        }

        /// <summary>
        /// A negative value can only be raised, one hour per click on the lower area, until it
        /// reaches 0. From 0, the two areas keep it between 0 and 16.
        /// </summary>
        public int StartHourShift
        {
            get { return (int)GetValue(StartHourShiftProperty); }
            set { SetValue(StartHourShiftProperty, value); }
        }

        static private void
            OnSomePresenceTypePropertyChanged
            (DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // The presence type affects only the header, the icon and the colours, so no meeting
            // relayout follows.
            OnSomeWorktimeIsPropertyChanged(target, e);


        }

        /// <summary>
        /// The header colours set here ignore IsSelected, so setting DateTime on a selected tile
        /// replaces the selection colour until IsSelected changes again.
        /// </summary>
        private static void OnSomeDateTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {

            CalendarDayUC calendarDayUC = (target) as CalendarDayUC;
            if (calendarDayUC != null)
            {
                // Only the date parts are compared, so any time of day on today's date counts as
                // today.
                if (DateTime.Today == calendarDayUC.DateTime.Date)
                {
                    calendarDayUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.LightYellow.ToString())!;
                    calendarDayUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Red.ToString())!;
                }
                else
                {
                    calendarDayUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.AliceBlue.ToString())!;
                    calendarDayUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Black.ToString())!;
                }


            }

            // Refreshes the day number, the day name, month and year labels and the presence
            // display for the new date.
            OnSomeWorktimeIsPropertyChanged(target, e);

            // Meetings are filtered by DateTime's date, so the blocks are rebuilt for the new day.
            CalculateMeetingBlocksPositions(calendarDayUC);
        }
        private static void OnIsRangeActivePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {

            CalendarDayUC calendarDayUC = (target) as CalendarDayUC;
            if (calendarDayUC != null)
            {
                // Shows or hides the range marker; nothing else depends on this flag.
                CalculateBetweenTimeAndAdjustGraphic(calendarDayUC);
            }
        }

        private static void OnIsSelectedPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {

            CalendarDayUC calendarDayUC = (target) as CalendarDayUC;
            if (calendarDayUC != null)
            {

                // e.NewValue is a boxed bool?; it is checked for null first, so the cast never
                // sees null.
                if (e.NewValue != null && (bool)e.NewValue)
                {
                    calendarDayUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#E0EBF6")!;
                    calendarDayUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Black.ToString())!;
                }
                else
                {
                    // Uses the same fallback as OnSomeDateTimePropertyChanged, so deselecting
                    // today's tile brings back its highlight.
                    if (DateTime.Today == calendarDayUC.DateTime.Date)
                    {
                        calendarDayUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.LightYellow.ToString())!;
                        calendarDayUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Red.ToString())!;
                    }
                    else
                    {
                        calendarDayUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.AliceBlue.ToString())!;
                        calendarDayUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Black.ToString())!;
                    }

                }
            }


        }
        static private void
            OnRefreshPropertyChanged
            (DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            CalendarDayUC calendarDayUC = (target) as CalendarDayUC;
            if (calendarDayUC != null)
            {
                // Passes the stored shift without clamping, so a negative shift relabels the rows
                // the same way as when it was first set.
                RecalculateStartHourShift(target, calendarDayUC.StartHourShift);

            }


        }

        static private void OnStartHourShiftPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // The event value is used rather than the property getter; the two are equal inside
            // this callback.
            int newHourShift = (int)e.NewValue;
            _shiftHour = newHourShift;
            // Only the static copy is clamped; the label pass below still receives the raw,
            // possibly negative, value.
            if (_shiftHour < 0)
            {
                _shiftHour = 0;
            }

            RecalculateStartHourShift(target, newHourShift);

        }

        /// <summary>
        /// Writes nine hour labels, one per 24-px row, starting at the shift and wrapping from 23
        /// to 0.
        /// </summary>
        private static void RecalculateStartHourShift(DependencyObject target, int hourShift)
        {
            CalendarDayUC calendarDayUC = (target) as CalendarDayUC;
            _calendarDayUC = calendarDayUC;

            // A negative shift is taken from 24, so −6 starts the labels at 18.
            if (hourShift < 0)
                hourShift = 24 + hourShift;

            // Post-increment writes the current hour and then steps it, and each following check
            // wraps 24 to 0. For −6 the labels read 18, 19, 20, 21, 22, 23, 0, 1, 2; for 16 they
            // read 16 through 23, then 0.
            calendarDayUC.OneLabel.Content = $"{hourShift++}";
            if (hourShift >= 24) hourShift = 0;

            calendarDayUC.TwoLabel.Content = $"{hourShift++}";
            if (hourShift >= 24) hourShift = 0;

            calendarDayUC.ThreeLabel.Content = $"{hourShift++}";
            if (hourShift >= 24) hourShift = 0;

            calendarDayUC.FourLabel.Content = $"{hourShift++}";
            if (hourShift >= 24) hourShift = 0;

            calendarDayUC.FiveLabel.Content = $"{hourShift++}";
            if (hourShift >= 24) hourShift = 0;

            calendarDayUC.SixLabel.Content = $"{hourShift++}";
            if (hourShift >= 24) hourShift = 0;

            calendarDayUC.SevenLabel.Content = $"{hourShift++}";
            if (hourShift >= 24) hourShift = 0;

            calendarDayUC.EightLabel.Content = $"{hourShift++}";
            if (hourShift >= 24) hourShift = 0;

            // No wrap check follows the last label, because the counter is not used again.
            calendarDayUC.NineLabel.Content = $"{hourShift++}";

            // The labels change what each row means, so the range marker and the meeting blocks
            // are recomputed with them.
            CalculateBetweenTimeAndAdjustGraphic(calendarDayUC);

            CalculateMeetingBlocksPositions(calendarDayUC);
        }

        static private void
            OnSomeStartDateTimePropertyChanged
            (DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            CalendarDayUC calendarDayUC = (target) as CalendarDayUC;
            _calendarDayUC = calendarDayUC;
            // Only the range marker is recomputed here; the meeting band also uses StartDateTime's
            // date but is rebuilt only by the other callbacks.
            CalculateBetweenTimeAndAdjustGraphic(calendarDayUC);
        }

        static private void
            OnMeetingsPropertyChanged
            (DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            CalendarDayUC calendarDayUC = (target) as CalendarDayUC;
            _calendarDayUC = calendarDayUC;
            // Only assigning a different list reruns the layout. Adding to or removing from the
            // same list instance raises no callback, so a new list or a Refresh change is needed.
            CalculateMeetingBlocksPositions(calendarDayUC);

        }
        /// <summary>
        /// Lays out meeting blocks in the nine-hour band. Only accepted meetings whose From falls
        /// on the tile's date are considered. The scale is 0.4 px per minute, so 24 px per hour
        /// matches one label row, and nine rows fill the 216-px band. Meetings must not be null.
        /// </summary>
        private static void CalculateMeetingBlocksPositions(CalendarDayUC calendarDayUC)
        {
            // The list box gets an empty collection first, so old blocks are dropped before the
            // new layout is assigned.
            var meetings = new ObservableCollection<MeetingModel>();
            calendarDayUC.MeetingsListBoxName.ItemsSource = meetings;

            // Only accepted meetings whose From is on DateTime's date count; a meeting that starts
            // the day before and runs into this day is left out.
            var calculateMeetings = calendarDayUC.Meetings.Where(x => x.DecisionType == MeetingDecisionType.Accepted && x.From.Date == calendarDayUC.DateTime.Date);


            var hourStart = 0;
            // A negative shift starts the band at midnight, the row where the labels wrap to 0.
            hourStart = calendarDayUC.StartHourShift;
            if (hourStart < 0) hourStart = 0;

            // The band is built on StartDateTime's date while the filter above uses DateTime's
            // date, so blocks appear only when both name the same day.
            var startDate = new DateTime(calendarDayUC.StartDateTime.Year, calendarDayUC.StartDateTime.Month, calendarDayUC.StartDateTime.Day, hourStart, 0, 0);

            // Capping the hour at 14 keeps hourEnd + 9 at 23 or less, a valid hour for the
            // constructor. Shift 8 gives 8:00–17:00; shift 14 gives 14:00–23:00.
            var hourEnd = hourStart > 14 ? 14 : hourStart;
            var endDate = new DateTime(calendarDayUC.StartDateTime.Year, calendarDayUC.StartDateTime.Month, calendarDayUC.StartDateTime.Day, hourEnd + 9, 0, 0);
            // From 15 up the band would reach midnight, so it ends five seconds before it instead;
            // shift 16 gives 16:00–23:59:55.
            if (hourStart + 9 >= 24)
                endDate = new DateTime(calendarDayUC.StartDateTime.Year, calendarDayUC.StartDateTime.Month, calendarDayUC.StartDateTime.Day, 23, 59, 55);
            // A negative shift puts midnight on row −shift (the labels count back from it), so
            // the band ends shift + 9 hours after midnight: −6 gives 0:00–3:00.
            if (calendarDayUC.StartHourShift < 0)
                endDate = startDate.AddHours(calendarDayUC.StartHourShift + 9);

            // Keeps meetings that overlap the band. With From no later than To, this means To is
            // after startDate and From is before endDate, so a meeting ending exactly at startDate
            // is left out.
            var meetingsInBorder = calculateMeetings.Where(x => (x.From > startDate || x.To > startDate) && (x.From < endDate || x.To < endDate)).ToList();



            // specialMargin2 carries the previous block's height and
            // pozitionMeetingBlockMarginShift its absolute top, so each block's margin is stored
            // relative to the bottom of the block before it.
            double specialMargin = 0;
            double specialMargin2 = 0;
            double pozitionMeetingBlockMarginShift = 0;
            double previewHeight = 0;
            // Offsets are computed in list order, so the stacking arithmetic needs Meetings sorted
            // by From; a meeting placed after a later one gets a negative margin.
            foreach (var item in meetingsInBorder)
            {
                item.BackgroundEmailBrushInView = GetBackgroundEmailBrushInView(item.BackgroundEmailBrush);


                int margin = 0;
                double calculatedHeight = 0;
                // The meeting began before the band and is still running at its start, so it is
                // drawn from the band top down to its end. The single & evaluates both comparisons
                // and gives the same result as && here.
                if (startDate > item.From & startDate < item.To)
                {
                    // Moving the time back by the shift turns it into a row offset. With shift 8,
                    // startDate 8:00 becomes 0:00 and the margin is −1; with −6, midnight becomes
                    // 6:00, 360 minutes and 143 px, the row labelled 0.
                    var hourShift = startDate.AddHours((double)-calendarDayUC.StartHourShift);
                    // Both arms give Hour * 60 + Minute, since an hour of 0 adds nothing.
                    var minuteInterval = hourShift.Hour > 0 ? hourShift.Hour * 60 + hourShift.Minute : hourShift.Minute;
                    // The scale is 0.4 px per minute, less one pixel. With shift 8, From 9:30 maps
                    // to 1:30, which is 90 minutes and 36 − 1 = 35 px.
                    margin = (int)(minuteInterval * 0.4) - 1;

                    // A −1 top left by the previous block is treated as 0 when it is subtracted.
                    if (pozitionMeetingBlockMarginShift < 0) pozitionMeetingBlockMarginShift = 0;
                    // A worked pair with shift 8: 9:00–10:00 gets 23 and height 24; 11:00–11:30
                    // gets 71 − 23 − 24 = 24. It starts 24 px below the first block's bottom at
                    // 47, which puts it at 71.
                    item.PositionMeetingBlockMarginShift = (int)(margin - pozitionMeetingBlockMarginShift - specialMargin2);
                    item.MarginBlockMeetingValue = new Thickness(0, item.PositionMeetingBlockMarginShift, 0, 0);

                    specialMargin += margin;
                    pozitionMeetingBlockMarginShift = margin;

                    // The height runs from the band top, not from From, so the part before the
                    // band is not drawn; a meeting that also runs past endDate is still measured
                    // to its To.
                    var calculateShiftAbsFromEnd = item.To - startDate;
                    var calculateHeightWithMinutes = calculateShiftAbsFromEnd.TotalMinutes;
                    // A zero or negative span leaves the model's MeetingBlockHeight and the height
                    // carried from the previous block unchanged.
                    if (calculateHeightWithMinutes > 0)
                    {
                        calculatedHeight = calculateHeightWithMinutes * 0.4;
                        specialMargin2 = calculatedHeight;
                        previewHeight += calculatedHeight;
                        item.MeetingBlockHeight = calculatedHeight;

                    }

                }
                else if (endDate > item.From & endDate < item.To)
                {
                    var hourShift = item.From.AddHours((double)-calendarDayUC.StartHourShift);
                    var minuteInterval = hourShift.Hour > 0 ? hourShift.Hour * 60 + hourShift.Minute : hourShift.Minute;
                    margin = (int)(minuteInterval * 0.4) - 1;

                    if (pozitionMeetingBlockMarginShift < 0) pozitionMeetingBlockMarginShift = 0;
                    item.PositionMeetingBlockMarginShift = (int)(margin - pozitionMeetingBlockMarginShift - specialMargin2);
                    item.MarginBlockMeetingValue = new Thickness(0, item.PositionMeetingBlockMarginShift, 0, 0);

                    specialMargin += margin;
                    pozitionMeetingBlockMarginShift = margin;

                    // With shift 8 the band ends at 17:00, so a 16:30–18:00 meeting gets 30
                    // minutes, which is 12 px.
                    var calculateShiftAbsFromEnd = endDate - item.From;
                    var calculateHeightWithMinutes = calculateShiftAbsFromEnd.TotalMinutes;
                    if (calculateHeightWithMinutes > 0)
                    {
                        calculatedHeight = calculateHeightWithMinutes * 0.4;
                        specialMargin2 = calculatedHeight;
                        previewHeight += calculatedHeight;
                        item.MeetingBlockHeight = calculatedHeight;

                    }

                }
                else
                {
                    // The meeting lies wholly inside the band; one ending exactly at endDate also
                    // lands here, because the test above needs To after endDate. Its full duration
                    // sets the height.
                    var hourShift = item.From.AddHours((double)-calendarDayUC.StartHourShift);
                    var minuteInterval = hourShift.Hour > 0 ? hourShift.Hour * 60 + hourShift.Minute : hourShift.Minute;
                    margin = (int)(minuteInterval * 0.4) - 1;

                    if (pozitionMeetingBlockMarginShift < 0) pozitionMeetingBlockMarginShift = 0;
                    item.PositionMeetingBlockMarginShift = (int)(margin - pozitionMeetingBlockMarginShift - specialMargin2);
                    item.MarginBlockMeetingValue = new Thickness(0, item.PositionMeetingBlockMarginShift, 0, 0);

                    specialMargin += margin;
                    pozitionMeetingBlockMarginShift = margin;

                    // 60 minutes give 24 px, exactly one row.
                    var meetingDuration = item.To - item.From;
                    var calculateHeightWithMinutes = meetingDuration.TotalMinutes;
                    if (calculateHeightWithMinutes > 0)
                    {
                        calculatedHeight = calculateHeightWithMinutes * 0.4;
                        specialMargin2 = calculatedHeight;
                        previewHeight += calculatedHeight;
                        item.MeetingBlockHeight = calculatedHeight;

                    }

                }
            }

            // The filled list replaces the empty one set at the start.
            meetings = new ObservableCollection<MeetingModel>(meetingsInBorder);


            calendarDayUC.MeetingsListBoxName.ItemsSource = meetings;

            // Meetings that end by the band start or run across it; a meeting crossing the start
            // is both drawn as a block and listed here.
            var upOfMeetings = calculateMeetings.Where(x => x.To <= startDate || (x.To > startDate && x.From < startDate)).ToList();
            if (upOfMeetings != null && upOfMeetings.Count > 0)
            {
                string toolTip = "";
                // Each line joins the times, duration, subject, organizer name and BccListString;
                // Organizer must not be null.
                upOfMeetings.ForEach(x => toolTip += x.FromShortText + "-" + x.ToShortTimeText + " " + x.DurationText + " " + x.Subject + " " + x.Organizer.LastName + " " + x.Organizer.FirstName + " " + x.BccListString + Environment.NewLine);

                calendarDayUC.UpOverMeeingsAreaRectangle.ToolTip = $"Ealier termins{Environment.NewLine}{toolTip}";
                // The fill shows whether anything lies above the band: this colour string when it
                // does, orange when it does not.
                calendarDayUC.UpOverMeeingsAreaRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFEC2E")!;
            }
            else
            {
                calendarDayUC.UpOverMeeingsAreaRectangle.ToolTip = "";
                calendarDayUC.UpOverMeeingsAreaRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Orange.ToString())!;
            }
            // Mirrors the area above for the band end: meetings starting at or after endDate, or
            // running across it.
            var downOfMeetings = calculateMeetings.Where(x => x.From >= endDate || (x.From < endDate && x.To > endDate)).ToList();

            if (downOfMeetings != null && downOfMeetings.Count > 0)
            {
                string toolTip = "";
                downOfMeetings.ForEach(x => toolTip += x.FromShortText + "-" + x.ToShortTimeText + " " + x.DurationText + " " + x.Subject + " " + x.Organizer.LastName + " " + x.Organizer.FirstName + " " + x.BccListString + Environment.NewLine);

                calendarDayUC.DownOverMeeingsAreaRectangle.ToolTip = $"Later termins{Environment.NewLine}{toolTip}";
                calendarDayUC.DownOverMeeingsAreaRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFEC2E")!;
            }
            else
            {
                calendarDayUC.DownOverMeeingsAreaRectangle.ToolTip = "";
                calendarDayUC.DownOverMeeingsAreaRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Orange.ToString())!;
            }
        }

        /// <summary>
        /// White and GhostWhite meeting colours are shown as AliceBlue; any other brush is returned
        /// as the same instance. The brush must not be null.
        /// </summary>
        private static SolidColorBrush GetBackgroundEmailBrushInView(SolidColorBrush backgroundEmailBrush)
        {
            if (backgroundEmailBrush.Color == Colors.White || backgroundEmailBrush.Color == Colors.GhostWhite)
            {
                return new SolidColorBrush(Colors.AliceBlue);
            }
            else return backgroundEmailBrush;
        }
        private static void
    CalculateBetweenTimeAndAdjustGraphic(CalendarDayUC calendarDayUC)
        {
            // A fixed 10-px top offset added to the range marker only; the meeting blocks subtract
            // one pixel instead.
            int presetShift = 10;

            var startDateTime = calendarDayUC.StartDateTime;
            var endDateTime = calendarDayUC.EndDateTime;

            // Hiding returns early, so the margin and height keep their last values until the
            // range is active again.
            if (calendarDayUC.IsRangeActive == null || calendarDayUC.IsRangeActive == false)
            {
                calendarDayUC.CurrentTimeAreaBorder.Visibility = Visibility.Hidden;
                return;
            }


            else
                calendarDayUC.CurrentTimeAreaBorder.Visibility = Visibility.Visible;

            // Uses the same row mapping as the meeting blocks: shifting back by StartHourShift
            // turns the start time into minutes from the top row.
            var startDateTimeShift = startDateTime.AddHours(-(double)calendarDayUC.StartHourShift);
            var shiftTimeWithinMinutes = startDateTimeShift.Hour > 0 ? startDateTimeShift.Hour * 60 + startDateTimeShift.Minute : startDateTimeShift.Minute;



            // Integer division snaps to 5-minute steps of 2 px each (0.4 px per minute). With
            // shift 8, 9:32 maps to 1:32, and 92 / 5 = 18, so 36 + 10 = 46 px.
            var topMargin = (int)((shiftTimeWithinMinutes / 5 * 2) + presetShift);



            calendarDayUC.CurrentTimeAreaBorder.Margin = new Thickness(0, topMargin, 0, 0);

            // Full date and time are subtracted, so a range that crosses midnight still gets its
            // full height.
            var dif = endDateTime - startDateTime;
            var mins = dif.TotalMinutes;
            // An empty or reversed range leaves the previous height in place.
            if (mins > 0)
            {
                // This is double division, not integer: 90 minutes give 36 px.
                double height = mins / 5 * 2;
                calendarDayUC.CurrentTimeAreaBorder.Height = (double)height;

                // The inner rectangle is two pixels shorter, and it is skipped below 2 px so its
                // height never goes negative.
                if (height >= 2) calendarDayUC.CurrentTimeAreaRectangle.Height = height - 2;


            }


        }

        static private void OnSomeEndDateTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            CalendarDayUC calendarDayUC = (target) as CalendarDayUC;
            _calendarDayUC = calendarDayUC;

            // Only the range marker depends on EndDateTime.
            CalculateBetweenTimeAndAdjustGraphic(calendarDayUC);

        }

        static private void
            OnSomeWorktimeIsPropertyChanged
            (DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            CalendarDayUC calendarDayUC = (target) as CalendarDayUC;
            _calendarDayUC = calendarDayUC;
            var brush = new SolidColorBrush(Colors.Black);

            calendarDayUC.PresenceTypeButton.Tag = null;
            // GetPresenceTypeIcon also swaps the icon and fallback panels and sets the tooltip, so
            // it must run on every change.
            calendarDayUC.PresenceTypeButton.Tag = GetPresenceTypeIcon(calendarDayUC.PresenceType, calendarDayUC);


            // A null type matches no case and takes the default branch: grey fill and black text.
            // The holiday types set only the text colour here; their fill comes from the second
            // switch.
            switch (calendarDayUC.PresenceType)
            {
                case PresenceTypes.PubleAbsenceHollyDay:
                case PresenceTypes.FreeDayHollyDayPresence:
                    brush = new SolidColorBrush(Colors.White);
                    calendarDayUC.PresenceTypeButton.Foreground = brush;
                    calendarDayUC.ColorCurrentWorkBookTimeLabel2.Foreground = brush;
                    calendarDayUC.CurrentDayWorkBookTimeLabel.Foreground = brush;
                    break;
                case PresenceTypes.Sick:
                case PresenceTypes.Vacation:
                case PresenceTypes.SickWithoutAcknowledged:
                case PresenceTypes.NotPaidVacation:
                case PresenceTypes.OverTime:
                case PresenceTypes.PaidLeave:
                case PresenceTypes.BabyVacation:
                case PresenceTypes.AnotherAbsenceDay:
                    calendarDayUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    brush = new SolidColorBrush(Colors.White);
                    calendarDayUC.PresenceTypeButton.Foreground = brush;
                    calendarDayUC.ColorCurrentWorkBookTimeLabel2.Foreground = brush;
                    calendarDayUC.CurrentDayWorkBookTimeLabel.Foreground = brush;
                    break;
                case PresenceTypes.Work:
                case PresenceTypes.HalfHomeOffice:
                case PresenceTypes.HalfVacation:
                case PresenceTypes.HomeOffice:
                case PresenceTypes.BusinessTrip:
                default:
                    calendarDayUC.ColorCurrentWorkBookTimeRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFC7C7C7")!;
                    calendarDayUC.PresenceTypeButton.Foreground = brush;
                    calendarDayUC.ColorCurrentWorkBookTimeLabel2.Foreground = brush;
                    calendarDayUC.CurrentDayWorkBookTimeLabel.Foreground = brush;
                    break;

            }

            // The second pass sets the fill for the holiday types to grey and repeats SteelBlue
            // for the absences; every other type keeps the fill from the first switch.
            switch (calendarDayUC.PresenceType)
            {
                case PresenceTypes.PubleAbsenceHollyDay:
                case PresenceTypes.FreeDayHollyDayPresence:
                    calendarDayUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    break;
                case PresenceTypes.Sick:
                case PresenceTypes.Vacation:
                case PresenceTypes.SickWithoutAcknowledged:
                case PresenceTypes.NotPaidVacation:
                case PresenceTypes.OverTime:
                case PresenceTypes.PaidLeave:
                case PresenceTypes.BabyVacation:
                case PresenceTypes.AnotherAbsenceDay:
                    calendarDayUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    break;

            }
            calendarDayUC.CurrentDayWorkBookTimeLabel.Content = calendarDayUC.DateTime.Day;

            // The day name comes from the DayOfWeek enum name, so it is English in any culture,
            // while the MMM month abbreviation below follows the current culture.
            var dayName = calendarDayUC.DateTime.DayOfWeek.ToString().ToUpper() ?? "";
            if (dayName.Length > 9)
            {
                dayName = dayName.Substring(0, 10);
            }
            calendarDayUC.DayNameLabel.Content = dayName;
            calendarDayUC.DayMonthLabel.Content = calendarDayUC.DateTime.ToString("dd").ToUpper() + " " + calendarDayUC.DateTime.ToString("MMM").ToUpper();
            calendarDayUC.YearLabel.Content = $"{calendarDayUC.DateTime.Year}";


        }

        static private object GetPresenceTypeIcon(PresenceType? presenceType, CalendarDayUC calendarDayUC)
        {

            // Starts by assuming an icon: the icon panel is visible and the other panel hidden.
            calendarDayUC.FirstStackPanel.Visibility = Visibility.Hidden;
            calendarDayUC.SecondStackPanel.Visibility = Visibility.Visible;
            if (presenceType != null)
            {
                // The tooltip is replaced only for a non-null type; a null type leaves the
                // previous text in place.
                calendarDayUC.ColorCurrentWorkBookTimeBorder.ToolTip = Environment.NewLine + Helper.GetDescriptionFromEnumValue(presenceType, typeof(PresenceType));
            }
            // Each case returns the Data geometry of a Path resource; the key must exist in the
            // control's resources and hold a Path, or the cast fails.
            switch (presenceType)
            {
                case PresenceTypes.Work:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["WorkPresenceIcon"])).Data;
                case PresenceTypes.FreeDayHollyDayPresence:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["FreeDayHollyDayPresenceIcon"])).Data;
                case PresenceTypes.HalfVacation:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["HalfVacationPresenceIcon"])).Data;
                case PresenceTypes.PubleAbsenceHollyDay:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["LockIcon"])).Data;
                case PresenceTypes.Vacation:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["VacationIcon"])).Data;
                case PresenceTypes.HomeOffice:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["HomeOfficeIcon"])).Data;
                case PresenceTypes.BusinessTrip:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["BusinessTripIcon"])).Data;
                case PresenceTypes.AnotherAbsenceDay:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["AnotherAbsenceDayIcon"])).Data;
                case PresenceTypes.NotPaidVacation:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["NotPaidVacationIcon"])).Data;
                case PresenceTypes.BabyVacation:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["BabyVacationIcon"])).Data;
                case PresenceTypes.Sick:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["SickIcon"])).Data;
                case PresenceTypes.PaidLeave:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["PaidLeaveIcon"])).Data;
                case PresenceTypes.HalfHomeOffice:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["HalfHomeOfficeIcon"])).Data;
                case PresenceTypes.OverTime:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["OverTimeIcon"])).Data;
                case PresenceTypes.SickWithoutAcknowledged:
                    return ((System.Windows.Shapes.Path)(calendarDayUC.Resources["SickWithoutAcknowledgedIcon"])).Data;

            }
            // Reached for null or an unlisted value: the panels swap back and Tag receives null.
            calendarDayUC.FirstStackPanel.Visibility = Visibility.Visible;
            calendarDayUC.SecondStackPanel.Visibility = Visibility.Hidden;
            return null;
        }


        /// <summary>
        /// Tag is bound to the meeting, so the command receives the meeting as its parameter.
        /// </summary>
        private void MeetingButton_Click(object sender, RoutedEventArgs e)
        {

            // Tag holds the meeting despite the variable name; the sender must be a Button.
            var button = sender as Button;
            var dateTime = button!.Tag;


            // With no command bound, the click does nothing.
            if (this.CommandGoTo != null)
            {
                CommandGoTo.Execute(dateTime);
            }


        }

        private void UpOverMeeingsAreaRectangle_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Moves the band one hour earlier only while the shift stays at 0 or above, so from 0
            // or from any negative shift this does nothing.
            var shiftHour = this.StartHourShift - 1;
            if (!(StartHourShift - 1 < 0))
            {
                // Setting the property runs OnStartHourShiftPropertyChanged, which relabels the
                // rows and redraws the range and the blocks.
                this.StartHourShift = shiftHour;
            }
        }


        private void DownOverMeeingsAreaBorder_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var shiftHour = this.StartHourShift + 1;
            // Moves the band one hour later while StartHourShift + 9 is at most 24, so the highest
            // value reached is 16; a negative shift rises one step toward 0, for example −6 to −5.
            if (!(StartHourShift + 9 > 24))
            {
                this.StartHourShift = shiftHour;
            }

        }
    }
}
