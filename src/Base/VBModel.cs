/*
 * Models VB.NET source as a tree and prints it. A VBClass holds imports, Object fields and
 * VBFunctions; each function holds a VBCompoundStatement body, and statements nest further through
 * VBIf branches. Statement and condition texts are kept as given and never checked. GenCode on the
 * class walks the tree into one StringBuilder, passing a level that each Line call turns into four
 * spaces of indent per level. VBCodeGenMisc and the variable types build the text pieces that
 * callers wrap in VBStatementConst.
 */
using System.Collections.Generic;
using System.Text;

namespace Jalnovik.EDS.ExcelAddIn.Business.Base
{
    /// <summary>
    /// A VB.NET class: its imports, namespace, fields and functions.
    /// </summary>
    public class VBClass
    {
        readonly List<string> _usings = new List<string>();
        /// <summary>
        /// Functions are printed in the order they were added, each after a blank line.
        /// </summary>
        readonly List<VBFunction> _functions = new List<VBFunction>();

        public string Name { get; set; }
        public string Namespace { get; set; }
        public string BaseClass { get; set; }
        public bool IsPublic { get; set; }
        public bool IsBlock { get; set; }

        /// <summary>
        /// The names of the class's fields.
        /// </summary>
        public List<string> Variables { get; } = new List<string>();

        public void AddUsing(string name)
        {
            _usings.Add(name);
        }

        public void AddFucntion(VBFunction function)
        {
            _functions.Add(function);
        }

        /// <summary>
        /// Prints the Imports lines, a blank line, Namespace unindented, the Class line at level 1,
        /// Inherits and the fields at level 2, then the functions at level 2 with their bodies at
        /// level 3.
        /// </summary>
        public string GenCode()
        {
            var code = new StringBuilder();
            _usings.ForEach(p => code.AppendLine("Imports " + p));
            code.AppendLine().AppendLine("Namespace " + Namespace);
            VBStatement.Line(code, 1, (IsPublic ? "Public " : "") + "Class " + Name);
            VBStatement.Line(code, 2, "Inherits " + BaseClass);
            // Every field is declared As Object, so a parameter can hold a number or a string,
            // whichever the generated assignments give it; L gives eight spaces, then Public L As
            // Object.
            Variables.ForEach(p => VBStatement.Line(code, 2, "Public " + p + " As Object"));
            foreach (var function in _functions)
            {
                code.AppendLine();
                function.GenCode(code, 2);
            }
            VBStatement.Line(code, 1, "End Class");
            return code.AppendLine("End Namespace").ToString();
        }
    }

    public class VBFunction
    {
        public VBFunction(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public bool IsPublic { get; set; }
        public bool IsOverride { get; set; }
        public bool IsSub { get; set; }
        public VBCompoundStatement Body { get; } = new VBCompoundStatement();

        public void AddStatement(VBStatement statement)
        {
            Body.AddStatement(statement);
        }

        public VBStatement GenCallStatement()
        {
            // The call is the bare name with empty parentheses, such as SetInputParameter(); it
            // passes no arguments, matching the signature GenCode prints.
            return new VBStatementConst(Name + "()");
        }

        public void GenCode(StringBuilder code, int level)
        {
            var kind = IsSub ? "Sub" : "Function";
            // Signatures never take parameters; with IsPublic, IsOverride and IsSub all set this
            // prints Public Overrides Sub SetInputParameter(), closed by End Sub.
            VBStatement.Line(code, level, (IsPublic ? "Public " : "") + (IsOverride ? "Overrides " : "") + kind + " " + Name + "()");
            Body.GenCode(code, level + 1);
            VBStatement.Line(code, level, "End " + kind);
        }
    }

    public abstract class VBStatement
    {
        public abstract void GenCode(StringBuilder code, int level);

        internal static void Line(StringBuilder code, int level, string text)
        {
            // Level 3 gives twelve spaces before the text.
            code.Append(' ', level * 4).AppendLine(text);
        }
    }

    public class VBStatementConst : VBStatement
    {
        readonly string _text;

        public VBStatementConst(string text)
        {
            _text = text;
        }

        public override void GenCode(StringBuilder code, int level)
        {
            Line(code, level, _text);
        }
    }

    /// <summary>
    /// A ' comment line.
    /// </summary>
    public class VBStatementAnnotation : VBStatementConst
    {
        /// <summary>
        /// The ' prefix turns the whole text into a VB comment line, printed at the indent of the
        /// statements around it.
        /// </summary>
        public VBStatementAnnotation(string text) : base("' " + text)
        {
        }
    }

