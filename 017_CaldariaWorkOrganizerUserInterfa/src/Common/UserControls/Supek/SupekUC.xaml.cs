/*
 * Draws one WPF worktime tile: a bar whose height and colours show how far worked time plus
 * meeting time reaches the required time (WorktimeShouldBe). It also shows a percent text,
 * threshold labels and tooltips built up line by line. The values are treated as minutes by the
 * StringOperationHelper formatters. Every dependency property except IsManual sends its change
 * callback into OnSomeWorktimeIsPropertyChanged, which ignores the event args and rebuilds the
 * whole display from the control's current values, so the final bar does not depend on the order
 * in which properties are set. IsManual and OkresType also swap icon geometries from the control's
 * Resources and localized tooltips on the gear and calendar buttons.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Supek
{
    /// <summary>
    /// Interaction logic for SupekUC.xaml
    /// </summary>
    public partial class SupekUC : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML that generates the named elements every callback
        /// writes to (GearButton, CalendarButton, rectangles, labels, borders and stack panels).
        /// </summary>
        public SupekUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tri-state flag. Null and false both give the automatic icon. It is the only property
        /// whose change does not redraw the bar.
        /// </summary>
        public bool? IsManual
        {
            get { return (bool?)GetValue(IsManualProperty); }
            set { SetValue(IsManualProperty, value); }
        }

        /// <summary>
        /// The target total. When it is positive it is the divisor for the percent and bar height.
        /// Zero takes a separate branch with divisor 1. A negative value runs neither calculation
        /// block.
        /// </summary>
        public int WorktimeShouldBe
        {
            get { return (int)GetValue(WorktimeShouldBeProperty); }
            set { SetValue(WorktimeShouldBeProperty, value); }
        }

        /// <summary>
        /// Default 0. WPF runs the callback only when the value actually changes, and the callback
        /// leads straight into the full redraw.
        /// </summary>
        public static readonly DependencyProperty WorktimeShouldBeProperty =
        DependencyProperty.Register("WorktimeShouldBe", typeof(int), typeof(SupekUC),
                new PropertyMetadata(0, new PropertyChangedCallback(OnSomeWorktimeShouldBePropertyChanged)));

        /// <summary>
        /// Added to WorktimeIs to form the total that is compared with the target. It also sizes
        /// the meeting segment of the bar.
        /// </summary>
        public int MeetingTime
        {
            get { return (int)GetValue(MeetingTimeProperty); }
            set { SetValue(MeetingTimeProperty, value); }
        }

        public static readonly DependencyProperty MeetingTimeProperty =
        DependencyProperty.Register("MeetingTime", typeof(int), typeof(SupekUC),
                new PropertyMetadata(0, new PropertyChangedCallback(OnSomeMeetingTimePropertyChanged)));


        /// <summary>
        /// Worked time without meetings. The redraw always uses WorktimeIs + MeetingTime, never
        /// this value alone.
        /// </summary>
        public int WorktimeIs
        {
            get { return (int)GetValue(WorktimeIsProperty); }
            set { SetValue(WorktimeIsProperty, value); }
        }

        /// <summary>
        /// Its callback is the shared redraw that every other value-changing callback forwards to.
        /// </summary>
        public static readonly DependencyProperty WorktimeIsProperty =
        DependencyProperty.Register("WorktimeIs", typeof(int), typeof(SupekUC),
                new PropertyMetadata(0, new PropertyChangedCallback(OnSomeWorktimeIsPropertyChanged)));

        /// <summary>
        /// The default null never raises the callback, so GearButton.Tag keeps its XAML value until
        /// IsManual is first set. Setting it to false then switches the button to the automatic
        /// icon.
        /// </summary>
        public static readonly DependencyProperty IsManualProperty =
        DependencyProperty.Register("IsManual", typeof(bool?), typeof(SupekUC),
                new PropertyMetadata(null, new PropertyChangedCallback(OnSomeIsManualPropertyChanged)));

        /// <summary>
        /// Picks the gear button icon and tooltip. Example: true gives "ManualIcon", while false or
        /// null gives "AutomaticIcon". Nothing else on the tile is touched.
        /// </summary>
        private static void OnSomeIsManualPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var supekUC = target as SupekUC;
            // Comparing the nullable value with true yields false for null, so null is handled as
            // automatic.
            bool isManual = (bool?)e.NewValue == true;
            if (isManual)
            {
                // The Resources entry must exist and be a Path, otherwise the cast or the .Data
                // access throws. Only its geometry is stored in Tag.
                supekUC.GearButton.Tag = ((System.Windows.Shapes.Path)supekUC.Resources["ManualIcon"]).Data;
                supekUC.GearButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.WorktimeDataWasSetManualByUser"];
            }
            else
            {
                supekUC.GearButton.Tag = ((System.Windows.Shapes.Path)supekUC.Resources["AutomaticIcon"]).Data;
                supekUC.GearButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.WorktimeDataWasCollectedAutomatic"];
            }
        }

        /// <summary>
        /// The day the tile stands for. Its Day is shown in CurrentDayWorkBookTimeLabel, and its
        /// month and year feed the period texts.
        /// </summary>
        public DateTime DateTime
        {
            get { return (DateTime)GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }

        /// <summary>
        /// Optional start time. When it is non-null, the redraw appends it to both tooltips.
        /// </summary>
        public DateTime? StartDateTime
        {
            get { return (DateTime?)GetValue(StartDateTimeProperty); }
            set { SetValue(StartDateTimeProperty, value); }
        }

        public DateTime? FinishDateTime
        {
            get { return (DateTime?)GetValue(FinishDateTimeProperty); }
            set { SetValue(FinishDateTimeProperty, value); }
        }

        /// <summary>
        /// DateTime.Today is read once, when the static field is initialized. Every instance
        /// created later gets that same date as its default, and the default does not run the
        /// callback.
        /// </summary>
        public static readonly DependencyProperty DateTimeProperty =
        DependencyProperty.Register("DateTime", typeof(DateTime), typeof(SupekUC),
                new PropertyMetadata(DateTime.Today, new PropertyChangedCallback(OnSomeDateTimePropertyChanged)));
        /// <summary>
        /// Start and finish share OnSomeDateTimePropertyChanged with DateTime, so changing any of
        /// the three rebuilds the tooltips.
        /// </summary>
        public static readonly DependencyProperty StartDateTimeProperty =
        DependencyProperty.Register("StartDateTime", typeof(DateTime?), typeof(SupekUC),
                new PropertyMetadata(null, new PropertyChangedCallback(OnSomeDateTimePropertyChanged)));
        public static readonly DependencyProperty FinishDateTimeProperty =
        DependencyProperty.Register("FinishDateTime", typeof(DateTime?), typeof(SupekUC),
                new PropertyMetadata(null, new PropertyChangedCallback(OnSomeDateTimePropertyChanged)));

        /// <summary>
        /// Selects the colour scheme and the presence icon. Null means no icon, and the first stack
        /// panel is shown instead of the second.
        /// </summary>
        public PresenceType? PresenceType
        {
            get { return (PresenceType?)GetValue(PresenceTypeProperty); }
            set { SetValue(PresenceTypeProperty, value); }
        }

        public static readonly DependencyProperty PresenceTypeProperty =
        DependencyProperty.Register("PresenceType", typeof(PresenceType?), typeof(SupekUC),
                new PropertyMetadata(null, new PropertyChangedCallback(OnSomePresenceTypePropertyChanged)));

        /// <summary>
        /// Period that the numbers cover. It drives the calendar button icon and tooltip and the
        /// suffix appended to ColorCurrentWorkBookTimeLabel2.
        /// </summary>
        public OkresType? OkresType
        {
            get { return (OkresType?)GetValue(OkresTypeProperty); }
            set { SetValue(OkresTypeProperty, value); }
        }

        public static readonly DependencyProperty OkresTypeProperty =
        DependencyProperty.Register("OkresType", typeof(OkresType?), typeof(SupekUC),
                new PropertyMetadata(null, new PropertyChangedCallback(OnSomeOkresTypePropertyChanged)));


        /// <summary>
        /// Sets the calendar icon and tooltip using the control's DateTime at this moment, then
        /// redraws. A later DateTime change does not come back here, so DateTime must be set before
        /// OkresType for the tooltip to show the right date. Null or any other value leaves the
        /// button as it was.
        /// </summary>
        private static void OnSomeOkresTypePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var supekUC = target as SupekUC;
            var okresType = (OkresType?)e.NewValue;

            if (okresType == Enums.OkresType.Day)
            {
                supekUC.CalendarButton.Tag = ((System.Windows.Shapes.Path)supekUC.Resources["DayIcon"]).Data;
                supekUC.CalendarButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.DataFromOneDay"];
                // ToolTip was just set to a string, so += concatenates it with a new line and the
                // culture's long date.
                supekUC.CalendarButton.ToolTip += Environment.NewLine + supekUC.DateTime.ToLongDateString();
            }

            if (okresType == Enums.OkresType.Month)
            {
                supekUC.CalendarButton.Tag = ((System.Windows.Shapes.Path)supekUC.Resources["MonthIcon"]).Data;
                supekUC.CalendarButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.DataFromWholeMonth"];
                // The month name comes from the current culture's DateTimeFormat, followed by a
                // space and the year.
                supekUC.CalendarButton.ToolTip += Environment.NewLine + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(supekUC.DateTime.Month) + string.Format(" {0}", supekUC.DateTime.Year);
            }

            if (okresType == Enums.OkresType.Year)
            {
                supekUC.CalendarButton.Tag = ((System.Windows.Shapes.Path)supekUC.Resources["YearIcon"]).Data;
                supekUC.CalendarButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.DataFromWholeYear"];
                // The format string puts a space before the year, so the second tooltip line
                // starts with a space.
                supekUC.CalendarButton.ToolTip += Environment.NewLine + string.Format(" {0}", supekUC.DateTime.Year);
            }

            // Forwarding to the redraw also refreshes the period suffix from GetContentOfLabel2
            // for the new OkresType.
            OnSomeWorktimeIsPropertyChanged(target, e);
        }
        /// <summary>
        /// Only forwards to the redraw. The event args passed along are never read there.
        /// </summary>
        private static void OnSomePresenceTypePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }

        /// <summary>
        /// Shared by DateTime, StartDateTime and FinishDateTime. All three change tooltip or label
        /// text produced by the redraw.
        /// </summary>
        private static void OnSomeDateTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }

        /// <summary>
        /// Meeting time changes the total, percent and meeting segment, so the whole tile is
        /// recomputed.
        /// </summary>
        private static void OnSomeMeetingTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }

        /// <summary>
        /// Full rebuild, in this order: base fills by presence type, totals and heights, threshold
        /// colours and labels, tooltips assigned fresh and then appended to, presence icon, absence
        /// fills restored, start and finish lines, then day number and period suffix. Each step
        /// relies on the previous ones having run.
        /// </summary>
        private static void OnSomeWorktimeIsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Both stay 0 when WorktimeShouldBe is negative, because neither calculation block
            // runs. The tooltips then report 0%.
            int procenti = 0;
            int procenti_velicinaSastanka = 0;

            var supekUC = target as SupekUC;
            var colorOfLabel = new SolidColorBrush(Colors.Black);
            // Base fills per presence type. Null, or a value with no case here, leaves the fills
            // from the previous redraw in place.
            switch (supekUC.PresenceType)
            {
                case CommonLayout.Database.Enums.PresenceType.WeekendDayPresence:
                case CommonLayout.Database.Enums.PresenceType.HolidayOrDayOff:
                    supekUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    supekUC.HeightOfMeetingTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    supekUC.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    // Sets the absence height. The height calculation below replaces it whenever
                    // WorktimeShouldBe is zero or more.
                    supekUC.HeightOfWorktimeIsRectangle.Height = 111;
                    // White labels on gray. The threshold block below assigns the foregrounds
                    // again when one of its branches matches.
                    colorOfLabel = new SolidColorBrush(Colors.White);
                    supekUC.ColorCurrentWorkBookTimeLabel.Foreground = colorOfLabel;
                    supekUC.PresenceTypeButton.Foreground = colorOfLabel;
                    supekUC.ColorCurrentWorkBookTimeLabel2.Foreground = colorOfLabel;
                    supekUC.CurrentDayWorkBookTimeLabel.Foreground = colorOfLabel;
                    break;
                case CommonLayout.Database.Enums.PresenceType.SickAbsenceAcknowledge:
                case CommonLayout.Database.Enums.PresenceType.SickAbsenceNotAcknowledge:
                case CommonLayout.Database.Enums.PresenceType.Vacation:
                case CommonLayout.Database.Enums.PresenceType.AnotherAbsenceDay:
                case CommonLayout.Database.Enums.PresenceType.CommuneAbsence:
                case CommonLayout.Database.Enums.PresenceType.MissingDay:
                case CommonLayout.Database.Enums.PresenceType.OvertimeVacation:
                case CommonLayout.Database.Enums.PresenceType.OtherAbsence:
                    // Absence days keep the black colorOfLabel on the steel blue fills.
                    supekUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    supekUC.HeightOfMeetingTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    supekUC.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    supekUC.HeightOfWorktimeIsRectangle.Height = 111;
                    supekUC.ColorCurrentWorkBookTimeLabel.Foreground = colorOfLabel;
                    supekUC.PresenceTypeButton.Foreground = colorOfLabel;
                    supekUC.ColorCurrentWorkBookTimeLabel2.Foreground = colorOfLabel;
                    supekUC.CurrentDayWorkBookTimeLabel.Foreground = colorOfLabel;
                    break;
                case CommonLayout.Database.Enums.PresenceType.Work:
                case CommonLayout.Database.Enums.PresenceType.HalfVacationHalfWork:
                case CommonLayout.Database.Enums.PresenceType.HalfHomeOfficePresence:
                case CommonLayout.Database.Enums.PresenceType.HomeOfficePresence:
                case CommonLayout.Database.Enums.PresenceType.BusinessTripPresence:
                    // BrushConverter parses ARGB hex strings into brushes. The fill of
                    // ColorCurrentWorkBookTimeRectangle set here is replaced by the threshold
                    // colour below.
                    supekUC.ColorCurrentWorkBookTimeRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFF000");
                    supekUC.HeightOfMeetingTimeRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF319E31");
                    supekUC.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.Green);
                    break;
            }

            // suma is the meeting time. worktimeIs_Realno is the real total used for percent,
            // tooltips and thresholds. worktimeIs_sarvaInt is the same sum capped at the target,
            // and only it sizes the bar.
            var suma = supekUC.MeetingTime;
            var worktimeIs = supekUC.WorktimeIs;
            var worktimeIs_Realno = supekUC.WorktimeIs + suma;

            var worktimeIs_sarvaInt = worktimeIs + suma;

            // Capping example: target 480, worked 500, meeting 40 gives a sum of 540, capped to
            // 480. The bar stays at the full 111, while the percent still uses 540.
            if (worktimeIs_sarvaInt > supekUC.WorktimeShouldBe)
            {
                worktimeIs_sarvaInt = supekUC.WorktimeShouldBe;
            }


            // Integer division truncates. Example: target 480, worked 300, meeting 60 gives total
            // 360, percent 100*360/480 = 75, bar 111*360/480 = 83, meeting share 6000/360 = 16,
            // meeting height 6660/360 = 18.
            if (supekUC.WorktimeShouldBe > 0)
            {
                procenti = 100 * worktimeIs_Realno / supekUC.WorktimeShouldBe;

                supekUC.HeightOfWorktimeIsRectangle.Height = 111 * worktimeIs_sarvaInt / supekUC.WorktimeShouldBe;
                supekUC.PercentLabel.Content = string.Format("{0}%", procenti) + Environment.NewLine + StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(worktimeIs_Realno);

                // The meeting share is measured against the total, not the target. The divisor
                // becomes 1 when the total is zero, so nothing is divided by zero.
                procenti_velicinaSastanka = 100 * suma / (worktimeIs_Realno == 0 ? 1 : worktimeIs_Realno);

                // The meeting segment is scaled to 111 times its share of the total, independent
                // of how tall the worked bar is.
                supekUC.HeightOfMeetingTimeRectangle.Height = 111 * (suma) / (worktimeIs_Realno == 0 ? 1 : worktimeIs_Realno);
            }

            // A zero target divides by 1. Trace: worked 90, meeting 0 gives total 90; the capped
            // value becomes 0 and is mapped to 1, so the bar is 111 and the percent text reads
            // 9000%.
            if (supekUC.WorktimeShouldBe == 0)
            {
                // Maps a capped value of 0 or -1 to 1. Any other value, including other negatives,
                // passes through unchanged.
                var worktimeIs_sarvaIntDelinac = worktimeIs_sarvaInt == -1? 1 : worktimeIs_sarvaInt == 0 ? 1: worktimeIs_sarvaInt;

                procenti = 100 * worktimeIs_Realno / 1;

                supekUC.HeightOfWorktimeIsRectangle.Height = 111 * worktimeIs_sarvaIntDelinac / 1;
                supekUC.PercentLabel.Content = string.Format("{0}%", procenti) + Environment.NewLine + StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(worktimeIs_Realno);

                procenti_velicinaSastanka = 100 * suma / 1;

                supekUC.HeightOfMeetingTimeRectangle.Height = 111 * (suma) / 1;
            }

            // Reset to the defaults before choosing a threshold colour.
            var colorOfRectangle = new SolidColorBrush(Colors.Yellow);
            colorOfLabel = new SolidColorBrush(Colors.Black);

            // Threshold branches. Each one sets the rectangle fill, the label foregrounds and both
            // label contents. A zero total gives red with "= 0".
            if (worktimeIs_Realno == 0)
            {
                colorOfRectangle = new SolidColorBrush(Colors.Red);
                colorOfLabel = new SolidColorBrush(Colors.White);
                supekUC.ColorCurrentWorkBookTimeRectangle.Fill = colorOfRectangle;
                supekUC.ColorCurrentWorkBookTimeLabel.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel.Content = "= 0";
                supekUC.ColorCurrentWorkBookTimeLabel2.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel2.Content = "= 0";
                supekUC.PresenceTypeButton.Foreground = colorOfLabel;
                supekUC.CurrentDayWorkBookTimeLabel.Foreground = colorOfLabel;
            }
            else if (worktimeIs_Realno > 0 && worktimeIs_Realno < supekUC.WorktimeShouldBe)
            {
                // Reached only for a positive total below a positive target, for example 360 of
                // 480. The labels read "< " plus the target in hours-only format.
                colorOfRectangle = new SolidColorBrush(Colors.Yellow);
                colorOfLabel = new SolidColorBrush(Colors.Black);
                supekUC.ColorCurrentWorkBookTimeRectangle.Fill = colorOfRectangle;
                supekUC.ColorCurrentWorkBookTimeLabel.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel.Content = string.Format("< {0}", StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe));
                supekUC.PresenceTypeButton.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel2.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel2.Content = string.Format("< {0}", StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe));
                supekUC.CurrentDayWorkBookTimeLabel.Foreground = colorOfLabel;
            }
            else if (worktimeIs_Realno == supekUC.WorktimeShouldBe && worktimeIs_Realno != 0)
            {
                // The total equals a non-zero target, so green is shown with "= " plus the target.
                colorOfRectangle = new SolidColorBrush(Colors.Green);
                colorOfLabel = new SolidColorBrush(Colors.White);
                supekUC.ColorCurrentWorkBookTimeRectangle.Fill = colorOfRectangle;
                supekUC.ColorCurrentWorkBookTimeLabel.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel.Content = string.Format("= {0}", StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe));
                supekUC.PresenceTypeButton.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel2.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel2.Content = string.Format("= {0}", StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe));
                supekUC.CurrentDayWorkBookTimeLabel.Foreground = colorOfLabel;
            }
            else if (worktimeIs_Realno > supekUC.WorktimeShouldBe)
            {
                // The total is above the target; with a zero target, any positive total lands
                // here. A negative total with a non-negative target matches no branch, so the
                // labels keep their previous colours and content.
                colorOfRectangle = new SolidColorBrush(Colors.SteelBlue);
                colorOfLabel = new SolidColorBrush(Colors.White);
                supekUC.ColorCurrentWorkBookTimeRectangle.Fill = colorOfRectangle;
                supekUC.ColorCurrentWorkBookTimeLabel.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel.Content = string.Format("> {0}", StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe));
                supekUC.PresenceTypeButton.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel2.Foreground = colorOfLabel;
                supekUC.ColorCurrentWorkBookTimeLabel2.Content = string.Format("> {0}", StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe));
                supekUC.CurrentDayWorkBookTimeLabel.Foreground = colorOfLabel;
            }


            // Both tooltips are assigned here rather than appended to, which discards the text
            // from the previous redraw. Each gets two lines: full time format, then hours-only
            // format.
            if (worktimeIs_Realno <= supekUC.WorktimeShouldBe)
            {
                supekUC.ColorCurrentWorkBookTimeBorder.ToolTip =
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork"],
                    StringOperationHelper.GetTimeFormatFromMinutes(supekUC.WorktimeShouldBe),
                    StringOperationHelper.GetTimeFormatFromMinutes(worktimeIs_Realno),
                    procenti) + Environment.NewLine + string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork"],
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe),
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(worktimeIs_Realno),
                    procenti);

                supekUC.HeightOfWorktimeIsBorder.ToolTip =
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork"],
                    StringOperationHelper.GetTimeFormatFromMinutes(supekUC.WorktimeShouldBe),
                    StringOperationHelper.GetTimeFormatFromMinutes(worktimeIs_Realno),
                    procenti) + Environment.NewLine + string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork"],
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe),
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(worktimeIs_Realno),
                    procenti);
            }
            else
            {
                // Overtime is total minus target. In the capping example, 540 - 480 = 60.
                var overTime = worktimeIs_Realno - supekUC.WorktimeShouldBe;
                supekUC.ColorCurrentWorkBookTimeBorder.ToolTip =
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork. Overtime is:{3}"],
                    StringOperationHelper.GetTimeFormatFromMinutes(supekUC.WorktimeShouldBe),
                    StringOperationHelper.GetTimeFormatFromMinutes(worktimeIs_Realno),
                    procenti,
                     StringOperationHelper.GetTimeFormatFromMinutes(overTime)) + Environment.NewLine + string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork. Overtime is:{3}"],
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe),
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(worktimeIs_Realno),
                    procenti,
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(overTime));

                supekUC.HeightOfWorktimeIsBorder.ToolTip =
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork. Overtime is:{3}"],
                    StringOperationHelper.GetTimeFormatFromMinutes(supekUC.WorktimeShouldBe),
                    StringOperationHelper.GetTimeFormatFromMinutes(worktimeIs_Realno),
                    procenti,
                     StringOperationHelper.GetTimeFormatFromMinutes(overTime)) + Environment.NewLine + string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork. Overtime is:{3}"],
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(supekUC.WorktimeShouldBe),
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(worktimeIs_Realno),
                    procenti,
                    StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(overTime));
            }

            // Meeting lines are appended only when meeting time is positive.
            if (suma > 0)
            {
                supekUC.ColorCurrentWorkBookTimeBorder.ToolTip += Environment.NewLine +
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.MeetingTime:{0}is{1}%OfAllWorktime"], StringOperationHelper.GetTimeFormatFromMinutes(suma), procenti_velicinaSastanka) +
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.MeetingTime:{0}is{1}%OfAllWorktime"], StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(suma), procenti_velicinaSastanka);

                supekUC.HeightOfWorktimeIsBorder.ToolTip += Environment.NewLine +
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.MeetingTime:{0}is{1}%OfAllWorktime"], StringOperationHelper.GetTimeFormatFromMinutes(suma), procenti_velicinaSastanka) + Environment.NewLine +
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.MeetingTime:{0}is{1}%OfAllWorktime"], StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(suma), procenti_velicinaSastanka);

                // The meeting label is shown only when the meeting share exceeds 17 percent.
                // Example: 60 of a 300 total is 20, so it is shown; 60 of 360 is 16, so it is
                // hidden.
                if (procenti_velicinaSastanka > 17)
                {
                    supekUC.PercentMeetinLabel.Visibility = Visibility.Visible;
                    supekUC.PercentMeetinLabel.Content = StringOperationHelper.GetTimeFormatFromMinutesOnlyHours(suma);
                }
                else
                {
                    supekUC.PercentMeetinLabel.Visibility = Visibility.Collapsed;
                    supekUC.PercentMeetinLabel.Content = string.Empty;
                }
            }
            else
            {
                // Only collapsed. The Content from an earlier redraw stays in place.
                supekUC.PercentMeetinLabel.Visibility = Visibility.Collapsed;
            }

            // Must run after the tooltip assignments above, because GetPresenceTypeIcon appends
            // the presence description to both tooltips. It also sets the stack panel visibility.
            supekUC.PresenceTypeButton.Tag = GetPresenceTypeIcon(supekUC.PresenceType, supekUC);

            // Restores the gray or steel blue fills for non-working types, because the threshold
            // block replaced ColorCurrentWorkBookTimeRectangle.Fill. Working types keep their
            // threshold colour.
            switch (supekUC.PresenceType)
            {
                case CommonLayout.Database.Enums.PresenceType.WeekendDayPresence:
                case CommonLayout.Database.Enums.PresenceType.HolidayOrDayOff:
                    supekUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    supekUC.HeightOfMeetingTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    supekUC.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    break;
                case CommonLayout.Database.Enums.PresenceType.SickAbsenceAcknowledge:
                case CommonLayout.Database.Enums.PresenceType.SickAbsenceNotAcknowledge:
                case CommonLayout.Database.Enums.PresenceType.Vacation:
                case CommonLayout.Database.Enums.PresenceType.AnotherAbsenceDay:
                case CommonLayout.Database.Enums.PresenceType.CommuneAbsence:
                case CommonLayout.Database.Enums.PresenceType.MissingDay:
                case CommonLayout.Database.Enums.PresenceType.OvertimeVacation:
                case CommonLayout.Database.Enums.PresenceType.OtherAbsence:
                    supekUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    supekUC.HeightOfMeetingTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    supekUC.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    break;
                default:
                    break;
            }

            // StartDateTime and FinishDateTime default to null, so these lines appear only for
            // times that were set.
            if (supekUC.StartDateTime != null)
            {
                // Only the time of day is shown, in the current culture's short time format.
                supekUC.ColorCurrentWorkBookTimeBorder.ToolTip += Environment.NewLine + LanguageTranslator.Instance["UserControls.SupekUC.StartWork:"] + supekUC.StartDateTime?.ToShortTimeString();
                supekUC.HeightOfWorktimeIsBorder.ToolTip += Environment.NewLine + LanguageTranslator.Instance["UserControls.SupekUC.StartWork:"] + supekUC.StartDateTime?.ToShortTimeString();
            }

            if (supekUC.FinishDateTime != null)
            {
                supekUC.ColorCurrentWorkBookTimeBorder.ToolTip += Environment.NewLine + LanguageTranslator.Instance["UserControls.SupekUC.FinishWork:"] + supekUC.FinishDateTime?.ToShortTimeString();
                supekUC.HeightOfWorktimeIsBorder.ToolTip += Environment.NewLine + LanguageTranslator.Instance["UserControls.SupekUC.FinishWork:"] + supekUC.FinishDateTime?.ToShortTimeString();
            }
            // The day of the month is stored as an int, not as text.
            supekUC.CurrentDayWorkBookTimeLabel.Content = supekUC.DateTime.Day;
            // Appends the period suffix to the content the threshold branch just set. Example:
            // OkresType Month gives "< " plus the target, then the month name and year on new
            // lines.
            supekUC.ColorCurrentWorkBookTimeLabel2.Content += GetContentOfLabel2(supekUC);
        }

        /// <summary>
        /// Builds the label suffix. Month gives a new line, the month name, a new line and the
        /// year. Year gives a new line and the year. Day, null or any other value gives an empty
        /// string.
        /// </summary>
        private static string GetContentOfLabel2(SupekUC supekUC)
        {
            if (supekUC.OkresType == Enums.OkresType.Month)
            {
                // The custom format "MMMM" produces the full month name in the current culture.
                return Environment.NewLine + supekUC.DateTime.ToString("MMMM") + Environment.NewLine + string.Format("{0}", supekUC.DateTime.Year);
            }
            else if (supekUC.OkresType == Enums.OkresType.Year)
            {
                return Environment.NewLine + string.Format("{0}", supekUC.DateTime.Year);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the icon geometry for the presence button and has two side effects: it switches
        /// the stack panels and appends the presence description to both tooltips. Thirteen types
        /// have an icon; every other value gets null.
        /// </summary>
        private static object GetPresenceTypeIcon(PresenceType? presenceType, SupekUC supekUC)
        {
            // Set before the switch so every call starts with the second panel visible. Only the
            // default case flips it back.
            supekUC.FirstStackPanel.Visibility = Visibility.Collapsed;
            supekUC.SecondStackPanel.Visibility = Visibility.Visible;
            if (presenceType != null)
            {
                // Appends the text returned by GetDescriptionFromEnumValue, for non-null presence
                // only.
                supekUC.ColorCurrentWorkBookTimeBorder.ToolTip += Environment.NewLine + presenceType.GetDescriptionFromEnumValue(typeof(PresenceType));
                supekUC.HeightOfWorktimeIsBorder.ToolTip += Environment.NewLine + presenceType.GetDescriptionFromEnumValue(typeof(PresenceType));
            }

            switch (presenceType)
            {
                case CommonLayout.Database.Enums.PresenceType.Work:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["WorkPresenceIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.WeekendDayPresence:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["FreeDayHollyDayPresenceIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.HalfVacationHalfWork:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["HalfVacationPresenceIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.Vacation:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["VacationIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.HomeOfficePresence:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["HomeOfficeIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.BusinessTripPresence:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["BusinessTripIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.OtherAbsence:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["AnotherAbsenceDayIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.CommuneAbsence:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["NotPaidVacationIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.AnotherAbsenceDay:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["BabyVacationIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.MissingDay:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["PaidLeaveIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.HalfHomeOfficePresence:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["HalfHomeOfficeIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.OvertimeVacation:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["OverTimeIcon"]).Data;
                case CommonLayout.Database.Enums.PresenceType.SickAbsenceNotAcknowledge:
                    return ((System.Windows.Shapes.Path)supekUC.Resources["SickWithoutAcknowledgedIcon"]).Data;
                // Covers null and every value without a case here, such as HolidayOrDayOff and
                // SickAbsenceAcknowledge. Returning null clears the button Tag, and the first
                // panel is shown.
                default:
                    supekUC.FirstStackPanel.Visibility = Visibility.Visible;
                    supekUC.SecondStackPanel.Visibility = Visibility.Collapsed;
                    return null;
            }
        }

        /// <summary>
        /// A new target changes the percent, heights, thresholds and overtime, so the whole tile is
        /// rebuilt.
        /// </summary>
        private static void OnSomeWorktimeShouldBePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }
    }
}
