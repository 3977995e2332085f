/*
 * Provides create, read, list, update and delete operations for document comments, binders,
 * projects, project requests, support labels, tasks and their attachments, comments, relations and
 * acceptance criteria, each on its own DbSet of this EF6 context. The methods are marked async but
 * contain no await, so each runs synchronously on the caller's thread and returns an already
 * completed task. Lookups by ID use FirstOrDefault and yield null for a missing row. Delete
 * methods call the matching getter and read its Result. List methods call SaveChanges before
 * reloading, and every write is committed at once by SaveChanges.
 */
using MySql.Data.EntityFramework;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    partial class DatabaseContext : DbContext
    {
        /// <summary>
        /// ToList materialises every row and leaves each entity tracked by this context. The
        /// SaveChanges call after it writes any changes the context was already holding. That way,
        /// when reload is true, Reload does not overwrite those edits with database values.
        /// </summary>
        public async Task<IList<DocumentComment>> GetDocumentCommentsAsync(bool reload = false)
        {
            var comments = DocumentComments.ToList();
            SaveChanges();

            // Reload issues one query per entity, so a list of 50 comments costs 50 extra round
            // trips on top of the first read.
            if (reload)
            {
                foreach (var comment in comments)
                {
                    Entry(comment).Reload();
                }
            }

            return comments;
        }

        /// <summary>
        /// Any exception from the lookup or the save is caught and turned into false, so callers
        /// cannot tell a missing row from a failed write.
        /// </summary>
        public async Task<bool> UpdateDocumentCommentAsync(DocumentComment documentComment)
        {
            try
            {
                var currentDocumentComment = DocumentComments.FirstOrDefault(u => u.ID == documentComment.ID);

                // The check is a presence test only: the method returns false when no row
                // has this ID and otherwise saves whatever the context is already tracking. Fields
                // of the argument are not copied. The other update methods follow the same
                // pattern.
                if (currentDocumentComment == null) { return false; }

                SaveChanges();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// The ID is read after SaveChanges, so a key generated by the database on insert is
        /// already set on the entity when it is returned.
        /// </summary>
        public async Task<long> AddBinderNewAsync(BinderNew binderNew)
        {
            BinderNews.Add(binderNew);
            SaveChanges();

            return binderNew.ID;
        }

        /// <summary>
        /// The getter's task is already complete, so Result does not wait. For an unknown ID the
        /// getter returns null and Remove throws, so true is returned only after a successful save.
        /// </summary>
        public async Task<bool> DeleteBinderNewAsync(long binderNewId)
        {
            BinderNews.Remove(GetBinderNewAsync(binderNewId).Result);
            SaveChanges();

            return true;
        }

        /// <summary>
        /// With reload true and no matching row, Entry receives null and throws instead of
        /// returning null.
        /// </summary>
        public async Task<BinderNew> GetBinderNewAsync(long binderNewId, bool reload = false)
        {
            var binderNew = BinderNews.FirstOrDefault(u => u.ID == binderNewId);

            if (reload)
            {
                Entry(binderNew).Reload();
            }

            return binderNew;
        }

        /// <summary>
        /// Same flow as the document comment list: read, save pending changes, then reload each
        /// binder if asked.
        /// </summary>
        public async Task<IList<BinderNew>> GetBinderNewsAsync(bool reload = false)
        {
            var binders = BinderNews.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (var binder in binders)
                {
                    Entry(binder).Reload();
                }
            }

            return binders;
        }

        /// <summary>
        /// Only checks that the ID exists before saving tracked changes; see the pattern noted in
        /// the document comment update.
        /// </summary>
        public async Task<bool> UpdateBinderNewAsync(BinderNew binderNew)
        {
            try
            {
                var currentBinderNew = BinderNews.FirstOrDefault(u => u.ID == binderNew.ID);

                if (currentBinderNew == null) { return false; }

                SaveChanges();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// CreatedDate is always overwritten with local server time, whatever value the caller set.
        /// </summary>
        public async Task<long> AddProjectAsync(Project project)
        {
            project.CreatedDate = DateTime.Now;
            Projects.Add(project);
            SaveChanges();

            return project.ID;
        }

        /// <summary>
        /// The lookup and removal run between the two SetForeignKeyChecks calls. The finally block
        /// guarantees that the second call, with true, follows even when the lookup, the removal or
        /// the save throws.
        /// </summary>
        public async Task<bool> DeleteProjectAsync(long projectId)
        {
            SetForeignKeyChecks(false);
            try
            {
                // Blocks the calling thread for 500 milliseconds after the first
                // SetForeignKeyChecks call, before the project is looked up.
                Thread.Sleep(500);
                // A missing project makes Remove throw. The exception reaches the caller after the
                // finally block has run.
                Projects.Remove(GetProjectAsync(projectId).Result);
                SaveChanges();
            }
            finally
            {
                // Checks come back on also when the lookup or the save throws.
                SetForeignKeyChecks(true);
            }

            return true;
        }

        /// <summary>
        /// Reload after FirstOrDefault refreshes the entity from the database, and with a missing
        /// ID it throws on the null entry.
        /// </summary>
        public async Task<Project> GetProjectAsync(long projectId, bool reload = false)
        {
            var project = Projects.FirstOrDefault(u => u.ID == projectId);

            if (reload)
            {
                Entry(project).Reload();
            }

            return project;
        }

        /// <summary>
        /// Save runs before the optional per-project reload, so edits already tracked are persisted
        /// rather than discarded.
        /// </summary>
        public async Task<IList<Project>> GetProjectsAsync(bool reload = false)
        {
            var projects = Projects.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (var project in projects)
                {
                    Entry(project).Reload();
                }
            }

            return projects;
        }

        /// <summary>
        /// Unlike the other update methods, this one uses the argument's values, so the passed
        /// object may be detached. Only the tracked instance is written.
        /// </summary>
        public async Task<bool> UpdateProjectAsync(Project project)
        {
            try
            {
                var currentProject = Projects.FirstOrDefault(u => u.ID == project.ID);

                if (currentProject != null) 
                {
                    // The passed values are copied onto the tracked entity, which SaveChanges
                    // writes back.
                    Entry(currentProject).CurrentValues.SetValues(project);
                } 
                else { return false; }

                // Reached only when the row exists, and it writes the values just copied together
                // with any other pending changes in the context.
                SaveChanges();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// No creation date is set here, unlike AddProjectAsync.
        /// </summary>
        public async Task<long> AddProjectRequestAsync(ProjectRequest projectRequest)
        {
            ProjectRequests.Add(projectRequest);
            SaveChanges();

            return projectRequest.ID;
        }

        /// <summary>
        /// Removal depends on GetProjectRequestAsync finding the row; a null result makes Remove
        /// throw before SaveChanges.
        /// </summary>
        public async Task<bool> DeleteProjectRequestAsync(long projectRequestId)
        {
            ProjectRequests.Remove(GetProjectRequestAsync(projectRequestId).Result);
            SaveChanges();

            return true;
        }

        /// <summary>
        /// Takes no reload flag, so the returned entity may carry values cached by the context
        /// rather than the current database row.
        /// </summary>
        public async Task<ProjectRequest> GetProjectRequestAsync(long projectRequestId)
        {
            var projectRequest = ProjectRequests.FirstOrDefault(u => u.ID == projectRequestId);            

            return projectRequest;
        }

        /// <summary>
        /// Reloads each request one query at a time after saving any pending changes.
        /// </summary>
        public async Task<IList<ProjectRequest>> GetProjectRequestsAsync(bool reload = false)
        {
            var projectRequests = ProjectRequests.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (var projectRequest in projectRequests)
                {
                    Entry(projectRequest).Reload();
                }
            }

            return projectRequests;
        }

        /// <summary>
        /// Same copy-then-save flow as UpdateProjectAsync; false covers both a missing ID and any
        /// exception.
        /// </summary>
        public async Task<bool> UpdateProjectRequestAsync(ProjectRequest projectRequest)
        {
            try
            {
                var currentProjectRequest = ProjectRequests.FirstOrDefault(u => u.ID == projectRequest.ID);

                if (currentProjectRequest != null)
                {
                    // As in the project update, the passed values are copied onto the tracked
                    // entity.
                    Entry(currentProjectRequest).CurrentValues.SetValues(projectRequest);
                }
                else { return false; }

                SaveChanges();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Returns the ID present on the entity after the insert has been saved.
        /// </summary>
        public async Task<long> AddSupportLabelAsync(SupportLabel supportLabel)
        {
            SupportLabels.Add(supportLabel);
            SaveChanges();

            return supportLabel.ID;
        }

        /// <summary>
        /// An unknown ID yields null from the getter and Remove throws.
        /// </summary>
        public async Task<bool> DeleteSupportLabelAsync(long supportLabelId)
        {
            SupportLabels.Remove(GetSupportLabelAsync(supportLabelId).Result);
            SaveChanges();

            return true;
        }

        /// <summary>
        /// With reload true and no matching label, Entry receives null and throws.
        /// </summary>
        public async Task<SupportLabel> GetSupportLabelAsync(long supportLabelId, bool reload = false)
        {
            var supportLabel = SupportLabels.FirstOrDefault(u => u.ID == supportLabelId);

            if (reload)
            {
                Entry(supportLabel).Reload();
            }

            return supportLabel;
        }

        /// <summary>
        /// The reload loop enumerates the DbSet itself rather than the list, which runs a second
        /// query. The context resolves those rows by key to the instances already tracked, so the
        /// list returned holds the reloaded entities.
        /// </summary>
        public async Task<IList<SupportLabel>> GetSupportLabelsAsync(bool reload = false)
        {
            var supportLabels = SupportLabels.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (var supportLabel in SupportLabels)
                {
                    Entry(supportLabel).Reload();
                }
            }

            return supportLabels;
        }

        /// <summary>
        /// Existence check followed by a save of whatever the context tracks; the argument's values
        /// are not applied.
        /// </summary>
        public async Task<bool> UpdateSupportLabelAsync(SupportLabel supportLabel)
        {
            try
            {
                var currentSupportLabel = SupportLabels.FirstOrDefault(u => u.ID == supportLabel.ID);

                if (currentSupportLabel == null) { return false; }

                SaveChanges();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Insert then save, so the returned ID is the one stored with the new task.
        /// </summary>
        public async Task<long> AddTaskAsync(Taask task)
        {
            Tasks.Add(task);
            SaveChanges();

            return task.ID;
        }

        /// <summary>
        /// Relies on GetTaskAsync with reload false; a missing task makes Remove throw.
        /// </summary>
        public async Task<bool> DeleteTaskAsync(long taskId)
        {
            Tasks.Remove(GetTaskAsync(taskId).Result);
            SaveChanges();

            return true;
        }

        /// <summary>
        /// Reload with a null task throws, so callers asking for reload should expect an exception
        /// for unknown IDs.
        /// </summary>
        public async Task<Taask> GetTaskAsync(long taskId, bool reload = false)
        {
            var task = Tasks.FirstOrDefault(u => u.ID == taskId);

            if (reload)
            {
                Entry(task).Reload();
            }

            return task;
        }

        /// <summary>
        /// Like the support label list, the loop queries the Tasks set again. Tracked instances are
        /// resolved by key, so the returned list's entries are the ones reloaded.
        /// </summary>
        public async Task<IList<Taask>> GetTasksAsync(bool reload = false)
        {
            var tasks = Tasks.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (var task in Tasks)
                {
                    Entry(task).Reload();
                }
            }

            return tasks;
        }

        /// <summary>
        /// Returns true when the task exists and the save succeeds. Fields on the argument are
        /// ignored.
        /// </summary>
        public async Task<bool> UpdateTaskAsync(Taask task)
        {
            try
            {
                var currentTask = Tasks.FirstOrDefault(u => u.ID == task.ID);

                if (currentTask == null) { return false; }

                SaveChanges();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Saves the new attachment immediately and returns its ID afterwards.
        /// </summary>
        public async Task<long> AddTaskAttachmentAsync(AttachmentTask attachment)
        {
            AttachmentTasks.Add(attachment);
            SaveChanges();

            return attachment.ID;
        }

        /// <summary>
        /// An unknown attachment ID makes Remove throw before anything is saved.
        /// </summary>
        public async Task<bool> DeleteTaskAttachmentAsync(long attachmentId)
        {
            AttachmentTasks.Remove(GetTaskAttachmentAsync(attachmentId).Result);
            SaveChanges();

            return true;
        }

        /// <summary>
        /// Reload for a missing attachment throws on the null entry.
        /// </summary>
        public async Task<AttachmentTask> GetTaskAttachmentAsync(long attachmentId, bool reload = false)
        {
            var attachment = AttachmentTasks.FirstOrDefault(u => u.ID == attachmentId);

            if (reload)
            {
                Entry(attachment).Reload();
            }

            return attachment;
        }

        /// <summary>
        /// Pending changes are saved first, then each attachment in the list is reloaded when
        /// asked.
        /// </summary>
        public async Task<IList<AttachmentTask>> GetTaskAttachmentsAsync(bool reload = false)
        {
            var attachments = AttachmentTasks.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (var attachment in attachments)
                {
                    Entry(attachment).Reload();
                }
            }

            return attachments;
        }

        /// <summary>
        /// Presence check plus save; any exception becomes false.
        /// </summary>
        public async Task<bool> UpdateTaskAttachmentAsync(AttachmentTask attachment)
        {
            try
            {
                var currentAttachment = AttachmentTasks.FirstOrDefault(u => u.ID == attachment.ID);

                if (currentAttachment == null) { return false; }

                SaveChanges();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// The comment row is committed by SaveChanges before its ID is returned.
        /// </summary>
        public async Task<long> AddTaskCommentAsync(TaskComment comment)
        {
            TaskComments.Add(comment);
            SaveChanges();

            return comment.ID;
        }

        /// <summary>
        /// Removal fails with an exception when the getter finds no comment.
        /// </summary>
        public async Task<bool> DeleteTaskCommentAsync(long taskCommentId)
        {
            TaskComments.Remove(GetTaskCommentAsync(taskCommentId).Result);
            SaveChanges();

            return true;
        }

        /// <summary>
        /// With reload true, a missing comment leads to an exception from Entry.
        /// </summary>
        public async Task<TaskComment> GetTaskCommentAsync(long commentId, bool reload = false)
        {
            var taskComment = TaskComments.FirstOrDefault(u => u.ID == commentId);

            if (reload)
            {
                Entry(taskComment).Reload();
            }

            return taskComment;
        }

        /// <summary>
        /// Same read, save, optional reload sequence as the other list methods.
        /// </summary>
        public async Task<IList<TaskComment>> GetTaskCommentsAsync(bool reload = false)
        {
            var comments = TaskComments.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (var comment in comments)
                {
                    Entry(comment).Reload();
                }
            }

            return comments;
        }

        /// <summary>
        /// Only the existence of the ID is checked before saving tracked changes.
        /// </summary>
        public async Task<bool> UpdateTaskCommentAsync(TaskComment comment)
        {
            try
            {
                var currentComment = TaskComments.FirstOrDefault(u => u.ID == comment.ID);

                if (currentComment == null) { return false; }

                SaveChanges();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// The relation is saved immediately, so its ID is available to the caller on return.
        /// </summary>
        public async Task<long> AddTaskRelationAsync(TaskRelation taskRelation)
        {
            TaskRelations.Add(taskRelation);
            SaveChanges();

            return taskRelation.ID;
        }

        /// <summary>
        /// A relation that does not exist makes Remove throw.
        /// </summary>
        public async Task<bool> DeleteTaskRelationAsync(long taskRelationId)
        {
            TaskRelations.Remove(GetTaskRelationAsync(taskRelationId).Result);
            SaveChanges();

            return true;
        }

        /// <summary>
        /// Reload with no matching relation throws on the null entry.
        /// </summary>
        public async Task<TaskRelation> GetTaskRelationAsync(long taskRelationId, bool reload = false)
        {
            var taskRelation = TaskRelations.FirstOrDefault(u => u.ID == taskRelationId);

            if (reload)
            {
                Entry(taskRelation).Reload();
            }

            return taskRelation;
        }

        /// <summary>
        /// Each relation in the list is refreshed individually after pending changes are saved.
        /// </summary>
        public async Task<IList<TaskRelation>> GetTaskRelationsAsync(bool reload = false)
        {
            var taskRelations = TaskRelations.ToList();
            SaveChanges();

            if (reload)
            {
                foreach (var relation in taskRelations)
                {
                    Entry(relation).Reload();
                }
            }

            return taskRelations;
        }

        /// <summary>
        /// Returns false for a missing relation or any thrown exception; otherwise it saves what
        /// the context tracks.
        /// </summary>
        public async Task<bool> UpdateTaskRelationAsync(TaskRelation taskRelation)
        {
            try
            {
                var currentTaskRelation = TaskRelations.FirstOrDefault(u => u.ID == taskRelation.ID);

                if (currentTaskRelation == null) { return false; }

                SaveChanges();

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Insert and save happen together, so the ID returned is the one assigned on insert.
        /// </summary>
        public async Task<long> AddTaskAcceptanceCriteriaAsync(TaskAcceptanceCriteria taskAcceptanceCriteria)
        {
            TaskAcceptanceCriterias.Add(taskAcceptanceCriteria);
            SaveChanges();

            return taskAcceptanceCriteria.ID;
        }

        /// <summary>
        /// The getter returning null for an unknown ID makes Remove throw.
        /// </summary>
        public async Task<bool> DeleteTaskAcceptanceCriteriaAsync(long taskAcceptanceCriteriaId)
        {
            TaskAcceptanceCriterias.Remove(GetTaskAcceptanceCriteriaAsync(taskAcceptanceCriteriaId).Result);
            SaveChanges();

            return true;
        }

        /// <summary>
        /// Reload on a missing row throws because Entry receives null.
        /// </summary>
        public async Task<TaskAcceptanceCriteria> GetTaskAcceptanceCriteriaAsync(long taskAcceptanceCriteriaId, bool reload = false)
        {
            var taskAcceptanceCriteria = TaskAcceptanceCriterias.FirstOrDefault(u => u.ID == taskAcceptanceCriteriaId);

            if (reload)
            {
                Entry(taskAcceptanceCriteria).Reload();
            }

            return taskAcceptanceCriteria;
        }
    }
}
