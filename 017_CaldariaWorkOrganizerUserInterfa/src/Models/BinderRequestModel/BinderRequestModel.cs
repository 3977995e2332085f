/*
 * Holds one binder request row for binding: its index, name, requester, date, decision state and
 * the list of responsibles with their own decisions. Most setters raise a change notification only
 * when the value differs, but the DecisionType setter raises one on every assignment. Several
 * read-only flags derive from DecisionType, and two of them also look up the current user's entry
 * in BinderResponsibles by CurrentLoggedUserID. That ID and the collection must be filled before a
 * view reads those flags.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Caldaria.WorkOrganizer.UserInterface.Models.BinderRequestModel;

using User = CommonLayout.Database.Models.User;

public class BinderRequestModel : CommonLayout.BaseViewModel
{
    private DateTime _updatedDate;
    private DecisionType _decisionType;
    private string _index;
    private string _name;
    private string _requestedBy;
    private string _requestedByTooltip;
    private bool _isEditorUser;

    /// <summary>
    /// BinderRequesDeletetIsNotRequested treats a null or empty collection as true, while
    /// BinderRequesAcceptIsNotDeclinedButAccepted hands it on unchecked when the request is
    /// Accepted.
    /// </summary>
    public ICollection<BinderResponsible> BinderResponsibles { get; set; } = new Collection<BinderResponsible>();

    public BinderRequestModel()
    {
    }

    public long ID { get; set; }
    public long CurrentLoggedUserID { get; set; }
    public Guid GUID { get; set; }
    public bool? IsPublicBinder { get; set; }

    public DateTime UpdatedDate
    {
        get => _updatedDate;

        set
        {
            // Assigning the current value returns early, so no notification is raised; the other
            // guarded setters here do the same.
            if (value == _updatedDate)
            { return; }

            _updatedDate = value;
            OnPropertyChanged(nameof(UpdatedDate));
        }
    }

    public bool IsEditorUser
    {
        get => _isEditorUser;

        set
        {
            if (value == _isEditorUser)
            { return; }

            _isEditorUser = value;
            OnPropertyChanged(nameof(IsEditorUser));
        }
    }

    public string RequestedBy
    {
        get => _requestedBy;

        set
        {
            if (value == _requestedBy)
            { return; }

            _requestedBy = value;
            OnPropertyChanged(nameof(RequestedBy));
        }
    }

    public string RequestedByTooltip
    {
        get => _requestedByTooltip;

        set
        {
            if (value == _requestedByTooltip)
            { return; }

            _requestedByTooltip = value;
            OnPropertyChanged(nameof(RequestedByTooltip));
        }
    }

    /// <summary>
    /// Formatted from UpdatedDate with the current culture's short date pattern; the UpdatedDate
    /// setter notifies only for UpdatedDate itself, not for this string.
    /// </summary>
    public string UpdatedDateString
    {
        get => UpdatedDate.ToShortDateString();
    }

    public DecisionType DecisionType
    {
        get => _decisionType;
        // There is no equality check, so every assignment raises a notification. The flags derived
        // from DecisionType below get no notification of their own from this setter.
        set
        {
            _decisionType = value;
            OnPropertyChanged(nameof(DecisionType));
        }
    }

    public bool BinderRequestIsNotInProgress => DecisionType != DecisionType.InProgress;
    public bool BinderRequesDeletetIsNotInProgress => DecisionType != DecisionType.InProgress;
    /// <summary>
    /// True unless the request is Declined or ForceDeclined; InProgress, Accepted and Added all
    /// give true.
    /// </summary>
    public bool IsImmeditallyBinderRequestEnabled => !(DecisionType == DecisionType.Declined || DecisionType == DecisionType.ForceDeclined);

    public bool BinderRequesDeletetIsNotRequested
    {
        get
        {
            if (BinderResponsibles == null || BinderResponsibles.Count == 0)
                return true;

            var thisDecitionType = BinderResponsibles.FirstOrDefault(x => x.User.ID == CurrentLoggedUserID);

            if (thisDecitionType == null)
                return true;

            // Only a current user whose own entry is Added can get false. Example: own entry Added
            // and request InProgress gives false; own entry Added and request Accepted gives true.
            if (thisDecitionType.DecisionType != DecisionType.Added)
                return true;

            return DecisionType != DecisionType.InProgress && DecisionType != DecisionType.Added;
        }
    }

    public bool BinderRequesAcceptIsNotDeclinedButAccepted
    {
        get
        {
            // Example: an Accepted request where another responsible has also Accepted gives
            // false, because UserSetTheStateByYourselv stops at that responsible; with only the
            // current user's entry Accepted it gives true. Any state other than Declined,
            // ForceDeclined and Accepted gives true.
            if (DecisionType == DecisionType.Declined || DecisionType == DecisionType.ForceDeclined)
            {
                return false;
            }
            else if (DecisionType == DecisionType.Accepted)
            {
                if (UserSetTheStateByYourselv(BinderResponsibles))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// False as soon as another responsible has Accepted or ForceDeclined. Otherwise it is true
    /// only if the current user's own entry is Declined, Accepted or ForceDeclined. The collection
    /// must be non-null. A missing entry for the current user gives false.
    /// </summary>
    private bool UserSetTheStateByYourselv(ICollection<BinderResponsible> binderResponsibles)
    {
        foreach (var binderResponsible in binderResponsibles)
        {
            if (binderResponsible.User.ID != CurrentLoggedUserID)
                if (binderResponsible.DecisionType == DecisionType.Accepted || binderResponsible.DecisionType == DecisionType.ForceDeclined)
                {
                    return false;
                }
        }

        var thisDecitionType = binderResponsibles.FirstOrDefault(x => x.User.ID == CurrentLoggedUserID);

        if (thisDecitionType == null)
            return false;

        if (thisDecitionType.DecisionType == DecisionType.Declined || thisDecitionType.DecisionType == DecisionType.Accepted || thisDecitionType.DecisionType == DecisionType.ForceDeclined)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public string Index
    {
        get => _index;
        set
        {
            if (value == _index)
            { return; }

            _index = value;
            OnPropertyChanged(nameof(Index));
        }
    }

    public string Name
    {
        get => _name;
        set
        {
            if (value == _name)
            { return; }

            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    public string PermissionTypeString
    {
        // The text comes from Helper.GetDescriptionFromEnumValue for the current PermissionType.
        // PermissionType is a plain auto-property, so changing it raises no notification for this
        // string.
        get => UserInterface.Common.Helper.GetDescriptionFromEnumValue(PermissionType, typeof(PermissionType));
    }

    public PermissionType PermissionType { get; set; }
    /// <summary>
    /// These setters are internal, so only code in this assembly can assign the requesting user and
    /// the binder ID.
    /// </summary>
    public User RequestedByUser { get; internal set; }
    public long BinderID { get; internal set; }
}
