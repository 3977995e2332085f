/*
 * Answer form choices: YesNo 0, Number 1, Text 2, each with a Description key.
 */
using System.ComponentModel;

namespace Caldaria.WorkOrganizer.CommonLayout.Enums
{
    public enum AnswerType
    {
        [Description("Common.AnswerType.YesNo")]
        YesNo = 0,
        [Description("Common.AnswerType.Number")]
        Number,
        [Description("Common.AnswerType.Text")]
        Text
    }
}
