using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A combo box floating over the grid cell being edited, in place of the grid's own editor. The
/// forms place it in their CellBeginEdit handlers and read its choice in their CellEndEdit
/// handlers; this class keeps it in front and focused while the edit lasts, ends the edit on a
/// pick (when a focus target is given, which then takes the focus) or on Enter, follows the cell when the grid scrolls and hides the combo and its side button when
/// the edit ends.
/// </summary>
internal sealed class CellEditorOverlay
{
	private readonly DataGridView grid;

	private readonly ComboBox editor;

	private readonly PictureBox focusTarget;

	private readonly Button sideButton;

	internal CellEditorOverlay(DataGridView grid, ComboBox editor, PictureBox focusTarget, Button sideButton)
	{
		this.grid = grid;
		this.editor = editor;
		this.focusTarget = focusTarget;
		this.sideButton = sideButton;
		grid.EditingControlShowing += this.OnEditingControlShowing;
		grid.Scroll += this.OnGridLayoutChanged;
		grid.ColumnWidthChanged += this.OnGridLayoutChanged;
		grid.CellEndEdit += this.OnCellEndEdit;
		editor.SelectionChangeCommitted += this.OnSelectionChangeCommitted;
		editor.KeyDown += this.OnEditorKeyDown;
	}

	internal static void PositionEditor(DataGridViewCell cell, ComboBox editor)
	{
		Rectangle bounds = cell.DataGridView.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, false);
		editor.Location = bounds.Location;
		editor.Width = bounds.Width;
		editor.Visible = true;
		editor.BringToFront();
		editor.Focus();
	}

	/// <summary>
	/// The button takes the right end of the cell and the combo box the rest.
	/// </summary>
	internal static void PositionEditorWithButton(DataGridViewCell cell, ComboBox editor, Button button)
	{
		Rectangle bounds = cell.DataGridView.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, false);
		editor.Location = bounds.Location;
		editor.Width = Math.Max(bounds.Width - button.Width, 0);
		button.Location = new Point(editor.Right, bounds.Top);
		button.Height = editor.Height;
		button.Visible = true;
		button.BringToFront();
		editor.Visible = true;
		editor.BringToFront();
		editor.Focus();
	}

	private bool IsEditing()
	{
		return editor.Visible && grid.CurrentCell != null && grid.IsCurrentCellInEditMode;
	}

	private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
	{
		// The grid focuses its own editor after this event, so the focus is handed back to the
		// combo box once it has done so.
		if (editor.Visible)
		{
			grid.BeginInvoke(new MethodInvoker(this.FocusEditor));
		}
	}

	private void FocusEditor()
	{
		if (IsEditing())
		{
			editor.BringToFront();
			editor.Focus();
		}
	}

	private void OnGridLayoutChanged(object sender, EventArgs e)
	{
		if (!IsEditing())
		{
			return;
		}
		if (sideButton != null && sideButton.Visible)
		{
			PositionEditorWithButton(grid.CurrentCell, editor, sideButton);
		}
		else
		{
			PositionEditor(grid.CurrentCell, editor);
		}
	}

	private void OnSelectionChangeCommitted(object sender, EventArgs e)
	{
		if (focusTarget != null && IsEditing())
		{
			grid.EndEdit();
			focusTarget.Focus();
		}
	}

	private void OnEditorKeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return && IsEditing())
		{
			grid.EndEdit();
			e.Handled = true;
		}
	}

	private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
	{
		editor.Visible = false;
		if (sideButton != null)
		{
			sideButton.Visible = false;
		}
	}
}
