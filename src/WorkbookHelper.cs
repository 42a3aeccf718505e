using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

internal static class WorkbookHelper
{
	/// <summary>
	/// Copies the template to a new temporary file and returns its path; the caller deletes it.
	/// The template itself is only read, so it may stay open elsewhere.
	/// </summary>
	internal static string CopyTemplate(string templatePath)
	{
		string copyPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(templatePath));
		File.Copy(templatePath, copyPath);
		return copyPath;
	}

	/// <summary>
	/// Rows were copied and filled, so every sheet's formulas are recalculated when the file opens.
	/// </summary>
	internal static void ForceFormulaRecalculation(HSSFWorkbook workbook)
	{
		for (int i = 0; i < workbook.NumberOfSheets; i++)
		{
			workbook.GetSheetAt(i).ForceFormulaRecalculation = true;
		}
	}

	/// <summary>
	/// Writes the value into the cell holding the tag; numbers stay numbers. A tag the workbook
	/// lacks is skipped.
	/// </summary>
	internal static void SetTagValue(IWorkbook workbook, string tag, object value)
	{
		ICell cell = FindTagCell(workbook, tag);
		if (cell == null)
		{
			return;
		}
		if (value is double || value is int || value is long || value is short)
		{
			cell.SetCellValue(Convert.ToDouble(value));
		}
		else
		{
			cell.SetCellValue(value == null ? string.Empty : value.ToString());
		}
	}

	/// <summary>
	/// The first cell, sheet by sheet and row by row, whose text is the tag. The tag is cleared, so
	/// it does not show in the result. Null when no cell holds it.
	/// </summary>
	internal static ICell FindTagCell(IWorkbook workbook, string tag)
	{
		for (int i = 0; i < workbook.NumberOfSheets; i++)
		{
			foreach (IRow row in workbook.GetSheetAt(i))
			{
				foreach (ICell cell in row.Cells)
				{
					if (cell.CellType == CellType.String && cell.StringCellValue.Trim() == tag)
					{
						cell.SetCellValue(string.Empty);
						return cell;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Copies the template row to the target row with its styles; rows from the target down move
	/// one row lower, so whatever stands below the table stays below it.
	/// </summary>
	internal static void CopyRow(ISheet sheet, int sourceRow, int targetRow)
	{
		sheet.CopyRow(sourceRow, targetRow);
	}
}
