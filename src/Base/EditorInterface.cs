using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Jalnovik.EGI.PlatformService.Contract.Dto;
using Velririx.EDS.EPD.File.Data;
using Velririx.EDS.EPD.Office.Interop.Excel;

namespace Jalnovik.EDS.ExcelAddIn.Business.Base
{
    /// <summary>
    /// The editor of one sheet: its Excel application, its range configs, the rows read from it and
    /// the parts that work on them.
    /// </summary>
    public class EditorInterface
    {
        public IExcelApplication ExcelApplication { get; set; }

        /// <summary>
        /// The number of the sheet's file, which names its rule class.
        /// </summary>
        public string PCNo { get; set; }

        public CollectRefInfo CollectRefInfo { get; set; }

        public CompilerMangaerBase CompileManager { get; set; }

        /// <summary>
        /// The rows read by range name.
        /// </summary>
        public Dictionary<string, object> CacheReadedData { get; } = new Dictionary<string, object>();

        public List<EpdRangeInfoDto> RangeConfigInfo
        {
            get { return FileData.Instance.RangeConfigInfoCollections.Values.ToList(); }
        }

        public List<string> GetDbPropertyList()
        {
            return FileData.Instance.DbPropertyList;
        }

        /// <summary>
        /// Reads every range with the reader its config names and keeps the rows by range name.
        /// </summary>
        public void ReadExcelData()
        {
            CacheReadedData.Clear();
            foreach (var config in RangeConfigInfo)
            {
                var reader = (IRangeDataReader)Activator.CreateInstance(Type.GetType(config.RangeFullInfo.ReaderClassName, true), config);
                CacheReadedData[config.RangeFullInfo.Name] = reader.Read(ExcelApplication);
            }
            FileEntity.CacheReadedData = CacheReadedData;
        }
    }

    public class CollectRefInfo
    {
        public CollectRefInfo(EditorInterface editor)
        {
            Editor = editor;
        }

        public EditorInterface Editor { get; }
    }

    /// <summary>
    /// Hands out the rows read for a configured range.
    /// </summary>
    public class ExcelEntityRead
    {
        readonly List<EpdRangeInfoDto> _configs;
        readonly Dictionary<string, object> _cache;

        public ExcelEntityRead(List<EpdRangeInfoDto> configs, Dictionary<string, object> cache)
        {
            _configs = configs;
            _cache = cache;
        }

        /// <summary>
        /// The rows read for the range; null when it is not configured or was not read.
        /// </summary>
        public object GetDataEntity(string rangeName)
        {
            object rows = null;
            if (_configs.Any(p => p.RangeFullInfo.Name == rangeName))
            {
                _cache.TryGetValue(rangeName, out rows);
            }
            return rows;
        }
    }

    public static class ReaderHelper
    {
        public static void Serialize<T>(string filename, T obj)
        {
            using (var stream = File.Create(filename))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
            }
        }

        public static T Deserialize<T>(string filename)
        {
            using (var stream = File.OpenRead(filename))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
