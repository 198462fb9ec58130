using System.Collections.Generic;
using System.Linq;

namespace Jalnovik.EDS.ExcelAddIn.Business.Base.LogicTable
{
    public enum TableType
    {
        /// <summary>
        /// A table read row by row.
        /// </summary>
        Horizontal = 0,

        /// <summary>
        /// The vertical PBOM table whose merged rows are split into one option each.
        /// </summary>
        PBom主表P和710同列
    }

    /// <summary>
    /// How a condition table is read, and where the entity read last lies.
    /// </summary>
    public class LogicTableReader
    {
        /// <summary>
        /// The title of the column whose filled cell starts an entity.
        /// </summary>
        public string PBomPNKeyColumn { get; set; }

        public TableType CurrentLogicTableType { get; set; }

        /// <summary>
        /// The sheet rows of the entity read last.
        /// </summary>
        public List<int> YTableResultRows { get; set; }

        /// <summary>
        /// The first sheet row of the entity read last.
        /// </summary>
        public int TableLeftCornerRow { get; set; }

        /// <summary>
        /// The conditions of each result row, keyed by sheet row; row is the sheet row where the
        /// conditions' Y counts 1.
        /// </summary>
        public Dictionary<int, List<ConditionResult>> SplitConditonForYLogicTable(List<ConditionResult> conditions, int row)
        {
            return conditions.GroupBy(p => row + p.Results[0].ValuePoint.Y - 1).ToDictionary(p => p.Key, p => p.ToList());
        }
    }
}
