/*
 * Draws one colored tile that summarizes a period's work time against a target, from dependency
 * properties that callers bind. Changes to PresenceType, WasPresent, MeetingTime,
 * WorktimeShouldBe, DateTime, StartDateTime or FinishDateTime all go to one refresh method. That
 * method reads every current value, sets bar heights, fills, label texts and tooltips, and then
 * reapplies the presence-specific look. IsManual and OkresType each have their own callback, which
 * only updates the gear or calendar button. Those two callbacks do not rerun the refresh. No state
 * is kept outside the dependency properties and the named XAML elements.
 */
using GalaSoft.MvvmLight.CommandWpf;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Calendar;
using Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Supek
{
    /// <summary>
    /// Interaction logic for SupekColorUC.xaml
    /// </summary>
    public partial class SupekColorUC : UserControl
    {
        /// <summary> 
        // Using a DependencyProperty as the backing store for WorkTimeShould.
        // This enables animation, styling, binding, etc... 
        /// </summary>
        public static readonly DependencyProperty WorktimeShouldBeProperty = DependencyProperty.Register(
            nameof(WorktimeShouldBe),
            typeof(int),
            typeof(SupekColorUC),
            new PropertyMetadata(0, OnSomeWorktimeShouldBePropertyChanged));
        /// <summary>
        /// /// Using a DependencyProperty as the backing store for MeetingTime.
        // This enables animation, styling, binding, etc... 
        /// </summary>
        public static readonly DependencyProperty MeetingTimeProperty = DependencyProperty.Register(
            nameof(MeetingTime),
            typeof(int),
            typeof(SupekColorUC),
            new PropertyMetadata(0, OnSomeMeetingTimePropertyChanged));
        /// <summary>
        /// /// Using a DependencyProperty as the backing store for WorkTimeIs .
        // This enables animation, styling, binding, etc... 
        /// </summary>
        public static readonly DependencyProperty WorktimeIsProperty = DependencyProperty.Register(
            nameof(WorktimeIs),
            typeof(int),
            typeof(SupekColorUC),
            new PropertyMetadata(0, OnSomeWorktimeIsPropertyChanged));
        /// <summary>
        /// / Using a DependencyProperty as the backing store for IsManual.
        // This enables animation, styling, binding, etc... 
        /// </summary>
        public static readonly DependencyProperty IsManualProperty = DependencyProperty.Register(
            nameof(IsManual),
            typeof(bool?),
            typeof(SupekColorUC),
            new PropertyMetadata(null, OnSomeIsManualPropertyChanged));
        /// <summary>
        /// Using a DependencyProperty as the backing store for DateTime.
        /// </summary>
        public static readonly DependencyProperty DateTimeProperty = DependencyProperty.Register(
            nameof(DateTime),
            typeof(DateTime),
            typeof(SupekColorUC),
            new PropertyMetadata(DateTime.Today, OnSomeDateTimePropertyChanged));
        /// <summary>
        /// Using a DependencyProperty as the backing store for StartDateTime.
        /// </summary>
        public static readonly DependencyProperty StartDateTimeProperty = DependencyProperty.Register(
            nameof(StartDateTime),
            typeof(DateTime?),
            typeof(SupekColorUC),
            new PropertyMetadata(null, OnSomeDateTimePropertyChanged));
        /// <summary>
        /// Using a DependencyProperty as the backing store for FinishDateTime.
        /// </summary>
        public static readonly DependencyProperty FinishDateTimeProperty = DependencyProperty.Register(
            nameof(FinishDateTime),
            typeof(DateTime?),
            typeof(SupekColorUC),
            new PropertyMetadata(null, OnSomeDateTimePropertyChanged));
        /// <summary>
        /// Using a DependencyProperty as the backing store for PresenceType.
        /// </summary>
        public static readonly DependencyProperty PresenceTypeProperty = DependencyProperty.Register(
            nameof(PresenceType),
            typeof(PresenceType?),
            typeof(SupekColorUC),
            new PropertyMetadata(null, OnSomePresenceTypePropertyChanged));
        /// <summary>
        /// Using a DependencyProperty as the backing store for OkresType.
        /// </summary>
        public static readonly DependencyProperty OkresTypeProperty = DependencyProperty.Register(
            nameof(OkresType),
            typeof(OkresType?),
            typeof(SupekColorUC),
            new PropertyMetadata(null, OnSomeOkresTypePropertyChanged));
        /// <summary>
        /// Using a DependencyProperty as the backing store for WasPresent.
        /// </summary>
        public static readonly DependencyProperty WasPresentProperty = DependencyProperty.Register(
            nameof(WasPresent),
            typeof(bool?),
            typeof(SupekColorUC),
            new PropertyMetadata(null, OnSomeWasPresencePropertyChanged));
        /// <summary>
        /// InitializeComponent creates the named elements that every callback writes to. WPF does
        /// not call property-changed callbacks for default values. Until a bound value differs from
        /// its default, the tile keeps whatever the XAML sets.
        /// </summary>
        public SupekColorUC()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A change to WasPresent reruns the full refresh. The refresh never reads this value, so
        /// it has no effect on the output.
        /// </summary>
        public bool? WasPresent
        {
            get { return (bool?)GetValue(WasPresentProperty); }
            set { SetValue(WasPresentProperty, value); }
        }
        /// <summary>
        /// Only controls the gear button's icon and tooltip, through its own callback. It does not
        /// affect the bars or colors.
        /// </summary>
        public bool? IsManual
        {
            get { return (bool?)GetValue(IsManualProperty); }
            set { SetValue(IsManualProperty, value); }
        }
        /// <summary>
        /// Added to WorktimeIs to form the total that all percentages, colors and tooltips use. It
        /// also sets the height of the meeting bar as a share of that total.
        /// </summary>
        public int MeetingTime
        {
            get { return (int)GetValue(MeetingTimeProperty); }
            set { SetValue(MeetingTimeProperty, value); }
        }
        /// <summary>
        /// Actual worked time, excluding meetings. The refresh adds MeetingTime to it before
        /// comparing against WorktimeShouldBe.
        /// </summary>
        public int WorktimeIs
        {
            get { return (int)GetValue(WorktimeIsProperty); }
            set { SetValue(WorktimeIsProperty, value); }
        }
        /// <summary>
        /// The target time that totals are measured against. Positive values scale the bar to 111
        /// units. Zero takes a separate unscaled path in the refresh.
        /// </summary>
        public int WorktimeShouldBe
        {
            get { return (int)GetValue(WorktimeShouldBeProperty); }
            set { SetValue(WorktimeShouldBeProperty, value); }
        }
        /// <summary>
        /// The registered default DateTime.Today is evaluated once, when the static field is
        /// initialized. A tile that is never given a date shows the day the type was first used,
        /// not the current day.
        /// </summary>
        public DateTime DateTime
        {
            get { return (DateTime)GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }
        /// <summary>
        /// When non-null, its short time string is appended to both bar tooltips after the
        /// "StartWork:" text.
        /// </summary>
        public DateTime? StartDateTime
        {
            get { return (DateTime?)GetValue(StartDateTimeProperty); }
            set { SetValue(StartDateTimeProperty, value); }
        }
        /// <summary>
        /// When non-null, its short time string is appended to both bar tooltips after the
        /// "FinishWork:" text, following the start line.
        /// </summary>
        public DateTime? FinishDateTime
        {
            get { return (DateTime?)GetValue(FinishDateTimeProperty); }
            set { SetValue(FinishDateTimeProperty, value); }
        }
        /// <summary>
        /// Selects the presence icon and stack panel. For free, locked and absence types it also
        /// overrides the colors and bar height that the work-time comparison would otherwise
        /// produce.
        /// </summary>
        public PresenceType? PresenceType
        {
            get { return (PresenceType?)GetValue(PresenceTypeProperty); }
            set { SetValue(PresenceTypeProperty, value); }
        }
        /// <summary>
        /// Chooses the calendar button's icon and tooltip through its own callback. The refresh
        /// reads it to append a month or year suffix to the second color label.
        /// </summary>
        public OkresType? OkresType
        {
            get { return (OkresType?)GetValue(OkresTypeProperty); }
            set { SetValue(OkresTypeProperty, value); }
        }
        /// <summary>
        /// True shows the manual icon and tooltip. False and null both fall to the automatic icon.
        /// The icon geometry is the Data of a Path taken from the control's resources, and it is
        /// stored in the button's Tag.
        /// </summary>
        private static void OnSomeIsManualPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            SupekColorUC userControl = target as SupekColorUC;
            // The 'as bool?' cast turns a null value into a comparison that is false, so null
            // takes the else branch.
            if ((e.NewValue as bool?) == true)
            {
                userControl.GearButton.Tag = ((Path)(userControl.Resources["ManualIcon"])).Data;
                userControl.GearButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.WorktimeDataWasSetManualByUser"];
            }
            else
            {
                userControl.GearButton.Tag = ((Path)(userControl.Resources["AutomaticIcon"])).Data;
                userControl.GearButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.WorktimeDataWasCollectedAutomatic"];
            }
        }
        /// <summary>
        /// Sets the calendar button for Day, Month or Year. The tooltip holds translated text plus
        /// a date line built from DateTime at the moment OkresType changes. A later change to
        /// DateTime alone runs only the refresh, which does not rebuild this tooltip.
        /// </summary>
        private static void OnSomeOkresTypePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            SupekColorUC userControl = target as SupekColorUC;
            OkresType? okresType = (OkresType?)e.NewValue;
            // A null or unlisted OkresType matches no branch, so the button keeps its previous Tag
            // and tooltip.
            if (okresType == Enums.OkresType.Day)
            {
                userControl.CalendarButton.Tag = ((Path)(userControl.Resources["DayIcon"])).Data;
                userControl.CalendarButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.DataFromOneDay"];
                // ToLongDateString formats with the current culture, so the second tooltip line
                // follows the user's regional settings.
                userControl.CalendarButton.ToolTip += $"{Environment.NewLine}{userControl.DateTime.ToLongDateString()}";
            }
            else if (okresType == Enums.OkresType.Month)
            {
                userControl.CalendarButton.Tag = ((Path)(userControl.Resources["MonthIcon"])).Data;
                userControl.CalendarButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.DataFromWholeMonth"];
                // Month name comes from the current culture's format info and is followed by a
                // space and the four-digit year, both from DateTime.
                userControl.CalendarButton.ToolTip += $"{Environment.NewLine}{CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(userControl.DateTime.Month)}{string.Format(" {0}", userControl.DateTime.Year)}";
            }
            else if (okresType == Enums.OkresType.Year)
            {
                userControl.CalendarButton.Tag = ((Path)(userControl.Resources["YearIcon"])).Data;
                userControl.CalendarButton.ToolTip = LanguageTranslator.Instance["UserControl.SupekUC.ToolTip.DataFromWholeYear"];
                // string.Format puts a leading space before the year, so the second line starts
                // with a space.
                userControl.CalendarButton.ToolTip += $"{Environment.NewLine}{string.Format(" {0}", userControl.DateTime.Year)}";
            }
        }
        /// <summary>
        /// Like the other forwarders in this class, it passes the event on unchanged. The refresh
        /// ignores the event args and rereads all current properties, so which property changed
        /// does not matter.
        /// </summary>
        private static void OnSomeWasPresencePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }
        private static void OnSomePresenceTypePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }
        private static void OnSomeDateTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }
        /// <summary>
        /// MeetingTime feeds the total and the meeting bar, so any change must recompute
        /// everything.
        /// </summary>
        private static void OnSomeMeetingTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }
        /// <summary>
        /// Full redraw. It first applies base fills by presence type, then computes totals and bar
        /// heights. Next it picks the color, label text and tooltip by comparing the total with
        /// WorktimeShouldBe, and appends the meeting, presence, start and finish lines. Last it
        /// reapplies presence-type overrides and sets the day number and period suffix. The order
        /// matters because later steps overwrite or append to values that earlier steps set.
        /// </summary>
        private static void OnSomeWorktimeIsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            int percent = 0;
            int percentMeeting = 0;
            SupekColorUC userControl = target as SupekColorUC;
            SolidColorBrush solidColorBrush;
            // Fresh brushes are created on each call rather than shared, so every element gets its
            // own brush instance.
            SolidColorBrush textBrush = new SolidColorBrush(Colors.Black);
            // For work-like types, this switch's fills for the meeting and worktime bars are the
            // ones that stay on screen. For free, locked and absence types, the same settings are
            // repeated by the switch near the end, after the comparison branches have replaced
            // them.
            switch (userControl.PresenceType)
            {
                // Free and locked days get gray fills, a full 111 bar and white text.
                case CommonLayout.Database.Enums.PresenceType.FreeDay:
                case CommonLayout.Database.Enums.PresenceType.Locked:
                    userControl.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    userControl.HeightOfMeetingTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    userControl.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    userControl.HeightOfWorktimeIsRectangle.Height = 111;
                    textBrush = new SolidColorBrush(Colors.White);
                    userControl.ColorCurrentWorkBookTimeLabel.Foreground = textBrush;
                    userControl.PresenceTypeButton.Foreground = textBrush;
                    userControl.ColorCurrentWorkBookTimeLabel2.Foreground = textBrush;
                    userControl.CurrentDayWorkBookTimeLabel.Foreground = textBrush;
                    break;
                // All absence types share steel blue fills, a full bar and white text.
                case CommonLayout.Database.Enums.PresenceType.Vacation:
                case CommonLayout.Database.Enums.PresenceType.Sick:
                case CommonLayout.Database.Enums.PresenceType.SickWithoutAcknowledged:
                case CommonLayout.Database.Enums.PresenceType.BabyVacation:
                case CommonLayout.Database.Enums.PresenceType.NotPaidVacation:
                case CommonLayout.Database.Enums.PresenceType.PaidLeave:
                case CommonLayout.Database.Enums.PresenceType.OverTimeType:
                case CommonLayout.Database.Enums.PresenceType.AnotherAbsence:
                    userControl.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    userControl.HeightOfMeetingTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    userControl.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    userControl.HeightOfWorktimeIsRectangle.Height = 111;
                    textBrush = new SolidColorBrush(Colors.White);
                    userControl.ColorCurrentWorkBookTimeLabel.Foreground = textBrush;
                    userControl.PresenceTypeButton.Foreground = textBrush;
                    userControl.ColorCurrentWorkBookTimeLabel2.Foreground = textBrush;
                    userControl.CurrentDayWorkBookTimeLabel.Foreground = textBrush;
                    break;
                // Work-like types keep their dark text. They only get a yellow tile, a green
                // meeting shade given as an ARGB hex string, and a green worktime bar.
                case CommonLayout.Database.Enums.PresenceType.Work:
                case CommonLayout.Database.Enums.PresenceType.HalfWork:
                case CommonLayout.Database.Enums.PresenceType.HalfVacation:
                case CommonLayout.Database.Enums.PresenceType.HomeOffice:
                case CommonLayout.Database.Enums.PresenceType.BusinessTrip:
                    userControl.ColorCurrentWorkBookTimeRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFF000");
                    userControl.HeightOfMeetingTimeRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF319E31");
                    userControl.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.Green);
                    break;
            }
            // The total counts meetings as work. The calc copies are capped at the target next, so
            // the bars never grow past full height, while the uncapped totals still drive percent,
            // colors and overtime.
            int totalMeetingTime = userControl.MeetingTime;
            int calcMeetingTime = userControl.MeetingTime;
            int totalWorkingTime = userControl.WorktimeIs + totalMeetingTime;
            int calcWorkingTime = userControl.WorktimeIs + totalMeetingTime;
            // Example: target 480, WorktimeIs 400 and MeetingTime 100 give a total of 500 and a
            // capped calcWorkingTime of 480.
            if (calcWorkingTime > userControl.WorktimeShouldBe)
                calcWorkingTime = userControl.WorktimeShouldBe;
            if (calcMeetingTime > userControl.WorktimeShouldBe)
                calcMeetingTime = userControl.WorktimeShouldBe;
            // Integer arithmetic, evaluated left to right. With the example, percent = 50000 / 480
            // = 104 and bar height = 111 * 480 / 480 = 111, the full height. The percent label
            // shows "104%", a line break, and the formatted total.
            if (userControl.WorktimeShouldBe > 0)
            {
                percent = (100 * totalWorkingTime) / userControl.WorktimeShouldBe;
                userControl.HeightOfWorktimeIsRectangle.Height = 111 * calcWorkingTime / userControl.WorktimeShouldBe;
                userControl.PercentLabel.Content = $"{percent}%" + Environment.NewLine + StringOperationHelper.GetTimeFormatFromMinutes(totalWorkingTime);
                // The meeting share is taken of the total, not the target, and a zero total is
                // divided by 1 instead. Example: 100 * 100 / 500 = 20 percent, and meeting bar
                // height = 11100 / 500 = 22.
                percentMeeting = 100 * totalMeetingTime / ((totalWorkingTime == 0) ? 1 : totalWorkingTime);
                userControl.HeightOfMeetingTimeRectangle.Height = 111 * totalMeetingTime / ((totalWorkingTime == 0) ? 1 : totalWorkingTime);
            }
            // With no target, values are not scaled. A positive total was capped to 0 above, so i
            // becomes 1 and the bar is 111. Percent is simply 100 times the total, so 30 gives
            // "3000%". The meeting bar height is 111 times MeetingTime.
            if (userControl.WorktimeShouldBe == 0)
            {
                int i = calcWorkingTime == -1 || calcWorkingTime == 0 ? 1 : calcWorkingTime;
                percent = (100 * totalWorkingTime) / 1;
                userControl.HeightOfWorktimeIsRectangle.Height = 111 * i / 1;
                userControl.PercentLabel.Content = $"{percent}%" + Environment.NewLine + StringOperationHelper.GetTimeFormatFromMinutes(totalWorkingTime);
                percentMeeting = 100 * totalMeetingTime / 1;
                userControl.HeightOfMeetingTimeRectangle.Height = 111 * totalMeetingTime / 1;
            }
            // These defaults are replaced in every branch below that matches. They only take
            // effect when none of the four conditions holds.
            solidColorBrush = new SolidColorBrush(Colors.Yellow);
            textBrush = new SolidColorBrush(Colors.Black);
            // No time at all: red tile, white text, and "= 0" on both color labels. The branch
            // order makes a zero total win even when the target is also zero.
            if (totalWorkingTime == 0)
            {
                solidColorBrush = new SolidColorBrush(Colors.Red);
                textBrush = new SolidColorBrush(Colors.White);
                userControl.ColorCurrentWorkBookTimeRectangle.Fill = solidColorBrush;
                userControl.ColorCurrentWorkBookTimeLabel.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel.Content = "= 0";
                userControl.ColorCurrentWorkBookTimeLabel2.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel2.Content = "= 0";
                userControl.PresenceTypeButton.Foreground = textBrush;
                userControl.CurrentDayWorkBookTimeLabel.Foreground = textBrush;
            }
            else if (totalWorkingTime > 0 && totalWorkingTime < userControl.WorktimeShouldBe)
            {
                // Below target: yellow tile with black text, and labels reading "<" followed by
                // the formatted target. Example: target 480, total 300.
                solidColorBrush = new SolidColorBrush(Colors.Yellow);
                textBrush = new SolidColorBrush(Colors.Black);
                userControl.ColorCurrentWorkBookTimeRectangle.Fill = solidColorBrush;
                userControl.ColorCurrentWorkBookTimeLabel.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel.Content = $"< {StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe)}";
                userControl.PresenceTypeButton.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel2.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel2.Content = $"< {StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe)}";
                userControl.CurrentDayWorkBookTimeLabel.Foreground = textBrush;
            }
            else if (totalWorkingTime == userControl.WorktimeShouldBe && totalWorkingTime != 0)
            {
                // Exactly on target and non-zero: green tile with white text, and labels reading
                // "=" followed by the formatted target.
                solidColorBrush = new SolidColorBrush(Colors.Green);
                textBrush = new SolidColorBrush(Colors.White);
                userControl.ColorCurrentWorkBookTimeRectangle.Fill = solidColorBrush;
                userControl.ColorCurrentWorkBookTimeLabel.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel.Content = $"= {StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe)}";
                userControl.PresenceTypeButton.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel2.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel2.Content = $"= {StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe)}";
                userControl.CurrentDayWorkBookTimeLabel.Foreground = textBrush;
            }
            else if (totalWorkingTime > userControl.WorktimeShouldBe)
            {
                // Over target, including any positive total when the target is 0: steel blue tile,
                // white text, and ">" labels. The worked example with total 500 lands here.
                solidColorBrush = new SolidColorBrush(Colors.SteelBlue);
                textBrush = new SolidColorBrush(Colors.White);
                userControl.ColorCurrentWorkBookTimeRectangle.Fill = solidColorBrush;
                userControl.ColorCurrentWorkBookTimeLabel.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel.Content = $"> {StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe)}";
                userControl.PresenceTypeButton.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel2.Foreground = textBrush;
                userControl.ColorCurrentWorkBookTimeLabel2.Content = $"> {StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe)}";
                userControl.CurrentDayWorkBookTimeLabel.Foreground = textBrush;
            }
            // Both bar tooltips are assigned, not appended, here. This resets them on every
            // refresh. All later tooltip additions, including the one inside GetPresenceTypeIcon,
            // append after this point. The translated format takes the target, the total and the
            // percent as placeholders 0, 1 and 2.
            if (totalWorkingTime <= userControl.WorktimeShouldBe)
            {
                userControl.ColorCurrentWorkBookTimeBorder.ToolTip = string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork"],
                    StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe), StringOperationHelper.GetTimeFormatFromMinutes(totalWorkingTime), percent);
                userControl.HeightOfWorktimeIsBorder.ToolTip = string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork"],
                    StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe), StringOperationHelper.GetTimeFormatFromMinutes(totalWorkingTime), percent);
            }
            else
            {
                // Overtime is the uncapped total minus the target, 500 - 480 = 20 in the example.
                // It fills placeholder 3 of the longer format string.
                int overTime = totalWorkingTime - userControl.WorktimeShouldBe;
                userControl.ColorCurrentWorkBookTimeBorder.ToolTip = string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork. Overtime is:{3}"],
                    StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe), StringOperationHelper.GetTimeFormatFromMinutes(totalWorkingTime), percent, StringOperationHelper.GetTimeFormatFromMinutes(overTime));
                userControl.HeightOfWorktimeIsBorder.ToolTip = string.Format(LanguageTranslator.Instance["UserControls.SupekUC.ShouldWork:{0}is:{1}.Made{2}%ofTheWork. Overtime is:{3}"],
                    StringOperationHelper.GetTimeFormatFromMinutes(userControl.WorktimeShouldBe), StringOperationHelper.GetTimeFormatFromMinutes(totalWorkingTime), percent, StringOperationHelper.GetTimeFormatFromMinutes(overTime));
            }
            // The meeting line, with the formatted meeting time and its share of the total, is
            // appended only when MeetingTime is positive.
            if (totalMeetingTime > 0)
            {
                userControl.ColorCurrentWorkBookTimeBorder.ToolTip += Environment.NewLine +
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.MeetingTime:{0}is{1}%OfAllWorktime"],
                    StringOperationHelper.GetTimeFormatFromMinutes(totalMeetingTime), percentMeeting);
                userControl.HeightOfWorktimeIsBorder.ToolTip += Environment.NewLine +
                    string.Format(LanguageTranslator.Instance["UserControls.SupekUC.MeetingTime:{0}is{1}%OfAllWorktime"],
                    StringOperationHelper.GetTimeFormatFromMinutes(totalMeetingTime), percentMeeting);

                // The meeting label is shown only when meetings exceed 17 percent of the total.
                // The example's 20 percent shows it.
                if (percentMeeting > 17)
                {
                    userControl.PercentMeetinLabel.Visibility = Visibility.Visible;
                    userControl.PercentMeetinLabel.Content = StringOperationHelper.GetTimeFormatFromMinutes(totalMeetingTime);
                }
                else
                {
                    userControl.PercentMeetinLabel.Visibility = Visibility.Collapsed;
                    userControl.PercentMeetinLabel.Content = string.Empty;
                }
            }
            else
            {
                // With no meeting time, the label is hidden, but its previous Content is left as
                // it was.
                userControl.PercentMeetinLabel.Visibility = Visibility.Collapsed;
            }
            // Besides returning the icon geometry, this call appends the presence description to
            // both tooltips and toggles the two stack panels. It must run after the tooltip reset
            // above.
            userControl.PresenceTypeButton.Tag = GetPresenceTypeIcon(userControl.PresenceType, userControl);
            // Runs after the comparison branches so that free, locked and absence days keep their
            // gray or steel blue look and full-height bar. This holds whatever the time totals
            // produced.
            switch (userControl.PresenceType)
            {
                case CommonLayout.Database.Enums.PresenceType.FreeDay:
                case CommonLayout.Database.Enums.PresenceType.Locked:
                    userControl.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    userControl.HeightOfMeetingTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    userControl.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    userControl.HeightOfWorktimeIsRectangle.Height = 111;
                    textBrush = new SolidColorBrush(Colors.White);
                    userControl.ColorCurrentWorkBookTimeLabel.Foreground = textBrush;
                    userControl.PresenceTypeButton.Foreground = textBrush;
                    userControl.ColorCurrentWorkBookTimeLabel2.Foreground = textBrush;
                    userControl.CurrentDayWorkBookTimeLabel.Foreground = textBrush;
                    break;
                case CommonLayout.Database.Enums.PresenceType.Vacation:
                case CommonLayout.Database.Enums.PresenceType.Sick:
                case CommonLayout.Database.Enums.PresenceType.SickWithoutAcknowledged:
                case CommonLayout.Database.Enums.PresenceType.BabyVacation:
                case CommonLayout.Database.Enums.PresenceType.NotPaidVacation:
                case CommonLayout.Database.Enums.PresenceType.PaidLeave:
                case CommonLayout.Database.Enums.PresenceType.OverTimeType:
                case CommonLayout.Database.Enums.PresenceType.AnotherAbsence:
                    userControl.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    userControl.HeightOfMeetingTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    userControl.HeightOfWorktimeIsRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    userControl.HeightOfWorktimeIsRectangle.Height = 111;
                    textBrush = new SolidColorBrush(Colors.White);
                    userControl.ColorCurrentWorkBookTimeLabel.Foreground = textBrush;
                    userControl.PresenceTypeButton.Foreground = textBrush;
                    userControl.ColorCurrentWorkBookTimeLabel2.Foreground = textBrush;
                    userControl.CurrentDayWorkBookTimeLabel.Foreground = textBrush;
                    break;
            }
            // The null-conditional is only a formatting guard, because the surrounding check
            // already excludes null.
            if (userControl.StartDateTime != null)
            {
                userControl.ColorCurrentWorkBookTimeBorder.ToolTip += Environment.NewLine + LanguageTranslator.Instance["UserControls.SupekUC.StartWork:"] + userControl.StartDateTime?.ToShortTimeString();
                userControl.HeightOfWorktimeIsBorder.ToolTip += Environment.NewLine + LanguageTranslator.Instance["UserControls.SupekUC.StartWork:"] + userControl.StartDateTime?.ToShortTimeString();
            }
            if (userControl.FinishDateTime != null)
            {
                userControl.ColorCurrentWorkBookTimeBorder.ToolTip += Environment.NewLine + LanguageTranslator.Instance["UserControls.SupekUC.FinishWork:"] + userControl.FinishDateTime?.ToShortTimeString();
                userControl.HeightOfWorktimeIsBorder.ToolTip += Environment.NewLine + LanguageTranslator.Instance["UserControls.SupekUC.FinishWork:"] + userControl.FinishDateTime?.ToShortTimeString();
            }
            // Shows the day of month from DateTime, for example 7 for the seventh.
            userControl.CurrentDayWorkBookTimeLabel.Content = userControl.DateTime.Day;
            // Appends to the Content that one of the four comparison branches has just set, adding
            // the month or year lines for those period types.
            userControl.ColorCurrentWorkBookTimeLabel2.Content += GetContentOfLabel2(userControl);
        }
        /// <summary>
        /// Month gives a line break, the month name per the current culture, another line break and
        /// the year. Year gives a line break and the year. Day, null and any other value give an
        /// empty string, so nothing is added.
        /// </summary>
        private static string GetContentOfLabel2(SupekColorUC supekUC)
        {
            if (supekUC.OkresType == Enums.OkresType.Month)
                return Environment.NewLine + supekUC.DateTime.ToString("MMMM") + Environment.NewLine + string.Format("{0}", supekUC.DateTime.Year);
            else if (supekUC.OkresType == Enums.OkresType.Year)
                return Environment.NewLine + string.Format("{0}", supekUC.DateTime.Year);
            else
                return string.Empty;
        }
        /// <summary>
        /// Returns the Data of the Path resource for the given presence type, or null. It also adds
        /// the enum's description as a new line on both bar tooltips and chooses which of the two
        /// stack panels is visible.
        /// </summary>
        private static object GetPresenceTypeIcon(PresenceType? presenceType, SupekColorUC supekUC)
        {
            // The second panel is shown by default. Only the default case at the end switches back
            // to the first panel.
            supekUC.FirstStackPanel.Visibility = Visibility.Collapsed;
            supekUC.SecondStackPanel.Visibility = Visibility.Visible;
            // A null presence type adds no description line to either tooltip.
            if (presenceType != null)
            {
                supekUC.ColorCurrentWorkBookTimeBorder.ToolTip += Environment.NewLine +
                    Helper.GetDescriptionFromEnumValue(presenceType, typeof(PresenceType));
                supekUC.HeightOfWorktimeIsBorder.ToolTip += Environment.NewLine +
                    Helper.GetDescriptionFromEnumValue(presenceType, typeof(PresenceType));
            }

            // Each listed type maps to one resource key. HalfWork, for example, uses the
            // "HalfHomeOfficeIcon" resource.
            switch (presenceType)
            {
                case CommonLayout.Database.Enums.PresenceType.Work:
                    return ((Path)(supekUC.Resources["WorkPresenceIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.FreeDay:
                    return ((Path)(supekUC.Resources["FreeDayHollyDayPresenceIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.HalfVacation:
                    return ((Path)(supekUC.Resources["HalfVacationPresenceIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.Locked:
                    return ((Path)(supekUC.Resources["LockIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.Vacation:
                    return ((Path)(supekUC.Resources["VacationIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.HomeOffice:
                    return ((Path)(supekUC.Resources["HomeOfficeIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.BusinessTrip:
                    return ((Path)(supekUC.Resources["BusinessTripIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.AnotherAbsence:
                    return ((Path)(supekUC.Resources["AnotherAbsenceDayIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.NotPaidVacation:
                    return ((Path)(supekUC.Resources["NotPaidVacationIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.BabyVacation:
                    return ((Path)(supekUC.Resources["BabyVacationIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.Sick:
                    return ((Path)(supekUC.Resources["SickIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.PaidLeave:
                    return ((Path)(supekUC.Resources["PaidLeaveIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.HalfWork:
                    return ((Path)(supekUC.Resources["HalfHomeOfficeIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.OverTimeType:
                    return ((Path)(supekUC.Resources["OverTimeIcon"])).Data;
                case CommonLayout.Database.Enums.PresenceType.SickWithoutAcknowledged:
                    return ((Path)(supekUC.Resources["SickWithoutAcknowledgedIcon"])).Data;
                // A null or unlisted type falls here: the first stack panel is shown, the second
                // is collapsed, and the method returns null, so PresenceTypeButton's Tag becomes
                // null.
                default:
                    supekUC.FirstStackPanel.Visibility = Visibility.Visible;
                    supekUC.SecondStackPanel.Visibility = Visibility.Collapsed;
                    break;
            }
            return null;
        }
        /// <summary>
        /// A target change alters percent, bar scaling, color choice and overtime, so it reruns the
        /// full refresh like the other forwarders.
        /// </summary>
        private static void OnSomeWorktimeShouldBePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            OnSomeWorktimeIsPropertyChanged(target, e);
        }
    }
}
