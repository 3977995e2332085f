/*
 * Builds the password-change view and connects it to its view model, which receives each password
 * box's changes through PasswordChanged handlers rather than data bindings.
 */
using Caldaria.WorkOrganizer.UserInterface.Interfaces.MenuPanel.Settings;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.MenuPanel.Settings;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.UserControls.MenuPanel.Settings
{
	/// <summary>
	/// Interaction logic for ChangePasswordUC.xaml
	/// </summary>
	public partial class ChangePasswordUC : UserControl
	{
		public ChangePasswordUC(IChangePasswordVM changePasswordVM)
		{
			InitializeComponent();
			// Each cast requires the argument to be the concrete ChangePasswordVM, so any other
			// IChangePasswordVM implementation throws InvalidCastException here.
			OldPasswordBox.PasswordChanged += ((ChangePasswordVM)changePasswordVM).OldPasswordChanged;
			NewPasswordBox.PasswordChanged += ((ChangePasswordVM)changePasswordVM).NewPasswordChanged;
			RepeatNewPasswordBox.PasswordChanged += ((ChangePasswordVM)changePasswordVM).RepeatNewPasswordChanged;
			DataContext = changePasswordVM;
		}
	}
}
