// Stand-in for Excel and the add-in's interop wrapper: one worksheet saved as CSV, whose cell texts
// are handed out by range address.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CsvHelper;

namespace Velririx.EDS.EPD.Office.Interop.Excel
{
    public interface IExcelApplication
    {
        /// <summary>The texts of the cells of a range such as "A5:D9", by row and column.</summary>
        string[,] GetRangeTexts(string address);
    }

    public class ExcelApplication : IExcelApplication
    {
        readonly List<string[]> _rows = new List<string[]>();

        /// <summary>Opens the worksheet saved in the CSV file.</summary>
        public ExcelApplication(string csvFile)
        {
            var options = new CsvReaderOptions { HasHeader = false, SkipEmptyLines = false };
            using (var reader = CsvReader.FromFile(csvFile, options))
            {
                while (reader.Read())
                {
                    _rows.Add(Enumerable.Range(0, reader.FieldCount).Select(reader.GetString).ToArray());
                }
            }
        }

        public string[,] GetRangeTexts(string address)
        {
            var match = Regex.Match(address, @"^([A-Z]+)(\d+):([A-Z]+)(\d+)$");
            int firstColumn = Column(match.Groups[1].Value), firstRow = int.Parse(match.Groups[2].Value);
            int lastColumn = Column(match.Groups[3].Value), lastRow = int.Parse(match.Groups[4].Value);
            var texts = new string[lastRow - firstRow + 1, lastColumn - firstColumn + 1];
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    var cells = row <= _rows.Count ? _rows[row - 1] : new string[0];
                    texts[row - firstRow, column - firstColumn] = column <= cells.Length ? cells[column - 1] : "";
                }
            }
            return texts;
        }

        static int Column(string letters)
        {
            return letters.Aggregate(0, (number, letter) => number * 26 + letter - 'A' + 1);
        }
    }
}
