/*
 * Backs a settings panel for editing the default weekly work-time template, held as minutes of
 * work and pause for each day. When the view loads, the stored default template is read through
 * the database manager. If none exists, a Monday-to-Friday template of 480 minutes work and 30
 * minutes pause is added and read back. Its values are copied into fourteen bindable properties,
 * and each setter also notifies the view of the matching weekly total. The save command writes the
 * values back into the same template object and asks the database manager to update it, logging
 * the outcome.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Enums;
using Caldaria.WorkOrganizer.BusinessLayout.ObservableObject.Interfaces;
using Caldaria.WorkOrganizer.Common.Enums;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelSystem;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelSystem
{
   internal class SettingsWorkTimeTemplateVM : BaseMvvmViewModel, ISettingsWorkTimeTemplateVM
   {
      #region Prviate members

      private readonly IManageDatabase _manageDatabase;
      /// <summary>
      /// Template loaded in ViewLoaded and kept for the life of the view model; SaveCommandExecute
      /// writes into this same object, so saving depends on ViewLoaded having run first.
      /// </summary>
      private WorkTimeTemplate _workTimeTemplate;

      /// <summary>
      /// Minutes per day, held apart from _workTimeTemplate so edits stay local until the save
      /// command copies them across.
      /// </summary>
      private int _mondayWorkTime;
      private int _mondayPause;
      private int _tuesdayWorkTime;
      private int _tuesdayPause;
      private int _wednesdayWorkTime;
      private int _wednesdayPause;
      private int _thursdayWorkTime;
      private int _thursdayPause;
      private int _fridayWorkTime;
      private int _fridayPause;
      private int _saturdayWorkTime;
      private int _saturdayPause;
      private int _sundayWorkTime;
      private int _sundayPause;

      /// <summary>
      /// Lazy, so the RelayCommand is built only on the first read of SaveCommand and the same
      /// instance is returned afterwards.
      /// </summary>
      private readonly Lazy<ICommand> _saveCommand;

      private readonly ILog _log;
      #endregion

      #region Constructor

      /// <summary>
      /// Only stores dependencies; no data is read here, because the template is fetched when the
      /// view is loaded.
      /// </summary>
      public SettingsWorkTimeTemplateVM(IManageDatabase manageDatabase, ILog log, IApplicationAgent applicationAgent, IManageObservableObject manageObservableObject)
          : base (applicationAgent, manageObservableObject)
      {
         _log = log;

         _manageDatabase = manageDatabase;

         _saveCommand = new Lazy<ICommand>(() => new RelayCommand(SaveCommandExecute, true));
      }
      #endregion

      #region Public members

      /// <summary>
      /// Gets or sets the Monday work time
      /// </summary>
      public int MondayWorkTime
      {
         get => _mondayWorkTime;
         set
         {
            // Returning early on an equal value avoids redundant notifications, including while
            // InitialiseDefaultWorkTimeTemplate assigns values that are already zero.
            if(_mondayWorkTime == value)
               return;

            _mondayWorkTime = value;

            OnPropertyChanged(nameof(MondayWorkTime));
            // WorkTimeSum has no backing field, so the view only re-reads the weekly total when it
            // is told here that it changed. Every work-time setter does the same, and every pause
            // setter does it for PauseSum.
            OnPropertyChanged(nameof(WorkTimeSum));
         }
      }

      /// <summary>
      /// Gets or sets the Monday pause
      /// </summary>
      public int MondayPause
      {
         get => _mondayPause;
         set
         {
            if(_mondayPause == value)
               return;

            _mondayPause = value;

            OnPropertyChanged(nameof(MondayPause));
            OnPropertyChanged(nameof(PauseSum));
         }
      }

      /// <summary>
      /// Gets or sets the Tuesday work time
      /// </summary>
      public int TuesdayWorkTime
      {
         get => _tuesdayWorkTime;
         set
         {
            if(_tuesdayWorkTime == value)
               return;

            _tuesdayWorkTime = value;

            OnPropertyChanged(nameof(TuesdayWorkTime));
            OnPropertyChanged(nameof(WorkTimeSum));
         }
      }

      /// <summary>
      /// Gets or sets the Tuesday pause
      /// </summary>
      public int TuesdayPause
      {
         get => _tuesdayPause;
         set
         {
            if(_tuesdayPause == value)
               return;

            _tuesdayPause = value;

            OnPropertyChanged(nameof(TuesdayPause));
            OnPropertyChanged(nameof(PauseSum));
         }
      }

      /// <summary>
      /// Gets or sets the Wednesday work time
      /// </summary>
      public int WednesdayWorkTime
      {
         get => _wednesdayWorkTime;
         set
         {
            if(_wednesdayWorkTime == value)
               return;

            _wednesdayWorkTime = value;

            OnPropertyChanged(nameof(WednesdayWorkTime));
            OnPropertyChanged(nameof(WorkTimeSum));
         }
      }

      /// <summary>
      /// Gets or sets the Wednesday pause
      /// </summary>
      public int WednesdayPause
      {
         get => _wednesdayPause;
         set
         {
            if(_wednesdayPause == value)
               return;

            _wednesdayPause = value;

            OnPropertyChanged(nameof(WednesdayPause));
            OnPropertyChanged(nameof(PauseSum));
         }
      }

      /// <summary>
      /// Gets or sets the Thursday work time
      /// </summary>
      public int ThursdayWorkTime
      {
         get => _thursdayWorkTime;
         set
         {
            if(_thursdayWorkTime == value)
               return;

            _thursdayWorkTime = value;

            OnPropertyChanged(nameof(ThursdayWorkTime));
            OnPropertyChanged(nameof(WorkTimeSum));
         }
      }

      /// <summary>
      /// Gets or sets the Thursday pause
      /// </summary>
      public int ThursdayPause
      {
         get => _thursdayPause;
         set
         {
            if(_thursdayPause == value)
               return;

            _thursdayPause = value;

            OnPropertyChanged(nameof(ThursdayPause));
            OnPropertyChanged(nameof(PauseSum));
         }
      }

      /// <summary>
      /// Gets or sets the Friday work time
      /// </summary>
      public int FridayWorkTime
      {
         get => _fridayWorkTime;
         set
         {
            if(_fridayWorkTime == value)
               return;

            _fridayWorkTime = value;

            OnPropertyChanged(nameof(FridayWorkTime));
            OnPropertyChanged(nameof(WorkTimeSum));
         }
      }

      /// <summary>
      /// Gets or sets the Friday pause
      /// </summary>
      public int FridayPause
      {
         get => _fridayPause;
         set
         {
            if(_fridayPause == value)
               return;

            _fridayPause = value;

            OnPropertyChanged(nameof(FridayPause));
            OnPropertyChanged(nameof(PauseSum));
         }
      }

      /// <summary>
      /// Gets or sets the Saturday work time
      /// </summary>
      public int SaturdayWorkTime
      {
         get => _saturdayWorkTime;
         set
         {
            if(_saturdayWorkTime == value)
               return;

            _saturdayWorkTime = value;

            OnPropertyChanged(nameof(SaturdayWorkTime));
            OnPropertyChanged(nameof(WorkTimeSum));
         }
      }

      /// <summary>
      /// Gets or sets the Saturday pause
      /// </summary>
      public int SaturdayPause
      {
         get => _saturdayPause;
         set
         {
            if(_saturdayPause == value)
               return;

            _saturdayPause = value;

            OnPropertyChanged(nameof(SaturdayPause));
            OnPropertyChanged(nameof(PauseSum));
         }
      }

      /// <summary>
      /// Gets or sets the Sunday work time
      /// </summary>
      public int SundayWorkTime
      {
         get => _sundayWorkTime;
         set
         {
            if(_sundayWorkTime == value)
               return;

            _sundayWorkTime = value;

            OnPropertyChanged(nameof(SundayWorkTime));
            OnPropertyChanged(nameof(WorkTimeSum));
         }
      }

      /// <summary>
      /// Gets or sets the Sunday pause
      /// </summary>
      public int SundayPause
      {
         get => _sundayPause;
         set
         {
            if(_sundayPause == value)
               return;

            _sundayPause = value;

            OnPropertyChanged(nameof(SundayPause));
            OnPropertyChanged(nameof(PauseSum));
         }
      }

      /// <summary>
      /// Gets the sum of the Monday to Sunday work time
      /// </summary>
      public string WorkTimeSum
      {
         get
         {
            // Adds the seven daily work minutes. With the fallback template from ViewLoaded this
            // is 5 × 480 + 0 + 0 = 2400, which is shown as "40h".
            var result = MondayWorkTime + TuesdayWorkTime + WednesdayWorkTime + ThursdayWorkTime + FridayWorkTime + SaturdayWorkTime + SundayWorkTime;

            return GetTimeFormatFromMinutes(result);
         }
      }

      /// <summary>
      /// Gets the sum of the Monday to Sunday pauses
      /// </summary>
      public string PauseSum
      {
         get
         {
            // Same for pauses: the fallback template gives 5 × 30 = 150 minutes, shown as "2h30m".
            var result = MondayPause + TuesdayPause + WednesdayPause + ThursdayPause + FridayPause + SaturdayPause + SundayPause;

            return GetTimeFormatFromMinutes(result);
         }
      }

      /// <summary>
      /// Gets the save command
      /// </summary>
      public ICommand SaveCommand { get => _saveCommand.Value; }

      /// <summary>
      /// Executing the save commmand 
      /// </summary>
      private async void SaveCommandExecute()
      {
         // The whole save runs inside try because this is async void, so an exception escaping
         // here would not reach the command's caller; it is logged instead.
         try
         {
            // Copies every edited value into the template loaded in ViewLoaded, so the update is
            // made on that record rather than on a new one.
            _workTimeTemplate.MondayWorkTime = MondayWorkTime;
            _workTimeTemplate.MondayPause = MondayPause;
            _workTimeTemplate.TuesdayWorkTime = TuesdayWorkTime;
            _workTimeTemplate.TuesdayPause = TuesdayPause;
            _workTimeTemplate.WednesdayWorkTime = WednesdayWorkTime;
            _workTimeTemplate.WednesdayPause = WednesdayPause;
            _workTimeTemplate.ThursdayWorkTime = ThursdayWorkTime;
            _workTimeTemplate.ThursdayPause = ThursdayPause;
            _workTimeTemplate.FridayWorkTime = FridayWorkTime;
            _workTimeTemplate.FridayPause = FridayPause;
            _workTimeTemplate.SaturdayWorkTime = SaturdayWorkTime;
            _workTimeTemplate.SaturdayPause = SaturdayPause;
            _workTimeTemplate.SundayWorkTime = SundayWorkTime;
            _workTimeTemplate.SundayPause = SundayPause;

            // The boolean result of the update chooses between an info and an error entry in the
            // panel log.
            if (await _manageDatabase.UpdateDefaultWorkTimeTemplateAsync(_workTimeTemplate))
               ((IPanelLog)_log).Info("Work Time Template was updated", true);
            else
               ((IPanelLog)_log).Error("Work Time Template was not updated. ", true);
         }
         catch(Exception ex)
         {
            ((IPanelLog)_log).Error("Work Time Template was not updated. " + ex.Message, true);
         }
      }

      /// <summary>
      /// Convert the new value to a minutes format string
      /// </summary>
      /// <param name="newValue">new value in minutes, which should be converted</param>
      private static string GetTimeFormatFromMinutes(in int newValue)
      {
         // Starts empty, so a total of zero minutes, and any exception swallowed by the catch,
         // both return an empty string.
         var returnValue = string.Empty;

         try
         {
            var calculatedMinutes = int.Parse(newValue.ToString());
            // Integer division and remainder split the total; for example, 150 gives 2 hours and
            // 30 remaining minutes.
            var hours = calculatedMinutes / 60;
            var restMinutes = calculatedMinutes % 60;

            // Each part appears only when above zero, so 120 gives "2h", 45 gives "45m" and 150
            // gives "2h30m".
            var hourFormatString = hours > 0 ? $"{hours}h" : string.Empty;
            var minuteFormatString = restMinutes > 0 ? $"{restMinutes}m" : string.Empty;

            returnValue = hourFormatString + minuteFormatString;
         }
         catch (Exception)
         {
         }
         finally
         {
            // nothing to do
         }

         return returnValue;
      }

      /// <summary>
      /// Refresh data in view
      /// </summary>
      /// <param name="refreshType">type of refresh</param>
      protected override void Refresh(RefreshType? refreshType = null)
      {
         // nothing to do
      }

      /// <summary>
      /// View loaded delegate method 
      /// </summary>
      /// <param name="obj">additional parameter (not in use here)</param>
      protected override void ViewLoaded(object obj)
      {
         // Blocks on the asynchronous read until the default template is returned; null means none
         // is stored yet.
         _workTimeTemplate = _manageDatabase.GetDefaultWorkTimeTemplateAsync().Result;

         if(_workTimeTemplate is null)
         {
            // Fallback template: 480 minutes of work and 30 of pause Monday to Friday, nothing at
            // the weekend, flagged as a template.
            _workTimeTemplate = new WorkTimeTemplate
            {
               IsTemplate = true,
               MondayWorkTime = 480,
               MondayPause= 30,
               TuesdayWorkTime = 480,
               TuesdayPause= 30,
               WednesdayWorkTime = 480,
               WednesdayPause= 30,
               ThursdayWorkTime = 480,
               ThursdayPause= 30,
               FridayWorkTime = 480,
               FridayPause= 30,
               SaturdayWorkTime = 0,
               SaturdayPause= 0,
               SundayWorkTime = 0,
               SundayPause= 0
            };

            // Waits for the insert to finish before reading again, so the following read can find
            // the newly stored template.
            _manageDatabase.AddWorkTimeTemplateAsync(_workTimeTemplate).Wait();

            // After this re-read, _workTimeTemplate is the object returned by the database manager
            // rather than the local one, and that object is what later saves update.
            _workTimeTemplate = _manageDatabase.GetDefaultWorkTimeTemplateAsync().Result;
         }

         // Goes through the property setters, so each changed value raises notifications and both
         // totals refresh in the view.
         InitialiseDefaultWorkTimeTemplate(_workTimeTemplate);

         // Clears any application-wide cursor override so the normal cursor shows once the values
         // are loaded.
         System.Windows.Input.Mouse.OverrideCursor = null;
      }

      /// <summary>
      /// Initialise default time template
      /// </summary>
      /// <param name="workTimeTemplate">Work TTime Template</param>
      private void InitialiseDefaultWorkTimeTemplate(in WorkTimeTemplate workTimeTemplate)
      {
         // The in parameter only stops the reference being reassigned; the template object is read
         // here, never changed.
         MondayWorkTime = workTimeTemplate.MondayWorkTime;
         MondayPause = workTimeTemplate.MondayPause;

         TuesdayWorkTime = workTimeTemplate.TuesdayWorkTime;
         TuesdayPause = workTimeTemplate.TuesdayPause;

         WednesdayWorkTime = workTimeTemplate.WednesdayWorkTime;
         WednesdayPause = workTimeTemplate.WednesdayPause;

         ThursdayWorkTime = workTimeTemplate.ThursdayWorkTime;
         ThursdayPause = workTimeTemplate.ThursdayPause;

         FridayWorkTime = workTimeTemplate.FridayWorkTime;
         FridayPause = workTimeTemplate.FridayPause;

         SaturdayWorkTime = workTimeTemplate.SaturdayWorkTime;
         SaturdayPause = workTimeTemplate.SaturdayPause;

         SundayWorkTime = workTimeTemplate.SundayWorkTime;
         SundayPause = workTimeTemplate.SundayPause;
      }

      /// <summary>
      /// View unloaded delegate method
      /// </summary>
      /// <param name="obj">additional parameter (not in use here)</param>
      protected override void ViewUnloaded(object obj)
      {
         // nothing to do
      }
      #endregion

      #region Internal members

      /// <summary>
      /// Returns the information panel type
      /// </summary>
      /// <returns>InformationPanelType</returns>
      internal override PanelType ReturnPatternPanelType()
      {
         // Fixed value: this view model always reports the content-control information panel type.
         return PanelType.ContentControlInformationPanel;
      }

      /// <summary>
      /// Returns the view title
      /// </summary>
      /// <returns>View title</returns>
      internal override string ReturnViewTitle()
      {
         // The title is looked up by key in the LanguageTranslator instance, so it follows the
         // current localisation.
         return LanguageTranslator.Instance["SettingsGeneral.ViewTitle.NaviagtionPanelSystemSettingsWorkTimeTemplate"];
      }
      #endregion
   }
}
