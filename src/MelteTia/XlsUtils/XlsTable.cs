/*
 * Writes System.Data.DataTable contents into .xls workbooks through NPOI's HSSF classes and
 * handles the file dialogs around that. One ToXls pair adds a single table as a new sheet with a
 * bold, frozen header row, either to an existing file or to a new workbook. The other pair reads a
 * template, fills tagged cells from a parameter dictionary and expands tagged anchors into table
 * rows, then saves to a second file. The save and open dialogs are kept in static fields and
 * reused between calls. File deletions go through WaitFor, which retries on IOException for up to
 * two seconds. After a successful save the user may be asked whether to open the result.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using NPOI;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;

using MelteTia.Properties;
using MelteTia.XlsUtils.Models;
using MelteTia.XlsUtils;
namespace MelteTia.XlsUtils
{
    /// <summary>
    /// System.Data.DataTable в Excel
    /// </summary>
    internal sealed class XlsTable
    {
        /// <summary>
        /// Created on first use and then reused, so the last filter, folder and file name carry
        /// over to the next call.
        /// </summary>
        private static SaveFileDialog saveFileDialog;
        private static OpenFileDialog openFileDialog;

        /// <summary>
        /// Always shows the save dialog and writes the chosen path back to the caller. When the
        /// dialog is cancelled the path is empty and the overload below returns without writing
        /// anything.
        /// </summary>
        internal void ToXls(DataTable table, ref string fileName,
          bool openAfterFinish, Dictionary<string, string> renameColumns)
        {
            fileName = ShowSaveDialog(null, fileName);

            ToXls(table, fileName,
              openAfterFinish, renameColumns);
        }
        internal void ToXls(DataTable table, string fileName,
          bool openAfterFinish, Dictionary<string, string> renameColumns)
        {
            // Only null triggers a second dialog. An empty string reaches the check below and ends
            // the method without writing.
            fileName = fileName ?? ShowSaveDialog(null, string.Empty);

            HSSFWorkbook workbook = null;
            // Если было введено имя файла и файл существует, редактируем его
            if (!string.IsNullOrEmpty(fileName))
            {
                // An existing file is read fully into memory and its stream closed. This matters
                // because SaveWorkbook later recreates the same path with FileMode.Create.
                if (File.Exists(fileName))
                {
                    FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    workbook = new HSSFWorkbook(file, true);

                    file.Close();
                }
                else
                    workbook = new HSSFWorkbook();
            }
            else
                return;

            HSSFSheet sheet;
            if (string.IsNullOrEmpty(table.TableName) || workbook.Workbook.ContainsSheetName(table.TableName, -1))
            {
                // A table without a name, or with one the workbook already holds, gets the first
                // free numbered sheet name. For example, if numbers 0 and 1 are taken, it gets 2.
                // This renames the caller's DataTable.
                int tableN = 0;
                while (workbook.Workbook.ContainsSheetName(string.Format(XlsKeys.NumberedSheet, tableN), -1)) tableN++;
                table.TableName = string.Format(XlsKeys.NumberedSheet, tableN);
            }
            // Styles are created on every call, so each call adds three new style records to the
            // workbook.
            sheet = (HSSFSheet)workbook.CreateSheet(table.TableName);
            Dictionary<string, ICellStyle> styles = CreateStyles(workbook);
            // Начальные индексы строк и столбцов
            int col = 0, row = 0;
            // Получаем заголовок таблицы и записываем его в строку
            IRow headerRow = sheet.GetRow(row);
            if (headerRow == null) headerRow = sheet.CreateRow(row);
            int maxLinesCount = 0;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                var dataColumn = table.Columns[i];
                var headerCell = renameColumns != null && renameColumns.ContainsKey(dataColumn.ColumnName) ? renameColumns[dataColumn.ColumnName] : dataColumn.ColumnName;
                // Header line breaks are counted by "<br>" markers, and the text itself is written
                // with the markers unchanged. For example, "Area<br>m2" counts as 2 lines, and the
                // tallest header multiplies the row height.
                int linesCount = headerCell.Split(new[] { "<br>" }, StringSplitOptions.RemoveEmptyEntries).Length;
                maxLinesCount = Math.Max(maxLinesCount, linesCount);
                Write2XlsCell(headerRow, col + i, headerCell, null).CellStyle = styles[XlsKeys.TableHeaderStyle];
            }
            headerRow.HeightInPoints *= maxLinesCount;
            // Freezes the first row so the header stays visible while scrolling.
            sheet.CreateFreezePane(0, 1, 0, 1);
            row++;
            // Записываем таблицу
            for (int r = 0; r < table.Rows.Count; r++)
            {
                DataRow row0 = table.Rows[r];
                // Data rows start at sheet row 1, so table row r goes to sheet row r + 1.
                IRow xlrow = sheet.GetRow(row + r);
                if (xlrow == null) xlrow = sheet.CreateRow(row + r);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    Write2XlsCell(xlrow, col + c, row0[c], styles);
                }
            }
            // Автоматический выравнивается размера ячеек и формат дат
            for (int c = 0; c < table.Columns.Count; c++)
            {
                // Every column is autosized. Date columns then get a fixed width of 4773 in NPOI's
                // units of 1/256 of a character, about 18.6 characters.
                sheet.AutoSizeColumn(c, true);
                if (table.Columns[c].DataType == typeof(DateTime))
                    sheet.SetColumnWidth(c, 4773);
            }
            // Makes Excel recalculate formulas when the file is opened.
            sheet.ForceFormulaRecalculation = true;

            // SaveWorkbook returns true only on failure, so the question is asked only after a
            // successful save and only when openAfterFinish is set. Process.Start then opens the
            // file with its associated application.
            if (!SaveWorkbook(workbook, fileName) && openAfterFinish && MessageBox.Show(XlsService.GetOpenExcelMessage(), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Process.Start(fileName);
            }
        }

        /// <summary>
        /// SelectSaveFileName only returns a path it could open or create. An empty path means the
        /// user cancelled, and nothing is written.
        /// </summary>
        internal void ToXls(string fileName, Dictionary<string, object> parameters, Dictionary<string, DataTable> tables, ref string nexFileName, bool openAfterFinish)
        {
            nexFileName = SelectSaveFileName(null, nexFileName);
            if (string.IsNullOrEmpty(nexFileName))
                return;
            ToXls(fileName, parameters, tables, nexFileName, openAfterFinish);
        }
        internal void ToXls(string fileName, Dictionary<string, object> parameters, Dictionary<string, DataTable> tables, string nexFileName, bool openAfterFinish)
        {
            // Nothing happens unless the template path is non-blank and exists.
            if (string.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName))
                return;

            // The file that is read and then deleted is the path returned by RemoveNumbers, not
            // fileName itself.
            var newFileName = fileName.RemoveNumbers();

            FileStream file = new FileStream(newFileName, FileMode.Open, FileAccess.Read);
            HSSFWorkbook workbook = new HSSFWorkbook(file, true);
            file.Close();

            // The template file is deleted once loaded, so the workbook exists only in memory
            // until it is saved to nexFileName.
            File.Delete(newFileName);

            // Formula cells are evaluated before any tags are replaced.
            HSSFFormulaEvaluator.EvaluateAllFormulaCells(workbook);

            ToXlsFillWorkbook(workbook, parameters);

            // Each dictionary key is the tag that marks where its table starts.
            foreach (var tableName in tables.Keys)
            {
                var table = tables[tableName];
                ToXlsFillWorkbook(workbook, tableName, table);
            }
            workbook.RepairAll();
            if (!SaveWorkbook(workbook, nexFileName) && openAfterFinish && MessageBox.Show(XlsService.GetOpenExcelMessage(), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                Process.Start(nexFileName);
        }
        /// <summary>
        /// Each key is passed to the workbook's Write extension as a tag together with its value.
        /// </summary>
        private void ToXlsFillWorkbook(IWorkbook workbook, Dictionary<string, object> parameters)
        {
            foreach (var tag in parameters.Keys)
            {
                workbook.Write(tag, parameters[tag]);
            }
        }
        /// <summary>
        /// The anchor cell is found by its tag. Data starts one row below it, in the same column.
        /// The first data row must already exist in the template, because GetRow returns null for a
        /// missing row. Each later row is copied from that first row before being filled, so an
        /// anchor in row 4 fills row 5, then row 5 is copied to row 6.
        /// </summary>
        private void ToXlsFillWorkbook(IWorkbook workbook, string firstCellTag, DataTable table)
        {
            var cell = workbook.Write(firstCellTag);
            var sheet = cell.Sheet;
            int col = cell.ColumnIndex;
            int row = cell.RowIndex;
            row++;
            // Записываем таблицу
            for (int r = 0; r < table.Rows.Count; r++)
            {
                if (r > 0)
                    sheet.CopyRowTo(row, row + r);
                var xlrow = sheet.GetRow(row + r);
                DataRow row0 = table.Rows[r];
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    Write2XlsCell(xlrow, col + c, row0[c], null);
                }
            }
        }

        /// <summary>
        /// Конвертация DataTable в ICell
        /// </summary>
        /// <param name="row"></param>
        /// <param name="c"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private ICell Write2XlsCell(IRow row, int c, object obj, Dictionary<string, ICellStyle> styles)
        {
            // Picks the cell setter by runtime type. Null becomes an empty string. Int16, Int32,
            // Int64 and Double are stored as numbers. Types without a branch, including DBNull and
            // decimal, are written as ToString text, so a DBNull value gives an empty text cell.
            if (obj == null)
                row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue(string.Empty);

            else if (obj is string)
                row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue(obj as string);

            else if (obj is Int16)
                row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((Int16)obj);

            else if (obj is Int32)
                row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((Int32)obj);

            else if (obj is Int64)
                row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((Int64)obj);

            else if (obj is DateTime)
            {
                row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((DateTime)obj);
                // With no styles, as in template filling, a date cell keeps whatever format the
                // template gave it.
                if (styles != null)
                    row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).CellStyle = styles[XlsKeys.TableDateFormatStyle];
            }
            else if (obj is Boolean)
                row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((Boolean)obj);

            else if (obj is Double)
                row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue((Double)obj);
            else
                row.GetCell(c, MissingCellPolicy.CREATE_NULL_AS_BLANK).SetCellValue(obj.ToString());
            // Returns the cell so the caller can set its style.
            return row.GetCell(c);
        }
        /// <summary>
        /// Returns the column's value, or the column name with XlsKeys.NoHeaderColumnSuffix
        /// appended when the table has no such column.
        /// </summary>
        private object GetValue(DataRow row, string column_name)
        {
            if (row.Table.Columns.Contains(column_name))
            {
                return row[column_name];
            }
            else
            {
                return column_name + XlsKeys.NoHeaderColumnSuffix;
            }
        }

        /// <summary>
        /// Сохраняем книгу в файл
        /// </summary>
        /// <param name="workBook"></param>
        /// <param name="fileName">Полное имя файла</param>
        /// <returns></returns>
        private static bool SaveWorkbook(HSSFWorkbook workBook, string fileName)
        {
            // Returns true only when writing the workbook throws. The error is shown to the user
            // and the stream is closed in every case. FileMode.Create truncates an existing file.
            // An exception from opening the stream is not caught here.
            bool filestate = false;
            FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            try
            {
                workBook.Write(file);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                filestate = true;
            }
            finally
            {
                file.Close();
            }
            return filestate;
        }
        /// <summary>
        /// Создаем стили ячеек
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        private static Dictionary<string, ICellStyle> CreateStyles(HSSFWorkbook workbook)
        {
            // Builds three styles keyed by XlsKeys names: a header style with a thin bottom border
            // and bold font, a plain default style, and a date style using XlsKeys.DateFormat.
            Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
            //Стиль для ячейки заголовка таблицы
            var headerCellStyle = workbook.CreateCellStyle();
            headerCellStyle.BorderBottom = BorderStyle.Thin;
            var defaultFont = workbook.CreateFont();
            // 700 is the standard bold font weight.
            defaultFont.Boldweight = (short)700;
            headerCellStyle.SetFont(defaultFont);
            styles.Add(XlsKeys.TableHeaderStyle, headerCellStyle);
            //Стиль для ячейки данных таблицы
            var defaultCellStyle = workbook.CreateCellStyle();
            styles.Add(XlsKeys.TableDefaultStyle, defaultCellStyle);
            //Стиль для ячейки с формотом даты
            ICellStyle dateStyle = workbook.CreateCellStyle();
            IDataFormat format = workbook.CreateDataFormat();
            dateStyle.DataFormat = format.GetFormat(XlsKeys.DateFormat);
            styles.Add(XlsKeys.TableDateFormatStyle, dateStyle);

            return styles;
        }
        /// <summary>
        /// Joins column names with ";" into a header line, then each row's values with ";" on
        /// separate lines. For columns A and B the header is "A;B". With no columns, Remove(-1)
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static string DataTable2Str(DataTable source)
        {
            string header_str = string.Empty;// Заголовок таблицы
            foreach (DataColumn column in source.Columns) header_str += column.ColumnName + ";";// Проходим по всем названиям столбцов таблицы
            header_str = header_str.Remove(header_str.Length - 1);
            // Далее все строки таблицы сохраняются в единную строку
            string row_str = string.Empty;
            foreach (DataRow row in source.Rows)
            {
                string col_str = string.Empty;
                for (int i = 0; i < source.Columns.Count; i++)
                {
                    col_str += row[i].ToString() + ";";
                }
                col_str = col_str.Remove(col_str.Length - 1);
                row_str += col_str + "\n";
            }
            row_str = row_str.Remove(row_str.Length - 2);
            // Данные объединяются в 1 строку
            return (header_str + "\n" + row_str);
        }
        /// <summary>
        /// On OK, the chosen name is written to the control. If the file exists, the method tries
        /// to delete it for up to two seconds and then shows the FileIsUsed message whether or not
        /// the delete worked. Returns the chosen name, or an empty string when cancelled.
        /// </summary>
        internal static string ShowSaveDialog(Control control, string fileNameSuggestion)
        {
            string currentFileName = GetUserSaveFileDialogProperties(control, fileNameSuggestion);
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (control != null)
                    control.Text = saveFileDialog.FileName;
                if (File.Exists(saveFileDialog.FileName))
                {
                    WaitFor(() =>
                    {
                        File.Delete(saveFileDialog.FileName);
                        return true;
                    }, 2000);
                    MessageBox.Show(ST_XlsTable.FileIsUsed);
                }
                return saveFileDialog.FileName;
            }
            return string.Empty;
        }
        /// <summary>
        /// A suggestion containing the extension separator is split into directory and base name.
        /// For example, "C:\Reports\out.xls" gives "C:\Reports" and "out". A non-empty control text
        /// sets the file name instead of the suggestion, but the suggestion's directory still
        /// overrides InitialDirectory. Returns the name without its extension.
        /// </summary>
        private static string GetUserSaveFileDialogProperties(Control control, string fileNameSuggestion)
        {
            string directoryName = null;
            string currentFileName = fileNameSuggestion;
            if (!string.IsNullOrEmpty(currentFileName) && currentFileName.Contains(XlsKeys.ExtensionSeparator))
            {
                directoryName = Path.GetDirectoryName(currentFileName);
                currentFileName = Path.GetFileNameWithoutExtension(Path.GetFileName(currentFileName));
            }
            if (saveFileDialog == null)
                saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = XlsKeys.FileFormatList + ST_XlsTable.NotFileName + Settings.Default.XlsFilter;
            saveFileDialog.AddExtension = false;
            saveFileDialog.DefaultExt = XlsKeys.FileFormat;
            if (control != null && !string.IsNullOrEmpty(control.Text))
            {
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(control.Text);
                saveFileDialog.FileName = Path.GetFileName(control.Text);
            }
            else
            {
                saveFileDialog.FileName = currentFileName;
            }

            if (directoryName != null)
                saveFileDialog.InitialDirectory = directoryName;
            saveFileDialog.AddExtension = true;
            return currentFileName;
        }

        /// <summary>
        /// Reopens the dialog until the chosen path can be opened for writing or created. Each
        /// failure is shown in a TaskDialog. Cancelling returns an empty string.
        /// </summary>
        internal string SelectSaveFileName(Control control, string fileNameSuggestion)
        {
            string nextFileName = string.Empty;
            bool isExist = false;
            var taskDialogTitle = ST_XlsTable.Error.TrimEnd(new[] { ' ', ':' });
            GetUserSaveFileDialogProperties(control, fileNameSuggestion);
            while (!isExist)
            {
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    nextFileName = saveFileDialog.FileName;
                    if (File.Exists(nextFileName))
                    {

                        try
                        {
                            // An existing file is only opened for writing and closed at once,
                            // which tests access without changing its content.
                            using (var fs = File.OpenWrite(nextFileName))
                            {
                                isExist = true;
                            }
                        }
                        catch (Exception ex) when (ex is PathTooLongException || ex is DirectoryNotFoundException || ex is IOException)
                        {
                            TaskDialog.Show(taskDialogTitle, ex.Message);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            TaskDialog.Show(taskDialogTitle, ex.Message);
                        }
                    }
                    else
                    {
                        try
                        {
                            using (var fs = File.Create(nextFileName))
                            {
                                isExist = true;
                            }
                            // The test file is removed again, so the check leaves no file behind.
                            WaitFor(() =>
                            {
                                File.Delete(nextFileName);
                                return true;
                            }, 2000);
                        }
                        catch (Exception ex) when (ex is PathTooLongException || ex is DirectoryNotFoundException || ex is IOException)
                        {
                            TaskDialog.Show(taskDialogTitle, ex.Message);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            TaskDialog.Show(taskDialogTitle, ex.Message);
                        }
                    }
                    // After a failed attempt the dialog reopens on the same file and folder.
                    saveFileDialog.FileName = nextFileName;
                    saveFileDialog.InitialDirectory = Path.GetDirectoryName(nextFileName);
                }
                else
                {
                    nextFileName = string.Empty;
                    break;
                }

            }
            return nextFileName;
        }
        /// <summary>
        /// Диалоговое окно для выбора файла
        /// </summary>
        /// <returns>Полное имя выбранного файла</returns>
        internal static string ShowOpenDialog(Control control)
        {
            // Created on first use and reused. The dialog allows one file only and starts from the
            // control's text when there is any. Returns the chosen path, or an empty string when
            // cancelled.
            if (openFileDialog == null)
                openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = XlsKeys.FileFormatList + ST_XlsTable.NotFileName + Settings.Default.XlsFilter;
            if (control != null && !string.IsNullOrEmpty(control.Text))
            {
                openFileDialog.InitialDirectory = Path.GetDirectoryName(control.Text);
                openFileDialog.FileName = Path.GetFileName(control.Text);
            }
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (control != null)
                    control.Text = openFileDialog.FileName;
                return openFileDialog.FileName;
            }
            return string.Empty;
        }
        /// <summary>
        /// Calls function until it returns or until duration milliseconds pass, retrying at once
        /// after each IOException. Other exceptions propagate. On timeout it returns default(T),
        /// which is false for the bool callers here.
        /// </summary>
        private static T WaitFor<T>(Func<T> function, int duration)
        {
            var startTime = DateTime.UtcNow;

            while ((DateTime.UtcNow - startTime).TotalMilliseconds < duration)
            {
                try
                {
                    return function();
                }
                catch (IOException)
                {
                }
            }
            return default(T);
        }
    }
}
