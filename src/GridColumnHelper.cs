using System;
using System.Collections.Generic;
using System.Windows.Forms;

internal static class GridColumnHelper
{
	internal static void ApplyColumnHeaders(DataGridView grid, Dictionary<string, string> captions) { throw new NotImplementedException("FILL"); }
}
