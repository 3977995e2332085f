/*
 * Answer count choices; each value is one below the count in its name, so TwoAnswers is 1, and
 * ManyAnswers ends the list at 5.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Enums
{
    public enum AnswerCountType
    {
        [Description("Common.AnswerType.OneAnswer")]
        OneAnswer = 0,
        [Description("Common.AnswerType.TwoAnswers")]
        TwoAnswers,
        [Description("Common.AnswerType.ThreeAnswers")]
        ThreeAnswers,
        [Description("Common.AnswerType.FourAnswers")]
        FourAnswers,
        [Description("Common.AnswerType.FiveAnswers")]
        FiveAnswers,
        [Description("Common.AnswerType.ManyAnswers")]
        ManyAnswers
    }
}
