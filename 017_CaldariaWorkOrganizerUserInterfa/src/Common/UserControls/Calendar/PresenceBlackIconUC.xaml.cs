/*
 * Shows a presence icon with black-on-white styling, driven by two dependency properties: a
 * nullable presence type and a nullable flag that replaces the icon with a generic absence one.
 * Any change of the presence type runs one rendering routine. That routine asks
 * GetPresenceTypeIcon for a Path geometry from the control's resources, stores it in
 * PresenceTypeButton.Tag, then colors the button, label and rectangle by type group.
 * GetPresenceTypeIcon also sets which of the two stack panels is visible and sets the border
 * tooltip, so it runs before the coloring and before the absence override. While the flag is true,
 * its icon and tooltip are applied last and win; clearing the flag re-renders from the current
 * type.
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
    public partial class PresenceBlackIconUC : UserControl
    {
        /// <summary>
        /// Registered with a null default; each change of value runs the rendering routine through
        /// OnSomePresenceTypePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty PresenceTypeProperty =
            DependencyProperty.Register("PresenceType",
              typeof(PresenceType?),
              typeof(PresenceBlackIconUC),
              new PropertyMetadata(null, new PropertyChangedCallback(OnSomePresenceTypePropertyChanged)));
        public PresenceBlackIconUC()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Typed wrapper over PresenceTypeProperty. Null means no type, which GetPresenceTypeIcon
        /// shows by making FirstStackPanel visible and returning no icon.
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
        /// Null default. A change to true swaps in the absence icon; a change to false or null
        /// re-renders from PresenceType.
        /// </summary>
        public static readonly DependencyProperty UpsanceTypeIsNotVisibleProperty =
            DependencyProperty.Register("UpsanceTypeIsNotVisible",
              typeof(bool?),
              typeof(PresenceBlackIconUC),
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
        /// Change callback for the absence flag; it only handles targets that really are
        /// PresenceBlackIconUC.
        /// </summary>
        private static void OnUpsanceTypeIsNotVisibleChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var presenceBlackIconUC = target as PresenceBlackIconUC;
            if (presenceBlackIconUC != null)
            {
                // Only an explicit true applies the absence look. False and null both fall through
                // to a full re-render, which brings back the type-specific icon, tooltip and
                // colors.
                if (e.NewValue != null && (bool)e.NewValue)
                {
                    // This sets the same tooltip and icon as the override at the end of the
                    // rendering routine, but leaves colors and panel visibility as they were.
                    presenceBlackIconUC.ColorCurrentWorkBookTimeBorder.ToolTip = System.Environment.NewLine + "Absence";
                    presenceBlackIconUC.PresenceTypeButton.Tag = null;
                    presenceBlackIconUC.PresenceTypeButton.Tag = ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["UpsentIcon"]).Data;
                }
                else
                    OnSomePresenceTypePropertyChanged(presenceBlackIconUC, default);
            }
        }

        /// <summary>
        /// Change callback for PresenceTypeProperty. The rendering routine reads current values
        /// from the control, not from the event args, which is why the flag callback can pass
        /// default args.
        /// </summary>
        private static void OnSomePresenceTypePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {            
            OnSomeWorktimeIsPropertyChanged(target, e);
        }

        /// <summary>
        /// Rebuilds the icon, tooltip, panel visibility and colors from the control's current
        /// PresenceType and absence flag.
        /// </summary>
        private static void OnSomeWorktimeIsPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var presenceBlackIconUC = target as PresenceBlackIconUC;
            // The initial black brush is replaced in every case that uses it.
            var brush = new SolidColorBrush(Colors.Black);
            // Tag is cleared first, so the next assignment always replaces a null value.
            presenceBlackIconUC.PresenceTypeButton.Tag = null;

            // Besides returning the geometry, this call sets the panels and the tooltip. For a
            // null or unlisted type it returns null, leaving Tag empty.
            presenceBlackIconUC.PresenceTypeButton.Tag = GetPresenceTypeIcon(presenceBlackIconUC.PresenceType, presenceBlackIconUC);

            // First pass sets the foregrounds: steel blue for FreeDayHollyDay and Lock, red for
            // absence types, black for work types. Absence and work types also get a white
            // rectangle. For null, or a value with no case, nothing matches and the earlier colors
            // stay.
            switch (presenceBlackIconUC.PresenceType)
            {
                case PresenceTypes.FreeDayHollyDay:
                case PresenceTypes.Lock:
                    brush = new SolidColorBrush(Colors.SteelBlue);
                    presenceBlackIconUC.PresenceTypeButton.Foreground = brush;
                    presenceBlackIconUC.ColorCurrentWorkBookTimeLabel2.Foreground = brush;
                    break;
                case PresenceTypes.Vacation:
                case PresenceTypes.Sick:
                case PresenceTypes.SickWithoutAcknowledged:
                case PresenceTypes.BabyVacation:
                case PresenceTypes.NotPaidVacation:
                case PresenceTypes.PaidLeave:
                case PresenceTypes.OverTime:
                case PresenceTypes.AnotherAbsenceDay:
                    presenceBlackIconUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.White);
                    brush = new SolidColorBrush(Colors.Red);
                    presenceBlackIconUC.PresenceTypeButton.Foreground = brush;
                    presenceBlackIconUC.ColorCurrentWorkBookTimeLabel2.Foreground = brush;
                    break;
                case PresenceTypes.Work:
                case PresenceTypes.HalfVacation:
                case PresenceTypes.HalfHomeOffice:
                case PresenceTypes.HomeOffice:
                case PresenceTypes.BusinessTrip:
                    presenceBlackIconUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.White);
                    brush = new SolidColorBrush(Colors.Black);
                    presenceBlackIconUC.PresenceTypeButton.Foreground = brush;
                    presenceBlackIconUC.ColorCurrentWorkBookTimeLabel2.Foreground = brush;
                    break;
            }
            // Second pass sets the rectangle fill. For FreeDayHollyDay and Lock this is their only
            // fill assignment. Absence types get the same white again, and work types keep the
            // white from the first pass.
            switch (presenceBlackIconUC.PresenceType)
            {
                case PresenceTypes.FreeDayHollyDay:
                case PresenceTypes.Lock:
                    presenceBlackIconUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.White);
                    break;
                case PresenceTypes.Vacation:
                case PresenceTypes.Sick:
                case PresenceTypes.SickWithoutAcknowledged:
                case PresenceTypes.BabyVacation:
                case PresenceTypes.NotPaidVacation:
                case PresenceTypes.PaidLeave:
                case PresenceTypes.OverTime:
                case PresenceTypes.AnotherAbsenceDay:
                    presenceBlackIconUC.ColorCurrentWorkBookTimeRectangle.Fill = new SolidColorBrush(Colors.White);
                    break;
            }

            // This runs last so that, while the flag is true, every type change still ends with
            // the absence icon and tooltip, overriding what GetPresenceTypeIcon set. Colors stay
            // as chosen by type.
            if (presenceBlackIconUC.UpsanceTypeIsNotVisible.HasValue && presenceBlackIconUC.UpsanceTypeIsNotVisible.Value)
            {
                presenceBlackIconUC.ColorCurrentWorkBookTimeBorder.ToolTip = System.Environment.NewLine + "Absence";
                presenceBlackIconUC.PresenceTypeButton.Tag = null;
                presenceBlackIconUC.PresenceTypeButton.Tag = ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["UpsentIcon"]).Data;
            }
        }

        /// <summary>
        /// Maps a presence type to the Data geometry of a Path resource, and switches the panels
        /// and tooltip to match.
        /// </summary>
        private static object GetPresenceTypeIcon(PresenceType? presenceType, PresenceBlackIconUC presenceBlackIconUC)
        {
            // It first assumes an icon will be found and shows the second panel; the fallthrough
            // at the end reverses this.
            presenceBlackIconUC.FirstStackPanel.Visibility = Visibility.Collapsed;
            presenceBlackIconUC.SecondStackPanel.Visibility = Visibility.Visible;
            // The tooltip is only set when a type is present, so for null the previous tooltip
            // remains. The text is a line break followed by Helper's description of the value.
            if (presenceType.HasValue)
            {
                presenceBlackIconUC.ColorCurrentWorkBookTimeBorder.ToolTip = System.Environment.NewLine + Caldaria.WorkOrganizer.UserInterface.Common.Helper.GetDescriptionFromEnumValue(presenceType, typeof(PresenceType));
            }
            // Each case looks up its key in the control's Resources and casts the entry to Path,
            // so every key must be present as a Path; the geometry in its Data is returned.
            switch (presenceType)
            {
                case PresenceTypes.Work:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["WorkPresenceIcon"]).Data;
                case PresenceTypes.FreeDayHollyDay:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["FreeDayHollyDayPresenceIcon"]).Data;
                case PresenceTypes.HalfVacation:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["HalfVacationPresenceIcon"]).Data;

                case PresenceTypes.Lock:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["LockIcon"]).Data;
                case PresenceTypes.Vacation:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["VacationIcon"]).Data;
                case PresenceTypes.HomeOffice:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["HomeOfficeIcon"]).Data;
                case PresenceTypes.BusinessTrip:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["BusinessTripIcon"]).Data;
                case PresenceTypes.AnotherAbsenceDay:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["AnotherAbsenceDayIcon"]).Data;
                case PresenceTypes.NotPaidVacation:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["NotPaidVacationIcon"]).Data;
                case PresenceTypes.BabyVacation:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["BabyVacationIcon"]).Data;
                case PresenceTypes.Sick:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["SickIcon"]).Data;
                case PresenceTypes.PaidLeave:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["PaidLeaveIcon"]).Data;
                case PresenceTypes.HalfHomeOffice:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["HalfHomeOfficeIcon"]).Data;
                case PresenceTypes.OverTime:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["OverTimeIcon"]).Data;
                case PresenceTypes.SickWithoutAcknowledged:
                    return ((System.Windows.Shapes.Path)presenceBlackIconUC.Resources["SickWithoutAcknowledgedIcon"]).Data;
            }

            // Reached for null or for a value with no case: the first panel is shown instead and
            // no icon is returned.
            presenceBlackIconUC.FirstStackPanel.Visibility = Visibility.Visible;
            presenceBlackIconUC.SecondStackPanel.Visibility = Visibility.Collapsed;

            return null;
        }
    }
}
