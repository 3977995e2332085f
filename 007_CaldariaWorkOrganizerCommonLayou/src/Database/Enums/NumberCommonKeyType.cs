/*
 * Numbered, symbol and state keys whose Description strings all share the Binder.Enums prefix;
 * every value is implicit and consecutive from 0.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Enums
{
    public enum NumberCommonKeyType
    {
        /// <summary>
        /// Null is 0, so One to Nine take the values 1 to 9 and each digit name matches its number.
        /// </summary>
        [Description("Binder.Enums.Null")]
        Null = 0,
        [Description("Binder.Enums.One")]
        One,
        [Description("Binder.Enums.Two")]
        Two,
        [Description("Binder.Enums.Three")]
        Three,
        [Description("Binder.Enums.Four")]
        Four,
        [Description("Binder.Enums.Five")]
        Five,
        [Description("Binder.Enums.Six")]
        Six,
        [Description("Binder.Enums.Seven")]
        Seven,
        [Description("Binder.Enums.Eight")]
        Eight,
        [Description("Binder.Enums.Nine")]
        Nine,

        /// <summary>
        /// HashTag continues the count at 10, Smiley is 15 and Code 16, and the three state members
        /// end the list at 17 to 19; inserting a member above any of them shifts every later value.
        /// </summary>
        [Description("Binder.Enums.HashTag")]
        HashTag,

        [Description("Binder.Enums.Question")]
        Question,

        [Description("Binder.Enums.Exclamation")]
        Exclamation,

        [Description("Binder.Enums.Like")]
        Like,

        [Description("Binder.Enums.Dislike")]
        Dislike,

        [Description("Binder.Enums.Smiley")]
        Smiley,

        [Description("Binder.Enums.Code")]
        Code,

        [Description("Binder.Enums.OpenState")]
        OpenState,

        [Description("Binder.Enums.InProgressState")]
        InProgressState,

        [Description("Binder.Enums.ClosedState")]
        ClosedState
    }
}
