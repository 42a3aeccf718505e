/*
 * Holds per-language text for a language name and a region name; each getter always returns one
 * fixed field, English for the language and Chinese for the region, without reading any setting.
 */
using DropDownControls;
using MelteTia.Data;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using System.Xml.Schema;
using System.Media;
using System.Xml.Serialization;

namespace MelteTia.Info
{
    internal sealed  class LanguageInfo
    {
        public string language_CH;
        public string language_EN;

        public string language_JP;
        public string language_TC;

        internal string GetLanguageByRegion()
        {
            return this.language_EN;
        }


    }


    internal sealed  class RegionInfo
    {
        public string region_CH;
        public string region_EN;
        public string region_JP;

        internal string GetRegionByRegion()
        {
            return this.region_CH;
        }

    }
}
