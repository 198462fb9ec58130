/*
 * Base compiler for part-info rows that turns each row's key value into a test of the part-number
 * variable against a part number built from the drawing number.
 */
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.Commons;
using Jalnovik.EDS.ExcelAddIn.DataEntity;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    class CompileForPBomPartNoEntity : CompileForDrawingEntitySeem<PartInfo>
    {
        internal CompileForPBomPartNoEntity(string drawingNo, string rangeName, string noMatchError) : base(rangeName, noMatchError)
        {
            _drawingNO = drawingNo;
            base.BomOwner = new VBBom();
        }

        internal CompilerBase CodeBuilder { get; set; }

        internal VBVariable PartNumber { get; set; }

        private string _drawingNO { get; set; }

        /// <summary>
        /// Every row takes part in the generated chain.
        /// </summary>
        protected override bool IsNeedToDeal()
        {
            return true;
        }

        /// <summary>
        /// PartNumber must be assigned before this runs. A key equal to the drawing number is
        /// compared with the drawing number itself, not with a generated number.
        /// </summary>
        protected override VBLogicFactor GenLogicText(string propValue,  CompileAttribute compileInfo)
        {
            string noValue = CommonHelper.GeneratePartNo(_drawingNO, propValue, "");
            if (_drawingNO == propValue)
                noValue = _drawingNO; //保留原有验证方式

            return new VBLogicTextFactor(
                VBCodeGenMisc.Equal(PartNumber.Name,
                    VBCodeGenMisc.StringLiteral(noValue)));
        }
    }
}
