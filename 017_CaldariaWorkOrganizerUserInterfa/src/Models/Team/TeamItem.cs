/*
 * Holds one team as a node in a bindable tree. Each node keeps its Parent and child TeamItems,
 * plus member and confirmer lists, and raises change notifications for the fields the view edits.
 * A CheckBox handler passes its check state to whoever subscribed to the selection event.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Team
{
    using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;
    using Project = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Project;

    public class TeamItem : BaseViewModel
    {
        // Instance fields
        private bool _isSelected;
        private bool _isExpanded;
        private string _name;
        private bool _isVirtual;
        private bool _isEnabled;
        private string _description;
        private string _documantationFolderPath;

        /// <summary>
        /// Raised by SelectedItemChanged. Subscribers receive the check state as the sender
        /// argument, boxed from a bool?, and this node as the event argument.
        /// </summary>
        public event EventHandler<TeamItem> OnTeamItemSelectzionChanged;
        // Constructor
        public TeamItem()
        {
            // These collections are created here so that views can bind and add to them at once.
            // Projects is not created here and stays null until it is assigned.
            this.TeamItems = new ObservableCollection<TeamItem>();
            this.Members = new ObservableCollection<User>();
            this.VacationConfirmators = new ObservableCollection<User>();
            this.SicknessConfirmators =new ObservableCollection<User>();
        }
        public long ID { get; set; }

        public string Name
        {
            get { return _name; }
            // Each setter notifies only when the value actually changes, so assigning the same
            // value raises nothing. The other notifying properties below follow the same pattern.
            set { if (value != _name) { _name = value; OnPropertyChanged(nameof(Name)); } }
        }

        public string DocumantationFolderPath
        {
            get { return _documantationFolderPath; }
            set { if (value != _documantationFolderPath) { _documantationFolderPath = value; OnPropertyChanged(nameof(DocumantationFolderPath)); } }
        }

        public bool IsItemSelected
        {
            get { return _isSelected; }
            set { if (value != _isSelected) { _isSelected = value; OnPropertyChanged(nameof(IsItemSelected)); } }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { if (value != _isExpanded) { _isExpanded = value; OnPropertyChanged(nameof(IsExpanded)); } }
        }

        public bool IsVirtual
        {
            get { return _isVirtual; }
            set { if (value != _isVirtual) { _isVirtual = value; OnPropertyChanged(nameof(IsVirtual)); } }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { if (value != _isEnabled) { _isEnabled = value; OnPropertyChanged(nameof(IsEnabled)); } }
        }

        public string Description
        {
            get { return _description; }
            set { if (value != _description) { _description = value; OnPropertyChanged(nameof(Description)); } }
        }

        public long? TeamLeaderId { get; set; }
        public long? TeamDeputyId { get; set; }

        /// <summary>
        /// User resolves through the alias above to the database model, not to the interface User
        /// class in the parent namespace.
        /// </summary>
        public virtual ICollection<User> Members { get; set; }
        public virtual ICollection<Project> Projects { get; set; }
        public virtual ICollection<User> VacationConfirmators { get; set; }
        public virtual ICollection<User> SicknessConfirmators { get; set; }

        public bool IsRoot { get; set; }
        public TeamItem Parent { get; set; }
        public ObservableCollection<TeamItem> TeamItems { get; set; }

        public bool IsMember { get; set; }

        public void SelectedItemChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            // Stays null when the sender is not a CheckBox, and also when the CheckBox is in its
            // indeterminate state.
            bool? isChecked = null;
            var box = sender as CheckBox;
            if (box != null)
            {
                isChecked = box.IsChecked;
            }

            // The null check skips the call when no handler is attached.
            if (OnTeamItemSelectzionChanged != null)
            {
                OnTeamItemSelectzionChanged.Invoke(isChecked, this);
            }
        }
    }
}
