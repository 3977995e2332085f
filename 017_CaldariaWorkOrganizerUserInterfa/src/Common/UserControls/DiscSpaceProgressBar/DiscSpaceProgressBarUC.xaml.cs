/*
 * Draws used versus available disc space, in MB, as two rectangles on a bar 222 units long, with a
 * label and tooltips. Each of the two integer dependency properties has its own change callback.
 * Both callbacks call one static routine that recomputes everything from the current pair, so the
 * order in which the properties are set does not matter. The used rectangle's width is its share
 * of the bar. The available rectangle's width adds that to its own share, so it reaches from the
 * left edge to the end of the filled part.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DiscSpaceProgressBar
{
    /// <summary>
    /// Interaction logic for DiscSpaceProgressBarUC.xaml
    /// </summary>
    public partial class DiscSpaceProgressBarUC : UserControl
    {
        public DiscSpaceProgressBarUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used space in MB; any change recomputes the whole bar.
        /// </summary>
        public static readonly DependencyProperty CountOfUsedDiscSpaceProperty =
            DependencyProperty.Register("CountOfUsedDiscSpace", typeof(int), typeof(DiscSpaceProgressBarUC),
                new PropertyMetadata(0, OnCountOfOpenTasksPropertyChanged));

        public int CountOfUsedDiscSpace
        {
            get { return (int)GetValue(CountOfUsedDiscSpaceProperty); }
            set { SetValue(CountOfUsedDiscSpaceProperty, value); }
        }

        /// <summary>
        /// Available space in MB; together with the used count it forms the total that the bar
        /// divides.
        /// </summary>
        public static readonly DependencyProperty CountOfAvailableDiscSpaceProperty =
        DependencyProperty.Register("CountOfAvailableDiscSpace", typeof(int), typeof(DiscSpaceProgressBarUC),
          new PropertyMetadata(0, OnCountOfClosedTasksPropertyChanged));

        public int CountOfAvailableDiscSpace
        {
            get { return (int)GetValue(CountOfAvailableDiscSpaceProperty); }
            set { SetValue(CountOfAvailableDiscSpaceProperty, value); }
        }


        /// <summary>
        /// Reads both counts back through the properties rather than using the event value, so the
        /// routine always sees the current pair.
        /// </summary>
        private static void OnCountOfOpenTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            //ALWAYS CONVERT DIRECTLY TO THE CONTROL
            var discSpaceProgressBarUC = target as DiscSpaceProgressBarUC;
            var valueOfEvent = (int)e.NewValue;

            CalculateTheTaskProgressBar(discSpaceProgressBarUC);

        }

        private static void OnCountOfClosedTasksPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            //ALWAYS CONVERT DIRECTLY TO THE CONTROL
            var discSpaceProgressBarUC = target as DiscSpaceProgressBarUC;
            var valueOfEvent = (int)e.NewValue;

            CalculateTheTaskProgressBar(discSpaceProgressBarUC);
        }


        /// <summary>
        /// Example: with 300 used and 700 available, the total is 1000. Used is 30% and 30 * 222 /
        /// 100 = 66.6 wide. Available is 70% and 155.4 + 66.6 = 222 wide, the full bar.
        /// </summary>
        private static void CalculateTheTaskProgressBar(DiscSpaceProgressBarUC discSpaceProgressBarUC)
        {
            int itWillGoTo = 222;  //GO ONLY UNTIL HALF THE BORDER
            var totalValue = discSpaceProgressBarUC.CountOfAvailableDiscSpace + discSpaceProgressBarUC.CountOfUsedDiscSpace;
            int allInPercent = 100;

            double openTasks = discSpaceProgressBarUC.CountOfUsedDiscSpace;
            // This is double division. With both counts zero the percentages are NaN, yet the
            // width branches below still give 0.
            double percentOpenTasks = allInPercent * openTasks / totalValue;
            double openWidht = 0;
            // The width is 0 when nothing is used, whatever the percentage.
            if (openTasks > 0)
                openWidht = percentOpenTasks * itWillGoTo / allInPercent;
            else
                openWidht = 0;

            //OpenTasks
            discSpaceProgressBarUC.WidthOpenTasksRectangle.Width = openWidht;
            discSpaceProgressBarUC.WidthOpenTasksRectangle.ToolTip = $"{(int)percentOpenTasks}% ({openTasks}/{totalValue})";
            discSpaceProgressBarUC.InOpenLabelName.Content = $"{(int)percentOpenTasks}% ({openTasks}/{totalValue})MB";
            // Hides the label panel when nothing is used, so no 0% text is shown.
            if (openTasks == 0)
            {
                discSpaceProgressBarUC.InOpenPanelName.Visibility = Visibility.Collapsed;
            }
            else
            {
                discSpaceProgressBarUC.InOpenPanelName.Visibility = Visibility.Visible;
            }


            double closedTasks = discSpaceProgressBarUC.CountOfAvailableDiscSpace;
            double percentClosedTasks = allInPercent * closedTasks / totalValue;
            double closedWidht = 0;
            // Stacks on openWidht, so the rectangle ends at the used width plus its own share.
            // With no available space it matches the used width exactly.
            if (closedTasks > 0)
                closedWidht = percentClosedTasks * itWillGoTo / allInPercent + openWidht;
            else
                closedWidht = openWidht;

            //ClosedTasks
            discSpaceProgressBarUC.WidthClosedTasksRectangle.Width = closedWidht;
            discSpaceProgressBarUC.WidthClosedTasksRectangle.ToolTip = $"{(int)percentClosedTasks}% ({closedTasks}/{totalValue})";



            // Combines both figures and the total on three lines. The int cast truncates the
            // percentages rather than rounding them, so 2 used of 3 shows 66%.
            discSpaceProgressBarUC.InOpenImageName.ToolTip =
                $"Used: {discSpaceProgressBarUC.CountOfUsedDiscSpace}MB {(int)percentOpenTasks}% ({openTasks}/{totalValue}){Environment.NewLine}" +
                $"Available: {discSpaceProgressBarUC.CountOfAvailableDiscSpace}MB {(int)percentClosedTasks}% ({closedTasks}/{totalValue}){Environment.NewLine} " +
                $"Total: {totalValue}MB";
        }
    }
}
