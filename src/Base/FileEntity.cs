using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;
using Jalnovik.EGI.PlatformService.Contract.Dto;

namespace Jalnovik.EDS.ExcelAddIn.Business.Base
{
    /// <summary>
    /// The entities of a file, taken from the rows its editor last read.
    /// </summary>
    public class FileEntity
    {
        /// <summary>
        /// The rows of each range by range name, as the editor's read left them.
        /// </summary>
        internal static Dictionary<string, object> CacheReadedData = new Dictionary<string, object>();

        public List<EpdRangeInfoDto> ConfigList { get; set; }

        /// <summary>
        /// A list holding the config of the fixed name, or null if there is none.
        /// </summary>
        public List<EpdRangeInfoDto> GetRangeConfigByFindName(string findName)
        {
            var config = ConfigList.FirstOrDefault(p => p.RangeFullInfo.FindName == findName);
            return config == null ? null : new List<EpdRangeInfoDto> { config };
        }

        /// <summary>
        /// One list per config of the fixed name, or null if there is none.
        /// </summary>
        public List<List<EpdRangeInfoDto>> GetRangeConfigListByFindName(string findName)
        {
            var configs = ConfigList.Where(p => p.RangeFullInfo.FindName == findName).Select(p => new List<EpdRangeInfoDto> { p }).ToList();
            return configs.Count == 0 ? null : configs;
        }

        public void CheckAttachRangeConfig(EpdRangeInfoDto config, List<EpdRangeInfoDto> configs)
        {
            if (!configs.Contains(config))
            {
                configs.Add(config);
            }
        }

        /// <summary>
        /// The rows read for the range of the first config; null when there is no config or the range was not read.
        /// </summary>
        public List<T> GetEntityListFromCache<T>(List<EpdRangeInfoDto> configs) where T : EntityBase
        {
            return configs == null ? null : ReadCache<T>(configs[0]);
        }

        public static List<T> GetEntityListFromCache<T>(List<EpdRangeInfoDto> configs, Point rows) where T : EntityBase
        {
            return GetEntityListFromCache<T>(configs[0], rows);
        }

        /// <summary>
        /// The rows read for the range that start within the given sheet rows.
        /// </summary>
        public static List<T> GetEntityListFromCache<T>(EpdRangeInfoDto config, Point rows) where T : EntityBase
        {
            return ReadCache<T>(config)?.Where(p => rows.X <= p.RowRange.X && p.RowRange.X <= rows.Y).ToList();
        }

        static List<T> ReadCache<T>(EpdRangeInfoDto config)
        {
            object rows;
            return CacheReadedData.TryGetValue(config.RangeFullInfo.Name, out rows) ? ((IEnumerable)rows).Cast<T>().ToList() : null;
        }
    }
}
