using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Dialogs.Modal.Question
{
    /// <summary>
    /// Window that the QuestionDialog adapter shows.
    /// </summary>
    public partial class QuestionDialogView : Window
    {
        public QuestionDialogView()
        {
            this.InitializeComponent();
        }
    }
}
