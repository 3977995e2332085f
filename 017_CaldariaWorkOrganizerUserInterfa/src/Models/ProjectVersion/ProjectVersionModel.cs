/*
 * Represents one project version by name, description and a current-version flag. Only Description
 * and IsCurrenVersion raise PropertyChanged, on every assignment.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using System;
using ProjectModel = Caldaria.WorkOrganizer.CommonLayout.Database.Models.Project;

namespace Caldaria.WorkOrganizer.UserInterface.Models.ProjectVersion;

public class ProjectVersionModel : BaseViewModel
{
    private bool _isCurrenVersion;
    private string _description;

    public ProjectVersionModel()
    {
    }

    public long ID { get; set; }

    /// <summary>
    /// Parsed anew from VersionName on each read, so VersionName must be a dotted version string
    /// such as "1.2" or "1.2.3". Null or malformed text throws.
    /// </summary>
    public Version Version => new Version(VersionName);

    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public string VersionName { get; set; }

    public bool IsCurrenVersion
    { 
        get => _isCurrenVersion;
        set
        {
            _isCurrenVersion = value;
            OnPropertyChanged(nameof(IsCurrenVersion));
        }
    }
    public long? ProjectId { get; set; }
    public ProjectModel Project { get; set; }
    public int Index { get; internal set; }
}
