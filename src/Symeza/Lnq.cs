/*
 * Static LINQ helpers that reshape collections for the rest of the add-in. They invert maps, index
 * configuration lists by name or id, flatten values into key/value pairs or display strings, and
 * narrow Revit element collectors to matching ids. Each method is a single query with no shared
 * state. Most build dictionaries with ToDictionary, which throws ArgumentException when two items
 * yield the same key.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Symeza
{
    internal sealed class Lnq
    {
        /// <summary>
        /// Swaps keys and values, so the source values must be unique and non-null because they
        /// become keys; for example {a:1, b:1} throws on the second entry.
        /// </summary>
        internal static Dictionary<T2, T1> Rl<T1, T2>(Dictionary<T1, T2> mydictionary)
        {
            return mydictionary.ToDictionary(x => x.Value, x => x.Key);
        }

        /// <summary>
        /// Only elements passing prmFilter are read, and an element is kept when the named
        /// parameter's string equals val under ordinal ==.
        /// </summary>
        internal static List<ElementId> getElementsIdByParameter(string param, string val, LogicalAndFilter prmFilter, FilteredElementCollector Collector)
        {
            return Collector.WherePasses(prmFilter)
                            .ToElements()
                            .Where(a => a.get_Parameter(param).AsString() == val)
                            .Select(a => a.Id).ToList();
        }

        /// <summary>
        /// Unlike the overload above, val is a parameter name here, and an element is kept whenever
        /// that parameter currently has any value.
        /// </summary>
        internal static List<ElementId> getElementsIdByParameter(string val, LogicalAndFilter prmFilter, FilteredElementCollector Collector)
        {
            return Collector.WherePasses(prmFilter)
                            .ToElements()
                            .Where(a => a.LookupParameter(val).HasValue)
                            .Select(a => a.Id).ToList();
        }

        internal static Dictionary<string, MelteTia.RegionConfiguration> toDictionaryByName(List<MelteTia.RegionConfiguration> RegionConfigList)
        {
            return RegionConfigList.ToDictionary(RC => RC.Name);
        }


        internal static List<KeyValuePair<string, string>> Unpack(Dictionary<string, MelteTia.Parameters.MarkerDlgItem> Behaviors)
        {
            return Behaviors.Values.Select(a => new KeyValuePair<string, string>(a.Name, a.Value)).ToList();
        }

        internal static Dictionary<string, MelteTia.Data.ThicknessTableEx> dctByID()
        {
            return MelteTia.TableSettings.BelvezaSettings.GetInstance().ThicknessSelectionTablesEx.ToDictionary(item => item.Id);
        }



        internal static List<string> getKeysAsList(Dictionary<string, MelteTia.Info.RegionInfo> dict)
        {
            // Builds one display string per entry from Troformat and Language joined by a colon,
            // ignoring the dictionary keys.
            return dict.Values.Select(reg => reg.Troformat + ":" + reg.Language + ")").ToList();
        }

        internal static Dictionary<string, string> ToDictionaryKVA(Dictionary<string, MelteTia.Data.Region> Regions)
        {
            // Keys are the file name without its folder, so C:\data\de.xml gives de.xml, and two
            // regions whose files share a name in different folders throw.
            return Regions.Values.ToDictionary(reg => System.IO.Path.GetFileName(reg.Filename), reg => reg.VerName);
        }

        internal static Dictionary<string, MelteTia.Data.LambdaSheet> ToDictionaryByName(MelteTia.Data.Region reg)
        {
            return reg.LambdaSheets.ToDictionary(sheet => sheet.Name);
        }

        internal static List<string> getKeysAsList(Dictionary<string, MelteTia.Info.LanguageInfo> dict)
        {
            return dict.Values.Select(lang => lang.Troformat + ":" + lang.Language + ")").ToList();
        }

        internal static Dictionary<string, MelteTia.Data.Product> ToDictionaryByName(string language)
        {
           return MelteTia.TableSettings.BelvezaSettings.GetInstance().GetProdCollectionByLanguage(language).ToDictionary(prod => prod.ProductName);
        }

        internal static List<MelteTia.ProductConfiguration> getProdThicknessConfigs(MelteTia.RegionConfiguration reg, string language, MelteTia.Data.Product.Shape? shape, string filter)
        {
            // All three fields must match exactly, and passing null for shape matches no config
            // whose TheShape holds a value.
            return reg.ProdThicknessConfigs.Where(prodTypeConfig =>
                                                     (prodTypeConfig.Language == language) &&
                                                     (prodTypeConfig.TheShape == shape) &&
                                                     (prodTypeConfig.Filter == filter)).ToList();
        }

        internal static Dictionary<int, string> ToDictionaryByKVP(Stack<Dictionary<int, string>> stackDictionnary)
        {
            // Copies the top dictionary without popping it, so later edits to the copy leave the
            // stacked one unchanged; an empty stack throws InvalidOperationException.
            return stackDictionnary.Peek().ToDictionary(k => k.Key, k => k.Value);
        }

    }
}
