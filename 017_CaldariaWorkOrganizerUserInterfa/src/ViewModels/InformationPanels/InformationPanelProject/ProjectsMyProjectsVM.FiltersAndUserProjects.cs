/*
 * Scores documents against search text, builds the filter option lists and the user's project list
 * for the "my projects" panel, and loads the selected project's people into bindable collections.
 * ValidateDocument adds weighted hits to ref counters and then applies the month, year, archive,
 * person and key filter properties. The Initialize methods fill those option lists, each with a
 * blank null-valued "no filter" entry first. InitializeUserProjects merges the user's projects
 * from the database, and SelectLastActiveProjectChosenByUser then picks one from the same list.
 * InitializeProject sets BinderModel before the owner, member, editor, label and team initializers
 * run, and InitializeOwnerModels reads it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.Document;
using Caldaria.WorkOrganizer.UserInterface.UserControls.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelBinder;
using User = Caldaria.WorkOrganizer.CommonLayout.Database.Models.User;
using UserModel = Caldaria.WorkOrganizer.UserInterface.Models.User;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
  internal partial class
  ProjectsMyProjectsVM
  :
  BaseMvvmViewModel,
  IProjectsMyProjectsVM,
  IBindersMyBindersVM
  {
#region DocumentList

/// <summary>
/// ValidateDocument
/// </summary>
private bool
ValidateDocument(
Document document,
string findTextBox,
ref long countOfFoundedWords,
ref long countOfReallyFoundedWords)
{
// Only the text match sets valid; every later check can only return false. Active filters: archive
// applies only when DocumentIsArchivedFilter is true, and then non-archived documents are dropped
// (false means no archive filtering). Last updater and responsible person must match by ID, and
// NumberCommonKey must equal the filter; a document missing that value is rejected.
bool valid =
    false;

// Lowercasing the search once lets each Contains below compare case-insensitively against the
// lowercased document fields.
findTextBox =
findTextBox
.ToLower();

// The counters are only added to, never reset, so their starting values come from the caller; with
// blank search text no field is examined and both stay as passed in.
if (!string.IsNullOrEmpty(findTextBox))
{
//===============================================================================
#region Word in Name

if (!string.IsNullOrEmpty(document.Name))
{
string name =
   document.Name
            .ToLower();

// A name match adds 3 to countOfFoundedWords and 1 to countOfReallyFoundedWords, so name hits
// outrank description hits (2) and whole-tag-string hits (1) when results are ranked by the first
// counter.
if (name.Contains(findTextBox))
{
//-------------------------------------

countOfFoundedWords =
countOfFoundedWords + 1;

countOfFoundedWords =
countOfFoundedWords + 1;

countOfFoundedWords =
countOfFoundedWords + 1;

countOfReallyFoundedWords =
countOfReallyFoundedWords + 1;
}

//-------------------------------------

}

#endregion

//===============================================================================
#region Word in Index

if (!string.IsNullOrEmpty(document.Index))
{
string index =
document
.Index
.ToLower();

// Index matches weigh the same as name matches: +3 to the score and +1 to the real hit count.
if (index.Contains(findTextBox))
{
//-------------------------------------

countOfFoundedWords =
countOfFoundedWords + 1;

countOfFoundedWords =
countOfFoundedWords + 1;

countOfFoundedWords =
countOfFoundedWords + 1;

countOfReallyFoundedWords =
countOfReallyFoundedWords + 1;
}

//-------------------------------------

}

#endregion

//===============================================================================
#region Word in Description

if (!string.IsNullOrEmpty(document.Description))
{
string description =
document
.Description
.ToLower();

// Description matches add 2 to the score and 1 to the real hit count.
if (description.Contains(findTextBox))
{
//-------------------------------------

countOfFoundedWords =
countOfFoundedWords + 1;

countOfFoundedWords =
countOfFoundedWords + 1;

countOfReallyFoundedWords =
countOfReallyFoundedWords + 1;
}

//-------------------------------------

}

#endregion

//===============================================================================
#region Word in Tags

if (!string.IsNullOrEmpty(document.Tags))
{
      string tags =
             document.Tags
                     .ToLower();

      // A hit on the whole tag string adds 1 to the score but nothing to the real hit count; the
      // per-word loop below counts again, so one tag containing a one-word search scores 2 in
      // total.
      if (tags.Contains(findTextBox))
      {
      //-------------------------------------

      countOfFoundedWords =
      countOfFoundedWords + 1;
      }

      // Search text and tags are both split on spaces, carriage returns and line feeds, with empty
      // pieces dropped, so runs of separators add no empty words.
      char []
      charSeparators =
                 new[] { ' ' ,'\r' ,'\n' };

      string []
      finds =
      findTextBox
      .Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);

      // Tags are split in their original case; each piece is lowercased inside the loop.
      string []
      documentTags =
      document
      .Tags
      .Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);

      foreach (string find in finds)
      {
      string
           findLow =
                   find
                   .ToLower();

      foreach (string documentTag in documentTags)
      {
      string
      documentTagLow =
      documentTag
      .ToLower();

      // Each pair where a tag contains a search word adds 1 to both counters: searching "red car"
      // against tags "cars red" adds 2 to each, and the whole-string check adds nothing because
      // "cars red" does not contain "red car".
      if ( documentTagLow.Contains(findLow) )
      {
      //-------------------------------------

      countOfFoundedWords =
      countOfFoundedWords + 1;

      countOfReallyFoundedWords =
      countOfReallyFoundedWords + 1;
      }
      }
      }

#endregion
}
}

//===============================================================================

if
(
countOfFoundedWords > 0
||
string.IsNullOrEmpty(findTextBox.Trim())
)
{
// A blank or whitespace-only search accepts the document before filtering. Below, the year filter
// keeps a document only if its created or last-updated year equals the chosen year, and a missing
// date never matches. The month filter rejects a document when either date is in another month,
// counting only dates in the chosen year, or dates in any year when no year is chosen. With March
// and no year chosen, a document created in January and updated in March is rejected.
valid = true;
}

//===============================================================================

if (   DocumentYearFilter
    != null
    &&
      DocumentYearFilter.Year
    !=
    document.LastUpdatedDate?.Year
    &&
      DocumentYearFilter.Year
    !=
    document.CreatedDate?.Year
   )
{return false;}

//===============================================================================

if ( DocumentMonthFilter
     !=
     null
     &&
     (

       DocumentMonthFilter
       .MonthNumber
       !=
       document
       .LastUpdatedDate?.Month

       &&

       (DocumentYearFilter == null
       ||
       DocumentYearFilter
       .Year
       ==
       document
       .LastUpdatedDate?.Year)

       ||
        DocumentMonthFilter
       .MonthNumber
       !=
       document
       .CreatedDate?.Month

       &&

       (DocumentYearFilter == null
       ||
       DocumentYearFilter
       .Year
       ==
       document
       .CreatedDate?.Year)

     )
   )
{return false;}

//===============================================================================

if (DocumentIsArchivedFilter //true

    &&

    DocumentIsArchivedFilter //true
    !=
    document.IsArchived
   )
{return false;}

//===============================================================================

if (  LastUpdatedByFilter
      !=
      null
      &&
      (    document.LastUpdatedBy == null
        ||
        LastUpdatedByFilter.ID
        !=
        document.LastUpdatedBy.ID
      )
   )
{return false;}

//===============================================================================

if (  ResponsibleDocumentFilter
      !=
      null
      &&
      (    document.Responsible == null
        ||
        ResponsibleDocumentFilter.ID
        !=
        document.Responsible.ID
      )
   )
{return false;}

//===============================================================================

if (   NumberCommonKeyTypeFilter
       !=
       null
       &&
       (   document.NumberCommonKey == null
        ||
        NumberCommonKeyTypeFilter
        !=
        document.NumberCommonKey
       )
   )
{return false;}

//===============================================================================

return  valid;
//===============================================================================
}

#region TimeFilter
/// <summary>
/// DocumentMonthFilter
/// </summary>
public MonthType
DocumentMonthFilter
{
get
{
return
_documentMonthFilter;

}

set
{
// Change notification is raised only when the value differs; null means no month filter.
if (value==_documentMonthFilter)
{

}

else
{
_documentMonthFilter =
value;

OnPropertyChanged(nameof(DocumentMonthFilter));
}
}
}

/// <summary>
/// DocumentYearFilter
/// </summary>
public YearType
DocumentYearFilter
{
get
{
return
_documentYearFilter;

}

set
{
// Null means no year filter, and the month filter then compares months from any year.
if (value==_documentYearFilter)
{

}

else
{
_documentYearFilter =
value;

OnPropertyChanged(nameof(DocumentYearFilter));
}
}
}

/// <summary>
/// FilteredDocumentItemModels
/// </summary>
public ObservableCollection<DocumentItemModel>
FilteredDocumentItemModels
{
get
{
// The first read only creates an empty collection; ranking starts from the second read.
if (_filteredDocumentItemModels == null)
{
_filteredDocumentItemModels =
new
ObservableCollection<DocumentItemModel>();
}

else
{
// Each later read replaces the backing field with a new collection of at most 33 items, highest
// CountOfFoundedWords first. Items added to an earlier returned instance are ranked on the next
// read, and any beyond the 33rd are dropped for good.
_filteredDocumentItemModels
= new ObservableCollection<DocumentItemModel>
    (
_filteredDocumentItemModels
.OrderByDescending(x=>x.CountOfFoundedWords)
.Take(33)
    );
}

return
_filteredDocumentItemModels;
}
}

/// <summary>
/// Month
/// </summary>
public ObservableCollection<EnumEnumerationMember>
DocumentMonths
{
get
{
if (_documentMonths == null)
{
_documentMonths =
new ObservableCollection<EnumEnumerationMember>();
}


return
_documentMonths;
}
}

/// <summary>
/// InitializeDocumentMonths
/// </summary>
private void
InitializeDocumentMonths()
{
DocumentMonths?.Clear();

int j = 0;
// Select is deferred, so the lambda runs only in the foreach below. The blank entry added first
// therefore takes ID 0, and January to December get IDs 1 to 12. Names come from the current
// culture.
var months
= Enumerable.Range(1, 12)
            .Select(x =>
            {
EnumEnumerationMember
pkbeh =
new EnumEnumerationMember()
{
    Value = new MonthType()
    {
        MonthNumber = x,
        MonthName =
   DateTimeFormatInfo
   .CurrentInfo
   .GetMonthName(x)
    },
    Description = DateTimeFormatInfo
    .CurrentInfo
    .GetMonthName(x),
    ID = j++
};

      return pkbeh; });

      _documentMonths.Add(new EnumEnumerationMember()
                         {
                         Value = null,
                         Description = "",
                         ID = j++
                         });

foreach (var timeType in months)
{
      _documentMonths.Add(timeType);
}

// Rebuilding the list also clears the chosen month, so ValidateDocument ignores months until one
// is picked again.
DocumentMonthFilter =
null;


OnPropertyChanged(nameof(DocumentMonths));
}

/// <summary>
/// Year
/// </summary>
public ObservableCollection<EnumEnumerationMember>
DocumentYears
{
get
{
if (_documentYears == null)
{
      _documentYears =
      new ObservableCollection<EnumEnumerationMember>();
}


return
_documentYears;
}
}

/// <summary>
/// InitializeDocumentYears
/// </summary>
private void
InitializeDocumentYears()
{
      DocumentYears?.Clear();

      int yearNow = DateTime.Now.Year;

      int j = 0;
      // Covers the current year and the 40 before it, newest first: with current year Y the
      // entries run Y, Y-1 … Y-40. As with months, the deferred Select gives the blank entry ID 0
      // and the years IDs 1 to 41.
      var years
      = Enumerable.Range(0, 41)
                  .Select(x =>
                  {
                  EnumEnumerationMember
                  pkbeh =
                  new EnumEnumerationMember()
                      {
                          Value = new YearType
                            {
                            Year = yearNow-x,
                            YearName = $"{yearNow-x}",
                            },
                          Description=$"{yearNow-x}",
                          ID=j++
                      };

      return pkbeh; });

      _documentYears.Add(new EnumEnumerationMember()
                         {
                         Value = null,
                         Description = "",
                         ID = j++
                         });

          foreach (var timeType in years)
          {
                _documentYears.Add(timeType);
          }

      // Clearing the year filter also lets any chosen month match in any year.
      DocumentYearFilter =
      null;


      OnPropertyChanged(nameof(DocumentYears));
}
#endregion

#region LastUpdatedFilter

/// <summary>
/// LastMonths
/// </summary>
public ObservableCollection<EnumEnumerationMember>
LastMonths
{
get
{
if (_lastMonths == null)
{
      _lastMonths =
      new ObservableCollection<EnumEnumerationMember>();
}


return
_lastMonths;
}
}

/// <summary>
/// InitializeLastMonths
/// </summary>
private void
InitializeLastMonths()
{
LastMonths?.Clear();

// Unlike the month and year lists, the counter starts at 1 and no filter is reset afterwards: the
// blank entry gets ID 1, and values 1 to 111 get IDs 2 to 112.
int j = 1;
var lastMonths
= Enumerable.Range(1,111)
            .Select(x =>
            {
EnumEnumerationMember
pkbeh =
new EnumEnumerationMember()
{
    Value = new NumberType
    {
        Value =x,
        ValueName =$"{x}"
    },
    Description = $"{x}",
    ID = j++
};

      return pkbeh; });

      _lastMonths.Add(new EnumEnumerationMember()
                         {
                         Value = null,
                         Description = "",
                         ID = j++
                         });

foreach (var lastMonth in lastMonths)
{
      _lastMonths.Add(lastMonth);
}


OnPropertyChanged(nameof(LastMonths));
}
#endregion

#endregion (DocumentList)

#region Filters

/// <summary>
/// GetNewFindTextBox
/// </summary>
private string
GetNewFindTextBox(string FindTextBox)
{
         // Strips a leading "(...) " label so only the bare search words remain; null becomes an
         // empty string.
         if (FindTextBox!=null)
         {
         string
         original =
         FindTextBox;

         // For "(12) report", IndexOf(") ") is 3 and the length is 11, so Substring(5, 6) returns
         // "report". Without ") " the index is -1 and only the opening parenthesis goes, so "(abc"
         // becomes "abc".
         if (FindTextBox.StartsWith("("))
         {
         int
         indexOfEnd =
         FindTextBox
         .IndexOf(") ");

         var
         lengthAll =
         FindTextBox
         .Length;

         var
         lengthAfter =
         lengthAll
         -
         indexOfEnd;

         original =
                  FindTextBox
                  .Substring(indexOfEnd + 2, lengthAfter-2);
         }

         return original;
         }
         else
         {
         return "";
         }
}

/// <summary>
/// FilterCommandExecute
/// </summary>
private void
FilterCommandExecute()
{
         // Toggles the filter button state and drops any cursor override so the default cursor
         // shows.
         IsFilterButtonEnabled
         = !IsFilterButtonEnabled;

         Mouse
         .OverrideCursor =
                         null;
}

public void
GotFocus(
object                  sender,
RoutedEventArgs    routedEventArgs
)
{
         // Removes the label prefix when the search box gains focus; CurrentTaskFilter must
         // already be set.
         CurrentTaskFilter.FindTextBox
         =
         GetNewFindTextBox
         (
         CurrentTaskFilter.FindTextBox
         );
}

#endregion // Filters

#region GoTo

/// <summary>
/// GoToProjectsCommandExecute
/// </summary>
private void
GoToProjectsCommandExecute()
{
// Shows ProjectsProjectsUC in the information panel region and passes _commandPanelProjectVM
// along.
_navigationManager
.NavigateToRegion
(RegionName.InformationPanelRegion,
 typeof(ProjectsProjectsUC),
 _commandPanelProjectVM);
}

#endregion

#region UserProject

/// <summary>
/// InitializeUserProjects
/// </summary>
private void
InitializeUserProjects(
User currentUser)
{
// The lock serialises rebuilds of the shared _userProjectList. A null user returns early, and the
// finally block still resets the cursor.
lock (_lock)
{
try
{
   if (currentUser == null) return;

   if (_userProjectList == null)
   {
      _userProjectList =
      new
      List<EnumEnumerationMember>();
   }

   _userProjectList.Clear();

      //-------------------------------------

   if (IsMyWorkspaceActive)
   {
         // In workspace mode a "*" entry with ID 0 and an empty Project comes first;
         // SelectLastActiveProjectChosenByUser finds it by that ID.
         EnumEnumerationMember
         checkAll =
         new EnumEnumerationMember();

         checkAll.Description = "*";
         checkAll.ID = 0;
         checkAll.Value = new Project();

     _userProjectList
     .Add(checkAll);
   }

   // The user is reloaded by blocking on the async lookup so the project collections below are
   // current; if no user comes back, the first loop throws and the catch logs the message.
   currentUser =
 _manageDatabase.GetUserAsync(currentUser.ID).Result;

   List<Project>
   projects =
   new List<Project>();

   // Owned, private-member and public-member projects are merged in that order, skipping IDs
   // already added, so a project in several collections appears once.
   foreach (var project in currentUser?.OwnsProjects)
   {
   var existingProject =
   projects
   .FirstOrDefault(x => x.ID == project.ID);

   if (existingProject==null)
   {
    projects.Add(project);
   }
   }

   foreach (var project in currentUser?.PrivateMemberInProjects)
   {
   var existingProject =
   projects
   .FirstOrDefault(x => x.ID == project.ID);

   if (existingProject == null)
   {
   projects.Add(project);
   }
   }

   foreach (var project in currentUser?.PublicMemberInProjects)
   {
   var existingProject =
   projects
   .FirstOrDefault(x => x.ID == project.ID);

   if (existingProject == null)
   {
   projects.Add(project);
   }
   }

   // OrderBy followed by Reverse puts the most recently updated project first; OrderBy ranks null
   // dates lowest, so those projects end up last.
   projects =
   projects
   .OrderBy(x=>x?.LastUpdatedDate)
   .Reverse()
   .ToList();

   // With no projects, UserProjectsList, the selection and the notification are left unchanged.
   if (projects!=null&&projects.Count>0)
   {
   foreach (var project in projects)
   {
      if
      (   project != null
      &&
      !project.IsArchived
      )
      {
          EnumEnumerationMember
          enumerationMember =
          new EnumEnumerationMember();

          // The description reads "Name (Index)", or the name with a trailing space when the index
          // is blank.
          string index =
          !string
           .IsNullOrEmpty(project?.Index?.Trim())
          ? "(" + project?.Index + ")"
          : string.Empty;

          enumerationMember.Description =
          project?.Name+" " + index;

          enumerationMember.ID =
          project.ID;

          // Each listed project has its Team loaded from the database before it is stored as the
          // entry's value.
          project.Team =
          _manageDatabase
          .GetTeam(project?.TeamId);

          enumerationMember.Value =
          project;

          // An entry whose ID is already in the list is skipped, including a project with ID 0
          // when the "*" entry is present.
          var existingEntry =
              _userProjectList
              .FirstOrDefault(x => x.ID == project?.ID);

          if(existingEntry==null)
          _userProjectList
          .Add(enumerationMember);
      }
   }

   // UserProjectsList receives a copy, so clearing _userProjectList later leaves the bound list
   // intact.
   UserProjectsList =
   _userProjectList.ToList();


   Mouse.OverrideCursor = Cursors.Wait;

   SelectLastActiveProjectChosenByUser();

   OnPropertyChanged
   (nameof(UserProjectsList));
   }
}
catch (Exception ex)
{
_log
.Error("ProjectsMyProjectsVM.InitializeUserProjects 100520231749"
+
ex.Message);
}
finally
{
Mouse.OverrideCursor = null;
}
}
}

/// <summary>
/// SelectLastActiveProjectChosenByUser
/// </summary>
private void
SelectLastActiveProjectChosenByUser()
{
// The stored last-selected project ID is copied from the user settings into _applicationAgent
// before the choice is made.
UserSettings
settings =
CurrentLoggedUser
.GetUserSettings();

     _applicationAgent
     .ProjectLastSelectedProjectID
     =
     settings
     .ProjectLastSelectedProjectID;

     // Workspace mode selects the "*" entry (ID 0) and its empty Project.
     if (IsMyWorkspaceActive)
     {
         SelectedProject =
         (Project)_userProjectList
         .FirstOrDefault(x=>x.ID==0)
         ?.Value;
     }

     else
     {
       // A stored ID of 0, or one that is no longer in the list, falls back to the first entry; an
       // empty list leaves SelectedProject null.
       if (_applicationAgent.ProjectLastSelectedProjectID != 0)
       {
          SelectedProject =
                          (Project)_userProjectList
                          .FirstOrDefault(x => x.ID == _applicationAgent
                          .ProjectLastSelectedProjectID)
                          ?.Value;

          if (SelectedProject == null)
          {
             SelectedProject =
                             (Project)_userProjectList
                             .FirstOrDefault()
                             ?.Value;
          }
       }

       else
       {
          SelectedProject =
                          (Project)_userProjectList
                          .FirstOrDefault()
                          ?.Value;
       }
     }
}

#endregion // UserProject

#region InitializeProject

/// <summary>
/// InitializeProject
/// </summary>
private void
InitializeProject(
Project project,
bool    publicOrPrivateBinderWasSet = false
)
{
try
{
           //reset buttons
           SetAllActiveButtonsOnInactive();

           // Buttons are reset first, and in planning mode the planning button and view are
           // switched back on, even when no project follows.
           if (IsMyPlaningActive)
           {
           IsPlanningButtonActive =
           true;

           IsPlanningViewActive
           =
           true;
           }

           // A null project stops here after that reset, leaving BinderModel and the people lists
           // unchanged.
           if (project == null) return;

           project.IsPublicBinder =
           GetIfIsPublicMember(project, publicOrPrivateBinderWasSet);

           project.IdNumber =
           project.ID;

           // BinderModel must be set before the initializers below; InitializeOwnerModels reads
           // BinderModel.Owners.
           BinderModel =
           GetBinder(project, project.ProjectType, project.GUID);

           OnPropertyChanged(nameof(BinderModel));

           SelectedProjectNow =
           project;

           System.Windows.Input.Mouse.OverrideCursor =
           System.Windows.Input.Cursors.Wait;

   // An exception in any step ends the sequence at that step without logging, and the finally
   // block still resets the cursor.
   InitializeOwnerModels();

   InitializePublicMembersModels();
   InitializePupbliEditorsModels();

   InitializePrivateMembersModels();
   InitializePrivateEditorsModels();

   InitializeProjectSupportLabelModels();

   InitialiseTreeViewTeams();
}
catch (Exception)
{
}
finally
{
System.Windows.Input.Mouse.OverrideCursor
= null;
}
}

/// <summary>
/// InitializeOwnerModels
/// </summary>
private void
InitializeOwnerModels()
{
// Owners are copied into new UI user models with ID, names, email, phone numbers and the external
// flag. A binder without owners leaves the list empty but still raises the notification.
OwnerModels.Clear();

//---------------------------------

if (BinderModel?.Owners != null)
{
      foreach (User owner in BinderModel?.Owners)
      {
      UserModel
          model =
          new UserModel
          {
              ID             = owner.ID,
              FirstName      = owner.FirstName,
              LastName       = owner.LastName,
              Email          = owner.Email,
              PhoneNumberOffice =
              owner.PhoneNumberOffice,
              PhoneNumberMobile =
              owner.PhoneNumberMobile,
              IsExternalEmployee =
              owner.IsExternalEmployee
          };

      OwnerModels.Add(model);
      }
}

OnPropertyChanged(nameof(OwnerModels));
}

#region Watchers
/// <summary>
/// TaskWatcherModels
/// </summary>
// ReSharper disable once InconsistentNaming
public ObservableCollection<UserModel>
TaskWatcherModels
{
// Every read, including the first, replaces the backing field with a new collection that keeps
// only entries whose IsInactive is false, sorted by LastName.
get
{
//-----------------------------------

if (_taskWatcherModels == null)
{
_taskWatcherModels =
new ObservableCollection<UserModel>();
}

//-----------------------------------

_taskWatcherModels
= new ObservableCollection<UserModel>
(_taskWatcherModels.Where(x => x.IsInactive == false).OrderBy(x => x.LastName));

return _taskWatcherModels;

//-----------------------------------

} // end of get
}

/// <summary>
/// InitializeTaskWatchers
/// </summary>
private void
InitializeTaskWatchers()
{
// Each read of TaskWatcherModels rebuilds the stored collection, so Clear and each Add act on the
// latest instance, and every new watcher is put in order on the following read.
TaskWatcherModels.Clear();

//---------------------------------

if (CurrentTaskModel?.Watchers != null)
{
      foreach (User watcher in CurrentTaskModel?.Watchers)
      {
      UserModel
          model =
          new UserModel
          {
              ID             = watcher.ID,
              FirstName      = watcher.FirstName,
              LastName       = watcher.LastName,
              Email          = watcher.Email,
              PhoneNumberOffice =
              watcher.PhoneNumberOffice,
              PhoneNumberMobile =
              watcher.PhoneNumberMobile,
              IsExternalEmployee =
              watcher.IsExternalEmployee
          };

      TaskWatcherModels.Add(model);
      }
}

OnPropertyChanged(nameof(TaskWatcherModels));
           // The task model is also asked to raise a change for UserWatchsTask.
           if (CurrentTaskModel != null) CurrentTaskModel.PropertyChangedTrigger(nameof(Models.Task.TaskModel.UserWatchsTask));
}
#endregion // Watchers

#endregion // InitializeProject
  }
}
