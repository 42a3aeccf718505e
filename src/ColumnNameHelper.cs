/*
 * Swaps commas in DataTable column names for a replacement token and back again, and retries row
 * access under the other form of a name. SetColumnNameReplacement writes the token into the names,
 * ReplaceColumnNameToken restores the commas, and FixGridHeaders shows commas again in grid
 * headers. Every method shares the static ColumnNameToken. Each rename method overwrites it with
 * the delimiter it is given, so lookups and header fixes use whichever delimiter was set last.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

internal sealed class ColumnNameHelper
{
    #region Fields: Static

    /// <summary>
    /// Shared by every method here; it starts as _~_ until one of the rename methods replaces it.
    /// </summary>
    internal static string ColumnNameToken = "_~_";

    #endregion

    #region Methods: Static

    /// <summary>
    /// Has the DataBindingComplete handler signature. After binding, each header that contains the
    /// current token is shown with a comma instead, so a_~_b displays as a,b. The bound column
    /// names stay unchanged.
    /// </summary>
    internal static void FixGridHeaders(object sender, DataGridViewBindingCompleteEventArgs e)
    {
        var dtGridView = sender as DataGridView;
        for (var i = 0; i < dtGridView.Columns.Count; i++)
        {
            var columnText = dtGridView.Columns[i].HeaderText;
            if (columnText.Contains(ColumnNameToken))
            {
                columnText = columnText.Replace(ColumnNameToken, ",");
                dtGridView.Columns[i].HeaderText = columnText;
            }
        }
    }

    internal static void SetColumnNameReplacement(DataTable dataTable, string newDelimiter)
    {
        ColumnNameToken = newDelimiter;
        for (var i = 0; i < dataTable.Columns.Count; i++)
        {
            var columnName = dataTable.Columns[i].ColumnName;
            if (columnName.Contains(','))
            {
                columnName = columnName.Replace(",", newDelimiter);
                dataTable.Columns[i].ColumnName = columnName;
            }
        }
    }

    internal static void ReplaceColumnNameToken(DataTable dataTable, string oldDelimiter)
    {
        ColumnNameToken = oldDelimiter;
        for (var i = 0; i < dataTable.Columns.Count; i++)
        {
            var columnName = dataTable.Columns[i].ColumnName;
            if (columnName.Contains(oldDelimiter))
            {
                columnName = columnName.Replace(oldDelimiter, ",");
                dataTable.Columns[i].ColumnName = columnName;
            }
        }
    }

    /// <summary>
    /// Tries the name as given, then retries once with the other form. A name holding the token
    /// gets commas; otherwise a name holding commas gets the token. With the default token, a
    /// column renamed to a_~_b is still found by a,b. If the retry also fails, the exception
    /// propagates to the caller.
    /// </summary>
    internal static object GetRowValue(DataRow dataRow, string columnName)
    {
        object output = null;

        try
        {
            output = dataRow[columnName];
        }
        catch (Exception)
        {
            try
            {
                if (columnName.Contains(ColumnNameToken))
                {
                    columnName = columnName.Replace(ColumnNameToken, ",");
                }
                else if (columnName.Contains(","))
                {
                    columnName = columnName.Replace(",", ColumnNameToken);
                }

                output = dataRow[columnName];
            }
            catch (Exception)
            {
                throw;
            }
        }

        return output;
    }

    /// <summary>
    /// Uses the same two-step lookup as GetRowValue, so callers can write through either form of
    /// the column name.
    /// </summary>
    internal static void SetRowValue(DataRow dataRow, string columnName, object value)
    {
        try
        {
            dataRow[columnName] = value;
        }
        catch (Exception)
        {
            try
            {
                if (columnName.Contains(ColumnNameToken))
                {
                    columnName = columnName.Replace(ColumnNameToken, ",");
                }
                else if (columnName.Contains(","))
                {
                    columnName = columnName.Replace(",", ColumnNameToken);
                }

                dataRow[columnName] = value;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

    #endregion
}
