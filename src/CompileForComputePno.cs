/*
 * Generates the body of the ComputePNO routine: an If/ElseIf chain that compares the part-number
 * variable with each row's generated number and assigns that row's key value to PN, then ends in
 * an Else that clears PN. The base class supplies the key lookup and the comparison text, and the
 * caller must set PartNumber before Compile runs.
 */
using System.Collections.Generic;
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    class CompileForComputePno : CompileForPBomPartNoEntity
    {
        CompileAttribute _ifelseKey;
        public CompileForComputePno(string drawingNo, string rangeName):base(drawingNo,rangeName,string.Empty)
        {
            
        }

        /// <summary>
        /// Emits PN = "" as the fallback, either as the Else branch or, when no row produced a
        /// branch, as a bare statement.
        /// </summary>
        protected override void GenElseStmt(CompileAttribute compileInfo, VBCompoundStatement stmts)
        {
            var assigmentStmt = new VBStatementConst(VBCodeGenMisc.Assigment("PN", VBCodeGenMisc.StringLiteral("")));
            stmts.AddStatement(assigmentStmt);
        }

        /// <summary>
        /// Writes its output straight into stmts, and the returned dictionary stays empty; null or
        /// empty input leaves stmts untouched.
        /// </summary>
        public override Dictionary<string, VBFunction> Compile(List<PartInfo> list, VBCompoundStatement stmts)
        {
            var result = new Dictionary<string, VBFunction>();
            if (list == null || list.Count <= 0)
                return result;
            this.ValueList = list;
            CompileAttribute ifelseKey;
            base.FindIfElseKey(out ifelseKey);
            _ifelseKey = ifelseKey;
            // The first handled row opens the If and each later row adds an ElseIf to it, so rows
            // A, B and C give If A ... ElseIf B ... ElseIf C ... Else.
            bool bFixIf = true;
            VBIf vbIf = null;
            foreach (PartInfo obj in list)
            {
                this.CurrentObject = obj;
                if (IsNeedToDeal())
                {
                    var propValue = ifelseKey.FetchValue(obj) as string;
                    var stmt = new VBStatementConst(VBCodeGenMisc.Assigment("PN", VBCodeGenMisc.StringLiteral(propValue)));
                   
                        if (bFixIf)
                        {
                            bFixIf = false;
                            vbIf = new VBIf();
                            vbIf.LogicExpression = GenLogicText(propValue, ifelseKey);
                            stmts.AddStatement(vbIf);
                            vbIf.AddStatement(stmt);
                            vbIf.Annotation =  new VBStatementAnnotation(new GenAnnotationInfoForEntity(ExcelRangeName, obj).GenAnnotation());
                        }
                        else
                        {
                            var stm = new VBElseIf();
                            stm.LogicExpression = GenLogicText(propValue, ifelseKey);
                            stm.AddStatement(stmt);
                            vbIf.AddElseIf(stm);
                            stm.Annotation = new VBStatementAnnotation(new GenAnnotationInfoForEntity(ExcelRangeName, obj).GenAnnotation());
                        }
                    
                }
            }
            // vbIf is still null when no row was handled, so the fallback goes directly into stmts
            // instead of into an Else.
            if (vbIf == null)
            {
                GenElseStmt(ifelseKey, stmts);
            }
            else
            {
                var ss = new VBElse();
                GenElseStmt(ifelseKey, ss);
                vbIf.Else = ss;
            }
            return result;
        }
    }
}
