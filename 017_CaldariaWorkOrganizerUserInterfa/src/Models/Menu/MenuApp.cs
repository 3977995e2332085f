/*
 * Holds one program entry for a menu: a display name, a path and a ProgramFolderType, each
 * signalled through OnPropertyChanged when set.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Windows;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Menu
{
    public class MenuApp : BaseViewModel
    {
        public MenuApp() { }
        private string _name;
        private string _path;
        private ProgramFolderType _programFolderType;
        public string Name
        {
            get => _name;
            set
            {
                // The Name and Path setters return early when the new value equals the old one, so
                // a repeated assignment signals nothing.
                if (value == _name) return;
                _name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public string Path
        {
            get => _path;
            set
            {
                if (value == _path) return;
                _path = value;
                this.OnPropertyChanged("Path");
            }
        }


        public ProgramFolderType ProgramFolderType
        {
            get => _programFolderType;
            set
            {
                // Unlike Name and Path, this setter signals on every assignment, including one
                // that keeps the same value.
                _programFolderType = value;
                this.OnPropertyChanged("ProgramFolderType");
            }
        }
    }
}
