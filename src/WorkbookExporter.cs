/*
 * Exports an .xls workbook through NPOI's HSSF model. ExportWorkbook loads a language-specific
 * template found by GetTemplatePath and hands its first sheet to FillSheet. It then asks for a
 * destination with AskSavePath, writes the workbook there and opens the saved file. InsertImage
 * places a bitmap by saving it as a temporary PNG and passing that file to WorkbookHelper.bph.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;

internal sealed class WorkbookExporter
{
	public WorkbookExporter()
	{
	}

	public static void ExportWorkbook()
	{
		var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), StringTable.ra(-1999560127));
		// The template is opened read-only, so output always goes to a separate file and the
		// template stays unchanged.
		var hssfworkbook = new HSSFWorkbook(new FileStream(WorkbookExporter.GetTemplatePath(Localizer.Language), FileMode.Open, FileAccess.Read), true);
		var hssfsheet = (HSSFSheet)hssfworkbook.GetSheetAt(0);
		var dataTable = new DataTable();
		WorkbookExporter.FillSheet(hssfsheet, dataTable);
		// Makes Excel recompute the template's formulas on opening instead of showing cached
		// results.
		hssfsheet.ForceFormulaRecalculation = true;
		path = WorkbookExporter.AskSavePath(null);
		// AskSavePath returns an empty string on cancel, which skips writing entirely.
		if (path != string.Empty)
		{
			// Set when Write throws, so a half-written file is not opened.
			var flag = false;
			var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
			try
			{
				hssfworkbook.Write(fileStream);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				flag = true;
			}
			finally
			{
				fileStream.Close();
			}
			if (!flag)
			{
				Process.Start(path);
			}
		}
	}

	/// <summary>
	/// Tries the translated prefix, separator, language and extension first, then two fixed names
	/// in order. The last candidate is returned even if missing, so the caller's FileStream fails.
	/// </summary>
	private static string GetTemplatePath(string language)
	{
		var text = Localizer.Translate(StringTable.ra(-1999560106), null) + StringTable.ra(-1999521500) + language + StringTable.ra(-1999514393);
		var text2 = Path.Combine(AppState.ApplicationPath, text);
		if (!File.Exists(text2))
		{
			text2 = Path.Combine(AppState.ApplicationPath, StringTable.ra(-1999560085));
		}
		if (!File.Exists(text2))
		{
			text2 = Path.Combine(AppState.ApplicationPath, StringTable.ra(-1999560188));
		}
		return text2;
	}

	private static void FillSheet(HSSFSheet sheet, object data)
	{
	}

	private static void InsertImage(HSSFSheet sheet, int column, int row, string baseName, Bitmap image, string text)
	{
		((Bitmap)image.Clone()).Save(baseName + StringTable.ra(-1999560159), ImageFormat.Png);
		WorkbookHelper.bph(baseName + StringTable.ra(-1999560159), sheet, column, row, 1, 1);
		if (File.Exists(baseName + StringTable.ra(-1999560159)))
		{
			File.Delete(baseName + StringTable.ra(-1999560159));
		}
		// The text goes one column right of the image, on the same row.
		var cell = sheet.CreateRow(row).GetCell(column + 1, MissingCellPolicy.CREATE_NULL_AS_BLANK);
		cell.SetCellType(CellType.String);
		cell.SetCellValue(text);
	}

	private static void FillSheet(HSSFSheet sheet, DataTable table)
	{
	}

	/// <summary>
	/// A given target's Text seeds the file name and receives the chosen path on OK.
	/// </summary>
	private static string AskSavePath(Control target)
	{
		if (WorkbookExporter.saveDialog == null)
		{
			WorkbookExporter.saveDialog = new SaveFileDialog();
		}
		WorkbookExporter.saveDialog.Title = Localizer.Translate(StringTable.ra(-1999560147), null);
		WorkbookExporter.saveDialog.Filter = StringTable.ra(-1999557181);
		WorkbookExporter.saveDialog.AddExtension = true;
		WorkbookExporter.saveDialog.DefaultExt = StringTable.ra(-1999557140);
		if (target != null)
		{
			WorkbookExporter.saveDialog.FileName = target.Text;
		}
		if (WorkbookExporter.saveDialog.ShowDialog() == DialogResult.OK)
		{
			if (target != null)
			{
				target.Text = WorkbookExporter.saveDialog.FileName;
			}
			return WorkbookExporter.saveDialog.FileName;
		}
		return string.Empty;
	}

	/// <summary>
	/// Created on first use and then reused.
	/// </summary>
	private static SaveFileDialog saveDialog;

	private static bool enabled = true;
}
