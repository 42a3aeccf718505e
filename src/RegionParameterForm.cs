using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelteTia.Data;

/// <summary>
/// Dialog that chooses a region, recipe and resort criteria, restores the last choices from the
/// per-user registry and opens the region editor that matches the region's GUI mode.
/// </summary>
internal sealed class RegionParameterForm : Form
{
    private DataTable parameterTable;

    private Dictionary<string, MelteTia.Data.Region> regions;

    private System.ComponentModel.IContainer components;

    private Label regionLabel;

    private ComboBox regionComboBox;

    private Label recipeLabel;

    private ComboBox recipeComboBox;

    private ComboBox resortComboBox;

    private Label resortLabel;

    private Button resortEditButton;

    private Button findButton;

    private CheckBox part3CheckBox;

    private Button cancelButton;

    private Button runButton;

    private ToolTip toolTip;

    public RegionParameterForm()
    {
        InitializeComponent();
        // The Part3 option is hidden, but its checked state is still loaded from and saved to the
        // registry.
        this.part3CheckBox.Visible = false;
    }

    public DataTable GetParameterTable()
    {
        return this.parameterTable;
    }

    internal void SetParameterTable(DataTable a)
    {
        this.parameterTable = a;
    }

    private void OnFindButtonClick(object a, EventArgs e)
    {
        UpdateManager c = new UpdateManager();
        // The update check runs before the region list is rebuilt, so the reload sees whatever it
        // leaves behind.
        c.CheckForUpdate(AppState.ApplicationPath);
        this.LoadRegions();
    }

    private void OnFormLoad(object a, EventArgs e)
    {
        this.regionLabel.Text = (Localizer.Translate("Select Region:", null));
        this.recipeLabel.Text = (Localizer.Translate("Select Recipe:", null));
        this.resortLabel.Text = (Localizer.Translate("Select Resort Criteria:", null));
        this.part3CheckBox.Text = (Localizer.Translate("Create Part3 Schedule (.pwv)", null));
        this.cancelButton.Text = (Localizer.Translate("Cancel", null));
        this.runButton.Text = (Localizer.Translate("Run", null));
        this.Text = (Localizer.Translate("Batch Download...", null));
        this.toolTip.SetToolTip(this.resortEditButton, Localizer.Translate("Open Batch Download Folder...", null));
        this.part3CheckBox.Checked = RegistrySettings.GetShowOption();
        this.LoadRegions();
    }

    private void LoadRegions()
    {
        ConfigurationList a = new ConfigurationList();
        // Replaces the region dictionary; the handlers look up the combo text in it, so the combo
        // items must be rebuilt from these keys.
        this.regions = a.GetRegions();
        this.regionComboBox.Items.Clear();
        this.regionComboBox.Items.AddRange(this.regions.Keys.ToArray<string>());
        string e = GetSavedRegionKey();
        // Setting the selection raises SelectedIndexChanged, which fills the recipe and resort
        // lists for the chosen region.
        ComboBoxHelper.SelectComboItem(this.regionComboBox, e, null);
    }

    private void OnRegionChanged(object a, EventArgs e)
    {
        // Clearing the items can leave SelectedItem null; there is then nothing to fill.
        if (this.regionComboBox.SelectedItem == null)
        {
            return;
        }
        string f = this.regionComboBox.SelectedItem.ToString();
        MelteTia.Data.Region i = this.regions[f];
        AppState.SetRegion(i);
        this.FillRecipes(i);
        string m = GetSavedGroup(f);
        // "Recipe" is the fallback item when the saved value is not among this region's recipes.
        ComboBoxHelper.SelectComboItem(this.recipeComboBox, m, "Recipe");
        string p = GetSavedCategory(f);
        ComboBoxFiller.FillConfigurations(this.resortComboBox, i, p);
    }

    private void FillRecipes(MelteTia.Data.Region a)
    {
        this.recipeComboBox.Items.Clear();
        List<string> e = ConfigurationList.GetGroupNames(a);
        this.recipeComboBox.Items.AddRange(e.ToArray());
    }

