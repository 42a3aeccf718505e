using System;
using System.Windows.Forms;

internal sealed class CellEditorOverlay
{
	internal CellEditorOverlay(DataGridView grid, ComboBox editor, PictureBox focusTarget, Button sideButton) { throw new NotImplementedException("FILL"); }
	internal static void PositionEditor(DataGridViewCell cell, ComboBox editor) { throw new NotImplementedException("FILL"); }
	internal static void PositionEditorWithButton(DataGridViewCell cell, ComboBox editor, Button button) { throw new NotImplementedException("FILL"); }
}
