/*
 * Draws a day entry for one user: a name label, a presence-type icon with a coloured time bar, and
 * the accepted meetings of that day laid along a time axis at half a pixel per minute. Dependency
 * property callbacks drive everything. UserName sets the label, PresenceType and DateTime restyle
 * the icon and bar, and Meetings and DateTime redo the meeting layout. The layout writes position
 * and width back onto each MeetingModel and then rebinds the list box. Clicking a meeting button
 * runs CommandGoTo with that button's Tag, and SliderValue moves a marker by its left margin.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PresenceTypeEnum = Caldaria.WorkOrganizer.CommonLayout.Database.Enums.PresenceType;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Calendar;
/// <summary>
/// Interaction logic for CalendarPlanningUC.xaml
/// </summary>
public partial class CalendarPlanningUC : UserControl
{
  public CalendarPlanningUC()
  {
    this.InitializeComponent();
  }

  public string UserName
  {
    get { return (string)GetValue(UserNameProperty); }
    set { SetValue(UserNameProperty, value); }
  }

  public ICommand CommandGoTo
  {
    get { return (ICommand)GetValue(CommandGoToProperty); }
    set { SetValue(CommandGoToProperty, value); }
  }

  public PresenceType? PresenceType
  {
    get { return (PresenceType?)GetValue(PresenceTypeProperty); }
    set { SetValue(PresenceTypeProperty, value); }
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

  public static readonly DependencyProperty UserNameProperty =
        DependencyProperty.Register("UserName", typeof(string), typeof(CalendarPlanningUC), new PropertyMetadata("", new PropertyChangedCallback(OnSomeNamePropertyChanged)));

  /// <summary>
  /// DateTime.Today is read once, when the static field is initialised, so the default is the date
  /// on which the type was first used.
  /// </summary>
  public static readonly DependencyProperty DateTimeProperty =
    DependencyProperty.Register("DateTime", typeof(DateTime), typeof(CalendarPlanningUC), new PropertyMetadata(DateTime.Today, new PropertyChangedCallback(OnSomeDateTimePropertyChanged)));

  public static readonly DependencyProperty CommandGoToProperty =
        DependencyProperty.Register("CommandGoTo", typeof(ICommand), typeof(CalendarPlanningUC));

  /// <summary>
  /// The default is null, so the icon and colours are not styled until a presence type is assigned.
  /// </summary>
  public static readonly DependencyProperty PresenceTypeProperty =
        DependencyProperty.Register("PresenceType", typeof(PresenceType?), typeof(CalendarPlanningUC), new PropertyMetadata(null, new PropertyChangedCallback(OnSomePresenceTypePropertyChanged)));

  /// <summary>
  /// This one default list instance is shared by every control whose Meetings is never set.
  /// </summary>
  public static readonly DependencyProperty MeetingsProperty =
      DependencyProperty.Register("Meetings", typeof(List<MeetingModel>), typeof(CalendarPlanningUC),
      new FrameworkPropertyMetadata(new List<MeetingModel>(), new PropertyChangedCallback(OnMeetingsPropertyChanged)));

  public static readonly DependencyProperty SliderValueProperty =
        DependencyProperty.Register("SliderValue", typeof(double), typeof(CalendarPlanningUC), new PropertyMetadata(-0.01, new PropertyChangedCallback(OnSliderValuePropertyChanged)));
  private static void OnSliderValuePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
  {
    var uc = target as CalendarPlanningUC;
    // The slider value is used directly as a left offset in device-independent pixels.
    uc.SliderPositionName.Margin = new Thickness(uc.SliderValue, 0, 0, 0);
  }

  public double SliderValue
  {
    get { return (double)GetValue(SliderValueProperty); }
    set { SetValue(SliderValueProperty, value); }
  }
  private static void OnSomeNamePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
  {
    var uc = target as CalendarPlanningUC;
    // The static field holds whichever instance last changed its name, presence or meetings. It is
    // shared by all instances.
    _calendarPlanningUC = uc;
    uc.NameLabel.Content = uc.UserName;
  }

  private static void OnSomePresenceTypePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
  {
    OnSomeWorktimeIsPropertyChanged(target, e);
  }

  /// <summary>
  /// Sets the icon, tooltip, bar fill and text colours from PresenceType. A null or unlisted value
  /// matches no switch case, so it leaves the fill and foreground colours as they were.
  /// </summary>
  private static void OnSomeWorktimeIsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
  {
    var calendarPlanningUC = target as CalendarPlanningUC;
    _calendarPlanningUC = calendarPlanningUC;
    // Black is kept only for the office-type group, which sets the foreground to this brush.
    var solidColorBrush = new SolidColorBrush(Colors.Black);

    // Clearing Tag first means the next assignment counts as a change even when the same geometry
    // object comes back.
    calendarPlanningUC.PresenceTypeButton.Tag = null;
    calendarPlanningUC.PresenceTypeButton.Tag = GetPresenceTypeIcon(calendarPlanningUC.PresenceType, calendarPlanningUC);

    switch (calendarPlanningUC.PresenceType)
    {
      // Free days and locks get white text here. Their fill is set in the second switch, where
      // they turn gray.
      case PresenceTypeEnum.FreeDayHollyDay:
      case PresenceTypeEnum.Lock:
        solidColorBrush = new SolidColorBrush(Colors.White);
        calendarPlanningUC.PresenceTypeButton.Foreground = solidColorBrush;
        calendarPlanningUC.ColorCurrentWorkBookTimeLabel2.Foreground = solidColorBrush;
        break;

      case PresenceTypeEnum.Vacation:
      case PresenceTypeEnum.SickWithAcknowledged:
      case PresenceTypeEnum.SickWithoutAcknowledged:
      case PresenceTypeEnum.BabyVacation:
      case PresenceTypeEnum.NotPaidVacation:
      case PresenceTypeEnum.PaidLeave:
      case PresenceTypeEnum.No_Over_Hour:
      case PresenceTypeEnum.AnotherAbsenceDay:
        calendarPlanningUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
        solidColorBrush = new SolidColorBrush(Colors.White);
        calendarPlanningUC.PresenceTypeButton.Foreground = solidColorBrush;
        calendarPlanningUC.ColorCurrentWorkBookTimeLabel2.Foreground = solidColorBrush;
        break;

      case PresenceTypeEnum.No:
      case PresenceTypeEnum.HomeOffice:
      case PresenceTypeEnum.HalfHomeOffice:
      case PresenceTypeEnum.HalfVacation:
      case PresenceTypeEnum.BusinessTrip:
        // The office-type group gets a light gray bar with black text.
        calendarPlanningUC.ColorCurrentWorkBookTimeRectangle.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFC7C7C7");
        calendarPlanningUC.PresenceTypeButton.Foreground = solidColorBrush;
        calendarPlanningUC.ColorCurrentWorkBookTimeLabel2.Foreground = solidColorBrush;
        break;
    }

    // This switch gives free days and locks their gray fill and sets the absence fill again. The
    // office-type group is not listed, so its fill from the first switch stands.
    switch (calendarPlanningUC.PresenceType)
    {
      case PresenceTypeEnum.FreeDayHollyDay:
      case PresenceTypeEnum.Lock:
        calendarPlanningUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
        break;

      case PresenceTypeEnum.Vacation:
      case PresenceTypeEnum.SickWithAcknowledged:
      case PresenceTypeEnum.SickWithoutAcknowledged:
      case PresenceTypeEnum.BabyVacation:
      case PresenceTypeEnum.NotPaidVacation:
      case PresenceTypeEnum.PaidLeave:
      case PresenceTypeEnum.No_Over_Hour:
      case PresenceTypeEnum.AnotherAbsenceDay:
        calendarPlanningUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
        break;
    }
  }

  /// <summary>
  /// Assumes an icon will be found: it shows the second panel and hides the first, then swaps them
  /// back only when no case returns. Null or unlisted types give null and the first panel. The
  /// tooltip changes only for a non-null type, so a null type keeps the previous tooltip.
  /// </summary>
  private static object GetPresenceTypeIcon(PresenceType? presenceType, CalendarPlanningUC calendarPlanningUC)
  {
    calendarPlanningUC.FirstStackPanel.Visibility = Visibility.Collapsed;
    calendarPlanningUC.SecondStackPanel.Visibility = Visibility.Visible;

    if (presenceType != null)
    {
      calendarPlanningUC.ColorCurrentWorkBookTimeBorder.ToolTip = Environment.NewLine + Helper.GetDescriptionFromEnumValue(presenceType, typeof(PresenceType));
    }

    switch (presenceType)
    {
      case PresenceTypeEnum.No:
        // Each case returns the Data geometry of a Path stored in this control's resources under
        // the given key.
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["WorkPresenceIcon"]).Data;

      case PresenceTypeEnum.FreeDayHollyDay:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["FreeDayHollyDayPresenceIcon"]).Data;

      case PresenceTypeEnum.HalfVacation:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["HalfVacationPresenceIcon"]).Data;

      case PresenceTypeEnum.Lock:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["LockIcon"]).Data;

      case PresenceTypeEnum.Vacation:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["VacationIcon"]).Data;

      case PresenceTypeEnum.HomeOffice:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["HomeOfficeIcon"]).Data;

      case PresenceTypeEnum.BusinessTrip:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["BusinessTripIcon"]).Data;

      case PresenceTypeEnum.AnotherAbsenceDay:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["AnotherAbsenceDayIcon"]).Data;

      case PresenceTypeEnum.NotPaidVacation:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["NotPaidVacationIcon"]).Data;

      case PresenceTypeEnum.BabyVacation:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["BabyVacationIcon"]).Data;

      case PresenceTypeEnum.SickWithAcknowledged:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["SickIcon"]).Data;

      case PresenceTypeEnum.PaidLeave:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["PaidLeaveIcon"]).Data;

      case PresenceTypeEnum.HalfHomeOffice:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["HalfHomeOfficeIcon"]).Data;

      case PresenceTypeEnum.No_Over_Hour:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["OverTimeIcon"]).Data;

      case PresenceTypeEnum.SickWithoutAcknowledged:
        return ((System.Windows.Shapes.Path)calendarPlanningUC.Resources["SickWithoutAcknowledgedIcon"]).Data;
    }

    calendarPlanningUC.FirstStackPanel.Visibility = Visibility.Visible;
    calendarPlanningUC.SecondStackPanel.Visibility = Visibility.Collapsed;

    return null;
  }

  #region Meetings
  /// <summary>
  /// The button's Tag is passed as the command parameter. Nothing happens when no command is bound,
  /// and CanExecute is not checked.
  /// </summary>
  private void MeetingButton_Click(object sender, RoutedEventArgs e)
  {
    var button = sender as Button;
    var tag = button.Tag;
    if (CommandGoTo != null)
    {
      CommandGoTo.Execute(tag);
    }
  }

  private static void OnMeetingsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
  {
    var uc = target as CalendarPlanningUC;
    _calendarPlanningUC = uc;
    CalculateMeetingBlocksPositions(uc);
  }

  private static void OnSomeDateTimePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
  {
    var uc = target as CalendarPlanningUC;
    // A date change restyles the presence and also redoes the meeting layout, because the meeting
    // filter compares against this date.
    OnSomeWorktimeIsPropertyChanged(target, e);
    CalculateMeetingBlocksPositions(uc);
  }

  /// <summary>
  /// Keeps accepted meetings that start on the control's date. For each meeting it sets a width of
  /// half a pixel per minute, and a left shift equal to its start offset minus the previous block's
  /// start offset and width. For A 09:00–10:00, the margin is 269 and the shift is 269, with width3
  /// = 269 and width4 = 30. For B 11:00–11:30, the margin is 329 and the shift is 329 − 269 − 30 =
  /// 30. The shift is a gap only if the list is in ascending start order, and the list is not
  /// sorted.
  /// </summary>
  private static void CalculateMeetingBlocksPositions(CalendarPlanningUC calendarPlanningUC)
  {
    ObservableCollection<MeetingModel> observableCollection = new ObservableCollection<MeetingModel>()!;
    // The list box is emptied before the meeting models are changed below.
    calendarPlanningUC.MeetingsListBoxName.ItemsSource = observableCollection;
    var onlyPositiveAndInDay = calendarPlanningUC.Meetings.Where(x => x.DecisionType == MeetingDecisionType.Accepted && x.From.Date == calendarPlanningUC.DateTime.Date);
    var list = onlyPositiveAndInDay.ToList();

    double width = 0;
    double width2 = 0;
    double width3 = 0;
    double width4 = 0;

    foreach (var meetingCalendar in list)
    {
      meetingCalendar.BackgroundEmailBrushInView = GetBackgroundEmailBrushInView(meetingCalendar.BackgroundEmailBrush);

      int margin = 0;
      double width1 = 0;
      var dtFrom = meetingCalendar.From;
      // Both branches give minutes since midnight. For example, 00:45 gives 45 and 09:00 gives
      // 540.
      var minutesTo = dtFrom.Hour > 0 ? dtFrom.Hour * 60 + dtFrom.Minute : dtFrom.Minute;
      // Half a pixel per minute, less one: 540 minutes becomes 269.
      margin = (int)(minutesTo * 0.5) - 1;
      meetingCalendar.PositionMeetingBlockMarginShift = (int)(margin - width3 - width4);
      meetingCalendar.MarginBlockMeetingValue = new Thickness(meetingCalendar.PositionMeetingBlockMarginShift, 0, 0, 0);
      width += margin;

      width3 = margin;
      var duration = meetingCalendar.To - meetingCalendar.From;

      var durationCurrentMinutes = duration.TotalMinutes;
      // For a zero or negative duration, MeetingBlockWidth is left as it was and width4 keeps the
      // previous meeting's width, so the next shift subtracts that older width.
      if (durationCurrentMinutes > 0)
      {
        width1 = durationCurrentMinutes * 0.5;
        width4 = width1;
        width2 += width1;

        meetingCalendar.MeetingBlockWidth = width1;
      }
    }

    // A fresh collection is assigned after the loop, so the list box builds its items from the
    // finished positions and widths.
    observableCollection = new ObservableCollection<MeetingModel>(list);
    calendarPlanningUC.MeetingsListBoxName.ItemsSource = observableCollection;
  }

  /// <summary>
  /// White and GhostWhite become AliceBlue. Any other brush is returned as the same instance.
  /// </summary>
  private static SolidColorBrush GetBackgroundEmailBrushInView(SolidColorBrush backgroundEmailBrush)
  {
    if (backgroundEmailBrush.Color == Colors.White || backgroundEmailBrush.Color == Colors.GhostWhite)
    {
      return new SolidColorBrush(Colors.AliceBlue);
    }
    #endregion
    return backgroundEmailBrush;
  }

  /// <summary>
  /// Written by the name, presence and meeting callbacks. Being static, it is one slot for all
  /// instances.
  /// </summary>
  private static CalendarPlanningUC _calendarPlanningUC = null;
}
