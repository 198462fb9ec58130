using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Jalnovik.EDS.ExcelAddIn.Business.Base.LogicTable;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;
using Jalnovik.EGI.PlatformService.Contract.Dto;
using Velririx.EDS.EPD.Office.Interop.Excel;

namespace Jalnovik.EDS.ExcelAddIn.Business.Base
{
    /// <summary>
    /// What the editor calls on the reader that a range config names.
    /// </summary>
    public interface IRangeDataReader
    {
        /// <summary>
        /// The entities of the range, as a List of the reader's entity type.
        /// </summary>
        object Read(IExcelApplication excel);
    }

    /// <summary>
    /// Reads a range into entities: its first row holds the column titles, matched to T's
    /// properties (other columns go to Data); a row whose key cell is filled starts an entity and
    /// the rows under it with that cell empty belong to it.
    /// </summary>
    public class DataReaderBase<T> : IRangeDataReader where T : EntityBase, new()
    {
        protected readonly EpdRangeInfoDto Config;

        public DataReaderBase(EpdRangeInfoDto config)
        {
            Config = config;
        }

        public object Read(IExcelApplication excel)
        {
            var cells = excel.GetRangeTexts(Config.RangeFullInfo.RangeAddress);
            var titles = Enumerable.Range(0, cells.GetLength(1)).Select(column => cells[0, column]).ToList();
            int titleRow = int.Parse(Regex.Match(Config.RangeFullInfo.RangeAddress, @"\d+").Value);
            int keyColumn = KeyColumn(titles);
            var entityRows = new List<List<int>>();
            for (int row = 1; row < cells.GetLength(0); row++)
            {
                if (!string.IsNullOrWhiteSpace(cells[row, keyColumn]))
                {
                    entityRows.Add(new List<int>());
                }
                entityRows.LastOrDefault()?.Add(row);
            }
            return entityRows.Select(rows => ReadEntity(cells, titles, rows, titleRow)).ToList();
        }

        /// <summary>
        /// The column whose filled cell starts an entity.
        /// </summary>
        protected virtual int KeyColumn(List<string> titles)
        {
            return 0;
        }

        /// <summary>
        /// Builds the entity of the given rows (indexes in the range) from their first row.
        /// </summary>
        protected virtual T ReadEntity(string[,] cells, List<string> titles, List<int> rows, int titleRow)
        {
            var entity = new T { RowRange = new Point(titleRow + rows[0], titleRow + rows.Last()) };
            for (int column = 0; column < titles.Count; column++)
            {
                var property = typeof(T).GetProperty(titles[column]);
                if (property != null && property.PropertyType == typeof(string))
                {
                    property.SetValue(entity, cells[rows[0], column]);
                }
                else if (entity is ConfigableEntity)
                {
                    (entity as ConfigableEntity).Data[titles[column]] = cells[rows[0], column];
                }
            }
            return entity;
        }
    }

    /// <summary>
    /// Reads a table whose rows are options chosen by condition: every row of an entity gives one
    /// ConditionResult, its Condition cell and its other cells as Results.
    /// </summary>
    public abstract class DataReaderBaseForCondition<T> : DataReaderBase<T> where T : SubPartInfoBase, new()
    {
        const string ConditionColumn = "Condition";

        readonly LogicTableReader _tableReader = new LogicTableReader();

        protected DataReaderBaseForCondition(EpdRangeInfoDto config) : base(config)
        {
            SetTableReaderForPBomTable(_tableReader);
        }

        /// <summary>
        /// The entity whose rows were read last.
        /// </summary>
        protected T TempRowEntity { get; private set; }

        public abstract void SetTableReaderForPBomTable(LogicTableReader reader);

        protected abstract void DoingAfterPerRowReading(LogicTableReader reader);

        protected override int KeyColumn(List<string> titles)
        {
            return titles.IndexOf(_tableReader.PBomPNKeyColumn);
        }

        protected override T ReadEntity(string[,] cells, List<string> titles, List<int> rows, int titleRow)
        {
            var entity = base.ReadEntity(cells, titles, rows, titleRow);
            int keyColumn = KeyColumn(titles), conditionColumn = titles.IndexOf(ConditionColumn);
            _tableReader.TableLeftCornerRow = entity.RowRange.X;
            _tableReader.YTableResultRows = rows.Select(row => titleRow + row).ToList();
            entity.Condition = rows.Select(row => new ConditionResult
            {
                Condition = cells[row, conditionColumn],
                Results = Enumerable.Range(0, titles.Count)
                    .Where(column => column != keyColumn && column != conditionColumn)
                    .Select(column => new ConditionResultItem
                    {
                        Name = titles[column],
                        Value = cells[row, column],
                        ValuePoint = new Point(column + 1, titleRow + row - _tableReader.TableLeftCornerRow + 1)
                    }).ToList()
            }).ToList();
            TempRowEntity = entity;
            DoingAfterPerRowReading(_tableReader);
            return entity;
        }
    }

    /// <summary>
    /// One option row: its condition and the values it gives.
    /// </summary>
    public class ConditionResult
    {
        public string Condition { get; set; }
        public List<ConditionResultItem> Results { get; set; }
    }

    public class ConditionResultItem
    {
        /// <summary>
        /// The column title.
        /// </summary>
        public string Name { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// X is the column in the range, from 1; Y the row, from 1 at the entity's first row.
        /// </summary>
        public Point ValuePoint { get; set; }
    }
}
