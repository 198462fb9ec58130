/*
 * Reads PartInfo rows for one range configuration; all reading behaviour comes from
 * DataReaderBase<PartInfo>.
 */
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    public class PBomTablePartInfoReader : DataReaderBase<PartInfo>
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="config"></param>
        public PBomTablePartInfoReader(Jalnovik.EGI.PlatformService.Contract.Dto.EpdRangeInfoDto config)
            : base(config)
        {

        }
    }
}
