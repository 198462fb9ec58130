/*
 * Builds reference info through the base CollectRefInfo and keeps its own reference to the
 * PBomDbDataSaver it passes there.
 */
using Jalnovik.EDS.ExcelAddIn.Business.Base;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    public class PBomCollectRefInfo : CollectRefInfo
    {
        PBomDbDataSaver _pBomDbDataSaver;
        public PBomCollectRefInfo(PBomDbDataSaver pBomDbDataSaver)
            : base(pBomDbDataSaver)
        {
            _pBomDbDataSaver = pBomDbDataSaver;
        }
    }
}
