using System;
using System.Data;
using System.Linq;
using MelteTia.Data;

internal sealed partial class RegionModel
{
    /// <summary>
    /// The part type column holds a fitting's part type, the fixed text of straight pipes and ducts,
    /// or nothing. A part type the products do not know is Unknown.
    /// </summary>
    internal static Product.PartType GetPartType(DataRow row)
    {
        string text = row[StringTable.ra(-1999531333)].ToString();
        return text == StringTable.ra(-1999515172) ? Product.PartType.Section : ParseEnum(text, Product.PartType.None, Product.PartType.Unknown);
    }

    /// <summary>
    /// The shape column holds the connector shapes joined by the shape separator.
    /// </summary>
    internal static Product.Shape[] GetShapes(DataRow row)
    {
        return row[StringTable.ra(-1999507353)].ToString()
            .Split(new string[] { StringTable.ra(-1999515144) }, StringSplitOptions.RemoveEmptyEntries)
            .Select(text => ParseEnum(text, Product.Shape.None, Product.Shape.Unknown)).ToArray();
    }

    internal static Product.SystemType GetSystemType(DataRow row)
    {
        return GetSystemTypeOfKind(row[StringTable.ra(-1999535666)].ToString());
    }

    /// <summary>
    /// The first level of a system path is the category kind, shown translated.
    /// </summary>
    internal static Product.SystemType GetSystemTypeOfPath(string systemPath)
    {
        return GetSystemTypeOfKind(systemPath.Split(new string[] { StringTable.ra(-1999535166) }, StringSplitOptions.RemoveEmptyEntries)[0]);
    }

    /// <summary>
    /// The row's region and product labels are the values ApplyProductRow has written; there is
    /// nothing left to set.
    /// </summary>
    internal static void ApplyRegionLabel(DataRow row)
    {
    }

    internal static void ApplyProductLabel(DataRow row)
    {
    }

    private static Product.SystemType GetSystemTypeOfKind(string kind)
    {
        kind = Localizer.FindKey(kind);
        return kind == StringTable.ra(-1999527546) ? Product.SystemType.Pipes
            : kind == StringTable.ra(-1999527449) ? Product.SystemType.Ducts : Product.SystemType.None;
    }

    private static T ParseEnum<T>(string text, T blank, T unknown) where T : struct
    {
        T value;
        return string.IsNullOrWhiteSpace(text) ? blank : Enum.TryParse(text, out value) ? value : unknown;
    }
}
