/*
 * Holds small projections and predicates for queries: a region's stored key and shown label, and
 * match objects that compare a product configuration or a Revit element with values held in their
 * fields.
 */
using System.IO;
using Autodesk.Revit.DB;
using MelteTia;
using Region = MelteTia.Data.Region;

internal sealed partial class QueryHelpers
{
    /// <summary>
    /// A region is stored by its file name and shown by its label.
    /// </summary>
    internal static string RegionKey(Region region)
    {
        // The folder is dropped, so regions in different folders with the same file name get equal
        // keys.
        return Path.GetFileName(region.Filename);
    }

    internal static string RegionLabel(Region region)
    {
        return region.VerName;
    }

    private sealed partial class ProductConfigMatch
    {
        internal bool IsMatch(ProductConfiguration configuration)
        {
            return configuration.SystemPath == SystemPath && configuration.GetShape() == Shape && configuration.ProductName == ProductName;
        }
    }

    private sealed partial class ParameterMatch
    {
        internal bool IsMatch(Element element)
        {
            // LookupParameter returns null for a parameter the element lacks, so the element must
            // carry the parameter named First.
            return element.LookupParameter(First).AsString() == Second;
        }
    }

    private sealed partial class NameMatch
    {
        internal bool IsMatch(Element element)
        {
            // Matches when the named parameter exists and has a value.
            return element.LookupParameter(Name).HasValue;
        }
    }
}
