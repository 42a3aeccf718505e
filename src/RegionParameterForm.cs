/*
 * A dialog for choosing a region, a recipe and a resort criterion before a batch run. On load it
 * translates its captions and fills the region list; choosing a region fills the recipe and resort
 * lists and reselects the choices saved in the registry. The edit button opens a region editor
 * with the table given through SetParameterTable, and Run writes the current choices back through
 * RegistrySettings. The find button checks for an update and then reloads the regions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelteTia.Data;

internal sealed class RegionParameterForm : Form
{
    /// <summary>
    /// Set by the caller through SetParameterTable and passed on to the region editor.
    /// </summary>
    private DataTable parameterTable;

    /// <summary>
    /// Regions keyed by the same strings that appear as region combo box items, so a selected item
    /// is a direct key here.
    /// </summary>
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
        // The checkbox is hidden, yet its state is still loaded in OnFormLoad and saved on Run.
        this.part3CheckBox.Visible = false;
    }

    public DataTable GetParameterTable()
    {
        return this.parameterTable;
    }

    internal void SetParameterTable(DataTable table)
    {
        this.parameterTable = table;
    }

    private void OnFindButtonClick(object sender, EventArgs e)
    {
        UpdateManager updateManager = new UpdateManager();
        updateManager.CheckForUpdate(AppState.ApplicationPath);
        // After the update check the regions are reloaded and the saved region is selected again.
        this.LoadRegions();
    }

    private void OnFormLoad(object sender, EventArgs e)
    {
        this.regionLabel.Text = (Localizer.Translate("Select Region:", null));
        this.recipeLabel.Text = (Localizer.Translate("Select Recipe:", null));
        this.resortLabel.Text = (Localizer.Translate("Select Resort Criteria:", null));
        this.part3CheckBox.Text = (Localizer.Translate("Create Part3 Schedule (.pwv)", null));
        this.cancelButton.Text = (Localizer.Translate("Cancel", null));
        this.runButton.Text = (Localizer.Translate("Run", null));
        this.Text = (Localizer.Translate("Batch Download...", null));
        this.toolTip.SetToolTip(this.resortEditButton, Localizer.Translate("Open Batch Download Folder...", null));
        // Set before LoadRegions; its CheckedChanged handler does nothing.
        this.part3CheckBox.Checked = RegistrySettings.GetShowOption();
        this.LoadRegions();
    }

    private void LoadRegions()
    {
        ConfigurationList repository = new ConfigurationList();
        this.regions = repository.GetRegions();
        this.regionComboBox.Items.Clear();
        this.regionComboBox.Items.AddRange(this.regions.Keys.ToArray<string>());
        string savedRegion = GetSavedRegionKey();
        // Selecting an item raises SelectedIndexChanged, which runs OnRegionChanged to fill the
        // dependent lists; with no regions nothing is selected and those lists stay as they were.
        ComboBoxHelper.SelectComboItem(this.regionComboBox, savedRegion, null);
    }

    private void OnRegionChanged(object sender, EventArgs e)
    {
        // Clearing the items can leave SelectedItem null; there is then nothing to fill.
        if (this.regionComboBox.SelectedItem == null)
        {
            return;
        }
        string regionKey = this.regionComboBox.SelectedItem.ToString();
        MelteTia.Data.Region region = this.regions[regionKey];
        // Stores the chosen region in the shared AppState.
        AppState.SetRegion(region);
        this.FillRecipes(region);
        string savedGroup = GetSavedGroup(regionKey);
        // Selects the saved group in the recipe list, falling back to the item "Recipe" and then
        // to the first item.
        ComboBoxHelper.SelectComboItem(this.recipeComboBox, savedGroup, "Recipe");
        string savedCategory = GetSavedCategory(regionKey);
        ComboBoxFiller.FillConfigurations(this.resortComboBox, region, savedCategory);
    }

    private void FillRecipes(MelteTia.Data.Region region)
    {
        this.recipeComboBox.Items.Clear();
        List<string> groups = ConfigurationList.GetGroupNames(region);
        this.recipeComboBox.Items.AddRange(groups.ToArray());
    }

    private void OnResortEditButtonClick(object sender, EventArgs e)
    {
        // Requires a selection in all three lists, since ToString is called on each SelectedItem.
        string regionKey = this.regionComboBox.SelectedItem.ToString();
        string category = this.resortComboBox.SelectedItem.ToString();
        // The shared group name is switched to the chosen recipe only while the editor is open and
        // is restored afterwards, so the editor sees the recipe without the app-wide value
        // changing.
        string groupName = AppState.GetGroupName();
        AppState.SetGroupName(this.recipeComboBox.SelectedItem.ToString());
        MelteTia.Data.Region region = this.regions[regionKey];
        if (region.RegionGUIMode != "Old")
        {
            RegionEditorForm editor = new RegionEditorForm(region, category);
            editor.ProductTable(this.GetParameterTable());
            editor.Width = 1120;
            editor.Height = 700;
            editor.ShowDialog();
        }
        else if (region.RegionGUIMode == "Old")
        {
            RegionEditorForm editor = new RegionEditorForm(region, category);
            editor.ProductTable(this.GetParameterTable());
            editor.Width = 1120;
            editor.Height = 700;
            editor.ShowDialog();
        }
        AppState.SetGroupName(groupName);
        // Refills the resort list after editing and reselects the category that was being edited.
        ComboBoxFiller.FillConfigurations(this.resortComboBox, region, category);
    }

    private void OnRunButtonClick(object sender, EventArgs e)
    {
        this.SaveSettings();
    }

    private void SaveSettings()
    {
        string regionKey = this.regionComboBox.SelectedItem.ToString();
        // Only the file name of the region is stored; GetSavedRegionKey later looks it up in the
        // map from QueryHelpers.LabelEntries to find the combo key.
        string regionFile = System.IO.Path.GetFileName(this.regions[regionKey].Filename);
        string group = this.recipeComboBox.SelectedItem.ToString();
        string category = this.resortComboBox.SelectedItem.ToString();
        bool showOption = this.part3CheckBox.Checked;
        // Each value is read back by the matching getter on the next load: the category for the
        // resort list and the group for the recipe list.
        RegistrySettings.SetCategoryName(category);
        RegistrySettings.SetRegionName(regionFile);
        RegistrySettings.SetGroupName(group);
        RegistrySettings.SetShowOption(showOption);
    }

    private string GetSavedCategory(string regionKey)
    {
        return RegistrySettings.GetCategoryName();
    }

    private string GetSavedGroup(string regionKey)
    {
        return RegistrySettings.GetGroupName();
    }

    /// <summary>
    /// Returns null when nothing is saved or the saved name is not found, which makes
    /// SelectComboItem choose the first region.
    /// </summary>
    private string GetSavedRegionKey()
    {
        Dictionary<string, string> keysByLabel = QueryHelpers.LabelEntries(this.regions);
        string regionName = RegistrySettings.GetRegionName();
        if (string.IsNullOrEmpty(regionName))
        {
            return null;
        }
        if (keysByLabel.ContainsKey(regionName))
        {
            return keysByLabel[regionName];
        }
        return null;
    }

    private void OnPart3CheckedChanged(object sender, EventArgs e)
    {
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The caption texts set here are replaced by translations in OnFormLoad; Run and Cancel set
    /// DialogResult, so the dialog closes with OK or Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegionParameterForm));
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
        this.resortEditButton.Image = (System.Drawing.Image)resources.GetObject("ButtonFindFile.Image");
        this.resortEditButton.Location = new System.Drawing.Point(449, 86);
        this.resortEditButton.Name = "ButtonFindResortFile";
        this.resortEditButton.Size = new System.Drawing.Size(26, 23);
        this.resortEditButton.TabIndex = 11;
        this.resortEditButton.UseVisualStyleBackColor = true;
        this.resortEditButton.Click += new System.EventHandler(this.OnResortEditButtonClick);
        this.findButton.Image = (System.Drawing.Image)resources.GetObject("buttonFind.Image");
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
    /// Selects item if present, else the fallback, else the first item. Does nothing when the list
    /// is empty, so no SelectedIndexChanged is raised.
    /// </summary>
    internal static void SelectComboItem(ComboBox comboBox, string item, string fallback)
    {
        if (comboBox.Items.Count == 0)
        {
            return;
        }
        // An empty saved value selects the first item without trying the fallback.
        if (string.IsNullOrEmpty(item))
        {
            comboBox.SelectedIndex = 0;
            return;
        }
        if (comboBox.Items.Contains(item))
        {
            comboBox.SelectedItem = item;
            return;
        }
        // E.g. with the saved item "X" absent and "Recipe" present, "Recipe" is selected; if
        // neither is present, index 0 is selected.
        if (fallback != null && comboBox.Items.Contains(fallback))
        {
            comboBox.SelectedItem = fallback;
            return;
        }
        comboBox.SelectedIndex = 0;
    }
}
