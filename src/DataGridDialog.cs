/*
 * Shows a main DataTable in a lower grid and a merged version of it in an upper grid, filters both
 * through a category tree, and exports the result to an Excel workbook. Callers set the main
 * table, the file path and the column labels before the form loads, because Load binds the main
 * table's DefaultView without checking for null. Choosing a tree node records a path, and closing
 * the drop-down turns that path into a row filter. The filter yields a filtered table, and merging
 * that table gives the summary table shown above it. Export writes the summary, or the unfiltered
 * merge, and can add a detail table when details are shown.
 */
using DropDownControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Holds the tables between steps. A null filtered or summary table means no filter is active, and
/// the reset branch of FilterDataGridView goes back to that state.
/// </summary>
internal sealed class DataGridDialog : Form
{
    /// <summary>
    /// Read only by ExportPaperSheets, which takes the output directory and base file name from it,
    /// so it must be set before OK is clicked.
    /// </summary>
    private string selectedFilePath;

    /// <summary>
    /// Source of every row shown. LoadGrids and the reset branch of FilterDataGridView dereference
    /// its DefaultView, so it must be non-null before the form loads.
    /// </summary>
    private DataTable mainTable;

    /// <summary>
    /// Merged form of the whole main table, built once in LoadGrids. It is shown in the upper grid
    /// when no filter is active and is exported when there is no summary table.
    /// </summary>
    private DataTable exportTable;

    /// <summary>
    /// Rows of the main table picked by the current tree path, copied into a new table. Null while
    /// the unfiltered view is shown.
    /// </summary>
    private DataTable filteredTable;

    /// <summary>
    /// Merge of the filtered table, built in CreateProjectSettingsSource. It takes precedence over
    /// the export table when exporting.
    /// </summary>
    private DataTable summaryTable;

    private DataTable extraTable;

    /// <summary>
    /// In online mode an extra column is shown and frozen in the filtered view, duplicate marking
    /// checks a per-row flag, and clicks on boolean cells toggle values.
    /// </summary>
    private bool isOnline;

    /// <summary>
    /// Names of the columns hidden in the lower grid: the base hidden list plus the tree columns of
    /// the current filter. Null leaves every column visible.
    /// </summary>
    private string[] invisibleFilterList;

    /// <summary>
    /// Passed to AutoResizeColumns after every binding. The constructor sets it to None, so columns
    /// keep their width unless a caller changes it.
    /// </summary>
    private DataGridViewAutoSizeColumnsMode sizeDataGridResetMode;

    /// <summary>
    /// Header text keyed by column name for the lower grid, applied by GridColumnHelper after each
    /// rebinding.
    /// </summary>
    private Dictionary<string, string> sheetDataGridHeaders;

    /// <summary>
    /// Header text for the upper grid. MergeSchedules replaces it, and AddRowNumberColumn adds a
    /// key to the same dictionary during export.
    /// </summary>
    private Dictionary<string, string> settingsDataGridHeaders;

    /// <summary>
    /// Mirrors the details check box. It decides whether the lower panel is visible and whether
    /// export writes a second, detail table.
    /// </summary>
    private bool showDetails;

    /// <summary>
    /// Set when the tree selection changes and cleared when the drop-down closes, so one filter
    /// pass runs per closed drop-down, and only if the selection changed.
    /// </summary>
    private bool directSelectionChange;

    /// <summary>
    /// Full path of the selected tree node, or the box's null text when nothing is selected.
    /// </summary>
    private string comboTreeBox_PapersheetFilters_SelectedPath;

    private IContainer components;

    private DataGridView dataGridView_PaperSheets;

    private Button button_OK;

    private Button button_Abort;

    private Label label_Filter;

    private CheckBox checkBox_ShowDetails;

    private ComboTreeBox comboTreeBox_PapersheetFilters;

    private BindingSource bindingSource_PaperSheets;

    private ComboBox comboBox_Options;

    private Label label_RecordCount;

    private ToolTip toolTip_Announcement;

    private Label label_Details;

    private PictureBox pictureBox_BelvezaLogo;

    private ToolTip toolTip_Info;

    private Button button_Secondary;

    private Button button_Export;

    private SplitContainer splitContainer_Grids;

    private Label label_Summary;

    private DataGridView dataGridView_ProjectSettings;

    private BindingSource bindingSource_SettingsSource_Raw;

    /// <summary>
    /// Field initializers are replaced in the constructor by translated text plus a suffix;
    /// readonly fields may still be assigned there.
    /// </summary>
    private readonly string Header_Exportable = StringTable.ra(-1999511400);

    private readonly string Header_ExportableWarning = StringTable.ra(-1999511382);

    /// <summary>
    /// Row indexes captured on MouseDown, before the click changes the selection, so the cell-click
    /// handler can apply one toggle to a whole multi-row selection.
    /// </summary>
    private List<int> selectedRowIndexesInGrid = new List<int>();

    /// <summary>
    /// Columns hidden in every state. Callers copy it with ToArray before combining it with tree
    /// columns, so the list itself is not changed by filtering.
    /// </summary>
    private List<string> baseHiddenColumns = new List<string>();

