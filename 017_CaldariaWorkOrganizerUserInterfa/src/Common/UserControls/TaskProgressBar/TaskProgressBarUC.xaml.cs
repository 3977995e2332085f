/*
 * Draws a stacked progress bar for eight task counts grouped into four segments: open (open plus
 * question), in work (in work plus answered), later, and closed (closed, accepted plus rejected).
 * Each count is a WPF dependency property, and its change callback recalculates the whole bar from
 * all eight current values. Binding or setting any single count therefore refreshes every
 * rectangle width, tooltip, label and legend panel. Widths are cumulative: each rectangle ends
 * where the previous group's rectangle ends, plus its own share of the bar's fixed width. That is
 * why the four groups must be computed in that order.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.TaskProgressBar
{
    public partial class TaskProgressBarUC : UserControl
    {
        #region Members

        /// <summary>
        /// Every count registers with a default of 0 and a change callback. WPF fires the callback
        /// only when the value actually changes, so a newly built control keeps the widths and
        /// labels from its XAML until some count is set to a value other than 0.
        /// </summary>
        public static readonly DependencyProperty CountOfOpenTasksProperty =
            DependencyProperty.Register("CountOfOpenTasks", typeof(int), typeof(TaskProgressBarUC),
                new PropertyMetadata(0, OnCountOfOpenTasksPropertyChanged));

        public static readonly DependencyProperty CountOfInWorkTasksProperty =
            DependencyProperty.Register("CountOfInWorkTasks", typeof(int), typeof(TaskProgressBarUC),
                new PropertyMetadata(0, OnCountOfInWorkTasksPropertyChanged));

        public static readonly DependencyProperty CountOfQuestionTasksProperty =
            DependencyProperty.Register("CountOfQuestionTasks", typeof(int), typeof(TaskProgressBarUC),
                new PropertyMetadata(0, OnCountOfQuestionTasksPropertyChanged));

        public static readonly DependencyProperty CountOfAnsweredTasksProperty =
            DependencyProperty.Register("CountOfAnsweredTasks", typeof(int), typeof(TaskProgressBarUC),
                new PropertyMetadata(0, OnCountOfAnsweredTasksPropertyChanged));

        public static readonly DependencyProperty CountOfLaterTasksProperty =
            DependencyProperty.Register("CountOfLaterTasks", typeof(int), typeof(TaskProgressBarUC),
                new PropertyMetadata(0, OnCountOfLaterTasksPropertyChanged));

        public static readonly DependencyProperty CountOfClosedTasksProperty =
            DependencyProperty.Register("CountOfClosedTasks", typeof(int), typeof(TaskProgressBarUC),
                new PropertyMetadata(0, OnCountOfClosedTasksPropertyChanged));

        public static readonly DependencyProperty CountOfAcceptedTasksProperty =
            DependencyProperty.Register("CountOfAcceptedTasks", typeof(int), typeof(TaskProgressBarUC),
                new PropertyMetadata(0, OnCountOfAcceptedTasksPropertyChanged));

        public static readonly DependencyProperty CountOfRejectedTasksProperty =
            DependencyProperty.Register("CountOfRejectedTasks", typeof(int), typeof(TaskProgressBarUC),
                new PropertyMetadata(0, OnCountOfRejectedTasksPropertyChanged));

        #endregion Members

        #region Constructor

        public TaskProgressBarUC()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. Bindings and styles write the
        /// dependency property directly and skip these setters, so the recalculation lives in the
        /// static callbacks rather than here.
        /// </summary>
        public int CountOfOpenTasks
        {
            get { return (int)GetValue(CountOfOpenTasksProperty); }
            set { SetValue(CountOfOpenTasksProperty, value); }
        }

        public int CountOfInWorkTasks
        {
            get { return (int)GetValue(CountOfInWorkTasksProperty); }
            set { SetValue(CountOfInWorkTasksProperty, value); }
        }

        public int CountOfQuestionTasks
        {
            get { return (int)GetValue(CountOfQuestionTasksProperty); }
            set { SetValue(CountOfQuestionTasksProperty, value); }
        }

        public int CountOfAnsweredTasks
        {
            get { return (int)GetValue(CountOfAnsweredTasksProperty); }
            set { SetValue(CountOfAnsweredTasksProperty, value); }
        }

        public int CountOfLaterTasks
        {
            get { return (int)GetValue(CountOfLaterTasksProperty); }
            set { SetValue(CountOfLaterTasksProperty, value); }
        }

        public int CountOfClosedTasks
        {
            get { return (int)GetValue(CountOfClosedTasksProperty); }
            set { SetValue(CountOfClosedTasksProperty, value); }
        }

        public int CountOfAcceptedTasks
        {
            get { return (int)GetValue(CountOfAcceptedTasksProperty); }
            set { SetValue(CountOfAcceptedTasksProperty, value); }
        }

        public int CountOfRejectedTasks
        {
            get { return (int)GetValue(CountOfRejectedTasksProperty); }
            set { SetValue(CountOfRejectedTasksProperty, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// All eight callbacks behave the same. The properties are registered on this type, so
        /// target is the control whose count changed. The whole bar is recomputed, not just one
        /// segment, because one count shifts every group's share of the total.
        /// </summary>
        private static void OnCountOfOpenTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TaskProgressBarUC taskProgressBarUC = target as TaskProgressBarUC;

            CalculateTheTaskProgressBar(taskProgressBarUC);
        }

        private static void OnCountOfInWorkTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TaskProgressBarUC taskProgressBarUC = target as TaskProgressBarUC;

            CalculateTheTaskProgressBar(taskProgressBarUC);
        }

        private static void OnCountOfQuestionTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TaskProgressBarUC taskProgressBarUC = target as TaskProgressBarUC;

            CalculateTheTaskProgressBar(taskProgressBarUC);
        }

        private static void OnCountOfAnsweredTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TaskProgressBarUC taskProgressBarUC = target as TaskProgressBarUC;

            CalculateTheTaskProgressBar(taskProgressBarUC);
        }

        private static void OnCountOfLaterTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TaskProgressBarUC taskProgressBarUC = target as TaskProgressBarUC;

            CalculateTheTaskProgressBar(taskProgressBarUC);
        }
        private static void OnCountOfClosedTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TaskProgressBarUC taskProgressBarUC = target as TaskProgressBarUC;

            CalculateTheTaskProgressBar(taskProgressBarUC);
        }

        private static void OnCountOfAcceptedTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TaskProgressBarUC taskProgressBarUC = target as TaskProgressBarUC;

            CalculateTheTaskProgressBar(taskProgressBarUC);
        }

        private static void OnCountOfRejectedTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TaskProgressBarUC taskProgressBarUC = target as TaskProgressBarUC;

            CalculateTheTaskProgressBar(taskProgressBarUC);
        }

        /// <summary>
        /// Recomputes all four segments from the current counts. It writes widths, tooltips, label
        /// texts, visibilities and margins directly onto elements named in the XAML.
        /// </summary>
        private static void CalculateTheTaskProgressBar(TaskProgressBarUC taskProgressBarUC)
        {
            // This must match the Width of WidthOfTaskProgressBarName in the XAML, or the bar will
            // overrun or fall short of its border.
            int maxWidthOfTaskProgresBar = 272;
            // All eight counts go into the total, so the four group shares add up to the whole
            // bar. The closed rectangle therefore reaches the full width whenever the total is
            // positive.
            int totalCount = taskProgressBarUC.CountOfRejectedTasks + taskProgressBarUC.CountOfAcceptedTasks + taskProgressBarUC.CountOfClosedTasks + taskProgressBarUC.CountOfLaterTasks + taskProgressBarUC.CountOfAnsweredTasks + taskProgressBarUC.CountOfQuestionTasks + taskProgressBarUC.CountOfInWorkTasks + taskProgressBarUC.CountOfOpenTasks;
            // percent scales each share to 0 to 100 for display and is divided back out for
            // widths, so width = count / total * bar width. Example: open 2, question 1, in work
            // 1, later 1, closed 3 and the rest 0 give a total of 8. The open group is then 3,
            // which is 37.5%, so its width is 37.5 * 272 / 100 = 102.
            int percent = 100;
            // In Open:
            double countOfOpenTask = taskProgressBarUC.CountOfOpenTasks + taskProgressBarUC.CountOfQuestionTasks;
            double percentOfOpenTask = (percent * countOfOpenTask) / totalCount;
            double calculatedWidthOfOpenTask = 0;

            // A group with no tasks gets width 0 here, and later groups fall back to the previous
            // cumulative width instead. So the division result is used for a width only when the
            // group, and hence the total, is positive.
            if (countOfOpenTask > 0)
                calculatedWidthOfOpenTask = (percentOfOpenTask * maxWidthOfTaskProgresBar) / percent;
            else
                calculatedWidthOfOpenTask = 0;

            taskProgressBarUC.WidthOpenTasksRectangle.Width = calculatedWidthOfOpenTask;
            // The int cast truncates the percentage, while the count is printed from the double.
            // The example above shows "37% (3/8)". Because each group is truncated, the shown
            // percentages can sum to less than 100.
            taskProgressBarUC.WidthOpenTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentOfOpenTask, countOfOpenTask, totalCount);
            taskProgressBarUC.InOpenLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentOfOpenTask, countOfOpenTask, totalCount);
            // Hidden keeps the panel's layout slot in WPF. The in-work panel gets its left margin
            // of 25 only while the open panel is visible.
            if (countOfOpenTask == 0)
            {
                taskProgressBarUC.InOpenPanelName.Visibility = Visibility.Hidden;
                taskProgressBarUC.InWorkPanelName.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                taskProgressBarUC.InOpenPanelName.Visibility = Visibility.Visible;
                taskProgressBarUC.InWorkPanelName.Margin = new Thickness(25, 0, 0, 0);
            }


            // In Work:
            double countOfInWork = taskProgressBarUC.CountOfInWorkTasks + taskProgressBarUC.CountOfAnsweredTasks;
            double percentOfInWork = (percent * countOfInWork) / totalCount;
            double calculatedWidthOfInWork = 0;
            // The in-work rectangle ends at the open width plus its own share. In the example, in
            // work is 1 of 8, or 34 wide, so its rectangle is 102 + 34 = 136 wide.
            if (countOfInWork > 0)
                calculatedWidthOfInWork = ((percentOfInWork * maxWidthOfTaskProgresBar) / percent) + calculatedWidthOfOpenTask;
            else
                calculatedWidthOfInWork = calculatedWidthOfOpenTask;

            // Tooltip and label show only this group's own share, not the cumulative width the
            // rectangle is drawn to.
            taskProgressBarUC.WidthInWorkTasksRectangle.Width = calculatedWidthOfInWork;
            taskProgressBarUC.WidthInWorkTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentOfInWork, countOfInWork, totalCount);
            taskProgressBarUC.InWorkLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentOfInWork, countOfInWork, totalCount);
            if (countOfInWork == 0)
            {
                taskProgressBarUC.InWorkPanelName.Visibility = Visibility.Hidden;
            }
            else
                taskProgressBarUC.InWorkPanelName.Visibility = Visibility.Visible;

            // The first row of legend panels is hidden only when both the open and the in-work
            // groups are empty.
            if (countOfOpenTask == 0 && countOfInWork == 0)
                taskProgressBarUC.FirstStackPanelRowName.Visibility = Visibility.Hidden;
            else
                taskProgressBarUC.FirstStackPanelRowName.Visibility = Visibility.Visible;


            // In Later:
            double countOfLaterTask = taskProgressBarUC.CountOfLaterTasks;
            double percentOfLaterTask = (percent * countOfLaterTask) / totalCount;
            double calculatedWidthOfLaterTask = 0;

            // Builds on the in-work width. With later at 1 of 8 in the example, the rectangle ends
            // at 136 + 34 = 170.
            if (countOfLaterTask > 0)
                calculatedWidthOfLaterTask = (percentOfLaterTask * maxWidthOfTaskProgresBar) / percent + calculatedWidthOfInWork;
            else
                calculatedWidthOfLaterTask = calculatedWidthOfInWork;

            taskProgressBarUC.WidthLaterTasksRectangle.Width = calculatedWidthOfLaterTask;
            taskProgressBarUC.WidthLaterTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentOfLaterTask, countOfLaterTask, totalCount);
            taskProgressBarUC.InLaterLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentOfLaterTask, countOfLaterTask, totalCount);
            // This follows the same margin rule as the first two panels: the closed panel gets its
            // left margin of 25 only while the later panel is shown.
            if (countOfLaterTask == 0)
            {
                taskProgressBarUC.InLaterPanelName.Visibility = Visibility.Hidden;
                taskProgressBarUC.InClosedPanelName.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                taskProgressBarUC.InLaterPanelName.Visibility = Visibility.Visible;
                taskProgressBarUC.InClosedPanelName.Margin = new Thickness(25, 0, 0, 0);
            }

            // In Closed:
            double countOfClosedTask = taskProgressBarUC.CountOfRejectedTasks + taskProgressBarUC.CountOfClosedTasks + taskProgressBarUC.CountOfAcceptedTasks;
            // Closed, accepted and rejected tasks all count toward the last segment.
            double percentOfClosedTask = (percent * countOfClosedTask) / totalCount;
            double calculatedWidthOfClosedTask = 0;

            // Adds the last share to the later width. In the example, 3 of 8 gives 102, so 170 +
            // 102 = 272, which is the full bar.
            if (countOfClosedTask > 0)
                calculatedWidthOfClosedTask = ((percentOfClosedTask * maxWidthOfTaskProgresBar) / percent) + calculatedWidthOfLaterTask;
            else
                calculatedWidthOfClosedTask = calculatedWidthOfLaterTask;

            taskProgressBarUC.WidthClosedTasksRectangle.Width = calculatedWidthOfClosedTask;
            taskProgressBarUC.WidthClosedTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentOfClosedTask, countOfClosedTask, totalCount);
            taskProgressBarUC.InClosedLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentOfClosedTask, countOfClosedTask, totalCount);
            // When every count is zero, each rectangle's width ends up 0, and all four panels plus
            // the first row are hidden.
            if (countOfClosedTask == 0)
            {
                taskProgressBarUC.InClosedPanelName.Visibility = Visibility.Hidden;
            }
            else
                taskProgressBarUC.InClosedPanelName.Visibility = Visibility.Visible;
        }
        #endregion Methods
    }
}
