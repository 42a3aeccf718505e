/*
 * Builds the caption tables that name the add-in's data-table columns, and lists the insulation
 * categories. Each table is a dictionary from a column key, read from StringTable, to a display
 * caption translated through Localizer.Translate, or to null. The editor table comes from the
 * static EditorCaptions, which GetEditorCaptions simply forwards to, so static and instance
 * callers see the same columns. The report table is built separately in GetReportCaptions. Every
 * call rebuilds its dictionary and repeats all the string lookups and translations, so no caller
 * shares a table with another.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

internal sealed partial class ColumnMapper
{
    /// <summary>
    /// The editor table: its keys are the columns BuildElementTable creates and the editors, the
    /// rules and the apply step read. Columns with a null caption hold row state.
    /// </summary>
    internal Dictionary<string, string> GetEditorCaptions()
    {
        // Delegates to the static builder, so this instance method returns a fresh dictionary on
        // each call, just as EditorCaptions does, and a caller may change it freely.
        return ColumnMapper.EditorCaptions();
    }

    /// <summary>
    /// The report table: the thirteen columns the report groups on, the element id, and the
    /// computed quantities. The key order is the column order of the table and the detail sheet.
    /// A new dictionary is returned on every call, because the export removes keys from it.
    /// </summary>
    internal Dictionary<string, string> GetReportCaptions()
    {
        // Most entries are captioned by translating their own key. The last six keys take their
        // caption from a different StringTable entry than the key, so the shown name is not the
        // translation of the column name. The same key can be captioned differently in the two
        // tables: the key of -1999505853 is null here but translated in EditorCaptions, and
        // -1999531333 is translated here but null there. A repeated key in this initializer makes
        // the call throw ArgumentException, so every StringTable entry used as a key must give a
        // distinct string.
        return new Dictionary<string, string>
        {
            { StringTable.ra(-1999535666), null },
            { StringTable.ra(-1999535274), null },
            { StringTable.ra(-1999536117), null },
            { StringTable.ra(-1999536098), null },
            { StringTable.ra(-1999536084), Localizer.Translate(StringTable.ra(-1999536084), null) },
            { StringTable.ra(-1999505137), null },
            { StringTable.ra(-1999507968), Localizer.Translate(StringTable.ra(-1999507968), null) },
            { StringTable.ra(-1999531445), Localizer.Translate(StringTable.ra(-1999531445), null) },
            { StringTable.ra(-1999531333), Localizer.Translate(StringTable.ra(-1999531333), null) },
            { StringTable.ra(-1999507849), Localizer.Translate(StringTable.ra(-1999507849), null) },
            { StringTable.ra(-1999531435), Localizer.Translate(StringTable.ra(-1999531435), null) },
            { StringTable.ra(-1999507371), Localizer.Translate(StringTable.ra(-1999507371), null) },
            { StringTable.ra(-1999507344), Localizer.Translate(StringTable.ra(-1999507344), null) },
            { StringTable.ra(-1999505853), null },
            { StringTable.ra(-1999507453), Localizer.Translate(StringTable.ra(-1999507453), null) },
            { StringTable.ra(-1999507440), Localizer.Translate(StringTable.ra(-1999554476), null) },
            { StringTable.ra(-1999504373), Localizer.Translate(StringTable.ra(-1999554456), null) },
            { StringTable.ra(-1999507398), Localizer.Translate(StringTable.ra(-1999554558), null) },
            { StringTable.ra(-1999506453), Localizer.Translate(StringTable.ra(-1999554540), null) },
            { StringTable.ra(-1999506471), Localizer.Translate(StringTable.ra(-1999554518), null) },
            { StringTable.ra(-1999506491), Localizer.Translate(StringTable.ra(-1999554497), null) }
        };
    }

    /// <summary>
    /// The categories shared parameters are bound to: the two insulation categories.
    /// </summary>
    internal static BuiltInCategory[] GetInsulationCategories()
    {
        // A new array is returned on each call, so a caller that changes it affects no other
        // caller.
        return new BuiltInCategory[]
        {
            BuiltInCategory.OST_DuctInsulations,
            BuiltInCategory.OST_PipeInsulations
        };
    }

    /// <summary>
    /// Editor column to display name; the error list of a row names its columns by these keys.
    /// </summary>
    internal static Dictionary<string, string> EditorCaptions()
    {
        // Entries with a null value are not captioned. The other entries get their caption by
        // translating their own key. As in the report table, each key must come out distinct, or
        // building the dictionary throws ArgumentException and no editor table is produced.
        return new Dictionary<string, string>
        {
            { StringTable.ra(-1999510619), Localizer.Translate(StringTable.ra(-1999510619), null) },
            { StringTable.ra(-1999504952), null },
            { StringTable.ra(-1999505137), null },
            { StringTable.ra(-1999535666), null },
            { StringTable.ra(-1999535274), null },
            { StringTable.ra(-1999536117), null },
            { StringTable.ra(-1999536098), null },
            { StringTable.ra(-1999536084), Localizer.Translate(StringTable.ra(-1999536084), null) },
            { StringTable.ra(-1999507968), null },
            { StringTable.ra(-1999507849), Localizer.Translate(StringTable.ra(-1999507849), null) },
            { StringTable.ra(-1999514098), null },
            { StringTable.ra(-1999531445), Localizer.Translate(StringTable.ra(-1999531445), null) },
            { StringTable.ra(-1999531333), null },
            { StringTable.ra(-1999507353), null },
            { StringTable.ra(-1999531435), Localizer.Translate(StringTable.ra(-1999531435), null) },
            { StringTable.ra(-1999531517), Localizer.Translate(StringTable.ra(-1999531517), null) },
            { StringTable.ra(-1999528712), Localizer.Translate(StringTable.ra(-1999528712), null) },
            { StringTable.ra(-1999528722), Localizer.Translate(StringTable.ra(-1999528722), null) },
            { StringTable.ra(-1999510713), null },
            { StringTable.ra(-1999510608), null },
            { StringTable.ra(-1999560402), null },
            { StringTable.ra(-1999560389), null },
            { StringTable.ra(-1999507922), null },
            { StringTable.ra(-1999507344), Localizer.Translate(StringTable.ra(-1999507344), null) },
            { StringTable.ra(-1999505853), Localizer.Translate(StringTable.ra(-1999505853), null) },
            { StringTable.ra(-1999534406), Localizer.Translate(StringTable.ra(-1999534406), null) },
            { StringTable.ra(-1999507581), null },
            { StringTable.ra(-1999507562), null },
            { StringTable.ra(-1999534527), null },
            { StringTable.ra(-1999554395), null },
            { StringTable.ra(-1999554373), null },
            { StringTable.ra(-1999507440), null },
            { StringTable.ra(-1999505131), Localizer.Translate(StringTable.ra(-1999505131), null) },
            { StringTable.ra(-1999510779), Localizer.Translate(StringTable.ra(-1999510779), null) },
            { StringTable.ra(-1999510674), Localizer.Translate(StringTable.ra(-1999510674), null) },
            { StringTable.ra(-1999504297), null },
            { StringTable.ra(-1999531506), null },
            { StringTable.ra(-1999531499), null },
            { StringTable.ra(-1999507547), null },
            { StringTable.ra(-1999535678), null },
            { StringTable.ra(-1999507533), null },
            { StringTable.ra(-1999510694), null },
            { StringTable.ra(-1999510972), null },
            { StringTable.ra(-1999510662), null },
            { StringTable.ra(-1999508415), null }
        };
    }
}
