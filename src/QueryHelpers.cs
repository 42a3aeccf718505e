/*
 * Static helpers that reshape dictionaries and lists from the region data and the Revit model into
 * lookups and label lists. The element searches apply the given LogicalAndFilter on the collector,
 * keep the elements that pass the IsMatch method of a small match object built from the arguments,
 * and return their ElementIds. The nested match classes carry the criteria only as public fields.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelteTia;
using MelteTia.Data;
using Region = MelteTia.Data.Region;

internal sealed partial class QueryHelpers
{
    public QueryHelpers()
    {
    }

    /// <summary>
    /// Swaps keys and values, so {a:1, b:2} becomes {1:a, 2:b}; two keys sharing a value throw
    /// ArgumentException, and a null value throws when used as a key.
    /// </summary>
    internal static Dictionary<T2, T1> LabelEntries<T1, T2>(Dictionary<T1, T2> dictionary)
    {
        return dictionary.ToDictionary(pair => pair.Value, pair => pair.Key);
    }

    internal static List<ElementId> FindElementIdsByParameters(string first, string second, LogicalAndFilter filter, FilteredElementCollector collector)
    {
        ParameterMatch match = new ParameterMatch { First = first, Second = second };
        // ToElements loads every element that passes the filter before the match runs in memory.
        return collector.WherePasses(filter).ToElements().Where(match.IsMatch)
            .Select(element => element.Id).ToList();
    }

    internal static List<ElementId> FindElementIdsByName(string name, LogicalAndFilter filter, FilteredElementCollector collector)
    {
        NameMatch match = new NameMatch { Name = name };
        return collector.WherePasses(filter).ToElements().Where(match.IsMatch)
            .Select(element => element.Id).ToList();
    }

    /// <summary>
    /// Throws if two configurations have the same Name. The same rule holds for the other
    /// ByName lookups that follow.
    /// </summary>
    internal static Dictionary<string, RegionConfiguration> ConfigurationsByName(List<RegionConfiguration> configurations)
    {
        return configurations.ToDictionary(configuration => configuration.Name);
    }

    internal static List<KeyValuePair<string, string>> LabelEntries(Dictionary<string, ValueEntry> entries)
    {
        // Yields one pair of TemplateName and Caption per entry, in the order of the dictionary's
        // values; the keys are not used.
        return (from entry in entries.Values select new KeyValuePair<string, string>(entry.TemplateName, entry.Caption)).ToList();
    }

    internal static Dictionary<string, ThicknessTableEx> ThicknessTablesByName()
    {
        // Keyed by each table's Id, for the region that AppState currently returns.
        return AppState.GetRegion().ThicknessSelectionTablesEx.ToDictionary(table => table.Id);
    }

    internal static List<string> LabelEntries(Dictionary<string, RegionEntry> entries)
    {
        return (from entry in entries.Values select entry.LocalFileName).ToList();
    }

    internal static Dictionary<string, string> LabelEntries(Dictionary<string, Region> regions)
    {
        // Key and label both come from RegionKey and RegionLabel applied to each region; a
        // repeated key throws.
        return regions.Values.ToDictionary(RegionKey, RegionLabel);
    }

    internal static Dictionary<string, LambdaSheet> LambdaSheetsByName(Region region)
    {
        return region.LambdaSheets.ToDictionary(sheet => sheet.Name);
    }

    internal static List<string> LabelEntries(Dictionary<string, CustomDictionaryEntry> entries)
    {
        return (from entry in entries.Values select entry.LocalFileName).ToList();
    }

    internal static Dictionary<string, Product> ProductsByName(string name)
    {
        return AppState.GetRegionModel().GetProductsByFamily(name).ToDictionary(product => product.ProductName);
    }

    internal static List<ProductConfiguration> ProductConfigsFiltered(RegionConfiguration configuration, string systemPath, Product.Shape? shape, string productName)
    {
        ProductConfigMatch match = new ProductConfigMatch { SystemPath = systemPath, Shape = shape, ProductName = productName };
        // Keeps the matching configurations in their original order.
        return configuration.ProdThicknessConfigs.Where(match.IsMatch).ToList();
    }

    internal static Dictionary<int, string> TopLevelMap(Stack<Dictionary<int, string>> stack)
    {
        // Returns a new dictionary holding the pairs of the top map, so changes to it leave the
        // stack unchanged; an empty stack makes Peek throw InvalidOperationException.
        return stack.Peek().ToDictionary(pair => pair.Key, pair => pair.Value);
    }

    private sealed partial class ProductConfigMatch
    {
        public string SystemPath;

        public Product.Shape? Shape;

        public string ProductName;
    }

    private sealed partial class ParameterMatch
    {
        public string First;

        public string Second;
    }

    private sealed partial class NameMatch
    {
        public string Name;
    }
}
