/*
 * Reads the sample sheet's ranges into the PBom entity and checks what each range becomes. Read
 * opens the sheet with optional line edits and can drop range configs. It then reads the Excel
 * data and runs PBomEntity's reader over the same application.
 */
using System.Drawing;
using System.Linq;
using Jalnovik.EDS.ExcelAddIn.Business.PBOM;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;
using Velririx.EDS.EPD.File.Data;
using Xunit;

namespace PBom.Tests
{
    public class ReadTests
    {
        static PBomSingleEntity Read(params (int Line, string Text)[] edits)
        {
            return Read(new string[0], edits);
        }

        /// <summary>
        /// The ranges are removed after Open, because Open reloads every config from JSON and would
        /// otherwise restore them.
        /// </summary>
        static PBomSingleEntity Read(string[] droppedRanges, params (int Line, string Text)[] edits)
        {
            var saver = SampleSheet.Open(edits);
            foreach (var range in droppedRanges)
            {
                FileData.Instance.RangeConfigInfoCollections.Remove(range);
            }
            saver.ReadExcelData();
            var entity = new PBomEntity(saver.ExcelApplication);
            entity.ReaderTest();
            return entity.PBom;
        }

        [Fact]
        public void ReadsTheSheetRangesIntoEntities()
        {
            var pbom = Read();

            Assert.Equal("PB100", pbom.Title.DocumentNo);
            var singleRows = pbom.PartInfos[0];
            // Point X is the group's first row and Y its last: rows 24 to 26.
            Assert.Equal(new Point(24, 26), singleRows.RowRange);
            Assert.Equal(new[] { 24, 25, 26 }, singleRows.PartInfos.Select(p => p.RowIndex));
            Assert.Equal("Grade = \"A\"", singleRows.PartInfos[0].Condition.Single().Condition);
            Assert.Equal(new[] { "Code", "Name", "Qty" }, singleRows.PartInfos[0].Condition[0].Results.Select(p => p.Name));

            var mixed = pbom.PartInfos[1];
            Assert.Equal(new[] { 27, 28 }, mixed.PartInfos.Select(p => p.RowIndex));
            Assert.Equal("Length > 50", mixed.PartInfos[0].Condition.Single().Condition);
            // A row that is not merged keeps SubPartInfoList null rather than an empty list.
            Assert.Null(((SubPartInfo)mixed.PartInfos[0]).SubPartInfoList);
            var merged = (SubPartInfo)mixed.PartInfos[1];
            // The merged row carries no condition of its own. Its conditions sit on the children
            // with IDs 1 and 2, one per merged row.
            Assert.Empty(merged.Condition);
            Assert.Equal(new[] { "1", "2" }, merged.SubPartInfoList.Select(p => p.ID));
            Assert.Equal(new[] { "Length <= 50", "Length > 50" }, merged.SubPartInfoList.Select(p => p.Condition.Single().Condition));
            Assert.Equal(new[] { 1, 2 }, merged.SubPartInfoList.Select(p => p.Condition[0].Results[0].ValuePoint.Y));

            // A data-field value is reached by range name, SubPartData, and then by column title,
            // Weight.
            Assert.Equal("12", singleRows.PartInfos[0].DataConfigableRang["SubPartData"].Data["Weight"]);
            // Row 25 has no data-field range tied to it, so its dictionary stays empty.
            Assert.Empty(singleRows.PartInfos[1].DataConfigableRang);
            Assert.Equal("4", merged.DataConfigableRang["SubPartData"].Data["Weight"]);

            Assert.Equal(new[] { "Length", "Grade", "Coating" }, pbom.InputParameters.Select(p => p.Name));
            Assert.Equal(new[] { "Area", "Thickness", "Mass" }, pbom.InternalParameters.Select(p => p.Name));
            // Formulas keep sheet order across both formula ranges, so (3) precedes (2).
            Assert.Equal(new[] { "Weight", "PartPropAssignDic(1)", "PartPropAssignDic(3)", "PartPropAssignDic(2)", "PartPropAssignDic(5)" },
                         pbom.Formulas.Select(p => p.PropertyName));
            // Remark has no property of its own on FormulaEntity, so it lands in Data under its
            // column title.
            Assert.Equal("net weight", pbom.Formulas[0].Data["Remark"]);
            Assert.Equal(2, pbom.XyTableEntities.Count);
        }

        [Fact]
        public void RowsAboveTheFirstFilledKeyCellBelongToNoEntity()
        {
            // Emptying row 24's key cells leaves rows 24 to 26 above the first filled key, so only
            // the 27 to 29 group remains.
            var pbom = Read((24, ",,S1,A,M-01,Motor A,1,,12,Red"));

            Assert.Equal(new Point(27, 29), pbom.PartInfos.Single().RowRange);
        }

        [Fact]
        public void ASheetWithoutFormulaOrSubPartRangesStillReads()
        {
            // Four ranges are removed. The only formula left, PartPropAssignDic(5), comes from a
            // range still configured.
            var pbom = Read(new[] { "Formulas", "PropFormulas1", "PropFormulas2", "SubParts" });

            Assert.Equal(new[] { "PartPropAssignDic(5)" }, pbom.Formulas.Select(p => p.PropertyName));
            // Without the SubParts range, each part group still gets an empty PartInfos list, not
            // null.
            Assert.All(pbom.PartInfos, p => Assert.Empty(p.PartInfos));
        }
    }
}
