/*
 * Builds the opinion-poll view data for the document viewer and handles its poll buttons. Stored
 * answers and their voters become AnswerModel rows, with voter counts, name and email lists, and
 * tooltip text. Vote, lock/unlock, reset, delete and refresh handlers write through
 * _manageDatabase, then call InitializeOpinionPollModels to rebuild the displayed models, and
 * several then scroll the list back to the opinion they touched, found again by ID.
 * GetAnswerModels appends rows to CSVwithOpinions, which the export handler later writes to a
 * file, so an export holds whatever text model building has gathered so far.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.BusinessLayout.Process.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Models.OpinionPoll;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
    /// <summary>
    /// Interaction logic for DocumentViewerUC.xaml
    /// </summary>
    public partial class DocumentViewerUC : UserControl
    {
        /// <summary>
        /// Merges the VotedMembers of every answer with Union, then groups by FirstNameLastName, so
        /// a person who voted on several answers is counted once. Example: answer A has Ann and Bob
        /// and answer B has Ann, giving groups Ann and Bob and a result of 2. Two different people
        /// with the same display name also count as one.
        /// </summary>
        private int GetCountOfAllDistinctVotedMembers(ICollection<OpinionAnswer> answers)
        {
            var countOfAllVotedMembers = 0;
            var votedMembersFromAllAnswers = new List<OpinionVotedMember>();

            foreach (var answer in answers)
            {
                // Reads every voted member from the store on each pass and keeps those whose
                // OpinionAnswerId matches this answer.
                var votedMembers = _manageDatabase.GetOpinionVotedMembersAsync(false).Result.Where(x => x.OpinionAnswerId == answer.ID);

                votedMembers.ToList().ForEach(x => { x = _manageDatabase.GetOpinionVotedMemberAsync(x.ID, true).Result; });

                // The merged list is built from answer.VotedMembers, the collection carried on the
                // answer object, not from the query result above.
                votedMembersFromAllAnswers = votedMembersFromAllAnswers.Union(answer.VotedMembers.ToList()).ToList();
            }

            var votersByName = votedMembersFromAllAnswers.GroupBy(ol => ol.FirstNameLastName).ToList();
            countOfAllVotedMembers = votersByName.Count;
            return countOfAllVotedMembers;
        }

        /// <summary>
        /// Uses the same name-based merge as GetCountOfAllDistinctVotedMembers but returns display
        /// text instead of a number.
        /// </summary>
        private string GetCountOfAllDistinctVotedMembersToolTipText(ICollection<OpinionAnswer> answers)
        {
            var countOfAllVotedMembers = 0;
            var votedMembersFromAllAnswers = new List<OpinionVotedMember>();

            foreach (var answer in answers)
            {
                var votedMembers = _manageDatabase.GetOpinionVotedMembersAsync(false).Result.Where(x => x.OpinionAnswerId == answer.ID);

                votedMembers.ToList().ForEach(x => { x = _manageDatabase.GetOpinionVotedMemberAsync(x.ID, true).Result; });

                votedMembersFromAllAnswers = votedMembersFromAllAnswers.Union(answer.VotedMembers.ToList()).ToList();
            }

            // Each group is projected to an anonymous object whose ToString gives "{ Name = Ann
            // }".
            var votersByName = votedMembersFromAllAnswers.GroupBy(ol => ol.FirstNameLastName)
                .Select(grp => new { Name = grp.Key }).ToList();
            countOfAllVotedMembers = votersByName.Count;
            // Removing "Name =" leaves the braces, so two voters give "Voted members(2):{  Ann },{
            // Bob }".
            var toolTipText = $"Voted members({countOfAllVotedMembers}):" + string.Join(",", votersByName).Replace("Name =", "");
            return toolTipText;
        }

        /// <summary>
        /// Returns true at the first answer whose VotedMembers holds currentUserID, and false for
        /// null or empty answers. A null currentUserID never equals a stored VotedUserId, so it
        /// gives false.
        /// </summary>
        private bool GetUserVotedYet(ICollection<OpinionAnswer> answers, long? currentUserID,
            bool opinionPollIsClosed)
        {
            // A closed poll returns true without reading answers, so callers see it the same as a
            // poll the user has already voted in.
            if (opinionPollIsClosed)

            {
                return true;
            }
            else
            {
                if (answers != null && answers.Count > 0)
                {
                    foreach (var answer in answers)
                    {
                        var votedMembers =
                            _manageDatabase.GetOpinionVotedMembersAsync(false).Result.Where(x =>
                                x.OpinionAnswerId == answer.ID);

                        votedMembers.ToList()
                            .ForEach(x => { x = _manageDatabase.GetOpinionVotedMemberAsync(x.ID, true).Result; });

                        if (answer.VotedMembers.Any(x => x.VotedUserId == currentUserID))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Makes one AnswerModel per answer in input order, and every model gets the same poll-wide
        /// countOfAllVotedMembers. Voter names appear only when the poll is NotAnonym.
        /// </summary>
        private List<AnswerModel> GetAnswerModels(ICollection<OpinionAnswer> answers, int countOfAllVotedMembers,
            OpinionPrivacyType opinionPrivacyType)
        {
            var answerModels = new List<AnswerModel>();
            if (answers != null && answers.Count > 0)
            {
                foreach (var answe in answers)
                {
                    var votedMembers = _manageDatabase.GetOpinionVotedMembersAsync(false).Result.Where(x =>
                        x.OpinionAnswerId == answe.ID);

                    votedMembers.ToList()
                        .ForEach(x => { x = _manageDatabase.GetOpinionVotedMemberAsync(x.ID, true).Result; });

                    var answerModel = new AnswerModel()
                    {
                        ID = answe.ID,
                        AnswerName = answe.AnswerName,
                        AnswerType = answe.AnswerType,
                        CountOfAllVotedMembers = countOfAllVotedMembers,
                        AllVotedMembersText = GetAllVotedMembersText(answe.VotedMembers, opinionPrivacyType),
                        VotedMembers =
                            new ObservableCollection<OpinionVotedMember>(answe.VotedMembers)
                    };

                    answerModels.Add(answerModel);
                    // Appends one CSV block per answer: name, count text, names and emails on one
                    // line, then the text or number summary computed over all answers, ending with
                    // ";". This method only appends to CSVwithOpinions and never clears it.
                    CSVwithOpinions = CSVwithOpinions + answerModel.AnswerName + " " +
                                      answerModel.AnswerCountToAllAnswersText + "; " + answerModel.AllVotedMembersText +
                                      " " + GetAllVotedMemberEmailsText(answe.VotedMembers, opinionPrivacyType) +
                                      Environment.NewLine +
                                      GetTextToShowAfterVotedOnTextOrNumber(answers, opinionPrivacyType) + ";" +
                                      Environment.NewLine;
                }
            }

            return answerModels;
        }

        /// <summary>
        /// For NotAnonym polls, joins each member's VotedByUser.Email with a trailing ", ", so two
        /// voters give "e1, e2, ". Other privacy types give "". Each member must have VotedByUser
        /// loaded.
        /// </summary>
        private string GetAllVotedMemberEmailsText(ICollection<OpinionVotedMember> votedMembers,
            OpinionPrivacyType opinionPrivacyType)
        {
            var allVotedMembersText = "";
            if (opinionPrivacyType == OpinionPrivacyType.NotAnonym)
            {
                foreach (var votedMemberFirstAndLastName in votedMembers)
                {
                    allVotedMembersText = allVotedMembersText + votedMemberFirstAndLastName.VotedByUser.Email + ", ";
                }
            }

            return allVotedMembersText;
        }

        /// <summary>
        /// Same pattern as the email text but with FirstNameLastName: two voters give "Ann, Bob, ",
        /// and non-NotAnonym polls give "".
        /// </summary>
        private string GetAllVotedMembersText(ICollection<OpinionVotedMember> votedMembers,
            OpinionPrivacyType opinionPrivacyType)
        {
            var allVotedMembersText = "";
            if (opinionPrivacyType == OpinionPrivacyType.NotAnonym)
            {
                foreach (var votedMemberFirstAndLastName in votedMembers)
                {
                    allVotedMembersText = allVotedMembersText + votedMemberFirstAndLastName.FirstNameLastName + ", ";
                }
            }

            return allVotedMembersText;
        }

        /// <summary>
        /// The first read creates an empty collection. Every later read replaces the backing field
        /// with a new collection sorted by QuestionName, so a reference taken from an earlier read
        /// is no longer the current instance.
        /// </summary>
        public ObservableCollection<OpinionModel> OpinionPollModels
        {
            get
            {
                if (_opinionPollModels == null)
                {
                    _opinionPollModels = new ObservableCollection<OpinionModel>();
                }
                else
                {
                    _opinionPollModels = new ObservableCollection<OpinionModel>(_opinionPollModels.OrderBy(x =>
                        x.QuestionName).ToList());
                }

                return _opinionPollModels;
            }
        }

        /// <summary>
        /// Saves the current user's vote on the clicked opinion after AnswerTypeCountValid accepts
        /// the selection. Each selected answer is reloaded, given a new voted member and saved on
        /// its own, so an error partway leaves the earlier answers saved.
        /// </summary>
        private async void Button_Click_SaveVoteOpinion(object sender, RoutedEventArgs e)
        {
            var opinionModel = ((System.Windows.Controls.Button)sender).DataContext as OpinionModel;
            if (opinionModel != null)
            {
                if (AnswerTypeCountValid(opinionModel))
                {
                    foreach (var answerModel in opinionModel.AnswersModels)
                    {
                        if (answerModel.ResultSelectedByUser == true)
                        {
                            var answerWithIdUpdate = _manageDatabase.GetOpinionAnswerAsync(answerModel.ID, false).Result;
                            // CurrentUserID.Value throws InvalidOperationException when no user ID
                            // is set.
                            var user = _manageDatabase.GetUser(_applicationAgent.CurrentUserID.Value);
                            // The new member copies the user's ID, full name and user object, plus
                            // any text, number and common key the user entered for this answer.
                            answerWithIdUpdate.VotedMembers.Add(new OpinionVotedMember()
                            {
                                VotedUserId = (long)_applicationAgent.CurrentUserID,
                                FirstNameLastName = user.FirstName + " " + user.LastName,
                                VotedByUser = user, Result = true,
                                Text = answerModel.TextSelectedByUser, 
                                Number = answerModel.NumberSelectedByUser
                                ,CommonKey = answerModel.CommonKeySelectedByUser
                            });
                            await _manageDatabase.UpdateOpinionAnswerAsync(answerWithIdUpdate);
                        }
                    }

                    // The rebuild creates new model instances, so the opinion to scroll to is
                    // looked up again by ID.
                    InitializeOpinionPollModels();
                    _documentViewerUC.OpinionPollListBox.ScrollIntoView(OpinionPollModels.FirstOrDefault(x =>
                        x.ID == opinionModel.ID));
                }
            }
        }

        /// <summary>
        /// Finds the poll whose GuidID equals _pathOpinionPollGuid, reloads it with the true flag,
        /// flips OpinionPollIsClosed, saves it and rebuilds the view.
        /// </summary>
        private async void LockUnlockOpinionPollButtonClick(object sender, RoutedEventArgs e)
        {
            var theOpinionPoll = _manageDatabase.GetOpinionPollsAsync(false).Result
                .Where(x => x.GuidID == _pathOpinionPollGuid
                ).FirstOrDefault();
            // If no poll has that GuidID, FirstOrDefault gives null and reading its ID throws
            // NullReferenceException.
            theOpinionPoll = _manageDatabase.GetOpinionPollAsync(theOpinionPoll.ID, true).Result;
            theOpinionPoll.OpinionPollIsClosed = !theOpinionPoll.OpinionPollIsClosed;
            await _manageDatabase.UpdateOpinionPollAsync(theOpinionPoll);
            InitializeOpinionPollModels();
        }

        /// <summary>
        /// Reloads all opinions, not just the clicked one, then scrolls back to it by ID.
        /// </summary>
        private void Button_Click_RefreshOneOpinion(object sender, RoutedEventArgs e)
        {
            var opinionModel = ((System.Windows.Controls.Button)sender).DataContext as OpinionModel;
            if (opinionModel != null)
            {
                InitializeOpinionPollModels();
                _documentViewerUC.OpinionPollListBox.ScrollIntoView(
                    OpinionPollModels.FirstOrDefault(x => x.ID == opinionModel.ID));
            }
        }

        private void Button_Click_RefreshOpinions(object sender, RoutedEventArgs e)
        {
            InitializeOpinionPollModels();
        }

        /// <summary>
        /// Clears the voters of each of the opinion's Answers and saves each answer separately
        /// before rebuilding.
        /// </summary>
        private async void Button_Click_ResetOneOpinion(object sender, RoutedEventArgs e)
        {
            var opinionModel = ((System.Windows.Controls.Button)sender).DataContext as OpinionModel;
            if (opinionModel != null)
            {
                foreach (var opinionAnswer in opinionModel.Answers)
                {
                    opinionAnswer.VotedMembers.Clear();
                    await _manageDatabase.UpdateOpinionAnswerAsync(opinionAnswer);
                }

                InitializeOpinionPollModels();
                _documentViewerUC.OpinionPollListBox.ScrollIntoView(
                    OpinionPollModels.FirstOrDefault(x => x.ID == opinionModel.ID));
            }
        }

        private async void Button_Click_DeleteOneOpinion(object sender, RoutedEventArgs e)
        {
            var opinionModel = ((System.Windows.Controls.Button)sender).DataContext as OpinionModel;
            if (opinionModel != null)
            {
                await _manageDatabase.DeleteOpinionAsync(opinionModel.ID);
                InitializeOpinionPollModels();
                _documentViewerUC.OpinionPollListBox.ScrollIntoView(
                    OpinionPollModels.FirstOrDefault(x => x.ID == opinionModel.ID));
            }
        }


        /// <summary>
        /// Loops over the sorted collection returned by the property getter, clearing and saving
        /// the voters of every answer of every opinion.
        /// </summary>
        private async void Button_Click_ResetAllOpinions(object sender, RoutedEventArgs e)
        {
            foreach (var opinionModel_ in OpinionPollModels)
            {
                var opinionModel = opinionModel_ as OpinionModel;
                if (opinionModel != null)
                {
                    foreach (var opinionAnswer in opinionModel.Answers)
                    {
                        opinionAnswer.VotedMembers.Clear();
                        await _manageDatabase.UpdateOpinionAnswerAsync(opinionAnswer);
                    }
                }
            }

            InitializeOpinionPollModels();
        }

        /// <summary>
        /// Writes CSVwithOpinions to a .csv in the user's Personal folder and opens the file
        /// through _manageProcess if it was written. Errors are logged, and the cursor override is
        /// always cleared.
        /// </summary>
        private void Button_Click_ExportAllOpinions(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = 
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // Date parts are not zero-padded, so different dates can give the same digit run;
                // the new GUID keeps each export file name unique.
                var fileName = String.Format($"ExportOpinionsPoolResult_{DateTime.Today.Year}{DateTime.Today.Month}{DateTime.Today.Day}{DateTime.Today.Hour}{DateTime.Today.Minute}{DateTime.Today.Second}{DateTime.Today.Millisecond}_{Guid.NewGuid()}.csv");
                var fileNameAndPath = $"{path}\\{fileName}";
                
                if (WriteToScriptAndSave(fileNameAndPath,
                    CSVwithOpinions))
                {
                    if (System.IO.File.Exists(fileNameAndPath))
                    {
                        _manageProcess.ProcessStart(fileNameAndPath ?? "");
                    }
                }
            }
            catch (Exception exception)
            {
                _log.Error("qq" + exception.Message, true);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Deletes any existing file first so the content replaces it rather than adding to it. A
        /// null path becomes "", and any exception returns false.
        /// </summary>
        bool WriteToScriptAndSave(string pathToSqlQueryName, string description)
        {
            try
            {
                var pathToFile = pathToSqlQueryName ?? "";
                if (System.IO.File.Exists(pathToFile))
                {
                    System.IO.File.Delete(pathToFile);
                }

                _manageProcess.CreateFileIfNotExistAndAddContent(pathToFile, description);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ManyAnswers accepts any count, including zero. OneAnswer needs exactly one selection.
        /// Two to Five accept up to that many, zero included. A failed limit logs a message and
        /// returns false; an unknown type returns false without logging. Example: TwoAnswers with 3
        /// selected logs and fails, while 0 selected passes and the save loop writes nothing.
        /// </summary>
        bool AnswerTypeCountValid(OpinionModel opinionModel)
        {
            if (opinionModel.AnswerCountType == AnswerCountType.ManyAnswers)
            {
                return true;
            }

            // Only entries equal to true are counted as selected.
            var allSelectedItemsCount = opinionModel.AnswersModels.Where(x => x.ResultSelectedByUser == true).Count();
            if (opinionModel.AnswerCountType == AnswerCountType.OneAnswer &&
                allSelectedItemsCount == 1)
            {
                return true;
            }
            else if (opinionModel.AnswerCountType == AnswerCountType.OneAnswer)
            {
                _log.Error($"You can sellect only one answer", true);
                return false;
            }

            if (opinionModel.AnswerCountType == AnswerCountType.TwoAnswers && allSelectedItemsCount <= 2)
            {
                return true;
            }
            else if (opinionModel.AnswerCountType == AnswerCountType.TwoAnswers)
            {
                _log.Error($"You can sellect less than 2 answers", true);
                return false;
            }

            if (opinionModel.AnswerCountType == AnswerCountType.ThreeAnswers && allSelectedItemsCount <= 3)
            {
                return true;
            }
            else if (opinionModel.AnswerCountType == AnswerCountType.ThreeAnswers)
            {
                _log.Error($"You can sellect less than 3 answers", true);
                return false;
            }

            if (opinionModel.AnswerCountType == AnswerCountType.FourAnswers && allSelectedItemsCount <= 4)
            {
                return true;
            }
            else if (opinionModel.AnswerCountType == AnswerCountType.FourAnswers)
            {
                _log.Error($"You can sellect less than 4 answers", true);
                return false;
            }

            if (opinionModel.AnswerCountType == AnswerCountType.FiveAnswers && allSelectedItemsCount <= 5)
            {
                return true;
            }
            else if (opinionModel.AnswerCountType == AnswerCountType.FiveAnswers)
            {
                _log.Error($"You can sellect less than 5 answers", true);
                return false;
            }

            return false;
        }
    }
}
