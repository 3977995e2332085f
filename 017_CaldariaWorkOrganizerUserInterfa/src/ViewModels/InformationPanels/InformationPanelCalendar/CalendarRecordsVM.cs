using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Commands;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    /// <summary>
    /// The records of one calendar panel (notes, rooms, contacts) as its view binds them: Add
    /// stores a new record and selects it, the view edits the selected record, Save stores it and
    /// Delete removes it. After each step the list is read again, so it shows what is stored. A
    /// derived view model fills the list at the end of its constructor.
    /// </summary>
    internal abstract class CalendarRecordsVM<T> : BaseViewModel where T : class
    {
        private readonly ILog _log;
        private readonly string _recordName;
        private readonly Lazy<ICommand> _addCommand;
        private readonly Lazy<ICommand> _saveCommand;
        private readonly Lazy<ICommand> _deleteCommand;
        private ObservableCollection<T> _records = new ObservableCollection<T>();
        private T _selectedRecord;

        protected CalendarRecordsVM(ILog log, string recordName)
        {
            _log = log;
            _recordName = recordName;
            _addCommand = new Lazy<ICommand>(() => new RelayParameterCommand(AddCommandExecute, () => true));
            _saveCommand = new Lazy<ICommand>(() => new RelayParameterCommand(SaveCommandExecute, () => true));
            _deleteCommand = new Lazy<ICommand>(() => new RelayParameterCommand(DeleteCommandExecute, () => true));
        }

        public ObservableCollection<T> Records => _records;

        public T SelectedRecord
        {
            get => _selectedRecord;
            set
            {
                _selectedRecord = value;
                OnPropertyChanged(nameof(SelectedRecord));
                RecordSelected(value);
            }
        }

        public ICommand AddCommand => _addCommand.Value;

        public ICommand SaveCommand => _saveCommand.Value;

        public ICommand DeleteCommand => _deleteCommand.Value;

        /// <summary>
        /// The stored records in the order the list shows them.
        /// </summary>
        protected abstract IEnumerable<T> ReadRecords();

        protected abstract long IdOf(T record);

        /// <summary>
        /// Stores a new record and returns its ID.
        /// </summary>
        protected abstract long AddRecord();

        protected abstract void UpdateRecord(T record);

        protected abstract void DeleteRecord(long id);

        protected virtual void RecordSelected(T record)
        {
        }

        protected void InitializeRecords(long? selectedId)
        {
            _records = new ObservableCollection<T>(ReadRecords());
            OnPropertyChanged(nameof(Records));
            SelectedRecord = _records.FirstOrDefault(x => IdOf(x) == selectedId);
        }

        private void AddCommandExecute(object obj)
        {
            var id = AddRecord();
            _log.Info($"The {_recordName} /{id}/ was added", true);
            InitializeRecords(id);
        }

        private void SaveCommandExecute(object obj)
        {
            if (SelectedRecord == null) return;
            var id = IdOf(SelectedRecord);
            UpdateRecord(SelectedRecord);
            _log.Info($"The {_recordName} /{id}/ was saved", true);
            InitializeRecords(id);
        }

        private void DeleteCommandExecute(object obj)
        {
            if (SelectedRecord == null) return;
            var id = IdOf(SelectedRecord);
            DeleteRecord(id);
            _log.Info($"The {_recordName} /{id}/ was deleted", true);
            InitializeRecords(null);
        }
    }
}
