/*
 * Reads TitleCAEntity rows for one range configuration, using DataReaderBase behaviour without
 * changes.
 */
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    public class PBomTitleReader : DataReaderBase<TitleCAEntity>
    {
        public PBomTitleReader(Jalnovik.EGI.PlatformService.Contract.Dto.EpdRangeInfoDto config)
            : base(config)
        {
            
        }

    }


}
