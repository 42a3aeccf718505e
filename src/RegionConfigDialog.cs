using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using MelteTia;
using Region = MelteTia.Data.Region;

/// <summary>
/// Asks for the name of a new configuration of the region. A name that is empty, already taken
/// by one of the region's configurations or unusable as a file name is refused. The new
/// configuration is a copy of the current one under the new name, or the region's defaults when
/// the editor has no configuration left.
/// </summary>
internal sealed class RegionConfigDialog : Form
{
	private readonly Region region;

	private readonly RegionConfiguration current;

	private readonly Dictionary<string, RegionConfiguration> configurations;

	private readonly TextBox nameTextBox;

	private readonly Button okButton;

	internal RegionConfigDialog(Region region, RegionConfiguration current, Dictionary<string, RegionConfiguration> configurations)
	{
		this.region = region;
		this.current = current;
		this.configurations = configurations;
		Text = Localizer.Translate(StringTable.ra(-1999523696), null) + StringTable.ra(-1999528859) + region.VerName;
		nameTextBox = new TextBox();
		okButton = new Button { Text = Localizer.Translate(StringTable.ra(-1999523696), null), DialogResult = DialogResult.OK, Enabled = false };
		RegionNameDialogLayout.Build(this, nameTextBox, okButton, null);
		nameTextBox.TextChanged += this.OnNameChanged;
	}

	private void OnNameChanged(object sender, EventArgs e)
	{
		string name = nameTextBox.Text.Trim();
		okButton.Enabled = name.Length > 0 && !configurations.ContainsKey(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
	}

	/// <summary>
	/// The copy is taken through the configuration's XML, so it shares nothing with the current
	/// one; the region file, which the XML does not hold, is carried over.
	/// </summary>
	internal RegionConfiguration GetConfiguration()
	{
		if (current == null)
		{
			RegionConfiguration defaults = RegionConfiguration.FromRegion(region);
			defaults.Name = nameTextBox.Text.Trim();
			return defaults;
		}
		XmlSerializer serializer = new XmlSerializer(typeof(RegionConfiguration));
		RegionConfiguration configuration = (RegionConfiguration)serializer.Deserialize(new StringReader(Xml.Serialize(current)));
		configuration.Name = nameTextBox.Text.Trim();
		configuration.RegionFile = current.RegionFile;
		return configuration;
	}
}

/// <summary>
/// The layout the configuration name dialogs share: a name row, an optional note below it and
/// the OK and Cancel buttons.
/// </summary>
internal static class RegionNameDialogLayout
{
	internal static void Build(Form form, TextBox nameTextBox, Button okButton, Label note)
	{
		form.FormBorderStyle = FormBorderStyle.FixedDialog;
		form.MaximizeBox = false;
		form.MinimizeBox = false;
		form.ShowInTaskbar = false;
		form.StartPosition = FormStartPosition.CenterParent;
		form.ClientSize = new Size(420, 110);
		Label label = new Label { Text = Localizer.Translate(StringTable.ra(-1999509321), null), Location = new Point(12, 15), Size = new Size(120, 20) };
		nameTextBox.Location = new Point(138, 12);
		nameTextBox.Size = new Size(270, 20);
		Button cancelButton = new Button { Text = Localizer.Translate(StringTable.ra(-1999527811), null), DialogResult = DialogResult.Cancel, Location = new Point(318, 78), Size = new Size(90, 23) };
		okButton.Location = new Point(222, 78);
		okButton.Size = new Size(90, 23);
		form.Controls.Add(label);
		form.Controls.Add(nameTextBox);
		if (note != null)
		{
			note.Location = new Point(12, 44);
			note.Size = new Size(396, 28);
			form.Controls.Add(note);
		}
		form.Controls.Add(okButton);
		form.Controls.Add(cancelButton);
		form.AcceptButton = okButton;
		form.CancelButton = cancelButton;
	}
}
