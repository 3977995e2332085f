/*
 * Shows a presence icon on a colored background, driven by a nullable presence type and a nullable
 * flag that replaces the icon with a generic absence one. A change of type runs one rendering
 * routine. That routine gets a Path geometry from the control's resources through
 * GetPresenceTypeIcon, stores it in PresenceTypeButton.Tag, then picks foreground and rectangle
 * colors by type group. GetPresenceTypeIcon also sets the stack panel visibility and the border
 * tooltip, so it runs first. When the flag is true, the absence icon and tooltip are applied last
 * and override the type-specific ones; clearing the flag re-renders from the current type.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using PresenceTypes = Caldaria.WorkOrganizer.CommonLayout.Database.Enums.PresenceType;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Calendar
{
    public partial class PresenceUC : UserControl
    {
        /// <summary>
        /// Registered with a null default; each change of value re-renders through
        /// OnSomePresenceTypePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty PresenceTypeProperty =
            DependencyProperty.Register("PresenceType",
              typeof(PresenceType?),
              typeof(PresenceUC),
              new PropertyMetadata(null, new PropertyChangedCallback(OnSomePresenceTypePropertyChanged)));
        public PresenceUC()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Typed wrapper over PresenceTypeProperty. Null leaves no icon, with FirstStackPanel shown
        /// instead of SecondStackPanel.
        /// </summary>
        public PresenceType? PresenceType
        {
            get
            {
                var value = (PresenceType?)GetValue(PresenceTypeProperty);
                if (value == null)
                    return null;
                return (PresenceType)value;
            }

            set { SetValue(PresenceTypeProperty, value); }
        }

        /// <summary>
        /// Null default. True swaps in the absence icon; false or null re-renders from
        /// PresenceType.
        /// </summary>
        public static readonly DependencyProperty UpsanceTypeIsNotVisibleProperty =
            DependencyProperty.Register("UpsanceTypeIsNotVisible",
              typeof(bool?),
              typeof(PresenceUC),
              new PropertyMetadata(null, new PropertyChangedCallback(OnUpsanceTypeIsNotVisibleChanged)));
        public bool? UpsanceTypeIsNotVisible
        {
            get
            {
                var value = (bool?)GetValue(UpsanceTypeIsNotVisibleProperty);
                if (value == null)
                    return null;
                return (bool?)value;
            }

            set { SetValue(UpsanceTypeIsNotVisibleProperty, value); }
        }
        /// <summary>
        /// Change callback for the absence flag; it only acts when the target is a PresenceUC.
        /// </summary>
        private static void OnUpsanceTypeIsNotVisibleChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var presenceUC = target as PresenceUC;
            if (presenceUC != null)
            {
                // Only an explicit true applies the absence look. False and null both re-render,
                // restoring the type-specific icon, tooltip and colors.
                if (e.NewValue != null && (bool)e.NewValue)
                {
                    // Same tooltip and icon as the override at the end of the rendering routine;
                    // colors and panels are left untouched here.
                    presenceUC.ColorCurrentWorkBookTimeBorder.ToolTip = System.Environment.NewLine + "Absence";
                    presenceUC.PresenceTypeButton.Tag = null;
                    presenceUC.PresenceTypeButton.Tag = ((System.Windows.Shapes.Path)presenceUC.Resources["UpsentIcon"]).Data;
                }
                else
                    OnSomePresenceTypePropertyChanged(presenceUC, default);
            }
        }

        /// <summary>
        /// PresenceTypeProperty callback. The event args are not read further on, so the flag
        /// callback can pass default ones.
        /// </summary>
        private static void OnSomePresenceTypePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {            
            OnSomeWorktimeIsPropertyChanged(target, e);
        }

        /// <summary>
        /// Rebuilds icon, tooltip, panel visibility and colors from the control's current
        /// PresenceType and absence flag.
        /// </summary>
        private static void OnSomeWorktimeIsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var presenceUC = target as PresenceUC;
            // Work cases use this black brush unchanged for their foregrounds; the other groups
            // replace it with white.
            var brush = new SolidColorBrush(Colors.Black);
            // Tag is cleared first, so the following assignment always replaces a null value.
            presenceUC.PresenceTypeButton.Tag = null;

            // This call also switches the panels and sets the tooltip, and returns null for a null
            // or unlisted type.
            presenceUC.PresenceTypeButton.Tag = GetPresenceTypeIcon(presenceUC.PresenceType, presenceUC);

            // First pass: white foregrounds for FreeDayHollyDay, Lock and absence types, with a
            // steel blue fill for absence types. For null, or a value with no case, the earlier
            // colors stay.
            switch (presenceUC.PresenceType)
            {
                case PresenceTypes.FreeDayHollyDay:
                case PresenceTypes.Lock:
                    brush = new SolidColorBrush(Colors.White);
                    presenceUC.PresenceTypeButton.Foreground = brush;
                    presenceUC.ColorCurrentWorkBookTimeLabel2.Foreground = brush;
                    break;
                case PresenceTypes.Vacation:
                case PresenceTypes.Sick:
                case PresenceTypes.SickWithoutAcknowledged:
                case PresenceTypes.BabyVacation:
                case PresenceTypes.NotPaidVacation:
                case PresenceTypes.PaidLeave:
                case PresenceTypes.OverTime:
                case PresenceTypes.AnotherAbsenceDay:
                    presenceUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    brush = new SolidColorBrush(Colors.White);
                    presenceUC.PresenceTypeButton.Foreground = brush;
                    presenceUC.ColorCurrentWorkBookTimeLabel2.Foreground = brush;
                    break;
                // Work types get the grey fill and black foregrounds.
                case PresenceTypes.Work:
                case PresenceTypes.HalfVacation:
                case PresenceTypes.HalfHomeOffice:
                case PresenceTypes.HomeOffice:
                case PresenceTypes.BusinessTrip:
                    // The fill comes from an ARGB hex string parsed by BrushConverter and cast to
                    // SolidColorBrush.
                    presenceUC.ColorCurrentWorkBookTimeRectangle.Fill = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFC7C7C7"));
                    presenceUC.PresenceTypeButton.Foreground = brush;
                    presenceUC.ColorCurrentWorkBookTimeLabel2.Foreground = brush;
                    break;
            }
            // Second pass: FreeDayHollyDay and Lock get their only fill here, gray. Absence types
            // get steel blue again, and work types keep the fill set above.
            switch (presenceUC.PresenceType)
            {
                case PresenceTypes.FreeDayHollyDay:
                case PresenceTypes.Lock:
                    presenceUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.Gray);
                    break;
                case PresenceTypes.Vacation:
                case PresenceTypes.Sick:
                case PresenceTypes.SickWithoutAcknowledged:
                case PresenceTypes.BabyVacation:
                case PresenceTypes.NotPaidVacation:
                case PresenceTypes.PaidLeave:
                case PresenceTypes.OverTime:
                case PresenceTypes.AnotherAbsenceDay:
                    presenceUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.SteelBlue);
                    break;
            }

            // Applied last so that, while the flag is true, any type change still ends with the
            // absence icon and tooltip. The type-based colors remain.
            if (presenceUC.UpsanceTypeIsNotVisible.HasValue && presenceUC.UpsanceTypeIsNotVisible.Value)
            {
                presenceUC.ColorCurrentWorkBookTimeBorder.ToolTip = System.Environment.NewLine + "Absence";
                presenceUC.PresenceTypeButton.Tag = null;
                presenceUC.PresenceTypeButton.Tag = ((System.Windows.Shapes.Path)presenceUC.Resources["UpsentIcon"]).Data;
            }
        }

        /// <summary>
        /// Returns the Data geometry of the Path resource for the given type, and adjusts the
        /// panels and tooltip to match.
        /// </summary>
        private static object GetPresenceTypeIcon(PresenceType? presenceType, PresenceUC presenceUC)
        {
            // It assumes an icon will be found; the code after the switch undoes this when none
            // is.
            presenceUC.FirstStackPanel.Visibility = Visibility.Collapsed;
            presenceUC.SecondStackPanel.Visibility = Visibility.Visible;
            // For null the tooltip is not touched, so the last one stays. Otherwise it is a line
            // break followed by Helper's description of the value.
            if (presenceType.HasValue)
            {
                presenceUC.ColorCurrentWorkBookTimeBorder.ToolTip = System.Environment.NewLine + Caldaria.WorkOrganizer.UserInterface.Common.Helper.GetDescriptionFromEnumValue(presenceType, typeof(PresenceType));
            }
            // Every key must be present in Resources as a Path, because each entry is cast and its
            // Data read directly.
            switch (presenceType)
            {
                case PresenceTypes.Work:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["WorkPresenceIcon"]).Data;
                case PresenceTypes.FreeDayHollyDay:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["FreeDayHollyDayPresenceIcon"]).Data;
                case PresenceTypes.HalfVacation:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["HalfVacationPresenceIcon"]).Data;

                case PresenceTypes.Lock:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["LockIcon"]).Data;
                case PresenceTypes.Vacation:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["VacationIcon"]).Data;
                case PresenceTypes.HomeOffice:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["HomeOfficeIcon"]).Data;
                case PresenceTypes.BusinessTrip:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["BusinessTripIcon"]).Data;
                case PresenceTypes.AnotherAbsenceDay:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["AnotherAbsenceDayIcon"]).Data;
                case PresenceTypes.NotPaidVacation:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["NotPaidVacationIcon"]).Data;
                case PresenceTypes.BabyVacation:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["BabyVacationIcon"]).Data;
                case PresenceTypes.Sick:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["SickIcon"]).Data;
                case PresenceTypes.PaidLeave:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["PaidLeaveIcon"]).Data;
                case PresenceTypes.HalfHomeOffice:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["HalfHomeOfficeIcon"]).Data;
                case PresenceTypes.OverTime:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["OverTimeIcon"]).Data;
                case PresenceTypes.SickWithoutAcknowledged:
                    return ((System.Windows.Shapes.Path)presenceUC.Resources["SickWithoutAcknowledgedIcon"]).Data;
            }
            // Reached for null or a value with no case: FirstStackPanel is shown instead and Tag
            // ends up null.
            presenceUC.FirstStackPanel.Visibility = Visibility.Visible;
            presenceUC.SecondStackPanel.Visibility = Visibility.Collapsed;

            return null;
        }
    }
}
