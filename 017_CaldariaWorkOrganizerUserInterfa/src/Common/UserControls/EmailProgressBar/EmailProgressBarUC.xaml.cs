using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.EmailProgressBar
{
    /// <summary>
    /// Interaction logic for EmailProgressBarUC.xaml
    /// </summary>
    public partial class EmailProgressBarUC : UserControl
    {
        /// <summary>
        /// Each count property re-runs the whole layout when it changes, so the four counts can be
        /// set in any order, and the bar shows each intermediate state in between. WPF does not
        /// raise the callback for the default 0, so the XAML's zero-width bar and empty legend
        /// labels remain until a count first changes.
        /// </summary>
        public static readonly DependencyProperty CountOfOpenEmailsProperty = DependencyProperty.Register("CountOfOpenEmails", typeof(int),
            typeof(EmailProgressBarUC), new PropertyMetadata(0, new PropertyChangedCallback(OnCountOfOpenTasksPropertyChanged)));
        public static readonly DependencyProperty CountOfInWorkEmailsProperty = DependencyProperty.Register("CountOfInWorkEmails", typeof(int),
            typeof(EmailProgressBarUC), new PropertyMetadata(0, new PropertyChangedCallback(OnCountOfInWorkTasksPropertyChanged)));
        public static readonly DependencyProperty CountOfLaterEmailsProperty = DependencyProperty.Register("CountOfLaterEmails", typeof(int),
            typeof(EmailProgressBarUC), new PropertyMetadata(0, new PropertyChangedCallback(OnCountOfLaterTasksPropertyChanged)));
        public static readonly DependencyProperty CountOfClosedEmailsProperty = DependencyProperty.Register("CountOfClosedEmails", typeof(int),
            typeof(EmailProgressBarUC), new PropertyMetadata(0, new PropertyChangedCallback(OnCountOfClosedTasksPropertyChanged)));

        public EmailProgressBarUC()
        {
            this.InitializeComponent();
        }

        #region Public Properties
        public int CountOfOpenEmails 
        {
            get
            {
                return (int)GetValue(CountOfOpenEmailsProperty);
            }
            set
            {
                SetValue(CountOfOpenEmailsProperty, value);
            }
        }
        public int CountOfInWorkEmails
        {
            get
            {
                return (int)GetValue(CountOfInWorkEmailsProperty);
            }
            set
            {
                SetValue(CountOfInWorkEmailsProperty, value);
            }
        }
        public int CountOfLaterEmails
        {
            get
            {
                return (int)GetValue(CountOfLaterEmailsProperty);
            }
            set
            {
                SetValue(CountOfLaterEmailsProperty, value);
            }
        }
        public int CountOfClosedEmails
        {
            get
            {
                return (int)GetValue(CountOfClosedEmailsProperty);
            }
            set
            {
                SetValue(CountOfClosedEmailsProperty, value);
            }
        }
        #endregion

        #region Private Methods

        private static void OnCountOfOpenTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            EmailProgressBarUC emailProgressBarUC = target as EmailProgressBarUC;
            int countOfOpenTasks = (int)e.NewValue;
            CalculateTheTaskProgressBar(emailProgressBarUC);
        }

        private static void OnCountOfInWorkTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            EmailProgressBarUC emailProgressBarUC = target as EmailProgressBarUC;
            int countOfInWorkTasks = (int)e.NewValue;
            CalculateTheTaskProgressBar(emailProgressBarUC);
        }

        private static void OnCountOfLaterTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            EmailProgressBarUC emailProgressBarUC = target as EmailProgressBarUC;
            int countOfLaterTasks = (int)e.NewValue;
            CalculateTheTaskProgressBar(emailProgressBarUC);
        }

        private static void OnCountOfClosedTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            EmailProgressBarUC emailProgressBarUC = target as EmailProgressBarUC;
            int countOfClosedTasks = (int)e.NewValue;
            CalculateTheTaskProgressBar(emailProgressBarUC);
        }

        /// <summary>
        /// Rebuilds all four segments from the current counts. The rectangles share one
        /// left-aligned Grid cell, and later XAML children draw on top (Open over InWork over Later
        /// over Closed). Each width is therefore a running sum: its own share plus the shares of
        /// every segment drawn above it, which leaves exactly its own share visible. Example: open
        /// 2, in work 1, later 1, closed 0, total 4 gives widths 111, 166.5, 222 and 222, so the
        /// closed rectangle lies fully hidden under the later one.
        /// </summary>
        private static void CalculateTheTaskProgressBar(EmailProgressBarUC emailProgressBarUC)
        {
            // Must match the Border Width in EmailProgressBarUC.xaml, or a full bar overshoots or
            // falls short of the grey track.
            int overallRectangleWidthInXaml = 222;
            int overallNumberOfOpenTasks = emailProgressBarUC.CountOfClosedEmails + emailProgressBarUC.CountOfLaterEmails + emailProgressBarUC.CountOfInWorkEmails + emailProgressBarUC.CountOfOpenEmails;
            int oneHundredPercent = 100;

            double numberOfOpenTasks = emailProgressBarUC.CountOfOpenEmails;
            // This is double division, so a zero total gives NaN here rather than an exception.
            double percentValueOfOpenTasks = oneHundredPercent * numberOfOpenTasks / overallNumberOfOpenTasks;
            double widthOfOpenTasks = 0;
            // The > 0 guard keeps a zero-count segment from using that percentage, so when all
            // counts are 0 every width stays 0.
            if (numberOfOpenTasks > 0)
                widthOfOpenTasks = percentValueOfOpenTasks * overallRectangleWidthInXaml / oneHundredPercent;
            else
                widthOfOpenTasks = 0;
            emailProgressBarUC.WidthOpenTasksRectangle.Width = widthOfOpenTasks;
            // The percent is truncated, not rounded, so the legend can sum below 100. Three
            // segments of 1 each show 33% apiece.
            emailProgressBarUC.WidthOpenTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentValueOfOpenTasks, numberOfOpenTasks, overallNumberOfOpenTasks);
            emailProgressBarUC.InOpenLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentValueOfOpenTasks, numberOfOpenTasks, overallNumberOfOpenTasks);

            if (numberOfOpenTasks == 0)
            {
                emailProgressBarUC.InOpenPanelName.Visibility = Visibility.Collapsed;
                // With the open entry collapsed, the in-work entry becomes first in its row and
                // drops the 25 gap that only separates it from a preceding entry.
                emailProgressBarUC.InWorkPanelName.Margin = new Thickness(0,0,0,0);
            }
            else
            {
                emailProgressBarUC.InOpenPanelName.Visibility = Visibility.Visible;
                emailProgressBarUC.InWorkPanelName.Margin = new Thickness(25, 0, 0, 0);
            }

            double numberOfInWorkTasks = emailProgressBarUC.CountOfInWorkEmails;
            double percentValueOfInWorkTasks = oneHundredPercent * numberOfInWorkTasks / overallNumberOfOpenTasks;
            double widthOfInWorkTasks = 0;
            // This must run after the open width is final, because this width builds on it.
            if (numberOfInWorkTasks > 0)
                widthOfInWorkTasks = percentValueOfInWorkTasks * overallRectangleWidthInXaml / oneHundredPercent + widthOfOpenTasks;
            else
                widthOfInWorkTasks = widthOfOpenTasks;
            emailProgressBarUC.WidthInWorkTasksRectangle.Width = widthOfInWorkTasks;
            emailProgressBarUC.WidthInWorkTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentValueOfInWorkTasks, numberOfInWorkTasks, overallNumberOfOpenTasks);
            emailProgressBarUC.InWorkLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentValueOfInWorkTasks, numberOfInWorkTasks, overallNumberOfOpenTasks);

            if (numberOfInWorkTasks == 0)
            {
                emailProgressBarUC.InWorkPanelName.Visibility = Visibility.Collapsed; 
            }
            else
                emailProgressBarUC.InWorkPanelName.Visibility = Visibility.Visible;

            // The first row collapses only when both of its entries are empty, so it takes no
            // vertical space.
            if (numberOfOpenTasks == 0 && numberOfInWorkTasks == 0)
            {
                emailProgressBarUC.FirstStackPanelRowName.Visibility = Visibility.Collapsed;
            }
            else
                emailProgressBarUC.FirstStackPanelRowName.Visibility = Visibility.Visible;


            double numberOfLaterTasks = emailProgressBarUC.CountOfLaterEmails;
            double percentValueOfLaterTask = oneHundredPercent * numberOfLaterTasks / overallNumberOfOpenTasks;
            double widthOfLaterTasks = 0;
            if (numberOfLaterTasks > 0)
                widthOfLaterTasks = percentValueOfLaterTask * overallRectangleWidthInXaml / oneHundredPercent + widthOfInWorkTasks;
            else
                widthOfLaterTasks = widthOfInWorkTasks;
            emailProgressBarUC.WidthLaterTasksRectangle.Width = widthOfLaterTasks;
            emailProgressBarUC.WidthLaterTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentValueOfLaterTask, numberOfLaterTasks, overallNumberOfOpenTasks);
            emailProgressBarUC.InLaterLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentValueOfLaterTask, numberOfLaterTasks, overallNumberOfOpenTasks);

            if (numberOfLaterTasks == 0)
            {
                emailProgressBarUC.InLaterPanelName.Visibility = Visibility.Collapsed;
                // Same gap rule as the first row: the closed entry loses its left margin when the
                // later entry before it is hidden.
                emailProgressBarUC.InClosedPanelName.Margin = new Thickness(0, 0, 0, 0);
            }    
            else
            {
                emailProgressBarUC.InLaterPanelName.Visibility = Visibility.Visible;
                emailProgressBarUC.InClosedPanelName.Margin = new Thickness(25, 0, 0, 0);
            }

            double numberOfClosedTasks = emailProgressBarUC.CountOfClosedEmails;
            double percentValueOfClosedTasks = oneHundredPercent * numberOfClosedTasks / overallNumberOfOpenTasks;
            double widthOfClosedTasks = 0;
            if (numberOfClosedTasks > 0)
                widthOfClosedTasks = percentValueOfClosedTasks * overallRectangleWidthInXaml / oneHundredPercent + widthOfLaterTasks;
            else
                widthOfClosedTasks = widthOfLaterTasks;
            emailProgressBarUC.WidthClosedTasksRectangle.Width = widthOfClosedTasks;
            emailProgressBarUC.WidthClosedTasksRectangle.ToolTip = string.Format("{0}% ({1}/{2})", (int)percentValueOfClosedTasks, numberOfClosedTasks, overallNumberOfOpenTasks);
            emailProgressBarUC.InClosedLabelName.Content = string.Format("{0}% ({1}/{2})", (int)percentValueOfClosedTasks, numberOfClosedTasks, overallNumberOfOpenTasks);

            if (numberOfClosedTasks == 0)
            {
                emailProgressBarUC.InClosedPanelName.Visibility = Visibility.Collapsed;
            }
            else
                emailProgressBarUC.InClosedPanelName.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
