/*
 * Lets a user build one opinion question with its answers and save it into the opinion poll whose
 * GuidID matches _pathOpinionPollGuid, then rebuilds the list of that poll's opinions with vote
 * counts, result text and a CSV summary. Answers are collected in the AnswerModels collection
 * through the add, edit and delete handlers and copied into OpinionAnswer objects only when the
 * opinion is saved. The save handler either updates the opinion named by IdOfEditedOpinion or
 * appends to or creates the poll, and then calls InitializeOpinionPollModels. Each database call
 * is waited on synchronously.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Database.Interfaces;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using Caldaria.WorkOrganizer.Common.Plugins;
using Caldaria.WorkOrganizer.UserInterface.Common.Models;
using Caldaria.WorkOrganizer.UserInterface.Models.OpinionPoll;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Caldaria.WorkOrganizer.UserInterface.Common.UserControls.DocumentViewer
{
  /// <summary>
  /// Interaction logic for DocumentViewerUC.xaml
  /// </summary>
  public partial class DocumentViewerUC : UserControl
  {
    /// <summary>
    /// Clears the old collection before replacing it, so anything still bound to the old instance
    /// sees it empty rather than stale.
    /// </summary>
    private void InitializeShowResultTypes()
    {
      _showResultTypes?.Clear();
      var st = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(ShowResultType), false));
      _showResultTypes = st;
    }

    public ObservableCollection<EnumEnumerationMember> AnswerCountTypes
    {
      get
      {
        // Lazily creates an empty collection, so the combo box can bind before
        // InitializeAnswerCountTypes supplies the enum members.
        if (_answerCountTypes == null)
        {
          _answerCountTypes = new ObservableCollection<EnumEnumerationMember>();
        }
        return _answerCountTypes;
      }
    }

    private void InitializeAnswerCountTypes()
    {
      _answerCountTypes?.Clear();
      var st = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(AnswerCountType), false));
      _answerCountTypes = st;
    }

    public ObservableCollection<EnumEnumerationMember> AnswerTypes
    {
      get
      {
        if (_answerTypes == null)
        {
          _answerTypes = new ObservableCollection<EnumEnumerationMember>();
        }
        return _answerTypes;
      }
    }

    /// <summary>
    /// Same pattern as the other initializers, filled with the members of AnswerType.
    /// </summary>
    private void InitializeAnswerTypes()
    {
      _answerTypes?.Clear();
      var st = new ObservableCollection<EnumEnumerationMember>(Helper.GetEnumValues(typeof(AnswerType), false));
      _answerTypes = st;
    }

    private void AddNewAnswerButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // Parsing the selected value needs a selected answer type, because a null SelectedValue has
      // no ToString to call.
      string answer = _documentViewerUC.AnswerTextBox.Text;
      object answerType = _documentViewerUC.AnswerTypeComboBox.SelectedValue;
      AnswerModel vm = new AnswerModel()
      {
        AnswerName = answer,
        AnswerType = (AnswerType)Enum.Parse(typeof(AnswerType), answerType.ToString())
      };
      AnswerModels.Add(vm);
      _documentViewerUC.AnswersListBox.ItemsSource = AnswerModels;
      _documentViewerUC.AnswerTextBox.Text = "";
      // Resets the input fields so the next answer starts empty with the first answer type.
      _documentViewerUC.AnswerTypeComboBox.SelectedItem = AnswerTypes.FirstOrDefault();
    }

    private void Button_Click_DeleteOpinion(object sender, System.Windows.RoutedEventArgs e)
    {
      var button = sender as Button;
      if (button != null)
        if (button.DataContext != null)
        {
          var answerModel = button.DataContext as AnswerModel;
          if (answerModel != null)
          {
            // Removal works because the sorted copy returned by AnswerModels holds the same
            // AnswerModel instances that the list box rows use as their DataContext.
            AnswerModels.Remove(answerModel);
            _documentViewerUC.AnswersListBox.ItemsSource = AnswerModels;
          }
        }
    }
    
    private AnswerModel SelectedAnswerModel { get; set; }
    private void Button_Click_EditOpinion(object sender, System.Windows.RoutedEventArgs e)
    {
      var button = sender as Button;
      if (button != null)
        if (button.DataContext != null)
        {
          var answerModel = button.DataContext as AnswerModel;
          if (answerModel != null)
          {
            // Swaps the add button for the edit button so the fields now act on the chosen answer
            // instead of creating a new one.
            _documentViewerUC.AddNewAnswerButton.Visibility = System.Windows.Visibility.Collapsed;
            _documentViewerUC.EditAnswerButton.Visibility = System.Windows.Visibility.Visible;
            SelectedAnswerModel = answerModel;
            _documentViewerUC.AnswerTextBox.Text = answerModel.AnswerName;
            // Finds the combo box member whose Value parses to the answer's AnswerType, or no
            // selection if none matches.
            _documentViewerUC.AnswerTypeComboBox.SelectedItem = AnswerTypes.Where(x => (AnswerType)Enum.Parse(typeof(AnswerType), x.Value.ToString()) == answerModel.AnswerType).FirstOrDefault();
          }
        }
    }

    private void SaveEditAnswerButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // Restores the add mode that Button_Click_EditOpinion turned off.
      _documentViewerUC.AddNewAnswerButton.Visibility = System.Windows.Visibility.Visible;
      _documentViewerUC.EditAnswerButton.Visibility = System.Windows.Visibility.Collapsed;
      // SelectedAnswerModel is set by Button_Click_EditOpinion, which also makes this button
      // visible. The edit changes that object in place.
      SelectedAnswerModel.AnswerName = _documentViewerUC.AnswerTextBox.Text;
      SelectedAnswerModel.AnswerType = (AnswerType)Enum.Parse(typeof(AnswerType), _documentViewerUC.AnswerTypeComboBox.SelectedValue.ToString());
      // Reassigning ItemsSource gives the list box a newly sorted copy, so a renamed answer moves
      // to its new position.
      _documentViewerUC.AnswersListBox.ItemsSource = AnswerModels;
      _documentViewerUC.AnswerTextBox.Text = string.Empty;
      _documentViewerUC.AnswerTypeComboBox.SelectedItem = AnswerTypes.FirstOrDefault();
    }

    private void Button_Click_SaveOpinion(object sender, System.Windows.RoutedEventArgs e)
    {
      // Validation order is a non-blank question first, then at least one answer, and only one
      // error is logged per click.
      if (string.IsNullOrEmpty(_documentViewerUC.QuestionTextBox.Text.Trim()))
      {
        _log.Error("The question name can not be null",true);
      }
      else if (AnswerModels != null && AnswerModels.Count == 0)
      {
        _log.Error("The opinion needs answers", true);
      }
      else
      {
        // The wait cursor covers the blocking database calls and is cleared at the end of this
        // branch.
        Mouse.OverrideCursor = Cursors.Wait;
        var opinion = new Opinion();
        opinion.AnswerCountType = (AnswerCountType)Enum.Parse(typeof(AnswerCountType), _documentViewerUC.AnswerCountTypeComboBox.SelectedValue.ToString());
        opinion.ShowResultType = (ShowResultType)Enum.Parse(typeof(ShowResultType), _documentViewerUC.ShowResultOpinionAllOrOnlyCreator.SelectedValue.ToString());
        opinion.CreatedDate = DateTime.Now;
        opinion.OpinionPrivacyType = (OpinionPrivacyType)Enum.Parse(typeof(OpinionPrivacyType), _documentViewerUC.OpinionPrivacyTypeComboBox.SelectedValue.ToString());
        // A new opinion always starts with Ordinal 0 and the current local time.
        opinion.Ordinal = 0;
        opinion.QuestionName = _documentViewerUC.QuestionTextBox.Text;
        opinion.Answers = GetAnswers(AnswerModels);
        // When editing, the stored opinion keeps its own CreatedDate and Ordinal, and only the
        // settings, question and answer list are overwritten.
        if (OpinionIsEdited)
        {
          var opinionOldAnswers = _manageDatabase.GetOpinionAsync(IdOfEditedOpinion,false).Result;
          opinionOldAnswers.AnswerCountType = opinion.AnswerCountType;
          opinionOldAnswers.ShowResultType = opinion.ShowResultType;
          opinionOldAnswers.OpinionPrivacyType = opinion.OpinionPrivacyType;
          opinionOldAnswers.QuestionName = opinion.QuestionName;
          opinionOldAnswers.QuestionName = opinion.QuestionName;
          // The old answers are replaced by the newly built OpinionAnswer objects, so any votes
          // attached to the old answer objects no longer appear on this opinion.
          opinionOldAnswers.Answers.Clear();
          opinionOldAnswers.Answers = opinion.Answers;
          _manageDatabase.UpdateOpinionAsync(opinionOldAnswers).Wait();
        }
        else
        {
          // Polls are matched on GuidID equal to _pathOpinionPollGuid, and the first match is
          // used.
          var opinionPoll= _manageDatabase.GetOpinionPollsAsync(false).Result.Where(x => x.GuidID == _pathOpinionPollGuid).FirstOrDefault();
          if (opinionPoll != null)
          {
            var opinions = opinionPoll.Opinions;
            opinions.Add(opinion);
            _manageDatabase.UpdateOpinionPollAsync(opinionPoll).Wait();
          }
          else
          {
            // No poll exists for this GuidID yet, so one is created with a new random GUID and
            // this opinion as its first entry.
            var newOpinionPoll = new OpinionPoll();
            newOpinionPoll.GuidID = _pathOpinionPollGuid;
            newOpinionPoll.GUID = Guid.NewGuid();
            newOpinionPoll.Opinions.Add(opinion);
            _manageDatabase.AddOpinionPollAsync(newOpinionPoll).Wait();
          }
        }
        // Switches back from the editor to the list and reloads it so the saved opinion appears.
        _documentViewerUC.AddDeleteOpinionGroupBox.Visibility = System.Windows.Visibility.Collapsed;
        _documentViewerUC.OpinionsGroupBox.Visibility = System.Windows.Visibility.Visible;
        InitializeOpinionPollModels();
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>
    /// Copies only the name and type of each answer, and null or empty input gives an empty list.
    /// </summary>
    private List<OpinionAnswer> GetAnswers(ObservableCollection<AnswerModel> answerModels)
    {
      var answers = new List<OpinionAnswer>();
      if (answerModels != null)
        if (answerModels.Count > 0)
        {
          foreach (var item in answerModels)
          {
            answers.Add(new OpinionAnswer() { AnswerName = item.AnswerName, AnswerType = item.AnswerType });
          }
        }
      return answers;
    }

    public ObservableCollection<AnswerModel> AnswerModels
    {
      // Every read returns a new collection, so callers that keep an earlier reference do not see
      // later additions.
      get
      {
        if (_answerModel == null)
        {
          _answerModel = new ObservableCollection<AnswerModel>();
        }
        else
        {
          // Re-sorts by AnswerName on each access, so answers named "b" and "a" come back as "a",
          // "b".
          _answerModel = new ObservableCollection<AnswerModel>(
                  _answerModel.OrderBy(x => x.AnswerName)
                  .ToList());
        }
        return _answerModel;
      }
    }

    private void InitializeOpinionPollModels()
    {
      // The CSV starts with a header line, and each opinion later adds "question;;tooltip text"
      // plus a newline.
      CSVwithOpinions = "Question;Voted members" + Environment.NewLine;
      Mouse.OverrideCursor = Cursors.Wait;
      this.OpinionPollModels.Clear();
      int index = 0;
      // The poll is found in the full list without the flag and then loaded again by ID with the
      // second argument true, and that reload supplies the Opinions used below.
      var opinion = _manageDatabase.GetOpinionPollsAsync(false).Result.Where(x => x.GuidID == _pathOpinionPollGuid).FirstOrDefault();
      if (opinion != null)
        opinion = _manageDatabase.GetOpinionPollAsync(opinion.ID, true).Result;
      // The lock button's Tag is true only for an existing closed poll, and false when there is no
      // poll or it is open.
      if (opinion != null && opinion.OpinionPollIsClosed)
      {
        _documentViewerUC.LockUnlockOpinionPollButtonName.Tag = true;
      }
      else
      {
        _documentViewerUC.LockUnlockOpinionPollButtonName.Tag = false;
      }
      if (opinion != null)
        if (opinion.Opinions != null)
          if (opinion.Opinions.Count > 0)
          {
            foreach (var item in opinion.Opinions)
            {
              CSVwithOpinions = CSVwithOpinions + item.QuestionName + ";;" + GetCountOfAllDistinctVotedMembersToolTipText(item.Answers) + Environment.NewLine;
              // Index counts from 0 in the order of opinion.Opinions, and CreatedDate must have a
              // value because Value is read directly.
              this.OpinionPollModels.Add(new OpinionModel()
              {
                ID = item.ID,
                CreatedDate = item.CreatedDate.Value,
                QuestionName = item.QuestionName,
                OpinionPrivacyType = item.OpinionPrivacyType,
                ShowResultType = item.ShowResultType,
                ResultPartIsVisible = GetResultPartIsVisible(item.ShowResultType),
                AnswerCountType = item.AnswerCountType,
                CountOfAllVotedMembers = GetCountOfAllVotedMembers(item.Answers),
                CountOfAllDistinctVotedMembers = GetCountOfAllDistinctVotedMembers(item.Answers),
                CountOfAllDistinctVotedMembersToolTipText = GetCountOfAllDistinctVotedMembersToolTipText(item.Answers),
                TextToShowAfterVotedOnTextOrNumber = GetTextToShowAfterVotedOnTextOrNumber(item.Answers, item.OpinionPrivacyType),
                UserCanEditOpinion = UserCanSeeEditOrAddButtons,
                Answers = new ObservableCollection<OpinionAnswer>(item.Answers),
                AnswersModels = new ObservableCollection<AnswerModel>(GetAnswerModels(item.Answers, GetCountOfAllVotedMembers(item.Answers),item.OpinionPrivacyType)),
                UserVotedYet = GetUserVotedYet(item.Answers, _applicationAgent.CurrentUserID, opinion.OpinionPollIsClosed),
                Index = index++
              });
            }
          }
      _documentViewerUC.OpinionPollListBox.ItemsSource = OpinionPollModels;
      Mouse.OverrideCursor = null;
    }

    /// <summary>
    /// Results show for everyone with ResultVisibleForAll, only to users allowed to edit with
    /// ResultVisibleOnlyForCreator, and are hidden for any other value.
    /// </summary>
    private bool GetResultPartIsVisible(ShowResultType showResultType)
    {
      bool showResult = false;
      if (showResultType == ShowResultType.ResultVisibleForAll)
      {
        return true;
      }
      else
      if (showResultType == ShowResultType.ResultVisibleOnlyForCreator)
      {
        if (this.UserCanSeeEditOrAddButtons == true)
        {
          return true;
        }
      }
      return showResult;
    }

    /// <summary>
    /// Builds one text block: text votes are listed as "text | ", and number votes without a
    /// CommonKey as "number | ", with the voter's name in brackets when the opinion is NotAnonym.
    /// </summary>
    private string GetTextToShowAfterVotedOnTextOrNumber(ICollection<OpinionAnswer> answers, OpinionPrivacyType opinionPrivacyType)
    {
      string answerText = "";
      string votedMembersText = "";
      string votedMembersTextNumber = "";
      foreach (var answer in answers)
      {
        // For each answer this queries every voted member and then loads each matching member by
        // ID, which costs one call per vote.
        IEnumerable<OpinionVotedMember> imageCollection = _manageDatabase.GetOpinionVotedMembersAsync(false).Result.Where(x => x.OpinionAnswerId == answer.ID);
        imageCollection.ToList().ForEach(x => x = _manageDatabase.GetOpinionVotedMemberAsync(x.ID, true).Result);
        if (answer.AnswerType == AnswerType.Text)
        {
          foreach (var votedMember in answer.VotedMembers)
          {
            var firstNameLastName = "";
            if (opinionPrivacyType== OpinionPrivacyType.NotAnonym)
            {
              firstNameLastName = $"({votedMember.FirstNameLastName })";
            }
            votedMembersText = votedMembersText + votedMember.Text + firstNameLastName + " | ";
          }
        }
        if (answer.AnswerType == AnswerType.Number)
        {
          foreach (var votedMember in answer.VotedMembers.Where(x=>string.IsNullOrEmpty(x.CommonKey)))
          {
            var firstNameLastName = "";
            if (opinionPrivacyType == OpinionPrivacyType.NotAnonym)
            {
              firstNameLastName = $"({votedMember.FirstNameLastName })";
            }
            votedMembersTextNumber += $"{votedMember.Number}{firstNameLastName} | ";
          }
          // Number votes that share a CommonKey are summed per key, so two votes under key K with
          // 2 and 3 give "K:5 | ", followed by both voters' names when not anonymous.
          List<(string Name, double Total, IEnumerable<string> TotalVotedMember)> sums = answer.VotedMembers.Where(x => !string.IsNullOrEmpty(x.CommonKey))
         .GroupBy(ol => ol.CommonKey)
         .Select(grp => (Name: grp.Key, Total: grp.Sum(ex => ex.Number),
                          Store: grp.Select(x => x.FirstNameLastName))).ToList();
          foreach (var item in sums)
          {
            var firstNameLastName = "";
            if (opinionPrivacyType == OpinionPrivacyType.NotAnonym)
            {
              firstNameLastName = $"({string.Join(",", item.TotalVotedMember)})";
            }
            votedMembersTextNumber += $"{item.Name}:{item.Total}{firstNameLastName} | ";
          }
        }
      }

      // The text votes come first and then a newline and the number votes, and if the text part is
      // blank only the number part is returned.
      answerText = !string.IsNullOrEmpty(votedMembersText.Trim()) ? votedMembersText + Environment.NewLine + votedMembersTextNumber : votedMembersTextNumber;
      return answerText;
    }

    /// <summary>
    /// Adds up VotedMembers.Count across all answers, so answers with 2 and 3 votes give 5, and a
    /// voter on several answers is counted once per answer.
    /// </summary>
    private int GetCountOfAllVotedMembers(ICollection<OpinionAnswer> answers)
    {
      var total = 0;
      foreach (var answer in answers)
      {
        IEnumerable<OpinionVotedMember> imageCollection = _manageDatabase.GetOpinionVotedMembersAsync(false).Result.Where(x => x.OpinionAnswerId == answer.ID); imageCollection.ToList().ForEach(x => x = _manageDatabase.GetOpinionVotedMemberAsync(x.ID, true).Result);
        total += answer.VotedMembers.Count;
      }
      return total;
    }
  }
}
