/*
 * Renders one calendar day as a WPF user control. It shows a header with the date, day name and
 * presence icon, twelve hour rows starting at StartHourShift, a highlighted time range, and that
 * day's approved meetings placed as blocks in a list box. The inputs are dependency properties,
 * and their callbacks redraw whatever depends on them: a new StartHourShift relabels the rows and
 * then moves the range and the meeting blocks, while a new DateTime recolours and rebuilds the
 * header and moves the meetings. Both the range border and the meeting blocks turn clock times
 * into offsets at 0.4 pixels per minute (24 per hour) after subtracting StartHourShift hours.
 * Meetings outside the visible window are listed in tooltips on the earlier and later areas, and
 * clicking those areas moves the window by one hour.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using PresenceTypes = Caldaria.WorkOrganizer.CommonLayout.Database.Enums.PresenceType;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Calendar
{
    /// <summary>
    /// Interaction logic for CalendarDayLongUC.xaml
    /// </summary>
    public partial class CalendarDayLongUC : UserControl
    {

        /// <summary>
        /// Static, so one value is shared by every instance; OnStartHourShiftPropertyChanged stores
        /// the latest shift here, with negatives raised to 0.
        /// </summary>
        private static int _shiftHour = 0;
        /// <summary>
        /// Also static: the callbacks store whichever instance they last handled, so with several
        /// day controls it holds only the most recent one.
        /// </summary>
        private static CalendarDayLongUC _calendarDayLongUC = null;

        public CalendarDayLongUC()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The default DateTime.Today is taken once when the type is initialised, and WPF runs the
        /// callback only when the value changes, so the header labels keep their XAML content until
        /// DateTime or PresenceType is set.
        /// </summary>
        public static readonly DependencyProperty DateTimeProperty =
           DependencyProperty.Register(
               "DateTime", typeof(DateTime), typeof(CalendarDayLongUC),
               new PropertyMetadata(DateTime.Today, OnSomeDateTimePropertyChanged));
        /// <summary>
        /// Run by MeetingButton_Click with the clicked button's Tag as parameter; while null,
        /// meeting clicks do nothing.
        /// </summary>
        public ICommand CommandGoTo
        {
            get => (ICommand)GetValue(CommandGoToProperty);
            set => SetValue(CommandGoToProperty, value);
        }
        /// <summary>
        /// Only true shows the range border; null and false both collapse it.
        /// </summary>
        public bool? IsRangeActive
        {
            get => GetValue(IsRangeActiveProperty) as bool?;
            set => SetValue(IsRangeActiveProperty, value);
        }

        /// <summary>
        /// Works as a trigger: any change of value, such as true to false, relabels the rows and
        /// redraws range and meetings with the current StartHourShift. Setting the same value again
        /// fires nothing.
        /// </summary>
        public bool? Refresh
        {
            get => GetValue(RefreshProperty) as bool?;
            set => SetValue(RefreshProperty, value);
        }
        /// <summary>
        /// Null counts as not selected.
        /// </summary>
        public bool? IsSelected
        {
            get => GetValue(IsSelectedProperty) as bool?;
            set => SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// Only assigning a different list triggers OnMeetingsPropertyChanged; adding to or
        /// removing from the current list does not redraw. The list must not be null, since
        /// CalculateMeetingBlocksPositions filters it directly, and it is also read on each
        /// DateTime, StartHourShift and Refresh change.
        /// </summary>
        public List<MeetingModel> Meetings
        {
            get { return (List<MeetingModel>)GetValue(MeetingsProperty); }
            set { SetValue(MeetingsProperty, value); }
        }

        /// <summary>
        /// Selects which meetings are shown (by From.Date) and what the header displays; only its
        /// date part is compared with today.
        /// </summary>
        public DateTime DateTime
        {
            get => (DateTime)GetValue(DateTimeProperty);
            set => SetValue(DateTimeProperty, value);
        }
        /// <summary>
        /// Start of the highlighted range. Its date, not DateTime's, is also the date on which
        /// CalculateMeetingBlocksPositions builds the visible window, while meetings are picked by
        /// DateTime's date.
        /// </summary>
        public DateTime StartDateTime
        {
            get => (DateTime)GetValue(StartDateTimeProperty);
            set => SetValue(StartDateTimeProperty, value);
        }
        /// <summary>
        /// End of the highlighted range; the border's height comes from End minus Start and is not
        /// changed when that difference is zero or negative.
        /// </summary>
        public DateTime EndDateTime
        {
            get => (DateTime)GetValue(EndDateTimeProperty);
            set => SetValue(EndDateTimeProperty, value);
        }
        /// <summary>
        /// Null, or a value not covered by GetPresenceTypeIcon, shows FirstStackPanel instead of an
        /// icon and keeps the colours the previous presence type set.
        /// </summary>
        public PresenceType? PresenceType
        {
            get => (PresenceType?)GetValue(PresenceTypeProperty);
            set => SetValue(PresenceTypeProperty, value);
        }
        /// <summary>
        /// Hour shown on the first of the twelve rows. Negative values count back from midnight, so
        /// -6 labels the rows 18 to 5. Once the value has reached 0, the click handlers keep it
        /// between 0 and 13; direct assignments are not limited.
        /// </summary>
        public int StartHourShift
        {
            get => (int)GetValue(StartHourShiftProperty);
            set => SetValue(StartHourShiftProperty, value);
        }
        /// <summary>
        /// A presence change rebuilds the whole header, just as a date change does, but leaves the
        /// meeting blocks alone.
        /// </summary>
        private static void OnSomePresenceTypePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }

        /// <summary>
        /// Recolours the header for today versus any other day, rebuilds the header, then
        /// repositions the meetings because the chosen day changed. IsSelected is not checked, so
        /// these colours replace the selection colour until IsSelected changes again.
        /// </summary>
        private static void OnSomeDateTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is CalendarDayLongUC calendarDayLongUC)
            {
                // System.DateTime is spelled out because the DateTime property hides the type name
                // inside this class.
                if (System.DateTime.Today == calendarDayLongUC.DateTime.Date)
                {
                    // Color.ToString yields a #AARRGGBB string, which BrushConverter parses back
                    // into a new brush.
                    calendarDayLongUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.LightYellow.ToString());
                    calendarDayLongUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Red.ToString());
                }
                else
                {
                    calendarDayLongUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.AliceBlue.ToString());
                    calendarDayLongUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Black.ToString());
                }
                OnSomeWorktimeIsPropertyChanged(target, e);
                CalculateMeetingBlocksPositions(calendarDayLongUC);
            }
        }
        /// <summary>
        /// Only the range border depends on this flag, so the meetings are left as they are.
        /// </summary>
        private static void OnIsRangeActivePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is CalendarDayLongUC calendarDayLongUC)
            {
                CalculateBetweenTimeAndAdjustGraphic(calendarDayLongUC);
            }
        }
        /// <summary>
        /// A selected day gets a light blue header regardless of the date. Deselecting restores the
        /// today or normal colours, which must match those in OnSomeDateTimePropertyChanged.
        /// </summary>
        private static void OnIsSelectedPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is CalendarDayLongUC calendarDayLongUC)
            {
                // A cleared (null) value takes the deselect branch, so null and false look the
                // same.
                if (e.NewValue != null && (bool)e.NewValue)
                {
                    calendarDayLongUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#E0EBF6");
                    calendarDayLongUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(System.Windows.Media.Colors.Black.ToString());
                }
                else
                {
                    if (System.DateTime.Today == calendarDayLongUC.DateTime.Date)
                    {
                        calendarDayLongUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.LightYellow.ToString());
                        calendarDayLongUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Red.ToString());
                    }
                    else
                    {
                        calendarDayLongUC.DatePlaceBorder.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.AliceBlue.ToString());
                        calendarDayLongUC.DayNameLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Black.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Passes the current StartHourShift unchanged, so unlike OnStartHourShiftPropertyChanged
        /// it does not update _shiftHour. Apart from a StartHourShift change, this is the only path
        /// that fills the hour labels, so a control still on the default shift needs it.
        /// </summary>
        private static void OnRefreshPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is CalendarDayLongUC calendarDayLongUC)
            {
                RecalculateStartHourShift(target, calendarDayLongUC.StartHourShift);
            }
        }

        /// <summary>
        /// WPF does not call this for the registered default of -6, so the labels stay empty until
        /// another value is set or Refresh changes. The unclamped value goes to the labels, while
        /// the meeting window starts at 0 then and ends with the last row.
        /// </summary>
        private static void OnStartHourShiftPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            int newValue = (int)e.NewValue;
            _shiftHour = newValue;
            if (_shiftHour < 0)
            {
                _shiftHour = 0;
            }
            RecalculateStartHourShift(target, newValue);
        }

        /// <summary>
        /// Writes the twelve hour labels, then redraws the range border and the meeting blocks,
        /// both of which use the shift. A negative shift is first turned into a clock hour by
        /// adding 24 once, so -6 becomes 18. After each label the hour advances and wraps from 24
        /// to 0, so a shift of 20 yields 20, 21, 22, 23, 0 and on up to 7. The target must be a
        /// CalendarDayLongUC, because the cast result is used without a check.
        /// </summary>
        private static void RecalculateStartHourShift(DependencyObject target, int hourShift)
        {
            CalendarDayLongUC calendarDayLongUC = target as CalendarDayLongUC;
            _calendarDayLongUC = calendarDayLongUC;
            if (hourShift < 0)
                hourShift = 24 + hourShift;
            // Post-increment: the label shows the current hour and the counter moves on for the
            // next row.
            calendarDayLongUC.OneLabel.Content = $"{hourShift++}";
            // Wraps at midnight so the row after 23 reads 0.
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.TwoLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.ThreeLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.FourLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.FiveLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.SixLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.SevenLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.EightLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.NineLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.TenLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            calendarDayLongUC.ElevenLabel.Content = $"{hourShift++}";
            if (!(hourShift < 24))
                hourShift = 0;
            // The last row needs no wrap check because the counter is not used again.
            calendarDayLongUC.TwelveLabel.Content = $"{hourShift++}";

            // Range and meetings are redrawn after the labels, so all three reflect the same
            // shift.
            CalculateBetweenTimeAndAdjustGraphic(calendarDayLongUC);
            CalculateMeetingBlocksPositions(calendarDayLongUC);
        }

        /// <summary>
        /// Only the range border is redrawn here. Meeting blocks, whose window takes its date from
        /// StartDateTime, move only on the next DateTime, Meetings, StartHourShift or Refresh
        /// change.
        /// </summary>
        private static void OnSomeStartDateTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is CalendarDayLongUC calendarDayLongUC)
            {
                _calendarDayLongUC = calendarDayLongUC;
                CalculateBetweenTimeAndAdjustGraphic(calendarDayLongUC);
            }
        }

        /// <summary>
        /// Fires only when a different list instance is assigned.
        /// </summary>
        private static void OnMeetingsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is CalendarDayLongUC calendarDayLongUC)
            {
                _calendarDayLongUC = calendarDayLongUC;
                CalculateMeetingBlocksPositions(calendarDayLongUC);
            }
        }

        /// <summary>
        /// Picks the approved meetings on DateTime's date, keeps those overlapping the visible
        /// window, gives each a top margin and a height, and binds them to the list box. Meetings
        /// before or after the window are listed in the tooltips of the two overflow rectangles,
        /// which turn yellow when they have any. Because the list box stacks its items, each top
        /// margin is the block's own offset minus the previous block's offset and height. Blocks
        /// therefore land at their times only when Meetings comes in start order.
        /// </summary>
        private static void CalculateMeetingBlocksPositions(CalendarDayLongUC calendarDayLongUC)
        {
            // The list box is emptied before the models are changed; the filled collection is
            // bound at the end, so the list box picks up the items with their new margins and
            // heights.
            ObservableCollection<MeetingModel> prepareObservableCollection = new ObservableCollection<MeetingModel>();
            calendarDayLongUC.MeetingsListBoxName.ItemsSource = prepareObservableCollection;
            // Deferred query: it is evaluated again for the visible list and for each of the two
            // overflow lists.
            IEnumerable<MeetingModel> items = calendarDayLongUC.Meetings.Where(x => x.DecisionType == MeetingDecisionType.Approved && x.From.Date == calendarDayLongUC.DateTime.Date);
            // The window starts at the shift hour, or at midnight for a negative shift.
            int supportStartHourShift = 0;
            supportStartHourShift = calendarDayLongUC.StartHourShift;
            if (supportStartHourShift < 0)
                supportStartHourShift = 0;
            // Built from StartDateTime's date, not DateTime's.
            DateTime startDate = new DateTime(calendarDayLongUC.StartDateTime.Year, calendarDayLongUC.StartDateTime.Month, calendarDayLongUC.StartDateTime.Day, supportStartHourShift, 0, 0);
            int supportHelper = supportStartHourShift > 11 ? 11 : supportStartHourShift;
            DateTime endDate = new DateTime();
            // A window of twelve hours from the start, cut off at 23:55 once it would reach
            // midnight: shift 8 gives 8:00–20:00 and shift 13 gives 13:00–23:55.
            if (!(supportStartHourShift + 12 < 24))
                endDate = new DateTime(calendarDayLongUC.StartDateTime.Year, calendarDayLongUC.StartDateTime.Month, calendarDayLongUC.StartDateTime.Day, 23, 55, 0);
            else
                endDate = new DateTime(calendarDayLongUC.StartDateTime.Year, calendarDayLongUC.StartDateTime.Month, calendarDayLongUC.StartDateTime.Day, supportHelper + 12, 0, 0);
            // A negative shift puts midnight on row -shift (the labels count back from it), so the
            // window ends shift + 12 hours after midnight: -6 gives 0:00–6:00.
            if (calendarDayLongUC.StartHourShift < 0)
                endDate = startDate.AddHours(calendarDayLongUC.StartHourShift + 12);
            // For meetings whose From is not after their To, this keeps those ending after the
            // window start and starting before its end. A meeting ending exactly at the start, or
            // starting exactly at the end, is left out and appears only in an overflow tooltip.
            List<MeetingModel> itemList = items.Where(x => (x.From > startDate || x.To > startDate) && (x.From < endDate || x.To < endDate)).ToList();
            // valueTotal and valueTotalHeight sum the offsets and heights; prevValueMarginTop and
            // backwardsMarginControl hold the previous block's offset and height for the relative
            // margins.
            double valueTotal = 0;
            double valueTotalHeight = 0;
            double prevValueMarginTop = 0;
            double backwardsMarginControl = 0;
            foreach (var item in itemList)
            {
                // White and GhostWhite backgrounds are swapped for AliceBlue before display.
                item.BackgroundEmailBrushInView = GetBackgroundEmailBrushInView(item.BackgroundEmailBrush);
                int value = 0;
                double blockHeight = 0;
                // A meeting that begins before the window and runs past its start is drawn from
                // the top of the window. Only the part after the start counts toward its height,
                // which can still run past the window end.
                if (startDate > item.From && startDate < item.To)
                {
                    // The window start minus the shift is midnight for any shift of 0 or more,
                    // giving offset -1. For a shift of -6 it is 6:00, which is 360 minutes and
                    // offset 143, the row where midnight sits.
                    DateTime dateCalculated = startDate.AddHours(-calendarDayLongUC.StartHourShift);
                    // Both branches give minutes since midnight; with an hour of 0 the minutes
                    // alone are that count.
                    int minutes = dateCalculated.Hour > 0 ? dateCalculated.Hour * 60 + dateCalculated.Minute : dateCalculated.Minute;
                    // 0.4 pixels per minute, less one pixel.
                    value = (int)((minutes) * 0.4) - 1;
                    // A block at the very top has offset -1; the next block treats that as 0.
                    if (prevValueMarginTop < 0)
                        prevValueMarginTop = 0;
                    // Measured from the end of the previous block in the stack; the first block
                    // gets its offset unchanged, because the previous offset and height start at
                    // 0.
                    item.PositionMeetingBlockMarginShift = (int)(value - prevValueMarginTop - backwardsMarginControl);
                    item.MarginBlockMeetingValue = new Thickness(0, item.PositionMeetingBlockMarginShift, 0, 0);
                    valueTotal += value;
                    prevValueMarginTop = value;
                    // The height covers only the part from the window start to the meeting end.
                    TimeSpan duration = item.To - startDate;
                    double totalMinutes = duration.TotalMinutes;
                    // A zero or negative span leaves MeetingBlockHeight unchanged and keeps the
                    // earlier block's height in backwardsMarginControl.
                    if (totalMinutes > 0)
                    {
                        blockHeight = (totalMinutes * 0.4);
                        backwardsMarginControl = blockHeight;
                        valueTotalHeight += blockHeight;
                        item.MeetingBlockHeight = blockHeight;
                    }
                }
                else if (endDate > item.From && endDate < item.To)
                {
                    int shiftValue = 0;
                    // The shift used for the offset is capped at 11.
                    if (calendarDayLongUC.StartHourShift > 11)
                        shiftValue = 11;
                    else
                        shiftValue = calendarDayLongUC.StartHourShift;
                    // Example with shift 8 and a meeting from 19:00 to 21:00 in the 8:00–20:00
                    // window: 19:00 minus 8 h is 11:00, or 660 minutes, giving offset 263. The
                    // height is 60 × 0.4 = 24, so 263 + 24 = 287, just under 12 × 24 = 288.
                    DateTime dateCalculated = item.From.AddHours(-shiftValue);
                    int minutes = dateCalculated.Hour > 0 ? dateCalculated.Hour * 60 + dateCalculated.Minute : dateCalculated.Minute;
                    value = (int)((minutes) * 0.4) - 1;
                    if (prevValueMarginTop < 0)
                        prevValueMarginTop = 0;
                    item.PositionMeetingBlockMarginShift = (int)(value - prevValueMarginTop - backwardsMarginControl);
                    item.MarginBlockMeetingValue = new Thickness(0, item.PositionMeetingBlockMarginShift, 0, 0);
                    valueTotal += value;
                    prevValueMarginTop = value;
                    TimeSpan duration = endDate - item.From;
                    double totalMinutes = duration.TotalMinutes;
                    if (totalMinutes > 0)
                    {
                        blockHeight = (totalMinutes * 0.4);
                        backwardsMarginControl = blockHeight;
                        valueTotalHeight += blockHeight;
                        item.MeetingBlockHeight = blockHeight;
                    }
                }
                else
                {
                    // A meeting inside the window is offset from its start time minus the shift,
                    // with its full duration as height. With shift 8, a 9:30–10:30 meeting gives
                    // 90 minutes, offset 35 and height 24. With shift -6, a 1:00–2:00 meeting
                    // becomes 7:00, offset 167, on the row labelled 1.
                    int shiftValue = calendarDayLongUC.StartHourShift;
                    DateTime dayDateTimeShift = item.From.AddHours(-shiftValue);
                    int minutes = dayDateTimeShift.Hour > 0 ? dayDateTimeShift.Hour * 60 + dayDateTimeShift.Minute : dayDateTimeShift.Minute;
                    value = (int)((minutes) * 0.4) - 1;
                    if (prevValueMarginTop < 0)
                        prevValueMarginTop = 0;
                    item.PositionMeetingBlockMarginShift = (int)(value - prevValueMarginTop - backwardsMarginControl);
                    item.MarginBlockMeetingValue = new Thickness(0, item.PositionMeetingBlockMarginShift, 0, 0);
                    valueTotal += value;
                    prevValueMarginTop = value;

                    TimeSpan duration = item.To - item.From;
                    double totalMinutes = duration.TotalMinutes;
                    if (totalMinutes > 0)
                    {
                        blockHeight = (totalMinutes * 0.4);
                        backwardsMarginControl = blockHeight;
                        valueTotalHeight += blockHeight;
                        item.MeetingBlockHeight = blockHeight;
                    }
                }
            }

            // A new collection is bound rather than filling the old one, so the list box rebuilds
            // its items from the updated models.
            prepareObservableCollection = new ObservableCollection<MeetingModel>(itemList);
            calendarDayLongUC.MeetingsListBoxName.ItemsSource = prepareObservableCollection;


            // Meetings that ended by the window start, or that cross it; the crossing ones are
            // also drawn as blocks.
            List<MeetingModel> upOverItem = items.Where(x => x.To <= startDate || (x.To > startDate && x.From < startDate)).ToList();

            if (upOverItem != null && upOverItem.Count > 0)
            {
                string toolTipText = "";

                // One line per meeting; Organizer must be non-null for every meeting listed.
                upOverItem.ForEach(x => { toolTipText += x.FromShortText + "-" + x.ToShortTimeText + " " + x.DurationText + " " + x.Subject + " " + x.Organizer.LastName + " " + x.Organizer.FirstName + " " + x.BccListString + System.Environment.NewLine; });

                calendarDayLongUC.UpOverMeeingsAreaRectangle.ToolTip = "Ealier termins" + System.Environment.NewLine + toolTipText;
                // Yellow marks hidden earlier meetings; orange with an empty tooltip means there
                // are none.
                calendarDayLongUC.UpOverMeeingsAreaRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFEC2E");
            }
            else
            {
                calendarDayLongUC.UpOverMeeingsAreaRectangle.ToolTip = "";
                calendarDayLongUC.UpOverMeeingsAreaRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Orange.ToString());
            }


            // The counterpart at the bottom: meetings starting at or after the window end, or
            // running across it.
            List<MeetingModel> downOverItem = items.Where(x => x.From >= endDate || (x.From < endDate && x.To > endDate)).ToList();

            if (downOverItem != null && downOverItem.Count > 0)
            {
                string toolTipText = "";
                downOverItem.ForEach(x => { toolTipText += x.FromShortText + "-" + x.ToShortTimeText + " " + x.DurationText + " " + x.Subject + " " + x.Organizer.LastName + " " + x.Organizer.FirstName + " " + x.BccListString + System.Environment.NewLine; });
                calendarDayLongUC.DownOverMeeingsAreaRectangle.ToolTip = "Later termins" + System.Environment.NewLine + toolTipText;
                calendarDayLongUC.DownOverMeeingsAreaRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFEC2E");
            }
            else
            {
                calendarDayLongUC.DownOverMeeingsAreaRectangle.ToolTip = "";
                calendarDayLongUC.DownOverMeeingsAreaRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom(Colors.Orange.ToString());
            }
        }
        /// <summary>
        /// Returns a new AliceBlue brush for White or GhostWhite and the given brush otherwise; the
        /// argument must not be null.
        /// </summary>
        private static SolidColorBrush GetBackgroundEmailBrushInView(SolidColorBrush backgroundEmailBrush)
        {
            if ((backgroundEmailBrush.Color == Colors.White || backgroundEmailBrush.Color == Colors.GhostWhite))
            {
                return new SolidColorBrush(Colors.AliceBlue);
            }
            return backgroundEmailBrush;
        }

        /// <summary>
        /// Places and sizes the range border at 2 pixels per 5 minutes, the same 0.4 per minute the
        /// meetings use, plus 10 pixels on the margin. With shift 8 and a range from 9:30 to 10:15,
        /// 1:30 is 90 minutes: the margin is 90 / 5 × 2 + 10 = 46 and the height is 45 / 5 × 2 =
        /// 18.
        /// </summary>
        private static void CalculateBetweenTimeAndAdjustGraphic(CalendarDayLongUC calendarDayLongUC)
        {
            int helpValue = 10;
            DateTime timeStart = calendarDayLongUC.StartDateTime;
            DateTime timeEnd = calendarDayLongUC.EndDateTime;
            if (calendarDayLongUC.IsRangeActive == true)
            {
                calendarDayLongUC.CurrentTimeAreaBorder.Visibility = Visibility.Visible;
                DateTime dayDateTimeShift = calendarDayLongUC.StartDateTime.AddHours(-calendarDayLongUC.StartHourShift);
                int minutes = dayDateTimeShift.Hour > 0 ? dayDateTimeShift.Hour * 60 + dayDateTimeShift.Minute : dayDateTimeShift.Minute;
                // Integer division drops partial 5-minute steps, so 9:32 lands like 9:30; the
                // height below is computed as a double and is not stepped.
                int minutesMarginTop = (minutes) / 5 * 2 + helpValue; //.2 mrgin for each 5 Minutes
                calendarDayLongUC.CurrentTimeAreaBorder.Margin = new Thickness(0, minutesMarginTop, 0, 0);

                TimeSpan duration = calendarDayLongUC.EndDateTime - calendarDayLongUC.StartDateTime;
                double totalMinutes = duration.TotalMinutes;
                // A zero or negative range keeps the previous heights.
                if (totalMinutes > 0)
                {
                    double currentTimeHeight = ((totalMinutes) / 5 * 2);//.2 mrgin for each 5 Minutes
                    calendarDayLongUC.CurrentTimeAreaBorder.Height = currentTimeHeight;
                    // The inner rectangle is 2 pixels shorter than the border and is not resized
                    // for heights under 2.
                    if (currentTimeHeight >= 2)
                        calendarDayLongUC.CurrentTimeAreaRectangle.Height = currentTimeHeight - 2;
                }
            }
            else
            {
                calendarDayLongUC.CurrentTimeAreaBorder.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Only the range border uses EndDateTime.
        /// </summary>
        private static void OnSomeEndDateTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (target is CalendarDayLongUC calendarDayLongUC)
            {
                _calendarDayLongUC = calendarDayLongUC;
                CalculateBetweenTimeAndAdjustGraphic(calendarDayLongUC);

            }
        }
        /// <summary>
        /// Rebuilds the header: presence icon and colours, day number, day name, day and month, and
        /// year. It runs for both date and presence changes.
        /// </summary>
        private static void OnSomeWorktimeIsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {

            int valueMonths = 0;
            int valueDays = 0;

            if (target is CalendarDayLongUC calendarDayLongUC)
            {
                _calendarDayLongUC = calendarDayLongUC;
                SolidColorBrush highSolidColorBrush = new SolidColorBrush(Colors.Black);
                calendarDayLongUC.PresenceTypeButton.Tag = null;
                // Clearing Tag first makes the next assignment count as a change even when
                // GetPresenceTypeIcon returns the same geometry object. That call also switches
                // the icon panels and the tooltip.
                calendarDayLongUC.PresenceTypeButton.Tag = GetPresenceTypeIcon(calendarDayLongUC.PresenceType, calendarDayLongUC);
                // The first switch sets text colours: white for the Holiday group and for the
                // SteelBlue absence group, black (the initial brush) for the presence group. Other
                // values, null included, change nothing, so text and fill keep what the previous
                // presence type set.
                switch (calendarDayLongUC.PresenceType)
                {
                    case PresenceTypes.Holiday:
                    case PresenceTypes.NationalHoliday:
                        highSolidColorBrush = new SolidColorBrush(Colors.White);
                        calendarDayLongUC.PresenceTypeButton.Foreground = highSolidColorBrush;
                        calendarDayLongUC.ColorCurrentWorkBookTimeLabel2.Foreground = highSolidColorBrush;
                        calendarDayLongUC.CurrentDayWorkBookTimeLabel.Foreground = highSolidColorBrush;
                        break;
                    case PresenceTypes.Vacation:
                    case PresenceTypes.Meeting:
                    case PresenceTypes.BabyCare:
                    case PresenceTypes.VacationNotConfirmed:
                    case PresenceTypes.Sick:
                    case PresenceTypes.SickNotConfirmed:
                    case PresenceTypes.OverTime:
                    case PresenceTypes.AbsenceDay:
                        calendarDayLongUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                        highSolidColorBrush = new SolidColorBrush(Colors.White);
                        calendarDayLongUC.PresenceTypeButton.Foreground = highSolidColorBrush;
                        calendarDayLongUC.ColorCurrentWorkBookTimeLabel2.Foreground = highSolidColorBrush;
                        calendarDayLongUC.CurrentDayWorkBookTimeLabel.Foreground = highSolidColorBrush;
                        break;
                    case PresenceTypes.Present:
                    case PresenceTypes.HalfPresentAtHome:
                    case PresenceTypes.PresentAtHome:
                    case PresenceTypes.BusinessTrip:
                    case PresenceTypes.DayHasNotBeenConfirmed:
                        calendarDayLongUC.ColorCurrentWorkBookTimeRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFC7C7C7");
                        calendarDayLongUC.PresenceTypeButton.Foreground = highSolidColorBrush;
                        calendarDayLongUC.ColorCurrentWorkBookTimeLabel2.Foreground = highSolidColorBrush;
                        calendarDayLongUC.CurrentDayWorkBookTimeLabel.Foreground = highSolidColorBrush;
                        break;
                    default:
                        break;
                }
                // The second switch sets the fill for the Holiday group, which the first switch
                // leaves alone, and sets the absence group's SteelBlue once more.
                switch (calendarDayLongUC.PresenceType)
                {
                    case PresenceTypes.Holiday:
                    case PresenceTypes.NationalHoliday:
                        calendarDayLongUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                        break;
                    case PresenceTypes.Vacation:
                    case PresenceTypes.Meeting:
                    case PresenceTypes.BabyCare:
                    case PresenceTypes.VacationNotConfirmed:
                    case PresenceTypes.Sick:
                    case PresenceTypes.SickNotConfirmed:
                    case PresenceTypes.OverTime:
                    case PresenceTypes.AbsenceDay:
                        calendarDayLongUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                        break;
                    default:
                        break;
                }
                calendarDayLongUC.CurrentDayWorkBookTimeLabel.Content = calendarDayLongUC.DateTime.Day;
                string abbreviatedDayNameToUpper = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(calendarDayLongUC.DateTime.DayOfWeek).ToUpper();
                // DayOfWeek.ToString gives the enum name, so this label is in English whatever the
                // current culture.
                string dayNameToUpper = calendarDayLongUC.DateTime.DayOfWeek.ToString().ToUpper() ?? "";
                if (dayNameToUpper.Length > 9)
                {
                    dayNameToUpper = dayNameToUpper.Substring(0, 10);
                }
                calendarDayLongUC.DayNameLabel.Content = dayNameToUpper;
                // Day and abbreviated month use the current culture, so en-US gives 05 MAR.
                calendarDayLongUC.DayMonthLabel.Content = calendarDayLongUC.DateTime.ToString("dd").ToUpper() + " " + calendarDayLongUC.DateTime.ToString("MMM").ToUpper();
                calendarDayLongUC.YearLabel.Content = $"{calendarDayLongUC.DateTime.Year}";
            }
        }

        public static readonly DependencyProperty PresenceTypeProperty =
        DependencyProperty.Register
                (
                    "PresenceType",
                    typeof(PresenceType?),
                    typeof(CalendarDayLongUC),
                    new PropertyMetadata(null, OnSomePresenceTypePropertyChanged)
                );



        public static readonly DependencyProperty StartHourShiftProperty =
        DependencyProperty.Register
                (
                    "StartHourShift",
                    typeof(int),
                    typeof(CalendarDayLongUC),
                    new PropertyMetadata(-6, OnStartHourShiftPropertyChanged)
                );

        /// <summary>
        /// Start and End both default to today at midnight, a zero-length range, so the code sets
        /// no range height until they differ.
        /// </summary>
        public static readonly DependencyProperty StartDateTimeProperty =
        DependencyProperty.Register
                (
                    "StartDateTime",
                    typeof(DateTime),
                    typeof(CalendarDayLongUC),
                    new PropertyMetadata(DateTime.Today, OnSomeStartDateTimePropertyChanged)
                );
        public static readonly DependencyProperty EndDateTimeProperty =
        DependencyProperty.Register
                (
                    "EndDateTime",
                    typeof(DateTime),
                    typeof(CalendarDayLongUC),
                    new PropertyMetadata(DateTime.Today, OnSomeEndDateTimePropertyChanged)
                );


        /// <summary>
        /// The default list is created once in the metadata, so every control that never gets its
        /// own Meetings shares that one empty list.
        /// </summary>
        public static readonly DependencyProperty MeetingsProperty = DependencyProperty.Register(
"Meetings", typeof(List<MeetingModel>), typeof(CalendarDayLongUC),
new FrameworkPropertyMetadata(new List<MeetingModel>(), new PropertyChangedCallback(OnMeetingsPropertyChanged)));



        public static readonly DependencyProperty IsSelectedProperty =
        DependencyProperty.Register
                (
                    "IsSelected",
                    typeof(bool?),
                    typeof(CalendarDayLongUC),
                   new PropertyMetadata(null, OnIsSelectedPropertyChanged)
                );

        public static readonly DependencyProperty IsRangeActiveProperty =
        DependencyProperty.Register
                (
                    "IsRangeActive",
                    typeof(bool?),
                    typeof(CalendarDayLongUC),
                    new PropertyMetadata(null, OnIsRangeActivePropertyChanged)
                );

        public static readonly DependencyProperty RefreshProperty =
        DependencyProperty.Register
                (
                    "Refresh",
                    typeof(bool?),
                    typeof(CalendarDayLongUC),
                    new PropertyMetadata(null, OnRefreshPropertyChanged)
                );

        /// <summary>
        /// Registered without metadata: defaults to null and has no callback.
        /// </summary>
        public static readonly DependencyProperty CommandGoToProperty =
                DependencyProperty.Register("CommandGoTo", typeof(ICommand), typeof(CalendarDayLongUC));
        /// <summary>
        /// Returns the Data of the Path resource matching the presence type, for use as the
        /// button's Tag. Each case casts the resource to Path, so every key must hold a Path in the
        /// control's resources. A match shows SecondStackPanel; no match, null included, shows
        /// FirstStackPanel and returns null.
        /// </summary>
        private static object GetPresenceTypeIcon(PresenceType? presenceType, CalendarDayLongUC calendarDayLongUC)
        {
            calendarDayLongUC.FirstStackPanel.Visibility = Visibility.Collapsed;
            calendarDayLongUC.SecondStackPanel.Visibility = Visibility.Visible;
            if (presenceType.HasValue)
            {
                // The tooltip is the enum's description after a line break; a null presence leaves
                // the previous tooltip.
                calendarDayLongUC.ColorCurrentWorkBookTimeBorder.ToolTip = Environment.NewLine + Helper.GetDescriptionFromEnumValue(presenceType, typeof(PresenceType));
            }
            switch (presenceType)
            {
                case PresenceTypes.Present:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["WorkPresenceIcon"]).Data;
                case PresenceTypes.Holiday:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["FreeDayHollyDayPresenceIcon"]).Data;
                case PresenceTypes.DayHasNotBeenConfirmed:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["HalfVacationPresenceIcon"]).Data;
                case PresenceTypes.NationalHoliday:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["LockIcon"]).Data;
                case PresenceTypes.Vacation:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["VacationIcon"]).Data;
                case PresenceTypes.PresentAtHome:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["HomeOfficeIcon"]).Data;
                case PresenceTypes.BusinessTrip:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["BusinessTripIcon"]).Data;
                case PresenceTypes.AbsenceDay:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["AnotherAbsenceDayIcon"]).Data;
                case PresenceTypes.Sick:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["NotPaidVacationIcon"]).Data;
                case PresenceTypes.BabyCare:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["BabyVacationIcon"]).Data;
                case PresenceTypes.Meeting:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["SickIcon"]).Data;
                case PresenceTypes.VacationNotConfirmed:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["PaidLeaveIcon"]).Data;
                case PresenceTypes.HalfPresentAtHome:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["HalfHomeOfficeIcon"]).Data;
                case PresenceTypes.OverTime:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["OverTimeIcon"]).Data;
                case PresenceTypes.SickNotConfirmed:
                    return ((System.Windows.Shapes.Path)calendarDayLongUC.Resources["SickWithoutAcknowledgedIcon"]).Data;
                default:
                    calendarDayLongUC.FirstStackPanel.Visibility = Visibility.Visible;
                    calendarDayLongUC.SecondStackPanel.Visibility = Visibility.Collapsed;
                    return null;
            }
        }
        /// <summary>
        /// Executes the command with the button's Tag without asking CanExecute; sender must be a
        /// Button.
        /// </summary>
        private void MeetingButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            object tag = button.Tag;
            if (CommandGoTo != null)
            {
                CommandGoTo.Execute(tag);
            }
        }

        /// <summary>
        /// Moves the window one hour earlier, but only while the result stays at 0 or more, so from
        /// a negative shift a click does nothing. The assignment runs
        /// OnStartHourShiftPropertyChanged, which redraws labels, range and meetings.
        /// </summary>
        private void UpOverMeeingsAreaRectangle_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int value = this.StartHourShift - 1;
            if (!((this.StartHourShift - 1) < 0))
            {
                this.StartHourShift = value;
            }
        }

        /// <summary>
        /// Moves the window one hour later while StartHourShift is at most 12, so clicks stop at
        /// 13. From the default -6, repeated clicks walk through the negative values up to 0.
        /// </summary>
        private void DownOverMeeingsAreaBorder_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int value = this.StartHourShift + 1;
            if (!((this.StartHourShift + 12) > 24))
            {
                this.StartHourShift = value;
            }
        }
    }
}
