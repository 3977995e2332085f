/*
 * Declares the relationships between the work-organizer entities for an Entity Framework 6
 * context, using the fluent DbModelBuilder API. ConfigureRelationships receives the builder and
 * makes one configuration call per association. Three shapes recur. Many-to-many links get a named
 * join table with named key columns. One-to-many links use a named foreign-key property and an
 * inverse collection. One-way links use HasOptional alone and leave the foreign-key column to
 * convention. Where an association is configured from both ends, both calls describe the same
 * association and must agree on navigations and cascade.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using System.Data.Entity;

namespace Caldaria.WorkOrganizer.DataLayout.DatabaseMySQL
{
    internal partial class DatabaseContext : DbContext
    {
        /// <summary>
        /// The builder collects every call and EF builds the schema from the result, so these calls
        /// can run in any order. The calls only have an effect while EF is building the model,
        /// before it caches that model for the context type. Changing a table or column name here
        /// changes the schema that the existing database must match.
        /// </summary>
        protected void ConfigureRelationships(
            DbModelBuilder modelBuilder)
        {
            #region Costtrager-Team

            // MapLeftKey names the join-table column that holds the key of the entity in
            // Entity<T>, here Costtrager, and MapRightKey names the column for the other side. A
            // row (CosttragerRefId=5, TeamRefId=9) links Costtrager 5 with Team 9. EF6 gives
            // join-table foreign keys cascade delete, so deleting either entity removes its link
            // rows but not the entity on the other side.
            modelBuilder.Entity<Costtrager>().HasMany(u => u.Teams).WithMany(a => a.Costtragers).Map(
                cs =>
                {
                    cs.MapLeftKey("CosttragerRefId");
                    cs.MapRightKey("TeamRefId");
                    cs.ToTable("CosttragerTeam");
                });

            #endregion

            #region User-Alarm

            // The left column UserRefId holds User keys. This many-to-many set of users is
            // separate from the single CreatedBy reference configured for Alarm further down.
            modelBuilder.Entity<User>().HasMany(u => u.Alarms).WithMany(a => a.Users).Map(
                cs =>
                {
                    cs.MapLeftKey("UserRefId");
                    cs.MapRightKey("AlarmRefId");
                    cs.ToTable("UserAlarm");
                });

            #endregion

            // Plain team membership. The single-valued leader, deputy, director and vice-director
            // roles are separate foreign keys on Team, configured below.
            modelBuilder.Entity<User>().HasMany<Team>(t => t.Teams).WithMany(a => a.Members).Map(
                cs =>
                 {
                     cs.MapLeftKey("MemberRefId");
                     cs.MapRightKey("TeamRefId");
                     cs.ToTable("MemberTeam");
                 });

            // User is the configured (left) entity. So the column VacationConfirmatorInTeamRefId
            // stores User keys and VacationConfirmatorRefId stores Team keys, and raw SQL against
            // this table has to use the columns this way round.
            modelBuilder.Entity<User>().HasMany<Team>(t => t.VacationConfirmatorInTeams).WithMany(a => a.VacationConfirmators).Map(
                cs =>
                {
                    cs.MapLeftKey("VacationConfirmatorInTeamRefId");
                    cs.MapRightKey("VacationConfirmatorRefId");
                    cs.ToTable("VacationConfirmatorInTeamVacationConfirmator");
                });

            // Same layout as the vacation confirmators: SicknessConfirmatorInTeamRefId holds User
            // keys and SicknessConfirmatorRefId holds Team keys.
            modelBuilder.Entity<User>().HasMany<Team>(t => t.SicknessConfirmatorInTeams).WithMany(a => a.SicknessConfirmators).Map(
                cs =>
                {
                    cs.MapLeftKey("SicknessConfirmatorInTeamRefId");
                    cs.MapRightKey("SicknessConfirmatorRefId");
                    cs.ToTable("SicknessConfirmatorInTeamSicknessConfirmator");
                });

            #region Team-User

            // Team has four references to User. Each one names its own inverse collection and
            // foreign-key property, because conventions alone cannot pair several associations
            // between the same two types. Being optional, the foreign keys are nullable and do not
            // cascade. A user who is still referenced here cannot be deleted at the database until
            // those Team columns are cleared; EF clears them itself only for teams it has loaded.
            modelBuilder.Entity<Team>().HasOptional(s => s.TeamLeader).WithMany(g => g.TeamLeaderInTeams).HasForeignKey(s => s.TeamLeaderId);
            modelBuilder.Entity<Team>().HasOptional(s => s.TeamDeputy).WithMany(g => g.TeamDeputyInTeams).HasForeignKey(s => s.TeamDeputyId);
            modelBuilder.Entity<Team>().HasOptional(s => s.Director).WithMany(g => g.DirectorInTeams).HasForeignKey(s => s.DirectorId);
            modelBuilder.Entity<Team>().HasOptional(s => s.ViceDirector).WithMany(g => g.ViceDirectorInTeams).HasForeignKey(s => s.ViceDirectorId);

            #endregion

            #region Team-Team

            // Team hierarchy: a null ParentTeamId marks a root. A Team with ParentTeamId 1 appears
            // in Team 1's Children. There is no cascade, so a parent with children can only be
            // deleted once the children's ParentTeamId has been cleared.
            modelBuilder.Entity<Team>().HasOptional(x => x.Parent).WithMany(x => x.Children).HasForeignKey(x => x.ParentTeamId);

            #endregion

            #region PresenceTimeBooking

            // HasRequired makes UserId non-nullable, so every booking must name a user. Under
            // EF6's default conventions a required one-to-many gets cascade delete, so deleting a
            // user deletes their presence bookings.
            modelBuilder.Entity<PresenceTimeBooking>().HasRequired(u => u.User).WithMany(a => a.PresenceTimeBookings).HasForeignKey(b => b.UserId);

            #endregion

            #region Monthreport

            // Same required shape as presence bookings: every month report needs a user and goes
            // with that user on delete under the default cascade convention.
            modelBuilder.Entity<MonthReport>().HasRequired(u => u.User).WithMany(a => a.MonthReports).HasForeignKey(b => b.UserId);

            #endregion

            #region UserFreeDay

            // Required link as well: a free-day row cannot exist without its user.
            modelBuilder.Entity<UserFreeDay>().HasRequired(u => u.User).WithMany(a => a.UserFreeDays).HasForeignKey(b => b.UserId);

            #endregion

            #region WorkTimeUserTemaplate

            // Optional-to-optional one-to-one with no navigation back from the template.
            // WithOptionalPrincipal makes User the principal, so the foreign-key column lives in
            // the template's table. No property is given, so EF names that column by convention.
            modelBuilder.Entity<User>().HasOptional(o => o.WorkTimeTemplate).WithOptionalPrincipal();

            #endregion

            #region PresenceWorkTimeBooking

            // A work-time booking may point to a presence booking, to a Costtrager, to both or to
            // neither, through two nullable keys. Neither link cascades, so deleting a presence
            // booking or a Costtrager needs these keys cleared first.
            modelBuilder.Entity<PresenceWorkTimeBooking>().HasOptional(s => s.PresenceTimeBooking).WithMany(g => g.PresenceWorkTimeBookings).HasForeignKey(s => s.PresenceTimeBookingId);
            modelBuilder.Entity<PresenceWorkTimeBooking>().HasOptional(s => s.Costtrager).WithMany(g => g.PresenceWorkTimeBookings).HasForeignKey(s => s.CosttragerId);

            #endregion

            #region Yearreport

            // Unlike month reports, a year report's user is optional, so UserId is nullable and
            // deleting a user does not cascade to year reports.
            modelBuilder.Entity<YearReport>().HasOptional(s => s.User).WithMany(g => g.YearReports).HasForeignKey(s => s.UserId);

            #endregion

            #region Alarm

            // HasOptional with no WithMany gives a one-way link. User gets no collection of
            // alarms, and the foreign-key column has no property and is named by convention. Every
            // other bare HasOptional call below (CreatedBy, RequestedBy, Who, Responsible and the
            // like) follows this pattern.
            modelBuilder.Entity<Alarm>().HasOptional(s => s.CreatedBy);

            #endregion

            #region AbsenceRequest

            // Two independent one-way user references on each absence request, both nullable.
            modelBuilder.Entity<AbsenceRequest>().HasOptional(s => s.RequestedBy);
            modelBuilder.Entity<AbsenceRequest>().HasOptional(s => s.CopiedForUser);
            // A booking can point to two absence requests, through OriginalAbsenceRequest and
            // RequestedAbsenceRequest. Each association is configured once from the booking and
            // once from the request, and each pair must name the same navigations. Without
            // explicit foreign-key properties, EF uses convention-named columns.
            modelBuilder.Entity<AbsencePresenceTimeBooking>().HasOptional(s => s.OriginalAbsenceRequest).WithMany(g => g.OriginalAbsencePresenceTimeBookings);
            modelBuilder.Entity<AbsenceRequest>().HasMany(g => g.OriginalAbsencePresenceTimeBookings).WithOptional(s => s.OriginalAbsenceRequest);
            modelBuilder.Entity<AbsencePresenceTimeBooking>().HasOptional(s => s.RequestedAbsenceRequest).WithMany(g => g.RequestedAbsencePresenceTimeBookings);
            // Only the Requested association cascades. Deleting an AbsenceRequest deletes the
            // bookings that point to it as their requested request. Bookings that point to it only
            // as their original request are kept, and their reference must be cleared first.
            modelBuilder.Entity<AbsenceRequest>().HasMany(g => g.RequestedAbsencePresenceTimeBookings).WithOptional(s => s.RequestedAbsenceRequest).WillCascadeOnDelete(true);

            #endregion

            #region UserAbsenceRequest

            // The set of users a request belongs to is a join table, separate from the single
            // RequestedBy and CopiedForUser references above.
            modelBuilder.Entity<User>().HasMany(s => s.AbsenceRequests).WithMany(c => c.BelongsToUsers).Map(cs =>
            {
                cs.MapLeftKey("UserRefId");
                cs.MapRightKey("AbsenceRequestRefId");
                cs.ToTable("UserAbsenceRequest");
            });

            #endregion

            #region AbsenceResponsible
            modelBuilder.Entity<AbsenceResponsible>().HasOptional(s => s.AbsenceRequest).WithMany(g => g.AbsenceResponsibles);
            // Deleting an absence request deletes its responsible rows at the database. Both calls
            // describe the same association, so their navigations must match.
            modelBuilder.Entity<AbsenceRequest>().HasMany(g => g.AbsenceResponsibles).WithOptional(s => s.AbsenceRequest).WillCascadeOnDelete(true);
            #endregion

            // Each binder role has its own join table, with the User key on the left and the
            // Binder key on the right. If user 4 both owns binder 2 and is a private editor of it,
            // that takes one row in OwnerOwnsBinders and one in
            // PrivateEditorssPrivateEditorInBinders. Table names are used exactly as written.
            modelBuilder.Entity<User>().HasMany<Binder>(t => t.OwnsBinders).WithMany(a => a.Owners).Map(
                cs =>
                {
                    cs.MapLeftKey("OwnerRefId");
                    cs.MapRightKey("OwnsBinderRefId");
                    cs.ToTable("OwnerOwnsBinders");
                });
            // Private and public members, editors and followers follow the owner pattern, each
            // with a separate join table. Moving a user from private to public in one role means
            // deleting a row in one table and inserting a row in the other.
            modelBuilder.Entity<User>().HasMany<Binder>(t => t.PrivateMemberInBinders).WithMany(a => a.PrivateMembers).Map(
                cs =>
                {
                    cs.MapLeftKey("PrivateMemberRefId");
                    cs.MapRightKey("PrivateMemberInBindersRefId");
                    cs.ToTable("PrivateMembersPrivateMemberInBinders");
                });
            modelBuilder.Entity<User>().HasMany<Binder>(t => t.PublicMemberInBinders).WithMany(a => a.PublicMembers).Map(
                cs =>
                {
                    cs.MapLeftKey("PublicMemberRefId");
                    cs.MapRightKey("PublicMemberInBindersRefId");
                    cs.ToTable("PublicMembersPublicMemberInBinders");
                });
            modelBuilder.Entity<User>().HasMany<Binder>(t => t.PrivateEditorInBinders).WithMany(a => a.PrivateEditors).Map(
                cs =>
                {
                    cs.MapLeftKey("PrivateEditorRefId");
                    cs.MapRightKey("PrivateEditorInBindersRefId");
                    cs.ToTable("PrivateEditorssPrivateEditorInBinders");
                });
            modelBuilder.Entity<User>().HasMany<Binder>(t => t.PublicEditorInBinders).WithMany(a => a.PublicEditors).Map(
                cs =>
                {
                    cs.MapLeftKey("PublicEditorRefId");
                    cs.MapRightKey("PublicEditorInBindersRefId");
                    cs.ToTable("PublicEditorsPublicEditorsInBinders");
                });
            modelBuilder.Entity<User>().HasMany<Binder>(t => t.PrivateFollowerInBinders).WithMany(a => a.PrivateFollowers).Map(
                cs =>
                {
                    cs.MapLeftKey("PrivateFollowerRefId");
                    cs.MapRightKey("PrivateFollowerInBindersRefId");
                    cs.ToTable("PrivateFollowersPrivateFollowerInBinders");
                });
            modelBuilder.Entity<User>().HasMany<Binder>(t => t.PublicFollowerInBinders).WithMany(a => a.PublicFollowers).Map(
                cs =>
                {
                    cs.MapLeftKey("PublicFollowerRefId");
                    cs.MapRightKey("PublicFollowerInBindersRefId");
                    cs.ToTable("PublicFollowersPublicFollowerInBinders");
                });


            #region Binder-Team

            // A binder's team is optional, through TeamId, and Team.Binders is its inverse. There
            // is no cascade, so deleting a team needs its binders' TeamId cleared first.
            modelBuilder.Entity<Binder>().HasOptional(s => s.Team).WithMany(g => g.Binders).HasForeignKey(s => s.TeamId);

            #endregion

            #region Binder-User

            modelBuilder.Entity<Binder>().HasOptional(s => s.CreatedBy);

            #endregion

            #region BinderRequest

            // Three one-way references. Binder has no collection of requests, so deleting a binder
            // never cascades to its requests.
            modelBuilder.Entity<BinderRequest>().HasOptional(s => s.RequestedBy);
            modelBuilder.Entity<BinderRequest>().HasOptional(s => s.CopiedForUser);
            modelBuilder.Entity<BinderRequest>().HasOptional(s => s.Binder);

            #endregion

            #region BinderResponsible
            // The responsible's user link is one-way. Its link to the owning request is configured
            // from both ends further down.
            modelBuilder.Entity<BinderResponsible>().HasOptional(s => s.User);
            #endregion

            #region UserBinderRequest

            // Join table for the users a binder request belongs to, with the User key on the left.
            modelBuilder.Entity<User>().HasMany(s => s.BinderRequests).WithMany(c => c.BelongsToUsers).Map(cs =>
            {
                cs.MapLeftKey("UserRefId");
                cs.MapRightKey("BinderRequestRefId");
                cs.ToTable("UserBinderRequest");
            });

            #endregion

            #region BinderResponsible
            modelBuilder.Entity<BinderResponsible>().HasOptional(s => s.BinderRequest).WithMany(g => g.BinderResponsibles);
            // Deleting a binder request deletes its responsibles at the database.
            modelBuilder.Entity<BinderRequest>().HasMany(g => g.BinderResponsibles).WithOptional(s => s.BinderRequest).WillCascadeOnDelete(true);
            #endregion

            #region ApplicationRequest

            // Application requests mirror binder requests: three one-way references, a join table
            // of users and responsibles that cascade from the request.
            modelBuilder.Entity<ApplicationRequest>().HasOptional(s => s.RequestedBy);
            modelBuilder.Entity<ApplicationRequest>().HasOptional(s => s.CopiedForUser);
            modelBuilder.Entity<ApplicationRequest>().HasOptional(s => s.Applikation);

            #endregion

            #region ApplicationResponsible
            modelBuilder.Entity<ApplicationResponsible>().HasOptional(s => s.User);
            #endregion

            #region UserApplicationRequest

            modelBuilder.Entity<User>().HasMany(s => s.ApplicationRequests).WithMany(c => c.BelongsToUsers).Map(cs =>
            {
                cs.MapLeftKey("UserRefId");
                cs.MapRightKey("ApplicationRequestRefId");
                cs.ToTable("UserApplicationRequest");
            });

            #endregion

            #region ApplicationResponsible
            modelBuilder.Entity<ApplicationResponsible>().HasOptional(s => s.ApplicationRequest).WithMany(g => g.ApplicationResponsibles);
            // Deleting an application request deletes its responsibles.
            modelBuilder.Entity<ApplicationRequest>().HasMany(g => g.ApplicationResponsibles).WithOptional(s => s.ApplicationRequest).WillCascadeOnDelete(true);
            #endregion

            #region Document

            // Document tree with cascade turned off explicitly. A document that still has children
            // cannot be deleted at the database until their ParentDocumentId is cleared or the
            // children are removed first.
            modelBuilder.Entity<Document>().HasOptional(x => x.Parent).WithMany(x => x.Children).HasForeignKey(x => x.ParentDocumentId).WillCascadeOnDelete(false);
            // Binder.DocumentId and Document.BinderId are two independent one-way keys made with
            // WithMany() and no inverse navigation, not one one-to-one link. Setting one does not
            // set the other, and neither cascades.
            modelBuilder.Entity<Binder>().HasOptional(x => x.Document).WithMany().HasForeignKey(x => x.DocumentId).WillCascadeOnDelete(false);
            modelBuilder.Entity<Document>().HasOptional(x => x.Binder).WithMany().HasForeignKey(x => x.BinderId).WillCascadeOnDelete(false);

            // CreatedBy and LockedBy are one-way. LastUpdatedBy and Responsible have named foreign
            // keys and inverse collections on User.
            modelBuilder.Entity<Document>().HasOptional(s => s.CreatedBy);
            modelBuilder.Entity<Document>().HasOptional(s => s.LockedBy);
            modelBuilder.Entity<Document>().HasOptional(s => s.LastUpdatedBy).WithMany(g => g.UpdaterInDocuments).HasForeignKey(s => s.LastUpdatedById);
            modelBuilder.Entity<Document>().HasOptional(s => s.Responsible).WithMany(g => g.ResponsibleInDocuments).HasForeignKey(s => s.ResponsibleId);

            #endregion

            #region Verssion

            // A version's foreign key to its document is CurrentDocumentId. It is optional and has
            // no cascade here, so versions are not removed with their document by the database.
            modelBuilder.Entity<Verssion>().HasOptional(s => s.Document).WithMany(g => g.Versions).HasForeignKey(s => s.CurrentDocumentId);

            #endregion

            #region Attachment
            // An attachment can belong to many versions and a version can have many attachments.
            // AttachmentRefId holds Attachment keys.
            modelBuilder.Entity<Attachment>().HasMany<Verssion>(s => s.Versions).WithMany(c => c.Attachments).Map(cs =>
            {
                cs.MapLeftKey("AttachmentRefId");
                cs.MapRightKey("VerssionRefId");
                cs.ToTable("AttachmentVerssion");
            });
            // Both ends configure the same association. Parameterless WillCascadeOnDelete means
            // true, so deleting a document deletes its attachments, and their AttachmentVerssion
            // rows go with them through the join-table cascade.
            modelBuilder.Entity<Attachment>().HasOptional(s => s.CurrentDocument).WithMany(g => g.Attachments).HasForeignKey(s => s.CurrentDocumentId);
            modelBuilder.Entity<Document>().HasMany(g => g.Attachments).WithOptional(s => s.CurrentDocument).WillCascadeOnDelete();

            #endregion

            #region DocumentHistory

            modelBuilder.Entity<DocumentHistory>().HasOptional(s => s.Who);
            modelBuilder.Entity<DocumentHistory>().HasOptional(s => s.Binder);
            // History is kept apart from comments. History does not cascade, so a document with
            // history rows cannot be deleted until they are detached or removed, while its
            // comments, configured below, are deleted with it.
            modelBuilder.Entity<DocumentHistory>().HasOptional(s => s.CurrentDocument).WithMany(g => g.Histories).HasForeignKey(s => s.CurrentDocumentId);
            modelBuilder.Entity<Document>().HasMany(g => g.Histories).WithOptional(s => s.CurrentDocument).WillCascadeOnDelete(false);

            #endregion

            #region DocumentComment

            modelBuilder.Entity<DocumentComment>().HasOptional(s => s.Who);
            modelBuilder.Entity<DocumentComment>().HasOptional(s => s.Binder);
            modelBuilder.Entity<DocumentComment>().HasOptional(s => s.CurrentDocument).WithMany(g => g.Comments).HasForeignKey(s => s.CurrentDocumentId);
            modelBuilder.Entity<Document>().HasMany(g => g.Comments).WithOptional(s => s.CurrentDocument).WillCascadeOnDelete();

            #endregion

            #region Binder - New

            // Two one-way user references, both nullable.
            modelBuilder.Entity<BinderNew>().HasOptional(s => s.Publisher);
            modelBuilder.Entity<BinderNew>().HasOptional(s => s.Responsible);

            #endregion

            #region BrowserWebside
            // Deleting a user deletes their browser-website rows.
            modelBuilder.Entity<BrowserWebsite>().HasOptional(s => s.CurrentUser).WithMany(g => g.BrowserWebsites).HasForeignKey(s => s.CurrentUserId);
            modelBuilder.Entity<User>().HasMany(g => g.BrowserWebsites).WithOptional(s => s.CurrentUser).WillCascadeOnDelete();
            #endregion

            #region User-Project

            // Project roles repeat the binder role layout: seven join tables, with the User key on
            // the left and the Project key on the right.
            modelBuilder.Entity<User>().HasMany<Project>(t => t.OwnsProjects).WithMany(a => a.Owners).Map(
                cs =>
                {
                    cs.MapLeftKey("OwnerRefId");
                    cs.MapRightKey("OwnsProjectRefId");
                    cs.ToTable("OwnerOwnsProjects");
                });
            modelBuilder.Entity<User>().HasMany<Project>(t => t.PrivateMemberInProjects).WithMany(a => a.PrivateMembers).Map(
                cs =>
                {
                    cs.MapLeftKey("PrivateMemberRefId");
                    cs.MapRightKey("PrivateMemberInProjectsRefId");
                    cs.ToTable("PrivateMembersPrivateMemberInProjects");
                });
            modelBuilder.Entity<User>().HasMany<Project>(t => t.PublicMemberInProjects).WithMany(a => a.PublicMembers).Map(
                cs =>
                {
                    cs.MapLeftKey("PublicMemberRefId");
                    cs.MapRightKey("PublicMemberInProjectsRefId");
                    cs.ToTable("PublicMembersPublicMemberInProjects");
                });
            modelBuilder.Entity<User>().HasMany<Project>(t => t.PrivateEditorInProjects).WithMany(a => a.PrivateEditors).Map(
                cs =>
                {
                    cs.MapLeftKey("PrivateEditorRefId");
                    cs.MapRightKey("PrivateEditorInProjectsRefId");
                    cs.ToTable("PrivateEditorssPrivateEditorInProjects");
                });
            modelBuilder.Entity<User>().HasMany<Project>(t => t.PublicEditorInProjects).WithMany(a => a.PublicEditors).Map(
                cs =>
                {
                    cs.MapLeftKey("PublicEditorRefId");
                    cs.MapRightKey("PublicEditorInProjectsRefId");
                    cs.ToTable("PublicEditorsPublicEditorsInProjects");
                });
            modelBuilder.Entity<User>().HasMany<Project>(t => t.PrivateFollowerInProjects).WithMany(a => a.PrivateFollowers).Map(
                cs =>
                {
                    cs.MapLeftKey("PrivateFollowerRefId");
                    cs.MapRightKey("PrivateFollowerInProjectsRefId");
                    cs.ToTable("PrivateFollowersPrivateFollowerInProjects");
                });
            modelBuilder.Entity<User>().HasMany<Project>(t => t.PublicFollowerInProjects).WithMany(a => a.PublicFollowers).Map(
                cs =>
                {
                    cs.MapLeftKey("PublicFollowerRefId");
                    cs.MapRightKey("PublicFollowerInProjectsRefId");
                    cs.ToTable("PublicFollowersPublicFollowerInProjects");
                });

            #endregion

            #region Project-Team

            // Optional team for a project, through TeamId. Deleting the team does not cascade.
            modelBuilder.Entity<Project>().HasOptional(s => s.Team).WithMany(g => g.Projects).HasForeignKey(s => s.TeamId);

            #endregion

            #region Project-User

            modelBuilder.Entity<Project>().HasOptional(s => s.CreatedBy);

            #endregion

            #region ProjectRequest

            // Project requests follow the binder and application request layout.
            modelBuilder.Entity<ProjectRequest>().HasOptional(s => s.RequestedBy);
            modelBuilder.Entity<ProjectRequest>().HasOptional(s => s.CopiedForUser);
            modelBuilder.Entity<ProjectRequest>().HasOptional(s => s.Project);

            #endregion

            #region ProjectResponsible
            modelBuilder.Entity<ProjectResponsible>().HasOptional(s => s.User);
            #endregion

            #region UserProjectRequest

            modelBuilder.Entity<User>().HasMany(s => s.ProjectRequests).WithMany(c => c.BelongsToUsers).Map(cs =>
            {
                cs.MapLeftKey("UserRefId");
                cs.MapRightKey("ProjectRequestRefId");
                cs.ToTable("UserProjectRequest");
            });

            #endregion

            #region ProjectResponsible
            modelBuilder.Entity<ProjectResponsible>().HasOptional(s => s.ProjectRequest).WithMany(g => g.ProjectResponsibles);
            // Deleting a project request deletes its responsibles.
            modelBuilder.Entity<ProjectRequest>().HasMany(g => g.ProjectResponsibles).WithOptional(s => s.ProjectRequest).WillCascadeOnDelete(true);
            #endregion

            // The support label's key to its project is named CurrentProjectId and does not
            // cascade. The label's responsible user is a one-way reference.
            modelBuilder.Entity<SupportLabel>().HasOptional(s => s.Project).WithMany(g => g.SupportLabels).HasForeignKey(s => s.CurrentProjectId);
            modelBuilder.Entity<SupportLabel>().HasOptional(s => s.Responsible);

            // Binder to Project has no foreign-key property, so EF uses a convention column, and
            // cascade is off from both ends. Deleting a project therefore needs its binders
            // detached first.
            modelBuilder.Entity<Binder>().HasOptional(s => s.Project).WithMany(g => g.Binders);
            modelBuilder.Entity<Project>().HasMany(g => g.Binders).WithOptional(s => s.Project).WillCascadeOnDelete(false);

            #region ProjectHistory

            // There is no foreign-key property, but the link cascades: deleting a project deletes
            // its history rows.
            modelBuilder.Entity<ProjectHistory>().HasOptional(s => s.CurrentProject).WithMany(g => g.History);
            modelBuilder.Entity<Project>().HasMany(g => g.History).WithOptional(s => s.CurrentProject).WillCascadeOnDelete();

            #endregion

            #region ProjectClick

            // Clicks cascade from the project, through CurrentProjectId.
            modelBuilder.Entity<ProjectClick>().HasOptional(s => s.CurrentProject).WithMany(g => g.Clicks).HasForeignKey(s => s.CurrentProjectId);
            modelBuilder.Entity<Project>().HasMany(g => g.Clicks).WithOptional(s => s.CurrentProject).WillCascadeOnDelete();

            #endregion

            #region ProjectReport

            // Reports cascade from the project. A report's Sprint and CreatedBy are one-way
            // references without cascade.
            modelBuilder.Entity<ProjectReport>().HasOptional(s => s.CurrentProject).WithMany(g => g.Reports).HasForeignKey(s => s.CurrentProjectId);
            modelBuilder.Entity<Project>().HasMany(g => g.Reports).WithOptional(s => s.CurrentProject).WillCascadeOnDelete();

            modelBuilder.Entity<ProjectReport>().HasOptional(s => s.Sprint);
            modelBuilder.Entity<ProjectReport>().HasOptional(s => s.CreatedBy);

            #endregion

            #region Taask

            // Task tree through a nullable ParentTaskId, with no cascade along the tree, plus six
            // one-way references to users and a support label.
            modelBuilder.Entity<Taask>().HasOptional(x => x.Parent).WithMany(x => x.Children).HasForeignKey(x => x.ParentTaskId);
            modelBuilder.Entity<Taask>().HasOptional(s => s.TestedBy);
            modelBuilder.Entity<Taask>().HasOptional(s => s.CreatedBy);
            modelBuilder.Entity<Taask>().HasOptional(s => s.Responsible);
            modelBuilder.Entity<Taask>().HasOptional(s => s.Assignee);
            modelBuilder.Entity<Taask>().HasOptional(s => s.SupportLabel);
            modelBuilder.Entity<Taask>().HasOptional(s => s.LastUpdatedBy);
            modelBuilder.Entity<Taask>().HasOptional(s => s.Project).WithMany(g => g.Tasks).HasForeignKey(s => s.ProjectId);
            // Deleting a project deletes its tasks, and those deletions cascade again to the task
            // attachments, comments, relations, criteria and history configured below. A project
            // with 2 tasks that each have 3 comments loses 2 task rows and 6 comment rows.
            modelBuilder.Entity<Project>().HasMany(g => g.Tasks).WithOptional(s => s.Project).WillCascadeOnDelete();

            // Left column PrivateFollowerRefId holds User keys. Right column WatcherInTasksRefId
            // holds Taask keys.
            modelBuilder.Entity<User>().HasMany<Taask>(t => t.WatcherInTasks).WithMany(a => a.Watchers).Map(
                cs =>
                {
                    cs.MapLeftKey("PrivateFollowerRefId");
                    cs.MapRightKey("WatcherInTasksRefId");
                    cs.ToTable("WatchersWatcherInTasks");
                });

            #endregion

            #region AttachmentTask

            modelBuilder.Entity<AttachmentTask>().HasOptional(s => s.CurrentTask).WithMany(g => g.Attachments).HasForeignKey(s => s.CurrentTaskId);
            modelBuilder.Entity<Taask>().HasMany(g => g.Attachments).WithOptional(s => s.CurrentTask).WillCascadeOnDelete();

            #endregion

            #region TaskComment

            modelBuilder.Entity<TaskComment>().HasOptional(s => s.Who);
            modelBuilder.Entity<TaskComment>().HasOptional(s => s.Project);
            modelBuilder.Entity<TaskComment>().HasOptional(s => s.CurrentTask).WithMany(g => g.Comments).HasForeignKey(s => s.CurrentTaskId);
            modelBuilder.Entity<Taask>().HasMany(g => g.Comments).WithOptional(s => s.CurrentTask).WillCascadeOnDelete();

            #endregion

            #region TaskRelation

            // A relation belongs to its CurrentTask and cascades with it. The RelationTask it
            // points at is a one-way link without cascade, so a task that other relations point to
            // needs those references cleared before it is deleted.
            modelBuilder.Entity<TaskRelation>().HasOptional(s => s.RelationTask);
            modelBuilder.Entity<TaskRelation>().HasOptional(s => s.CurrentTask).WithMany(g => g.TaskRelations).HasForeignKey(s => s.CurrentTaskId);
            modelBuilder.Entity<Taask>().HasMany(g => g.TaskRelations).WithOptional(s => s.CurrentTask).WillCascadeOnDelete();

            #endregion

            #region TaskAcceptanceCriteria

            modelBuilder.Entity<TaskAcceptanceCriteria>().HasOptional(s => s.CurrentTask).WithMany(g => g.AcceptanceCriterias).HasForeignKey(s => s.CurrentTaskId);
            modelBuilder.Entity<Taask>().HasMany(g => g.AcceptanceCriterias).WithOptional(s => s.CurrentTask).WillCascadeOnDelete();

            #endregion

            #region ProjectVersion

            // Both ends configure the same association and neither enables cascade. Unlike
            // sprints, versions are therefore not deleted with their project. Tasks link to
            // versions through a separate join table.
            modelBuilder.Entity<ProjectVersion>().HasOptional(s => s.Project).WithMany(g => g.Versions).HasForeignKey(s => s.ProjectId);
            modelBuilder.Entity<Project>().HasMany(g => g.Versions).WithOptional(s => s.Project);
            modelBuilder.Entity<ProjectVersion>().HasMany<Taask>(t => t.BelongsToTasks).WithMany(a => a.Versions).Map(
                cs =>
                {
                    cs.MapLeftKey("VersionsRefId");
                    cs.MapRightKey("BelongsToTasksRefId");
                    cs.ToTable("VersionsBelongsToTask");
                });

            #endregion

            #region ProjectSprint

            // Sprints cascade from the project. Deleting a sprint removes its SprintsBelongsToTask
            // rows but keeps the tasks.
            modelBuilder.Entity<ProjectSprint>().HasOptional(s => s.Project).WithMany(g => g.Sprints).HasForeignKey(s => s.ProjectId);
            modelBuilder.Entity<Project>().HasMany(g => g.Sprints).WithOptional(s => s.Project).WillCascadeOnDelete();
            modelBuilder.Entity<ProjectSprint>().HasMany<Taask>(t => t.BelongsToTasks).WithMany(a => a.Sprints).Map(
                cs =>
                {
                    cs.MapLeftKey("SprintsRefId");
                    cs.MapRightKey("BelongsToTasksRefId");
                    cs.ToTable("SprintsBelongsToTask");
                });

            #endregion

            #region TaskHistory

            // Task history has no foreign-key property and is deleted together with its task.
            modelBuilder.Entity<TaskHistory>().HasOptional(s => s.CurrentTask).WithMany(g => g.History);
            modelBuilder.Entity<Taask>().HasMany(g => g.History).WithOptional(s => s.CurrentTask).WillCascadeOnDelete();

            #endregion

            #region Opinion

            // Poll, opinion, answer and voted member form a cascade chain. Deleting a poll with 2
            // opinions, each with 3 answers, each with 4 voters, removes 2+6+24 = 32 child rows
            // along with the poll.
            modelBuilder.Entity<Opinion>().HasOptional(s => s.OpinionPoll).WithMany(g => g.Opinions).HasForeignKey(s => s.OpinionPollId);
            modelBuilder.Entity<OpinionPoll>().HasMany(g => g.Opinions).WithOptional(s => s.OpinionPoll).WillCascadeOnDelete();

            #endregion

            #region OpinionAnswer

            modelBuilder.Entity<OpinionAnswer>().HasOptional(s => s.Opinion).WithMany(g => g.Answers).HasForeignKey(s => s.OpinionId);
            modelBuilder.Entity<Opinion>().HasMany(g => g.Answers).WithOptional(s => s.Opinion).WillCascadeOnDelete();

            #endregion

            #region OpinionVotedMember

            modelBuilder.Entity<OpinionVotedMember>().HasOptional(s => s.OpinionAnswer).WithMany(g => g.VotedMembers).HasForeignKey(s => s.OpinionAnswerId);
            modelBuilder.Entity<OpinionAnswer>().HasMany(g => g.VotedMembers).WithOptional(s => s.OpinionAnswer).WillCascadeOnDelete();
            // The voter is a one-way user reference and does not cascade.
            modelBuilder.Entity<OpinionVotedMember>().HasOptional(s => s.VotedByUser);

            #endregion

            #region UserEMailAccount

            // Left column BelongsToUsersRefId holds User keys. EmailAccountRefId holds
            // EmailAccount keys.
            modelBuilder.Entity<User>().HasMany(s => s.EmailAccounts).WithMany(c => c.BelongsToUsers).Map(cs =>
            {
                cs.MapLeftKey("BelongsToUsersRefId");
                cs.MapRightKey("EmailAccountRefId");
                cs.ToTable("BelongsToUsersEmailAccount");
            });

            #endregion

            #region Email

            // Creator and folder are one-way references. Folders form their own tree through a
            // nullable ParentEmailFolderId, with no cascade.
            modelBuilder.Entity<EmailAccount>().HasOptional(s => s.CreatedBy);
            modelBuilder.Entity<EmailAccount>().HasOptional(s => s.EmailFolder);
            modelBuilder.Entity<EmailFolder>().HasOptional(x => x.Parent).WithMany(x => x.Children).HasForeignKey(x => x.ParentEmailFolderId);

            // Permissions, messages and signatures cascade from the account, and attachments
            // cascade from the message. Deleting an account therefore removes its messages and,
            // through them, their attachments.
            modelBuilder.Entity<EmailAccountPermission>().HasOptional(s => s.EmailAccount).WithMany(g => g.Permissions).HasForeignKey(s => s.EmailAccountId);
            modelBuilder.Entity<EmailAccount>().HasMany(g => g.Permissions).WithOptional(s => s.EmailAccount).WillCascadeOnDelete();
            modelBuilder.Entity<EmailAccountPermission>().HasOptional(s => s.User);


            modelBuilder.Entity<EmailMessage>().HasOptional(s => s.EmailAccount).WithMany(g => g.EmailMessages).HasForeignKey(s => s.EmailAccountId);
            modelBuilder.Entity<EmailAccount>().HasMany(g => g.EmailMessages).WithOptional(s => s.EmailAccount).WillCascadeOnDelete();

            modelBuilder.Entity<AttachmentEmail>().HasOptional(s => s.CurrentEmailMessage).WithMany(g => g.Attachments).HasForeignKey(s => s.CurrentEmailMessageId);
            modelBuilder.Entity<EmailMessage>().HasMany(g => g.Attachments).WithOptional(s => s.CurrentEmailMessage).WillCascadeOnDelete();

            modelBuilder.Entity<EmailAccountSignature>().HasOptional(s => s.EmailAccount).WithMany(g => g.Signatures).HasForeignKey(s => s.EmailAccountId);
            modelBuilder.Entity<EmailAccount>().HasMany(g => g.Signatures).WithOptional(s => s.EmailAccount).WillCascadeOnDelete();

            // A contact has two separate links to User. CurrentUser is a single reference that
            // cascades, so a user's contacts go with the user. OwnsContacts is a many-to-many, and
            // OwnsEmailsRefId holds User keys.
            modelBuilder.Entity<Contact>().HasOptional(s => s.CurrentUser).WithMany(g => g.Contacts).HasForeignKey(s => s.CurrentUserId);
            modelBuilder.Entity<User>().HasMany(g => g.Contacts).WithOptional(s => s.CurrentUser).WillCascadeOnDelete();

            modelBuilder.Entity<User>().HasMany<Contact>(t => t.OwnsContacts).WithMany(a => a.OwnsEmails).Map(
                cs =>
                {
                    cs.MapLeftKey("OwnsEmailsRefId");
                    cs.MapRightKey("OwnsContactsRefId");
                    cs.ToTable("OwnsEmailsOwnsContacts");
                });

            #endregion

            #region Calender
            // The organizer is a one-way reference. Participants are kept in UserMeeting, so being
            // organizer and being a participant are stored separately.
            modelBuilder.Entity<Meeting>().HasOptional(s => s.Organizer);

            modelBuilder.Entity<User>().HasMany<Meeting>(s => s.Meetings).WithMany(c => c.BelongsToUsers).Map(cs =>
            {
                cs.MapLeftKey("UserRefId");
                cs.MapRightKey("MeetingRefId");
                cs.ToTable("UserMeeting");
            });

            modelBuilder.Entity<MeetingGuest>().HasOptional(s => s.Meeting).WithMany(g => g.Guests);
            // Deleting a meeting deletes its guests.
            modelBuilder.Entity<Meeting>().HasMany(g => g.Guests).WithOptional(s => s.Meeting).WillCascadeOnDelete(true);

            // Calendar permissions are linked to users twice: many-to-many through
            // UserCalendarPermission, and as one-way User and Creator references.
            modelBuilder.Entity<User>().HasMany(s => s.CalendarPermissions).WithMany(c => c.BelongsToUsers).Map(cs =>
            {
                cs.MapLeftKey("UserRefId");
                cs.MapRightKey("CalendarPermissionRefId");
                cs.ToTable("UserCalendarPermission");
            });

            modelBuilder.Entity<CalendarPermission>().HasOptional(s => s.User);
            modelBuilder.Entity<CalendarPermission>().HasOptional(s => s.Creator);

            // Meeting is the configured entity, so the left column RoomRefId stores Meeting keys
            // and MeetingRefId stores room keys.
            modelBuilder.Entity<Meeting>().HasMany(s => s.Rooms).WithMany(c => c.Meetings).Map(cs =>
            {
                cs.MapLeftKey("RoomRefId");
                cs.MapRightKey("MeetingRefId");
                cs.ToTable("RoomMeeting");
            });

            modelBuilder.Entity<AttachmentMeeting>().HasOptional(s => s.CurrentMeeting).WithMany(g => g.Attachments).HasForeignKey(s => s.CurrentMeetingId);
            // Meeting attachments are deleted with their meeting.
            modelBuilder.Entity<Meeting>().HasMany(g => g.Attachments).WithOptional(s => s.CurrentMeeting).WillCascadeOnDelete();

            #endregion

            #region User-Applikation

            // Left column MemberRefId holds User keys, and the right column holds Applikation
            // keys.
            modelBuilder.Entity<User>().HasMany<Applikation>(t => t.MemberInApplications).WithMany(a => a.Members).Map(
                cs =>
                {
                    cs.MapLeftKey("MemberRefId");
                    cs.MapRightKey("MemberInApplicationsRefId");
                    cs.ToTable("MembersMemberInApplication");
                });

            #endregion

            #region User-Password

            // The same membership layout for PasswordKey: the User key is on the left and the
            // PasswordKey key is on the right.
            modelBuilder.Entity<User>().HasMany<PasswordKey>(t => t.MemberInPasswords).WithMany(a => a.Members).Map(
                cs =>
                {
                    cs.MapLeftKey("MemberRefId");
                    cs.MapRightKey("MemberInPasswordsRefId");
                    cs.ToTable("MembersMemberInPassword");
                });

            #endregion
        }
    }
}
