/*
 * Maps one question of an opinion poll to the Opinions table, with its text, privacy,
 * result-visibility and answer-count settings, and the creating user's id. OpinionPollId and the
 * OpinionPoll navigation link it to its poll, whose Opinions collection holds it. Answers holds
 * the OpinionAnswer rows offered for the question. The constructor only creates the empty Answers
 * set; CreatedDate is nullable and stays null until assigned.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("Opinions")]
    public class Opinion : BaseModel
    {
        public Opinion()
        {
            Answers = new HashSet<OpinionAnswer>();
        }

        [Column("ID"), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        /// <summary>
        /// Ordinal is stored as given; nothing in this class orders questions by it.
        /// </summary>
        [Column("Ordinal")]
        public long Ordinal { get; set; }

        [Column("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [Column("QuestionName")]
        public string QuestionName { get; set; }

        [Column("OpinionPrivacyType")]
        public OpinionPrivacyType OpinionPrivacyType { get; set; }

        [Column("ShowResultType")]
        public ShowResultType ShowResultType { get; set; }

        [Column("AnswerCountType")]
        public AnswerCountType AnswerCountType { get; set; }

        [Column("UserCreatorID")]
        public long UserCreatorID { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("OpinionPollId")]
        public long? OpinionPollId { get; set; }

        [Column("OpinionPoll")]
        public OpinionPoll OpinionPoll { get; set; }
        public virtual ICollection<OpinionAnswer> Answers { get; set; }
    }
}
