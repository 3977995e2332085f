/*
 * Holds one opinion poll question with its answers, vote counts and the current user's voting
 * state. UserVotedYet switches between the voting part and the results part through two opposite
 * flags. AnswerCountType maps to a short text showing how many answers may be picked. Derived
 * values are computed on each read and signalled by the setters of the values they read. Guid,
 * CreatedDate, OpinionPrivacyType and the internally set properties signal nothing.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using System;
using System.Collections.ObjectModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models.OpinionPoll
{
    public class OpinionModel : BaseViewModel
    {
        private string _questionName;
        private bool _userVotedYet;
        private int _countOfAllAnswers;
        private int _countOfAllVotedMembers;
        private string _textToShowAfterVotedOnTextOrNumber;
        private AnswerCountType _answerCountType;
        private int _countOfAllDistinctVotedMembers;
        private string _countOfAllDistinctVotedMembersToolTipText;
        private bool _resultPartIsVisible;
        public long ID { get; internal set; }
        public string QuestionName
        {
            get { return _questionName; }
            set { _questionName = value; this.OnPropertyChanged("QuestionName"); }
        }
        public int CountOfAllVotedMembers
        {
            get { return _countOfAllVotedMembers; }
            // Stores a total supplied from outside; nothing in this class computes it from Answers
            // or AnswersModels.
            set { _countOfAllVotedMembers = value; this.OnPropertyChanged("CountOfAllVotedMembers"); }
        }
        public int CountOfAllDistinctVotedMembers
        {
            get { return _countOfAllDistinctVotedMembers; }
            set { _countOfAllDistinctVotedMembers = value;this.OnPropertyChanged("CountOfAllDistinctVotedMembers"); }
        }
        public string CountOfAllDistinctVotedMembersToolTipText
        {
            get { return _countOfAllDistinctVotedMembersToolTipText; }
            set { _countOfAllDistinctVotedMembersToolTipText = value;this.OnPropertyChanged("CountOfAllDistinctVotedMembersToolTipText"); }
        }
        public string Guid { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool UserVotedYet
        {
            get { return _userVotedYet; }
            // VotedPartEnabled and VotedResultViewPartEnabled both read this flag, so its setter
            // signals them too. Exactly one of the two is true at any time.
            set { _userVotedYet = value; this.OnPropertyChanged("UserVotedYet"); this.OnPropertyChanged("VotedPartEnabled");
                this.OnPropertyChanged("VotedResultViewPartEnabled");
            }
        }
        public bool ResultPartIsVisible
        {
            get { return _resultPartIsVisible; }
            set { _resultPartIsVisible = value; this.OnPropertyChanged("ResultPartIsVisible"); }
        }
        public bool VotedPartEnabled
        {
            get { return !UserVotedYet ; }
        }
        public bool VotedResultViewPartEnabled
        {
            get { return UserVotedYet; }
        }
        public string TextToShowAfterVotedOnTextOrNumber
        {
            get { return _textToShowAfterVotedOnTextOrNumber; }
            // Also signals ShowTextToShowAfterVotedOnTextOrNumber, which tests this text.
            set { _textToShowAfterVotedOnTextOrNumber = value; this.OnPropertyChanged("TextToShowAfterVotedOnTextOrNumber");this.OnPropertyChanged("ShowTextToShowAfterVotedOnTextOrNumber"); }
        }
        public bool ShowTextToShowAfterVotedOnTextOrNumber
        {
            get
            {
                // Null, empty and whitespace-only text all give false. For example, "  " trims to
                // "", and a null text stays null through ?. before the test.
                return !string.IsNullOrEmpty(this.TextToShowAfterVotedOnTextOrNumber?.Trim());
            }
        }
        public OpinionPrivacyType OpinionPrivacyType {  get; set; }
        public AnswerCountType AnswerCountType { 
            get { return _answerCountType; }
            // The answer-count text is mapped from this value, so the setter signals it as well.
            set { _answerCountType = value;this.OnPropertyChanged("AnswerCountType"); OnPropertyChanged("PossibleAnswerCountText"); } 
        }
        public string PossibleAnswerCountText
        {
            get
            {
                string answerText = "";
                // Each fixed count maps to its number in brackets with a leading space, ready to
                // append to other text; for example, TwoAnswers gives " (2)". ManyAnswers and any
                // value not listed give " (n)".
                switch (AnswerCountType)
                {
                    case AnswerCountType.OneAnswer:
                        answerText = " (1)";
                        break;
                    case AnswerCountType.TwoAnswers:
                        answerText = " (2)";
                        break;
                    case AnswerCountType.ThreeAnswers:
                        answerText = " (3)";
                        break;
                    case AnswerCountType.FourAnswers:
                        answerText = " (4)";
                        break;
                    case AnswerCountType.FiveAnswers:
                        answerText = " (5)";
                        break;
                    case AnswerCountType.ManyAnswers:
                        answerText = " (n)";
                        break;
                    default:
                        answerText = " (n)";
                        break;
                }
                return answerText;
            }
        }
        /// <summary>
        /// Answers holds OpinionAnswer items and AnswersModels holds AnswerModel items. Both start
        /// empty, and this class does not keep the two in step.
        /// </summary>
        public ObservableCollection<OpinionAnswer> Answers { get; set; } = new ObservableCollection<OpinionAnswer>();
        public ObservableCollection<AnswerModel> AnswersModels { get; set; } = new ObservableCollection<AnswerModel>();
        public bool UserCanEditOpinion
        {
            // UserCanEditOpinion, Index and ShowResultType can be set only from this assembly, and
            // setting them signals nothing.
            get; internal set;
        }
        public int Index { get; internal set; }
        public ShowResultType ShowResultType { get; internal set; }
    }
}