    private void OnResortEditButtonClick(object a, EventArgs e)
    {
        string f = this.regionComboBox.SelectedItem.ToString();
        string i = this.resortComboBox.SelectedItem.ToString();
        // The current shared value is kept so it can be put back after the editor closes,
        // whichever editor was shown.
        string p = AppState.GetGroupName();
        AppState.SetGroupName(this.recipeComboBox.SelectedItem.ToString());
        MelteTia.Data.Region m = this.regions[f];
        // Any mode other than exactly "Old", including null, opens the newer editor.
        if (m.RegionGUIMode != "Old")
        {
            RegionEditorForm @as = new RegionEditorForm(m, i);
            @as.ProductTable(this.GetParameterTable());
            @as.Width = 1120;
            @as.Height = 700;
            @as.ShowDialog();
        }
        else if (m.RegionGUIMode == "Old")
        {
            RegionEditorForm bb = new RegionEditorForm(m, i);
            bb.ProductTable(this.GetParameterTable());
            bb.Width = 1120;
            bb.Height = 700;
            bb.ShowDialog();
        }
        AppState.SetGroupName(p);
        // The resort list is refilled after editing so it shows criteria added or renamed, and the
        // previous choice is reselected.
        ComboBoxFiller.FillConfigurations(this.resortComboBox, m, i);
    }

    private void OnRunButtonClick(object a, EventArgs e)
    {
        this.SaveSettings();
    }

    /// <summary>
    /// Throws if any of the three combos has no selection. Only the file name of the region is
    /// stored, not its full path.
    /// </summary>
    private void SaveSettings()
    {
        string a = this.regionComboBox.SelectedItem.ToString();
        string e = System.IO.Path.GetFileName(this.regions[a].Filename);
        string i = this.recipeComboBox.SelectedItem.ToString();
        string m = this.resortComboBox.SelectedItem.ToString();
        bool f = this.part3CheckBox.Checked;
        // The resort choice goes under the category setter and the recipe under the group setter.
        // RegistrySettings stores these as "BatchRecipe" and "BatchResortCriteria".
        RegistrySettings.SetCategoryName(m);
        RegistrySettings.SetRegionName(e);
        RegistrySettings.SetGroupName(i);
        RegistrySettings.SetShowOption(f);
    }

    /// <summary>
    /// The region argument is ignored: one saved value is shared by all regions.
    /// </summary>
    private string GetSavedCategory(string a)
    {
        return RegistrySettings.GetCategoryName();
    }

    private string GetSavedGroup(string a)
    {
        return RegistrySettings.GetGroupName();
    }

    /// <summary>
    /// The stored value is a region file name; it is mapped back to a combo key. Returns null when
    /// nothing is stored or no region matches, so the first item is selected.
    /// </summary>
    private string GetSavedRegionKey()
    {
        Dictionary<string, string> a = QueryHelpers.LabelEntries(this.regions);
        string e = RegistrySettings.GetRegionName();
        if (string.IsNullOrEmpty(e))
        {
            return null;
        }
        if (a.ContainsKey(e))
        {
            return a[e];
        }
        return null;
    }

    private void OnPart3CheckedChanged(object a, EventArgs e)
    {
    }

