/*
 * Reads SubPartInfo rows through a conditional base reader. It sets up the logic table reader once
 * with a key column and table type. After each row, it splits a merged row's condition into
 * numbered child sub-parts, but only for tables of type PBom主表P和710同列.
 */
using System.Collections.Generic;
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.Business.Base.LogicTable;
using Jalnovik.EDS.ExcelAddIn.Core.Const;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    public class PBomTableSubPartInfoReader : DataReaderBaseForCondition<DataEntity.PBom.SubPartInfo>
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="config"></param>
        public PBomTableSubPartInfoReader(Jalnovik.EGI.PlatformService.Contract.Dto.EpdRangeInfoDto config)
            : base(config)
        {
            
        }

        /// <summary>
        /// 设置表格的阅读器，const方式设置一次。
        /// </summary>
        /// <param name="reader"></param>
        public override void SetTableReaderForPBomTable(LogicTableReader reader)
        {

            // The key column used to identify rows in this table is named "PartNumber".
            reader.PBomPNKeyColumn = @"PartNumber";
            reader.CurrentLogicTableType = TableType.PBom主表P和710同列;


        }

        protected override void DoingAfterPerRowReading(LogicTableReader reader)
        {

            //如果非竖排表不需要继续
            if(TableType.PBom主表P和710同列!=reader.CurrentLogicTableType)
            {
                return;
            }
            //按需读取，现在是读取别人提供的condition,
            //如果是合并行，拆分星map.
            if (TempRowEntity is SubPartInfo sp)
            {
                // Splits only when the row has a condition and the Y table produced more than one
                // result row; a single result row needs no split.
                if (sp.Condition != null && reader.YTableResultRows.Count > 1)
                {
                    // Only the map's values are used, in the map's enumeration order.
                    var indexNConditionMap = reader.SplitConditonForYLogicTable(sp.Condition, reader.TableLeftCornerRow);

                    sp.SubPartInfoList = new List<SubPartInfo>();
                    int lindex = 0;
                    foreach (var newCondition in indexNConditionMap.Values)
                    {
                        lindex++;
                        var newRowInfo = new SubPartInfo();
                        // Child IDs count up from 1 in that order; for example, three split
                        // conditions give IDs "1", "2" and "3".
                        newRowInfo.ID = "" + lindex;
                        newRowInfo.Condition = newCondition;

                        sp.SubPartInfoList.Add(newRowInfo);

                        sp.Condition.RemoveAll(p => p != null);
                    }
                }

            }

            
        }

    }
}
