/*
 * Wraps one UserPermission enum value and an enabled flag for a bindable permission list, and
 * turns the value into display text through its DescriptionAttribute and the shared
 * LanguageTranslator. Title and description are worked out again on every read, so they follow
 * UserPermission, but setting UserPermission raises no change notification for them.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Models.Interfaces;
using System;
using System.ComponentModel;
using System.Linq;

namespace Caldaria.WorkOrganizer.UserInterface.Models.Permission;

public class Permission : BaseViewModel, IPermission
{
    private bool _isPermissionEnabled;

    public Permission(UserPermission userPermission, bool isPermissionEnabled)
    {
        UserPermission = userPermission;
        IsPermissionEnabled = isPermissionEnabled;
    }

    public string UserPermissionTitle => GetUserPermissionTitle(UserPermission);
    public int Index { get; set; }
    public UserPermission UserPermission { get; set; }

    public bool IsPermissionEnabled
    {
        get => _isPermissionEnabled;

        set
        {
            // The early return on an unchanged value means that assigning the current state again
            // raises no PropertyChanged event.
            if (value == _isPermissionEnabled)
            { return; }

            _isPermissionEnabled = value;
            OnPropertyChanged(nameof(IsPermissionEnabled));
        }
    }

    public string UserPermissionDescription
    {
        get
        {
            return GetUserPermissionDescription(UserPermission);
        }
    }

    private string GetUserPermissionDescription(UserPermission userPermission)
    {
        // The value must be a named member of UserPermission, because GetField looks it up by its
        // ToString name. The attribute text gets ".Description" appended, so a description "K" is
        // translated as the key "K.Description". A member without the attribute shows its raw
        // name, untranslated.
        var attribute = typeof(UserPermission)
            .GetField(userPermission.ToString())
            .GetCustomAttributes(typeof(DescriptionAttribute), false)
            .FirstOrDefault() as DescriptionAttribute;

        return attribute != null ? Translate($"{attribute.Description}.Description") : userPermission.ToString();
    }

    /// <summary>
    /// The parameter is typed object, but the lookup always reflects on UserPermission. Here the
    /// attribute text itself is the translation key.
    /// </summary>
    private string GetUserPermissionTitle(object enumValue)
    {
        var attribute = typeof(UserPermission)
           .GetField(enumValue.ToString())
           .GetCustomAttributes(typeof(DescriptionAttribute), false)
           .FirstOrDefault() as DescriptionAttribute;

        return attribute != null ? Translate(attribute.Description) : enumValue.ToString();
    }

    private string Translate(string description)
    {
        return LanguageTranslator.Instance[description];
    }
}
