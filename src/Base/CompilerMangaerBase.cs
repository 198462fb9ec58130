using System.Linq;
using Jalnovik.EDS.ExcelAddIn.Core.Const;

namespace Jalnovik.EDS.ExcelAddIn.Business.Base
{
    /// <summary>
    /// Compiles the sheet of an editor into the source of its rule class.
    /// </summary>
    public abstract class CompilerMangaerBase
    {
        protected CompilerMangaerBase(EditorInterface data)
        {
            CompileData = data;
        }

        public EditorInterface CompileData { get; }

        /// <summary>
        /// The file type of the sheet's range configs.
        /// </summary>
        public FileTypeFlag CurrentFileType
        {
            get { return (FileTypeFlag)CompileData.RangeConfigInfo.First().RangeFullInfo.FileType; }
        }

        public bool IsBlock { get; set; }

        /// <summary>
        /// 1 when the rule's bill is expanded, else 0.
        /// </summary>
        public int Expand { get; protected set; }

        protected abstract void ReadData();

        protected abstract string CompileCode();

        protected abstract void GetExpand();

        /// <summary>
        /// Reads the sheet, then its data, compiles it and sets Expand; returns the source.
        /// </summary>
        public string Compile()
        {
            CompileData.ReadExcelData();
            ReadData();
            var code = CompileCode();
            GetExpand();
            return code;
        }
    }
}
