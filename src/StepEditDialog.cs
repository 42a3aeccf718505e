using System;
using System.Collections.Generic;
using System.Windows.Forms;

internal sealed class StepEditDialog : Form
{
	internal Dictionary<int, string> blv;
	internal StepEditDialog(Dictionary<int, string> rows, DataGridViewRow row, string title) { throw new NotImplementedException("FILL"); }
}
