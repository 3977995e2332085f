using System;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    /// <summary>
    /// One answer of a poll question, saved as XML inside OpinionXml.
    /// </summary>
    [Serializable]
    public class AnswerXml
    {
        public AnswerXml()
        {
        }
    }
}
