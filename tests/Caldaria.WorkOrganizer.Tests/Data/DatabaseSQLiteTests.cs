/*
 * Tests the main SQLite database end to end by adding, reading, updating and deleting records of
 * each area through the client interface. Each step opens a new client from the shared
 * SQLiteDatabases instance and disposes it before the next, so a later step only sees what an
 * earlier step saved to the file. Most tests hand one record and its delegates to
 * AddReadUpdateDelete, which runs the four steps in a fixed order. A few tests write the steps out
 * by hand: the presence booking tests, whose update also takes a user id, and the test of records
 * kept past their client. The first test compares the tables of the entity model with the tables
 * in the database file.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Linq;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Xunit;

namespace Caldaria.WorkOrganizer.Tests.Data
{
    /// <summary>
    /// The main database on SQLite: each area's records are added, read, updated and deleted, each
    /// step through a new client on the same file.
    /// </summary>
    public class DatabaseSQLiteTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the test class for each test, so each test gets its own
        /// SQLiteDatabases and calls Dispose on it when the test ends.
        /// </summary>
        private readonly SQLiteDatabases _databases = new SQLiteDatabases();

        public void Dispose() => _databases.Dispose();

        [Fact]
        public void TheNewDatabaseFileHoldsEveryTableOfTheModelAndTheDefaultRows()
        {
            IList<string> modelTables;

            using (IDatabaseClient client = _databases.NewClient())
            {
                // Result blocks until the task finishes, so each assertion sees the completed
                // list.
                Assert.Contains(client.GetUsersAsync().Result, user => user.Login == "admin" && user.Role == UserRole.Administrator);
                // One "admin" and the rest of the starter accounts.
                Assert.Equal(new[] { "admin", "administrator", "engineer", "human", "operator", "service" }, client.GetUsersAsync().Result.Select(user => user.Login).OrderBy(login => login));
                // The new database holds exactly one team by default.
                Assert.Single(client.GetTeams());
                // Reads the store-side (SSpace) metadata of the model behind the client, which
                // holds the table each entity set maps to. This only works if the client
                // implements IObjectContextAdapter, otherwise the cast throws. The names are
                // copied into a list inside the using block, because the client's context is
                // disposed when the block ends.
                modelTables = ((IObjectContextAdapter)client).ObjectContext.MetadataWorkspace.GetItems<EntityContainer>(DataSpace.SSpace).Single()
                    .EntitySets.Select(entitySet => entitySet.Table).OrderBy(name => name).ToList();
            }

            // Opens a plain connection to the same file, without the model, so the second list
            // shows what the file really contains.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + _databases.Configuration.PathToDatabase))
            {
                connection.Open();
                List<string> fileTables = new List<string>();

                // sqlite_master is SQLite's own catalog, and type = 'table' keeps only tables,
                // leaving out indexes and views.
                using (SQLiteDataReader reader = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = 'table'", connection).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        fileTables.Add(reader.GetString(0));
                    }
                }

                // Without this check, two empty lists would compare equal and the test would pass
                // on a model with no tables.
                Assert.NotEmpty(modelTables);
                // Both lists are sorted the same way, so equality means the file has no missing
                // and no extra table compared with the model.
                Assert.Equal(modelTables, fileTables.OrderBy(name => name));
            }
        }

        [Fact]
        public void UsersAndTeams()
        {
            // AddUser returns a bool, so the add delegate turns success into the user's ID, filled
            // in by the add, and failure into 0, which the following read then looks up.
            AddReadUpdateDelete(new User { Login = "jdoe", FirstName = "John" },
                (client, user) => client.AddUser(user) ? user.ID : 0, (client, id) => client.GetUserAsync(id).Result,
                (client, user) => client.UpdateUser(user), (client, id) => client.DeleteUser(id),
                user => user.FirstName = "Jane", user => user.FirstName, "Jane");
            // Team methods return their results directly, so these delegates need no Result.
            AddReadUpdateDelete(new Team { Name = "Board" },
                (client, team) => client.AddTeam(team), (client, id) => client.GetTeam(id),
                (client, team) => client.UpdateTeam(team), (client, id) => client.DeleteTeam(id),
                team => team.Name = "Main board", team => team.Name, "Main board");
        }

        [Fact]
        public void BindersAndDocuments()
        {
            AddReadUpdateDelete(new Binder { Name = "Contracts" },
                (client, binder) => client.AddBinderAsync(binder).Result, (client, id) => client.GetBinderAsync(id).Result,
                (client, binder) => client.UpdateBinderAsync(binder).Result, (client, id) => client.DeleteBinderAsync(id).Result,
                binder => binder.Name = "Agreements", binder => binder.Name, "Agreements");
            AddReadUpdateDelete(new Document { Name = "Offer" },
                (client, document) => client.AddDocumentAsync(document).Result, (client, id) => client.GetDocumentAsync(id).Result,
                (client, document) => client.UpdateDocumentAsync(document).Result, (client, id) => client.DeleteDocumentAsync(id).Result,
                document => document.Name = "Order", document => document.Name, "Order");
        }

        [Fact]
        public void Projects()
        {
            AddReadUpdateDelete(new Project { Name = "Website" },
                (client, project) => client.AddProjectAsync(project).Result, (client, id) => client.GetProjectAsync(id).Result,
                (client, project) => client.UpdateProjectAsync(project).Result, (client, id) => client.DeleteProjectAsync(id).Result,
                project => project.Name = "Shop", project => project.Name, "Shop");
        }

        [Fact]
        public void Tasks()
        {
            AddReadUpdateDelete(new Taask { Name = "Draft" },
                (client, task) => client.AddTaskAsync(task).Result, (client, id) => client.GetTaskAsync(id).Result,
                (client, task) => client.UpdateTaskAsync(task).Result, (client, id) => client.DeleteTaskAsync(id).Result,
                task => task.Name = "Review", task => task.Name, "Review");
        }

        [Fact]
        public void VersionsAndSprints()
        {
            AddReadUpdateDelete(new ProjectVersion { VersionName = "1.0" },
                (client, version) => client.AddProjectVersionAsync(version).Result, (client, id) => client.GetProjectVersionAsync(id).Result,
                (client, version) => client.UpdateProjectVersionAsync(version).Result, (client, id) => client.DeleteProjectVersionAsync(id).Result,
                version => version.VersionName = "1.1", version => version.VersionName, "1.1");
            AddReadUpdateDelete(new ProjectSprint { SprintName = "Sprint 1", StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(14) },
                (client, sprint) => client.AddProjectSprintAsync(sprint).Result, (client, id) => client.GetProjectSprintAsync(id).Result,
                (client, sprint) => client.UpdateProjectSprintAsync(sprint).Result, (client, id) => client.DeleteProjectSprintAsync(id).Result,
                sprint => sprint.SprintName = "Sprint 2", sprint => sprint.SprintName, "Sprint 2");
        }

        [Fact]
        public void Meetings()
        {
            AddReadUpdateDelete(new Meeting { Subject = "Planning", From = DateTime.Today.AddHours(9), To = DateTime.Today.AddHours(10) },
                (client, meeting) => client.AddMeetingAsync(meeting).Result, (client, id) => client.GetMeetingAsync(id).Result,
                (client, meeting) => client.UpdateMeetingAsync(meeting).Result, (client, id) => client.DeleteMeetingAsync(id).Result,
                meeting => meeting.Subject = "Review", meeting => meeting.Subject, "Review");
        }

        [Fact]
        public void PresenceAndAbsenceBookings()
        {
            // The booking's id is kept in a local across clients, because each using block
            // disposes its client.
            long bookingId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                // The booking belongs to user 7.
                bookingId = client.AddPresenceTimeBooking(new PresenceTimeBooking { UserId = 7, PresenceType = PresenceType.Work, WasPresent = true }).Result;
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                PresenceTimeBooking booking = client.GetPresenceTimeBookingAsync(bookingId).Result;
                booking.PresenceType = PresenceType.HomeOffice;
                // The update passes user 7, the same user the booking was added for, so it is
                // expected to succeed.
                Assert.True(client.UpdatePresenceTimeBooking(booking, 7).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                // A fresh client confirms that the changed presence type reached the file.
                Assert.Equal(PresenceType.HomeOffice, client.GetPresenceTimeBookingAsync(bookingId).Result.PresenceType);
            }

            AddReadUpdateDelete(new AbsenceRequest { AbsenceType = PresenceType.Vacation, Description = "Summer" },
                (client, request) => client.AddAbsenceRequestAsync(request).Result, (client, id) => client.GetAbsenceRequestAsync(id).Result,
                (client, request) => client.UpdateAbsenceRequestAsync(request).Result, (client, id) => client.DeleteAbsenceRequestAsync(id).Result,
                request => request.Description = "Winter", request => request.Description, "Winter");
        }

        [Fact]
        public void ABookingIsNotUpdatedUnderAnotherUser()
        {
            long bookingId;

            using (IDatabaseClient client = _databases.NewClient())
            {
                // The booking is added for user 7, and the same object is changed afterwards
                // within this client.
                PresenceTimeBooking booking = new PresenceTimeBooking { UserId = 7, PresenceType = PresenceType.Work };
                bookingId = client.AddPresenceTimeBooking(booking).Result;
                booking.PresenceType = PresenceType.Vacation;

                // Updating under user 8, who does not own the booking, must return false.
                Assert.False(client.UpdatePresenceTimeBooking(booking, 8).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                // The stored type is still Work, so the refused update wrote nothing, even though
                // the object in memory had been changed to Vacation.
                Assert.Equal(PresenceType.Work, client.GetPresenceTimeBookingAsync(bookingId).Result.PresenceType);
            }
        }

        /// <summary>
        /// A record read through a client that is closed since, as the manager's records are once it
        /// reopens the database, is updated through the next client.
        /// </summary>
        [Fact]
        public void ARecordReadThroughAnEarlierClientIsUpdated()
        {
            // These records outlive the client that read them and are changed while no client is
            // open.
            YearReport yearReport;
            Binder binder;
            Applikation application;
            Verssion version;
            Attachment attachment;
            DocumentHistory history;

            using (IDatabaseClient client = _databases.NewClient())
            {
                // The add returns the new id, and the record kept is the one read back through
                // that id, not the object that was passed to the add.
                yearReport = client.GetUserYearReportAsync(client.AddUserYearReportAsync(new YearReport { Year = 2027 }).Result).Result;
                binder = client.GetBinderAsync(client.AddBinderAsync(new Binder { Name = "Contracts" }).Result).Result;
                application = client.GetApplicationAsync(client.AddApplicationAsync(new Applikation { Name = "Editor" }).Result).Result;
                version = client.GetVersionAsync(client.AddVersionAsync(new Verssion { VersionName = "1.0" }).Result).Result;
                attachment = client.GetAttachmentAsync(client.AddAttachmentAsync(new Attachment { Name = "Offer" }).Result).Result;
                history = client.GetDocumentHistoryAsync(client.AddDocumentHistoryAsync(new DocumentHistory { What = "Created" }).Result).Result;
            }

            // Changes are made between clients, on objects the next client has never loaded.
            yearReport.CountOfUsedVacation = 3;
            binder.Name = "Agreements";
            application.Name = "Viewer";
            version.VersionName = "1.1";
            attachment.Name = "Order";
            history.What = "Signed";

            using (IDatabaseClient client = _databases.NewClient())
            {
                // Each update must accept a record that came from an earlier, disposed client and
                // return true.
                Assert.True(client.UpdateUserYearReportAsync(yearReport).Result);
                Assert.True(client.UpdateBinderAsync(binder).Result);
                Assert.True(client.UpdateApplicationAsync(application).Result);
                Assert.True(client.UpdateVersionAsync(version).Result);
                Assert.True(client.UpdateAttachmentAsync(attachment).Result);
                Assert.True(client.UpdateDocumentHistoryAsync(history).Result);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                // A third client reads every record by its ID to confirm that each change was
                // saved.
                Assert.Equal(3, client.GetUserYearReportAsync(yearReport.ID).Result.CountOfUsedVacation);
                Assert.Equal("Agreements", client.GetBinderAsync(binder.ID).Result.Name);
                Assert.Equal("Viewer", client.GetApplicationAsync(application.ID).Result.Name);
                Assert.Equal("1.1", client.GetVersionAsync(version.ID).Result.VersionName);
                Assert.Equal("Order", client.GetAttachmentAsync(attachment.ID).Result.Name);
                Assert.Equal("Signed", client.GetDocumentHistoryAsync(history.ID).Result.What);
            }
        }

        [Fact]
        public void Applications()
        {
            AddReadUpdateDelete(new Applikation { Name = "Editor" },
                (client, application) => client.AddApplicationAsync(application).Result, (client, id) => client.GetApplicationAsync(id).Result,
                (client, application) => client.UpdateApplicationAsync(application).Result, (client, id) => client.DeleteApplicationAsync(id).Result,
                application => application.Name = "Viewer", application => application.Name, "Viewer");
        }

        [Fact]
        public void BrowserWebsites()
        {
            // Name is the value changed. WebUrl is set only so the record can be added.
            AddReadUpdateDelete(new BrowserWebsite { Name = "Intranet", WebUrl = "http://127.0.0.1/" },
                (client, website) => client.AddBrowserWebsiteAsync(website).Result, (client, id) => client.GetBrowserWebsiteAsync(id).Result,
                (client, website) => client.UpdateBrowserWebsiteAsync(website).Result, (client, id) => client.DeleteBrowserWebsiteAsync(id).Result,
                website => website.Name = "Wiki", website => website.Name, "Wiki");
        }

        [Fact]
        public void EmailAccounts()
        {
            // Only Name is changed. SmtpServer is set only so the account can be added.
            AddReadUpdateDelete(new EmailAccount { Name = "Office", SmtpServer = "127.0.0.1" },
                (client, account) => client.AddEmailAccountAsync(account).Result, (client, id) => client.GetEmailAccountAsync(id).Result,
                (client, account) => client.UpdateEmailAccountAsync(account).Result, (client, id) => client.DeleteEmailAccountAsync(id).Result,
                account => account.Name = "Support", account => account.Name, "Support");
        }

        [Fact]
        public void DatabasePaths()
        {
            // The path record is changed by its Name only, and PathToDatabase stays as given.
            AddReadUpdateDelete(new DatabasePath { Name = "Local", PathToDatabase = "Database/CaldariaDatabase.db" },
                (client, path) => client.AddDatabasePathAsync(path).Result, (client, id) => client.GetDatabasePathAsync(id).Result,
                (client, path) => client.UpdateDatabasePathAsync(path).Result, (client, id) => client.DeleteDatabasePathAsync(id).Result,
                path => path.Name = "Archive", path => path.Name, "Archive");
        }

        /// <summary>
        /// Adds the record, reads it back, changes it and updates it, reads the change back and deletes
        /// it; each step goes through a new client, so each reads what the one before saved.
        /// </summary>
        private void AddReadUpdateDelete<T>(T record, Func<IDatabaseClient, T, long> add, Func<IDatabaseClient, long, T> get,
            Func<IDatabaseClient, T, bool> update, Func<IDatabaseClient, long, bool> delete, Action<T> change, Func<T, string> changed, string expected) where T : class
        {
            // Holds the id returned by add, so that every later client can look up the same
            // record.
            long id;

            using (IDatabaseClient client = _databases.NewClient())
            {
                // The add delegate must return the new record's id. For example, the users test
                // returns user.ID after a successful AddUser.
                id = add(client, record);
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                // The record is read, changed and updated within the same client, so the update
                // works on an object that client loaded itself.
                T read = get(client, id);
                change(read);
                // The update delegate must return true on success.
                Assert.True(update(client, read));
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                // The changed delegate picks the string the change delegate set. For the team,
                // change sets Name to "Main board", changed reads Name, and the expected value is
                // "Main board".
                Assert.Equal(expected, changed(get(client, id)));
                // The delete delegate must return true when the record existed.
                Assert.True(delete(client, id));
            }

            using (IDatabaseClient client = _databases.NewClient())
            {
                // After the delete, get must return null for the id rather than throw; the class
                // constraint on T lets Assert.Null check it.
                Assert.Null(get(client, id));
            }
        }
    }
}
