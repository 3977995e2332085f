/*
 * Maps one selectable answer of an Opinion to the OpinionAnswers table. The Opinion navigation,
 * stored under the column name OpinionPoll, and OpinionId both point back to the question.
 * VotedMembers holds the OpinionVotedMember rows tied to this answer and starts as an empty set.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("OpinionAnswers")]
    public class OpinionAnswer : BaseModel
    {
        public OpinionAnswer()
        {
            VotedMembers = new HashSet<OpinionVotedMember>();
        }

        [Column("ID"), Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("AnswerName")]
        public string AnswerName { get; set; }

        [Column("AnswerType")]
        public AnswerType AnswerType { get; set; }

        [Column("OpinionId")]
        public long? OpinionId { get; set; }

        [Column("OpinionPoll")]
        public Opinion Opinion { get; set; }

        public virtual ICollection<OpinionVotedMember> VotedMembers { get; set; }
    }
}
