using System.Collections.Generic;
using System.Linq;
using Jalnovik.EGI.PlatformService.Contract.Dto;

namespace Jalnovik.EDS.ExcelAddIn.Commons
{
    public static class CommonHelper
    {
        /// <summary>
        /// The part number of a row: document number, "-", key, then the suffix.
        /// </summary>
        public static string GeneratePartNo(string drawingNo, string key, string suffix)
        {
            return drawingNo + "-" + key + suffix;
        }
    }

    public static class CommonMothed
    {
        /// <summary>
        /// The range name of each fixed name, among the configs of the file type.
        /// </summary>
        public static Dictionary<string, string> GetFixedName(string[] findNames, int fileType, List<EpdRangeInfoDto> configs)
        {
            return configs.Select(p => p.RangeFullInfo)
                          .Where(p => p.FileType == fileType && findNames.Contains(p.FindName))
                          .GroupBy(p => p.FindName)
                          .ToDictionary(p => p.Key, p => p.First().Name);
        }
    }

    public static class BomBaseNonStandardCodeConst
    {
        public const string UNSTANDARD_PARTNO_NOMATCH = "No part row matches the part number.";
    }
}
