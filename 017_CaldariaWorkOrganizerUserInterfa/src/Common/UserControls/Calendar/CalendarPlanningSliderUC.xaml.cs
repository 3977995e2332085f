/*
 * Keeps a double-valued SliderValue dependency property in step with a slider element in the
 * control's XAML. Setting the property pushes the value into the element, and the ValueChanged
 * handler writes the element's new value back into the property.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.Calendar;
/// <summary>
/// Interaction logic for CalendarPlanningSliderUC.xaml
/// </summary>
public partial class CalendarPlanningSliderUC : UserControl
{
  public double SliderValue
  {
    get { return (double)GetValue(SliderValueProperty); }
    set { SetValue(SliderValueProperty, value); }
  }

  public static readonly DependencyProperty SliderValueProperty =
        DependencyProperty.Register("SliderValue", typeof(double), typeof(CalendarPlanningSliderUC), new PropertyMetadata(-0.01, new PropertyChangedCallback(OnSliderValuePropertyChanged)));

  private static void OnSliderValuePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
  {
    var uc = target as CalendarPlanningSliderUC;
    // Feeding the value back to the element after a user drag does not loop, because WPF raises no
    // change when a dependency property is set to the value it already has.
    uc.SliderValueName.Value = uc.SliderValue;
  }

  public CalendarPlanningSliderUC()
  {
    this.InitializeComponent();
  }

  private void slValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
  {
    SliderValue = e.NewValue;
  }
}
