using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MelteTia;
using Region = MelteTia.Data.Region;

/// <summary>
/// Asks for the name under which an imported configuration is kept, proposing its own name. A
/// name one of the region's configurations already has is accepted with a warning that that
/// configuration will be overwritten.
/// </summary>
internal sealed class RegionImportDialog : Form
{
	private readonly RegionConfiguration imported;

	private readonly Dictionary<string, RegionConfiguration> configurations;

	private readonly TextBox nameTextBox;

	private readonly Button okButton;

	private readonly Label overwriteLabel;

	internal RegionImportDialog(Region region, RegionConfiguration imported, Dictionary<string, RegionConfiguration> configurations)
	{
		this.imported = imported;
		this.configurations = configurations;
		Text = Localizer.Translate(StringTable.ra(-1999515101), null) + StringTable.ra(-1999528859) + region.VerName;
		nameTextBox = new TextBox();
		okButton = new Button { Text = Localizer.Translate(StringTable.ra(-1999515101), null), DialogResult = DialogResult.OK };
		overwriteLabel = new Label { Text = Localizer.Translate("A configuration with this name exists and will be overwritten.", null), ForeColor = System.Drawing.Color.Red };
		RegionNameDialogLayout.Build(this, nameTextBox, okButton, overwriteLabel);
		nameTextBox.TextChanged += this.OnNameChanged;
		nameTextBox.Text = imported.Name;
		OnNameChanged(nameTextBox, EventArgs.Empty);
	}

	private void OnNameChanged(object sender, EventArgs e)
	{
		string name = nameTextBox.Text.Trim();
		okButton.Enabled = name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		overwriteLabel.Visible = configurations.ContainsKey(name);
	}

	internal RegionConfiguration GetConfiguration()
	{
		imported.Name = nameTextBox.Text.Trim();
		return imported;
	}
}
