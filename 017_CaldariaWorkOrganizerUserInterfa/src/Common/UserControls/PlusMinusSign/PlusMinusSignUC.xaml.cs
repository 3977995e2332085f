/*
 * A toggle button that shows "+" or "-" for the IsPlusSign flag, which defaults to true. Clicking
 * flips the flag. The property callback keeps the button's content in step with the flag, whether
 * it changes by click or by binding.
 */
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.PlusMinusSign
{
	/// <summary>
	/// Interaction logic for PlusMinusSignUC.xaml
	/// </summary>
	public partial class PlusMinusSignUC : UserControl
	{
		/// <summary>
		/// Property IsPlusSign
		/// </summary>
		public static readonly DependencyProperty IsPlusSignProperty =
			DependencyProperty.Register("IsPlusSign", typeof(bool), typeof(PlusMinusSignUC), new PropertyMetadata(true, OnSomeIsPlusSignPropertyChanged));

		/// <summary>
		/// Ist Plus-Zeichen, oder Minus-Zeichen
		/// </summary>
		public bool IsPlusSign
		{
			get => (bool)GetValue(IsPlusSignProperty);
			set => SetValue(IsPlusSignProperty, value);
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		public PlusMinusSignUC()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Flipping the flag also fires the property callback; the content is set here as well from
		/// the new value.
		/// </summary>
		private void ButtonPlusMinus_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;

			// Switch Plus(Minus)
			IsPlusSign = !IsPlusSign;

			if (IsPlusSign)
			{
				button.Content = "+";
			}
			else
			{
				button.Content = "-";
			}
		}


		/// <summary>
		/// Runs on any change of IsPlusSign, including bindings, so the shown sign follows the
		/// flag.
		/// </summary>
		private static void OnSomeIsPlusSignPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			var plusMinusSignUC = target as PlusMinusSignUC;

			if((bool)e.NewValue)
			{
				plusMinusSignUC.ButtonPlusMinus.Content = "+";
			}
			else
			{
				plusMinusSignUC.ButtonPlusMinus.Content = "-";
			}	
		}
	}
}
