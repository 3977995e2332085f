/*
 * Shows a date as text and keeps it in step with a calendar in a popup, exposing the date and the
 * calendar's allowed range as dependency properties. Setting SelectedDate from code runs a
 * callback that reformats the text and moves the calendar to that date. A mouse-up on the calendar
 * goes the other way, copying the clicked day back into SelectedDate. Both paths, and the
 * constructor, drop any mouse capture held by the calendar's item, so later clicks go to whatever
 * is under the pointer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DateTimePickerr
{
    /// <summary>
    /// Interaction logic for DatePicker.xaml
    /// </summary>
    public partial class DatePicker : UserControl
    {
        /// <summary>
        /// Current-culture pattern: abbreviated weekday, two-digit day, abbreviated month and
        /// four-digit year joined by dots, ending in a trailing space.
        /// </summary>
        private const string DateTimeFormat = "ddd dd.MMM.yyyy ";
        public DatePicker()
        {
            InitializeComponent();

            // Only the calendar is set here. The property's default raises no change callback, so
            // this code does not fill the text until SelectedDate changes or a day is clicked.
            CalDisplay.SelectedDate = DateTime.Now.AddDays(1);

            if (Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
            {
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// The default DateTime.Now is read once, when the type is initialised, so every instance
        /// shares that same moment as its default.
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate", typeof(DateTime), typeof(DatePicker),
                new PropertyMetadata(DateTime.Now, OnSomeSelectedDatePropertyChanged));

        public DateTime SelectedDate
        {
            get { return (DateTime)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }



        public static readonly DependencyProperty DisplayDateEndProperty =
          DependencyProperty.Register("DisplayDateEnd", typeof(DateTime), typeof(DatePicker),
          new PropertyMetadata(DateTime.MaxValue, OnSomeDisplayDateEndPropertyChanged));
        public DateTime DisplayDateEnd
        {
            get { return (DateTime)GetValue(DisplayDateEndProperty); }
            set { SetValue(DisplayDateEndProperty, value); }
        }



        public static readonly DependencyProperty DisplayDateStartProperty =
          DependencyProperty.Register("DisplayDateStart", typeof(DateTime), typeof(DatePicker),
          new PropertyMetadata(DateTime.MinValue, OnSomeDisplayDateStartPropertyChanged));
        public DateTime DisplayDateStart
        {
            get { return (DateTime)GetValue(DisplayDateStartProperty); }
            set { SetValue(DisplayDateStartProperty, value); }
        }




        /// <summary>
        /// Copies each new start bound onto the calendar. The MinValue default never reaches the
        /// calendar because defaults raise no change.
        /// </summary>
        private static void OnSomeDisplayDateStartPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            //ALWAYS CONVERT DIRECTLY TO THE CONTROL
            var someUserControl = target as DatePicker;
            var someValue = (DateTime)e.NewValue;

            someUserControl.CalDisplay.DisplayDateStart = someValue;

        }

        /// <summary>
        /// Mirrors the start handler for the upper bound; the MaxValue default is likewise never
        /// pushed.
        /// </summary>
        private static void OnSomeDisplayDateEndPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            //ALWAYS CONVERT DIRECTLY TO THE CONTROL
            var someUserControl = target as DatePicker;
            var someValue = (DateTime)e.NewValue;

            someUserControl.CalDisplay.DisplayDateEnd = someValue;

        }

     



        private static void OnSomeSelectedDatePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            //ALWAYS CONVERT DIRECTLY TO THE CONTROL
            var ctl = target as DatePicker;
            var dt = (DateTime)e.NewValue;

            ctl.DateDisplay.Text = dt.ToString(DateTimeFormat);
            ctl.CalDisplay.SelectedDate = dt;
            ctl.CalDisplay.DisplayDate = dt;
            // The property already holds this value, so assigning it raises no second change and
            // does not re-enter this callback.
            ctl.SelectedDate = dt;

            // workaround for behavior issue (see http://stackoverflow.com/questions/6193304/changing-month-on-datepicker-freezes-application)
            // only if popup is currently displayed, force a refresh
            if (ctl.CalendarPopup.IsOpen)
            {
                // Closed first, then opened, so a popup that was showing ends up showing again.
                ctl.CalendarPopup.IsOpen = false;
                ctl.CalendarPopup.IsOpen = true;
            }

            if (Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
            {
                Mouse.Capture(null);
            }
        }
           


        /// <summary>
        /// Copies a clicked day from the calendar back into the control.
        /// </summary>
        private void CalDisplay_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
            {
                Mouse.Capture(null);
            }
            if (!CalDisplay.SelectedDate.HasValue)
            {
                return;
            }
            // .Date strips the time of day, so SelectedDate holds midnight of the chosen day.
            var value = CalDisplay.SelectedDate.Value.Date;
            SelectedDate = value;
            // Set here as well because clicking the day already selected leaves SelectedDate
            // unchanged, and then the callback that writes the text does not run.
            DateDisplay.Text = value.ToString(DateTimeFormat);
        }
    }
}
