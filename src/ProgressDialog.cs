using System;
using System.Windows.Forms;

internal sealed class ProgressDialog : Form
{
	internal ProgressDialog(string title, string text, int maximum, IWin32Window owner) { throw new NotImplementedException("FILL"); }
	internal void ava() { throw new NotImplementedException("FILL"); }
	internal void IncrementProgress() { ava(); }
}
