/*
 * A WPF user control that wraps a length-limited text box, a title label and a display of the
 * limit. Each of its three dependency properties has a change callback that copies the new value
 * into the matching inner element. The text box's change handler copies typed text back into Tekst
 * and then raises the bubbling ValueChanged routed event.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.LimitedInput
{
    /// <summary>
    /// Interaction logic for LimitedInputUC.xaml
    /// </summary>
    public partial class LimitedInputUC : UserControl
    {
        // Using a DependencyProperty as the backing store for MaxLength.
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(LimitedInputUC), new PropertyMetadata(0, OnSomeMaxLengthPropertyChanged));

        // Using a DependencyProperty as the backing store for Title.
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(LimitedInputUC), new PropertyMetadata("Description", OnSomeTitlePropertyChanged));

        // Using a DependencyProperty as the backing store for Tekst.
        public static readonly DependencyProperty TekstProperty =
            DependencyProperty.Register("Tekst", typeof(string), typeof(LimitedInputUC), new PropertyMetadata("...", OnSomeTekstPropertyChanged));


        private static readonly RoutedEvent ValueChangedEvent =
            System.Windows.EventManager.RegisterRoutedEvent("ValueChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(LimitedInputUC));

        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public LimitedInputUC()
        {
            InitializeComponent();
        }

        public int MaxLength
        {
            get => (int) GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// The setter writes the text box first and then the property. When the value comes from a
        /// binding, only SetValue runs, and the change callback updates the text box instead.
        /// </summary>
        public string Tekst
        {
            get => (string) GetValue(TekstProperty);
            set
            {
                txtLimitedInput.Text = value.ToString();
                SetValue(TekstProperty, value);
            }
        }

        private static void OnSomeMaxLengthPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var limitedInputUC = target as LimitedInputUC;
            var maxLengthValue = (int) e.NewValue;
            // A value of 0, the default, leaves the text box unlimited. The same number is shown
            // as text in maxLengthTextBox.
            limitedInputUC.txtLimitedInput.MaxLength = maxLengthValue;
            limitedInputUC.maxLengthTextBox.Text = maxLengthValue.ToString();
        }

        private static void OnSomeTitlePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var limitedInputUC = target as LimitedInputUC;
            var newTitle = (string) e.NewValue;
            // Change callbacks do not run for the registered default, so the label is written here
            // only once Title is set to a different value.
            limitedInputUC.titleLabel.Content = newTitle;
        }

        private static void OnSomeTekstPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var limitedInputUC = target as LimitedInputUC;
            var newTekst = (string) e.NewValue;
            limitedInputUC.txtLimitedInput.Text = newTekst;
        }

        private void TxtLimitedInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            var originalTxtBox = (TextBox) sender;
            // Raised after Tekst is updated, so listeners that read Tekst get the typed text.
            Tekst = originalTxtBox.Text;
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
        }
    }
}
