/*
 * File type numbers: PBom is 510, and 液压零部件物料表 follows as 511.
 */
namespace Jalnovik.EDS.ExcelAddIn.Core.Const
{
    public enum FileTypeFlag
    {
        PBom = 510,
        液压零部件物料表
    }
}
