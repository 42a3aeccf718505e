internal sealed partial class MainForm {
    private sealed partial class CellEditContext {
        // Runs once the grid has left edit mode: the edit is applied to the row bound to the cell.
        internal void Commit() {
            System.Data.DataRow row = ((System.Data.DataRowView)this.CurrentCell.OwningRow.DataBoundItem).Row;
            this.Owner.ApplyCellEdit(this.CurrentCell, row, this.CellValue, this.ColumnName);
        }
    }
}
