/*
 * Writes DataTables into Excel 97-2003 workbooks through NPOI's HSSF model in one of two ways: as
 * a new sheet with a styled, frozen header row, or by filling the tagged cells of a copied
 * template. When no save path is given, it comes from a shared SaveFileDialog, and the empty path
 * that a cancelled dialog returns ends the export without writing anything. Both ways finish in
 * SaveWorkbook, whose true result means the write failed. Only after a successful write, and only
 * with askToOpen set, is the user asked whether to launch the file through the shell. Template
 * filling first caches formula results, then writes named values and tables, then forces
 * recalculation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using static System.DateTime;
using static System.IO.FileMode;
using static System.IO.Path;
using static System.String;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using IRow = NPOI.SS.UserModel.IRow;
using MissingCellPolicy = NPOI.SS.UserModel.MissingCellPolicy;

internal sealed class ExcelExporter
{
    /// <summary>
    /// Created on first use and shared by every instance, so a call that sets no InitialDirectory
    /// keeps the one left by an earlier call.
    /// </summary>
    private static SaveFileDialog saveDialog;

    /// <summary>
    /// Has the same lazy, shared lifetime as saveDialog.
    /// </summary>
    private static OpenFileDialog openDialog;

    public ExcelExporter()
    {
    }

    internal void ExportTableWithPrompt(DataTable table, ref string filePath, bool askToOpen, Dictionary<string, string> headers)
    {
        // The dialog always opens, seeded with filePath; cancelling sets filePath to an empty
        // string, which ExportTable then treats as nothing to do.
        filePath = PromptSaveFileName(null, filePath);
        ExportTable(table, filePath, askToOpen, headers);
    }

    internal void ExportTable(DataTable table, string filePath, bool askToOpen, Dictionary<string, string> headers)
    {
        // Only a null path prompts here; an empty path skips the prompt and returns below.
        filePath = filePath ?? PromptSaveFileName(null, Empty);
        HSSFWorkbook wb = null;
        if (!IsNullOrEmpty(filePath))
        {
            // An existing file is loaded so the table is added to it as one more sheet, and the
            // whole workbook later overwrites that file.
            if (File.Exists(filePath))
            {
                FileStream file;
                using (file = new FileStream(filePath, Open, FileAccess.Read))
                {
                    wb = new HSSFWorkbook(file, true);
                }
            }
            else
            {
                wb = new HSSFWorkbook();
            }
        }
        else
        {
            return;
        }

        // An unnamed table, or one whose name the workbook already holds, takes the first numbered
        // sheet name not yet in the workbook. The name is written back to table.TableName, so the
        // caller's table is changed.
        if (IsNullOrEmpty(table.TableName) || wb.Workbook.ContainsSheetName(table.TableName, -1))
        {
            int i;
            // The loop stops at the first index whose formatted name is free, so if the names
            // formatted with 0 and 1 already exist, i ends at 2.
            for (i = 0; wb.Workbook.ContainsSheetName(Format(StringTable.ra(-1999541937), i), -1); i++)
            {
            }

            table.TableName = Format(StringTable.ra(-1999541937), i);
        }

        HSSFSheet hSSFSheet = (HSSFSheet)wb.CreateSheet(table.TableName);
        Dictionary<string, ICellStyle> val = CreateStyles(wb);
        int firstColumn = 0;
        // Row 0 holds the headers; data rows begin at 1 after the increment below.
        int excelRow = 0;
        IRow row = hSSFSheet.GetRow(excelRow);
        if (row == null)
        {
            row = hSSFSheet.CreateRow(excelRow);
        }

        int num = 0;
        int excelColumn;
        DataColumn column;
        for (excelColumn = 0; excelColumn < table.Columns.Count; excelColumn++)
        {
            column = table.Columns[excelColumn];
            string key;
            if ((headers == null) || !headers.ContainsKey(column.ColumnName))
            {
                key = column.ColumnName;
            }
            else
            {
                key = headers[column.ColumnName];
            }

            // Counts the non-empty pieces of the header between occurrences of the same separator
            // string that ToDelimitedText puts after each row; the largest count sets the header
            // row height, so a three-piece header triples it and an all-empty set of headers
            // multiplies it by zero.
            int num3 = key.Split(new[] { StringTable.ra(-1999520103) }, StringSplitOptions.RemoveEmptyEntries).Length;
            num = Math.Max(num, num3);
            // Header cells get the bold, bottom-bordered style; passing null styles keeps
            // WriteCell from applying the date style.
            WriteCell(row, firstColumn + excelColumn, key, null).CellStyle = val[StringTable.ra(-1999541928)];
        }

        row.HeightInPoints *= num;
        // Splits below row 0 with no column split, so the header stays visible while scrolling.
        hSSFSheet.CreateFreezePane(0, 1, 0, 1);
        excelRow++;
        int j;
        for (j = 0; j < table.Rows.Count; j++)
        {
            DataRow dataRow = table.Rows[j];
            IRow row2 = hSSFSheet.GetRow(excelRow + j);
            if (row2 == null)
            {
                row2 = hSSFSheet.CreateRow(excelRow + j);
            }

            for (int i = 0; i < table.Columns.Count; i++)
            {
                // Passing the style map lets DateTime values get the date format.
                WriteCell(row2, firstColumn + i, dataRow[i], val);
            }
        }

        for (j = 0; j < table.Columns.Count; j++)
        {
            // Date columns are autosized first and then given a fixed width, which replaces the
            // autosized one.
            hSSFSheet.AutoSizeColumn(j, true);
            if (table.Columns[j].DataType == typeof(DateTime))
            {
                hSSFSheet.SetColumnWidth(j, 4773);
            }
        }

        hSSFSheet.ForceFormulaRecalculation = true;
        if (!SaveWorkbook(wb, filePath) & askToOpen && MessageBox.Show(Localizer.Translate(StringTable.ra(-1999541915), null), Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            Process.Start(filePath);
        }
    }

    internal void FillAndSaveWorkbookWithPrompt(string templatePath, Dictionary<string, object> values, Dictionary<string, DataTable> tables, ref string savePath,
                            bool askToOpen)
    {
        savePath = PromptSaveFileName(null, savePath);
        if (!IsNullOrEmpty(savePath))
        {
            FillAndSaveWorkbook(templatePath, values, tables, savePath, askToOpen);
        }
    }

    internal void FillAndSaveWorkbook(string templatePath, Dictionary<string, object> values, Dictionary<string, DataTable> tables, string savePath,
                            bool askToOpen)
    {
        // A blank or missing template ends the call silently, with no file written and no message.
        if (IsNullOrWhiteSpace(templatePath) || !File.Exists(templatePath))
        {
            return;
        }

        // The workbook is read from a copy, which is deleted once loaded, so this method never
        // opens the template file itself.
        string copyPath = WorkbookHelper.CopyTemplate(templatePath);
        HSSFWorkbook wb;
        FileStream file;
        using (file = new FileStream(copyPath, Open, FileAccess.Read))
        {
            wb = new HSSFWorkbook(file, true);
        }

        File.Delete(copyPath);
        HSSFFormulaEvaluator.EvaluateAllFormulaCells(wb);
        FillNamedValues(wb, values);
        // Both tables and values must be non-null; each key of tables is a tag name that FillTable
        // resolves in the workbook.
        foreach (string key in tables.Keys)
        {
            DataTable dataTable = tables[key];
            FillTable(wb, key, dataTable);
        }

        WorkbookHelper.ForceFormulaRecalculation(wb);
        if (!SaveWorkbook(wb, savePath) & askToOpen &&
            MessageBox.Show(Localizer.Translate(StringTable.ra(-1999541915), null), Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
            DialogResult.Yes)
        {
            Process.Start(savePath);
        }
    }

    private void FillNamedValues(IWorkbook workbook, Dictionary<string, object> values)
    {
        foreach (string key in values.Keys)
        {
            WorkbookHelper.SetTagValue(workbook, key, values[key]);
        }
    }

    /// <summary>
    /// The table goes below the cell that WorkbookHelper.FindTagCell resolves for the name, one
    /// DataTable row per sheet row, with columns starting at that cell's column.
    /// </summary>
    private void FillTable(IWorkbook workbook, string name, DataTable table)
    {
        ICell    q            = WorkbookHelper.FindTagCell(workbook, name);
        ISheet   sheet        = q.Sheet;
        int      columnIndex  = q.ColumnIndex;
        int      num2         = q.RowIndex;
        // Data starts one row below the tag: a tag at row 4, column 2 puts table row i at sheet
        // row 5 + i, columns 2 onward.
        num2++;
        int      i;
        for (i = 0; i < table.Rows.Count; i++)
        {
            // Every row after the first calls WorkbookHelper.CopyRow with the first data row and the
            // target row before the row is fetched and written.
            if (i > 0)
            {
                WorkbookHelper.CopyRow(sheet, num2, num2 + i);
            }

            IRow    row     = sheet.GetRow(num2 + i);
            DataRow dataRow = table.Rows[i];
            for (int j = 0; j < table.Columns.Count; j++)
            {
                // With null styles no date format is applied here; each cell keeps whatever style
                // it already had.
                WriteCell(row, columnIndex + j, dataRow[j], null);
            }
        }
    }

    private static Dictionary<string, ICellStyle> CreateStyles(HSSFWorkbook excelWorkbook)
    {
        // Builds three styles in the given workbook, each keyed by a lookup string: a header style
        // with a bold font and a thin bottom border, a default style, and a style with a custom
        // data format that WriteCell applies to DateTime values.
        Dictionary<string, ICellStyle> dictionary = new Dictionary<string, ICellStyle>();
        ICellStyle                     cellStyle  = excelWorkbook.CreateCellStyle();
        cellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
        IFont                font   = excelWorkbook.CreateFont();
        font.Boldweight = (short)700;
        cellStyle.SetFont(font);
        dictionary.Add(StringTable.ra(-1999541928), cellStyle);
        ICellStyle cellStyle2 = excelWorkbook.CreateCellStyle();
        dictionary.Add(StringTable.ra(-1999542015), cellStyle2);
        ICellStyle   cellStyle3    = excelWorkbook.CreateCellStyle();
        IDataFormat  dataFormat    = excelWorkbook.CreateDataFormat();
        cellStyle3.DataFormat = dataFormat.GetFormat(StringTable.ra(-1999542004));
        dictionary.Add(StringTable.ra(-1999541974), cellStyle3);
        return dictionary;
    }

    private static string ToDelimitedText(DataTable table)
    {
        // Joins the column names with the field separator and drops the trailing one, then adds
        // each row's values joined the same way and followed by the row separator; the row block
        // loses its last two characters before the header and rows are joined with the row
        // separator.
        string text = Empty;
        foreach (DataColumn column in table.Columns)
        {
            text += column.ColumnName + StringTable.ra(-1999534279);
        }

        // With no columns, or later with no rows, Remove gets a negative index and throws
        // ArgumentOutOfRangeException.
        text = text.Remove(text.Length - 1);
        string text2 = Empty;
        foreach (DataRow row in table.Rows)
        {
            string text3 = Empty;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                text3 += row[i].ToString() + StringTable.ra(-1999534279);
            }

            text3 =  text3.Remove(text3.Length - 1);
            text2 += text3            + StringTable.ra(-1999520103);
        }

        text2 = text2.Remove(text2.Length - 2);
        return text + StringTable.ra(-1999520103) + text2;
    }

    /// <summary>
    /// Writes value to the column of the row, creating the cell if it is missing. Null becomes an
    /// empty string, and any type not listed below is written as its ToString(). The date style is
    /// applied only when styles are given.
    /// </summary>
    private ICell WriteCell(IRow row, int column, object value,
                            Dictionary<string,  ICellStyle> styles)
    {
        // A database null from a DataRow is DBNull rather than null, so it reaches the last branch
        // and is written as DBNull's ToString(), an empty string; float and decimal values also
        // fall through to text.
        if (value == null)
        {
            row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue(Empty);
        }
        else if (value is string)
        {
            row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue(value as string);
        }
        else if (value is short)
        {
            row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((short)value);
        }
        else if (value is int)
        {
            row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((int)value);
        }
        else if (value is long)
        {
            row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((long)value);
        }
        else if (value is DateTime)
        {
            row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((DateTime)value);
            if (styles != null)
            {
                row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).CellStyle = styles[StringTable.ra(-1999541974)];
            }
        }
        else if (value is bool)
        {
            row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((bool)value);
        }
        else if (value is double)
        {
            row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((double)value);
        }
        else
        {
            row.GetCell(column, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue(value.ToString());
        }

        // Returns the cell so callers can set row style on it.
        return row.GetCell(column);
    }

    private object GetColumnValue(DataRow row, string columnName)
    {
        // A missing column yields the column name plus a fixed suffix instead of throwing.
        if (row.Table.Columns.Contains(columnName))
        {
            return row[columnName];
        }

        return columnName + StringTable.ra(-1999541963);
    }

    private static bool SaveWorkbook(HSSFWorkbook wb, string filepath)
    {
        // Returns true only when Write threw; the message is shown and the exception goes no
        // further.
        bool result     = false;
        // Create makes the file or truncates an existing one; because the stream is opened before
        // the try, a failure to open it leaves this method as an exception.
        FileStream file = new FileStream(filepath, Create, FileAccess.ReadWrite);
        try
        {
            wb.Write(file);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
            result = true;
        }
        finally
        {
            file.Close();
        }

        return result;
    }

    private static string PromptSaveFileName(Control c, string filepath)
    {
        string directory = null;
        // A path containing the separator string is split into its directory, used as
        // InitialDirectory, and its bare name without extension, used as FileName.
        if (!IsNullOrEmpty(filepath) && filepath.Contains(StringTable.ra(-1999520049)))
        {
            directory = System.IO.Path.GetDirectoryName(filepath);
            filepath  = GetFileNameWithoutExtension(GetFileName(filepath));
        }

        if (saveDialog == null)
        {
            saveDialog = new SaveFileDialog();
        }

        saveDialog.Filter        = StringTable.ra(-1999542032) + Localizer.Translate(StringTable.ra(-1999542143), null) + StringTable.ra(-1999542127);
        saveDialog.AddExtension  = false;
        saveDialog.DefaultExt    = StringTable.ra(-1999557140);
        // A given control's Text sets the initial name and folder, but a directory taken from
        // filepath overrides InitialDirectory below.
        if (c != null && !IsNullOrEmpty(c.Text))
        {
            saveDialog.InitialDirectory = System.IO.Path.GetDirectoryName(c.Text);
            saveDialog.FileName         = GetFileName(c.Text);
        }
        else
        {
            saveDialog.FileName = filepath;
        }

        if (directory != null)
        {
            saveDialog.InitialDirectory = directory;
        }

        // AddExtension is on when the dialog shows, so DefaultExt is appended to a name typed
        // without an extension.
        saveDialog.AddExtension = true;
        if (saveDialog.ShowDialog() == DialogResult.OK)
        {
            return saveDialog.FileName;
        }

        // Cancelling returns an empty string, never null.
        return Empty;
    }

    internal static string BrowseForFile(Control c)
    {
        if (openDialog == null)
        {
            openDialog = new OpenFileDialog();
        }

        openDialog.Multiselect        = false;
        openDialog.Filter             = StringTable.ra(-1999542032) + Localizer.Translate(StringTable.ra(-1999542143), null) + StringTable.ra(-1999542127);
        if (c != null && !IsNullOrEmpty(c.Text))
        {
            openDialog.InitialDirectory = System.IO.Path.GetDirectoryName(c.Text);
            openDialog.FileName         = GetFileName(c.Text);
        }

        if (openDialog.ShowDialog() == DialogResult.OK)
        {
            // The chosen path is also written back to the control's Text.
            if (c != null)
            {
                c.Text = openDialog.FileName;
            }

            return openDialog.FileName;
        }

        return Empty;
    }

    private static T RetryOnIOException<T>(Func<T> f, int waitMilliseconds)
    {
        DateTime utcNow = UtcNow;
        // Calls f until it returns without an IOException or waitMilliseconds have passed since
        // the start, with no pause between tries; a zero or negative wait never calls f, timing
        // out gives default(T), and other exceptions pass through.
        while ((UtcNow - utcNow).TotalMilliseconds < waitMilliseconds)
        {
            try
            {
                return f();
            }
            catch (IOException)
            {
            }
        }

        return default(T);
    }
}
