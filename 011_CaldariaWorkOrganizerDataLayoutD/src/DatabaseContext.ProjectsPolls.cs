/*
 * Provides create, read, update and delete operations on the context's sets of acceptance
 * criteria, project versions, sprints, project and task history, clicks, reports, calendar notes
 * and opinion polls, plus add and delete for opinions. Every method is marked async but awaits
 * nothing, so it runs to completion on the caller's thread and hands back an already finished
 * task. Each operation calls SaveChanges on the shared context, so any change this context tracks
 * from earlier calls is committed by whichever method runs next, reads included. Delete methods
 * find their entity through the matching Get method and take its Result.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    internal partial class DatabaseContext : DbContext
    {
        #region Chat

        /// <summary>
        /// Loads every row of the set, commits pending tracked changes, and, if reload is true,
        /// refreshes each loaded entity separately; with 40 rows and reload set that is one list
        /// query plus 40 reload queries.
        /// </summary>
        public async Task<IList<TaskAcceptanceCriteria>> GetTaskAcceptanceCriteriasAsync(bool reload = false)
        {
            List<TaskAcceptanceCriteria> taskAcceptanceCriterias = TaskAcceptanceCriterias.ToList();
            // SaveChanges commits everything this context tracks, not only these rows, so calling
            // a read method can persist edits made earlier through the same context.
            SaveChanges();
            if (reload)
            {
                // Reload replaces each entity's in-memory values with the stored ones.
                foreach (TaskAcceptanceCriteria acceptanceCriteria in taskAcceptanceCriterias)
                    Entry(acceptanceCriteria).Reload();
            }

            return taskAcceptanceCriterias;
        }

        /// <summary>
        /// Only the argument's ID is read here, so what gets saved is whatever the context already
        /// tracks, such as edits made directly to an entity loaded through this same context.
        /// </summary>
        public async Task<bool> UpdateTaskAcceptanceCriteriaAsync(TaskAcceptanceCriteria taskAcceptanceCriteria)
        {
            // Any exception from the lookup or the save ends up as false, so a missing ID and a
            // failed save give the same result.
            try
            {
                // FirstOrDefault gives null when the ID is absent; the check below turns
                // that null into a false result.
                TaskAcceptanceCriteria currentTaskAcceptanceCriteria = TaskAcceptanceCriterias.FirstOrDefault(u => u.ID == taskAcceptanceCriteria.ID);
                if (currentTaskAcceptanceCriteria == null)
                    return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion Chat
        #region Project Management
        /// <summary>
        /// The ID is read after SaveChanges, by which point any database-generated key has been
        /// written back into the entity.
        /// </summary>
        public async Task<long> AddProjectVersionAsync(ProjectVersion projectVersion)
        {
            ProjectVersions.Add(projectVersion);
            SaveChanges();

            return projectVersion.ID;
        }

        /// <summary>
        /// GetProjectVersionAsync never awaits, so its task is already complete and Result returns
        /// at once instead of waiting.
        /// </summary>
        public async Task<bool> DeleteProjectVersionAsync(long projectVersionId)
        {
            ProjectVersions.Remove(GetProjectVersionAsync(projectVersionId).Result);
            SaveChanges();

            // True follows whenever Remove and SaveChanges finish; with no try/catch here,
            // exceptions reach the caller rather than turning into false.
            return true;
        }

        /// <summary>
        /// FirstOrDefault gives null for an unknown ID, and with reload false that null is what the
        /// caller receives.
        /// </summary>
        public async Task<ProjectVersion> GetProjectVersionAsync(long projectVersionId, bool reload = false)
        {
            ProjectVersion projectVersion = ProjectVersions.FirstOrDefault(u => u.ID == projectVersionId);
            // When the context already tracks the entity, the query returns that cached instance
            // with its in-memory values, so reload is the way to get the stored values.
            if (reload)
                Entry(projectVersion).Reload();
            return projectVersion;
        }

        public async Task<IList<ProjectVersion>> GetProjectVersionsAsync(bool reload = false)
        {
            List<ProjectVersion> projectVersions = ProjectVersions.ToList();
            // Saving before the reload loop means pending edits are written first and then read
            // back, rather than overwritten by older stored values.
            SaveChanges();
            if (reload)
            {
                foreach (ProjectVersion projectVersion in projectVersions)
                    Entry(projectVersion).Reload();
            }

            return projectVersions;
        }

        public async Task<bool> UpdateProjectVersionAsync(ProjectVersion projectVersion)
        {
            try
            {
                // Same lookup-then-save pattern as UpdateTaskAcceptanceCriteriaAsync.
                ProjectVersion currentProjectVersion = ProjectVersions.FirstOrDefault(u => u.ID == projectVersion.ID);
                if (currentProjectVersion == null)
                    return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A failure in SaveChanges throws to the caller, so the returned ID is only produced for a
        /// saved sprint.
        /// </summary>
        public async Task<long> AddProjectSprintAsync(ProjectSprint projectSprint)
        {
            ProjectSprints.Add(projectSprint);
            SaveChanges();

            return projectSprint.ID;
        }

        public async Task<bool> DeleteProjectSprintAsync(long projectSprintId)
        {
            // Looks the sprint up without reload, then removes and saves it in one step.
            ProjectSprints.Remove(GetProjectSprintAsync(projectSprintId).Result);
            SaveChanges();

            return true;
        }

        public async Task<ProjectSprint> GetProjectSprintAsync(long projectSprintId, bool reload = false)
        {
            // Returns the tracked instance, so later edits to it are saved by the next SaveChanges
            // on this context.
            ProjectSprint projectSprint = ProjectSprints.FirstOrDefault(u => u.ID == projectSprintId);
            if (reload)
                Entry(projectSprint).Reload();
            return projectSprint;
        }

        public async Task<IList<ProjectSprint>> GetProjectSprintsAsync(bool reload = false)
        {
            // Commits pending changes between the list query and the optional per-row reload.
            List<ProjectSprint> projectSprints = ProjectSprints.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (ProjectSprint projectSprint in projectSprints)
                    Entry(projectSprint).Reload();
            }

            return projectSprints;
        }

        public async Task<bool> UpdateProjectSprintAsync(ProjectSprint projectSprint)
        {
            try
            {
                // Returns false for an unknown ID without calling SaveChanges.
                ProjectSprint currentProjectSprint = ProjectSprints.FirstOrDefault(u => u.ID == projectSprint.ID);
                if (currentProjectSprint == null)
                    return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// In expressions inside this class, the name ProjectHistory binds to the context's set,
        /// while in declarations it names the entity type; both uses appear in this group.
        /// </summary>
        public async Task<long> AddProjectHistoryAsync(ProjectHistory projectHistory)
        {
            ProjectHistory.Add(projectHistory);
            SaveChanges();

            return projectHistory.ID;
        }

        public async Task<bool> DeleteProjectHistoryAsync(long projectHistoryId)
        {
            // Removal goes through GetProjectHistoryAsync, so it uses the same ID lookup as a
            // plain read.
            ProjectHistory.Remove(GetProjectHistoryAsync(projectHistoryId).Result);
            SaveChanges();

            return true;
        }

        public async Task<ProjectHistory> GetProjectHistoryAsync(long projectHistoryId, bool reload = false)
        {
            ProjectHistory projectHistory = ProjectHistory.FirstOrDefault(u => u.ID == projectHistoryId);
            if (reload)
                Entry(projectHistory).Reload();
            return projectHistory;
        }

        public async Task<IList<ProjectHistory>> GetProjectHistorysAsync(bool reload = false)
        {
            // The list is a snapshot taken before SaveChanges; rows added later are not in it.
            List<ProjectHistory> projectHistorys = ProjectHistory.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (ProjectHistory projectHistory in projectHistorys)
                    Entry(projectHistory).Reload();
            }

            return projectHistorys;
        }

        public async Task<bool> UpdateProjectHistoryAsync(ProjectHistory projectHistory)
        {
            try
            {
                // Unchanged entities make SaveChanges write nothing, and the result is still true.
                ProjectHistory currentProjectHistory = ProjectHistory.FirstOrDefault(u => u.ID == projectHistory.ID);
                if (currentProjectHistory == null)
                    return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// As with ProjectHistory, TaskHistory names the set in expressions and the entity type in
        /// declarations.
        /// </summary>
        public async Task<long> AddTaskHistoryAsync(TaskHistory taskHistory)
        {
            TaskHistory.Add(taskHistory);
            SaveChanges();

            return taskHistory.ID;
        }

        public async Task<bool> DeleteTaskHistoryAsync(long taskHistoryId)
        {
            // Removes and saves in one step, looking the entry up by ID first.
            TaskHistory.Remove(GetTaskHistoryAsync(taskHistoryId).Result);
            SaveChanges();

            return true;
        }

        public async Task<TaskHistory> GetTaskHistoryAsync(long taskHistoryId, bool reload = false)
        {
            TaskHistory taskHistory = TaskHistory.FirstOrDefault(u => u.ID == taskHistoryId);
            if (reload)
                Entry(taskHistory).Reload();
            return taskHistory;
        }

        public async Task<IList<TaskHistory>> GetTaskHistorysAsync(bool reload = false)
        {
            // One list query, then SaveChanges, then one reload query per entry when reload is
            // set.
            List<TaskHistory> taskHistorys = TaskHistory.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (TaskHistory taskHistory in taskHistorys)
                    Entry(taskHistory).Reload();
            }

            return taskHistorys;
        }

        public async Task<bool> UpdateTaskHistoryAsync(TaskHistory taskHistory)
        {
            try
            {
                // Lookup by ID, false when absent, otherwise save every tracked change.
                TaskHistory currentTaskHistory = TaskHistory.FirstOrDefault(u => u.ID == taskHistory.ID);
                if (currentTaskHistory == null)
                    return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The new click is tracked by the context after this call, so later edits to the same
        /// object are saved by any following operation.
        /// </summary>
        public async Task<long> AddProjectClickAsync(ProjectClick projectClick)
        {
            ProjectClicks.Add(projectClick);
            SaveChanges();

            return projectClick.ID;
        }

        public async Task<bool> DeleteProjectClickAsync(long projectClickId)
        {
            // Removes the click found by ID, then saves.
            ProjectClicks.Remove(GetProjectClickAsync(projectClickId).Result);
            SaveChanges();

            return true;
        }

        public async Task<ProjectClick> GetProjectClickAsync(long projectClickId, bool reload = false)
        {
            ProjectClick projectClick = ProjectClicks.FirstOrDefault(u => u.ID == projectClickId);
            if (reload)
                Entry(projectClick).Reload();
            return projectClick;
        }

        public async Task<IList<ProjectClick>> GetProjectClicksAsync(bool reload = false)
        {
            // Same load, save, optional reload order as the other list methods.
            List<ProjectClick> projectClicks = ProjectClicks.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (ProjectClick projectClick in projectClicks)
                    Entry(projectClick).Reload();
            }

            return projectClicks;
        }

        public async Task<bool> UpdateProjectClickAsync(ProjectClick projectClick)
        {
            try
            {
                // False covers both an unknown ID and a thrown exception.
                ProjectClick currentProjectClick = ProjectClicks.FirstOrDefault(u => u.ID == projectClick.ID);
                if (currentProjectClick == null)
                    return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the report's ID as it stands after SaveChanges.
        /// </summary>
        public async Task<long> AddProjectReportAsync(ProjectReport projectReport)
        {
            ProjectReports.Add(projectReport);
            SaveChanges();

            return projectReport.ID;
        }

        public async Task<bool> DeleteProjectReportAsync(long projectReportId)
        {
            // Removal and save happen together, so the row is gone from the database when this
            // returns true.
            ProjectReports.Remove(GetProjectReportAsync(projectReportId).Result);
            SaveChanges();

            return true;
        }

        public async Task<ProjectReport> GetProjectReportAsync(long projectReportId, bool reload = false)
        {
            ProjectReport projectReport = ProjectReports.FirstOrDefault(u => u.ID == projectReportId);
            if (reload)
                Entry(projectReport).Reload();
            return projectReport;
        }

        public async Task<IList<ProjectReport>> GetProjectReportsAsync(bool reload = false)
        {
            // Reading all reports also commits any pending edits in the context.
            List<ProjectReport> projectReports = ProjectReports.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (ProjectReport projectReport in projectReports)
                    Entry(projectReport).Reload();
            }

            return projectReports;
        }

        public async Task<bool> UpdateProjectReportAsync(ProjectReport projectReport)
        {
            try
            {
                // Only the ID of the argument is consulted before saving.
                ProjectReport currentProjectReport = ProjectReports.FirstOrDefault(u => u.ID == projectReport.ID);
                if (currentProjectReport == null)
                    return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the note and saves at once, returning its ID afterwards.
        /// </summary>
        public async Task<long> AddCalenderNoteAsync(CalenderNote calenderNote)
        {
            CalenderNotes.Add(calenderNote);
            SaveChanges();

            return calenderNote.ID;
        }

        public async Task<bool> DeleteCalenderNoteAsync(long calenderNoteId)
        {
            // Uses GetCalenderNoteAsync without reload to find the note to remove.
            CalenderNotes.Remove(GetCalenderNoteAsync(calenderNoteId).Result);
            SaveChanges();

            return true;
        }

        public async Task<CalenderNote> GetCalenderNoteAsync(long calenderNoteId, bool reload = false)
        {
            CalenderNote calenderNote = CalenderNotes.FirstOrDefault(u => u.ID == calenderNoteId);
            if (reload)
                Entry(calenderNote).Reload();
            return calenderNote;
        }

        public async Task<IList<CalenderNote>> GetCalenderNotesAsync(bool reload = false)
        {
            // With reload false, entities already tracked keep their in-memory values.
            List<CalenderNote> calenderNotes = CalenderNotes.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (CalenderNote calenderNote in calenderNotes)
                    Entry(calenderNote).Reload();
            }

            return calenderNotes;
        }

        public async Task<bool> UpdateCalenderNoteAsync(CalenderNote calenderNote)
        {
            try
            {
                // Returns false for an unknown ID; exceptions from the save also yield false.
                CalenderNote currentCalenderNote = CalenderNotes.FirstOrDefault(u => u.ID == calenderNote.ID);
                if (currentCalenderNote == null)
                    return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Each add is saved immediately, so adding several polls costs one SaveChanges each.
        /// </summary>
        public async Task<long> AddOpinionPollAsync(OpinionPoll opinionPoll)
        {
            OpinionPolls.Add(opinionPoll);
            SaveChanges();

            return opinionPoll.ID;
        }

        public async Task<bool> DeleteOpinionPollAsync(long opinionPollId)
        {
            // Removes the poll found by GetOpinionPollAsync, then saves.
            OpinionPolls.Remove(GetOpinionPollAsync(opinionPollId).Result);
            SaveChanges();

            return true;
        }

        public async Task<OpinionPoll> GetOpinionPollAsync(long opinionPollId, bool reload = false)
        {
            // With reload set, the poll is re-read from the database before being returned.
            OpinionPoll opinion = OpinionPolls.FirstOrDefault(u => u.ID == opinionPollId);
            if (reload)
                Entry(opinion).Reload();
            return opinion;
        }

        public async Task<IList<OpinionPoll>> GetOpinionPollsAsync(bool reload = false)
        {
            // Saves pending changes before the optional reload of each poll.
            List<OpinionPoll> opinions = OpinionPolls.ToList();
            SaveChanges();
            if (reload)
            {
                foreach (OpinionPoll opinion in opinions)
                    Entry(opinion).Reload();
            }

            return opinions;
        }

        public async Task<bool> UpdateOpinionPollAsync(OpinionPoll opinionPoll)
        {
            try
            {
                // Lookup by ID decides the result; the save itself persists all tracked changes.
                OpinionPoll currentOpinion = OpinionPolls.FirstOrDefault(u => u.ID == opinionPoll.ID);
                if (currentOpinion == null)
                    return false;

                SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opinions get add and delete here, with the same save-per-call pattern as the other sets.
        /// </summary>
        public async Task<long> AddOpinionAsync(Opinion opinion)
        {
            Opinions.Add(opinion);
            SaveChanges();

            return opinion.ID;
        }

        public async Task<bool> DeleteOpinionAsync(long opinionId)
        {
            // GetOpinionAsync is called here for the lookup, and its Result is removed from the
            // set before saving.
            Opinions.Remove(GetOpinionAsync(opinionId).Result);
            SaveChanges();

            return true;
        }
        #endregion Project Management
    }
}
