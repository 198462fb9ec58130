/*
 * Builds the source text of a PBom run-item class from one sheet's parsed data. Compile fixes the
 * order: the class shell and its two override subs come first, and formulas and the XY table are
 * compiled into functions that feed the internal-parameter routine. Part rows then fill
 * SelPartInfo with one sub per part and fill ComputePNO with the part-number chain, and the class
 * is finally rendered as text. ExcelData must be set before Compile, and every step adds to the
 * shared ClassObject.
 */
using System.Collections.Generic;
using System.Linq;
using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.Commons;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;

namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    public class PBomCodeBuilder : CompilerBase
    {
        public PBomCodeBuilder()
        {

        }

        /// <summary>
        ///     Get or set ExcelData(PBomSingleEntity)
        /// </summary>
        public PBomSingleEntity ExcelData { get; set; }

        VBFunction FunSetInputParam { get; set; }

        VBFunction FunSelectSubPart { get; set; }

        VBFunction FunComputePNO { get; set; }

        /// <summary>
        /// CompilePartInfo runs before GenComputePNO and is the only step that checks
        /// ExcelData.Title, so moving GenComputePNO earlier would turn a missing title into a null
        /// reference instead of the localized error.
        /// </summary>
        public override string Compile()
        {
            CreateClass();
            CreateOverridesFunction();
            Initialize(ExcelData);

            var compFormulas = CompileFormula(ExcelData.Formulas);
            var compXYTable = CompileXYTable(ExcelData.XyTableEntities);

            GenSetInputParameterFunc();
            GenComputInternalPara(new VBFunction[] { compXYTable, compFormulas });
            SaveAllParaList(FunSelectSubPart);
            CompilePartInfo(ExcelData.PartInfos);
            GenComputePNO(ExcelData.PartInfos);

            GenOutputProertyListFunction();
            return ClassObject.GenCode();
        }

        /// <summary>
        /// Must run first, because every later step adds functions or statements to the ClassObject
        /// created here; the generated class derives from PBomRunItem in namespace PBom.
        /// </summary>
        void CreateClass()
        {
            ClassObject = new VBClass();
            ClassObject.AddUsing("System");
            ClassObject.AddUsing("System.Collections");
            ClassObject.AddUsing("System.Collections.Generic");
            ClassObject.AddUsing("Jalnovik.EDS.ExcelAddIn.FunctionLibrary");
            ClassObject.AddUsing("Jalnovik.EDS.ExcelAddIn.Business.RunItemBase");
            ClassObject.AddUsing("Microsoft.VisualBasic.Information");
            ClassObject.AddUsing("Jalnovik.EDS.ExcelAddIn.Core.Data");
            ClassObject.Namespace = "PBom";
            ClassObject.IsPublic = true;
            ClassObject.IsBlock = IsBlock;
            ClassObject.BaseClass = "PBomRunItem";
        }

        /// <summary>
        /// Creates the two public override subs, SelPartInfo and ComputePNO, whose bodies later
        /// steps fill in.
        /// </summary>
        void CreateOverridesFunction()
        {
            FunSelectSubPart = new VBFunction("SelPartInfo");
            FunSelectSubPart.IsPublic = true;
            FunSelectSubPart.IsOverride = true;
            FunSelectSubPart.IsSub = true;
            ClassObject.AddFucntion(FunSelectSubPart);
            FunComputePNO = new VBFunction("ComputePNO");
            FunComputePNO.IsPublic = true;
            FunComputePNO.IsOverride = true;
            FunComputePNO.IsSub = true;
            ClassObject.AddFucntion(FunComputePNO);
        }

        /// <summary>
        /// Fills ComputePNO with the If/ElseIf chain built from the part rows, using the same
        /// part-number variable and range name as CompilePartInfo.
        /// </summary>
        void GenComputePNO(List<PartInfo> listEnt)
        {
            var entCfg = GetRangeConfigByFindName("PartInfo");
            var compiler = new CompileForComputePno(ExcelData.Title.DocumentNo, entCfg.RangeFullInfo.Name);
            compiler.CodeBuilder = this;
            compiler.FunPrefix = "ComputePNO";
            compiler.PartNumber = SystemVariableList.GetPartNumber();
            compiler.Compile(listEnt, FunComputePNO.Body);
        }

        /// <summary>
        /// Fills SelPartInfo with selection code. Then, for each function the compiler returns,
        /// compiles the matching part row into it and appends a call to one generated sub per
        /// sub-part row.
        /// </summary>
        void CompilePartInfo(List<PartInfo> listEnt)
        {
            var entCfg = GetRangeConfigByFindName("PartInfo");
            if (ExcelData.Title == null)
            {
                throw new System.Exception(Velririx.EDS.ExcelAddIn.LanguagePackage.LanguageHelper.GetString("MBomCodeBuilder_TitleRangeEnityEmptyCheckTitleRangeDataWhetherRight"));
            }
            var compiler = new CompileForPBomPartNoEntity(ExcelData.Title.DocumentNo, entCfg.RangeFullInfo.Name, BomBaseNonStandardCodeConst.UNSTANDARD_PARTNO_NOMATCH);
            compiler.CodeBuilder = this;
            compiler.FunPrefix = "SelectPartInfo";
            compiler.PartNumber = SystemVariableList.GetPartNumber();

            // Each key is a component number; First throws if no row in listEnt carries it.
            foreach (var pnFun in compiler.Compile(listEnt, FunSelectSubPart.Body))
            {
                VBFunction fun3 = pnFun.Value;
                var compiler2 = new CompileEntityBase<PartInfo>(entCfg.RangeFullInfo.Name);
                compiler2.BomVariable = new VBBom();
                compiler2.OwnerFunction = fun3;
                var partInfo = listEnt.First(p => p.ComponentNo == pnFun.Key);
                compiler2.Compile(partInfo);

                foreach (SubPartInfo subInfo in partInfo.PartInfos)
                {
                    var fun4 = GenPartNoSubFunOne(subInfo);
                    if (fun4 != null)
                    {
                        ClassObject.AddFucntion(fun4);
                        var act = fun4.GenCallStatement();
                        fun3.AddStatement(act);
                    }
                }


                // Added to the class only after its body and its sub-part calls are complete.
                ClassObject.AddFucntion(fun3);
            }
        }

        /// <summary>
        /// Builds one sub that creates a new BOM item and adds it to the BOM, then lets the table
        /// compiler write the sub-part row's values and results into that item.
        /// </summary>
        VBFunction GenPartNoSubFunOne(SubPartInfo subPartEntity)
        {
            var entCfg = GetRangeConfigByFindName("SubPartInfo");
            var fun = new VBFunction(GenFunctionName("SetSubPartInfo", subPartEntity));
            fun.IsSub = true;

            //NEW BOm And NEW BOMITEM
            var bom = new VBBom();
            var bbomItem = new VBBomItem();
            var stmt1 = new VBStatementConst(VBCodeGenMisc.Assigment(bbomItem.Name, bom.NewBomItem()));
            var stmt2 = new VBStatementConst(bom.AddBomItem());
            fun.AddStatement(stmt1);
            fun.AddStatement(stmt2);

            var comp = new CompileForBomTable<SubPartInfo>(entCfg.RangeFullInfo.Name);
            comp.OwnerClass = ClassObject;
            comp.BomVariable = bbomItem;
            // The selection function shares the row range with the outer sub, so X = 5 and Y = 9
            // give SetSubPartInfor5tor9 and SelSubPartInfor5tor9.
            comp.FunctionName = GenFunctionName("SelSubPartInfo", subPartEntity);
            comp.OwnerFunction = fun;
            comp.VariableList = AllVariables;
            var resultCompiler = new XResultCompileResult<SubPartInfo>(entCfg.RangeFullInfo.Name);
            resultCompiler.VBBomVariable = bbomItem;
            comp.ResultCompiler = resultCompiler;
            comp.ReturnValueParser = new TableOfPartInfoComputeResultParser();
            comp.Compile(subPartEntity);

            return fun;
        }

        /// <summary>
        /// Names come only from the prefix and the entity's row range, so two entities with the
        /// same X and Y yield the same name.
        /// </summary>
        string GenFunctionName(string prefix, EntityBase entity)
        {
            return string.Format("{0}r{1}tor{2}", prefix, entity.RowRange.X, entity.RowRange.Y);
        }
    }
}
