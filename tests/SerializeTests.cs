/*
 * Writes the read sheet entity to XML, loads it back, and checks that merged rows, data fields and
 * formula data survive. The check ends by compiling both the read entity and the loaded one and
 * comparing the source produced.
 */
using System.IO;
using System.Linq;
using Jalnovik.EDS.ExcelAddIn.Business.PBOM;
using Jalnovik.EDS.ExcelAddIn.Core.Const;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;
using Xunit;

namespace PBom.Tests
{
    public class SerializeTests
    {
        [Fact]
        public void TheReadSheetSavedToXmlLoadsBackTheSame()
        {
            var saver = SampleSheet.Open();
            saver.ReadExcelData();
            var read = new PBomEntity(saver.ExcelApplication);
            read.ReaderTest();
            var folder = Directory.CreateTempSubdirectory().FullName;

            read.Serialize(Path.Combine(folder, "read.xml"));
            var loaded = read.Deserialize(Path.Combine(folder, "read.xml"));

            // The Excel application is not written to the XML, so the loaded entity has none.
            Assert.Null(loaded.ExcelApplication);
            // SubPartInfoArray keeps a null list null across the round trip, so a single row stays
            // distinguishable from a merged one.
            Assert.Null(((SubPartInfo)loaded.PBom.PartInfos[1].PartInfos[0]).SubPartInfoList);
            var merged = (SubPartInfo)loaded.PBom.PartInfos[1].PartInfos[1];
            Assert.Equal(new[] { "Length <= 50", "Length > 50" }, merged.SubPartInfoList.Select(p => p.Condition.Single().Condition));
            Assert.Equal("H-02", merged.SubPartInfoList[1].Condition[0].Results[0].Value);
            Assert.Equal("4", merged.DataConfigableRang["SubPartData"].Data["Weight"]);
            Assert.Equal("net weight", loaded.PBom.Formulas[0].Data["Remark"]);
            Assert.Equal(Compile(saver, read.PBom), Compile(saver, loaded.PBom));
        }

        /// <summary>
        /// Builds the code builder by hand from the given entity, so the loaded copy is compiled
        /// without reading the sheet again.
        /// </summary>
        static string Compile(PBomDbDataSaver saver, PBomSingleEntity pbom)
        {
            return new PBomCodeBuilder
            {
                CANo = saver.PCNo,
                FileType = FileTypeFlag.PBom,
                RangeConfigList = saver.RangeConfigInfo,
                DbPropertyList = saver.GetDbPropertyList(),
                ExcelData = pbom
            }.Compile();
        }
    }
}
