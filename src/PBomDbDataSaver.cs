/*
 * Editor for PBom data that, when constructed, wires in a PBom reference collector and a PBom
 * compile manager, each given this instance.
 */
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EGI.PlatformService.Contract.Dto;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    public class PBomDbDataSaver : EditorInterface
    {
        public PBomDbDataSaver()
        {
            this.CollectRefInfo = new PBomCollectRefInfo(this);
            this.CompileManager = new PBomCompileManager(this);
        }
    }
}
