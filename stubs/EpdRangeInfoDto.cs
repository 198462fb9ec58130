// Stand-in for the platform service's range DTO: where a range of a sheet is, what it is and which
// reader class reads it. Only the members the add-in uses.
namespace Jalnovik.EGI.PlatformService.Contract.Dto
{
    public class EpdRangeInfoDto
    {
        public EpdRangeFullInfoDto RangeFullInfo { get; set; } = new EpdRangeFullInfoDto();
    }

    public class EpdRangeFullInfoDto
    {
        /// <summary>The range's own name.</summary>
        public string Name { get; set; }

        /// <summary>The fixed name of the range's kind: Title, Input, PartInfo, SubPartInfo, ...</summary>
        public string FindName { get; set; }

        /// <summary>The fixed name of the range this one belongs to, if any.</summary>
        public string AssociateRange { get; set; }

        public int IsFix { get; set; }

        /// <summary>The range's cells as an Excel address, such as "A5:D9"; its first row holds the column titles.</summary>
        public string RangeAddress { get; set; }

        /// <summary>The type of file the range belongs to; 510 is PBOM.</summary>
        public int FileType { get; set; }

        /// <summary>The full name of the class that reads the range, in the form Type.GetType resolves.</summary>
        public string ReaderClassName { get; set; }
    }
}
