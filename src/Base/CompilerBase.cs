/*
 * Generates the VB.NET rule class of one sheet into ClassObject. A subclass's Compile must call
 * Initialize first, which stores the input and internal parameters and collects their names. It
 * then calls the protected generators, each of which appends a public Sub to ClassObject through
 * AddSub, so the subs appear in the class in the order the generators run. Cell values pass
 * through Value, so whether a cell becomes a number, a parameter reference or a quoted string
 * depends on the names Initialize put in AllVariables.
 */
using System.Collections.Generic;
using System.Linq;
using Jalnovik.EDS.ExcelAddIn.Business.PBOM;
using Jalnovik.EDS.ExcelAddIn.Core.Const;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;
using Jalnovik.EGI.PlatformService.Contract.Dto;

namespace Jalnovik.EDS.ExcelAddIn.Business.Base
{
    /// <summary>
    /// Builds a rule class: the parts every sheet has, its parameters, formulas and XY table.
    /// </summary>
    public abstract class CompilerBase
    {
        /// <summary>
        /// Set by Initialize; the generators loop over these lists, so Initialize has to run before
        /// any of them.
        /// </summary>
        List<InputParameterEntity> _inputParameters;
        List<InternalParameterEntity> _internalParameters;
        readonly TableOfPartInfoComputeResultParser _valueParser = new TableOfPartInfoComputeResultParser();

        /// <summary>
        /// The name of the class.
        /// </summary>
        public string CANo { get; set; }
        public FileTypeFlag FileType { get; set; }
        public List<EpdRangeInfoDto> RangeConfigList { get; set; }
        public List<string> DbPropertyList { get; set; }
        public bool IsBlock { get; set; }
        public VBClass ClassObject { get; set; }

        /// <summary>
        /// The names of the input and internal parameters.
        /// </summary>
        public List<string> AllVariables { get; } = new List<string>();

        public abstract string Compile();

        /// <summary>
        /// Names the class and declares the parameters of the data.
        /// </summary>
        protected void Initialize(PBomSingleEntity data)
        {
            ClassObject.Name = CANo;
            // A missing list becomes empty, so the generators then add subs with no statements
            // instead of failing.
            _inputParameters = data.InputParameters ?? new List<InputParameterEntity>();
            _internalParameters = data.InternalParameters ?? new List<InternalParameterEntity>();
            // Input names come before internal names, and this order is kept in the class fields
            // and in the SaveParameter calls of SaveAllParaList.
            AllVariables.AddRange(_inputParameters.Select(p => p.Name).Concat(_internalParameters.Select(p => p.Name)));
            ClassObject.Variables.AddRange(AllVariables);
        }

        protected EpdRangeInfoDto GetRangeConfigByFindName(string findName)
        {
            // A config matches only when both its fixed name and its file type agree with this
            // compiler's FileType; null when none does.
            return RangeConfigList.FirstOrDefault(p => p.RangeFullInfo.FindName == findName && p.RangeFullInfo.FileType == (int)FileType);
        }

        protected VBFunction CompileFormula(List<FormulaEntity> formulas)
        {
            // Added as a non-override sub; GenComputInternalPara can add a call to it after the
            // internal parameter assignments.
            var function = AddSub("ComputeFormula", false);
            formulas.ForEach(p => function.AddStatement(new VBStatementConst(VBCodeGenMisc.Assigment(p.PropertyName, p.FormulaDetailLinkupValue))));
            return function;
        }

        protected VBFunction CompileXYTable(List<XYTableEntity> table)
        {
            var function = AddSub("ComputeXYTable", false);
            foreach (var row in table)
            {
                // Each row gets an If of its own, not an ElseIf, so every matching row assigns and
                // the last match wins; row X D, XValue 10, Y T, YValue 2 gives If D = 10 Then, T =
                // 2, End If.
                var vbIf = new VBIf { LogicExpression = new VBLogicTextFactor(VBCodeGenMisc.Equal(row.XParameter, Value(row.XValue))) };
                vbIf.AddStatement(new VBStatementConst(VBCodeGenMisc.Assigment(row.YParameter, Value(row.YValue))));
                function.AddStatement(vbIf);
            }
            return function;
        }

        protected void GenSetInputParameterFunc()
        {
            var function = AddSub("SetInputParameter", true);
            foreach (var parameter in _inputParameters)
            {
                // A parameter L with default 100 gives L = GetInputParameter("L", 100); a default
                // that is neither a number nor a parameter name is quoted.
                var input = string.Format("GetInputParameter({0}, {1})", VBCodeGenMisc.StringLiteral(parameter.Name), Value(parameter.DefaultValue));
                function.AddStatement(new VBStatementConst(VBCodeGenMisc.Assigment(parameter.Name, input)));
            }
        }

        protected void GenComputInternalPara(VBFunction[] funs)
        {
            var function = AddSub("ComputeInternalParameter", true);
            _internalParameters.ForEach(p => function.AddStatement(new VBStatementConst(VBCodeGenMisc.Assigment(p.Name, p.Expression))));
            // The passed subs are called after every internal parameter is assigned, in the
            // array's order.
            funs.ToList().ForEach(p => function.AddStatement(p.GenCallStatement()));
        }

        protected void SaveAllParaList(VBFunction fun)
        {
            // Adds to the given function rather than to a new sub: one SaveParameter per name,
            // with the name quoted and the field as the value.
            AllVariables.ForEach(p => fun.AddStatement(new VBStatementConst(string.Format("SaveParameter({0}, {1})", VBCodeGenMisc.StringLiteral(p), p))));
        }

        /// <summary>
        /// Hands the runtime each DB property that a parameter computes.
        /// </summary>
        protected void GenOutputProertyListFunction()
        {
            var function = AddSub("OutputPropertyList", true);
            // Only DB properties that are also parameter names are output, in DbPropertyList's
            // order.
            foreach (var property in DbPropertyList.Where(AllVariables.Contains))
            {
                function.AddStatement(new VBStatementConst(string.Format("SetOutputProperty({0}, {1})", VBCodeGenMisc.StringLiteral(property), property)));
            }
        }

        VBFunction AddSub(string name, bool isOverride)
        {
            var function = new VBFunction(name) { IsPublic = true, IsOverride = isOverride, IsSub = true };
            ClassObject.AddFucntion(function);
            return function;
        }

        string Value(string cell)
        {
            // Relies on AllVariables: before Initialize, a parameter name is quoted as a string.
            return _valueParser.Parse(cell, AllVariables);
        }
    }
}
