using System.Data;

namespace MelteTia
{
	internal sealed partial class DataEditorForm
	{
		private sealed partial class CellEditContext
		{
			// Runs once the grid has left edit mode: the value is committed to the row bound to
			// the cell.
			internal void Commit()
			{
				DataRow row = ((DataRowView)this.cell.OwningRow.DataBoundItem).Row;
				this.owner.CommitCellValue(this.cell, row, this.newValue, this.columnName);
			}
		}
	}
}
