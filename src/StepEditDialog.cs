using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Edits one step of a thickness table: the upper bound the step runs to and its thickness, an
/// integer or the no-insulation marker. The edited rows, in ascending order of their upper
/// bounds, are left in EditedRows when OK is pressed.
/// </summary>
internal sealed class StepEditDialog : Form
{
	internal Dictionary<int, string> EditedRows;

	private readonly Dictionary<int, string> rows;

	private readonly int stepKey;

	private readonly TextBox upperTextBox;

	private readonly TextBox thicknessTextBox;

	private readonly Button okButton;

	internal StepEditDialog(Dictionary<int, string> rows, DataGridViewRow row, string title)
	{
		this.rows = rows;
		stepKey = Convert.ToInt32(row.Cells[StringTable.ra(-1999532462)].Value);
		Text = title;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		ClientSize = new Size(300, 110);
		Label upperLabel = new Label { Text = Localizer.Translate(StringTable.ra(-1999530354), null), Location = new Point(12, 15), Size = new Size(140, 20) };
		upperTextBox = new TextBox { Text = stepKey.ToString(CultureInfo.InvariantCulture), Location = new Point(158, 12), Size = new Size(130, 20) };
		Label thicknessLabel = new Label { Text = Localizer.Translate(StringTable.ra(-1999530329), null), Location = new Point(12, 43), Size = new Size(140, 20) };
		thicknessTextBox = new TextBox { Text = Convert.ToString(row.Cells[StringTable.ra(-1999532438)].Value), Location = new Point(158, 40), Size = new Size(130, 20) };
		okButton = new Button { Text = Localizer.Translate(StringTable.ra(-1999527902), null), DialogResult = DialogResult.OK, Location = new Point(102, 78), Size = new Size(90, 23) };
		Button cancelButton = new Button { Text = Localizer.Translate(StringTable.ra(-1999527811), null), DialogResult = DialogResult.Cancel, Location = new Point(198, 78), Size = new Size(90, 23) };
		Controls.AddRange(new Control[] { upperLabel, upperTextBox, thicknessLabel, thicknessTextBox, okButton, cancelButton });
		AcceptButton = okButton;
		CancelButton = cancelButton;
		upperTextBox.TextChanged += this.OnValueChanged;
		thicknessTextBox.TextChanged += this.OnValueChanged;
		okButton.Click += this.OnOkClick;
	}

	/// <summary>
	/// The upper bound must be a positive integer no other step has; the thickness an integer or
	/// the marker.
	/// </summary>
	private void OnValueChanged(object sender, EventArgs e)
	{
		int upper;
		int thickness;
		bool upperValid = int.TryParse(upperTextBox.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out upper) && upper > 0 && (upper == stepKey || !rows.ContainsKey(upper));
		string thicknessText = thicknessTextBox.Text.Trim();
		bool thicknessValid = thicknessText == StringTable.ra(-1999532180) || int.TryParse(thicknessText, NumberStyles.Integer, CultureInfo.InvariantCulture, out thickness);
		okButton.Enabled = upperValid && thicknessValid;
	}

	private void OnOkClick(object sender, EventArgs e)
	{
		Dictionary<int, string> edited = rows.Where(pair => pair.Key != stepKey).ToDictionary(pair => pair.Key, pair => pair.Value);
		edited[int.Parse(upperTextBox.Text.Trim(), CultureInfo.InvariantCulture)] = thicknessTextBox.Text.Trim();
		EditedRows = edited.OrderBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
	}
}
