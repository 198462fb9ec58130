/*
 * Reads the PBOM sheet's part list, sub-part list and title entity from the editor's range
 * configuration and cached read data into instance fields. ReadExcel first resolves the three
 * fixed names to range names for the PBom file type, then pulls each entity list through
 * ExcelEntityRead and keeps the first title entity.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Jalnovik.EDS.ExcelAddIn.Business.Base;
using Jalnovik.EDS.ExcelAddIn.Core.Const;
using Jalnovik.EDS.ExcelAddIn.DataEntity.PBom;
using Jalnovik.EDS.ExcelAddIn.Commons;
using Jalnovik.EDS.ExcelAddIn.DataEntityBase;

using Jalnovik.EGI.PlatformService.Contract;
using Velririx.EDS.ExcelAddIn.LanguagePackage;


namespace Jalnovik.EDS.ExcelAddIn.Business.PBOM
{
    /// <summary> 
    /// 上传、保存PBOM 
    /// </summary>
    public class PBOMSave
    {

        const string strDrwaing = "Drawing";

        /// <summary>
        /// Cast to int in ReadExcel so that the fixed-name lookup returns the PBom-specific range
        /// names.
        /// </summary>
        const FileTypeFlag FileType = FileTypeFlag.PBom;

        private EditorInterface editor;
       
        private List<PartInfo> listPart;            //零件列表
        private List<SubPartInfo> listBom; 
        private TitleCAEntity titleInfo;
        private List<string> listCol;

        /// <summary>
        /// These hold the range names resolved in ReadExcel and stay empty until it runs.
        /// </summary>
        private string strTitle = string.Empty;
        private string strPart =string.Empty;
        private string strBOM =string.Empty;

        public PBOMSave(EditorInterface ed)
        {
            this.editor = ed;
        }


        /// <summary>
        /// 1.读取Execl内容
        /// </summary>
        private void ReadExcel()
        {
            Dictionary<string, string> dictionary = CommonMothed.GetFixedName(new string[] { "PartInfo", "SubPartInfo", "Title" }, (int)FileType, editor.RangeConfigInfo);

            // Indexing throws KeyNotFoundException if GetFixedName leaves out any requested name.
            strPart = dictionary["PartInfo"];
            strBOM = dictionary["SubPartInfo"];
            strTitle = dictionary["Title"];

            try
            {
                ExcelEntityRead read = new ExcelEntityRead(editor.RangeConfigInfo, editor.CacheReadedData);

                // A list of the wrong entity type throws InvalidCastException here, which the
                // catch below reports with a localized message.
                listPart = (List<PartInfo>)read.GetDataEntity(strPart); 
                // A null result casts without error, so listPart and listBom may still be null
                // after this method returns.
                listBom = (List<SubPartInfo>)read.GetDataEntity(strBOM);

                List<TitleCAEntity> listTitle = (List<TitleCAEntity>)read.GetDataEntity(strTitle);

                // A null list and an empty list both end the read with the localized title error.
                if (listTitle == null || listTitle.Count == 0)
                {
                    throw new Exception(LanguageHelper.GetString("PBOMSave_TitleReaderError"));
                }
                else
                {
                    // Only the first title entity is kept, and any further rows are ignored.
                    titleInfo = listTitle[0];
                }
            }
            catch(InvalidCastException)
            {
                // Only cast failures are translated here, and the missing-title exception and any
                // others propagate as thrown.
                throw new InvalidCastException(LanguageHelper.GetString("PBOMSave_EnityChangeFailure"));
            }
        }


    }
}
