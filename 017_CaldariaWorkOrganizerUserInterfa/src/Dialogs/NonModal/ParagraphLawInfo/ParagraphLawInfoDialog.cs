namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.NonModal.ParagraphLawInfo {
    public class ParagraphLawInfoDialog : MvvmDialogs.IWindow {
        /// <summary>
        /// The only view instance, created in the constructor; every interface member forwards to
        /// it, so the DataContext and Owner set here apply to the window that is later shown.
        /// </summary>
        private readonly ParagraphLawInfoDialogView _aboutInfoDialogView;

        object MvvmDialogs.IWindow.DataContext {
            get => this._aboutInfoDialogView.DataContext; 
            set => this._aboutInfoDialogView.DataContext = value; 
        }

        bool? MvvmDialogs.IWindow.DialogResult { 
            get => _aboutInfoDialogView.DialogResult; 
            set => _aboutInfoDialogView.DialogResult = value; }
        System.Windows.Controls.ContentControl MvvmDialogs.IWindow.Owner { 
            get => _aboutInfoDialogView.Owner; 
            // The value must be a Window or null; any other ContentControl makes the cast throw.
            set => _aboutInfoDialogView.Owner = (System.Windows.Window)value; 
        }

        /// <summary>
        /// Blocks until the view closes and returns its DialogResult, whereas Show returns at once.
        /// </summary>
        bool? MvvmDialogs.IWindow.ShowDialog() {
            return this._aboutInfoDialogView.ShowDialog();
        }

        void MvvmDialogs.IWindow.Show() {
            this._aboutInfoDialogView.Show();
        }

        public ParagraphLawInfoDialog() {
            this._aboutInfoDialogView = new ParagraphLawInfoDialogView();
        }
    }
}
