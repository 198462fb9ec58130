using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;

namespace Jalnovik.EDS.ExcelAddIn.DataEntityBase
{
    /// <summary>
    /// One entity read from a range: a row, or a row with the rows merged under it.
    /// </summary>
    public class EntityBase
    {
        /// <summary>
        /// X is the entity's first sheet row, Y its last.
        /// </summary>
        public Point RowRange { get; set; }

        public int RowIndex
        {
            get { return RowRange.X; }
        }
    }

    /// <summary>
    /// An entity whose cells without a property of their own are kept by column title.
    /// </summary>
    public class ConfigableEntity : EntityBase
    {
        public SerializableDictionary<string> Data { get; set; } = new SerializableDictionary<string>();
    }

    public class TitleCAEntity : EntityBase
    {
        public string DocumentNo { get; set; }
        public string Expand { get; set; }
    }

    public class InputParameterEntity : EntityBase
    {
        public string Name { get; set; }
        public string DefaultValue { get; set; }
    }

    public class InternalParameterEntity : EntityBase
    {
        public string Name { get; set; }
        public string Expression { get; set; }
    }

    public class FormulaEntity : ConfigableEntity
    {
        public string PropertyName { get; set; }
        public string FormulaDetailLinkupValue { get; set; }
        public bool IsPropFormula { get; set; }
    }

    public class PropTitleRangeEntity : EntityBase
    {
        public string PropId { get; set; }
        public string PropInternalPara { get; set; }
    }

    public class XYTableEntity : EntityBase
    {
        public string XParameter { get; set; }
        public string XValue { get; set; }
        public string YParameter { get; set; }
        public string YValue { get; set; }
    }

    /// <summary>
    /// A table row chosen by condition: one ConditionResult per option row.
    /// </summary>
    public class SubPartInfoBase : EntityBase
    {
        public List<ConditionResult> Condition { get; set; }

        /// <summary>
        /// The data-field ranges tied to this row, by range name.
        /// </summary>
        public SerializableDictionary<ConfigableEntity> DataConfigableRang { get; set; } = new SerializableDictionary<ConfigableEntity>();
    }
}

namespace Jalnovik.EDS.ExcelAddIn.DataEntity.PBom
{
    public class PartInfo : EntityBase
    {
        [Compile]
        public string ComponentNo { get; set; }

        [XmlArrayItem(typeof(SubPartInfo))]
        public List<SubPartInfoBase> PartInfos { get; set; }
    }

    public class SubPartInfo : SubPartInfoBase
    {
        public string ID { get; set; }

        /// <summary>
        /// The rows of a sub-part merged over several rows, one child each; null for a single row.
        /// </summary>
        [XmlIgnore]
        public List<SubPartInfo> SubPartInfoList { get; set; }

        /// <summary>
        /// SubPartInfoList in the XML, where a list would load as empty instead of null.
        /// </summary>
        [XmlArray("SubPartInfoList")]
        public SubPartInfo[] SubPartInfoArray
        {
            get { return SubPartInfoList?.ToArray(); }
            set { SubPartInfoList = value?.ToList(); }
        }
    }
}
