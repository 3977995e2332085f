/*
 * Shows one sprint as a WPF user control. Each dependency property (dates, name, duration,
 * description and status flags) has a change callback that writes straight into named labels,
 * borders and an image from the XAML. Dates pass through the Descending switch, which decides
 * whether a date is drawn on the start side or the end side. Both sides format day, month,
 * abbreviated weekday and week number with the current culture and tint a month label per calendar
 * month. The name label joins name and duration, so either property rebuilds it. Three nullable
 * flags share the name border's background and tooltip.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Sprint
{
    /// <summary>
    /// Interaction logic for SprintUC.xaml
    /// </summary>
    public partial class SprintUC : UserControl
    {
        public SprintUC()
        {
            // Every callback below dereferences the named XAML elements, which exist only after
            // this call builds the visual tree.
            InitializeComponent();
        }

        /// <summary>
        /// The MinValue default does not raise the callback, so the start and end labels keep their
        /// XAML content until a real date is assigned.
        /// </summary>
        public static readonly DependencyProperty StartDateProperty =
        DependencyProperty.Register(
            nameof(StartDate), typeof(DateTime),

            typeof(SprintUC),
            new PropertyMetadata(DateTime.MinValue, OnSomeStartDatePropertyChanged));

        /// <summary>
        /// By the time a change callback runs, this getter already returns the new value, which the
        /// year logic in both date handlers relies on.
        /// </summary>
        public DateTime StartDate
        {
            get { return (DateTime)GetValue(StartDateProperty); }
            set { SetValue(StartDateProperty, value); }
        }

        public static readonly DependencyProperty EndDateProperty =
            DependencyProperty.Register(
            nameof(EndDate), typeof(DateTime),

            typeof(SprintUC),
            new PropertyMetadata(DateTime.MinValue, OnSomeEndDatePropertyChanged));

        public DateTime EndDate
        {
            get { return (DateTime)GetValue(EndDateProperty); }
            set { SetValue(EndDateProperty, value); }
        }

        /// <summary>
        /// The three-space default never reaches the name label by itself, because defaults raise
        /// no callback; the label is first built when NameSprint or DurationOfSprints changes.
        /// </summary>
        public static readonly DependencyProperty NameSprintProperty =
            DependencyProperty.Register(
            nameof(NameSprint), typeof(string),

            typeof(SprintUC),
            new PropertyMetadata("   ", OnNameSprintPropertyChanged));

        public string NameSprint
        {
            get { return (string)GetValue(NameSprintProperty); }
            set { SetValue(NameSprintProperty, value); }
        }

		/// <summary>
		/// Shown in parentheses after the sprint name, so a name of "Alpha" with a value of 10
		/// renders as "Alpha (10)".
		/// </summary>
		public static readonly DependencyProperty DurationOfSprintsProperty =
			DependencyProperty.Register(
			nameof(DurationOfSprints), typeof(int),

			typeof(SprintUC),
			new PropertyMetadata(0, OnDurationOfSprintsPropertyChanged));

		public int DurationOfSprints
		{
			get { return (int)GetValue(DurationOfSprintsProperty); }
			set { SetValue(DurationOfSprintsProperty, value); }
		}

		/// <summary>
		/// A nullable flag in which null behaves like false in its callback, since every check
		/// compares with == true.
		/// </summary>
		public static readonly DependencyProperty IsCurrentSprintProperty =
            DependencyProperty.Register(
            nameof(IsCurrentSprint), typeof(bool?),

            typeof(SprintUC),
            new PropertyMetadata(null, OnIsCurrentSprintPropertyChanged));

        public bool? IsCurrentSprint
        {
            get { return (bool?)GetValue(IsCurrentSprintProperty); }
            set { SetValue(IsCurrentSprintProperty, value); }
        }

        /// <summary>
        /// When true, it paints the name border red unless IsCurrentSprint is also true, which
        /// overrides it with orange.
        /// </summary>
        public static readonly DependencyProperty IsGapBetweenProperty =
            DependencyProperty.Register(
            nameof(IsGapBetween), typeof(bool?),

            typeof(SprintUC),
            new PropertyMetadata(null, OnIsGapBetweenPropertyChanged));

        public bool? IsGapBetween
        {
            get { return (bool?)GetValue(IsGapBetweenProperty); }
            set { SetValue(IsGapBetweenProperty, value); }
        }

        /// <summary>
        /// Its callback and the IsGapBetween callback compete for the same border. If both flags
        /// are true, the one set last decides between steel blue and red.
        /// </summary>
        public static readonly DependencyProperty IsCurrentOrFutureSprintProperty =
            DependencyProperty.Register(
            nameof(IsCurrentOrFutureSprint), typeof(bool?),

            typeof(SprintUC),
            new PropertyMetadata(null, OnIsCurrentOrFutureSprintPropertyChanged));

        public bool? IsCurrentOrFutureSprint
        {
            get { return (bool?)GetValue(IsCurrentOrFutureSprintProperty); }
            set { SetValue(IsCurrentOrFutureSprintProperty, value); }
        }

        /// <summary>
        /// Null is a valid value and simply clears the name label's tooltip.
        /// </summary>
        public static readonly DependencyProperty DescriptionSprintProperty =
            DependencyProperty.Register(
            nameof(DescriptionSprint), typeof(string),

            typeof(SprintUC),
            new PropertyMetadata(null, OnDescriptionSprintPropertyChanged));

        public string DescriptionSprint
        {
            get { return (string)GetValue(DescriptionSprintProperty); }
            set { SetValue(DescriptionSprintProperty, value); }
        }

        /// <summary>
        /// With this true default, a StartDate assignment is drawn through EndDateWasChanged, so a
        /// fresh control shows its start date on the right-hand side until Descending is set to
        /// false.
        /// </summary>
        public static readonly DependencyProperty DescendingProperty =
            DependencyProperty.Register(
            nameof(Descending), typeof(bool?),

            typeof(SprintUC),
            new PropertyMetadata(true, OnDescendingPropertyChanged));

        public bool? Descending
        {
            get { return (bool?)GetValue(DescendingProperty); }
            set { SetValue(DescendingProperty, value); }
        }

        /// <summary>
        /// Descending swaps which date feeds which side: when true, EndDate fills the start label
        /// and left month, and StartDate fills the end label and right month. Its true default does
        /// not raise this callback, so the swap reaches the labels only through later date changes
        /// or an explicit assignment. A null new value counts as false.
        /// </summary>
        private static void OnDescendingPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as SprintUC;
            var value = (bool?)e.NewValue == true;
            if (value)
            {
                // Both sides are redrawn from the swapped dates. Each handler rewrites the shared
                // year label, and the second call leaves the same text as the first.
                StartDateWasChanged(target, control.EndDate);
                EndDateWasChanged(target, control.StartDate);
            }
            else
            {
                // If the dates were never assigned, this renders DateTime.MinValue on both sides.
                StartDateWasChanged(target, control.StartDate);
                EndDateWasChanged(target, control.EndDate);
            }
        }

        private static void OnSomeStartDatePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as SprintUC;
            // Compares with == true because Descending is a nullable bool, so null routes the value
            // to the start side like false does.
            if (control.Descending == true)
                EndDateWasChanged(target, (DateTime)e.NewValue);
            else
                StartDateWasChanged(target, (DateTime)e.NewValue);
        }

        /// <summary>
        /// Fills the left-hand date label, its tooltip, the left month label and the shared year
        /// label from the given date. That date may be EndDate when Descending is true.
        /// </summary>
        private static void StartDateWasChanged(DependencyObject target, DateTime NewValue)
        {
            var control = target as SprintUC;
            var newDate = NewValue;

            if (control != null)
            {
                // The format is day.month(weekday) (week). For example, day 7 of month 2 on a
                // culture whose abbreviated day is "Tue" in week 6 gives "7.2(Tue) (6)"; day and
                // month are not zero-padded.
                control.SprintStartDateLabelName.Content = string.Format("{0}.{1}({2}) ({3})",
                                                                newDate.Date.Day,
                                                                newDate.Date.Month,
                                                                GetAbbreviatedDayName(newDate.Date),
                                                                GetWeekNumber(newDate.Date));

                control.SprintStartDateLabelName.ToolTip = Common.Localization.Project
                    .LanguageProjectTranslator.Instance["Project.Project.ToolTip.SprintStartDate"];

                control.SprintMonthLeftLabelName.Content = GetMonthName(newDate.Date) ?? "";
                control.SprintMonthLeftLabelName.Background = GetMonthBrush(newDate.Date.Month);

                // The check uses the StartDate and EndDate properties, not the passed date, so the
                // swap does not change which years are compared.
                if (control.EndDate.Date.Year == control.StartDate.Date.Year)
                {
                    // When the years match, newDate's year equals both of them, whichever date was
                    // passed in.
                    control.SprintYearLabelName.Content = string.Format("{0}", newDate.Date.Year);
                }
                else
                {
                    // The output is always start year / end year in property order. While
                    // StartDate is still MinValue and only EndDate is set, this reads "1/"
                    // followed by the end year.
                    control.SprintYearLabelName.Content = string.Format("{0}/{1}", control.StartDate.Date.Year, control.EndDate.Date.Year);
                }
            }
        }

        /// <summary>
        /// Maps months 1 to 12 to fixed hex colours through BrushConverter, building a new brush on
        /// every call. The gray default is reachable only for a value outside that range, which
        /// DateTime.Month never produces.
        /// </summary>
        private static System.Windows.Media.Brush GetMonthBrush(int month)
        {
            switch (month)
            {
                case 1: { var colorText = "#ed008c"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 2: { var colorText = "#d0191b"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 3: { var colorText = "#f06730"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 4: { var colorText = "#f08622"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 5: { var colorText = "#e9eb28"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 6: { var colorText = "#b4e742"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 7: { var colorText = "#5fc650"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 8: { var colorText = "#1fa5a6"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 9: { var colorText = "#1f41a6"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 10: { var colorText = "#581980"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 11: { var colorText = "#761ca2"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }
                case 12: { var colorText = "#b23593"; return new BrushConverter().ConvertFrom(colorText) as SolidColorBrush; }

                default: return new SolidColorBrush(Colors.Gray);
            }
        }

        /// <summary>
        /// Uses the current culture's full month name, so the month labels follow the UI culture at
        /// the moment the date changes, not later culture switches.
        /// </summary>
        private static string GetMonthName(DateTime date)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Month);
        }

        /// <summary>
        /// This mirrors the start-date callback: with Descending true, a new EndDate feeds the left
        /// side, otherwise it feeds the right side.
        /// </summary>
        private static void OnSomeEndDatePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as SprintUC;
            if (control.Descending == true)
                StartDateWasChanged(target, (DateTime)e.NewValue);
            else
                EndDateWasChanged(target, (DateTime)e.NewValue);
        }

        /// <summary>
        /// This is the right-hand counterpart of StartDateWasChanged. It also writes the year
        /// label, so whichever side is redrawn last leaves it consistent with both current dates.
        /// </summary>
        private static void EndDateWasChanged(DependencyObject target, DateTime NewValue)
        {
            var control = target as SprintUC;
            var newDate = NewValue;

            if (control != null)
            {
                control.SprintEndDateLabelName.Content = string.Format("{0}.{1}({2}) ({3})",
                                                                newDate.Date.Day,
                                                                newDate.Date.Month,
                                                                GetAbbreviatedDayName(newDate.Date),
                                                                GetWeekNumber(newDate.Date));

                control.SprintEndDateLabelName.ToolTip = Common.Localization.Project.LanguageProjectTranslator
                    .Instance["Project.Project.ToolTip.SprintEndDate"];

                if (control.EndDate.Date.Year == control.StartDate.Date.Year)
                {
                    // Same-year branch: StartDate's year is used here, which equals EndDate's year
                    // by the check above.
                    control.SprintYearLabelName.Content = string.Format("{0}", control.StartDate.Date.Year);
                }
                else
                {
                    control.SprintYearLabelName.Content = string.Format("{0}/{1}", control.StartDate.Date.Year, control.EndDate.Date.Year);
                }

                control.SprintMonthRightLabelName.Content = GetMonthName(newDate.Date) ?? "";
                control.SprintMonthRightLabelName.Background = GetMonthBrush(newDate.Date.Month);

                // Making the right month label visible is the only visibility change in the
                // control, so the label stays visible once any date reaches the right side.
                control.SprintMonthRightLabelName.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The name label is rebuilt from the new name plus the current DurationOfSprints, so the
        /// two properties can be set in any order.
        /// </summary>
        private static void OnNameSprintPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as SprintUC;
            var name = (string)e.NewValue;
            control.NameSprintName.Content = $"{name} ({control.DurationOfSprints})";
        }

		/// <summary>
		/// This counterpart reads the current NameSprint. Before a name is assigned it uses the
		/// three-space default, giving "    (5)" for a duration of 5.
		/// </summary>
		private static void OnDurationOfSprintsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			var control = target as SprintUC;
			var durationOfSprints = (int)e.NewValue;
			control.NameSprintName.Content = $"{control.NameSprint} ({durationOfSprints})";
		}

		/// <summary>
		/// Asks the current culture's calendar for the week number, with weeks starting on Monday
		/// and week 1 being the first with at least four days in the new year. The number is
		/// returned as text for the label.
		/// </summary>
		private static string GetWeekNumber(DateTime date)
        {
            return CultureInfo.CurrentCulture.Calendar
              .GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday)
              .ToString();
        }

        /// <summary>
        /// Returns object only because the value is fed straight into string.Format.
        /// </summary>
        private static object GetAbbreviatedDayName(DateTime v)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(v.DayOfWeek);
        }

        /// <summary>
        /// The else branch sets gray directly without consulting IsGapBetween or
        /// IsCurrentOrFutureSprint. After a current sprint ends, the border shows those flags only
        /// once their own callbacks run again.
        /// </summary>
        private static void OnIsCurrentSprintPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as SprintUC;
            var newValue = (bool?)e.NewValue == true;
            if (newValue)
            {
                // The icon comes from the control's own resources under "OwnerImage". The cast
                // yields null if that resource is missing or is not a DrawingImage, leaving the
                // image empty.
                control.IsVisibleOnlyForMembersImage.Source = control.Resources["OwnerImage"] as System.Windows.Media.DrawingImage;
                control.IsVisibleOnlyForMembersImage.ToolTip = Common.Localization.Project.LanguageProjectTranslator.Instance["Project.Project.Planning.SprintIsCurrentSprint"];
                control.NameSprintBorderName.Background = new SolidColorBrush(Colors.Orange);
            }
            else
            {
                // Clearing the source and tooltip removes the icon entirely rather than hiding it.
                control.IsVisibleOnlyForMembersImage.Source = null;
                control.IsVisibleOnlyForMembersImage.ToolTip = string.Empty;
                control.NameSprintBorderName.Background = new SolidColorBrush(Colors.Gray);
            }
        }

        private static void OnIsGapBetweenPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as SprintUC;
            // Null counts as false, so resetting the flag to null takes the current-or-future or
            // past-sprint path.
            var newValue = (bool?)e.NewValue == true;
            if (newValue)
            {
                control.NameSprintBorderName.Background = new SolidColorBrush(Colors.Red);
                control.NameSprintBorderName.ToolTip = Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectPlanning.ThisIsAGapBetweeenSprints"];
            }
            else
            {
                if (control.IsCurrentOrFutureSprint == true)
                {
                    control.NameSprintBorderName.Background = new SolidColorBrush(Colors.SteelBlue);
                    control.NameSprintBorderName.ToolTip = Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectPlanning.CurrentOrFutureSprint"];
                }
                else
                {
                    control.NameSprintBorderName.Background = new SolidColorBrush(Colors.Gray);
                    control.NameSprintBorderName.ToolTip = Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectPlanning.PastSprint"];
                }
            }

            // Runs after the branch on purpose: a true IsCurrentSprint overrides whatever colour
            // and tooltip the gap logic chose.
            if (control.IsCurrentSprint == true)
            {
                control.NameSprintBorderName.Background = new SolidColorBrush(Colors.Orange);
                control.NameSprintBorderName.ToolTip = Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectPlanning.TisIsCurrentSprint"];
            }
        }

        /// <summary>
        /// Same precedence as the gap callback with the roles swapped. A true value here wins over
        /// a true IsGapBetween until the gap flag changes again.
        /// </summary>
        private static void OnIsCurrentOrFutureSprintPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as SprintUC;
            var newValue = (bool?)e.NewValue == true;
            if (newValue)
            {
                control.NameSprintBorderName.Background = new SolidColorBrush(Colors.SteelBlue);
                control.NameSprintBorderName.ToolTip = Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectPlanning.CurrentOrFutureSprint"];
            }
            else
            {
                if (control.IsGapBetween == true)
                {
                    control.NameSprintBorderName.Background = new SolidColorBrush(Colors.Red);
                    control.NameSprintBorderName.ToolTip = Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectPlanning.ThisIsAGapBetweeenSprints"];
                }
                else
                {
                    control.NameSprintBorderName.Background = new SolidColorBrush(Colors.Gray);
                    control.NameSprintBorderName.ToolTip = Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectPlanning.PastSprint"];
                }
            }

            // As in the gap callback, a true IsCurrentSprint is applied last and takes precedence.
            if (control.IsCurrentSprint == true)
            {
                control.NameSprintBorderName.Background = new SolidColorBrush(Colors.Orange);
                control.NameSprintBorderName.ToolTip = Common.Localization.Project.LanguageProjectTranslator.Instance["Project.ProjectPlanning.TisIsCurrentSprint"];
            }
        }

        /// <summary>
        /// Sets the tooltip of the name label, not of the border, so it does not collide with the
        /// status tooltips set on NameSprintBorderName.
        /// </summary>
        private static void OnDescriptionSprintPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var control = target as SprintUC;
            var description = (string)e.NewValue;
            control.NameSprintName.ToolTip = description;
        }
    }
}
