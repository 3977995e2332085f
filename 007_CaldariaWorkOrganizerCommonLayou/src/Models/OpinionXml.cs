/*
 * Describes one opinion poll question for XML storage: an identifier, ordering number, creation
 * date, question text, description, two enum settings and a list of AnswerXml answers. Enums are
 * written by member name, and string elements marked IsNullable=false are left out of the XML when
 * null.
 */
using Caldaria.WorkOrganizer.CommonLayout.Enums;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    [Serializable]
    public class OpinionXml : IOpinionXml
    {
        List<AnswerXml> _answers = null;

        public OpinionXml()
        {
            // Created here because Answers has no setter; XmlSerializer adds each Answer element
            // to this list when reading.
            _answers = new List<AnswerXml>();
        }

        [XmlElement(IsNullable = false, ElementName = "Guid")]
        public string Guid { get; set; }
        [XmlElement(IsNullable = false, ElementName = "OrdinaryNumber")]
        public long OrdinaryNumber { get; set; }
        [XmlElement(IsNullable = false, ElementName = "CreatedDate")]
        public DateTime CreatedDate { get; set; }
        [XmlElement(IsNullable = false, ElementName = "QuestionName")]
        public string QuestionName { get; set; }
        [XmlElement(IsNullable = false, ElementName = "OpinionPrivacyType")]
        public OpinionPrivacyType OpinionPrivacyType { get; set; }
        [XmlElement(IsNullable = false, ElementName = "AnswerCountType")]
        public AnswerCountType AnswerCountType { get; set; }
        [XmlArray("Answers")]
        [XmlArrayItem(ElementName = "Answer")]
        public List<AnswerXml> Answers
        {
            get { return _answers; }
        }
        [XmlElement(IsNullable = false, ElementName = "Description")]
        public string Description { get; set; }
    }
}
