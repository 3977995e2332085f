/*
 * Bindable acceptance criterion of a task, holding its name, a success flag, the owning task and
 * its ID, and an Index position. Setting the name also notifies ShorAcceptanceCriteriaName, which
 * is derived from it.
 */
namespace Caldaria.WorkOrganizer.UserInterface.Models.Task;

using System;
using CommonLayout.Database.Models;
using CommonLayout;

public class TaskAcceptanceCriteriaModel : BaseViewModel
{
    private string _acceptanceCriteriaName;
    private bool _isSuccesfull;

    public TaskAcceptanceCriteriaModel()
    {
    }

    public long ID { get; set; }

    public string AcceptanceCriteriaName
    {
        get => _acceptanceCriteriaName;
        set
        {
            _acceptanceCriteriaName = value;
            OnPropertyChanged(nameof(AcceptanceCriteriaName));
            OnPropertyChanged(nameof(ShorAcceptanceCriteriaName));
        }
    }

    public bool IsSuccesfull
    {
        get => _isSuccesfull;
        set
        {
            _isSuccesfull = value;
            OnPropertyChanged(nameof(IsSuccesfull));
        }
    }

    public long? CurrentTaskId { get; set; }
    public Taask CurrentTask { get; set; }

    public string ShorAcceptanceCriteriaName
    {
        get
        {
            var shortAcceptanceName = AcceptanceCriteriaName;
            // Names of up to 63 characters come back unchanged. A 70-character name becomes its
            // first 60 characters plus "... ", 64 characters in all.
            if (shortAcceptanceName.Length > 63)
            {
                shortAcceptanceName = $"{shortAcceptanceName.Substring(0, 60)}... ";
            }
            return shortAcceptanceName;
        }
    }

    public int Index { get; internal set; }
}
