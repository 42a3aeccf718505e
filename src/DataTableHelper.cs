/*
 * Builds, trims, reorders and filters System.Data tables. The column helpers change the passed
 * table in place, while SortTable and the filter methods return new tables copied from the source.
 * Each filter compares one typed column against a value through LINQ to DataSet. The single-value
 * filters return null when no row matches. FilterByAnyValue runs FilterByStringPair once per value
 * and merges the hits into an empty copy of the source schema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Security.AccessControl;
using System.Security.Principal;

using Autodesk.Revit.UI.Selection;
using System.Security.Cryptography;
using Autodesk.Revit.DB.Structure;

internal sealed class DataTableHelper
{
    //Extensions
    internal static System.Data.DataTable CreateTable(string[] columnNames, Dictionary<string, Type> columnTypes)
    {
        DataTable table = new DataTable();
        if (columnTypes == null)
        {
            foreach (string s in columnNames) table.Columns.Add(s);
        }
        else
        {
            foreach (string s in columnNames)
            {
                Type columnType = columnTypes.ContainsKey(s) ? columnTypes[s] : typeof(string);
                table.Columns.Add(s, columnType);
            }
        }
        return table;
    }

    /// <summary>
    /// Turns one row into a vertical table with one row per column of the source table, filled with
    /// the column ordinal, the column name twice and the row's value, in that order, so columns
    /// should name at least four columns. A row that Rows.Add rejects is passed over by the empty
    /// catch.
    /// </summary>
    internal static System.Data.DataTable CreateColumnInfoTable(System.Data.DataRow dataRow, string[] columns)
    {
        DataTable newTable = new DataTable();
        DataTable olddt = dataRow.Table;

        foreach (string s in columns) newTable.Columns.Add(s);

        foreach (DataColumn column in olddt.Columns)
        {
            try { newTable.Rows.Add(column.Ordinal, column.ColumnName, column.ColumnName, dataRow[column]); }
            catch (Exception e) { }
        }

        return newTable;
    }

    internal static DataTable SortTable(System.Data.DataTable myDataTable, string strFilter)
    {
        // Sort is set on the source table's own DefaultView, so that order stays on the view after
        // the call; ToTable then copies the rows in that order into a new table. strFilter takes
        // DataView sort syntax such as "Name ASC, Qty DESC".
        DataView dataView = myDataTable.DefaultView;

        dataView.Sort = strFilter;
        DataTable dataTable = dataView.ToTable();

        return dataTable;
    }

    /// <summary>
    /// A column counts as empty when every row holds DBNull or an IEnumerable&lt;object&gt; with no
    /// items; a string is not such a collection, so a column of "" values is kept. With nec null
    /// every column is tested, otherwise only those named in it; on a table with no rows All is
    /// true, so every tested column is removed.
    /// </summary>
    internal static void RemoveEmptyColumns(System.Data.DataTable dtable, List<string> nec)
    {
        // The columns are copied into an array first, because removing from Columns while
        // enumerating it would fail.
        DataColumn[] columns = dtable.Columns.Cast<DataColumn>().ToArray();

        for (int i = 0; i < columns.Length; i++)
        {
            DataColumn dataColumn = columns[i];

            if (nec == null || nec.Contains(dataColumn.ColumnName))
            {
                bool isEmptyColumn = dtable.AsEnumerable().All(dr => dr.IsNull(dataColumn) || (dr[dataColumn] is IEnumerable<object> && !((IEnumerable<object>)dr[dataColumn]).Any()));
                if (isEmptyColumn)
                {
                    dtable.Columns.Remove(dataColumn);
                }
            }
        }
    }

    /// <summary>
    /// Keeps only columns whose names appear in list, matched case-sensitively by List.Contains; an
    /// empty list removes every column.
    /// </summary>
    internal static void KeepOnlyColumns(System.Data.DataTable dt, List<string> list)
    {
        DataColumn[] columns = dt.Columns.Cast<DataColumn>().ToArray();

        foreach (DataColumn dataColumn in columns)
        {
            if (!list.Contains(dataColumn.ColumnName))
            {
                dt.Columns.Remove(dataColumn);
            }
        }
    }

    /// <summary>
    /// Only columns carrying the extended property named val are tested, and one is removed when
    /// that property's text is not in list. With val "Length" and list {"10"}, a column whose
    /// property is 12 goes, one with 10 stays, and one without the property stays.
    /// </summary>
    internal static void RemoveColumnsByProperty(System.Data.DataTable dt, List<string> list, string val)
    {
        DataColumn[] columns = dt.Columns.Cast<DataColumn>().ToArray();

        foreach (DataColumn dataColumn in columns)
        {
            if (dataColumn.ExtendedProperties.ContainsKey(val))
            {
                string length = dataColumn.ExtendedProperties[val].ToString();
                if (!list.Contains(length))
                {
                    dt.Columns.Remove(dataColumn);
                }
            }
        }
    }

    /// <summary>
    /// Throws on the first name in list that the table lacks, so the message names only that one.
    /// </summary>
    internal static void RequireColumns(System.Data.DataTable dt, List<string> list)
    {
        foreach (string name in list)
        {
            if (!dt.Columns.Contains(name))
            {
                throw new Exception("Missing this collection: " + name);
            }
        }
    }

    /// <summary>
    /// Each named column is moved to the next ordinal from 0, so listed columns end up first in
    /// list order and the rest follow in their old relative order. Every name must exist, since
    /// Columns[s] is otherwise null; RequireColumns can check that beforehand.
    /// </summary>
    internal static void ReorderColumns(System.Data.DataTable table, List<string> values)
    {
        int index = 0;

        foreach (string s in values) table.Columns[s].SetOrdinal(index++);
    }

    //Query    
    internal static System.Data.DataTable FilterByStringPair(string columnName, string value, System.Data.DataTable table)
    {
        System.Data.DataTable result = null;
        // Field<string> reads DBNull as null, so a null value selects rows with no value. Count()
        // runs the query once and CopyToDataTable runs it again, producing a table with the source
        // schema.
        var rows = table.AsEnumerable().Where(row => row.Field<string>(columnName) == value);

        if (rows.Count() > 0) result = rows.CopyToDataTable();
        return result;
    }

    internal static System.Data.DataTable FilterByFlag(string columnName, bool value, System.Data.DataTable table)
    {
        System.Data.DataTable result = null;
        // Field<bool> throws InvalidCastException on a DBNull cell, so the column needs a value in
        // every row.
        var rows = table.AsEnumerable().Where(row => row.Field<bool>(columnName) == value);

        if (rows.Count() > 0) result = rows.CopyToDataTable();
        return result;
    }

    internal static System.Data.DataTable FilterByNumber(string columnName, Double value, System.Data.DataTable table)
    {
        System.Data.DataTable result = null;
        // The match is exact double equality, so a computed 0.1 + 0.2 does not match 0.3.
        var rows = table.AsEnumerable().Where(row => row.Field<Double>(columnName) == value);

        if (rows.Count() > 0) result = rows.CopyToDataTable();
        return result;
    }
    //Get Multi Filter Table
    internal static System.Data.DataTable FilterByAnyValue(string columnName, List<string> values, System.Data.DataTable source)
    {
        // Copy then Clear leaves an empty table with the source's columns and constraints, so an
        // empty values list returns it empty rather than null.
        DataTable merged = source.Copy();
        merged.Clear();

        for (int index = 0; index < values.Count; index++)
        {
            // Results are appended in the order of values, not in source order; without a primary
            // key, a value listed twice adds its rows twice.
            DataTable temp = FilterByStringPair(columnName, values[index], source);
            if (temp != null && temp.Rows.Count > 0)
            {
                merged.Merge(temp);
            }
        }
        return merged;
    }

    internal static System.Data.DataTable FilterByName(string columnName, System.Data.DataTable table)
    {
        DataTable booleanCB = null;
        // Keeps rows whose bool column is true and returns null when there are none, the same
        // result as FilterByFlag with true.
        var rows = table.AsEnumerable().Where(row => row.Field<bool>(columnName));

        if (rows.Count() > 0) booleanCB = rows.CopyToDataTable();
        return booleanCB;
    }
}
