/*
 * Holds everything one GetDataInfo pass reads from a sheet. It inherits range lookup and cached
 * entity reading from FileEntity, which PBomEntity calls on it.
 */
using System.Collections.Generic;
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;
using Jalnovik.EGI.PlatformService.Contract.Dto;


namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    /// <summary>
    /// 液压零部件物料表实体
    /// </summary>
    public class PBomSingleEntity : FileEntity
    {
         
        #region 属性
        public TitleCAEntity Title { get; set; }

        /// <summary>
        /// Input range rows, followed by rows from each PropInput range.
        /// </summary>
        public List<InputParameterEntity> InputParameters { get; set; }
    
        public List<InternalParameterEntity> InternalParameters { get; set; }
        public List<InputParameterEntity> InputParametersMainBranch { get; set; }

        public List<InternalParameterEntity> InternalParametersMainBranch { get; set; }
        public List<InputParameterEntity> InputParametersBranch { get; set; }

        public List<InternalParameterEntity> InternalParametersBranch { get; set; }
       
        /// <summary>
        /// Formula range rows, then row-sorted prop formulas, then formulas built from prop titles.
        /// </summary>
        public List<FormulaEntity> Formulas { get; set; }
        public List<PropTitleRangeEntity> PropTitleRangeEntities { get; set; }
        public List<PartInfo> PartInfos { get; set; }
       public List<XYTableEntity> XyTableEntities { get; set; }
        #endregion
   
    }
}
