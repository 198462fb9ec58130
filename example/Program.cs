// The host's part: opens a PBOM sheet in the Excel stand-in, loads the platform's range configs
// for it, compiles it and prints the rule class and Expand.
using System;
using System.IO;
using Jalnovik.EDS.ExcelAddIn.Business.PBOM;
using Velririx.EDS.EPD.File.Data;
using Velririx.EDS.EPD.Office.Interop.Excel;

var sheet = args.Length > 0 ? args[0] : "example/PC1001.csv";
FileData.Load(Path.ChangeExtension(sheet, ".ranges.json"));
var saver = new PBomDbDataSaver
{
    ExcelApplication = new ExcelApplication(sheet),
    PCNo = Path.GetFileNameWithoutExtension(sheet)
};
Console.WriteLine(saver.CompileManager.Compile());
Console.WriteLine("Expand: " + saver.CompileManager.Expand);
