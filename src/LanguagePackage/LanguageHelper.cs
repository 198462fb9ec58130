using System.Resources;

namespace Velririx.EDS.ExcelAddIn.LanguagePackage
{
    /// <summary>
    /// The add-in's texts, by key, from LanguageHelper.resx.
    /// </summary>
    public static class LanguageHelper
    {
        static readonly ResourceManager Resources = new ResourceManager(typeof(LanguageHelper));

        public static string GetString(string key)
        {
            return Resources.GetString(key);
        }
    }
}
