/*
 * Chooses family type names, either from a comma-separated mapping file kept beside a given path
 * or from the symbols of a loaded Revit family. Each resolver starts a table whose first column is
 * DefaultType and fills it through LoadFromFile or LoadFromFamily. A single row's first value is
 * returned directly; SelectionDialog opens only when there are several rows to choose from. The
 * variants differ in their source and in what they return when nothing is found: null, an empty
 * array or the caller's defaults. FindFamilySymbolByName turns a chosen name back into the
 * family's symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Settings;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Lighting;

using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Security.AccessControl;
using System.Security.Principal;

using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.UI.Selection;
using System.Net.NetworkInformation;

internal sealed class FamilyTypeNames
{
    /// <summary>
    /// The mapping file takes precedence: when it exists, the family's own types are not read. With
    /// more than one row the user picks one in a single-selection dialog, and its first value is
    /// returned.
    /// </summary>
    public static string ResolveTypeName(string path, Family family)
    {
        //Data Table
        DataTable dtable = new DataTable();
        dtable.Columns.Add("DefaultType", typeof(string));

        //Mapping - Constructing File Name
        string mappngs = Path.ChangeExtension(path, ".pcoxlsx");
        // Path.ChangeExtension swaps only the extension, so for C:\Lib\Door.rfa the file looked
        // for is C:\Lib\Door.pcoxlsx in the same folder.
        if (File.Exists(mappngs)) LoadFromFile(mappngs, dtable);
        else
        {
            //Defaults
            LoadFromFamily(family, dtable);
        }

        //Mapping
        if (dtable.Rows.Count <= 1) return dtable.Rows[0][0].ToString();
        return SelectionDialog.SelectRows(dtable, false)[0];
    }

    /// <summary>
    /// Reads only the mapping file and returns null when the file is missing or holds no data rows.
    /// </summary>
    public static string ResolveTypeNameFromFile(string path)
    {
        DataTable dtable = new DataTable();
        dtable.Columns.Add("DefaultType", typeof(string));

        //Mapping - Constructing File Name
        string mappngs = Path.ChangeExtension(path, ".pcoxlsx");
        if (File.Exists(mappngs)) LoadFromFile(mappngs, dtable);

        //Mapping
        if (dtable.Rows.Count == 0) return null;
        if (dtable.Rows.Count <= 1) return dtable.Rows[0][0].ToString();
        return SelectionDialog.SelectRows(dtable, false)[0];
    }

    /// <summary>
    /// Offers every type of the family; a family with one type returns it without a dialog.
    /// </summary>
    public static string ResolveTypeNameFromFamily(Family family)
    {
        DataTable dtable = new DataTable();
        dtable.Columns.Add("DefaultType", typeof(string));

        LoadFromFamily(family, dtable);

        //Mapping
        if (dtable.Rows.Count <= 1) return dtable.Rows[0][0].ToString();
        return SelectionDialog.SelectRows(dtable, false)[0];
    }

    /// <summary>
    /// Returns the first symbol whose Name equals name exactly, or null when none does; the order
    /// is that of the set from GetFamilySymbolIds.
    /// </summary>
    internal static FamilySymbol FindFamilySymbolByName(Family family, string name)
    {
        //SymbolName
        ISet<ElementId> symbols = family.GetFamilySymbolIds();
        FamilySymbol fSymbol = null;
        foreach (ElementId eid in symbols)
        {
            FamilySymbol s = family.Document.GetElement(eid) as FamilySymbol;
            if (s.Name == name) { fSymbol = s; break; }
        }
        return fSymbol;
    }

    static void LoadFromFamily(Family family, DataTable table)
    {
        // Adds one row per symbol, with its name in the first column, DefaultType.
        ISet<ElementId> symbols = family.GetFamilySymbolIds();
        foreach (ElementId eid in symbols)
        {
            FamilySymbol s = family.Document.GetElement(eid) as FamilySymbol;

            table.Rows.Add(new object[] { s.Name });
        }
    }

    /// <summary>
    /// The first line holds the headers. Its first field is skipped because the table already has
    /// DefaultType, and each other header is cut at its first '#' to give the column name. For
    /// "Type,Width#mm,Depth" the columns are DefaultType, Width and Depth, and the line "A,10,20"
    /// becomes a row with those three values.
    /// </summary>
    static void LoadFromFile(string path, DataTable table)
    {
        string[] values;
        StreamReader reader = new StreamReader(path);
        string _rawData = reader.ReadToEnd();
        reader.Close();
        reader.Dispose();

        // Turning each \r into \n makes Windows line ends produce blank lines, which the Trim
        // check below skips along with truly empty lines.
        string[] lines = _rawData.Replace("\r", "\n").Split(new char[] { '\n' });

        List<string> rows = new List<string>();
        rows.AddRange(lines);

        string[] headers = rows[0].Split(new char[] { ',' });
        for (int i = 1; i < headers.Length; i++)
        {
            string columnName = headers[i].Split(new char[] { '#' })[0];
            table.Columns.Add(columnName, typeof(string));
        }

        for (int i = 1; i < rows.Count; i++)
        {
            string _row = rows[i];
            if (_row.Trim() == string.Empty) continue;
            // Fields are split on every comma with no quoting, so a value cannot itself contain a
            // comma.
            values = _row.Split(new char[] { ',' });//Data each line
            table.Rows.Add(values);
        }
    }

    /// <summary>
    /// Unlike the single-name resolvers, this one lets the user pick several rows, and it returns
    /// an empty array when there is no mapping data.
    /// </summary>
    internal static string[] ResolveTypeNames(string path)
    {
        DataTable dtable = new DataTable();
        dtable.Columns.Add("DefaultType", typeof(string));

        //Mapping - Constructing File Name
        string mappngs = Path.ChangeExtension(path, ".pcoxlsx");
        if (File.Exists(mappngs)) LoadFromFile(mappngs, dtable);

        //Mapping
        if (dtable.Rows.Count == 0) return new string[0];
        if (dtable.Rows.Count > 1) return SelectionDialog.SelectRows(dtable, true);
        return new string[1] { dtable.Rows[0][0].ToString() };
    }

    /// <summary>
    /// Works like ResolveTypeNames, except that defaults is returned as given when the mapping file
    /// is missing or empty.
    /// </summary>
    internal static string[] ResolveTypeNamesWithDefault(string path, string[] defaults)
    {
        DataTable dtable = new DataTable();
        dtable.Columns.Add("DefaultType", typeof(string));

        //Mapping - Constructing File Name
        string mappngs = Path.ChangeExtension(path, ".pcoxlsx");
        if (File.Exists(mappngs)) LoadFromFile(mappngs, dtable);

        //Mapping
        if (dtable.Rows.Count == 0) return defaults;
        if (dtable.Rows.Count > 1) return SelectionDialog.SelectRows(dtable, true);
        return new string[1] { dtable.Rows[0][0].ToString() };
    }
}
