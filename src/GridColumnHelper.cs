using System.Collections.Generic;
using System.Windows.Forms;

internal static class GridColumnHelper
{
	/// <summary>
	/// Gives each grid column the caption of its data column; columns without a caption are
	/// hidden.
	/// </summary>
	internal static void ApplyColumnHeaders(DataGridView grid, Dictionary<string, string> captions)
	{
		foreach (DataGridViewColumn column in grid.Columns)
		{
			string caption;
			if (captions != null && captions.TryGetValue(column.DataPropertyName, out caption) && caption != null)
			{
				column.HeaderText = caption;
			}
			else
			{
				column.Visible = false;
			}
		}
	}
}
