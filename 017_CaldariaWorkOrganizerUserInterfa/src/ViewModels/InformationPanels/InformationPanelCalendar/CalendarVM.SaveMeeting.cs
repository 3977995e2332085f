/*
 * Checks a meeting's guest and email strings and copies an edited MeetingModel onto a Meeting
 * entity, either updating an existing meeting or building and storing a new one. The recipient
 * fields are plain strings split on semicolons and spaces. Guest and room tokens have the form
 * text, underscore, numeric ID, and the ID after the underscore is used to load users and rooms
 * through _manageDatabaseMeetingContext. The update path and the add path both hold _lock while
 * they rebuild guests, owning users and rooms. Both then create the meeting's attachment folder
 * and sync attachment files with EmailAttachmentModels. The calendar owner in SelectedCalendarUser
 * gets special handling: when listed as a guest, the owner is set to Accepted if IsFreeRoomOrGuest
 * reports the time range free.
 */
using GalaSoft.MvvmLight.CommandWpf;
using MvvmDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Mail;
using System.Security.AccessControl;
using Caldaria.WorkOrganizer.Common.OperationHelper.Types;
using Caldaria.WorkOrganizer.CommonLayout.Database.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.UserInterface.Interfaces.InformationPanels.InformationPanelCalendar;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using System.IO;
using Caldaria.WorkOrganizer.UserInterface.Models.Email;
using Caldaria.WorkOrganizer.UserInterface.Models.Calendar;
using System.Windows.Threading;
using PropertyChanged;
using Caldaria.WorkOrganizer.BusinessLayout.Synchronization.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Constants;
using Caldaria.WorkOrganizer.CommonLayout.Helpers;

namespace Caldaria.WorkOrganizer.UserInterface.ViewModels.InformationPanels.InformationPanelCalendar
{
    internal partial class CalendarVM : BaseMvvmViewModel, ICalendarVM, IDataSynchronizationObserver
    {
        #region Business Logic

        private bool ValidateEmailMessage(MeetingModel responseEmailProxyMessageModel)
        {
            var valid = true;
            //Validate also sendToListString
            if (!string.IsNullOrEmpty(responseEmailProxyMessageModel.CcListString?.Trim()))
            {
                var distinctSendToList = responseEmailProxyMessageModel.CcListString?.Split(new char[] { ';', ' ' }).ToList().Distinct();

                var sendToListString = "";

                if (distinctSendToList != null && distinctSendToList.Count() > 0)
                {
                    foreach (var item in distinctSendToList)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            if (IsValidEmail(item))
                            {
                                sendToListString += " " + item + " ";
                            }
                            else
                            {
                                sendToListString += " /*" + item + "*/ ";
                                _log.Error("The email: is wrong:" + item + " ", true);
                                valid = false;
                            }
                        }
                    }
                }

                // The rebuilt string replaces the user's input even when every token is valid, so
                // ';' separators become spaces. PropertyChangedTrigger tells the bound view to
                // refresh the field.
                CurrentMeetingModel.CcListString = sendToListString ?? "";
                CurrentMeetingModel.PropertyChangedTrigger(nameof(CurrentMeetingModel.CcListString));
            }

