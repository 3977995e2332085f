/*
 * Implements the state-change commands for the task shown in the project view, moving it to
 * Question, Answered, Later, Closed, Accepted or Rejected. Each command acts only while the task
 * view or the planning view is active, turns away non-owners while the my-planning mode is on, and
 * then checks a permission predicate built from the shared CurrentTaskModel, CurrentLoggedUser and
 * SelectedProjectNow. When allowed, it sets the new state, stamps the update date and user,
 * appends a TaskHistory entry, saves through SaveAddEditDocumentCommandExecute with
 * IsEditTaskFromTaskViewEnabled raised, and then refreshes the tree and reselects the task. Closed
 * and Accepted add test gates, Accepted also requires every acceptance criterion to pass, and
 * Rejected also records a project history entry and updates the project. Exceptions are logged,
 * and the mouse cursor override is cleared in a finally block on every exit.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Common.Enums;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization;
using Caldaria.WorkOrganizer.UserInterface.Common.Localization.Project;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelBinder;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelProject;
using Caldaria.WorkOrganizer.UserInterface.Models.Task;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject
{
    /// <summary>
    /// Represents the ProjectMyProjectsVM view model class.
    /// </summary>
    internal partial class ProjectsMyProjectsVM : BaseMvvmViewModel, IProjectsMyProjectsVM, IBindersMyBindersVM
    {
        /// <summary>
        /// Question command execute
        /// </summary>
        /// <param name="obj">The object</param>
        private void QuestionStateCommandExecute(object obj)
        {
            // The body sits in try/finally, so the cursor override is cleared even when one of the
            // early returns below leaves the method.
            try
            {
                // Outside the task view and the planning view, the command changes nothing and
                // only resets the cursor.
                if (IsTaskShowViewActive || IsPlanningViewActive )
                {
                    if (IsMyPlaningActive)
                    {
                        // In my-planning mode only a project owner may change a task. The warning
                        // fills {0} with the project name, and string.Format writes nothing there
                        // when no project is selected.
                        if (!UserIsOwnerOfProject)
                        {
                            _log.Warning(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                            return;
                        }
                    }

                    // Permission rule: the current user is the task's assignee or its responsible
                    // person, or any owner of the selected project.
                    if (UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner())
                    {


                        CurrentTaskModel.StateType = TaskStateType.Question;
                        UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner();



                        // The update date and user are stamped and the history entry is appended
                        // before the save call, so they are already on the model when it is saved.
                        CurrentTaskModel.LastUpdatedDate = DateTime.Now;

                        CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;

                        // The history text uses the description returned by
                        // Common.Helper.GetDescriptionFromEnumValue for the state just set. It is
                        // tied to the task through CurrentTaskId.
                        CurrentTaskModel.Histories.Add(new TaskHistory()
                        {
                            Who = CurrentLoggedUser,
                            When = DateTime.Now,
                            What = $"State" +
                            $" was was changed" +
                            $" to " +  $"{Common.Helper.GetDescriptionFromEnumValue(CurrentTaskModel.StateType, typeof(TaskStateType))}." ,
                            CurrentTaskId = CurrentTaskModel.ID,
                        });

                        // The edit flag is raised only around the save call and is lowered right
                        // after it returns.
                        IsEditTaskFromTaskViewEnabled = true;

                        SaveAddEditDocumentCommandExecute(obj);

                        IsEditTaskFromTaskViewEnabled = false;

                        // After saving, the tree is initialised again. The root of the current
                        // task's branch is then passed, together with the task ID, to
                        // ExpandDocumentItem, so the expansion starts from that root.
                        InitialiseTreeViewTeams();


                        var objectToSelect = GetRootTaskModel(CurrentTaskModel);


                        ExpandDocumentItem(null, null, new List<TaskModel> { objectToSelect }, CurrentTaskModel.ID);
                        // The sprint item list is reselected only in the planning view. The task
                        // view skips this step.
                        if (IsPlanningViewActive )
                        {
                            SelectItemInCurrentSprintTaskItemModels();
                        }

                        // The task is looked up by ID, starting from the TaskModel items of the
                        // tree. A null result leaves the selection as it is.
                        var taskModelDoc = GetTaskModelFromTree(CurrentTaskModel.ID,
                            _treeViewTasks.Items.OfType<TaskModel>().ToList());

                        if (taskModelDoc != null)
                        {
                            taskModelDoc.IsItemSelected = true;
                        }

                        // Comments are initialised again for the task after the tree has settled.
                        InitializeDocumentComments(false);

                    }
                    else
                    {
                        // Reached when the user holds none of the three roles. The task is not
                        // changed or saved.
                        _log.Warning(LanguageTranslator.Instance["Projectss.ProjectsMyProjects.OnlyAssigneeOrResponsibleOrOwnerOfTheProjectCanChangeTheState"], true);
                    }

                }
                // Cleared here on the normal path as well. The finally block repeats it for early
                // returns and exceptions.
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                // Any exception from the checks, the save or the tree refresh is logged with its
                // message. By then the in-memory task may already carry the new state, because the
                // state is set before the save.
                _log.Error("Can not set state Question " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }


        /// <summary>
        /// True when the current user is the task's responsible person or one of the project
        /// owners. Responsible and CurrentLoggedUser are dereferenced directly here, so if either
        /// is null the comparison throws NullReferenceException.
        /// </summary>
        private bool UserCanChangeStateOfTaskIsResponsibleOrOwner()
        {
           return  CurrentTaskModel.Responsible.ID == CurrentLoggedUser.ID|| SelectedProjectNow.Owners.Any(x => x.ID == CurrentLoggedUser.ID);

        }

        /// <summary>
        /// True when the current user is the task's assignee or a project owner. A null Assignee
        /// throws NullReferenceException, which the calling command's catch block logs.
        /// </summary>
        private bool UserCanChangeStateOfTaskIsAssigneeOrOwner()
        {
            return CurrentTaskModel.Assignee.ID == CurrentLoggedUser.ID 
                || SelectedProjectNow.Owners.Any(x => x.ID == CurrentLoggedUser.ID);

        }



        private bool UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner()
        {
            // The null-conditional accesses turn a missing assignee or responsible person into a
            // null ID, which never equals a non-null user ID. Such a task falls through to the
            // ownership test instead of throwing.
            return CurrentTaskModel.Assignee?.ID == CurrentLoggedUser?.ID ||
                CurrentTaskModel.Responsible?.ID == CurrentLoggedUser?.ID ||
                SelectedProjectNow.Owners.Any(x => x.ID == CurrentLoggedUser.ID);

        }

        /// <summary>
        /// Ownership test used first by the Accept and Rejected commands. It is true when any entry
        /// in SelectedProjectNow.Owners has the logged user's ID, and an empty owner list gives
        /// false.
        /// </summary>
        private bool UserCanChangeStateOfTheTaskIsOwner()
        {
            return  
                SelectedProjectNow.Owners.Any(x => x.ID == CurrentLoggedUser.ID);

        }


        /// <summary>
        /// Answer command execute
        /// </summary>
        /// <param name="obj">The object</param>
        private void AnswerStateCommandExecute(object obj)
        {
            // Follows the same gate, stamp, save and refresh sequence as the Question command,
            // with Answered as the new state.
            try
            {
                if (IsTaskShowViewActive || IsPlanningViewActive)
                {
                    if (IsMyPlaningActive)
                    {
                        if (!UserIsOwnerOfProject)
                        {
                            _log.Warning(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                            return;
                        }
                    }



                    // Same three-role permission as Question: assignee, responsible person or
                    // project owner.
                    if (UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner())
                    {


                        // Only the target state differs from the Question command. The history
                        // text picks up Answered because it reads StateType after this assignment.
                        CurrentTaskModel.StateType = TaskStateType.Answered;

                        CurrentTaskModel.LastUpdatedDate = DateTime.Now;

                        CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;

                        CurrentTaskModel.Histories.Add(new TaskHistory()
                        {
                            Who = CurrentLoggedUser,
                            When = DateTime.Now,
                            What =   $"State" +
                            $" was was changed" +
                            $" to " +  $"{Common.Helper.GetDescriptionFromEnumValue(CurrentTaskModel.StateType, typeof(TaskStateType))}.",

                            CurrentTaskId = CurrentTaskModel.ID,
                        });

                        IsEditTaskFromTaskViewEnabled = true;

                        SaveAddEditDocumentCommandExecute(obj);

                        IsEditTaskFromTaskViewEnabled = false;



                        // The refresh order matches the other commands: initialise the tree,
                        // expand from the root task, reselect the sprint item in planning view,
                        // then select the tree item and initialise the comments.
                        InitialiseTreeViewTeams();


                        var objectToSelect = GetRootTaskModel(CurrentTaskModel);


                        ExpandDocumentItem(null, null, new List<TaskModel> { objectToSelect }, CurrentTaskModel.ID);

                        if (IsPlanningViewActive )
                        {
                            SelectItemInCurrentSprintTaskItemModels();
                        }

                        var taskModelDoc = GetTaskModelFromTree(CurrentTaskModel.ID,
                            _treeViewTasks.Items.OfType<TaskModel>().ToList());

                        if (taskModelDoc != null)
                        {
                            taskModelDoc.IsItemSelected = true;
                        }

                        InitializeDocumentComments(false);

                    }
                    else
                    {
                        _log.Warning(LanguageTranslator.Instance["Projectss.ProjectsMyProjects.OnlyAssigneeOrResponsibleOrOwnerOfTheProjectCanChangeTheState"], true);
                    }



                }
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                // The logged text names the answer state. The cursor is still reset in the finally
                // block.
                _log.Error("Can not set state answer " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Later command execute
        /// </summary>
        /// <param name="obj">The object</param>
        private void LaterStateCommandExecute(object obj)
        {
            // Same sequence again, with Later as the target state.
            try
            {
                if (IsTaskShowViewActive || IsPlanningViewActive)
                {
                    if (IsMyPlaningActive)
                    {
                        if (!UserIsOwnerOfProject)
                        {
                            _log.Warning(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                            return;
                        }
                    }



                    // Same three-role permission as Question and Answer.
                    if (UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner())
                    {


                        CurrentTaskModel.StateType = TaskStateType.Later;

                        CurrentTaskModel.LastUpdatedDate = DateTime.Now;

                        CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;

                        CurrentTaskModel.Histories.Add(new TaskHistory()
                        {
                            Who = CurrentLoggedUser,
                            When = DateTime.Now,
                            What =   $"State" +
                            $" was was changed" +
                            $" to " +  $"{Common.Helper.GetDescriptionFromEnumValue(CurrentTaskModel.StateType, typeof(TaskStateType))}.",

                            CurrentTaskId = CurrentTaskModel.ID,
                        });

                        IsEditTaskFromTaskViewEnabled = true;

                        SaveAddEditDocumentCommandExecute(obj);

                        IsEditTaskFromTaskViewEnabled = false;



                        InitialiseTreeViewTeams();


                        var objectToSelect = GetRootTaskModel(CurrentTaskModel);


                        ExpandDocumentItem(null, null, new List<TaskModel> { objectToSelect }, CurrentTaskModel.ID);


                        if (IsPlanningViewActive)
                        {
                            SelectItemInCurrentSprintTaskItemModels();
                        }

                        var taskModelDoc = GetTaskModelFromTree(CurrentTaskModel.ID,
                            _treeViewTasks.Items.OfType<TaskModel>().ToList());

                        if (taskModelDoc != null)
                        {
                            taskModelDoc.IsItemSelected = true;
                        }

                        InitializeDocumentComments(false);

                    }
                    else
                    {
                        // Reached when the user is neither assignee, responsible person nor owner.
                        // The task keeps its previous state.
                        _log.Error(LanguageTranslator.Instance["Projectss.ProjectsMyProjects.OnlyAssigneeOrResponsibleOrOwnerOfTheProjectCanChangeTheState"], true);
                    }



                }
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                _log.Error("Can not set state LAter " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Close command execute
        /// </summary>
        /// <param name="obj">The object</param>
        private void CloseStateCommandExecute(object obj)
        {
            // Closing adds test gates to the common sequence. A task that requires a test can be
            // closed only once the test is recorded as successful and a tester is set.
            try
            {
                if (IsTaskShowViewActive || IsPlanningViewActive)
                {
                    if (IsMyPlaningActive)
                    {
                        if (!UserIsOwnerOfProject)
                        {
                            _log.Warning(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                            return;
                        }
                    }



                    if (UserCanChangeStateOfTheTaskIsAssigneeResponsibleOrOwner())
                    {

                        // Tasks without TestIsRequired skip both test checks and go straight to
                        // the state change.
                        if (CurrentTaskModel.TestIsRequired)
                        {
                            // This passes only when TestWasSuccesfull is true. For example, null
                            // (no result recorded) and false both log the error and return before
                            // any field changes; true moves on to the tester check.
                            if (!CurrentTaskModel.TestWasSuccesfull.HasValue || 
                                (CurrentTaskModel.TestWasSuccesfull.HasValue && !CurrentTaskModel.TestWasSuccesfull.Value))
                            {
                                _log.Error(
                                    "The test is required and must be secussfull. " +
                                    "Go to acceptance criteria and adjust the test.", true);

                                return;
                            }


                            // A successful test still needs TestedBy. Because this check runs
                            // after the result check, the result message is the one shown when
                            // both are missing.
                            if (CurrentTaskModel.TestedBy == null)
                            {
                                _log.Error(
                           "The tester is reqired set tested by field" , true);

                                return;
                            }

                        }

                        // The state is set only after both test gates have passed, so a refused
                        // close leaves the model untouched.
                        CurrentTaskModel.StateType = TaskStateType.Closed;

                        CurrentTaskModel.LastUpdatedDate = DateTime.Now;

                        CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;

                        CurrentTaskModel.Histories.Add(new TaskHistory()
                        {
                            Who = CurrentLoggedUser,
                            When = DateTime.Now,
                            What =   $"State" +
                            $" was was changed" +
                            $" to " +  $"{Common.Helper.GetDescriptionFromEnumValue(CurrentTaskModel.StateType, typeof(TaskStateType))}.",

                            CurrentTaskId = CurrentTaskModel.ID,
                        });
                        IsEditTaskFromTaskViewEnabled = true;

                        SaveAddEditDocumentCommandExecute(obj);

                        IsEditTaskFromTaskViewEnabled = false;



                        InitialiseTreeViewTeams();


                        var objectToSelect = GetRootTaskModel(CurrentTaskModel);


                        ExpandDocumentItem(null, null, new List<TaskModel> { objectToSelect }, CurrentTaskModel.ID);

                        if (IsPlanningViewActive)
                        {
                            SelectItemInCurrentSprintTaskItemModels();
                        }

                        var taskModelDoc = GetTaskModelFromTree(CurrentTaskModel.ID,
                            _treeViewTasks.Items.OfType<TaskModel>().ToList());

                        if (taskModelDoc != null)
                        {
                            taskModelDoc.IsItemSelected = true;
                        }

                        InitializeDocumentComments(false);

                    }
                    else
                    {
                        _log.Warning(LanguageTranslator.Instance["Projectss.ProjectsMyProjects.OnlyAssigneeOrResponsibleOrOwnerOfTheProjectCanChangeTheState"], true);
                    }


                }
                Mouse.OverrideCursor = null;

            }
            catch (Exception ex)
            {
                _log.Error("Can not set state close " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }




        /// <summary>
        /// Accept first command execute
        /// </summary>
        /// <param name="obj">The object</param>
        private void AcceptStateCommandExecute(object obj)
        {
            // Accepting uses a stricter permission than the first four commands and adds the test
            // gates of Close plus a check on the acceptance criteria.
            try
            {
                if (IsTaskShowViewActive || IsPlanningViewActive)
                {


                    // Blocks a selected project whose ID is 0. A null SelectedProjectNow yields
                    // null here, which is not equal to 0, so this guard does not fire for it.
                    if (SelectedProjectNow?.ID == 0)
                    {
                        _log.Warning(
                            string.Format(
                                LanguageProjectTranslator.Instance[
                                    "Project.ProjectMyProjects.SelectAProjectToSetTaskOnAccepted"]), true);
                        return;
                    }



                    if (IsMyPlaningActive)
                    {
                        if (!UserIsOwnerOfProject)
                        {
                            _log.Warning(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                            return;
                        }
                    }


                    // Owners may always accept, but an assignee who is not an owner may accept
                    // only Support tasks. For example, an assignee on a Support task passes, while
                    // the same user on any other MainType gets the warning below. The owner test
                    // runs first, so the assignee test, which throws on a null Assignee, is
                    // reached only for non-owners.
                    if (UserCanChangeStateOfTheTaskIsOwner()
                        || (UserCanChangeStateOfTaskIsAssigneeOrOwner() && CurrentTaskModel.MainType == TaskMainType.Support ))
                    {
                        // Same test gates as the Close command: a successful result first, then a
                        // tester.
                        if (CurrentTaskModel.TestIsRequired)
                        {
                            if (!CurrentTaskModel.TestWasSuccesfull.HasValue ||
                                (CurrentTaskModel.TestWasSuccesfull.HasValue && !CurrentTaskModel.TestWasSuccesfull.Value))
                            {
                                _log.Error(
                                    "The test is required and must be secussfull. " +
                                    "Go to acceptance criteria and adjust the test.", true);

                                return;
                            }


                            if (CurrentTaskModel.TestedBy == null)
                            {
                                _log.Error(
                           "The tester is reqired set tested by field" , true);

                                return;
                            }
                        }


                        // Checked after the test gates. A null or empty criteria collection counts
                        // as all accepted.
                        if (!AllAcceptanceCriteriasAreAccepted(CurrentTaskModel.TaskAcceptanceCriterias))
                        {
                            _log.Error(
                                "All acceptance criterias must be accepted to change state on ACCEPTED", true);

                            return;
                        }

                        // Reached only when the permission, test and criteria checks have all
                        // passed.
                        CurrentTaskModel.StateType = TaskStateType.Accepted;

                        CurrentTaskModel.LastUpdatedDate = DateTime.Now;

                        CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;

                        CurrentTaskModel.Histories.Add(new TaskHistory()
                        {
                            Who = CurrentLoggedUser,
                            When = DateTime.Now,
                            What =   $"State" +
                            $" was was changed" +
                            $" to " +  $"{Common.Helper.GetDescriptionFromEnumValue(CurrentTaskModel.StateType, typeof(TaskStateType))}.",

                            CurrentTaskId = CurrentTaskModel.ID,
                        });
                        IsEditTaskFromTaskViewEnabled = true;

                        SaveAddEditDocumentCommandExecute(obj);

                        IsEditTaskFromTaskViewEnabled = false;


                        InitialiseTreeViewTeams();

                        var objectToSelect = GetRootTaskModel(CurrentTaskModel);


                        ExpandDocumentItem(null, null, new List<TaskModel> { objectToSelect }, CurrentTaskModel.ID);

                        if (IsPlanningViewActive)
                        {
                            SelectItemInCurrentSprintTaskItemModels();
                        }

                        var taskModelDoc = GetTaskModelFromTree(CurrentTaskModel.ID,
                            _treeViewTasks.Items.OfType<TaskModel>().ToList());

                        if (taskModelDoc != null)
                        {
                            taskModelDoc.IsItemSelected = true;
                        }

                        InitializeDocumentComments(false);

                    }


                    else
                    {
                        // Refused users get a warning, and the return still runs the finally block
                        // that clears the cursor.
                        _log.Warning(LanguageTranslator.Instance["Projectss.ProjectsMyProjects.OwnerOfTheProjectCanChangeTheStateOrAssigneeIfItIsSupportTask"], true);
                        return;
                    }


                }
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                _log.Error("Can not set state Accept " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Returns false at the first criterion whose IsSuccesfull is false, and true otherwise.
        /// For example, criteria [true, false, true] stop at the second and return false, while
        /// [true, true] returns true.
        /// </summary>
        private bool AllAcceptanceCriteriasAreAccepted(ObservableCollection<TaskAcceptanceCriteria> taskAcceptanceCriterias)
        {
            // Null and empty collections skip the loop and fall through to true.
            if (taskAcceptanceCriterias!=null &&
                taskAcceptanceCriterias.Count>0)
            {
                foreach (var accCrit in taskAcceptanceCriterias)
                {
                    if (!accCrit.IsSuccesfull)
                        return false;
                }
            }
            return true;

        }
      

        /// <summary>
        /// Rejected ommand execute
        /// </summary>
        /// <param name="obj">The object</param>
        private void RejectedStateCommandExecute(object obj)
        {
            // Rejecting uses the owner-or-support-assignee permission of Accept but has no test or
            // acceptance-criteria gates. It also writes to the project's own history.
            try
            {
                if (IsTaskShowViewActive || IsPlanningViewActive )
                {


                    // Same zero-ID project guard as Accept, logged here at error level.
                    if (SelectedProjectNow?.ID == 0)
                    {
                        _log.Error(
                            string.Format(
                                LanguageProjectTranslator.Instance[
                                    "Project.ProjectMyProjects.SelectAProjectToSetTaskOnRejected"]), true);
                        return;
                    }



                    if (IsMyPlaningActive)
                    {
                        if (!UserIsOwnerOfProject)
                        {
                            _log.Warning(string.Format(LanguageProjectTranslator.Instance["Project.ProjectMyProjects.OnlyProjectOwnerCanAddNewTaskOrEditTaskInThisViewOfProject{0}"], SelectedProjectNow?.Name), true);
                            return;
                        }
                    }


                    // Owner, or assignee on a Support task, as in AcceptStateCommandExecute.
                    if (UserCanChangeStateOfTheTaskIsOwner() 
                        || (UserCanChangeStateOfTaskIsAssigneeOrOwner() && CurrentTaskModel.MainType == TaskMainType.Support) )
                    {


                        CurrentTaskModel.StateType = TaskStateType.Rejected;

                        CurrentTaskModel.LastUpdatedDate = DateTime.Now;

                        CurrentTaskModel.LastUpdatedBy = CurrentLoggedUser;

                        CurrentTaskModel.Histories.Add(new TaskHistory()
                        {
                            Who = CurrentLoggedUser,
                            When = DateTime.Now,
                            What =   $"State" +
                            $" was was changed" +
                            $" to " +  $"{Common.Helper.GetDescriptionFromEnumValue(CurrentTaskModel.StateType, typeof(TaskStateType))}.",

                            CurrentTaskId = CurrentTaskModel.ID,
                        });
                        // The task is saved under the raised edit flag before the project itself
                        // is touched.
                        IsEditTaskFromTaskViewEnabled = true;

                        SaveAddEditDocumentCommandExecute(obj);

                        IsEditTaskFromTaskViewEnabled = false;



                        InitialiseTreeViewTeams();


                        var objectToSelect = GetRootTaskModel(CurrentTaskModel);


                        ExpandDocumentItem(null, null, new List<TaskModel> { objectToSelect }, CurrentTaskModel.ID);

                        // After the tree has been expanded, a ProjectHistory entry naming the task
                        // by name and ID is appended to the selected project, linked both by
                        // reference and by ID.
                        SelectedProjectNow.History.Add(new ProjectHistory()
                        {
                            Who = CurrentLoggedUser,

                            When = DateTime.Now,
                            What = $"New task /{CurrentTaskModel.Name}({ CurrentTaskModel.ID})/ was added.",
                            CurrentProject = SelectedProjectNow,
                            CurrentProjectId = SelectedProjectNow.ID,
                        });

                        // The project, with its new history entry, is passed to the database
                        // layer. The call's returned value is not awaited or inspected here.
                        _manageDatabase.UpdateProjectAsync(SelectedProjectNow);

                        // The sprint reselection and tree selection run after the project update
                        // call, in the same order as in the other commands.
                        if (IsPlanningViewActive )
                        {
                            SelectItemInCurrentSprintTaskItemModels();
                        }

                        var taskModelDoc = GetTaskModelFromTree(CurrentTaskModel.ID,
                            _treeViewTasks.Items.OfType<TaskModel>().ToList());

                        if (taskModelDoc != null)
                        {
                            taskModelDoc.IsItemSelected = true;
                        }

                        InitializeDocumentComments(false);

                    }
                    else
                    {
                        // Reached when the user is neither an owner nor the assignee of a Support
                        // task. Nothing is changed.
                        _log.Warning($"Only owner of project  can set the state to rejected. Or assignee if it is a support task" , true);
                        return;
                    }


                }
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                _log.Error("Can not set state reject " + ex.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

      
        /// <summary>
        /// Linear scan of the list for an entry whose ID equals projectID. An empty list returns
        /// false, and a null list makes the foreach throw NullReferenceException.
        /// </summary>
        private bool ProjectBelongstToUserProjects(long projectID, List<EnumEnumerationMember> userProjectsList)
        {
            foreach(var prj in userProjectsList)
            {
                if (prj.ID == projectID)
                {
                    // Stops at the first match, so duplicate IDs in the list do not change the
                    // result.
                    return true;
                }
            }

            return false;
        }
    }
}
