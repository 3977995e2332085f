/*
 * Builds the list of projects the current user can pick from in the email panel, and turns off the
 * task-related buttons there. InitializeUserProjects fills the cached _userProjectList, copies it
 * into UserProjectsList, raises its change notification and clears any cursor override.
 * ResetAllActiveAcceptanceCriteriasButtons sets the three button flags to false.
 */
using Autofac;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using MimeKit;
using MvvmDialogs;
using OpenPop.Mime;
using OpenPop.Pop3;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelEmail;
using Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelProject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Mime;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelEmail
{
    internal partial class EmailVM : BaseMvvmViewModel, IEmailVM, IDataSynchronizationObserver
    {
        #region Private Helpers

        /// <summary>
        /// Adds all the projects to the local cache if the current user is an observer/member of them.
        /// </summary>
        /// <param name="currentUser"></param>
        private void InitializeUserProjects(User currentUser)
        {
            // A null user returns before the cache is cleared or the cursor override is removed.
            if (currentUser == null) return;

            if (_userProjectList == null)
            {
                _userProjectList = new List<EnumEnumerationMember>();
            }
            // The list is reused between calls, so it is cleared to rebuild it rather than append
            // to it.
            _userProjectList.Clear();

            //Get all the projects that are applicable to the current user.
            List<Project> projectList = (currentUser.OwnsProjects.Union(currentUser.PrivateMemberInProjects).Union(currentUser.PublicMemberInProjects).OrderBy(x => x.LastUpdatedDate).Reverse()).ToList();
            // Union drops repeats by Project equality, and OrderBy followed by Reverse puts the
            // newest LastUpdatedDate first. With no projects, the cache is empty but
            // UserProjectsList keeps its earlier value.
            if (projectList != null && projectList.Count > 0)
            {
                foreach (Project project in projectList)
                {
                    if (!project.IsArchived)
                    {
                        EnumEnumerationMember projectMember = new EnumEnumerationMember();
                        // Index "3" gives "Alpha (3)". A blank Index gives "Alpha " with a
                        // trailing space.
                        string projectOrderIndex = (!string.IsNullOrEmpty(project.Index?.Trim())) ? "(" + project.Index + ")": string.Empty;
                        projectMember.Description =  project.Name + " " + projectOrderIndex;

                        projectMember.ID = project.ID;
                        // This loads the team from the database and stores it on the Project
                        // object itself.
                        project.Team = this._manageDatabase.GetTeam(project.TeamId);
                        projectMember.Value = project;
                        // Repeats are also dropped by ID.
                        if (_userProjectList.FirstOrDefault(x => x.ID == project.ID) == null)
                        {
                            _userProjectList.Add(projectMember);
                        }
                    }
                }

                // ToList gives the bound property its own list, separate from the cache.
                UserProjectsList = _userProjectList.ToList();

                OnPropertyChanged("UserProjectsList");
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Resets all the buttons in the task view to disabled
        /// </summary>
        private void ResetAllActiveAcceptanceCriteriasButtons()
        {
            // No button is turned back on here.
            IsAddAcceptanceCriteriaButtonEnabled = false;
            IsEditAcceptanceCriteriaButtonEnabled = false;
            IsAddNewEmailTaskButtonEnabled = false;
        }
        #endregion



    }
}
