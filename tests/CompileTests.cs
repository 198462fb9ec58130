/*
 * Compiles the sample sheet into its generated rule source and checks the bodies of the generated
 * subs line by line. Each case reopens the sheet, optionally with some CSV lines replaced, and
 * then calls CompileManager.Compile.
 */
using System;
using Velririx.EDS.ExcelAddIn.LanguagePackage;
using Xunit;

namespace PBom.Tests
{
    public class CompileTests
    {
        [Fact]
        public void CompilesTheSheetIntoItsRuleClass()
        {
            // Open copies the sheet to a fresh file and reloads the range configs, so no state
            // carries over from an earlier case.
            var saver = SampleSheet.Open();
            var code = saver.CompileManager.Compile();

            // Carriage returns are stripped so the check holds whichever line ending the generator
            // writes.
            Assert.Contains("Namespace PBom\n    Public Class PC1001\n        Inherits PBomRunItem\n", code.Replace("\r", ""));
            // Each part row group becomes one branch keyed by its part number, preceded by a
            // comment with its row span. When no branch matches, the code throws with the message
            // from BomBaseNonStandardCodeConst.
            Assert.Equal(new[]
            {
                "SaveParameter(\"Length\", Length)", "SaveParameter(\"Grade\", Grade)", "SaveParameter(\"Coating\", Coating)",
                "SaveParameter(\"Area\", Area)", "SaveParameter(\"Thickness\", Thickness)", "SaveParameter(\"Mass\", Mass)",
                "' Parts rows 24-26", "If PartNumber = \"PB100\" Then", "SelectPartInfor24tor26()",
                "' Parts rows 27-29", "ElseIf PartNumber = \"PB100-01\" Then", "SelectPartInfor27tor29()",
                "Else", "Throw New Exception(\"No part row matches the part number.\")", "End If"
            }, SampleSheet.Sub(code, "SelPartInfo"));
            // For PB100-01 the expected PN is only the key 01, which comes after the drawing
            // number and "-". For PB100, the drawing number alone, PN is the whole number.
            Assert.Equal(new[]
            {
                "' Parts rows 24-26", "If PartNumber = \"PB100\" Then", "PN = \"PB100\"",
                "' Parts rows 27-29", "ElseIf PartNumber = \"PB100-01\" Then", "PN = \"01\"", "Else", "PN = \"\"", "End If"
            }, SampleSheet.Sub(code, "ComputePNO"));
            // The part sub names its sub-part subs by first and last row. Rows 24 to 26 collapse
            // into the single call 24tor24.
            Assert.Equal(new[] { "' Parts rows 24-26", "Bom.ComponentNo = \"PB100\"", "SetSubPartInfor24tor24()" },
                         SampleSheet.Sub(code, "SelectPartInfor24tor26"));
            // A BOM item is created and added before its values are selected into it.
            Assert.Equal(new[] { "BomItem = Bom.NewBomItem()", "Bom.AddBomItem(BomItem)", "SelSubPartInfor24tor24()" },
                         SampleSheet.Sub(code, "SetSubPartInfor24tor24"));
            // The option rows 24 to 26, each conditioned on Grade, form one If/ElseIf chain. Row
            // 24's data-field values, Weight 12 and Color Red, follow it without a condition.
            Assert.Equal(new[]
            {
                "If Grade = \"A\" Then", "BomItem.Code = \"M-01\"", "BomItem.Name = \"Motor A\"", "BomItem.Qty = 1",
                "ElseIf Grade = \"B\" Then", "BomItem.Code = \"M-02\"", "BomItem.Name = \"Motor B\"", "BomItem.Qty = 1",
                "ElseIf Grade = \"C\" Then", "BomItem.Code = \"M-03\"", "BomItem.Name = \"Motor C\"", "BomItem.Qty = 2",
                "End If", "BomItem.Weight = 12", "BomItem.Color = \"Red\""
            }, SampleSheet.Sub(code, "SelSubPartInfor24tor24"));
            // Each XY table entry becomes its own If block, not an ElseIf, so every entry is
            // tested.
            Assert.Equal(new[] { "If Grade = \"A\" Then", "Thickness = 2", "End If", "If Grade = \"B\" Then", "Thickness = 3", "End If" },
                         SampleSheet.Sub(code, "ComputeXYTable"));
            // Formulas stay in sheet order: PartPropAssignDic(3) comes before (2).
            Assert.Equal(new[] { "Weight = Mass * 1.1", "PartPropAssignDic(1) = Length", "PartPropAssignDic(3) = Coating",
                                 "PartPropAssignDic(2) = Grade", "PartPropAssignDic(5) = Area" },
                         SampleSheet.Sub(code, "ComputeFormula"));
            // A numeric default such as 100 is emitted bare, while a text default such as A is
            // quoted.
            Assert.Equal(new[] { "Length = GetInputParameter(\"Length\", 100)", "Grade = GetInputParameter(\"Grade\", \"A\")",
                                 "Coating = GetInputParameter(\"Coating\", \"Zinc\")" },
                         SampleSheet.Sub(code, "SetInputParameter"));
            // ComputeXYTable runs after Thickness = 1, so with Grade A the value Thickness ends
            // with is 2.
            Assert.Equal(new[] { "Area = Length * 2", "Thickness = 1", "Mass = Area * 7.85", "ComputeXYTable()", "ComputeFormula()" },
                         SampleSheet.Sub(code, "ComputeInternalParameter"));
            Assert.Equal(new[] { "SetOutputProperty(\"Area\", Area)", "SetOutputProperty(\"Mass\", Mass)" },
                         SampleSheet.Sub(code, "OutputPropertyList"));
            // With the title row PB100 and an empty flag cell, Expand is 1.
            Assert.Equal(1, saver.CompileManager.Expand);
            // A second Compile gives the same text, so compiling leaves nothing behind that
            // changes the output.
            Assert.Equal(code, saver.CompileManager.Compile());
        }

