/*
 * Records one member's vote on an opinion as a row in OpinionVotedMembers. Each row holds the
 * voter's user key and navigation, separate boolean, text and numeric result slots, and an
 * optional link to the chosen OpinionAnswer.
 */
using Caldaria.WorkOrganizer.CommonLayout.Database.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Models
{
    [Table("OpinionVotedMembers")]
    public class OpinionVotedMember : BaseModel
    {
        public OpinionVotedMember()
        {

        }
        [Column("ID")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ID { get; set; }

        [Column("FirstNameLastName")]
        public string FirstNameLastName { get; set; }

        [Column("VotedUserId")]
        public long VotedUserId { get; set; }

        [Column("VotedByUser")]
        public User VotedByUser { get; set; }

        [Column("Result")]
        public bool Result { get; set; }

        [Column("CommonKey")]
        public string CommonKey { get; set; }

        [Column("Text")]
        public string Text { get; set; }

        /// <summary>
        /// Stored as a double, so fractional values such as 2.5 are kept as given.
        /// </summary>
        [Column("Number")]
        public double Number { get; set; }

        /// <summary>
        /// Nullable, so a vote row can exist without any linked OpinionAnswer, for example when
        /// only Result, Text or Number carries the vote.
        /// </summary>
        [Column("OpinionAnswerId")]
        public long? OpinionAnswerId { get; set; }

        [Column("OpinionAnswer")]
        public OpinionAnswer OpinionAnswer { get; set; }

    }

}
