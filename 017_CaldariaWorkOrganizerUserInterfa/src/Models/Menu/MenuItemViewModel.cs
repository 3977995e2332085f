/*
 * Turns a menu entry into a bindable command. Each item carries a header, an icon, an image and
 * optional child items, and its command calls back into a shared handler with the item's header.
 * CommandViewModel is a minimal ICommand wrapper that runs a parameterless action.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Media;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Menu
{
    public class MenuItemViewModel
    {
        private Action<string> _executeCommand;
        public MenuItemViewModel(Action<string> executeCommand)
        {
            // The command wraps this item's Execute, so invoking it passes Header to the callback
            // given here.
            this._command = new CommandViewModel(this.Execute);
            this._executeCommand = executeCommand;
        }
        public string Header { get; set; }
        public Icon Icon { get; set; }
        public ImageSource Image { get; set; }
        public ObservableCollection<MenuItemViewModel> MenuItems { get; set; }
        private readonly ICommand _command;
        public ICommand Command { get { return this._command; } }
        private void Execute()
        {
            // A null callback makes execution do nothing. Otherwise the handler receives Header,
            // which lets one handler tell menu items apart.
            if (this._executeCommand != null) { this._executeCommand(this.Header); }             

            return;
        }
    }
    public class CommandViewModel : ICommand
    {
        private readonly Action _action;

        public CommandViewModel(Action action) { this._action = action; }
        /// <summary>
        /// The command parameter is ignored, and CanExecute returns true for every input.
        /// CanExecuteChanged is never raised inside this class.
        /// </summary>
        public void Execute(object o) { this._action(); } public bool CanExecute(object o)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
    }
}