        [Theory]
        [InlineData("SelectPartInfor24tor26", "SetSubPartInfor24tor24()")]
        [InlineData("SelectPartInfor27tor29", "SetSubPartInfor28tor28() SetSubPartInfor29tor29()")]
        [InlineData("SelectPartInfor27tor29", "SetSubPartInfor27tor27() SetSubPartInfor28tor28() SetSubPartInfor29tor29()", ",,,Length <= 50,H-01,Hose,1,,4,")]
        public void RegroupsTheOptionRowsOfEachShape(string partSub, string calls, string line28 = null)
        {
            var saver = line28 == null ? SampleSheet.Open() : SampleSheet.Open((28, line28));
            var body = SampleSheet.Sub(saver.CompileManager.Compile(), partSub);

            // The first two body lines, the row comment and the ComponentNo assignment, are
            // skipped, leaving only the sub-part calls.
            Assert.Equal(calls.Split(' '), body.GetRange(2, body.Count - 2));
        }

        [Fact]
        public void WithoutPartRowsComputePnoStaysEmptyAndNoPartMatches()
        {
            var saver = SampleSheet.Open((24, ",,S1,A,M-01,Motor A,1,,12,Red"), (27, ",,S4,B,V-01,Valve,2,,3,Blue"));
            var code = saver.CompileManager.Compile();

            Assert.Empty(SampleSheet.Sub(code, "ComputePNO"));
            // Index ^1 takes the last line of the body: with no branches left, the throw is all
            // that remains of the fallback.
            Assert.Equal("Throw New Exception(\"No part row matches the part number.\")", SampleSheet.Sub(code, "SelPartInfo")[^1]);
        }

        [Fact]
        public void AnEmptyTitleStopsTheCompile()
        {
            var saver = SampleSheet.Open((2, ""));

            var error = Assert.Throws<Exception>(() => saver.CompileManager.Compile());
            Assert.Equal(LanguageHelper.GetString("MBomCodeBuilder_TitleRangeEnityEmptyCheckTitleRangeDataWhetherRight"), error.Message);
            Assert.StartsWith("The title range holds no row", error.Message);
        }

        /// <summary>
        /// The flag cell is trimmed and compared to N: " y " and an empty cell both give 1, and
        /// only N gives 0.
        /// </summary>
        [Theory]
        [InlineData("PB100,", 1)]
        [InlineData("PB100, y ", 1)]
        [InlineData("PB100,N", 0)]
        public void ExpandIsSetByTheTitleFlag(string titleRow, int expand)
        {
            var saver = SampleSheet.Open((2, titleRow));
            saver.CompileManager.Compile();

            Assert.Equal(expand, saver.CompileManager.Expand);
        }
    }
}
