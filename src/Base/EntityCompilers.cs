using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;

namespace Jalnovik.EDS.ExcelAddIn.Business.Base
{
    /// <summary>
    /// Marks an entity property that is compiled: the bom takes its value, and the first one is
    /// the key of an entity's If/ElseIf.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CompileAttribute : Attribute
    {
        public PropertyInfo Property { get; private set; }

        public object FetchValue(object entity)
        {
            return Property.GetValue(entity);
        }

        public static List<CompileAttribute> Find(Type type)
        {
            var attributes = new List<CompileAttribute>();
            foreach (var property in type.GetProperties().Where(p => p.IsDefined(typeof(CompileAttribute))))
            {
                var attribute = property.GetCustomAttribute<CompileAttribute>();
                attribute.Property = property;
                attributes.Add(attribute);
            }
            return attributes;
        }
    }

    public class GenAnnotationInfoForEntity
    {
        readonly string _rangeName;
        readonly EntityBase _entity;

        public GenAnnotationInfoForEntity(string rangeName, EntityBase entity)
        {
            _rangeName = rangeName;
            _entity = entity;
        }

        public string GenAnnotation()
        {
            return string.Format("{0} rows {1}-{2}", _rangeName, _entity.RowRange.X, _entity.RowRange.Y);
        }
    }

    /// <summary>
    /// Chooses among the rows of a range by their key: one If/ElseIf branch per row, each calling a
    /// sub of its own, and an Else for no match.
    /// </summary>
    public abstract class CompileForDrawingEntitySeem<T> where T : EntityBase
    {
        readonly string _noMatchError;

        protected CompileForDrawingEntitySeem(string rangeName, string noMatchError)
        {
            ExcelRangeName = rangeName;
            _noMatchError = noMatchError;
        }

        public string ExcelRangeName { get; }
        public VBVariable BomOwner { get; set; }
        public List<T> ValueList { get; set; }
        public T CurrentObject { get; set; }

        /// <summary>
        /// The start of the names of the rows' subs.
        /// </summary>
        public string FunPrefix { get; set; }

        protected void FindIfElseKey(out CompileAttribute ifElseKey)
        {
            ifElseKey = CompileAttribute.Find(typeof(T)).First();
        }

        /// <summary>
        /// Whether CurrentObject gets a branch.
        /// </summary>
        protected abstract bool IsNeedToDeal();

        protected abstract VBLogicFactor GenLogicText(string propValue, CompileAttribute compileInfo);

        protected virtual void GenElseStmt(CompileAttribute compileInfo, VBCompoundStatement stmts)
        {
            stmts.AddStatement(new VBStatementConst("Throw New Exception(" + VBCodeGenMisc.StringLiteral(_noMatchError) + ")"));
        }

        /// <summary>
        /// Adds the If to stmts and returns each row's sub by its key; the subs are empty.
        /// </summary>
        public virtual Dictionary<string, VBFunction> Compile(List<T> list, VBCompoundStatement stmts)
        {
            var result = new Dictionary<string, VBFunction>();
            ValueList = list;
            CompileAttribute ifElseKey;
            FindIfElseKey(out ifElseKey);
            VBIf vbIf = null;
            foreach (var obj in list)
            {
                CurrentObject = obj;
                if (!IsNeedToDeal())
                {
                    continue;
                }
                var propValue = ifElseKey.FetchValue(obj) as string;
                var function = new VBFunction(string.Format("{0}r{1}tor{2}", FunPrefix, obj.RowRange.X, obj.RowRange.Y)) { IsSub = true };
                result.Add(propValue, function);
                var branch = VBIf.AddBranch(ref vbIf, stmts);
                branch.LogicExpression = GenLogicText(propValue, ifElseKey);
                branch.Annotation = new VBStatementAnnotation(new GenAnnotationInfoForEntity(ExcelRangeName, obj).GenAnnotation());
                branch.AddStatement(function.GenCallStatement());
            }
            GenElseStmt(ifElseKey, vbIf == null ? stmts : vbIf.Else = new VBElse());
            return result;
        }
    }

    /// <summary>
    /// Assigns each compiled property of an entity to the bom, in the owner function.
    /// </summary>
    public class CompileEntityBase<T> where T : EntityBase
    {
        public CompileEntityBase(string rangeName)
        {
            ExcelRangeName = rangeName;
        }

        public string ExcelRangeName { get; }
        public VBVariable BomVariable { get; set; }
        public VBFunction OwnerFunction { get; set; }

        public virtual void Compile(T entity)
        {
            OwnerFunction.AddStatement(new VBStatementAnnotation(new GenAnnotationInfoForEntity(ExcelRangeName, entity).GenAnnotation()));
            foreach (var property in CompileAttribute.Find(typeof(T)))
            {
                var value = VBCodeGenMisc.StringLiteral(property.FetchValue(entity) as string);
                OwnerFunction.AddStatement(new VBStatementConst(VBCodeGenMisc.Assigment(BomVariable.Name + "." + property.Property.Name, value)));
            }
        }
    }

    /// <summary>
    /// Compiles a row chosen by condition into a sub of the owner class, called from the owner
    /// function: an If/ElseIf over its conditions giving their results, then its data fields.
    /// </summary>
    public class CompileForBomTable<T> : CompileEntityBase<T> where T : SubPartInfoBase
    {
        public CompileForBomTable(string rangeName) : base(rangeName)
        {
        }

        public VBClass OwnerClass { get; set; }
        public string FunctionName { get; set; }
        public List<string> VariableList { get; set; }
        public XResultCompileResult<T> ResultCompiler { get; set; }
        public TableOfPartInfoComputeResultParser ReturnValueParser { get; set; }

        public override void Compile(T entity)
        {
            var function = new VBFunction(FunctionName) { IsSub = true };
            VBIf vbIf = null;
            foreach (var condition in entity.Condition)
            {
                var branch = VBIf.AddBranch(ref vbIf, function.Body);
                branch.LogicExpression = new VBLogicTextFactor(condition.Condition);
                ResultCompiler.Compile(condition, branch, ReturnValueParser, VariableList);
            }
            foreach (var cell in entity.DataConfigableRang.Values.SelectMany(p => p.Data))
            {
                var value = ReturnValueParser.Parse(cell.Value, VariableList);
                function.AddStatement(new VBStatementConst(VBCodeGenMisc.Assigment(BomVariable.Name + "." + cell.Key, value)));
            }
            OwnerClass.AddFucntion(function);
            OwnerFunction.AddStatement(function.GenCallStatement());
        }
    }

    /// <summary>
    /// Assigns each result of a condition to the bom item.
    /// </summary>
    public class XResultCompileResult<T> where T : SubPartInfoBase
    {
        public XResultCompileResult(string rangeName)
        {
            ExcelRangeName = rangeName;
        }

        public string ExcelRangeName { get; }
        public VBVariable VBBomVariable { get; set; }

        public void Compile(ConditionResult condition, VBCompoundStatement branch, TableOfPartInfoComputeResultParser parser, List<string> variables)
        {
            foreach (var result in condition.Results)
            {
                branch.AddStatement(new VBStatementConst(VBCodeGenMisc.Assigment(VBBomVariable.Name + "." + result.Name, parser.Parse(result.Value, variables))));
            }
        }
    }

    /// <summary>
    /// A cell value as VB: a number as it is, a parameter name as the variable, else a string literal.
    /// </summary>
    public class TableOfPartInfoComputeResultParser
    {
        public string Parse(string value, List<string> variables)
        {
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) || variables.Contains(value))
            {
                return value;
            }
            return VBCodeGenMisc.StringLiteral(value);
        }
    }
}
