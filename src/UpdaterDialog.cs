using System;
using System.Diagnostics;
using System.Windows.Forms;

/// <summary>
/// Shown once the user has chosen to install: starts the updater program, which takes over the
/// installation, and closes.
/// </summary>
internal sealed class UpdaterDialog : Form
{
    private readonly string updaterPath;

    internal UpdaterDialog(string reportName, string updaterPath)
    {
        this.updaterPath = updaterPath;
        this.Text = reportName;
        this.Shown += this.OnDialogShown;
    }

    private void OnDialogShown(object sender, EventArgs e)
    {
        Process.Start(this.updaterPath);
        this.Close();
    }
}
