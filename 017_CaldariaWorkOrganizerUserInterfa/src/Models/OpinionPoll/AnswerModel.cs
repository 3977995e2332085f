/*
 * Holds one answer of an opinion poll: its label, its type, what the current user chose or typed,
 * and the members who voted for it. AnswerType drives flags that show which kind of input fits the
 * answer. The number of VotedMembers measured against CountOfAllVotedMembers drives a percentage
 * text and a bar width. These derived values are computed on each read and are signalled only when
 * AnswerType or CountOfAllVotedMembers is set.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.CommonLayout.Database.Models;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using System;
using System.Collections.ObjectModel;

namespace Caldaria.WorkOrganizer.UserInterface.Models.OpinionPoll
{
    public class AnswerModel : BaseViewModel
    {
        private bool _result;
        private AnswerType _answerType;
        private string _commonKey;
        private string _answerName;
        private string _text;
        private double _number;
        private int _countOfAllVotedMembers;
        private string _allVotedMembersText;
        public int Index { get; internal set; }
        public long ID { get; internal set; }
        public string AnswerName
        {
            get { return _answerName; }
            set { _answerName = value; this.OnPropertyChanged("AnswerName"); }
        }

        public bool ResultSelectedByUser
        {
            get { return _result; }
            // Stores whether the current user picked this answer, and signals only itself.
            set { _result = value; this.OnPropertyChanged("ResultSelectedByUser"); }
        }
        public AnswerType AnswerType
        {
            get { return _answerType; }
            // Each Show flag is a pure test of AnswerType, so the setter signals all four along
            // with the type.
            set { _answerType = value; this.OnPropertyChanged("AnswerType");this.OnPropertyChanged("ShowAnswerName"); this.OnPropertyChanged("ShowTextSelectedByUser"); this.OnPropertyChanged("ShowNumberSelectedByUser"); this.OnPropertyChanged("ShowCommonKeySelectedByUser"); }
        }
        public bool ShowAnswerName
        {
            // True only for AnswerType.YesNo. In the same way, ShowTextSelectedByUser is true only
            // for Text.
            get { if (AnswerType == AnswerType.YesNo) { return true; } else return false; }
        }

        public bool ShowTextSelectedByUser
        {
            get { if (AnswerType == AnswerType.Text) { return true; } else return false; }
        }

        public bool ShowNumberSelectedByUser
        {
            get { if (AnswerType == AnswerType.Number) { return true; } else return false; }
        }

        public bool ShowCommonKeySelectedByUser
        {
            get { if (AnswerType == AnswerType.Number) { return true; } else return false; }
        }
        public string CommonKeySelectedByUser
        {
            get { return _commonKey; }
            set { _commonKey = value; this.OnPropertyChanged("CommonKeySelectedByUser"); }
        }
        public string TextSelectedByUser
        {
            get { return _text; }
            set { _text = value; this.OnPropertyChanged("TextSelectedByUser"); }
        }
        public double NumberSelectedByUser
        {
            get { return _number; }
            set { _number = value; this.OnPropertyChanged("NumberSelectedByUser"); }
        }

        /// <summary>
        /// Read again only when CountOfAllVotedMembers is set, because that setter re-raises the
        /// text and bar properties that use it.
        /// </summary>
        public int CountOfAnswers
        {
            get
            {
                int count = 0;
                count = VotedMembers.Count;
                return count;
            }
        }

        public int CountOfAllVotedMembers
        {
            get { return _countOfAllVotedMembers; }
            // Setting the total signals the percentage text and the bar width, because both divide
            // by it.
            set { _countOfAllVotedMembers = value;this.OnPropertyChanged("CountOfAllVotedMembers"); this.OnPropertyChanged("AnswerCountToAllAnswersText"); OnPropertyChanged("WidthOfAnswerBar"); }
        }
        public string AllVotedMembersText
        {
            get { return _allVotedMembersText; }
            set { _allVotedMembersText = value; this.OnPropertyChanged("AllVotedMembersText"); }
        }
        public string AnswerCountToAllAnswersText
        {
            get
            {
                string result = "";
                double whole = 0;
                // A zero total skips the division and shows 0%. Example: 3 votes out of 7 gives
                // 300.0 / 7 = 42.857, rounded to two places, so the text reads "(3/7) 42.86%".
                if (CountOfAllVotedMembers != 0) { whole = Math.Round((CountOfAnswers * 100.0) / CountOfAllVotedMembers, 2); }
                result = string.Format("({0}/{1}) {2}%", CountOfAnswers, CountOfAllVotedMembers,whole);
                return result;
            }

        }
        public int WidthOfAnswerBar
        {
            get
            {
                int whole = 0;
                int widthOfAnswerBar = 0;
                // Uses integer math throughout. For 3 of 7, 300 / 7 = 42 percent, then 42 * 524 /
                // 100 = 220. A full 100 percent gives 524, and the percentage is truncated before
                // scaling. With a zero total the width stays 0.
                if (CountOfAllVotedMembers != 0) { whole = CountOfAnswers * 100 / CountOfAllVotedMembers; widthOfAnswerBar = (whole * 524) / 100; }
                return widthOfAnswerBar;
            }
        }
        /// <summary>
        /// Starts empty. Adding or removing members changes CountOfAnswers but signals no derived
        /// text; setting CountOfAllVotedMembers is what signals them.
        /// </summary>
        public ObservableCollection<OpinionVotedMember> VotedMembers { get; set; } = new ObservableCollection<OpinionVotedMember>();
    }
}