    protected override void Dispose(bool a)
    {
        if (a && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(a);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager a = new System.ComponentModel.ComponentResourceManager(typeof(RegionParameterForm));
        this.regionLabel = new System.Windows.Forms.Label();
        this.regionComboBox = new System.Windows.Forms.ComboBox();
        this.recipeLabel = new System.Windows.Forms.Label();
        this.recipeComboBox = new System.Windows.Forms.ComboBox();
        this.resortComboBox = new System.Windows.Forms.ComboBox();
        this.resortLabel = new System.Windows.Forms.Label();
        this.resortEditButton = new System.Windows.Forms.Button();
        this.findButton = new System.Windows.Forms.Button();
        this.part3CheckBox = new System.Windows.Forms.CheckBox();
        this.cancelButton = new System.Windows.Forms.Button();
        this.runButton = new System.Windows.Forms.Button();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        base.SuspendLayout();
        this.regionLabel.AutoSize = true;
        this.regionLabel.Location = new System.Drawing.Point(32, 30);
        this.regionLabel.Name = "regionLabel";
        this.regionLabel.Size = new System.Drawing.Size(86, 13);
        this.regionLabel.TabIndex = 0;
        this.regionLabel.Text = "Select Region:";
        this.regionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.regionComboBox.FormattingEnabled = true;
        this.regionComboBox.Location = new System.Drawing.Point(230, 27);
        this.regionComboBox.Name = "regionComboBox";
        this.regionComboBox.Size = new System.Drawing.Size(213, 21);
        this.regionComboBox.TabIndex = 1;
        this.regionComboBox.SelectedIndexChanged += new System.EventHandler(this.OnRegionChanged);
        this.recipeLabel.AutoSize = true;
        this.recipeLabel.Location = new System.Drawing.Point(32, 60);
        this.recipeLabel.Name = "recipeLAbel";
        this.recipeLabel.Size = new System.Drawing.Size(150, 13);
        this.recipeLabel.TabIndex = 0;
        this.recipeLabel.Text = "Select Recipe:";
        this.recipeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.recipeComboBox.FormattingEnabled = true;
        this.recipeComboBox.Location = new System.Drawing.Point(230, 57);
        this.recipeComboBox.Name = "recipeComboBox";
        this.recipeComboBox.Size = new System.Drawing.Size(213, 21);
        this.recipeComboBox.TabIndex = 1;
        this.resortComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.resortComboBox.FormattingEnabled = true;
        this.resortComboBox.Location = new System.Drawing.Point(230, 87);
        this.resortComboBox.Name = "resortComboBox";
        this.resortComboBox.Size = new System.Drawing.Size(213, 21);
        this.resortComboBox.TabIndex = 10;
        this.resortLabel.AutoSize = true;
        this.resortLabel.Location = new System.Drawing.Point(32, 90);
        this.resortLabel.Name = "resortLShape";
        this.resortLabel.Size = new System.Drawing.Size(106, 13);
        this.resortLabel.TabIndex = 9;
        this.resortLabel.Text = "Select Resort Criteria:";
        this.resortEditButton.Image = (System.Drawing.Image)a.GetObject("ButtonFindFile.Image");
        this.resortEditButton.Location = new System.Drawing.Point(449, 86);
        this.resortEditButton.Name = "ButtonFindResortFile";
        this.resortEditButton.Size = new System.Drawing.Size(26, 23);
        this.resortEditButton.TabIndex = 11;
        this.resortEditButton.UseVisualStyleBackColor = true;
        this.resortEditButton.Click += new System.EventHandler(this.OnResortEditButtonClick);
        this.findButton.Image = (System.Drawing.Image)a.GetObject("buttonFind.Image");
        this.findButton.Location = new System.Drawing.Point(449, 26);
        this.findButton.Name = "buttonFind";
        this.findButton.Size = new System.Drawing.Size(26, 23);
        this.findButton.TabIndex = 11;
        this.findButton.UseVisualStyleBackColor = true;
        this.findButton.Click += new System.EventHandler(this.OnFindButtonClick);
        this.part3CheckBox.AutoSize = true;
        this.part3CheckBox.Location = new System.Drawing.Point(36, 140);
        this.part3CheckBox.Name = "checkBoxPart3E";
        this.part3CheckBox.Size = new System.Drawing.Size(240, 17);
        this.part3CheckBox.TabIndex = 12;
        this.part3CheckBox.Text = "Create Part3 Schedule (Stretch With Addons)";
        this.part3CheckBox.UseVisualStyleBackColor = true;
        this.part3CheckBox.CheckedChanged += new System.EventHandler(this.OnPart3CheckedChanged);
        this.cancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(274, 175);
        this.cancelButton.Name = "CancelButton";
        this.cancelButton.Size = new System.Drawing.Size(97, 23);
        this.cancelButton.TabIndex = 14;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.runButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
        this.runButton.DialogResult = DialogResult.OK;
        this.runButton.Location = new System.Drawing.Point(379, 175);
        this.runButton.Name = "OKButton";
        this.runButton.Size = new System.Drawing.Size(97, 23);
        this.runButton.TabIndex = 13;
        this.runButton.Text = "Run";
        this.runButton.UseVisualStyleBackColor = true;
        this.runButton.Click += new System.EventHandler(this.OnRunButtonClick);
        base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        base.ClientSize = new System.Drawing.Size(511, 210);
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.runButton);
        base.Controls.Add(this.part3CheckBox);
        base.Controls.Add(this.findButton);
        base.Controls.Add(this.resortEditButton);
        base.Controls.Add(this.resortComboBox);
        base.Controls.Add(this.resortLabel);
        base.Controls.Add(this.recipeComboBox);
        base.Controls.Add(this.recipeLabel);
        base.Controls.Add(this.regionComboBox);
        base.Controls.Add(this.regionLabel);
        base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        base.MaximizeBox = false;
        base.Name = "BatchDownloadForm";
        base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Batch Download...";
        base.Load += new System.EventHandler(this.OnFormLoad);
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}

internal sealed class ComboBoxHelper
{
    public ComboBoxHelper()
    {
    }

    /// <summary>
    /// Selects e if present, else the fallback f, else the first item. Does nothing when the list
    /// is empty, so no SelectedIndexChanged is raised.
    /// </summary>
    internal static void SelectComboItem(ComboBox a, string e, string f)
    {
        if (a.Items.Count == 0)
        {
            return;
        }
        if (string.IsNullOrEmpty(e))
        {
            a.SelectedIndex = 0;
            return;
        }
        if (a.Items.Contains(e))
        {
            a.SelectedItem = e;
            return;
        }
        if (f != null && a.Items.Contains(f))
        {
            a.SelectedItem = f;
            return;
        }
        a.SelectedIndex = 0;
    }
}
