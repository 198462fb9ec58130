using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnovik.EDS.ExcelAddIn.Business.PBOM;
using Velririx.EDS.EPD.File.Data;
using Velririx.EDS.EPD.Office.Interop.Excel;
using Xunit;

// The platform's data and the rows read are held statically, as in the add-in.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PBom.Tests
{
    /// <summary>
    /// The example's sample sheet opened as the host opens it, with some of its lines replaced.
    /// </summary>
    static class SampleSheet
    {
        public static PBomDbDataSaver Open(params (int Line, string Text)[] edits)
        {
            var lines = File.ReadAllLines("PC1001.csv");
            foreach (var edit in edits)
            {
                lines[edit.Line - 1] = edit.Text;
            }
            var sheet = Path.Combine(Directory.CreateTempSubdirectory().FullName, "PC1001.csv");
            File.WriteAllLines(sheet, lines);
            FileData.Load("PC1001.ranges.json");
            return new PBomDbDataSaver { ExcelApplication = new ExcelApplication(sheet), PCNo = "PC1001" };
        }

        /// <summary>
        /// The trimmed lines of the body of a sub of the generated source.
        /// </summary>
        public static List<string> Sub(string code, string name)
        {
            var lines = code.Split('\n').Select(p => p.Trim()).ToList();
            int start = lines.FindIndex(p => p.EndsWith("Sub " + name + "()")) + 1;
            return lines.Skip(start).TakeWhile(p => p != "End Sub").ToList();
        }
    }
}