    /// <summary>
    /// Statements one after another.
    /// </summary>
    public class VBCompoundStatement : VBStatement
    {
        readonly List<VBStatement> _statements = new List<VBStatement>();

        public void AddStatement(VBStatement statement)
        {
            _statements.Add(statement);
        }

        public override void GenCode(StringBuilder code, int level)
        {
            GenBody(code, level);
        }

        protected void GenBody(StringBuilder code, int level)
        {
            _statements.ForEach(p => p.GenCode(code, level));
        }
    }

    /// <summary>
    /// A branch of an If: its condition, its comment and its statements.
    /// </summary>
    public class VBElseIf : VBCompoundStatement
    {
        public VBLogicFactor LogicExpression { get; set; }
        public VBStatementAnnotation Annotation { get; set; }

        internal void GenBranch(StringBuilder code, int level, string keyword)
        {
            // The row annotation goes above its If or ElseIf keyword, at the same indent.
            Annotation?.GenCode(code, level);
            // LogicExpression must be set before printing; a branch without one throws here.
            Line(code, level, keyword + " " + LogicExpression.GenCode() + " Then");
            GenBody(code, level + 1);
        }
    }

    public class VBElse : VBCompoundStatement
    {
    }

    public class VBIf : VBElseIf
    {
        readonly List<VBElseIf> _elseIfs = new List<VBElseIf>();

        public VBElse Else { get; set; }

        public void AddElseIf(VBElseIf elseIf)
        {
            _elseIfs.Add(elseIf);
        }

        /// <summary>
        /// Opens the If in owner on the first call and adds an ElseIf to it on every later one;
        /// returns the new branch.
        /// </summary>
        public static VBElseIf AddBranch(ref VBIf vbIf, VBCompoundStatement owner)
        {
            if (vbIf != null)
            {
                var elseIf = new VBElseIf();
                vbIf.AddElseIf(elseIf);
                return elseIf;
            }
            // Only the first branch is added to owner; later ElseIfs hang off it and are printed
            // by its GenCode, so the caller must keep passing the same variable, starting from
            // null. Three calls give If, ElseIf, ElseIf.
            vbIf = new VBIf();
            owner.AddStatement(vbIf);
            return vbIf;
        }

        public override void GenCode(StringBuilder code, int level)
        {
            GenBranch(code, level, "If");
            _elseIfs.ForEach(p => p.GenBranch(code, level, "ElseIf"));
            // Without an Else, nothing prints between the last branch and End If, so a value that
            // matches no branch skips every branch.
            if (Else != null)
            {
                Line(code, level, "Else");
                Else.GenCode(code, level + 1);
            }
            Line(code, level, "End If");
        }
    }

    public abstract class VBLogicFactor
    {
        public abstract string GenCode();
    }

    public class VBLogicTextFactor : VBLogicFactor
    {
        readonly string _text;

        public VBLogicTextFactor(string text)
        {
            _text = text;
        }

        public override string GenCode()
        {
            return _text;
        }
    }

    public class VBVariable
    {
        public VBVariable(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The bill of materials of the rule's runtime.
    /// </summary>
    public class VBBom : VBVariable
    {
        public VBBom() : base("Bom")
        {
        }

        public string NewBomItem()
        {
            // Returns expression text only; nothing is added to any function until a caller wraps
            // it in a statement.
            return Name + ".NewBomItem()";
        }

        public string AddBomItem()
        {
            // Always passes the BomItem variable's name, giving Bom.AddBomItem(BomItem).
            return Name + ".AddBomItem(" + new VBBomItem().Name + ")";
        }
    }

    public class VBBomItem : VBVariable
    {
        public VBBomItem() : base("BomItem")
        {
        }
    }

    public static class SystemVariableList
    {
        public static VBVariable GetPartNumber()
        {
            return new VBVariable("PartNumber");
        }
    }

    public static class VBCodeGenMisc
    {
        /// <summary>
        /// Assigment and Equal print the same a = b, since VB uses = for both; where the text is
        /// placed decides which one it means.
        /// </summary>
        public static string Assigment(string left, string right)
        {
            return left + " = " + right;
        }

        public static string Equal(string left, string right)
        {
            return left + " = " + right;
        }

        public static string StringLiteral(string text)
        {
            // Inner quotes are doubled, which is VB's escape: a"b becomes "a""b". A null text
            // gives the empty literal "" because the concatenation treats null as empty.
            return "\"" + text?.Replace("\"", "\"\"") + "\"";
        }
    }
}
