using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.EmailProgressBar
{
    /// <summary>
    /// Interaction logic for EmailReadUnreadProgressBarUC.xaml
    /// </summary>
    public partial class EmailReadUnreadProgressBarUC : UserControl
    {
        /// <summary>
        /// The unread count drives the elements named Open, and the read count drives those named
        /// Closed. Each change re-runs the full layout, and the default 0 raises no callback.
        /// </summary>
        public static readonly DependencyProperty CountOfUnreadEmailsProperty = DependencyProperty.Register("CountOfUnreadEmails", typeof(int),
            typeof(EmailReadUnreadProgressBarUC), new PropertyMetadata(0, new PropertyChangedCallback(OnCountOfOpenTasksPropertyChanged)));
        public static readonly DependencyProperty CountOfReadEmailsProperty = DependencyProperty.Register("CountOfReadEmails", typeof(int),
            typeof(EmailReadUnreadProgressBarUC), new PropertyMetadata(0, new PropertyChangedCallback(OnCountOfClosedTasksPropertyChanged)));

        public EmailReadUnreadProgressBarUC()
        {
            this.InitializeComponent();
        }

        #region Public Properties
        public int CountOfUnreadEmails 
        {
            get
            {
                return (int)GetValue(CountOfUnreadEmailsProperty);
            }
            set
            {
                SetValue(CountOfUnreadEmailsProperty, value);
            }
        }
        public int CountOfReadEmails
        {
            get
            {
                return (int)GetValue(CountOfReadEmailsProperty);
            }
            set
            {
                SetValue(CountOfReadEmailsProperty, value);
            }
        }
        #endregion

        #region Private Methods

        private static void OnCountOfOpenTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            EmailReadUnreadProgressBarUC emailReadUnreadProgressBarUC = target as EmailReadUnreadProgressBarUC;
            int countOfOpenTasks = (int)e.NewValue;
            CalculateTheTaskProgressBar(emailReadUnreadProgressBarUC);
        }

        private static void OnCountOfClosedTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            EmailReadUnreadProgressBarUC emailReadUnreadProgressBarUC = target as EmailReadUnreadProgressBarUC;
            int countOfClosedTasks = (int)e.NewValue;
            CalculateTheTaskProgressBar(emailReadUnreadProgressBarUC);
        }

        /// <summary>
        /// Two-segment version of the stacked bar. The unread (red) rectangle is drawn over the
        /// read (green) one, so the read width includes the unread width. Example: unread 3, read
        /// 1, total 4 gives unread 166.5 and read 55.5 + 166.5 = 222.
        /// </summary>
        private static void CalculateTheTaskProgressBar(EmailReadUnreadProgressBarUC emailReadUnreadProgressBarUC)
        {
            // Must equal the Border Width in EmailReadUnreadProgressBarUC.xaml.
            int overallRectangleWidthInXaml = 222;
            int overallNumberOfTasks = emailReadUnreadProgressBarUC.CountOfReadEmails + emailReadUnreadProgressBarUC.CountOfUnreadEmails;
            int oneHundredPercent = 100;

            double numberOfOpenTasks = emailReadUnreadProgressBarUC.CountOfUnreadEmails;
            // A zero total gives NaN here; the > 0 check below keeps the widths at 0 in that case.
            double percentValueOfOpenTasks = oneHundredPercent * numberOfOpenTasks / overallNumberOfTasks;
            double widthOfOpenTasks = 0;
            if (numberOfOpenTasks > 0)
                widthOfOpenTasks = percentValueOfOpenTasks * overallRectangleWidthInXaml / oneHundredPercent;
            else
                widthOfOpenTasks = 0;
            emailReadUnreadProgressBarUC.WidthOpenTasksRectangle.Width = widthOfOpenTasks;
            // The percent is truncated, so 1 unread of 3 shows 33% and 2 read of 3 shows 66%,
            // summing to 99.
            emailReadUnreadProgressBarUC.WidthOpenTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentValueOfOpenTasks, numberOfOpenTasks, overallNumberOfTasks);
            emailReadUnreadProgressBarUC.InOpenLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentValueOfOpenTasks, numberOfOpenTasks, overallNumberOfTasks);

            if (numberOfOpenTasks == 0)
            {
                emailReadUnreadProgressBarUC.InOpenPanelName.Visibility = Visibility.Collapsed;
            }
            else
            {
                emailReadUnreadProgressBarUC.InOpenPanelName.Visibility = Visibility.Visible;
            }

            double numberOfClosedTasks = emailReadUnreadProgressBarUC.CountOfReadEmails;
            double percentValueOfClosedTasks = oneHundredPercent * numberOfClosedTasks / overallNumberOfTasks;
            double widthOfClosedTasks = 0;
            // This must run after the unread width is final, because this width builds on it.
            if (numberOfClosedTasks > 0)
                widthOfClosedTasks = percentValueOfClosedTasks * overallRectangleWidthInXaml / oneHundredPercent + widthOfOpenTasks;
            else
                widthOfClosedTasks = widthOfOpenTasks;
            emailReadUnreadProgressBarUC.WidthClosedTasksRectangle.Width = widthOfClosedTasks;
            emailReadUnreadProgressBarUC.WidthClosedTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentValueOfClosedTasks, numberOfClosedTasks, overallNumberOfTasks);
            emailReadUnreadProgressBarUC.InClosedLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentValueOfClosedTasks, numberOfClosedTasks, overallNumberOfTasks);

            if (numberOfClosedTasks == 0)
            {
                emailReadUnreadProgressBarUC.InClosedPanelName.Visibility = Visibility.Collapsed;
            }
            else
                emailReadUnreadProgressBarUC.InClosedPanelName.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
