/*
 * An integer spinner: a text box with increase and decrease buttons edits Value, which is kept
 * between Minimum and Maximum. Changes to Value are written into the text box. The text box's
 * TextChanged handler then parses that text, clamps it to the limits and raises ValueChanged, so
 * the limits are applied there. Typed input is filtered beforehand so only integer text reaches
 * that handler. The attached EnterKeyCommand and TextChangedCommand properties run a command on
 * Return or on any text change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.NumericUpDown
{
	/// <summary>
	/// Numerisches Auf/Ab-Steuerelement
	/// </summary>
	public partial class NumericUpDownUC :System.Windows.Controls.UserControl
	{

		/// <summary>
		/// No coerce callback is registered, so these limits (default 0 to 100) take effect only
		/// where the handlers below compare or clamp against them.
		/// </summary>
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(NumericUpDownUC), new UIPropertyMetadata(100));
		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(int), typeof(NumericUpDownUC), new UIPropertyMetadata(0));
		/// <summary>
		/// The callback mirrors each new Value into the text box.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDownUC), new PropertyMetadata(0, OnSomeValuePropertyChanged));
		/// <summary>
		/// A colour name, turned into the text box background by GetColorBrush whenever it changes.
		/// </summary>
		public static readonly DependencyProperty TextBoxColorProperty = DependencyProperty.Register("TextBoxColor", typeof(string), typeof(NumericUpDownUC), new PropertyMetadata("", OnSomeTextBoxColorPropertyChanged));
		/// <summary>
		/// The amount the buttons add or remove; the arrow keys use 1 instead.
		/// </summary>
		public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(int), typeof(NumericUpDownUC), new UIPropertyMetadata(1));
		/// <summary>
		/// Bubbling routed events, exposed through the CLR event wrappers below.
		/// </summary>
		private static readonly RoutedEvent ValueChangedEvent = System.Windows.EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumericUpDownUC));
		private static readonly RoutedEvent IncreaseClickedEvent = System.Windows.EventManager.RegisterRoutedEvent("IncreaseClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumericUpDownUC));
		private static readonly RoutedEvent DecreaseClickedEvent = System.Windows.EventManager.RegisterRoutedEvent("DecreaseClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumericUpDownUC));
		/// <summary>
		/// Registered as attached properties; setting or clearing them subscribes or detaches
		/// handlers.
		/// </summary>
		public static readonly DependencyProperty EnterKeyCommandProperty = DependencyProperty.RegisterAttached("EnterKeyCommand", typeof(ICommand), typeof(NumericUpDownUC), new PropertyMetadata(null, OnEnterKeyCommandChanged));
		public static readonly DependencyProperty TextChangedCommandProperty = DependencyProperty.RegisterAttached("TextChangedCommand", typeof(ICommand), typeof(NumericUpDownUC), new PropertyMetadata(null, OnTextChangedCommandChanged));

		public event RoutedEventHandler DecreaseClicked
		{
			add { AddHandler(DecreaseClickedEvent, value); }
			remove { RemoveHandler(DecreaseClickedEvent, value); }
		}

		public event RoutedEventHandler ValueChanged
		{
			add { AddHandler(ValueChangedEvent, value); }
			remove { RemoveHandler(ValueChangedEvent, value); }
		}

		public event RoutedEventHandler IncreaseClicked
		{
			add { AddHandler(IncreaseClickedEvent, value); }
			remove { RemoveHandler(IncreaseClickedEvent, value); }
		}

		public int Maximum
		{
			get { return (int)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		public int Minimum
		{
			get { return (int)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		public int Value
		{
			get { return (int)GetValue(ValueProperty); }
			// The text is written first so the TextChanged handler parses and clamps it.
			// SetCurrentValue then stores the value without replacing a binding on Value.
			set
			{
				TextBoxValue.Text = value.ToString();
				SetCurrentValue(ValueProperty, value);
			}
		}

		public int Step
		{
			get { return (int)GetValue(StepProperty); }
			set { SetValue(StepProperty, value); }
		}

		public string TextBoxColor
		{
			get { return (string)GetValue(TextBoxColorProperty); }
			set { SetValue(TextBoxColorProperty, value); }
		}

		public NumericUpDownUC()
		{
			InitializeComponent();
		}
	
		/// <summary>
		/// A lone "-" counts as valid (checked as "-0") so a negative number can be started. Blank
		/// text is rejected. Otherwise Int32.TryParse decides, so numbers outside the int range,
		/// such as "3000000000", are rejected.
		/// </summary>
		private bool IsInteger(string text)
		{
			if (text == "-")
			{
				text = "-0";
			}
			if(string.IsNullOrEmpty(text.Trim()))
			{
				return false;
			}

			try
			{
				int i;
				if (Int32.TryParse(text, out i))
				{
					return true;
				}
			}
			catch
			{
				return false;
			}

			return false;
		}


		/// <summary>
		/// Case-insensitive lookup of a few named colours; any other name gives white.
		/// </summary>
		private static Brush GetColorBrush(string color)
		{
			color = color.ToLower();

			switch (color)
			{
				case "lightpink":
					return Brushes.LightPink;

				case "lightgreen":
					return Brushes.LightGreen;

				case "lightyellow":
					return Brushes.LightYellow;

				case "lightgoldenrodyellow":
					return Brushes.LightGoldenrodYellow;

				case "moccasin":
					return Brushes.Moccasin;

				case "lemonchiffon":
					return Brushes.LemonChiffon;

				case "lightgray":
					return Brushes.LightGray;

				default:
					return Brushes.White;
			}
		}


		/// <summary>
		/// Builds the text as it would be after inserting at the caret, ignoring any selection, and
		/// cancels the input if that text is not an integer. For example, typing "a" into "12"
		/// gives "12a", which is blocked.
		/// </summary>
		private void TextBoxValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			var tb = (TextBox)sender;
			var stringResult = tb.Text.Insert(tb.CaretIndex, e.Text);


			// Backspace or empty input resets the box to "0".
			if (e.Text == "\b" || string.IsNullOrEmpty(e.Text))
			{
				stringResult = tb.Text.Insert(tb.CaretIndex, "0");
				tb.Text = "0";
			}

			// A lone "-" is let through so a negative number can be typed.
			if (stringResult[0] == '-')
			{
				if (stringResult.Length == 1)
				{
					return;
				}
			}

			if (!IsInteger(stringResult))
			{
				e.Handled = !IsInteger(stringResult);
			}
		}

		/// <summary>
		/// Runs for changes made by bindings or SetValue, which bypass the CLR setter; the text
		/// write then goes through TextChanged.
		/// </summary>
		private static void OnSomeValuePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			var nud = target as NumericUpDownUC;
			nud.TextBoxValue.Text = e.NewValue.ToString();
		}

		private static void OnSomeTextBoxColorPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			var nud = target as NumericUpDownUC;
			nud.TextBoxValue.Background = NumericUpDownUC.GetColorBrush(e.NewValue?.ToString() ?? "");
		}

		/// <summary>
		/// Text that does not parse, and a lone "-", leave Value unchanged. Otherwise the number is
		/// stored and clamped, then ValueChanged is raised. For example, "150" with Maximum 100
		/// becomes 100 and the box is rewritten.
		/// </summary>
		private void TextBoxValue_TextChanged(object sender, TextChangedEventArgs e)
		{
			var tb = (TextBox)sender;

			if (IsInteger(tb.Text))
			{
				if (tb.Text[0] == '-')
				{
					if (tb.Text.Length == 1)
					{
						return;
					}

				}

				Value = Convert.ToInt32(tb.Text);

				if (Value < Minimum) Value = Minimum;
				if (Value > Maximum) Value = Maximum;
				RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
			}
		}
	
		/// <summary>
		/// Checks only that Value is below Maximum before adding Step. The resulting text change
		/// clamps the sum: Value 98, Step 5 and Maximum 100 give 103, which ends as 100.
		/// </summary>
		private void Increase_Click(object sender, RoutedEventArgs e)
		{
			if (Value < Maximum)
			{
				Value += Step;
				RaiseEvent(new RoutedEventArgs(IncreaseClickedEvent));
			}
		}

		/// <summary>
		/// Same as Increase_Click, checked against Minimum.
		/// </summary>
		private void Decrease_Click(object sender, RoutedEventArgs e)
		{
			if (Value > Minimum)
			{
				Value -= Step;
				RaiseEvent(new RoutedEventArgs(DecreaseClickedEvent));
			}
		}
	

		/// <summary>
		/// Up and Down arrows in the text box step by 1, not Step, and raise the same events as the
		/// buttons.
		/// </summary>
		private void TextBoxValue_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.IsDown && e.Key == Key.Up && Value < Maximum)
			{
				Value++;
				RaiseEvent(new RoutedEventArgs(IncreaseClickedEvent));
			}
			else if (e.IsDown && e.Key == Key.Down && Value > Minimum)
			{
				Value--;
				RaiseEvent(new RoutedEventArgs(DecreaseClickedEvent));
			}
		}

		public static ICommand GetEnterKeyCommand(DependencyObject target) => (ICommand)target.GetValue(EnterKeyCommandProperty);
		public static void SetEnterKeyCommand(DependencyObject target, ICommand value) => target.SetValue(EnterKeyCommandProperty, value);
		/// <summary>
		/// The target must be a Control; a null command leaves the handler detached.
		/// </summary>
		private static void OnEnterKeyCommandChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			ICommand command = (ICommand)e.NewValue;
			var control = (Control)target;

			// A single handler runs the command that is set when the key is pressed.
			control.KeyDown -= EnterKeyCommand_KeyDown;
			if (command != null)
			{
				control.KeyDown += EnterKeyCommand_KeyDown;
			}
		}

		/// <summary>
		/// On Return, the Text binding, if any, is pushed to its source first so the command sees
		/// the typed value. The command then runs with a null parameter and without a CanExecute
		/// check.
		/// </summary>
		private static void EnterKeyCommand_KeyDown(object sender, KeyEventArgs args)
		{
			var control = (Control)sender;
			if (args.Key == Key.Return)
			{
				BindingExpression expression = control.GetBindingExpression(TextBox.TextProperty);
				if (expression != null)
				{
					expression.UpdateSource();
				}
				GetEnterKeyCommand(control)?.Execute(null);
			}
		}

		/// <summary>
		/// Stores, per element, the lambda subscribed for TextChangedCommand so it can be detached
		/// when the command changes.
		/// </summary>
		private static readonly DependencyProperty TextChangedHandlerProperty = DependencyProperty.RegisterAttached("TextChangedHandler", typeof(TextChangedEventHandler), typeof(NumericUpDownUC));


		public static ICommand GetTextChangedCommand(DependencyObject target) => (ICommand)target.GetValue(TextChangedCommandProperty);
		public static void SetTextChangedCommand(DependencyObject target, ICommand value)=> target.SetValue(TextChangedCommandProperty, value);
		/// <summary>
		/// The target must be a FrameworkElement whose name scope holds a TextBox named
		/// TextBoxValue. The stored handler is detached, a new one is made only for a non-null
		/// command, and the new handler (or null) is stored for the next change.
		/// </summary>
		private static void OnTextChangedCommandChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			ICommand command = (ICommand)e.NewValue;
			var dp = (FrameworkElement)target;
			var textbox = (TextBox)dp.FindName("TextBoxValue");

			textbox.TextChanged -= (TextChangedEventHandler)target.GetValue(TextChangedHandlerProperty);
			TextChangedEventHandler handler = null;
			if (command != null)
			{
				handler = (s, args) =>
				{
					command.Execute(null);
				};
				textbox.TextChanged += handler;
			}
			target.SetValue(TextChangedHandlerProperty, handler);
		}
	}
}