            return valid;
        }

        /// <summary>
        /// Follows the same steps as ValidateEmailMessage, but checks the parameter's ToListString
        /// with IsValidGuestFormat and writes the marked-up result to
        /// CurrentMeetingModel.ToListString.
        /// </summary>
        private bool ValidateGuestsMessage(MeetingModel responseEmailProxyMessageModel)
        {
            var valid = true;
            //Validate also sendToListString
            if (!string.IsNullOrEmpty(responseEmailProxyMessageModel.ToListString?.Trim()))
            {
                var distinctSendToList = responseEmailProxyMessageModel.ToListString?.Split(new char[] { ';', ' ' }).ToList().Distinct();

                var sendToListString = "";

                if (distinctSendToList != null && distinctSendToList.Count() > 0)
                {
                    foreach (var item in distinctSendToList)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            if (IsValidGuestFormat(item))
                            {
                                sendToListString += " " + item + " ";
                            }
                            else
                            {
                                sendToListString += " /*" + item + "*/ ";
                                _log.Error("The guest format: is wrong:" + item + " ", true);
                                valid = false;
                            }
                        }
                    }
                }

                CurrentMeetingModel.ToListString = sendToListString ?? "";
                CurrentMeetingModel.PropertyChangedTrigger(nameof(CurrentMeetingModel.ToListString));
            }

            return valid;
        }

        /// <summary>
        /// Returns true as soon as one token of ToListString passes IsValidGuestFormat. Invalid
        /// tokens are ignored rather than failing the check, so "x;guest_5" counts as having a
        /// guest. Unlike the two validators above, it does not rewrite the model.
        /// </summary>
        private bool MeetingHasAtLeasOneGuest(MeetingModel responseEmailProxyMessageModel)
        {
            bool meetingHasAtLeastOneGuest = false;

            if (!string.IsNullOrEmpty(responseEmailProxyMessageModel.ToListString?.Trim()))
            {
                var guestsList = responseEmailProxyMessageModel.ToListString?.Split(new char[] { ';', ' ' }).ToList().Distinct();

                if (guestsList != null && guestsList.Count() > 0)
                {
                    foreach (var item in guestsList)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            if (IsValidGuestFormat(item))
                            {
                                meetingHasAtLeastOneGuest = true;
                                break;
                            }
                        }
                    }
                }
            }

            return meetingHasAtLeastOneGuest;
        }

        /// <summary>
        /// Accepts a token only when splitting on '_' gives exactly two parts and the second part
        /// parses as a long. "guest_42" passes. "a_b_42" (three parts), "guest_" (empty ID) and
        /// "guest_x1" fail. The first part is not checked, so "_42" also passes.
        /// </summary>
        public bool IsValidGuestFormat(string guestFormatt)
        {
            bool check = false;
            
            var guestUserIdSeparated = guestFormatt.Split(new char[] { '_' });

            if (guestUserIdSeparated.Length == 2)
            {
                var id = guestUserIdSeparated[1];

                if (!string.IsNullOrEmpty(id))
                {
                    check = (long.TryParse(id, out long result)); ;
                    return check; 
                }
            }

            return false;
        }

        public bool IsValidEmail(string email)
        {
            if (email.IndexOf("@") > 0)
            {
                try
                {
                    MailAddress e = new(email);
                    return e.Address == email; //if the email syntax is wrong, the result will be always false eg. name@maildomain@com
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the editable fields from the model onto the existing entity, then rebuilds
        /// guests, owning users and rooms from the model strings, and last ensures the attachment
        /// folder and syncs attachments. A change to the time range or to the room string sets
        /// changed. That marks the meeting MeetingEdited and resets retained guests so they have to
        /// decide again.
        /// </summary>
        private Meeting MapUpdateMeeting(Meeting meetingToUpdate, MeetingModel currentMeetingModel)
        {
            lock (_lock)
            {
                //Check if meeting should be updated or if it should be send new for decision
                var changed = false;

                meetingToUpdate.Subject = currentMeetingModel.Subject;
                meetingToUpdate.Description = currentMeetingModel.Description;
                // UpdatedDate is set to local time on every save through this path.
                meetingToUpdate.UpdatedDate = DateTime.Now;
                meetingToUpdate.Private = currentMeetingModel.Private;
                meetingToUpdate.IsRemoteMeeting = currentMeetingModel.IsRemoteMeeting;


                // This comparison must run before the fields are overwritten below, or it would
                // always see equal values. BccListString is the room string that is stored in
                // RoomOrLocation. Changes to Subject, Description or guests alone do not set
                // changed.
                if (meetingToUpdate.From != currentMeetingModel.From || meetingToUpdate.To != currentMeetingModel.To
                    ||  currentMeetingModel.BccListString != meetingToUpdate.RoomOrLocation)
                {
                    changed = true;
                }
                
                meetingToUpdate.MessageType = currentMeetingModel.MessageType;
                meetingToUpdate.From = currentMeetingModel.From;
                meetingToUpdate.To = currentMeetingModel.To;
                meetingToUpdate.MeetingPriority = currentMeetingModel.MeetingPriority;
                meetingToUpdate.ReminderInMinutes = currentMeetingModel.ReminderInMinutes;
                // In the model, CcListString carries plain email addresses and is stored as
                // ToEmails. BccListString carries room tokens and is stored as RoomOrLocation.
                // ToListString carries guest tokens.
                meetingToUpdate.ToEmails = currentMeetingModel.CcListString;
                meetingToUpdate.RoomOrLocation = currentMeetingModel.BccListString;
                meetingToUpdate.ToListGuestsString = currentMeetingModel.ToListString;
                

                // A fresh list means the guest collection is rebuilt entirely from the parsed
                // tokens below.
                meetingToUpdate.Guestsss = new List<GuestMeeting>();

                // Parses CurrentMeetingModel.ToListString, not the parameter. Whitespace tokens
                // are dropped before Distinct, so "guest_3; guest_3 guest_7" becomes ["guest_3",
                // "guest_7"].
                var distinctGuestsList = CurrentMeetingModel.ToListString?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();

                if (distinctGuestsList != null && distinctGuestsList.Count() > 0)
                {
                    // Collects the model guests whose UserID matches the ID part of some token, so
                    // the guests dropped from the string can be found with Except below.
                    List<GuestMeeting> guestsCurrentModelWhichAreStillInCurrentModelGusts = new();
                    
                    foreach (var emailModel in currentMeetingModel.Guests)
                    {
                        foreach (var item in distinctGuestsList)
                        {
                            var guestUserIdSeparated = item.Split(new char[] { '_' });

                            // The ID is compared as text against UserID.ToString(). Because of
                            // that, "guest_007" would not match UserID 7.
                            var userID = guestUserIdSeparated[1];

                            if (!string.IsNullOrEmpty(userID))
                            {
                                if (emailModel.UserID.ToString() == userID)
                                {
                                    guestsCurrentModelWhichAreStillInCurrentModelGusts.Add(emailModel);
                                }
                            }
                        }                
                    }

                    // Model guests whose ID no longer appears in the guest string.
                    var guestsInDatabasWhichAreNotInCurrentModelGuests = currentMeetingModel.Guests?.Except(guestsCurrentModelWhichAreStillInCurrentModelGusts).ToList();                 

                    if (guestsInDatabasWhichAreNotInCurrentModelGuests != null && guestsInDatabasWhichAreNotInCurrentModelGuests.Count > 0)
                    {
                        //remove the guests which are not in meeting model
                        foreach (var item in guestsInDatabasWhichAreNotInCurrentModelGuests)
                        {
                            meetingToUpdate.Guestsss.Remove(item);
                        }
                    }

                    // For each token there are three cases. A model guest with that ID is added
                    // again, and its decision is reset if changed. The owner, when not yet a
                    // guest, is added as Accepted or InProgress depending on the free check. Any
                    // other new ID is added as InProgress.
                    foreach (var item in distinctGuestsList)
                    {
                        var guestUserIdSeparated = item.Split(new char[] { '_' });

                        var userID = guestUserIdSeparated[1];

                        if (!string.IsNullOrEmpty(userID))
                        {
                            var existingGuest = currentMeetingModel.Guests.FirstOrDefault(x => x.UserID.ToString() == userID);

                            if (existingGuest != null)
                            {
                                //update the guest
                                if (!meetingToUpdate.Guestsss.Contains(existingGuest))
                                {
                                    // When the times or rooms changed, every retained guest goes
                                    // back to InProgress. The owner is the exception: the owner is
                                    // set to Accepted only if the free check passes, and otherwise
                                    // keeps the earlier decision.
                                    if (changed)
                                    {
                                        //there was a change in meeting -> set MeetingMessageType to MeetingEdited
                                        CurrentMeetingModel.MessageType = meetingToUpdate.MessageType = MeetingMessageType.MeetingEdited;

                                        // Compares the token ID as text with the owner's ID.
                                        if (userID == SelectedCalendarUser.ID.ToString())
                                        {
                                            var user = _manageDatabaseMeetingContext.GetUser(SelectedCalendarUser.ID);

                                            // Only the owner's meetings that are not deleted and
                                            // not recurring feed the free check, so recurring
                                            // series are not weighed.
                                            var all = user.Meetings.Where(m => m.DeletedDate == null && m.DeleteReason == null
                                                && m.HasRecurringness == false && m.IsDeletedRecurrence == false).ToList();

                                            var isFree = IsFreeRoomOrGuest(currentMeetingModel.From, currentMeetingModel.To, all);

                                            if (isFree)
                                            {
                                                existingGuest.DecisionType = MeetingDecisionType.Accepted;
                                            }                                                
                                        }
                                        else
                                        {
                                            existingGuest.DecisionType = MeetingDecisionType.InProgress;
                                        }
                                    }

                                    meetingToUpdate.Guestsss.Add(existingGuest);
                                }
                            }
                            else
                            {
                                // The owner is listed in the string but is not among the model
                                // guests, so a new GuestMeeting is created for the owner.
                                if (userID == SelectedCalendarUser.ID.ToString())
                                {
                                    //change the DecisionType only at the existing user, which is the current user of the application (the calendar owner)
                                    var user = _manageDatabaseMeetingContext.GetUser(SelectedCalendarUser.ID);

                                    var all = user.Meetings.Where(m => m.DeletedDate == null && m.DeleteReason == null 
                                        && m.HasRecurringness == false && m.IsDeletedRecurrence == false ).ToList();

                                    var isFree = IsFreeRoomOrGuest(currentMeetingModel.From, currentMeetingModel.To, all);

                                    if (isFree)
                                    {
                                        //if current user is free, set the decision type: Accept, and add to meeting as guest
                                        GuestMeeting guestMeeting = new()
                                        {
                                            UserID = SelectedCalendarUser.ID,
                                            ReminderInMinutes = currentMeetingModel.ReminderInMinutes,
                                            DecisionType = MeetingDecisionType.Accepted,
                                            MeetingId = meetingToUpdate.ID,
                                            IsBusinessTravel = currentMeetingModel.IsBusinessTravel
                                        };

                                        // MeetingId is set from the existing entity's ID because
                                        // this meeting is already stored.
                                        meetingToUpdate.Guestsss.Add(guestMeeting);
                                    }
                                    else
                                    {
                                        //if the user is not free, change the Decision from not free to no decision, so that he can decide what he wants

                                        GuestMeeting guestMeeting = new()
                                        {
                                            UserID = SelectedCalendarUser.ID,
                                            ReminderInMinutes = currentMeetingModel.ReminderInMinutes,
                                            DecisionType = MeetingDecisionType.InProgress,
                                            MeetingId = meetingToUpdate.ID,
                                            IsBusinessTravel = currentMeetingModel.IsBusinessTravel
                                        };

                                        meetingToUpdate.Guestsss.Add(guestMeeting);
                                    }
                                }
                                else
                                {
                                    //new guest
                                    GuestMeeting guestMeeting = new()
                                    {
                                        UserID = Convert.ToInt64(userID),
                                        ReminderInMinutes = currentMeetingModel.ReminderInMinutes,
                                        DecisionType = MeetingDecisionType.InProgress,
                                        MeetingId = meetingToUpdate.ID,
                                        IsBusinessTravel = currentMeetingModel.IsBusinessTravel
                                    };

                                    // Every other new guest starts as InProgress and has to
                                    // decide, whatever their calendar shows.
                                    meetingToUpdate.Guestsss.Add(guestMeeting);
                                }
                            }
                        }
                    }
                }

                // Owning users are rebuilt from the guest tokens, the owner included, one GetUser
                // result per token that splits into exactly two parts.
                meetingToUpdate.BelongsToUsers = new List<User>();
                if (distinctGuestsList != null && distinctGuestsList.Count() > 0)
                {
                    foreach (var item in distinctGuestsList)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            var guestUserIdSeparated = item.Split(new char[] { '_' });

                            if (guestUserIdSeparated.Length == 2)
                            {
                                var userID = guestUserIdSeparated[1];
                                var user = _manageDatabaseMeetingContext.GetUser(Convert.ToInt64(userID));
                                meetingToUpdate.BelongsToUsers.Add(user);
                            }
                        }
                    }
                }

                // Room tokens come from BccListString in the same name_ID form, for example
                // "roomA_12". A room that GetRoomAsync returns as null is skipped.
                var distinctRoomsList = CurrentMeetingModel.BccListString?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();

                meetingToUpdate.Rooms = new Collection<Room>();
                if (distinctRoomsList != null && distinctRoomsList.Count() > 0)
                {
                    foreach (var item in distinctRoomsList)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            var roomAndIdSeparated = item.Split(new char[] { '_' });

                            if (roomAndIdSeparated.Length == 2)
                            {
                                var roomID = roomAndIdSeparated[1];

                                // .Result blocks until the lookup completes, and it does so while
                                // _lock is held.
                                var room = _manageDatabaseMeetingContext.GetRoomAsync(Convert.ToInt64(roomID), false).Result;

                                if (room != null)
                                {
                                    meetingToUpdate.Rooms.Add(room);
                                }
                            }
                        }
                    }
                }

                // The folder has to exist before the attachment sync copies new files into its
                // attachments subfolder.
                CreateCalendarMeetingFolderStructure(meetingToUpdate.ID);
                UpdateCopyMeetingAttachmentsToFolderAndWriteRelativePathToDatabase(meetingToUpdate);

                return meetingToUpdate;
            }
        }

        /// <summary>
        /// Builds a new Meeting with the from and to arguments, not the model's From and To, and
        /// makes the owner the Organizer. It saves the meeting to get an ID, then creates the
        /// folder, copies attachments and saves again so the attachment changes are stored. Returns
        /// the new meeting ID.
        /// </summary>
        private long AddNewMeetingIntoDatabase(MeetingModel currentMeetingModel, DateTime from, DateTime to)
        {
            lock (_lock)
            {
                // Reloads the owner from the database, so the Organizer and the free check below
                // use the stored user and that user's meetings.
                SelectedCalendarUser = _manageDatabaseMeetingContext.GetUser(SelectedCalendarUser.ID);

                Meeting newMeeting = new Meeting();

                newMeeting.Subject = currentMeetingModel.Subject;
                newMeeting.Description = currentMeetingModel.Description;
                newMeeting.CreatedDate = DateTime.Now;
                newMeeting.UpdatedDate = DateTime.Now;

                newMeeting.MessageType = currentMeetingModel.MessageType;
                newMeeting.Organizer = SelectedCalendarUser;
                newMeeting.Private = currentMeetingModel.Private;
                newMeeting.IsRemoteMeeting = currentMeetingModel.IsRemoteMeeting;
                newMeeting.From = from;
                newMeeting.To = to;
                newMeeting.MeetingPriority = currentMeetingModel.MeetingPriority;
                newMeeting.ReminderInMinutes = currentMeetingModel.ReminderInMinutes;
                newMeeting.ToEmails = currentMeetingModel.CcListString;
                newMeeting.RoomOrLocation = currentMeetingModel.BccListString;
                newMeeting.ToListGuestsString = currentMeetingModel.ToListString;
                
                // Makes sure a list exists, whether or not the entity constructor creates one.
                if (newMeeting.Guestsss == null)
                {
                    newMeeting.Guestsss = new List<GuestMeeting>();
                }

                // Parses the guest string the same way as the update path: whitespace dropped,
                // repeats removed.
                var distinctGuestsList = CurrentMeetingModel.ToListString?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
                if (distinctGuestsList != null && distinctGuestsList.Count() > 0)
                {
                    foreach (var item in distinctGuestsList)
                    {
                        var guestUserIdSeparated = item.Split(new char[] { '_' });

                        var userID = guestUserIdSeparated[1];

                        if (!string.IsNullOrEmpty(item))
                        {
                            // The owner is recognized by comparing the token's ID text with the
                            // owner's ID.
                            if (userID == SelectedCalendarUser.ID.ToString())
                            {
                                //change the DecisionType only at the user, which is the current user of the application (the calendar owner)
                                var user = _manageDatabaseMeetingContext.GetUser(SelectedCalendarUser.ID);

                                var all = user.Meetings.Where(m => m.DeletedDate == null && m.DeleteReason == null
                                    && m.HasRecurringness == false && m.IsDeletedRecurrence == false).ToList();

                                // The free check uses the from and to arguments of this call.
                                var isFree = IsFreeRoomOrGuest(from, to, all);

                                // These GuestMeeting entries carry no MeetingId, because the
                                // meeting gets its ID only when AddMeetingAsync returns below.
                                if (isFree)
                                {
                                    //if current user is free, set the decision type: Accept, and add to meeting as guest
                                    newMeeting.Guestsss.Add(new GuestMeeting()
                                    {
                                        UserID = SelectedCalendarUser.ID,
                                        ReminderInMinutes = currentMeetingModel.ReminderInMinutes,
                                        DecisionType = MeetingDecisionType.Accepted,
                                    });
                                }
                                else
                                {
                                    //if the user is not free, change the Decision from not free to no decision, so that he can decide what he wants
                                    newMeeting.Guestsss.Add(new GuestMeeting()
                                    {
                                        UserID = user.ID,
                                        ReminderInMinutes = currentMeetingModel.ReminderInMinutes,
                                        DecisionType = MeetingDecisionType.InProgress,
                                    });
                                }
                            }
                            else
                            {
                                //new guest                          
                                var user = _manageDatabaseMeetingContext.GetUser(Convert.ToInt64(userID));

                                // Other guests are loaded by ID and always start as InProgress.
                                newMeeting.Guestsss.Add(new GuestMeeting()
                                {
                                    UserID = user.ID,
                                    ReminderInMinutes = currentMeetingModel.ReminderInMinutes,
                                    DecisionType = MeetingDecisionType.InProgress,
                                });
                            }
                        }
                    }
                }

                if (newMeeting.BelongsToUsers == null)
                {
                    newMeeting.BelongsToUsers = new Collection<User>();
                }

                // Every guest token, the owner's included, adds its user to BelongsToUsers.
                if (distinctGuestsList != null && distinctGuestsList.Count() > 0)
                {
                    foreach (var item in distinctGuestsList)
                    {
                        var guestUserIdSeparated = item.Split(new char[] { '_' });

                        var userID = guestUserIdSeparated[1];

                        if (!string.IsNullOrEmpty(item))
                        {
                            var user = _manageDatabaseMeetingContext.GetUser(Convert.ToInt64(userID));
                            newMeeting.BelongsToUsers.Add(user);
                        }
                    }
                }

                // Room tokens are parsed as in MapUpdateMeeting, and rooms not found are skipped.
                var distinctRoomsList = CurrentMeetingModel.BccListString?.Split(new char[] { ';', ' ' }).ToList().Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();

                if (newMeeting.Rooms == null)
                {
                    newMeeting.Rooms = new Collection<Room>();
                }

                if (distinctRoomsList != null && distinctRoomsList.Count() > 0)
                {
                    foreach (var item in distinctRoomsList)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            var roomAndIdSeprarated = item.Split(new char[] { '_' });

                            if (roomAndIdSeprarated.Length == 2)
                            {
                                var roomID = roomAndIdSeprarated[1];
                                var room = _manageDatabaseMeetingContext.GetRoomAsync(Convert.ToInt64(roomID), false).Result;
                                if (room != null)
                                {
                                   newMeeting.Rooms.Add(room);
                                }
                            }
                        }
                    }
                }

                // AddMeetingAsync returns the new ID. .Result blocks until the insert completes,
                // so the folder below can be named after that ID.
                var meetindID = _manageDatabaseMeetingContext.AddMeetingAsync(newMeeting).Result;

                CreateCalendarMeetingFolderStructure(meetindID);
                // The folder is created first so the copy has somewhere to go. UpdateMeetingAsync
                // then stores the meeting again with whatever the copy step wrote onto it.
                CopyMeetingAttachmentsToFolderAndWriteRelativePathToDatabase(newMeeting);
                _manageDatabaseMeetingContext.UpdateMeetingAsync(newMeeting).Wait();

                return meetindID;
            }
        }

        /// <summary>
        /// Resolves the main calendar-meeting directory, then the per-meeting directory from
        /// GetPathToCalendarMeetingDirectory, then the attachments subfolder under it. Nothing is
        /// created when the per-meeting path is null.
        /// </summary>
        private void CreateCalendarMeetingFolderStructure(long meetingID)
        {
            var pathMainDict = _applicationAgent.PathToCalendarMeetingMainDirectoryName("");

            string pathMeetingDirName = GetPathToCalendarMeetingDirectory(pathMainDict, meetingID);

            if (pathMeetingDirName != null)
            {
                string documentsDirName = Path.Combine(pathMeetingDirName, Constants.CALENDARMEETINGS_FOLDER_ATTACHMENTS);

                CreateDocumentsDirectory(documentsDirName);
            }
        }

        /// <summary>
        /// Syncs attachments with EmailAttachmentModels. Stored attachments that are no longer
        /// listed are deleted from disk and database, and entries marked IsNewAttachment are copied
        /// in and recorded. Any exception ends the whole sync and is shown to the user.
        /// </summary>
        private void UpdateCopyMeetingAttachmentsToFolderAndWriteRelativePathToDatabase(Meeting meeting)
        {
            try
            {
                if (meeting.Attachments == null)
                {
                    meeting.Attachments = new List<AttachmentMeeting>();
                }

                // The main directory and the per-meeting directory are resolved the same way as in
                // CreateCalendarMeetingFolderStructure, so files land in the folder it created.
                var pathMainDict = _applicationAgent.PathToCalendarMeetingMainDirectoryName("");

                string pathMeetingDirName = GetPathToCalendarMeetingDirectory(pathMainDict, meeting.ID);

                if (pathMeetingDirName != null)
                {
                    string documentsDirName = Path.Combine(pathMeetingDirName, Constants.CALENDARMEETINGS_FOLDER_ATTACHMENTS);

                    string guid = "";
                    string destPath = "";
                    string extension = ".html";

                    //removed Attachments
                    var forRemovingAttachments = meeting.Attachments.Where(p => EmailAttachmentModels.Any(l => l.IsNewAttachment == false && p.Path == l.PathWithGuid)).ToList(); //Attachments in db, which are kept
                    var attachmentsToDelete = meeting.Attachments.Except(forRemovingAttachments).ToList(); // only Attachments in db, which are to be deleted

                    // An empty EmailAttachmentModels list means every stored attachment is
                    // removed.
                    if (EmailAttachmentModels != null && EmailAttachmentModels.Count == 0)
                    {
                        attachmentsToDelete = meeting.Attachments.ToList();
                    }

                    // A stored attachment is kept when a model entry that is not new has a
                    // PathWithGuid equal to its relative Path. For example, stored "abc.pdf"
                    // survives only if a model entry with IsNewAttachment false has PathWithGuid
                    // "abc.pdf".
                    foreach (var attachment in attachmentsToDelete)
                    {
                        // Failures while deleting files are swallowed, so the attachment is still
                        // removed from the meeting and the database.
                        try { 
                            string removedAttachmentPath = Path.Combine(documentsDirName, attachment.Path);
                            CommonHelper.DeleteFilesOfDirectory(removedAttachmentPath);
                        }
                        catch (Exception) { }
                                   
                        meeting.Attachments.Remove(attachment);
                        // Wait blocks until the database delete finishes, before the next
                        // attachment is handled.
                        _manageDatabaseMeetingContext.DeleteAttachmentMeetingAsync(attachment.ID).Wait();
                    }

                    //added Attachments
                    foreach (var attachment in EmailAttachmentModels)
                    {
                        // Entries that are not new are already on disk and recorded, so only new
                        // ones are copied.
                        if (!attachment.IsNewAttachment)
                        {
                            continue;
                        }

                        // A new file is stored under a fresh GUID name with the original
                        // extension. For example, "plan.pdf" becomes "<guid>.pdf" in the
                        // attachments folder, and the original file name is kept in Name.
                        extension = Path.GetExtension(attachment.Path);
                        guid = Guid.NewGuid().ToString();

                        //INFO: HIER ALLE DOKUMENTE REINKOPIEREN!!!

                        destPath = Path.Combine(documentsDirName, guid + extension);

                        // File.Copy without overwrite throws if the target exists. A missing
                        // source also throws, which ends the whole sync in the outer catch and
                        // leaves the files copied so far in place.
                        File.Copy(attachment.Path, destPath);

                        var att = new AttachmentMeeting()
                        {
                            Name = Path.GetFileName(attachment.Path),
                            FileType = GetDefaultFileTypeIfFileTypeIsAnother(destPath),
                            Path = guid + extension, //relative path with guid
                            CurrentMeetingId = meeting.ID,
                            CreatedDate = DateTime.Now,
                            UpdatedDate = DateTime.Now

                        };

                        // The new database ID is used to read the stored entity back, and that
                        // entity, not the local att object, is added to meeting.Attachments.
                        var attachmentMeetingId = _manageDatabaseMeetingContext.AddAttachmentMeetingAsync(att).Result;

                        var attachmentMeeting = _manageDatabaseMeetingContext.GetAttachmentMeetingAsync(attachmentMeetingId, false).Result;
                        meeting.Attachments.Add(attachmentMeeting);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message, true);
            }
        }


        #endregion
    }
}