    /// <summary>
    /// is_online fixes the mode for the dialog's lifetime.
    /// </summary>
    public DataGridDialog(bool is_online)
    {
        // Must run first, because every control used below is created inside it.
        this.InitializeComponent();
        this.isOnline = is_online;
        this.label_RecordCount.Text = string.Empty;
        // The icon file is optional; if it is absent the form keeps its default icon.
        string imageFilePath = Path.Combine(AppState.ApplicationPath, StringTable.ra(-1999535834));
        if (File.Exists(imageFilePath))
        {
            Image image = Image.FromFile(imageFilePath);
            base.Icon = Icon.FromHandle(((Bitmap)image).GetHicon());
        }
        // Both headers get the same suffix appended after translation.
        this.Header_Exportable = Localizer.Translate(StringTable.ra(-1999524452), null) + StringTable.ra(-1999520422);
        this.Header_ExportableWarning = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999520422);
        this.label_Details.Text = Localizer.Translate(this.label_Details.Text, null);
        this.label_Details.Visible = true;
        this.label_Summary.Text = Localizer.Translate(this.label_Summary.Text, null);
        this.label_Summary.Visible = true;
        this.label_Filter.Text = Localizer.Translate(this.label_Filter.Text, null);
        this.checkBox_ShowDetails.Text = Localizer.Translate(StringTable.ra(-1999514129), null);
        this.checkBox_ShowDetails.Visible = true;
        // Matches the initially unchecked details box: the lower panel, holding the paper-sheet
        // grid, stays hidden until the box is checked.
        this.splitContainer_Grids.Panel2Collapsed = true;
        this.toolTip_Announcement.SetToolTip(this.checkBox_ShowDetails, Localizer.Translate(StringTable.ra(-1999514233), null));
        this.button_Abort.Text = Localizer.Translate(StringTable.ra(-1999527811), null);
        this.button_OK.Text = Localizer.Translate(StringTable.ra(-1999514205), null);
        this.Text = Localizer.Translate(StringTable.ra(-1999526103), null);
        // This null text uses the same table entry as the first node inserted by BuildCategoryTree
        // and the prefix stripped in FilterPaperSheetsDataView, so these three must stay in step.
        this.comboTreeBox_PapersheetFilters.NullValue = Localizer.Translate(StringTable.ra(-1999514192), null);
        // Both grids share one handler, so header fixing and sizing work the same for either grid.
        this.dataGridView_PaperSheets.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGridView_DataBindingComplete);
        this.dataGridView_ProjectSettings.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGridView_DataBindingComplete);
        // Starts with all tables cleared; callers set the main table afterwards and before Load.
        this.SetMainTable(null);
        this.SetFilteredTable(null);
        this.SetExportTable(null);
        this.SetSummaryTable(null);
        this.SetHiddenColumns(this.GetBaseHiddenColumns().ToArray());
        this.SetColumnSizeMode(DataGridViewAutoSizeColumnsMode.None);
        // The drop-down is made as tall as the form as it is at construction time.
        this.comboTreeBox_PapersheetFilters.DropDownHeight = base.Height;
        // Any resize of either grid moves focus to the picture box.
        this.dataGridView_PaperSheets.Resize += new System.EventHandler(this.FocusLogo);
        this.dataGridView_PaperSheets.AllowUserToResizeRows = false;
        this.dataGridView_ProjectSettings.Resize += new System.EventHandler(this.FocusLogo);
        this.dataGridView_ProjectSettings.AllowUserToResizeRows = false;
    }

    internal string GetFilePath()
    {
        return selectedFilePath;
    }

    internal void SetFilePath(string value)
    {
        selectedFilePath = value;
    }

    internal DataTable GetMainTable()
    {
        return mainTable;
    }

    internal void SetMainTable(DataTable value)
    {
        mainTable = value;
    }

    internal DataTable GetExportTable()
    {
        return exportTable;
    }

    internal void SetExportTable(DataTable value)
    {
        exportTable = value;
    }

    internal DataTable GetFilteredTable()
    {
        return filteredTable;
    }

    internal void SetFilteredTable(DataTable value)
    {
        filteredTable = value;
    }

    internal DataTable GetSummaryTable()
    {
        return summaryTable;
    }

    internal void SetSummaryTable(DataTable value)
    {
        summaryTable = value;
    }

    internal DataTable GetExtraTable()
    {
        return extraTable;
    }

    internal void SetExtraTable(DataTable value)
    {
        extraTable = value;
    }

    internal string[] GetHiddenColumns()
    {
        return invisibleFilterList;
    }

    internal void SetHiddenColumns(string[] value)
    {
        invisibleFilterList = value;
    }

    internal DataGridViewAutoSizeColumnsMode GetColumnSizeMode()
    {
        return sizeDataGridResetMode;
    }

    internal void SetColumnSizeMode(DataGridViewAutoSizeColumnsMode value)
    {
        sizeDataGridResetMode = value;
    }

    internal Dictionary<string, string> GetMainColumnLabels()
    {
        return sheetDataGridHeaders;
    }

    internal void SetMainColumnLabels(Dictionary<string, string> value)
    {
        sheetDataGridHeaders = value;
    }

    internal Dictionary<string, string> GetDetailColumnLabels()
    {
        return settingsDataGridHeaders;
    }

    internal void SetDetailColumnLabels(Dictionary<string, string> value)
    {
        settingsDataGridHeaders = value;
    }

    public bool GetShowDetails()
    {
        return showDetails;
    }

    private void SetShowDetails(bool value)
    {
        showDetails = value;
    }

    /// <summary>
    /// Builds the path with the same separator that BuildCategoryTree sets as PathSeparator, so
    /// FilterPaperSheetsDataView can split it back into levels.
    /// </summary>
    private void UpdateSelectedPath()
    {
        if (this.comboTreeBox_PapersheetFilters.SelectedNode != null)
        {
            this.comboTreeBox_PapersheetFilters_SelectedPath = this.comboTreeBox_PapersheetFilters.SelectedNode.GetFullPath(StringTable.ra(-1999535166), false);
            return;
        }
        this.comboTreeBox_PapersheetFilters_SelectedPath = this.comboTreeBox_PapersheetFilters.NullValue;
    }

    private string GetSelectedPath()
    {
        return comboTreeBox_PapersheetFilters_SelectedPath;
    }

    private void FocusLogo(object sender, System.EventArgs e)
    {
        this.pictureBox_BelvezaLogo.Focus();
    }

    /// <summary>
    /// Runs after each rebinding of either grid. Columns are regenerated on binding, so headers,
    /// row heights and column widths have to be set again every time.
    /// </summary>
    private void dataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
    {
        ColumnNameHelper.FixGridHeaders(sender, e);
        (sender as DataGridView).AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
        (sender as DataGridView).RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
        (sender as DataGridView).AutoResizeColumns(this.GetColumnSizeMode());
        // The export button is enabled as soon as either grid has bound data.
        this.button_Export.Enabled = true;
    }

    /// <summary>
    /// Shows a progress dialog with one step while the grids load. The finally block disposes it
    /// even if loading throws.
    /// </summary>
    private void DataGridDialog_Load(object sender, System.EventArgs e)
    {
        string text = Localizer.Translate(StringTable.ra(-1999511026), null);
        int num = 1;
        // Puts the step count, 1, into the placeholder of the translated message.
        text = text.Replace(StringTable.ra(-1999505056), num.ToString());
        ProgressDialog progressDialog = new ProgressDialog(Localizer.Translate(StringTable.ra(-1999510994), null), text, num, null);
        try
        {
            this.LoadGrids(progressDialog);
        }
        finally
        {
            ((System.IDisposable)progressDialog).Dispose();
        }
    }

    /// <summary>
    /// Fixed order: prepare column names, build the merged table, bind both grids, label headers,
    /// build the tree, then apply the initial filter.
    /// </summary>
    private void LoadGrids(ProgressDialog dialog)
    {
        if (this.GetMainTable() != null)
        {
            // Paired with the call in DataGridDialog_FormClosing that uses the same table entry on
            // the same table.
            ColumnNameHelper.SetColumnNameReplacement(this.GetMainTable(), StringTable.ra(-1999508025));
        }

        // The single step counted in DataGridDialog_Load.
        dialog.IncrementProgress();
        // MergeSchedules also sets the detail column labels, so it must run before the headers of
        // the upper grid are applied.
        this.SetExportTable(this.MergeSchedules(this.GetMainTable()));

        // Dereferences the main table with no null check, unlike the guarded call above.
        this.bindingSource_PaperSheets.DataSource = this.GetMainTable().DefaultView;
        this.dataGridView_PaperSheets.DataSource = this.bindingSource_PaperSheets;
        this.bindingSource_SettingsSource_Raw.DataSource = this.GetExportTable().DefaultView;
        this.dataGridView_ProjectSettings.DataSource = this.bindingSource_SettingsSource_Raw;
        GridColumnHelper.ApplyColumnHeaders(this.dataGridView_PaperSheets, this.GetMainColumnLabels());
        GridColumnHelper.ApplyColumnHeaders(this.dataGridView_ProjectSettings, this.GetDetailColumnLabels());
        this.dataGridView_PaperSheets.Refresh();

        // The tree is built from the full main table, so its nodes cover every category present
        // before any filtering.
        this.BuildCategoryTree(this.GetMainTable(), this.comboTreeBox_PapersheetFilters);

        this.UpdateSelectedPath();

        // At load no node has been picked, so this is normally the box's null text.
        string selectedPath = this.GetSelectedPath();

        this.FilterDataGridView(selectedPath);
    }

    /// <summary>
    /// Sets the detail labels from InsulationCommand's column titles and returns the merged table;
    /// both grids and the export depend on that side effect.
    /// </summary>
    private DataTable MergeSchedules(DataTable inputTable)
    {
        this.SetDetailColumnLabels(InsulationCommand.GetColumnTitles());
        return InsulationCommand.MergeAllSchedules(inputTable);
    }

    internal void ApplyColumnLabels()
    {
        GridColumnHelper.ApplyColumnHeaders(this.dataGridView_PaperSheets, this.GetMainColumnLabels());
        GridColumnHelper.ApplyColumnHeaders(this.dataGridView_ProjectSettings, this.GetDetailColumnLabels());
    }

    /// <summary>
    /// Sets visibility on every column, so a column hidden by an earlier filter becomes visible
    /// again when it leaves the list.
    /// </summary>
    private void DataGridView_AlterHeaders_InVisible_Columns()
    {
        foreach (DataGridViewColumn column in this.dataGridView_PaperSheets.Columns)
        {
            if (this.GetHiddenColumns() != null && this.GetHiddenColumns().Contains(column.Name))
            {
                column.Visible = false;
            }
            else
            {
                column.Visible = true;
            }
        }
    }

    /// <summary>
    /// Applies the same column-name step to the main table and to the filtered copy, since
    /// CopyToDataTable gives the copy its own columns.
    /// </summary>
    private void DataGridDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
        if (this.GetMainTable() != null)
        {
            ColumnNameHelper.ReplaceColumnNameToken(this.GetMainTable(), StringTable.ra(-1999508025));
        }

        if (this.GetFilteredTable() != null)
        {
            ColumnNameHelper.ReplaceColumnNameToken(this.GetFilteredTable(), StringTable.ra(-1999508025));
        }
    }

    /// <summary>
    /// Two branches. A path with the reset prefix rebinds both grids to the unfiltered tables; any
    /// other path filters, merges and rebinds. The reset prefix comes from a different table entry
    /// than the null text.
    /// </summary>
    private void FilterDataGridView(string filter)
    {
        if (filter.StartsWith(StringTable.ra(-1999528805)))
        {
            this.SetFilteredTable(null);
            this.SetSummaryTable(null);

            // Drops the tree columns added by the previous filter.
            this.SetHiddenColumns(this.GetBaseHiddenColumns().ToArray());

            this.bindingSource_PaperSheets.DataSource = this.GetMainTable().DefaultView;
            this.dataGridView_PaperSheets.DataSource = this.bindingSource_PaperSheets;

            this.bindingSource_SettingsSource_Raw.DataSource = this.GetExportTable().DefaultView;
            this.dataGridView_ProjectSettings.DataSource = this.bindingSource_SettingsSource_Raw;
            // Must follow the DataSource assignment, because binding regenerates the columns and
            // their Visible flags.
            this.DataGridView_AlterHeaders_InVisible_Columns();

            this.ApplyColumnLabels();

            if (isOnline)
            {
                // In online mode this column must exist in the main table; it is hidden in the
                // unfiltered view and shown and frozen in the filtered view.
                dataGridView_PaperSheets.Columns[StringTable.ra(-1999504992)].Visible = false;
            }

            this.dataGridView_PaperSheets.Refresh();
            this.dataGridView_ProjectSettings.Refresh();
            this.EnableOkButton();
            return;
        }

        // Order matters: this sets the filtered table and hidden columns, duplicate marking reads
        // the filtered rows, and the summary is merged from them before binding.
        this.FilterPaperSheetsDataView(filter);

        this.MarkPaperSheetDuplicates();

        this.CreateProjectSettingsSource();
        this.bindingSource_PaperSheets.DataSource = this.GetFilteredTable().DefaultView;

        this.dataGridView_PaperSheets.DataSource = this.bindingSource_PaperSheets;
        // Applied after binding for the same reason as in the reset branch.
        this.DataGridView_AlterHeaders_InVisible_Columns();
        this.ApplyColumnLabels();

        if (isOnline)
        {
            dataGridView_PaperSheets.Columns[StringTable.ra(-1999504992)].Visible = true;
            dataGridView_PaperSheets.Columns[StringTable.ra(-1999504992)].Frozen = true;
        }
        this.dataGridView_PaperSheets.Refresh();
        // Shows the number of filtered rows; the reset branch leaves the label text unchanged.
        this.label_RecordCount.Text = string.Format(StringTable.ra(-1999508019), this.GetFilteredTable().Rows.Count);
        this.EnableOkButton();
    }

    /// <summary>
    /// The upper grid then shows the merge of the filtered rows only, replacing the merge of the
    /// whole table.
    /// </summary>
    private void CreateProjectSettingsSource()
    {
        this.SetSummaryTable(InsulationCommand.MergeAllSchedules(this.GetFilteredTable()));
        this.bindingSource_SettingsSource_Raw.DataSource = this.GetSummaryTable().DefaultView;
        this.dataGridView_ProjectSettings.DataSource = this.bindingSource_SettingsSource_Raw;
        this.dataGridView_ProjectSettings.Refresh();
    }

    private void EnableOkButton()
    {
        this.button_OK.Enabled = true;
    }

    /// <summary>
    /// Maakt het filter-menu aan (ComboTreeBox).
    /// </summary>
    /// <param name="paperSheets">Papersheet-Brondata om het filtermenu uit te genereren.</param>
    /// <param name="cbTreeBox_Filter">(Referentie) combotreeBox die het filtermenu zal bevatten.</param>
    internal void BuildCategoryTree(DataTable paperSheets, ComboTreeBox cbTreeBox_Filter)
    {
        // ToTable(true, …) keeps one row per distinct combination of the four tree columns, so
        // each combination is walked once.
        DataTable dataTable = paperSheets.DefaultView.ToTable(true, new string[] { StringTable.ra(-1999535666), StringTable.ra(-1999536117), StringTable.ra(-1999536098), StringTable.ra(-1999536084) });
        List<string> list = new List<string>();
        foreach (DataRow dataRow in dataTable.Rows)
        {
            // Only the first level is translated; the deeper levels use the raw column values.
            string text = Localizer.Translate(dataRow[0] as string, null);
            // Each level's path is the previous path plus the separator and the next value. A
            // DBNull value is not null and becomes an empty string, so the path ends in a bare
            // separator.
            string text2 = text + StringTable.ra(-1999535166) + ((dataRow[1] != null) ? dataRow[1].ToString() : null);
            string text3 = text2 + StringTable.ra(-1999535166) + ((dataRow[2] != null) ? dataRow[2].ToString() : null);
            string text4 = text3 + StringTable.ra(-1999535166) + ((dataRow[3] != null) ? dataRow[3].ToString() : null);
            // Contains keeps each path once, so a parent shared by many rows produces a single
            // entry.
            if (!list.Contains(text))
            {
                list.Add(text);
            }
            if (!list.Contains(text2))
            {
                list.Add(text2);
            }
            if (!list.Contains(text3))
            {
                list.Add(text3);
            }
            if (!list.Contains(text4))
            {
                list.Add(text4);
            }
        }

        // Sorting orders siblings; parents need no earlier entry because the walk below adds any
        // missing ancestor.
        list.Sort();
        // Inserted after sorting so the null-text entry is always the first root node.
        list.Insert(0, Localizer.Translate(StringTable.ra(-1999514192), null));
        cbTreeBox_Filter.PathSeparator = StringTable.ra(-1999535166);
        cbTreeBox_Filter.ShowPath = true;
        foreach (string objectName in list)
        {
            // RemoveEmptyEntries drops empty levels. For example A<sep>B<sep><sep>D, from an empty
            // third column, splits into A, B, D, so D is added under B.
            string[] array = objectName.Split(
                new string[]
                {
                    StringTable.ra(-1999535166)
                },
                StringSplitOptions.RemoveEmptyEntries
            );
            // Walks down from the roots, adding any missing node keyed by its text. A value that
            // contains the separator adds extra levels, and parts beyond the fifth are dropped.
            ComboTreeNodeCollection comboTreeNodeCollection = cbTreeBox_Filter.Nodes;
            string text5 = array[0];

            if (!comboTreeNodeCollection.ContainsKey(text5))
            {
                ComboTreeNode comboTreeNode = new ComboTreeNode(text5, text5);
                comboTreeNode.FontStyle = this.Font.Style;
                comboTreeNodeCollection.Add(comboTreeNode);
            }

            if (array.Length >= 2)
            {
                comboTreeNodeCollection = comboTreeNodeCollection[text5].Nodes;
                text5 = array[1];

                if (!comboTreeNodeCollection.ContainsKey(text5))
                {
                    ComboTreeNode comboTreeNode2 = new ComboTreeNode(text5, text5);
                    comboTreeNode2.FontStyle = this.Font.Style;
                    comboTreeNodeCollection.Add(comboTreeNode2);
                }

                if (array.Length >= 3)
                {
                    comboTreeNodeCollection = comboTreeNodeCollection[text5].Nodes;
                    text5 = array[2];

                    if (!comboTreeNodeCollection.ContainsKey(text5))
                    {
                        ComboTreeNode comboTreeNode3 = new ComboTreeNode(text5, text5);
                        comboTreeNode3.FontStyle = this.Font.Style;
                        comboTreeNodeCollection.Add(comboTreeNode3);
                    }

                    if (array.Length >= 4)
                    {
                        comboTreeNodeCollection = comboTreeNodeCollection[text5].Nodes;
                        text5 = array[3];

                        if (!comboTreeNodeCollection.ContainsKey(text5))
                        {
                            ComboTreeNode comboTreeNode4 = new ComboTreeNode(text5, text5);
                            comboTreeNode4.FontStyle = this.Font.Style;
                            comboTreeNodeCollection.Add(comboTreeNode4);
                        }

                        if (array.Length >= 5)
                        {
                            comboTreeNodeCollection = comboTreeNodeCollection[text5].Nodes;
                            text5 = array[4];

                            if (!comboTreeNodeCollection.ContainsKey(text5))
                            {
                                ComboTreeNode comboTreeNode5 = new ComboTreeNode(text5, text5);
                                comboTreeNode5.FontStyle = this.Font.Style;
                                comboTreeNodeCollection.Add(comboTreeNode5);
                            }
                        }
                    }
                }
            }
        }

        // All levels are expanded so every path is visible when the drop-down opens.
        cbTreeBox_Filter.ExpandAll();
    }

    /// <summary>
    /// Only records the new path; filtering waits until the drop-down closes.
    /// </summary>
    private void ComboTreeBox_PapersheetFilters_SelectedNodeChanged(object sender, System.EventArgs e)
    {
        this.UpdateSelectedPath();
        this.directSelectionChange = true;
    }

    /// <summary>
    /// The box is repainted before filtering so it shows the new path while the grids rebind.
    /// </summary>
    private void comboTreeBox_PapersheetFilters_DropDownClosed(object sender, System.EventArgs e)
    {
        if (this.directSelectionChange)
        {
            this.comboTreeBox_PapersheetFilters.Refresh();
            this.FilterDataGridView(this.comboTreeBox_PapersheetFilters_SelectedPath);
        }

        this.directSelectionChange = false;
    }

    /// <summary>
    /// Shows or hides the lower panel and, through GetShowDetails, decides whether export writes
    /// the detail table.
    /// </summary>
    private void checkBox_ShowDetails_CheckedChanged(object sender, System.EventArgs e)
    {
        this.SetShowDetails(this.checkBox_ShowDetails.Checked);
        this.splitContainer_Grids.Panel2Collapsed = !this.GetShowDetails();
        this.dataGridView_PaperSheets.Refresh();
    }

    /// <summary>
    /// Turns a tree path into a DataTable.Select expression, stores the matching rows as the
    /// filtered table, and hides the tree columns.
    /// </summary>
    private void FilterPaperSheetsDataView(string query)
    {
        string[] queryParts;
        string[] treeColumns;
        string filter;
        string category;
        List<string> hiddenColumns;
        bool hideTreeColumns = true;

        // The tree's first node carries the null text as a prefix. It is removed together with any
        // following spaces or slashes so that only category levels remain.
        bool @bool = query.StartsWith(Localizer.Translate(StringTable.ra(-1999514192), null));
        if (@bool)
        {
            query = query.Replace(Localizer.Translate(StringTable.ra(-1999514192), null), string.Empty).TrimStart(
                new char[]
                {
                    ' ',
                    '/'
                }
            );
        }

        queryParts = query.Split(new[] { StringTable.ra(-1999535166) }, StringSplitOptions.RemoveEmptyEntries);
        filter = string.Empty;
        treeColumns = null;

        // The null-text node alone selects the filter held in its table entry and hides no tree
        // columns.
        if (@bool && queryParts.Length == 0)
        {
            filter = StringTable.ra(-1999514298);
            treeColumns = new string[0];
        }
        else
        {
            // Only the first part goes through Localizer.FindKey. The first level is also the only one
            // BuildCategoryTree passes through Localizer.Translate, so the deeper levels are compared
            // with the raw column values.
            category = EscapeFilterValue(Localizer.FindKey(queryParts[0]));
            // One to four parts pick a format string with the same number of escaped values. With
            // more parts the filter stays empty, and Select with an empty expression returns every
            // row.
            if (queryParts.Length == 1)
            {
                filter = string.Format(StringTable.ra(-1999507980), category);
                treeColumns = new string[] { StringTable.ra(-1999535666) };
            }
            else if (queryParts.Length == 2)
            {
                filter = string.Format(StringTable.ra(-1999508084), category, EscapeFilterValue(queryParts[1]));
                treeColumns = new string[] { StringTable.ra(-1999535666), StringTable.ra(-1999536117) };
            }
            else if (queryParts.Length == 3)
            {
                filter = string.Format(StringTable.ra(-1999508157), category, EscapeFilterValue(queryParts[1]), EscapeFilterValue(queryParts[2]));
                treeColumns = new string[] { StringTable.ra(-1999535666), StringTable.ra(-1999536117), StringTable.ra(-1999536098) };
            }
            else if (queryParts.Length == 4)
            {
                filter = string.Format(StringTable.ra(-1999508212), new object[] { category, EscapeFilterValue(queryParts[1]), EscapeFilterValue(queryParts[2]), EscapeFilterValue(queryParts[3]) });
                treeColumns = new string[] { StringTable.ra(-1999535666), StringTable.ra(-1999536117), StringTable.ra(-1999536098), StringTable.ra(-1999536084) };
            }
        }

        // hideTreeColumns is set true above, so the depth-based list is replaced by the first
        // three tree columns for every path.
        if (hideTreeColumns)
        {
            treeColumns = new string[] { StringTable.ra(-1999535666), StringTable.ra(-1999536117), StringTable.ra(-1999536098) };
        }

        // Applied by Select, so the filtered copy keeps this order.
        string sortOrder = StringTable.ra(-1999508233);
        // CopyToDataTable throws InvalidOperationException when no row matches the filter, so an
        // empty copy of the main table's schema is used then.
        DataRow[] rows = this.GetMainTable().Select(filter, sortOrder);
        this.SetFilteredTable(rows.Length > 0 ? rows.CopyToDataTable() : this.GetMainTable().Clone());
        // Built fresh from the base list each time, so tree columns from an earlier filter do not
        // pile up.
        hiddenColumns = new List<string>();
        hiddenColumns.AddRange(this.GetBaseHiddenColumns().ToArray());
        hiddenColumns.AddRange(treeColumns);
        this.SetHiddenColumns(hiddenColumns.ToArray());
    }

    /// <summary>
    /// Doubles single quotes so a value can sit inside a quoted literal in a filter expression; for
    /// example it's becomes it''s. Null stays null, and string.Format prints it as empty.
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        // Toggling cells only happens in online mode, in the details grid.
        if (!this.isOnline || sender != this.dataGridView_PaperSheets)
        {
            return;
        }

        if (this.GetFilteredTable() != null && e.RowIndex >= 0 && e.ColumnIndex >= 0)
        {
            DataRow dataRow = ((DataRowView)this.dataGridView_PaperSheets.Rows[e.RowIndex].DataBoundItem).Row;
            // Reads the row's marker column; DBNull counts as false.
            bool flag = !(dataRow[StringTable.ra(-1999510619)] is System.DBNull) && Convert.ToBoolean(dataRow[StringTable.ra(-1999510619)]);
            Action<DataRow> action = null;
            Action<DataRow> action2 = null;

            // Acts only on columns whose data type equals the type named by the table entry. Any
            // other cell click does nothing.
            if (dataRow.Table.Columns[e.ColumnIndex].DataType == System.Type.GetType(StringTable.ra(-1999504933)))
            {
                bool flag2 = !(dataRow[e.ColumnIndex] is System.DBNull) && Convert.ToBoolean(dataRow[e.ColumnIndex]);
                bool flag3 = !flag2;

                // A single-row toggle runs when no rows were captured on MouseDown or the clicked
                // row is not among them.
                if (this.selectedRowIndexesInGrid.Count == 0 || !this.selectedRowIndexesInGrid.Contains(e.RowIndex))
                {
                    // List-change events are suspended while the value is written, and ResetItem
                    // then repaints only that row.
                    this.bindingSource_PaperSheets.RaiseListChangedEvents = false;
                    dataRow[e.ColumnIndex] = flag3;
                    if (e.ColumnIndex == 0)
                    {
                        if (flag2 && action != null)
                        {
                            action(dataRow);
                        }
                        else if (flag && action2 != null)
                        {
                            action2(dataRow);
                        }
                    }
                    else if (flag && action2 != null)
                    {
                        action2(dataRow);
                    }
                    this.bindingSource_PaperSheets.RaiseListChangedEvents = true;
                    this.bindingSource_PaperSheets.ResetItem(e.RowIndex);
                    return;
                }

                // Multi-row case: every captured row gets the inverse of the clicked cell, not the
                // inverse of its own value. For example, with rows 2, 5 and 7 captured and row 5
                // false, all three become true, even if row 7 was already true.
                int firstDisplayedScrollingRowIndex = this.dataGridView_PaperSheets.FirstDisplayedScrollingRowIndex;

                this.bindingSource_PaperSheets.RaiseListChangedEvents = false;

                foreach (int index in this.selectedRowIndexesInGrid)
                {
                    dataRow = ((DataRowView)this.dataGridView_PaperSheets.Rows[index].DataBoundItem).Row;
                    dataRow[e.ColumnIndex] = flag3;
                    if (flag)
                    {
                        if (e.ColumnIndex == 0)
                        {
                            if (action != null)
                            {
                                action(dataRow);
                            }
                        }
                        else if (action2 != null)
                        {
                            action2(dataRow);
                        }
                    }
                    else if (e.ColumnIndex == 0 && action2 != null)
                    {
                        action2(dataRow);
                    }
                }

                this.bindingSource_PaperSheets.RaiseListChangedEvents = true;
                // The click changed the scroll position and the selection, so both are restored
                // from the values saved before writing.
                this.dataGridView_PaperSheets.FirstDisplayedScrollingRowIndex = firstDisplayedScrollingRowIndex;
                foreach (int num2 in this.selectedRowIndexesInGrid)
                {
                    this.dataGridView_PaperSheets.Rows[num2].Selected = true;
                }
                // The captured rows are used once; the next MouseDown captures them again.
                this.selectedRowIndexesInGrid = new List<int>();
            }
        }
    }

    /// <summary>
    /// Does nothing without a filter. Because flag and flag2 are set true here, each row reaches
    /// SetDuplicateRow_AsKeep; the remove branches run only if those flags change.
    /// </summary>
    private void MarkPaperSheetDuplicates()
    {
        if (this.GetFilteredTable() == null)
        {
            return;
        }

        bool flag = true;
        bool flag2 = true;
        // List-change events are suspended while rows are updated, so the grid does not refresh
        // once per row.
        this.bindingSource_PaperSheets.RaiseListChangedEvents = false;
        foreach (DataRow dataRow in this.GetFilteredTable().Rows)
        {
            if (this.isOnline)
            {
                SetDataRowWarningBoolean(dataRow);
            }
            if (flag2)
            {
                if (this.isOnline && !(dataRow[StringTable.ra(-1999510619)] is System.DBNull) && Convert.ToBoolean(dataRow[StringTable.ra(-1999510619)]))
                {
                    if (flag)
                    {
                        SetDuplicateRow_AsKeep(dataRow);
                    }
                    else
                    {
                        SetDuplicateRow_AsRemove(dataRow);
                    }
                }
                else if (flag)
                {
                    SetDuplicateRow_AsKeep(dataRow);
                }
                else
                {
                    SetDuplicateRow_AsRemove(dataRow);
                }
            }
        }
        this.bindingSource_PaperSheets.RaiseListChangedEvents = true;
    }

    private static void SetDataRowWarningBoolean(DataRow row)
    {
    }

    private void SetDuplicateRow_AsKeep(DataRow row)
    {
        this.MarkRowAsKeep(row);
    }

    private void MarkRowAsKeep(DataRow row)
    {
    }

    private void SetDuplicateRow_AsRemove(DataRow row)
    {
    }

    /// <summary>
    /// Exports only; the dialog stays open afterwards.
    /// </summary>
    private void button_OK_Click(object sender, System.EventArgs e)
    {
        this.ExportPaperSheets();
    }

    /// <summary>
    /// Writes the summary, or the unfiltered merge, into a template workbook next to the input
    /// file. When details are shown, it then writes the filtered rows, or all main rows, as a
    /// second table into the same output file.
    /// </summary>
    private void ExportPaperSheets()
    {
        Dictionary<string, string> detailLabels;
        DataTable table;
        Dictionary<string, object> namedValues;
        ExcelExporter exporter = new ExcelExporter();
        string directory = Path.GetDirectoryName(this.GetFilePath());
        string fileName = Path.GetFileNameWithoutExtension(this.GetFilePath());
        string outputPath = Path.Combine(directory, fileName + StringTable.ra(-1999514292));
        // Copies so that the row-number column does not alter the tables bound to the grids.
        table = this.GetSummaryTable() != null ? this.GetSummaryTable().Copy() : this.GetExportTable().Copy();
        // Also adds the row-number label to the shared detail-label dictionary, which the upper
        // grid's header mapping uses as well.
        this.AddRowNumberColumn(table, this.GetDetailColumnLabels());
        table.TableName = StringTable.ra(-1999514276);
        namedValues = new Dictionary<string, object>();
        namedValues.Add(StringTable.ra(-1999514257), StringTable.ra(-1999514276));
        namedValues.Add(StringTable.ra(-1999514245), fileName);
        Dictionary<string, DataTable> tables = new Dictionary<string, DataTable>();
        tables.Add(StringTable.ra(-1999514363), table);
        // A missing template throws before any workbook is written.
        string templatePath = this.FindTemplatePath(Localizer.Language);
        if (templatePath == null)
        {
            throw new Exception(Localizer.Translate(StringTable.ra(-1999514342), null));
        }
        // outputPath is passed by reference, so the exporter can change it. The final flag is the
        // inverse of the details setting.
        exporter.FillAndSaveWorkbookWithPrompt(templatePath, namedValues, tables, ref outputPath, !this.GetShowDetails());
        // The detail step runs only when the exporter leaves a non-empty path.
        if (this.GetShowDetails() && !string.IsNullOrEmpty(outputPath))
        {
            table = this.GetFilteredTable() != null ? this.GetFilteredTable().Copy() : this.GetMainTable().Copy();
            table.TableName = StringTable.ra(-1999523615);
            detailLabels = AppState.GetColumnMapper().GetReportCaptions();
            // These six keys are taken out of the captions, so KeepOnlyColumns also drops those
            // columns from the detail table.
            detailLabels.Remove(StringTable.ra(-1999535666));
            detailLabels.Remove(StringTable.ra(-1999535274));
            detailLabels.Remove(StringTable.ra(-1999536117));
            detailLabels.Remove(StringTable.ra(-1999536098));
            detailLabels.Remove(StringTable.ra(-1999505137));
            detailLabels.Remove(StringTable.ra(-1999505853));
            DataTableHelper.KeepOnlyColumns(table, detailLabels.Keys.ToList());
            this.AddRowNumberColumn(table, detailLabels);
            exporter.ExportTable(table, outputPath, true, detailLabels);
        }
    }

    /// <summary>
    /// Returns the region's configured template if that file exists. Otherwise it picks one of five
    /// names by the region's GUI mode, falling back to the last one for unknown modes, and returns
    /// null if that file is missing too.
    /// </summary>
    private string FindTemplatePath(string language)
    {
        string templateName = AppState.GetRegion().BomTemplateName;
        string templatePath = Path.Combine(AppState.ApplicationPath, templateName);
        if (!string.IsNullOrEmpty(templateName) && File.Exists(templatePath))
        {
            return templatePath;
        }

        string regionMode = AppState.GetRegion().RegionGUIMode;
        if (regionMode == StringTable.ra(-1999532033))
        {
            templateName = StringTable.ra(-1999514458);
        }
        else if (regionMode == StringTable.ra(-1999534109))
        {
            templateName = StringTable.ra(-1999514382);
        }
        else if (regionMode == StringTable.ra(-1999534419))
        {
            templateName = StringTable.ra(-1999514530);
        }
        else if (regionMode == StringTable.ra(-1999534259))
        {
            templateName = StringTable.ra(-1999514488);
        }
        else
        {
            templateName = StringTable.ra(-1999514508);
        }

        templatePath = Path.Combine(AppState.ApplicationPath, templateName);
        if (File.Exists(templatePath))
        {
            return templatePath;
        }
        return null;
    }

    /// <summary>
    /// Adds a long column at ordinal 0 and a translated label for it when either is missing, then
    /// numbers the rows from 1. For example, three rows get 1, 2 and 3.
    /// </summary>
    private void AddRowNumberColumn(DataTable table, Dictionary<string, string> columnLabels)
    {
        if (!table.Columns.Contains(StringTable.ra(-1999514606)))
        {
            table.Columns.Add(StringTable.ra(-1999514606), typeof(long));
            table.Columns[StringTable.ra(-1999514606)].SetOrdinal(0);
        }
        if (!columnLabels.ContainsKey(StringTable.ra(-1999514606)))
        {
            columnLabels.Add(StringTable.ra(-1999514606), Localizer.Translate(StringTable.ra(-1999514596), null));
        }
        for (int i = 0; i < table.Rows.Count; i++)
        {
            table.Rows[i][0] = i + 1;
        }
    }

    private void CloseForm(object sender, System.EventArgs e)
    {
        base.Close();
    }

    /// <summary>
    /// MouseDown fires before CellClick, so this captures the selection as it was before the click
    /// changed it. It always reads the lower grid's selection, whichever grid raised the event.
    /// </summary>
    private void dataGridView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        List<int> list = new List<int>();
        foreach (DataGridViewRow dataGridViewRow in this.dataGridView_PaperSheets.SelectedRows)
        {
            list.Add(dataGridViewRow.Index);
        }
        this.selectedRowIndexesInGrid = list;
    }

    private void DataGridDialog_Resize(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Returns the list itself, not a copy.
    /// </summary>
    private List<string> GetBaseHiddenColumns()
    {
        return baseHiddenColumns;
    }

    private void button_Secondary_Click(object sender, System.EventArgs e)
    {
    }

    private void button_Export_Click(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// components owns the binding sources and tooltips created with it in InitializeComponent.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls with layout suspended. The upper split panel holds the settings grid and
    /// the lower panel holds the paper-sheet grid and details label. CancelButton lets Esc close
    /// the form with DialogResult.Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(DataGridDialog));
        this.dataGridView_PaperSheets = new DataGridView();
        this.button_OK = new Button();
        this.button_Abort = new Button();
        this.label_Filter = new Label();
        this.checkBox_ShowDetails = new CheckBox();
        this.comboTreeBox_PapersheetFilters = new ComboTreeBox();
        this.comboBox_Options = new ComboBox();
        this.label_Details = new Label();
        this.bindingSource_PaperSheets = new BindingSource(this.components);
        this.label_RecordCount = new Label();
        this.toolTip_Announcement = new ToolTip(this.components);
        this.pictureBox_BelvezaLogo = new PictureBox();
        this.toolTip_Info = new ToolTip(this.components);
        this.button_Secondary = new Button();
        this.button_Export = new Button();
        this.splitContainer_Grids = new SplitContainer();
        this.dataGridView_ProjectSettings = new DataGridView();
        this.label_Summary = new Label();
        this.bindingSource_SettingsSource_Raw = new BindingSource(this.components);
        ((ISupportInitialize)this.dataGridView_PaperSheets).BeginInit();
        ((ISupportInitialize)this.bindingSource_PaperSheets).BeginInit();
        ((ISupportInitialize)this.pictureBox_BelvezaLogo).BeginInit();
        ((ISupportInitialize)this.splitContainer_Grids).BeginInit();
        this.splitContainer_Grids.Panel1.SuspendLayout();
        this.splitContainer_Grids.Panel2.SuspendLayout();
        this.splitContainer_Grids.SuspendLayout();
        ((ISupportInitialize)this.dataGridView_ProjectSettings).BeginInit();
        ((ISupportInitialize)this.bindingSource_SettingsSource_Raw).BeginInit();
        this.SuspendLayout();
        //
        // dataGridView_PaperSheets
        //
        this.dataGridView_PaperSheets.AllowUserToAddRows = false;
        this.dataGridView_PaperSheets.AllowUserToDeleteRows = false;
        this.dataGridView_PaperSheets.AllowUserToResizeRows = false;
        this.dataGridView_PaperSheets.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.dataGridView_PaperSheets.BackgroundColor = SystemColors.Control;
        this.dataGridView_PaperSheets.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridView_PaperSheets.Location = new Point(0, 20);
        this.dataGridView_PaperSheets.Name = StringTable.ra(-1999507905);
        this.dataGridView_PaperSheets.ReadOnly = true;
        this.dataGridView_PaperSheets.Size = new Size(960, 142);
        this.dataGridView_PaperSheets.TabIndex = 0;
        this.dataGridView_PaperSheets.CellClick += new DataGridViewCellEventHandler(this.dataGridView_CellClick);
        this.dataGridView_PaperSheets.MouseDown += new MouseEventHandler(this.dataGridView_MouseDown);
        //
        // button_OK
        //
        this.button_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.button_OK.Location = new Point(824, 405);
        this.button_OK.Name = StringTable.ra(-1999514582);
        this.button_OK.Size = new Size(148, 23);
        this.button_OK.TabIndex = 1;
        this.button_OK.Text = StringTable.ra(-1999514567);
        this.button_OK.UseVisualStyleBackColor = true;
        this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
        //
        // button_Abort
        //
        this.button_Abort.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.button_Abort.DialogResult = DialogResult.Cancel;
        this.button_Abort.Location = new Point(670, 405);
        this.button_Abort.Name = StringTable.ra(-1999526717);
        this.button_Abort.Size = new Size(148, 23);
        this.button_Abort.TabIndex = 2;
        this.button_Abort.Text = StringTable.ra(-1999527811);
        this.button_Abort.UseVisualStyleBackColor = true;
        this.button_Abort.Click += new System.EventHandler(this.CloseForm);
        //
        // label_Filter
        //
        this.label_Filter.AutoSize = true;
        this.label_Filter.Location = new Point(12, 18);
        this.label_Filter.Name = StringTable.ra(-1999509023);
        this.label_Filter.Size = new Size(41, 13);
        this.label_Filter.TabIndex = 3;
        this.label_Filter.Text = StringTable.ra(-1999509001);
        //
        // checkBox_ShowDetails
        //
        this.checkBox_ShowDetails.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.checkBox_ShowDetails.AutoSize = true;
        this.checkBox_ShowDetails.Location = new Point(19, 409);
        this.checkBox_ShowDetails.Name = StringTable.ra(-1999513654);
        this.checkBox_ShowDetails.Size = new Size(111, 17);
        this.checkBox_ShowDetails.TabIndex = 5;
        this.checkBox_ShowDetails.Text = StringTable.ra(-1999513628);
        this.toolTip_Announcement.SetToolTip(this.checkBox_ShowDetails, StringTable.ra(-1999513603));
        this.checkBox_ShowDetails.UseVisualStyleBackColor = true;
        this.checkBox_ShowDetails.Visible = false;
        this.checkBox_ShowDetails.CheckedChanged += new System.EventHandler(this.checkBox_ShowDetails_CheckedChanged);
        //
        // comboTreeBox_PapersheetFilters
        //
        this.comboTreeBox_PapersheetFilters.DropDownHeight = 200;
        this.comboTreeBox_PapersheetFilters.DroppedDown = false;
        this.comboTreeBox_PapersheetFilters.Location = new Point(96, 14);
        this.comboTreeBox_PapersheetFilters.Name = StringTable.ra(-1999509147);
        this.comboTreeBox_PapersheetFilters.NullValue = StringTable.ra(-1999527562);
        this.comboTreeBox_PapersheetFilters.SelectedNode = null;
        this.comboTreeBox_PapersheetFilters.Size = new Size(527, 21);
        this.comboTreeBox_PapersheetFilters.TabIndex = 5;
        this.toolTip_Announcement.SetToolTip(this.comboTreeBox_PapersheetFilters, StringTable.ra(-1999509236));
        this.comboTreeBox_PapersheetFilters.SelectedNodeChanged += new System.EventHandler(this.ComboTreeBox_PapersheetFilters_SelectedNodeChanged);
        this.comboTreeBox_PapersheetFilters.DropDownClosed += new System.EventHandler(this.comboTreeBox_PapersheetFilters_DropDownClosed);
        //
        // comboBox_Options
        //
        this.comboBox_Options.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBox_Options.FormattingEnabled = true;
        this.comboBox_Options.Location = new Point(657, 14);
        this.comboBox_Options.Name = StringTable.ra(-1999509192);
        this.comboBox_Options.Size = new Size(55, 21);
        this.comboBox_Options.TabIndex = 4;
        this.comboBox_Options.Visible = false;
        //
        // label_Details
        //
        this.label_Details.AutoSize = true;
        this.label_Details.Location = new Point(0, 3);
        this.label_Details.Name = StringTable.ra(-1999513690);
        this.label_Details.Size = new Size(60, 13);
        this.label_Details.TabIndex = 3;
        this.label_Details.Text = StringTable.ra(-1999513669);
        this.label_Details.Visible = false;
        //
        // label_RecordCount
        //
        this.label_RecordCount.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.label_RecordCount.AutoSize = true;
        this.label_RecordCount.Location = new Point(292, 410);
        this.label_RecordCount.Name = StringTable.ra(-1999509429);
        this.label_RecordCount.Size = new Size(35, 13);
        this.label_RecordCount.TabIndex = 10;
        this.label_RecordCount.Text = StringTable.ra(-1999528993);
        this.label_RecordCount.Visible = false;
        //
        // pictureBox_BelvezaLogo
        //
        this.pictureBox_BelvezaLogo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.pictureBox_BelvezaLogo.Image = (Image)resources.GetObject(StringTable.ra(-1999509491));
        this.pictureBox_BelvezaLogo.Location = new Point(773, 12);
        this.pictureBox_BelvezaLogo.Margin = new Padding(0);
        this.pictureBox_BelvezaLogo.Name = StringTable.ra(-1999509467);
        this.pictureBox_BelvezaLogo.Size = new Size(199, 49);
        this.pictureBox_BelvezaLogo.SizeMode = PictureBoxSizeMode.Zoom;
        this.pictureBox_BelvezaLogo.TabIndex = 6;
        this.pictureBox_BelvezaLogo.TabStop = false;
        //
        // button_Secondary
        //
        this.button_Secondary.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.button_Secondary.Image = (Image)resources.GetObject(StringTable.ra(-1999508605));
        this.button_Secondary.Location = new Point(615, 405);
        this.button_Secondary.Name = StringTable.ra(-1999508578);
        this.button_Secondary.Size = new Size(26, 23);
        this.button_Secondary.TabIndex = 19;
        this.button_Secondary.UseVisualStyleBackColor = true;
        this.button_Secondary.Visible = false;
        this.button_Secondary.Click += new System.EventHandler(this.button_Secondary_Click);
        //
        // button_Export
        //
        this.button_Export.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.button_Export.Image = (Image)resources.GetObject(StringTable.ra(-1999508660));
        this.button_Export.Location = new Point(744, 38);
        this.button_Export.Name = StringTable.ra(-1999508630);
        this.button_Export.Size = new Size(26, 23);
        this.button_Export.TabIndex = 21;
        this.button_Export.UseVisualStyleBackColor = true;
        this.button_Export.Visible = false;
        this.button_Export.Click += new System.EventHandler(this.button_Export_Click);
        //
        // splitContainer_Grids
        //
        this.splitContainer_Grids.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.splitContainer_Grids.Location = new Point(12, 64);
        this.splitContainer_Grids.Name = StringTable.ra(-1999513778);
        this.splitContainer_Grids.Orientation = Orientation.Horizontal;
        this.splitContainer_Grids.Panel1.Controls.Add(this.dataGridView_ProjectSettings);
        this.splitContainer_Grids.Panel2.Controls.Add(this.dataGridView_PaperSheets);
        this.splitContainer_Grids.Panel2.Controls.Add(this.label_Details);
        this.splitContainer_Grids.Size = new Size(960, 335);
        this.splitContainer_Grids.SplitterDistance = 169;
        this.splitContainer_Grids.TabIndex = 22;
        //
        // dataGridView_ProjectSettings
        //
        this.dataGridView_ProjectSettings.AllowUserToAddRows = false;
        this.dataGridView_ProjectSettings.AllowUserToDeleteRows = false;
        this.dataGridView_ProjectSettings.AllowUserToResizeRows = false;
        this.dataGridView_ProjectSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.dataGridView_ProjectSettings.BackgroundColor = SystemColors.Control;
        this.dataGridView_ProjectSettings.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridView_ProjectSettings.Location = new Point(0, 0);
        this.dataGridView_ProjectSettings.Name = StringTable.ra(-1999513760);
        this.dataGridView_ProjectSettings.ReadOnly = true;
        this.dataGridView_ProjectSettings.Size = new Size(960, 169);
        this.dataGridView_ProjectSettings.TabIndex = 0;
        this.dataGridView_ProjectSettings.CellClick += new DataGridViewCellEventHandler(this.dataGridView_CellClick);
        this.dataGridView_ProjectSettings.MouseDown += new MouseEventHandler(this.dataGridView_MouseDown);
        //
        // label_Summary
        //
        this.label_Summary.AutoSize = true;
        this.label_Summary.Location = new Point(12, 47);
        this.label_Summary.Name = StringTable.ra(-1999513740);
        this.label_Summary.Size = new Size(50, 13);
        this.label_Summary.TabIndex = 3;
        this.label_Summary.Text = StringTable.ra(-1999513842);
        this.label_Summary.Visible = false;
        //
        // DataGridDialog
        //
        this.AutoScaleDimensions = new SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.CancelButton = this.button_Abort;
        this.ClientSize = new Size(984, 440);
        this.Controls.Add(this.splitContainer_Grids);
        this.Controls.Add(this.button_Export);
        this.Controls.Add(this.button_Secondary);
        this.Controls.Add(this.comboTreeBox_PapersheetFilters);
        this.Controls.Add(this.pictureBox_BelvezaLogo);
        this.Controls.Add(this.label_Filter);
        this.Controls.Add(this.label_RecordCount);
        this.Controls.Add(this.checkBox_ShowDetails);
        this.Controls.Add(this.button_Abort);
        this.Controls.Add(this.button_OK);
        this.Controls.Add(this.comboBox_Options);
        this.Controls.Add(this.label_Summary);
        this.MinimumSize = new Size(1000, 300);
        this.Name = StringTable.ra(-1999513832);
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = StringTable.ra(-1999526103);
        this.FormClosing += new FormClosingEventHandler(this.DataGridDialog_FormClosing);
        this.Load += new System.EventHandler(this.DataGridDialog_Load);
        this.Resize += new System.EventHandler(this.DataGridDialog_Resize);
        ((ISupportInitialize)this.dataGridView_PaperSheets).EndInit();
        ((ISupportInitialize)this.bindingSource_PaperSheets).EndInit();
        ((ISupportInitialize)this.pictureBox_BelvezaLogo).EndInit();
        this.splitContainer_Grids.Panel1.ResumeLayout(false);
        this.splitContainer_Grids.Panel2.ResumeLayout(false);
        this.splitContainer_Grids.Panel2.PerformLayout();
        ((ISupportInitialize)this.splitContainer_Grids).EndInit();
        this.splitContainer_Grids.ResumeLayout(false);
        ((ISupportInitialize)this.dataGridView_ProjectSettings).EndInit();
        ((ISupportInitialize)this.bindingSource_SettingsSource_Raw).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
