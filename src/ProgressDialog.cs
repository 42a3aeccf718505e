using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A small window that shows a long task's progress while it runs; disposing it closes it.
/// </summary>
internal sealed class ProgressDialog : Form
{
	private readonly ProgressBar progressBar;

	internal ProgressDialog(string title, string text, int maximum, IWin32Window owner)
	{
		Text = title;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		ControlBox = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterScreen;
		ClientSize = new Size(360, 70);
		Label label = new Label { Text = text, Location = new Point(10, 10), Size = new Size(340, 20) };
		progressBar = new ProgressBar { Location = new Point(10, 38), Size = new Size(340, 20), Minimum = 0, Maximum = maximum, Step = 1 };
		Controls.Add(label);
		Controls.Add(progressBar);
		if (owner == null)
		{
			Show();
		}
		else
		{
			Show(owner);
		}
	}

	internal void IncrementProgress()
	{
		progressBar.PerformStep();
		Update();
	}
}
