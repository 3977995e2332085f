/*
 * A WPF user control that edits one string through an inner text box, with buttons that append
 * HTML tag snippets to it. The Tekst dependency property and the text box are kept in step in both
 * directions. Property-changed callbacks push new values into the text box, and the text box's
 * change handler writes the typed text back into Tekst. After each edit, the bubbling ValueChanged
 * routed event tells ancestor elements that the text has changed. MaxLength caps what the user can
 * type and is also shown as text in a second text box.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.LimitedInput
{
    /// <summary>
    /// Interaction logic for LimitedInputHtmlUC.xaml
    /// </summary>
    public partial class LimitedInputHtmlUC : UserControl
    {
        /// <summary>
        /// The default of 0 is passed on to TextBox.MaxLength, where 0 means no length limit.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(LimitedInputHtmlUC), new PropertyMetadata(0, OnSomeMaxLengthPropertyChanged));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(LimitedInputHtmlUC), new PropertyMetadata("Description", OnSomeTitlePropertyChanged));

        public static readonly DependencyProperty TekstProperty =
            DependencyProperty.Register("Tekst", typeof(string), typeof(LimitedInputHtmlUC), new PropertyMetadata("...", OnSomeTekstPropertyChanged));


        /// <summary>
        /// Bubble routing lets a parent element handle ValueChanged without holding a reference to
        /// this control.
        /// </summary>
        private static readonly RoutedEvent ValueChangedEvent =
            System.Windows.EventManager.RegisterRoutedEvent("ValueChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(LimitedInputHtmlUC));

        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }


        public LimitedInputHtmlUC()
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
        /// Bindings and styles set the value through SetValue and skip this setter, so in those
        /// cases OnSomeTekstPropertyChanged is what keeps the text box current.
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
            var limitedInputHtmlUC = target as LimitedInputHtmlUC;
            var maxLengthValue = (int) e.NewValue;
            // TextBox.MaxLength limits only what the user types, so snippets that the buttons
            // below append through Tekst are not cut to this length.
            limitedInputHtmlUC.txtLimitedInput.MaxLength = maxLengthValue;
            limitedInputHtmlUC.maxLengthTextBox.Text = maxLengthValue.ToString();
        }

        private static void OnSomeTitlePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var limitedInputHtmlUC = target as LimitedInputHtmlUC;
            var newTitle = (string) e.NewValue;
        }

        private static void OnSomeTekstPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var limitedInputHtmlUC = target as LimitedInputHtmlUC;
            var newTekst = (string) e.NewValue;
            limitedInputHtmlUC.txtLimitedInput.Text = newTekst;
        }

        /// <summary>
        /// Copies the typed text into Tekst before raising ValueChanged, so handlers that read
        /// Tekst see the new text.
        /// </summary>
        private void TxtLimitedInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            var originalTxtBox = (TextBox) sender;
            Tekst = originalTxtBox.Text;
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
        }

        private void SettingsBold_Click(object sender, RoutedEventArgs e)
        {
            // Appends at the end of the text, not at the caret. For example, Tekst "abc" becomes
            // "abc<b> text_here </b>", and the user then replaces the placeholder.
            Tekst += "<b> text_here </b>";
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
        }

        private void SettingsItalic_Click(object sender, RoutedEventArgs e)
        {
            Tekst += " <i> text_here </i> ";
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
        }

        private void SettingsFontColor_Click(object sender, RoutedEventArgs e)
        {
            Tekst += " <font style=\"color:red;\">  text_here </font> ";
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
        }
        private void SettingsUnderLine_Click(object sender, RoutedEventArgs e)
        {
            Tekst += " <u> text_here </u> ";
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
        }

        /// <summary>
        /// Both the address and the link name are placeholders for the user to overwrite.
        /// </summary>
        private void SettingsAddLink_Click(object sender, RoutedEventArgs e)
        {
            Tekst += " <a href=\" put_the_link_here \"> name_of_the_link  </a> ";
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
        }
    }
}
