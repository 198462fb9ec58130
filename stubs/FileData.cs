// Stand-in for the platform service's data of the open file: the range configs of the sheet and the
// platform's DB property names, loaded from a JSON file instead of the service.
using System.Collections.Generic;
using System.Text.Json;
using Jalnovik.EGI.PlatformService.Contract.Dto;

namespace Velririx.EDS.EPD.File.Data
{
    public class FileData
    {
        public static FileData Instance { get; private set; } = new FileData();

        /// <summary>The range configs keyed by range name.</summary>
        public Dictionary<string, EpdRangeInfoDto> RangeConfigInfoCollections { get; set; } = new Dictionary<string, EpdRangeInfoDto>();

        /// <summary>The property names the platform's database keeps for a part.</summary>
        public List<string> DbPropertyList { get; set; } = new List<string>();

        /// <summary>Makes the data of the given JSON file the current instance.</summary>
        public static void Load(string jsonFile)
        {
            Instance = JsonSerializer.Deserialize<FileData>(System.IO.File.ReadAllText(jsonFile));
        }
    }
}
