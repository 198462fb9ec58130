/*
 * Turns the sheet data read by PBomEntity into compiled code. ReadData loads the data into
 * _excelData and then regroups each part's child rows. GetExpand reads the title's Expand flag.
 * CompileCode passes the regrouped data, with the inherited compile settings, to PBomCodeBuilder.
 * _excelData is the state these overrides share: it stays null until ReadData assigns it, and
 * GetExpand dereferences it without a check, so ReadData has to run first. Regrouping classifies
 * each part's children with ParseRealignType and rewrites the child list in place, mostly by
 * collapsing or transposing the children's first conditions into new SubPartInfo entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.Commons;
using Jalnovik.EDS.ExcelAddIn.Core;
using Jalnovik.EDS.ExcelAddIn.Core.Const;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
	public class PBomCompileManager : CompilerMangaerBase
	{
        /// <summary>
        /// Sheet data set by ReadData; its parts' child lists are rewritten in place by
        /// TableDataRealign before CompileCode hands it to the builder.
        /// </summary>
        private PBomSingleEntity _excelData;

        public PBomCompileManager(EditorInterface data) : base(data)
		{
		}
		
        /// <summary>
        /// How a part's child rows are regrouped; ParseRealignType picks one value per part and
        /// TableDataRealign dispatches on it, with NoNeed leaving the part untouched.
        /// </summary>
        private enum RealignType
        {
            NoNeed = 0,
            OneSelOne = 1,
            OneSelTwo = 2,
            OneSelThree = 3,
            MultiSel = 4,
            MixSel = 5
        }

        /// <summary>
        /// Returns what PBomCodeBuilder.Compile produces from the inherited CompileData settings
        /// and the regrouped _excelData; the builder's CANo property is fed from PCNo.
        /// </summary>
        protected override string CompileCode()
		{
            return new PBomCodeBuilder()
			{
				CANo = CompileData.PCNo,
				FileType = CurrentFileType,
				RangeConfigList = CompileData.RangeConfigInfo,
				DbPropertyList = CompileData.GetDbPropertyList(),
				ExcelData = _excelData,
			    IsBlock = IsBlock
			}.Compile();
		}

		protected override void GetExpand()
		{
			// A missing or empty flag gives 1, as does Y in any casing or padding (for example " y
			// "); every other value gives 0.
			if (string.IsNullOrEmpty(_excelData.Title.Expand))
				Expand = 1;
			else if (_excelData.Title.Expand.ToUpper().Trim() == "Y")
				Expand = 1;
			else Expand = 0;
		}

		protected override void ReadData()
		{
			var reader = new PBomEntity();
			reader.ReadCompileData(CurrentFileType);
		    // Both branches take reader.PBom, so the file type only matters to the ReadCompileData
		    // call above.
		    switch (CurrentFileType)
		    {
                case FileTypeFlag.PBom:
		            _excelData = reader.PBom;
		            break;
                default:
                    _excelData = reader.PBom;
                    break;
            }

		    // A null result leaves _excelData null and skips regrouping.
		    if (_excelData != null)
		    {
		        TableDataRealign(_excelData.PartInfos);
		    }
            
		}

        
		
        /// <summary>
        /// Walks every part of the sheet and rewrites its child list according to the type
        /// ParseRealignType reports for it.
        /// </summary>
        private void TableDataRealign(List<PartInfo> list)
        {
            if (list == null || list.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                PartInfo partInfo = list[i];
                // The empty-list skip matters: All over an empty list is true, so ParseRealignType
                // would report OneSelOne and RealignDataOneSelOne would then index a child that
                // does not exist.
                if (partInfo.PartInfos == null || partInfo.PartInfos.Count <= 0)
                {
                    continue;
                }
                RealignType realignType = ParseRealignType(partInfo);
                switch (realignType)
                {
                    case RealignType.NoNeed:
                        continue;
                    case RealignType.OneSelOne:
                        RealignDataOneSelOne(partInfo);
                        break;
                    case RealignType.OneSelTwo:
                        RealignDataOneSelTwo(partInfo);
                        break;
                    case RealignType.OneSelThree:
                        RealignDataOneSelThree(partInfo);
                        break;
                    case RealignType.MultiSel:
                        RealignDataMultiSel(partInfo);
                        break;
                    case RealignType.MixSel:
                        RealignDataMixSel(partInfo);
                        break;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Collapses all children into the first one. The first condition of each child, in list
        /// order, becomes the first child's Condition list, and every other child is removed.
        /// Example: three children with conditions [a], [b], [c] leave one child holding [a, b, c]
        /// and keeping its own RowRange.
        /// </summary>
        private void RealignDataOneSelOne(PartInfo partInfo)
        {
            SubPartInfo subPartInfo = partInfo.PartInfos[0] as SubPartInfo;
            List<ConditionResult> conditionResult = new List<ConditionResult>();
            for (int i = 0; i < partInfo.PartInfos.Count; i++)
            {
                conditionResult.Add(partInfo.PartInfos[i].Condition[0]);
            }
            // Assigned only after the loop, because the loop still reads the first child's
            // original Condition[0].
            subPartInfo.Condition = conditionResult;
            // Removing from the end down to index 1 keeps the indices still to visit stable and
            // leaves index 0 in place.
            for (int i = partInfo.PartInfos.Count - 1; i > 0; i--)
            {
                partInfo.PartInfos.RemoveAt(i);
            }
        }

        /// <summary>
        /// Transposes children by position: sub-row i of every child contributes its first
        /// condition to new entry i, whose ID is i + 1. Two children with three sub-rows each
        /// therefore become three entries of two conditions each. A child with fewer sub-rows feeds
        /// fewer entries, and the entry count follows the longest sub-list.
        /// </summary>
        private void RealignDataMultiSel(PartInfo partInfo)
        {
            List<SubPartInfo> temp = new List<SubPartInfo>();
            foreach (SubPartInfo part in partInfo.PartInfos)
            {
                for (int i = 0; i < part.SubPartInfoList.Count; i++)
                {
                    //初始化
                    if (temp.Count <= i)
                    {
                        temp.Add(new SubPartInfo()
                        {
                            ID = (i + 1).ToString(),
                            Condition = new List<ConditionResult>()
                        });
                    }
                    temp[i].Condition.Add(part.SubPartInfoList[i].Condition[0]);
                    // The row is the child's RowRange.X plus the first sub-row's value row minus
                    // one, offset by i, stored in both coordinates; X 10, Y 3 and i 1 give (13,
                    // 13). Each child overwrites it, so the last child's row remains.
                    temp[i].RowRange = new System.Drawing.Point(part.RowRange.X + part.SubPartInfoList[0].Condition[0].Results[0].ValuePoint.Y - 1 + i,
                                                                part.RowRange.X + part.SubPartInfoList[0].Condition[0].Results[0].ValuePoint.Y - 1 + i);
                }
            }
            // The same list instance is emptied and refilled rather than replaced, so anything
            // else holding this PartInfos list sees the regrouped entries.
            partInfo.PartInfos.RemoveRange(0, partInfo.PartInfos.Count);
            partInfo.PartInfos.AddRange(temp);
        }

        /// <summary>
        /// Works like RealignDataMultiSel, except that a child without a sub-list counts as a
        /// single sub-row: its own first condition goes to entry 0, and its row comes from its own
        /// value row.
        /// </summary>
        private void RealignDataMixSel(PartInfo partInfo)
        {
            List<SubPartInfo> temp = new List<SubPartInfo>();
            foreach (SubPartInfo part in partInfo.PartInfos)
            {
                // A row with neither its own condition nor a sub-list adds no condition.
                if (part.SubPartInfoList == null && (part.Condition == null || part.Condition.Count <= 0))
                {
                    continue;
                }
                // i stays 0 for a child without a sub-list, so that child feeds only the first
                // entry.
                int i = 0;
                if (part.SubPartInfoList == null)
                {
                    //初始化
                    if (temp.Count <= i)
                    {
                        temp.Add(new SubPartInfo()
                        {
                            ID = (i + 1).ToString(),
                            Condition = new List<ConditionResult>()
                        });
                    }
                    temp[i].Condition.Add(part.Condition[0]);
                    // With i fixed at 0 this is RowRange.X + Y - 1 in both coordinates; X 20 and Y
                    // 2 give (21, 21).
                    temp[i].RowRange = new System.Drawing.Point(part.RowRange.X + part.Condition[0].Results[0].ValuePoint.Y - 1 + i,
                                                                part.RowRange.X + part.Condition[0].Results[0].ValuePoint.Y - 1 + i);
                }
                else
                {
                    // An empty but non-null sub-list runs no iterations and adds nothing.
                    for (; i < part.SubPartInfoList.Count; i++)
                    {
                        //初始化
                        if (temp.Count <= i)
                        {
                            temp.Add(new SubPartInfo()
                            {
                                ID = (i + 1).ToString(),
                                Condition = new List<ConditionResult>()
                            });
                        }
                        temp[i].Condition.Add(part.SubPartInfoList[i].Condition[0]);
                        temp[i].RowRange = new System.Drawing.Point(part.RowRange.X + part.SubPartInfoList[0].Condition[0].Results[0].ValuePoint.Y - 1 + i,
                                                                    part.RowRange.X + part.SubPartInfoList[0].Condition[0].Results[0].ValuePoint.Y - 1 + i);
                    }
                }
            }
            partInfo.PartInfos.RemoveRange(0, partInfo.PartInfos.Count);
            partInfo.PartInfos.AddRange(temp);
        }

        /// <summary>
        /// Builds exactly three entries, one per sub-row position, each gathering that position's
        /// first condition from every child. Each child needs at least three sub-rows or the
        /// indexing throws; ParseRealignType returns this type only when every child has exactly
        /// three. The new entries get no ID.
        /// </summary>
        private void RealignDataOneSelThree(PartInfo partInfo)
        {
            SubPartInfo subPartInfo1 = new SubPartInfo();
            SubPartInfo subPartInfo2 = new SubPartInfo();
            SubPartInfo subPartInfo3 = new SubPartInfo();
            subPartInfo1.Condition = new List<ConditionResult>();
            subPartInfo2.Condition = new List<ConditionResult>();
            subPartInfo3.Condition = new List<ConditionResult>();
            foreach (SubPartInfo part in partInfo.PartInfos)
            {
                subPartInfo1.Condition.Add(part.SubPartInfoList[0].Condition[0]);
                // Unlike RealignDataMultiSel, each entry's row uses its own sub-row's value row:
                // RowRange.X + Y - 1. It is overwritten for each child, so the last child's row
                // remains.
                subPartInfo1.RowRange = new System.Drawing.Point(part.RowRange.X + part.SubPartInfoList[0].Condition[0].Results[0].ValuePoint.Y - 1,
                                                                part.RowRange.X + part.SubPartInfoList[0].Condition[0].Results[0].ValuePoint.Y - 1);
                subPartInfo2.Condition.Add(part.SubPartInfoList[1].Condition[0]);
                subPartInfo2.RowRange = new System.Drawing.Point(part.RowRange.X + part.SubPartInfoList[1].Condition[0].Results[0].ValuePoint.Y - 1,
                                                                part.RowRange.X + part.SubPartInfoList[1].Condition[0].Results[0].ValuePoint.Y - 1);
                subPartInfo3.Condition.Add(part.SubPartInfoList[2].Condition[0]);
                subPartInfo3.RowRange = new System.Drawing.Point(part.RowRange.X + part.SubPartInfoList[2].Condition[0].Results[0].ValuePoint.Y - 1,
                                                                part.RowRange.X + part.SubPartInfoList[2].Condition[0].Results[0].ValuePoint.Y - 1);
            }
            partInfo.PartInfos.RemoveRange(0, partInfo.PartInfos.Count);
            partInfo.PartInfos.Add(subPartInfo1);
            partInfo.PartInfos.Add(subPartInfo2);
            partInfo.PartInfos.Add(subPartInfo3);
        }

        /// <summary>
        /// Two-position counterpart of RealignDataOneSelThree: the first entry gathers every
        /// child's sub-row 0 condition and the second gathers every child's sub-row 1 condition.
        /// </summary>
        private void RealignDataOneSelTwo(PartInfo partInfo)
        {
            SubPartInfo subPartInfo1 = new SubPartInfo();
            SubPartInfo subPartInfo2 = new SubPartInfo();
            subPartInfo1.RowRange = partInfo.PartInfos[0].RowRange;
            subPartInfo2.RowRange = partInfo.PartInfos[partInfo.PartInfos.Count - 1].RowRange;
            subPartInfo1.Condition = new List<ConditionResult>();
            subPartInfo2.Condition = new List<ConditionResult>();
            foreach (SubPartInfo part in partInfo.PartInfos)
            {
                // Both entries' RowRange is reassigned for each child in the loop, so the values
                // from the last child are the ones kept.
                subPartInfo1.Condition.Add(part.SubPartInfoList[0].Condition[0]);
                subPartInfo1.RowRange = new System.Drawing.Point(part.RowRange.X + part.SubPartInfoList[0].Condition[0].Results[0].ValuePoint.Y - 0,
                                                                part.RowRange.X + part.SubPartInfoList[0].Condition[0].Results[0].ValuePoint.Y - 1);
                subPartInfo2.Condition.Add(part.SubPartInfoList[1].Condition[0]);
                subPartInfo2.RowRange = new System.Drawing.Point(part.RowRange.X + part.SubPartInfoList[1].Condition[0].Results[0].ValuePoint.Y - 0,
                                                                part.RowRange.X + part.SubPartInfoList[1].Condition[0].Results[0].ValuePoint.Y - 1);
            }

            // Replaces the children with exactly the two gathered entries, reusing the same list
            // instance.
            partInfo.PartInfos.RemoveRange(0, partInfo.PartInfos.Count);
            partInfo.PartInfos.Add(subPartInfo1);
            partInfo.PartInfos.Add(subPartInfo2); 
        }

        /// <summary>
        /// The checks run in order and the first match wins, so a part whose children all carry
        /// their own condition is OneSelOne even if those children also have sub-lists.
        /// </summary>
        private RealignType ParseRealignType(PartInfo partInfo)
        {
            RealignType realignType = RealignType.NoNeed;
            if (partInfo.PartInfos.All(subpart => subpart.Condition != null && subpart.Condition.Count > 0))
            {
                return RealignType.OneSelOne; 
            }
            // Every child must be a SubPartInfo with more than one sub-row; a single child of
            // another type fails the check.
            if (partInfo.PartInfos.All(subpart => subpart is SubPartInfo && (subpart as SubPartInfo).SubPartInfoList != null && (subpart as SubPartInfo).SubPartInfoList.Count > 1))
            {
                return RealignType.MultiSel;
            }
            if (partInfo.PartInfos.All(subpart => subpart is SubPartInfo && (subpart as SubPartInfo).SubPartInfoList != null && (subpart as SubPartInfo).SubPartInfoList.Count == 2))
            {
                return RealignType.OneSelTwo;
            }
            if (partInfo.PartInfos.All(subpart => subpart is SubPartInfo && (subpart as SubPartInfo).SubPartInfoList != null && (subpart as SubPartInfo).SubPartInfoList.Count == 3))
            {
                return RealignType.OneSelThree;
            }
            // Net effect of the nested checks: a SubPartInfo child counts when it has its own
            // condition or a sub-list of more than one entry. A child with neither, or a child of
            // another type, does not count, and one counting child is enough.
            if (partInfo.PartInfos.Any(subpart => {
                if (subpart is SubPartInfo)
                {
                    if (subpart.Condition == null || subpart.Condition.Count <= 0)
                    {
                        if ((subpart as SubPartInfo).SubPartInfoList == null || (subpart as SubPartInfo).SubPartInfoList.Count <= 1)
                        {
                            if ((subpart as SubPartInfo).SubPartInfoList == null || (subpart as SubPartInfo).SubPartInfoList.Count != 2)
                            {
                                return (subpart as SubPartInfo).SubPartInfoList != null && (subpart as SubPartInfo).SubPartInfoList.Count == 3;
                            } 
                        }
                    }
                    return true;
                }
                return false; }))
            {
                return RealignType.MixSel;
            }
            // No check matched, so the part keeps its children as they are.
            return realignType; 
        }
    }
}
