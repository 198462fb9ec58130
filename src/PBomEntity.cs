/*
 * Builds a PBomSingleEntity by looking up range configurations by name in the shared
 * FileData.Instance collection and turning each range's cached rows into typed entities.
 * GetDataInfo does all the reading. ReadCompileData, ReadSheetInfo and ReaderTest store its result
 * in PBom. The Prop* ranges are appended to the lists from the plain ranges. Prop title rows
 * become extra formulas. Each part's sub-part rows and their data fields are read within that
 * part's RowRange. Serialize and Deserialize pass the whole object to ReaderHelper.
 */
using System.Collections.Generic;
using System.Linq;
using Velririx.EDS.EPD.File.Data;
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.Core.Const;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;
using Jalnovik.EGI.PlatformService.Contract.Dto;
using System.Xml.Serialization;
using Velririx.EDS.EPD.Office.Interop.Excel;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    public class PBomEntity
    {
        /// <summary>
        /// Kept out of XML serialization so the Excel host object is not written alongside PBom.
        /// </summary>
        [XmlIgnore]
        public IExcelApplication ExcelApplication;


        //主表
        public PBomSingleEntity PBom { get; set; }
 
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the type when reading
        /// it back.
        /// </summary>
        public PBomEntity()
        {

        }
        /// <param name="app"></param>
        public PBomEntity(IExcelApplication app)
        {
            ExcelApplication = app;
        }
        /// <param name="fileType"></param>
        /// <returns></returns>
	    public PBomSingleEntity ReadCompileData(FileTypeFlag fileType)
        {
            
            // Both branches read as 液压零部件物料表, so every file type yields the same layout; the
            // chosen entity is also kept in PBom.
            if (fileType == FileTypeFlag.液压零部件物料表)
            {
                PBom = GetDataInfo(fileType);
                return PBom;
            }
            PBom = GetDataInfo(FileTypeFlag.液压零部件物料表);
            return PBom;
            

        }

        /// <param name="fileType"></param>
        /// <returns></returns>
        protected PBomSingleEntity GetDataInfo(FileTypeFlag fileType)
        {
        	PBomSingleEntity ret =new PBomSingleEntity();
            
            // Snapshot of every range configuration known to FileData.Instance; all later name
            // lookups on ret search this list.
            ret.ConfigList = FileData.Instance.RangeConfigInfoCollections.Select(o => o.Value).ToList();
           
            var configList = ret.GetRangeConfigByFindName("Title");

            // Only the first title entity is kept, or null when the range produced none.
            ret.Title = ret.GetEntityListFromCache<TitleCAEntity>(configList).FirstOrDefault();

            // If a range is not found, the matching property is left null rather than set to an
            // empty list.
            configList = ret.GetRangeConfigByFindName("Input");

            if (configList != null)
            {
                ret.InputParameters = ret.GetEntityListFromCache<InputParameterEntity>(configList);
            }


            configList = ret.GetRangeConfigByFindName("Internal");
            if (configList != null)
            {
                ret.InternalParameters = ret.GetEntityListFromCache<InternalParameterEntity>(configList);
            }


            // Each PropInternal range is appended after the Internal range's rows; the list is
            // created here if no Internal range existed, and stays null if neither exists.
            var configList2 = ret.GetRangeConfigListByFindName("PropInternal");
            if (configList2 != null)
            {
                foreach (var config in configList2)
                {
                    if (config != null)
                    {
                        if (ret.InternalParameters == null)
                        {
                            ret.InternalParameters = new List<InternalParameterEntity>();

                        }

                        ret.InternalParameters.AddRange(ret.GetEntityListFromCache<InternalParameterEntity>(config) ??
                                                                   new List<InternalParameterEntity>());
                    }
                }
            }

            // Same pattern as PropInternal, adding to InputParameters after the Input range.
            configList2 = ret.GetRangeConfigListByFindName("PropInput");
            if (configList2 != null)
            {
                foreach (var config in configList2)
                {
                    if (config != null)
                    {
                        if (ret.InputParameters == null)
                        {
                            ret.InputParameters = new List<InputParameterEntity>();

                        }

                        ret.InputParameters.AddRange(ret.GetEntityListFromCache<InputParameterEntity>(config) ??
                                                                   new List<InputParameterEntity>());
                    }
                }
            }




            configList = ret.GetRangeConfigByFindName("InputBranch");
            if (configList != null)
            {
                ret.InputParametersBranch = ret.GetEntityListFromCache<InputParameterEntity>(configList);
            }


            configList = ret.GetRangeConfigByFindName("InternalBranch");
            if (configList != null)
            {
                ret.InternalParametersBranch = ret.GetEntityListFromCache<InternalParameterEntity>(configList);
            }


            // If the Formula range yields null, an empty list is kept for the formulas added below.
            configList = ret.GetRangeConfigByFindName("Formula");

            // Rows from the Formula range come first in Formulas, in the order the cache returns
            // them.
            ret.Formulas = ret.GetEntityListFromCache<FormulaEntity>(configList) ?? new List<FormulaEntity>();
			
			configList2 = ret.GetRangeConfigListByFindName("PropFormula");
            List<FormulaEntity> propFormulaEntities=new List<FormulaEntity>();
            if (configList2 != null)
            {
                foreach (var config2 in configList2)
                {
                    if (config2 != null)
                    {
                        var list = ret.GetEntityListFromCache<FormulaEntity>(config2);
                        if (list != null)
                        {
                            // Each range is sorted and the combined list is sorted again, so prop
                            // formulas from all ranges end up in row order. For example, ranges
                            // giving rows [5, 3] and [4] become [3, 5, 4] and then [3, 4, 5];
                            // OrderBy is stable for equal rows.
                            list = list.OrderBy(o => o.RowIndex).ToList();
                            // Marks these formulas as property formulas so they can be told apart
                            // from the plain Formula range rows.
                            list.ForEach(o => o.IsPropFormula = true);
                            propFormulaEntities.AddRange(list);
                        }
                    }
                }
            }
            propFormulaEntities = propFormulaEntities.OrderBy(o => o.RowIndex).ToList();
            ret.Formulas.AddRange(propFormulaEntities);
			
            configList2 = ret.GetRangeConfigListByFindName("PropTitle");
            // Guarantees a list for the loop below even when no PropTitle range exists.
            if (ret.PropTitleRangeEntities == null)
                ret.PropTitleRangeEntities = new List<PropTitleRangeEntity>();

            if (configList2 != null)
            {
                foreach (var config2 in configList2)
                {
                    ret.PropTitleRangeEntities.AddRange(ret.GetEntityListFromCache<PropTitleRangeEntity>(config2) ?? new List<PropTitleRangeEntity>());
                }
            }

            // A prop title with a non-empty PropInternalPara becomes a synthetic formula, appended
            // after the sorted prop formulas and not re-sorted. For example, PropId 12 gives
            // PropertyName "PartPropAssignDic(12)" and Data["ID"] "12", linked to that internal
            // parameter and covering the title's rows.
            foreach (var propTitleRangeEntity in ret.PropTitleRangeEntities)
            {
                if (!string.IsNullOrEmpty(propTitleRangeEntity.PropInternalPara))
                {
                    FormulaEntity formulaEntity = new FormulaEntity();
                    formulaEntity.PropertyName = "PartPropAssignDic(" + propTitleRangeEntity.PropId + ")";
                    formulaEntity.FormulaDetailLinkupValue = propTitleRangeEntity.PropInternalPara;
                    formulaEntity.Data["ID"] = "" + propTitleRangeEntity.PropId;
                    formulaEntity.RowRange = propTitleRangeEntity.RowRange;
                    formulaEntity.IsPropFormula = true;
                    ret.Formulas.Add(formulaEntity);
                }
            }
            
            
            var partInfoConfigs = ret.GetRangeConfigByFindName("PartInfo");
            ret.PartInfos = ret.GetEntityListFromCache<PartInfo>(partInfoConfigs);
            var subInfoConfigs = ret.GetRangeConfigByFindName("SubPartInfo");
            // Field ranges tied to SubPartInfo whose IsFix is 0; each is read once per sub-part
            // below.
            var datafieldInfos = ret.ConfigList.Where(p => p.RangeFullInfo.AssociateRange == "SubPartInfo" && p.RangeFullInfo.IsFix == 0).ToList();
            foreach (var partInfo in ret.PartInfos)
            {
                // Without a SubPartInfo range a part has no sub-parts.
                if (subInfoConfigs == null)
                {
                    partInfo.PartInfos = new List<SubPartInfoBase>();
                    continue;
                }
                // Runs before every part's sub-part read, attaching the first SubPartInfo config
                // to the PartInfo configs.
                ret.CheckAttachRangeConfig(subInfoConfigs[0], partInfoConfigs);
                // The part's RowRange is passed in, so each part gets its own sub-part list; the
                // result is cast to the base type that PartInfo.PartInfos holds.
                partInfo.PartInfos = FileEntity.GetEntityListFromCache<SubPartInfo>(subInfoConfigs, partInfo.RowRange).Cast<SubPartInfoBase>().ToList();

				foreach (var subPartInfo in partInfo.PartInfos)
                {
                    if (datafieldInfos != null && datafieldInfos.Count > 0)
                    {
                        foreach (var datafieldInfo in datafieldInfos)
                        {
                            ret.CheckAttachRangeConfig(datafieldInfo, subInfoConfigs);
                            // Only the first entity read from the field range within the
                            // sub-part's rows is used; when none is found, no entry is added.
                            var config = FileEntity.GetEntityListFromCache<ConfigableEntity>(datafieldInfo, subPartInfo.RowRange).FirstOrDefault();
                            if (config != null)
                            {
                                // Keyed by the field range's name, so each sub-part has one entry
                                // per field range that produced a value.
                                subPartInfo.DataConfigableRang.Add(datafieldInfo.RangeFullInfo.Name, config);
                            }
                        }
                    }
                }
            }

            // XyTableEntities is set to an empty list when no XYTable range exists, unlike the
            // other optional ranges.
            configList = ret.GetRangeConfigByFindName("XYTable");
            if (configList != null)
            {
                ret.XyTableEntities = ret.GetEntityListFromCache<XYTableEntity>(configList);
            }
            else
            {
                ret.XyTableEntities= new List<XYTableEntity>();
            }

            return ret;
        }

        /// <summary>
        /// 读取表格信息,用于测试
        /// </summary>
        /// <returns></returns>
        public void ReadSheetInfo()
        {
            // Same read as the default path of ReadCompileData, without returning the result.
            PBom = GetDataInfo(FileTypeFlag.液压零部件物料表);
        }

        /// <summary>
        /// 读取表格信息,用于测试
        /// </summary>
        /// <returns></returns>
        public void ReaderTest()
        {
            ReadSheetInfo();

        }

        /// <summary>
        /// 实际读取过程中的序列化方法
        /// </summary>
        /// <param name="filename"></param>
        public void Serialize(string filename)
        {
            // The whole object is serialized, with PBom as its data and ExcelApplication excluded
            // by XmlIgnore.
            ReaderHelper.Serialize<PBomEntity>(filename, this);
        }

        /// <summary>
        /// 实际读取过程中的反序列化方法
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public PBomEntity Deserialize(string filename)
        {
            // Returns the read instance; this object's PBom is left unchanged.
            var pbomEntity = ReaderHelper.Deserialize<PBomEntity>(filename);

            return pbomEntity;
        }
    }
}
