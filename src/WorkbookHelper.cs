using System;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

internal static class WorkbookHelper
{
	internal static string bph(string templatePath) { throw new NotImplementedException("FILL"); }
	internal static void bph(HSSFWorkbook workbook) { throw new NotImplementedException("FILL"); }
	internal static void bph(IWorkbook workbook, string tag, object value) { throw new NotImplementedException("FILL"); }
	internal static ICell bph(IWorkbook workbook, string tag) { throw new NotImplementedException("FILL"); }
	internal static void bph(ISheet sheet, int sourceRow, int targetRow) { throw new NotImplementedException("FILL"); }
}
