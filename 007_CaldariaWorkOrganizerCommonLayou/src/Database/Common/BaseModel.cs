/*
 * Gives every derived model a shared set of columns: two metadata strings, a Guid, and three spare
 * slots each of DateTime, string, double and bool. Each property is mapped by a Column attribute
 * to a column of the same name. Because the class is abstract, it is only used through subclasses.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Caldaria.WorkOrganizer.CommonLayout.Database.Interfaces;

namespace Caldaria.WorkOrganizer.CommonLayout.Database.Common
{
    public abstract class BaseModel : IBaseModel
    {
        #region IBaseModel

        [Column("MetaData")]
        public String MetaData { get; set; }

        [Column("CustomMetaData")]
        public String CustomMetaData { get; set; }

        [Column("GUID")]
        public Guid GUID { get; set; }

        /// <summary>
        /// The date slots are nullable and start as null. The double and bool slots below are not
        /// nullable and start as 0 and false, so an unset number cannot be told apart from a stored
        /// zero.
        /// </summary>
        [Column("DataTimeValue1")]
        public DateTime? DataTimeValue1 { get; set; }

        [Column("DataTimeValue2")]
        public DateTime? DataTimeValue2 { get; set; }

        [Column("DataTimeValue3")]
        public DateTime? DataTimeValue3 { get; set; }

        [Column("StringValue1")]
        public String StringValue1 { get; set; }

        [Column("StringValue2")]
        public String StringValue2 { get; set; }

        [Column("StringValue3")]
        public String StringValue3 { get; set; }

        [Column("DoubleValue1")]
        public double DoubleValue1 { get; set; }

        [Column("DoubleValue2")]
        public double DoubleValue2 { get; set; }

        [Column("DoubleValue3")]
        public double DoubleValue3 { get; set; }

        [Column("BoolValue1")]
        public bool BoolValue1 { get; set; }

        [Column("BoolValue2")]
        public bool BoolValue2 { get; set; }

        [Column("BoolValue3")]
        public bool BoolValue3 { get; set; }

        #endregion

    }
}
