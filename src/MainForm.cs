/*
 * Lets the user edit a DataTable of rows in a WinForms grid. The user picks a region path in a
 * tree box, the main table is filtered into a separate copy, and checked rows get a product, size
 * and status from the region model held by AppState. Grid events for formatting, tooltips, begin
 * and end of edit, and clicks all read and write the same row columns. Bulk operations turn off
 * BindingSource list-change events and refresh the grid once at the end. Edits stay in the
 * filtered copy until Apply, when CommitRows writes them back to the matching main-table rows.
 */
using DropDownControls;
internal sealed partial class MainForm : System.Windows.Forms.Form {
    /// <summary>
    /// Full data set. LoadData binds its DefaultView directly, so it must be set through
    /// SetMainTable before the form's Load event runs.
    /// </summary>
    private System.Data.DataTable mainTable;
    /// <summary>
    /// Copy of the main-table rows that match the selected region path, built by FilterByRegion. It
    /// is null while a root path is shown. Every per-row operation (selection, product, auto fix,
    /// apply) works on this copy, not on the main table.
    /// </summary>
    private System.Data.DataTable filteredTable;
    /// <summary>
    /// Table handed to RegionEditorForm when the configuration editor is opened.
    /// </summary>
    private System.Data.DataTable editTable;
    /// <summary>
    /// Grid column Names that ApplyColumnVisibility hides. It is the base list plus the
    /// region-level columns whose value the current filter already fixes.
    /// </summary>
    private string[] hiddenColumns;
    /// <summary>
    /// Mode passed to AutoResizeColumns after binding and after a product is chosen. The
    /// constructor sets it to None.
    /// </summary>
    private System.Windows.Forms.DataGridViewAutoSizeColumnsMode columnAutoSizeMode;
    private System.Collections.Generic.Dictionary<string, string> columnCaptions;
    /// <summary>
    /// Check state given to rows whose column -1999508415 is not blank. ApplySelectionToRows always
    /// checks rows where that column is blank.
    /// </summary>
    private bool checkedDefault;
    /// <summary>
    /// The constructor overwrites both prefixes with translated text plus a separator. Product,
    /// status, apply and filter checks all compare against that same translated form.
    /// </summary>
    private string productErrorPrefix = StringTable.ra(-1999511400);
    private string statusErrorPrefix = StringTable.ra(-1999511382);
    /// <summary>
    /// Drop-down editor that sits over size cells. Its Tag holds one of two marker strings:
    /// -1999532480 means a value was offered through the list, and -1999510854 means no list edit
    /// is pending.
    /// </summary>
    private System.Windows.Forms.ComboBox editorComboBox;
    /// <summary>
    /// Toggled by the error-filter button. SelectRegion resets it to false because rebinding shows
    /// every row again.
    /// </summary>
    private bool showOnlyErrors;
    /// <summary>
    /// Set when a tree node changes. It is read and cleared when the drop-down closes, so browsing
    /// the tree does not refilter on every node.
    /// </summary>
    private bool regionChanged;
    /// <summary>
    /// Region path cached from the tree box. Many handlers compare its prefix with -1999528805 to
    /// tell the unfiltered view from a filtered one.
    /// </summary>
    private string selectedRegionPath;
    /// <summary>
    /// Both fonts are created once, on first use in OnCellFormatting, from the grid's default cell
    /// font, and are reused for every later cell.
    /// </summary>
    private System.Drawing.Font italicFont;
    private System.Drawing.Font strikeoutFont;
    /// <summary>
    /// Written by OnCellBeginEdit and OnManualFixClick from column -1999531517 of the row being
    /// edited.
    /// </summary>
    private string unitPrefix = string.Empty;
    /// <summary>
    /// Cell text captured before a thickness or diameter edit. OnCellEndEdit skips the commit when
    /// the new text equals it, and ApplyCellEdit restores it when the input is rejected.
    /// </summary>
    private string previousCellValue;
    /// <summary>
    /// Grid row indices that were selected at mouse-down, before the click changes the selection.
    /// OnCellClick uses them to toggle several rows at once.
    /// </summary>
    private System.Collections.Generic.List<int> selectedRowIndices = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Column names that every view hides. FilterByRegion appends its own columns to a copy of this
    /// list, so the list itself is never changed there.
    /// </summary>
    private System.Collections.Generic.List<string> baseHiddenColumns = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Index of the calculation method to fall back to when the add-method dialog is cancelled. It
    /// also names the entry replaced by the edit dialog.
    /// </summary>
    private int lastCalcMethodIndex;
    /// <summary>
    /// While true, OnCalcMethodChanged returns at once. This keeps programmatic list rebuilds and
    /// index changes from running the product logic.
    /// </summary>
    private bool suppressCalcMethodEvents;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.DataGridView dataGridView;
    private System.Windows.Forms.Button applyButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Label regionLabel;
    private System.Windows.Forms.Label productLabel;
    private CellComboBox productComboBox;
    private System.Windows.Forms.CheckBox selectAllCheckBox;
    private ComboTreeBox regionTreeBox;
    private System.Windows.Forms.BindingSource bindingSource;
    private System.Windows.Forms.Button editConfigButton;
    private System.Windows.Forms.ComboBox configComboBox;
    private System.Windows.Forms.ComboBox hiddenComboBox;
    private System.Windows.Forms.Label rowCountLabel;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.Label configLabel;
    private System.Windows.Forms.Button productInfoButton;
    private System.Windows.Forms.PictureBox logoPictureBox;
    private System.Windows.Forms.Button reloadButton;
    private System.Windows.Forms.Label calcMethodLabel;
    private CellComboBox calcMethodComboBox;
    private System.Windows.Forms.Button editCalcMethodButton;
    private System.Windows.Forms.ToolTip dropDownToolTip;
    private System.Windows.Forms.Button autoFixButton;
    private System.Windows.Forms.Button manualFixButton;
    private System.Windows.Forms.Button hiddenButton;
    private System.Windows.Forms.Button filterErrorsButton;
    /// <summary>
    /// Wires handlers only after the combo boxes are filled and the tables are reset.
    /// ResetCalcMethodItems therefore runs before OnCalcMethodChanged is attached and triggers no
    /// product logic.
    /// </summary>
    public MainForm() {
        this.InitializeComponent();
        this.ResetCalcMethodItems();
        this.rowCountLabel.Text = string.Empty;
        // The window icon is only replaced when the file exists next to the application. Otherwise
        // the designer icon stays.
        string iconPath = System.IO.Path.Combine(AppState.ApplicationPath, StringTable.ra(-1999535834));
        if (System.IO.File.Exists(iconPath)) {
            System.Drawing.Image iconImage = System.Drawing.Image.FromFile(iconPath);
            this.Icon = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)iconImage).GetHicon());
        }
        // Builds both error prefixes from the same translated keys and separator that
        // UpdateStatusText, HasProductErrors and HasStatusErrors use. Red highlighting and error
        // detection depend on these strings matching exactly.
        this.productErrorPrefix = Localizer.Translate(StringTable.ra(-1999524452), null) + StringTable.ra(-1999520422);
        this.statusErrorPrefix = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999520422);
        this.configLabel.Text = Localizer.Translate(this.configLabel.Text, null);
        this.regionLabel.Text = Localizer.Translate(this.regionLabel.Text, null);
        this.productLabel.Text = Localizer.Translate(StringTable.ra(-1999527611), null);
        this.selectAllCheckBox.Text = Localizer.Translate(StringTable.ra(-1999527879), null);
        this.toolTip.SetToolTip(this.selectAllCheckBox, Localizer.Translate(StringTable.ra(-1999527879), null));
        this.cancelButton.Text = Localizer.Translate(StringTable.ra(-1999527811), null);
        this.applyButton.Text = Localizer.Translate(StringTable.ra(-1999527902), null);
        this.Text = Localizer.Translate(StringTable.ra(-1999527773), null);
        this.toolTip.SetToolTip(this.editConfigButton, Localizer.Translate(StringTable.ra(-1999527014), null));
        this.regionTreeBox.NullValue = Localizer.Translate(StringTable.ra(-1999527562), null);
        this.calcMethodLabel.Text = Localizer.Translate(StringTable.ra(-1999531236), null);
        this.toolTip.SetToolTip(this.editCalcMethodButton, Localizer.Translate(StringTable.ra(-1999508681), null));
        this.toolTip.SetToolTip(this.reloadButton, Localizer.Translate(StringTable.ra(-1999511366), null));
        this.toolTip.SetToolTip(this.autoFixButton, Localizer.Translate(StringTable.ra(-1999511460), null));
        this.toolTip.SetToolTip(this.manualFixButton, Localizer.Translate(StringTable.ra(-1999511540), null));
        this.toolTip.SetToolTip(this.hiddenButton, Localizer.Translate(StringTable.ra(-1999510578), null));
        this.toolTip.SetToolTip(this.filterErrorsButton, Localizer.Translate(StringTable.ra(-1999510655), null));
        this.dataGridView.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.OnDataBindingComplete);
        this.productComboBox.SelectedIndexChanged += new System.EventHandler(this.OnProductSelected);
        this.productComboBox.AddHoverHandler(new CellComboBox.DropDownHandler(this.OnProductItemHover));
        // Starts with no tables, the base hidden columns and every selector group disabled.
        // SelectRegion enables the controls once a region path is chosen.
        this.SetMainTable(null);
        this.SetFilteredTable(null);
        this.SetHiddenColumns(this.GetBaseHiddenColumns().ToArray());
        this.SetColumnAutoSizeMode(System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None);
        this.SetProductControlsEnabled(false);
        this.SetCalcMethodControlsEnabled(false);
        this.SetConfigControlsEnabled(false);
        this.regionTreeBox.DropDownHeight = this.Height;
        // Hidden list-only combo box placed inside the grid. OnCellBeginEdit fills it and
        // positions it over a size cell through CellEditorOverlay.
        this.editorComboBox = new System.Windows.Forms.ComboBox {
            DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList,
            Visible = false
        };
        this.dataGridView.Controls.Add(this.editorComboBox);
        this.dataGridView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnCellBeginEdit);
        this.dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnCellValidating);
        this.dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellEndEdit);
        this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OnCellFormatting);
        this.dataGridView.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.OnCellToolTipTextNeeded);
        // The overlay object is only constructed with the grid, the editor combo and the logo box.
        // No field keeps a reference to it.
        new CellEditorOverlay(this.dataGridView, this.editorComboBox, this.logoPictureBox, null);
        this.dataGridView.Resize += new System.EventHandler(this.OnGridResize);
        // Overrides the designer's ReadOnly = true. Whether a cell may really be edited is then
        // decided per cell by OnCellBeginEdit, which cancels by default.
        this.dataGridView.ReadOnly = false;
        this.dataGridView.Sorted += new System.EventHandler(this.OnGridSorted);
        this.dataGridView.AllowUserToResizeRows = false;
        this.dataGridView.SelectionChanged += new System.EventHandler(this.OnGridSelectionChanged);
        this.calcMethodComboBox.SelectedIndexChanged += new System.EventHandler(this.OnCalcMethodChanged);
        this.calcMethodComboBox.AddHoverHandler(new CellComboBox.DropDownHandler(this.OnCalcMethodItemHover));
        this.editCalcMethodButton.Click += new System.EventHandler(this.OnEditCalcMethodClick);
        // Reload stays disabled until SelectRegion sees a filtered path.
        this.reloadButton.Enabled = false;
    }
    internal System.Data.DataTable GetMainTable() {
        return this.mainTable;
    }
    internal void SetMainTable(System.Data.DataTable table) {
        this.mainTable = table;
    }
    internal System.Data.DataTable GetFilteredTable() {
        return this.filteredTable;
    }
    internal void SetFilteredTable(System.Data.DataTable table) {
        this.filteredTable = table;
    }
    internal System.Data.DataTable GetEditTable() {
        return this.editTable;
    }
    internal void SetEditTable(System.Data.DataTable table) {
        this.editTable = table;
    }
    internal string[] GetHiddenColumns() {
        return this.hiddenColumns;
    }
    internal void SetHiddenColumns(string[] columns) {
        this.hiddenColumns = columns;
    }
    internal System.Windows.Forms.DataGridViewAutoSizeColumnsMode GetColumnAutoSizeMode() {
        return this.columnAutoSizeMode;
    }
    internal void SetColumnAutoSizeMode(System.Windows.Forms.DataGridViewAutoSizeColumnsMode mode) {
        this.columnAutoSizeMode = mode;
    }
    internal System.Collections.Generic.Dictionary<string, string> GetColumnCaptions() {
        return this.columnCaptions;
    }
    internal void SetColumnCaptions(System.Collections.Generic.Dictionary<string, string> captions) {
        this.columnCaptions = captions;
    }
    public bool GetCheckedDefault() {
        return this.checkedDefault;
    }
    private void SetCheckedDefault(bool value) {
        this.checkedDefault = value;
    }
    /// <summary>
    /// Caches the full path of the chosen tree node, joined with the same separator BuildRegionTree
    /// uses. With no node selected it caches the tree box's NullValue text, and SelectRegion then
    /// treats that text as a path.
    /// </summary>
    private void UpdateSelectedRegionPath() {
        if (this.regionTreeBox.SelectedNode != null) {
            this.selectedRegionPath = this.regionTreeBox.SelectedNode.GetFullPath(StringTable.ra(-1999535166), false);
            return;
        }
        this.selectedRegionPath = this.regionTreeBox.NullValue;
    }
    private string GetSelectedRegionPath() {
        return this.selectedRegionPath;
    }
    /// <summary>
    /// Shows a tooltip for the hovered product entry while the list is open. It hides the tooltip
    /// when the index is negative, the pointer is outside the list, or no text exists for the item.
    /// </summary>
    private void OnProductItemHover(object sender, CellComboBox.DropDownEventArgs e) {
        System.Windows.Forms.ComboBox comboBox = sender as System.Windows.Forms.ComboBox;
        if (e.GetIndex() < 0 || e.IsOutside()) {
            this.dropDownToolTip.SetToolTip(comboBox, string.Empty);
            this.dropDownToolTip.Hide(comboBox);
            return;
        }
        string tipText = this.GetProductToolTip(comboBox.Items[e.GetIndex()]);
        if (tipText == null) {
            this.dropDownToolTip.SetToolTip(comboBox, string.Empty);
            this.dropDownToolTip.Hide(comboBox);
            return;
        }
        System.Drawing.Point mousePoint = comboBox.PointToClient(System.Windows.Forms.Control.MousePosition);
        // Only shows the tip when the list is dropped down and the pointer is below the combo box
        // itself. The tip is offset by one item's height so it does not cover the hovered entry.
        if (comboBox.DroppedDown && mousePoint.Y > comboBox.Height) {
            this.dropDownToolTip.Show(tipText, comboBox, mousePoint.X, mousePoint.Y + e.GetBounds().Height);
            return;
        }
        this.dropDownToolTip.Hide(comboBox);
    }
    /// <summary>
    /// Items starting with the translated -1999527690 text describe the active configuration by
    /// name. Every other item is rendered by the region model's product text builder.
    /// </summary>
    private string GetProductToolTip(object item) {
        string text = item.ToString();
        if (text.StartsWith(Localizer.Translate(StringTable.ra(-1999527690), null))) {
            return string.Format(Localizer.Translate(StringTable.ra(-1999527276), null), this.configComboBox.SelectedItem);
        }
        return AppState.GetRegionModel().BuildProductsText(text, System.Drawing.Graphics.FromHwnd(base.Handle));
    }
    /// <summary>
    /// Same hover logic as the product list, but uses GetCalcMethodToolTip and never clears the
    /// stored tooltip text, it only hides it.
    /// </summary>
    private void OnCalcMethodItemHover(object sender, CellComboBox.DropDownEventArgs e) {
        System.Windows.Forms.ComboBox comboBox = sender as System.Windows.Forms.ComboBox;
        if (e.GetIndex() < 0 || e.IsOutside()) {
            this.dropDownToolTip.Hide(comboBox);
            return;
        }
        string tipText = this.GetCalcMethodToolTip(comboBox.Items[e.GetIndex()]);
        if (tipText == null) {
            this.dropDownToolTip.Hide(comboBox);
            return;
        }
        System.Drawing.Point mousePoint = comboBox.PointToClient(System.Windows.Forms.Control.MousePosition);
        if (comboBox.DroppedDown && mousePoint.Y > comboBox.Height) {
            this.dropDownToolTip.Show(tipText, comboBox, mousePoint.X, mousePoint.Y + e.GetBounds().Height);
            return;
        }
        this.dropDownToolTip.Hide(comboBox);
    }
    /// <summary>
    /// Material entries get text generated from the material itself. The two fixed text entries
    /// each map to a translated explanation, and anything else returns null so callers hide the
    /// tip.
    /// </summary>
    private string GetCalcMethodToolTip(object item) {
        ConductivityMaterial material = item as ConductivityMaterial;
        if (material != null) {
            return material.GenerateCalcGUI(System.Drawing.Graphics.FromHwnd(base.Handle));
        }
        string text = item.ToString();
        if (text.StartsWith(Localizer.Translate(StringTable.ra(-1999527690), null))) {
            return Localizer.Translate(StringTable.ra(-1999508784), null);
        }
        if (text.StartsWith(StringTable.ra(-1999508846))) {
            return Localizer.Translate(StringTable.ra(-1999508837), null);
        }
        return null;
    }
    /// <summary>
    /// Moves focus off the grid to the non-tab-stop logo whenever the grid is resized.
    /// </summary>
    private void OnGridResize(object sender, System.EventArgs e) {
        this.logoPictureBox.Focus();
    }
    /// <summary>
    /// Styles one cell per call. The selection column tints the whole row, product and status turn
    /// red on their error prefixes, and thickness, diameter and size turn navy italic when they
    /// differ from their reference value. Any other column listed in the row's error fields turns
    /// red with strikeout.
    /// </summary>
    private void OnCellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e) {
        System.Windows.Forms.DataGridViewColumn column = this.dataGridView.Columns[e.ColumnIndex];
        if (this.italicFont == null) {
            this.italicFont = new System.Drawing.Font(this.dataGridView.DefaultCellStyle.Font, System.Drawing.FontStyle.Italic);
        }
        if (this.strikeoutFont == null) {
            this.strikeoutFont = new System.Drawing.Font(this.dataGridView.DefaultCellStyle.Font, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Strikeout);
        }
        string[] errorFields = null;
        // Column -1999535678 holds a '|'-separated list of data property names that have errors.
        // For example "A|B" marks columns A and B. A DBNull or blank value means no errors.
        System.Data.DataRow row = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
        if (!(row[StringTable.ra(-1999535678)] is System.DBNull) && row[StringTable.ra(-1999535678)].ToString().Trim() != string.Empty) {
            errorFields = row[StringTable.ra(-1999535678)].ToString().Split(new char[] {
                '|'
            });
        }
        // The selection column is matched by its grid Name. The row colour, however, comes from
        // the boolean column -1999510619. Lavender is set on the row's default style, so it stays
        // until this branch runs again with the row unchecked.
        if (column.Name.Equals(StringTable.ra(-1999504992))) {
            System.Data.DataRow selectRow = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
            if (selectRow[StringTable.ra(-1999510619)] is System.DBNull ? false : System.Convert.ToBoolean(selectRow[StringTable.ra(-1999510619)])) {
                this.dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.Lavender;
                return;
            }
            this.dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = this.dataGridView.DefaultCellStyle.BackColor;
        } else {
            if (column.DataPropertyName.Equals(StringTable.ra(-1999507344))) {
                if (e.Value.ToString().StartsWith(this.productErrorPrefix)) {
                    e.CellStyle.ForeColor = System.Drawing.Color.Red;
                    return;
                }
                e.CellStyle.ForeColor = this.dataGridView.DefaultCellStyle.ForeColor;
                return;
            } else {
                if (column.DataPropertyName.Equals(StringTable.ra(-1999505131))) {
                    if (e.Value.ToString().StartsWith(this.statusErrorPrefix)) {
                        e.CellStyle.ForeColor = System.Drawing.Color.Red;
                        return;
                    }
                    e.CellStyle.ForeColor = this.dataGridView.DefaultCellStyle.ForeColor;
                    return;
                } else {
                    // Thickness is compared as text with its companion column -1999510608. Any
                    // difference, including only in formatting, shows the cell as navy italic.
                    if (column.DataPropertyName.Equals(StringTable.ra(-1999528712))) {
                        System.Data.DataRow thicknessRow = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
                        if (thicknessRow[StringTable.ra(-1999528712)].ToString() != thicknessRow[StringTable.ra(-1999510608)].ToString()) {
                            e.CellStyle.ForeColor = System.Drawing.Color.Navy;
                            e.CellStyle.Font = this.italicFont;
                            return;
                        }
                        e.CellStyle.ForeColor = this.dataGridView.DefaultCellStyle.ForeColor;
                        e.CellStyle.Font = this.dataGridView.DefaultCellStyle.Font;
                        return;
                    } else {
                        if (column.DataPropertyName.Equals(StringTable.ra(-1999528722))) {
                            System.Data.DataRow diameterRow = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
                            if (diameterRow[StringTable.ra(-1999528722)].ToString() != diameterRow[StringTable.ra(-1999510713)].ToString()) {
                                e.CellStyle.ForeColor = System.Drawing.Color.Navy;
                                e.CellStyle.Font = this.italicFont;
                                return;
                            }
                            e.CellStyle.ForeColor = this.dataGridView.DefaultCellStyle.ForeColor;
                            e.CellStyle.Font = this.dataGridView.DefaultCellStyle.Font;
                            return;
                        } else {
                            // Size styling is skipped for rows without a product or with a product
                            // error. For a checked row whose size differs from the original size
                            // stored when the product was applied, red means MaxDimensionValue
                            // kept the original. That is the same case GetSizeCheckState reports
                            // as -1.
                            if (column.DataPropertyName.Equals(StringTable.ra(-1999505853))) {
                                System.Data.DataRow sizeRow = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
                                bool isSelected = !(sizeRow[StringTable.ra(-1999510619)] is System.DBNull) && System.Convert.ToBoolean(sizeRow[StringTable.ra(-1999510619)]);
                                string size = sizeRow[StringTable.ra(-1999505853)].ToString();
                                string product = sizeRow[StringTable.ra(-1999507344)].ToString();
                                if (string.IsNullOrEmpty(product) || product.StartsWith(Localizer.Translate(StringTable.ra(-1999524452), null))) {
                                    e.CellStyle.ForeColor = this.dataGridView.DefaultCellStyle.ForeColor;
                                    e.CellStyle.Font = this.dataGridView.DefaultCellStyle.Font;
                                    return;
                                }
                                if (isSelected && sizeRow[StringTable.ra(-1999510694)].ToString() != string.Empty && sizeRow[StringTable.ra(-1999505853)].ToString() != sizeRow[StringTable.ra(-1999510694)].ToString()) {
                                    string originalSize = sizeRow[StringTable.ra(-1999510694)].ToString();
                                    if (originalSize == ValueResolver.MaxDimensionValue(originalSize, size)) {
                                        e.CellStyle.ForeColor = System.Drawing.Color.Red;
                                    } else {
                                        e.CellStyle.ForeColor = System.Drawing.Color.Navy;
                                    }
                                    e.CellStyle.Font = this.italicFont;
                                    return;
                                }
                                e.CellStyle.ForeColor = this.dataGridView.DefaultCellStyle.ForeColor;
                                e.CellStyle.Font = this.dataGridView.DefaultCellStyle.Font;
                                return;
                            } else {
                                if (errorFields != null && System.Linq.Enumerable.Contains<string>(errorFields, column.DataPropertyName)) {
                                    e.CellStyle.ForeColor = System.Drawing.Color.Red;
                                    e.CellStyle.Font = this.strikeoutFont;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Builds tooltips that match the colour rules of OnCellFormatting. The status column lists the
    /// size hint and the error text, numbered when both apply. The product column shows column
    /// -1999510674, and the size column explains its check state. Errored cells elsewhere get a
    /// generic translated message.
    /// </summary>
    private void OnCellToolTipTextNeeded(object sender, System.Windows.Forms.DataGridViewCellToolTipTextNeededEventArgs e) {
        if (e.RowIndex > -1 && e.ColumnIndex > -1) {
            System.Windows.Forms.DataGridViewColumn dataGridViewColumn = this.dataGridView.Columns[e.ColumnIndex];
            if (dataGridViewColumn.DataPropertyName == StringTable.ra(-1999505131)) {
                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                System.Data.DataRow dataRow = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
                if (MainForm.GetSizeCheckState(dataRow) == -1) {
                    list.Add(dataRow[StringTable.ra(-1999510662)].ToString());
                }
                if (this.GetErrorFields(dataRow) != null) {
                    list.Add(dataRow[StringTable.ra(-1999510779)].ToString());
                }
                // With two messages the text becomes the translated status header, then "1", a
                // separator and the first message, then the same for "2". With zero messages the
                // tooltip is left as the grid supplied it.
                if (list.Count > 1) {
                    string text = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999510762);
                    for (int i = 0; i < list.Count; i++) {
                        text = text + (i + 1).ToString() + StringTable.ra(-1999534442) + list[i] + StringTable.ra(-1999520103);
                    }
                    // The composed text goes through RegionModel.MeasureText with a Graphics for
                    // this form's handle. Its return value is used as the tooltip text.
                    e.ToolTipText = AppState.GetRegionModel().MeasureText(text, System.Drawing.Graphics.FromHwnd(base.Handle));
                    return;
                }
                if (list.Count == 1) {
                    string text2 = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999510762);
                    text2 += list[0];
                    e.ToolTipText = AppState.GetRegionModel().MeasureText(text2, System.Drawing.Graphics.FromHwnd(base.Handle));
                    return;
                }
            } else {
                if (dataGridViewColumn.DataPropertyName == StringTable.ra(-1999507344)) {
                    string text3 = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row[StringTable.ra(-1999510674)].ToString();
                    if (!string.IsNullOrEmpty(text3)) {
                        e.ToolTipText = AppState.GetRegionModel().MeasureText(text3, System.Drawing.Graphics.FromHwnd(base.Handle));
                        return;
                    }
                    e.ToolTipText = string.Empty;
                    return;
                } else {
                    if (dataGridViewColumn.DataPropertyName == StringTable.ra(-1999505853)) {
                        System.Data.DataRow dataRow2 = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
                        int num = MainForm.GetSizeCheckState(dataRow2);
                        if (num == 0) {
                            e.ToolTipText = string.Empty;
                            return;
                        }
                        if (num == -1) {
                            string str = dataRow2[StringTable.ra(-1999510662)].ToString();
                            e.ToolTipText = AppState.GetRegionModel().MeasureText(str, System.Drawing.Graphics.FromHwnd(base.Handle));
                            return;
                        }
                        if (num == 1) {
                            string str2 = Localizer.Translate(StringTable.ra(-1999510756), null);
                            e.ToolTipText = AppState.GetRegionModel().MeasureText(str2, System.Drawing.Graphics.FromHwnd(base.Handle));
                            return;
                        }
                    } else {
                        // Reads the error column through the grid cell, not the DataRow, so this
                        // branch depends on a grid column with that Name existing.
                        if (!string.IsNullOrEmpty(this.dataGridView.Rows[e.RowIndex].Cells[StringTable.ra(-1999535678)].Value.ToString())) {
                            System.Data.DataRow dataRow3 = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
                            string[] array = this.GetErrorFields(dataRow3);
                            if (array != null && System.Linq.Enumerable.Contains<string>(array, dataGridViewColumn.DataPropertyName)) {
                                string str3 = Localizer.Translate(StringTable.ra(-1999510827), null);
                                e.ToolTipText = AppState.GetRegionModel().MeasureText(str3, System.Drawing.Graphics.FromHwnd(base.Handle));
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same parsing as the start of OnCellFormatting. It returns null for DBNull or whitespace, and
    /// otherwise the '|'-split names, which may include empty entries for doubled separators.
    /// </summary>
    private string[] GetErrorFields(System.Data.DataRow row) {
        string[] array = null;
        if (!(row[StringTable.ra(-1999535678)] is System.DBNull) && row[StringTable.ra(-1999535678)].ToString().Trim() != string.Empty) {
            array = row[StringTable.ra(-1999535678)].ToString().Split(new char[] {
                '|'
            });
        }
        return array;
    }
    /// <summary>
    /// Returns 0 when the row is unchecked, has no product or a product error, has an unchanged or
    /// blank size, or has a blank original size. It returns 1 when MaxDimensionValue(original,
    /// size) returns the edited size, and -1 otherwise. For example, original "X" and size "Y" with
    /// MaxDimensionValue returning "Y" gives 1.
    /// </summary>
    private static int GetSizeCheckState(System.Data.DataRow row) {
        if (!(row[StringTable.ra(-1999510619)] is System.DBNull ? false : System.Convert.ToBoolean(row[StringTable.ra(-1999510619)]))) {
            return 0;
        }
        string product = row[StringTable.ra(-1999507344)].ToString();
        if (string.IsNullOrEmpty(product) || product.StartsWith(Localizer.Translate(StringTable.ra(-1999524452), null))) {
            return 0;
        }
        string size = row[StringTable.ra(-1999505853)].ToString();
        string originalSize = row[StringTable.ra(-1999510694)].ToString();
        if (size == originalSize) {
            return 0;
        }
        if (string.IsNullOrWhiteSpace(size) || string.IsNullOrWhiteSpace(originalSize)) {
            return 0;
        }
        if (ValueResolver.MaxDimensionValue(originalSize, size) == size) {
            return 1;
        }
        return -1;
    }
    /// <summary>
    /// Rejects typed thickness or diameter text unless, after trimming and removing the translated
    /// unit text, it is the special -1999531488 value or an integer. Cancelling keeps the grid in
    /// edit mode until the input is corrected.
    /// </summary>
    private void OnCellValidating(object sender, System.Windows.Forms.DataGridViewCellValidatingEventArgs e) {
        string propertyName = this.dataGridView.Columns[e.ColumnIndex].DataPropertyName;
        if (propertyName.Equals(StringTable.ra(-1999528712))) {
            string text = e.FormattedValue.ToString().Trim().Replace(Localizer.Translate(StringTable.ra(-1999523046), null), string.Empty).Trim();
            if (!text.Equals(StringTable.ra(-1999531488)) && !this.IsInteger(text)) {
                e.Cancel = true;
            }
        }
        if (propertyName.Equals(StringTable.ra(-1999528722))) {
            string text2 = e.FormattedValue.ToString().Trim().Replace(Localizer.Translate(StringTable.ra(-1999523046), null), string.Empty).Trim();
            if (!text2.Equals(StringTable.ra(-1999531488)) && !this.IsInteger(text2)) {
                e.Cancel = true;
            }
        }
    }
    private void OnGridSorted(object sender, System.EventArgs e) {
    }
    /// <summary>
    /// Enable or disable one group of header controls together. SelectRegion, OnConfigChanged and
    /// OnCalcMethodChanged switch them as the chosen path and calculation method change.
    /// </summary>
    private void SetProductControlsEnabled(bool enabled) {
        this.productLabel.Enabled = enabled;
        this.productComboBox.Enabled = enabled;
        this.productInfoButton.Enabled = enabled;
        this.selectAllCheckBox.Enabled = enabled;
    }
    private void SetConfigControlsEnabled(bool enabled) {
        this.configLabel.Enabled = enabled;
        this.configComboBox.Enabled = enabled;
        this.editConfigButton.Enabled = enabled;
    }
    private void SetCalcMethodControlsEnabled(bool enabled) {
        this.calcMethodComboBox.Enabled = enabled;
        this.calcMethodLabel.Enabled = enabled;
    }
    /// <summary>
    /// Shows the fix dialog for one row and cell. It returns true only after OK, once the dialog's
    /// pending rules have been applied.
    /// </summary>
    private bool ManualFix(System.Data.DataRow row, System.Windows.Forms.DataGridViewCell cell, string columnName) {
        AutoFixForm fixForm = new AutoFixForm(row, cell);
        if (System.Windows.Forms.DialogResult.OK == fixForm.ShowDialog()) {
            this.ApplyManualRules(fixForm.GetPendingRules(), fixForm.GetOverrideRule(), row);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Applies the chosen rules to every filtered row sharing the source row's value in column
    /// -1999531445. A rule applies when its Symbol is null or equals the row's -1999531435 value.
    /// It restores the field from its backup column (field name plus the -1999531423 suffix),
    /// clears that field's bit in flag column -1999531506, then runs the configured rules and
    /// re-applies the product to checked rows.
    /// </summary>
    private void ApplyManualRules(System.Collections.Generic.List<MelteTia.AutoFixRule> rules, MelteTia.AutoFixRule overrideRule, System.Data.DataRow row) {
        AutoFixManager manager = new AutoFixManager();
        manager.LoadConfiguration(null);
        string expression = row[StringTable.ra(-1999531445)].ToString();
        System.Data.DataRow[] array = this.GetFilteredTable().Select(StringTable.ra(-1999510883) + expression + StringTable.ra(-1999510862));
        this.bindingSource.RaiseListChangedEvents = false;
        System.Data.DataRow[] array2 = array;
        for (int i = 0; i < array2.Length; i++) {
            System.Data.DataRow dataRow = array2[i];
            if (rules != null) {
                foreach (MelteTia.AutoFixRule current in rules) {
                    if (current.Symbol == null || current.Symbol == dataRow[StringTable.ra(-1999531435)].ToString()) {
                        string fieldName = current.FieldName;
                        string fieldOriginalName = fieldName + StringTable.ra(-1999531423);
                        dataRow[fieldName] = dataRow[fieldOriginalName];
                        // Convert.ToUInt16 throws for non-numeric text or values above 65535. The
                        // flag column must therefore hold a 16-bit number as text.
                        int num = System.Convert.ToUInt16(dataRow[StringTable.ra(-1999531506)].ToString());
                        dataRow[StringTable.ra(-1999531506)] = num & ~AppState.FieldFlags[fieldName];
                    }
                }
            }
            manager.ApplyRulesToRow(dataRow);
            if (!(dataRow[StringTable.ra(-1999510619)] is System.DBNull) && System.Convert.ToBoolean(dataRow[StringTable.ra(-1999510619)])) {
                this.ApplyProductToRow(dataRow);
            }
        }
        this.bindingSource.RaiseListChangedEvents = true;
        this.dataGridView.Refresh();
    }
    /// <summary>
    /// Cancels by default and only clears the cancel at the end. Editing needs a visible selection
    /// column (a filtered view), a product, a checked row and a product choice not starting with
    /// -1999528805. Size cells get the drop-down editor. Thickness and diameter cells are editable
    /// only when column -1999535666 equals -1999527546.
    /// </summary>
    private void OnCellBeginEdit(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e) {
        e.Cancel = true;
        if (!this.dataGridView.Columns[StringTable.ra(-1999510619)].Visible) {
            return;
        }
        string text = string.Empty;
        System.Windows.Forms.DataGridViewCell dataGridViewCell = this.dataGridView[e.ColumnIndex, e.RowIndex];
        if (!(dataGridViewCell.Value is System.DBNull)) {
            text = this.dataGridView[e.ColumnIndex, e.RowIndex].Value.ToString();
        }
        string dataPropertyName = this.dataGridView.Columns[e.ColumnIndex].DataPropertyName;
        System.Data.DataRow dataRow = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
        if (dataRow[StringTable.ra(-1999507344)].ToString() == string.Empty) {
            return;
        }
        if (dataRow[StringTable.ra(-1999510619)] is System.DBNull || !System.Convert.ToBoolean(dataRow[StringTable.ra(-1999510619)])) {
            return;
        }
        if (this.productComboBox.SelectedItem.ToString().StartsWith(StringTable.ra(-1999528805))) {
            return;
        }
        // Resets the editor to the no-list marker before the column checks. An earlier size edit's
        // marker cannot then leak into a thickness or diameter edit.
        this.editorComboBox.Items.Clear();
        this.editorComboBox.Tag = StringTable.ra(-1999510854);
        if (!(dataPropertyName == StringTable.ra(-1999505853))) {
            if (!(dataPropertyName == StringTable.ra(-1999528722)) && !(dataPropertyName == StringTable.ra(-1999528712))) {
                return;
            }
            if (dataRow[StringTable.ra(-1999535666)].ToString() != StringTable.ra(-1999527546)) {
                return;
            }
            this.unitPrefix = RegionModel.ExtractUnitPrefix(dataRow[StringTable.ra(-1999531517)].ToString());
            this.previousCellValue = text;
        } else {
            if (dataRow[StringTable.ra(-1999507344)].ToString().StartsWith(this.productErrorPrefix)) {
                return;
            }
            // A size equal to or starting with -1999529070 is not offered for change.
            if (dataRow[StringTable.ra(-1999505853)].ToString() == StringTable.ra(-1999529070)) {
                return;
            }
            if (dataRow[StringTable.ra(-1999505853)].ToString().StartsWith(StringTable.ra(-1999529070))) {
                return;
            }
            // The list is filled and the marker set before positioning. OnCellEndEdit relies on
            // the marker to copy the chosen item into the cell.
            this.FillEditorComboBox(dataRow, text);
            this.editorComboBox.Tag = StringTable.ra(-1999532480);
            CellEditorOverlay.PositionEditor(dataGridViewCell, this.editorComboBox);
        }
        e.Cancel = false;
    }
    /// <summary>
    /// Asks the region model for the size labels valid for this row, using the unit part extracted
    /// from the current value. It then pre-selects the current value, which leaves no selection
    /// when the value is not among the labels.
    /// </summary>
    private void FillEditorComboBox(System.Data.DataRow row, string currentValue) {
        this.editorComboBox.Items.Clear();
        string value = RegionModel.ExtractUnitPrefix(currentValue);
        System.Collections.Generic.List<string> list = AppState.GetRegionModel().GetSizeLabels(row, value);
        this.editorComboBox.Items.AddRange(list.ToArray());
        this.editorComboBox.SelectedItem = currentValue;
    }
    /// <summary>
    /// Collects the edit into a CellEditContext and runs its Commit through BeginInvoke. The row
    /// and grid updates then happen after the grid has finished ending the edit. A value equal to
    /// previousCellValue stops here; a null previousCellValue always counts as changed, because
    /// string.CompareTo(null) returns 1.
    /// </summary>
    private void OnCellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e) {
        MainForm.CellEditContext context = new MainForm.CellEditContext();
        context.Owner = this;
        context.CellArgs = e;
        context.CurrentCell = this.dataGridView.CurrentCell;
        context.ColumnName = this.dataGridView.Columns[context.CellArgs.ColumnIndex].DataPropertyName;
        // With the list editor active and an item chosen, that item becomes the cell value and the
        // editor is hidden and reset. Without a chosen item the cell keeps whatever it had.
        if (this.editorComboBox.Tag.ToString() == StringTable.ra(-1999532480) && this.editorComboBox.SelectedItem != null) {
            context.CurrentCell.Value = this.editorComboBox.SelectedItem.ToString();
            this.editorComboBox.Visible = false;
            this.editorComboBox.Tag = StringTable.ra(-1999510854);
        }
        context.CellValue = context.CurrentCell.Value.ToString();
        if (context.CellValue.CompareTo(this.previousCellValue) == 0) {
            return;
        }
        this.BeginInvoke(new System.Windows.Forms.MethodInvoker(context.Commit));
    }
    /// <summary>
    /// Size edits only update the modified flags and re-check the size. Thickness and diameter
    /// edits are normalised (unit text removed, integer or special value required, row unit suffix
    /// re-appended), written back, then the product is re-applied and the value is copied to
    /// matching rows.
    /// </summary>
    private void ApplyCellEdit(System.Windows.Forms.DataGridViewCell cell, System.Data.DataRow row, string value, string columnName) {
        if (columnName.Equals(StringTable.ra(-1999505853))) {
            this.bindingSource.RaiseListChangedEvents = false;
            if (columnName.Equals(StringTable.ra(-1999505853))) {
                this.UpdateModifiedFlags(row, columnName, value);
                this.CheckSizeValidity(row);
            }
            this.bindingSource.RaiseListChangedEvents = true;
            this.dataGridView.Refresh();
            return;
        }
        string unitSuffix = RegionModel.ExtractUnitPrefix(row[StringTable.ra(-1999531517)].ToString());
        string text = value.Trim().Replace(Localizer.Translate(StringTable.ra(-1999523046), null), string.Empty).Trim();
        // Unlike OnCellValidating, the special -1999531488 value passes here only for the
        // thickness column. A diameter with that value, or any non-integer, restores
        // previousCellValue and recomputes the flags from it.
        if (!(text.Equals(StringTable.ra(-1999531488)) && columnName == StringTable.ra(-1999528712)) && !this.IsInteger(text)) {
            cell.Value = this.previousCellValue;
            this.UpdateModifiedFlags(row, columnName, this.previousCellValue);
            return;
        }
        value = text;
        // For example, "25" with a unit suffix from column -1999531517 becomes "25" followed by
        // that suffix. The special value is stored without a suffix.
        if (!text.Equals(StringTable.ra(-1999531488)) && !string.IsNullOrEmpty(unitSuffix)) {
            value += unitSuffix;
        }
        cell.Value = value;
        this.bindingSource.RaiseListChangedEvents = false;
        this.UpdateModifiedFlags(row, columnName, value);
        this.ApplyProductToRow(row);
        this.PropagateToMatchingRows(cell, row, columnName);
        this.bindingSource.RaiseListChangedEvents = true;
        this.dataGridView.Refresh();
    }
    /// <summary>
    /// Compares the new value with the field's backup column (name plus -1999531423). It sets the
    /// field's bit in flag column -1999531499 when they differ and clears it when equal, and always
    /// clears the bit in -1999531506. For example, flags 5 with field bit 2: changed gives 7,
    /// unchanged gives 5.
    /// </summary>
    private void UpdateModifiedFlags(System.Data.DataRow row, string columnName, string value) {
        string text = columnName + StringTable.ra(-1999531423);
        string originalValue = row[text].ToString();
        int num = System.Convert.ToUInt16(row[StringTable.ra(-1999531499)].ToString());
        if (value != originalValue) {
            row[StringTable.ra(-1999531499)] = num | AppState.FieldFlags[columnName];
        } else {
            row[StringTable.ra(-1999531499)] = num & ~AppState.FieldFlags[columnName];
        }
        int num2 = System.Convert.ToUInt16(row[StringTable.ra(-1999531506)].ToString());
        row[StringTable.ra(-1999531506)] = num2 & ~AppState.FieldFlags[columnName];
    }
    /// <summary>
    /// Only runs when the size bit is set in the modified flags. If MaxDimensionValue keeps the
    /// original size, the error detail and the hint read by tooltips are filled from an
    /// ErrorMessageBuilder for that original. Status is recomputed either way.
    /// </summary>
    private void CheckSizeValidity(System.Data.DataRow row) {
        if ((System.Convert.ToUInt16(row[StringTable.ra(-1999531499)].ToString()) & AppState.FieldFlags[StringTable.ra(-1999505853)]) > 0) {
            string value = row[StringTable.ra(-1999505853)].ToString();
            string text = row[StringTable.ra(-1999510694)].ToString();
            if (!string.IsNullOrEmpty(text) && text == ValueResolver.MaxDimensionValue(text, value)) {
                ErrorMessageBuilder errorMessage = new ErrorMessageBuilder(150, new object[] {
                    text
                });
                row[StringTable.ra(-1999510972)] = errorMessage.GetDetail();
                row[StringTable.ra(-1999510662)] = errorMessage.GetHint();
            }
        }
        this.UpdateStatusText(row);
    }
    /// <summary>
    /// Writes the edited value into every row of the same table that matches the format
    /// -1999510953, filled with the row's -1999531445 and -1999531517 values and sorted by
    /// -1999510914. Each match then has its flags updated and is either given the product (checked)
    /// or reset (unchecked).
    /// </summary>
    private void PropagateToMatchingRows(System.Windows.Forms.DataGridViewCell cell, System.Data.DataRow row, string columnName) {
        System.Data.DataTable dataTable = row.Table;
        string value = row[StringTable.ra(-1999531445)].ToString();
        string value2 = row[StringTable.ra(-1999531517)].ToString();
        string text = row[columnName].ToString();
        string filterExpression = StringTable.ra(-1999510953);
        filterExpression = string.Format(filterExpression, value, value2);
        System.Collections.Generic.List<System.Data.DataRow> list = System.Linq.Enumerable.ToList<System.Data.DataRow>(dataTable.Select(filterExpression, StringTable.ra(-1999510914)));
        foreach (System.Data.DataRow current in list) {
            current[columnName] = text;
            this.UpdateModifiedFlags(current, columnName, text);
            // Convert.ToBoolean here has no DBNull guard, unlike the other readers of this column.
            if (System.Convert.ToBoolean(current[StringTable.ra(-1999510619)])) {
                this.ApplyProductToRow(current);
            } else {
                this.ResetRow(current);
            }
        }
    }
    /// <summary>
    /// Uses invariant-culture Int32 parsing. "12", " 12 " and "-3" pass, while "1.5", "" and
    /// "99999999999" fail because their exceptions are swallowed.
    /// </summary>
    private bool IsInteger(string text) {
        if (string.IsNullOrWhiteSpace(text)) {
            return false;
        }
        try {
            System.Convert.ToInt32(text, System.Globalization.CultureInfo.InvariantCulture);
            return true;
        } catch (System.Exception) {
        }
        return false;
    }
    /// <summary>
    /// Runs after each rebinding. It fixes header text, sizes rows and row headers, sizes columns
    /// with the stored mode, and enables the error filter once data is shown.
    /// </summary>
    private void OnDataBindingComplete(object sender, System.Windows.Forms.DataGridViewBindingCompleteEventArgs e) {
        ColumnNameHelper.FixGridHeaders(sender, e);
        this.dataGridView.AutoResizeRows(System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells);
        this.dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
        this.dataGridView.AutoResizeColumns(this.GetColumnAutoSizeMode());
        this.filterErrorsButton.Enabled = true;
    }
    /// <summary>
    /// Runs LoadData under a single-step progress dialog and disposes the dialog even if loading
    /// throws.
    /// </summary>
    private void OnFormLoad(object sender, System.EventArgs e) {
        string message = Localizer.Translate(StringTable.ra(-1999511026), null);
        message = message.Replace(StringTable.ra(-1999505056), 1.ToString());
        ProgressDialog progress = new ProgressDialog(Localizer.Translate(StringTable.ra(-1999510994), null), message, 1, null);
        try {
            this.LoadData(progress);
        } finally {
            progress.Dispose();
        }
    }
    /// <summary>
    /// Binds the main table, builds the region tree from it and selects the tree's current path,
    /// which is the NullValue text when no node is chosen. It then fills configurations and appends
    /// the region's VerName to the title. SetColumnNameReplacement is undone by OnMainFormClosing
    /// with the same token.
    /// </summary>
    private void LoadData(ProgressDialog progress) {
        if (this.GetMainTable() != null) {
            ColumnNameHelper.SetColumnNameReplacement(this.GetMainTable(), StringTable.ra(-1999508025));
        }
        progress.IncrementProgress();
        // Throws if no main table was set, because the DefaultView is read without a null check.
        this.bindingSource.DataSource = this.GetMainTable().DefaultView;
        this.dataGridView.DataSource = this.bindingSource;
        this.RefreshColumnCaptions();
        MainForm.BuildRegionTree(this.GetMainTable(), this.regionTreeBox);
        this.UpdateButtonStates();
        this.UpdateSelectedRegionPath();
        string regionPath = this.GetSelectedRegionPath();
        this.SelectRegion(regionPath);
        MelteTia.Data.Region region = AppState.GetRegion();
        string name = AppState.GetActiveRegionConfig().Name;
        ComboBoxFiller.FillConfigurations(this.configComboBox, region, name);
        base.Text = base.Text + StringTable.ra(-1999528859) + region.VerName;
    }
    internal void RefreshColumnCaptions() {
        GridColumnHelper.ApplyColumnHeaders(this.dataGridView, this.GetColumnCaptions());
    }
    /// <summary>
    /// Shows or hides each column by Name against the hidden list; a null list shows all. Product
    /// and size are always made non-sortable, since their cells are restyled and edited per row.
    /// </summary>
    private void ApplyColumnVisibility() {
        foreach (System.Windows.Forms.DataGridViewColumn dataGridViewColumn in this.dataGridView.Columns) {
            if (this.GetHiddenColumns() != null && System.Linq.Enumerable.Contains<string>(this.GetHiddenColumns(), dataGridViewColumn.Name)) {
                dataGridViewColumn.Visible = false;
            } else {
                dataGridViewColumn.Visible = true;
            }
            if (dataGridViewColumn.Name == StringTable.ra(-1999507344)) {
                dataGridViewColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            }
            if (dataGridViewColumn.Name == StringTable.ra(-1999505853)) {
                dataGridViewColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            }
        }
    }
    /// <summary>
    /// Reverses the column name replacement made in LoadData on both tables before the form closes.
    /// </summary>
    private void OnMainFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
        if (this.GetMainTable() != null) {
            ColumnNameHelper.ReplaceColumnNameToken(this.GetMainTable(), StringTable.ra(-1999508025));
        }
        if (this.GetFilteredTable() != null) {
            ColumnNameHelper.ReplaceColumnNameToken(this.GetFilteredTable(), StringTable.ra(-1999508025));
        }
    }
    /// <summary>
    /// Paths starting with -1999528805 show the whole main table, hide the selection column and
    /// disable reload and apply. Any other path filters the table, applies default selection, sets
    /// up the product or calculation-method controls and binds the filtered copy with the selection
    /// column frozen at the left.
    /// </summary>
    private void SelectRegion(string regionPath) {
        this.showOnlyErrors = false;
        this.reloadButton.Enabled = !regionPath.StartsWith(StringTable.ra(-1999528805));
        if (regionPath.StartsWith(StringTable.ra(-1999528805))) {
            this.SetFilteredTable(null);
            this.SetHiddenColumns(this.GetBaseHiddenColumns().ToArray());
            this.ConfigureProductControls(regionPath, false);
            this.bindingSource.DataSource = this.GetMainTable().DefaultView;
            this.dataGridView.DataSource = this.bindingSource;
            this.ApplyColumnVisibility();
            this.dataGridView.Columns[StringTable.ra(-1999504992)].Visible = false;
            this.RefreshColumnCaptions();
            this.dataGridView.Refresh();
            this.UpdateButtonStates();
            return;
        }
        // Filtering must come first, because ApplySelectionToRows and the product controls work on
        // the filtered table it creates.
        this.FilterByRegion(regionPath);
        this.ApplySelectionToRows();
        if (AppState.GetRegion().RegionGUIMode == StringTable.ra(-1999532033)) {
            this.ConfigureProductControls(regionPath, true);
        } else {
            this.ConfigureProductControls(regionPath, false);
            this.SetConfigControlsEnabled(true);
            this.LoadCalcMethods(regionPath);
            this.SetCalcMethodControlsEnabled(true);
            // LoadCalcMethods already left index 0 selected with events suppressed, so setting 0
            // again raises no SelectedIndexChanged. The handler is therefore called directly to
            // set up the product controls.
            this.calcMethodComboBox.SelectedIndex = 0;
            this.OnCalcMethodChanged(this.calcMethodComboBox, System.EventArgs.Empty);
        }
        this.bindingSource.DataSource = this.GetFilteredTable().DefaultView;
        this.dataGridView.DataSource = this.bindingSource;
        this.ApplyColumnVisibility();
        this.RefreshColumnCaptions();
        this.dataGridView.Columns[StringTable.ra(-1999504992)].Visible = true;
        this.dataGridView.Columns[StringTable.ra(-1999504992)].Frozen = true;
        this.dataGridView.Refresh();
        this.rowCountLabel.Text = string.Format(StringTable.ra(-1999508019), this.GetFilteredTable().Rows.Count);
        this.UpdateButtonStates();
    }
    /// <summary>
    /// Apply needs a filtered table and a product choice not starting with -1999528805. Auto fix
    /// additionally needs the selected path to map to the Pipes system type.
    /// </summary>
    private void UpdateButtonStates() {
        this.applyButton.Enabled = (this.GetFilteredTable() != null && !this.productComboBox.SelectedItem.ToString().StartsWith(StringTable.ra(-1999528805)));
        this.autoFixButton.Enabled = (this.applyButton.Enabled && RegionModel.GetSystemTypeOfPath(this.GetSelectedRegionPath()) == MelteTia.Data.Product.SystemType.Pipes);
    }
    /// <summary>
    /// Builds a four-level path list from the distinct combinations of four columns. Only the first
    /// level is translated. A row (X, Y, Z, W) yields "X", then X and Y joined by the separator,
    /// and so on. The sorted paths are inserted level by level, creating missing parents by key.
    /// </summary>
    internal static void BuildRegionTree(System.Data.DataTable table, ComboTreeBox treeBox) {
        System.Data.DataTable dataTable = table.DefaultView.ToTable(true, new string[] {
            StringTable.ra(-1999535666),
            StringTable.ra(-1999536117),
            StringTable.ra(-1999536098),
            StringTable.ra(-1999536084)
        });
        string separator = StringTable.ra(-1999535166);
        System.Collections.Generic.List<string> paths = new System.Collections.Generic.List<string>();
        foreach (System.Data.DataRow dataRow in dataTable.Rows) {
            string level1 = Localizer.Translate(dataRow[0] as string, null);
            // A DBNull level gives empty text, and splitting with RemoveEmptyEntries then drops
            // that level, so such a path ends higher in the tree.
            string level2 = level1 + separator + dataRow[1]?.ToString();
            string level3 = level2 + separator + dataRow[2]?.ToString();
            string level4 = level3 + separator + dataRow[3]?.ToString();
            if (!paths.Contains(level1)) {
                paths.Add(level1);
            }
            if (!paths.Contains(level2)) {
                paths.Add(level2);
            }
            if (!paths.Contains(level3)) {
                paths.Add(level3);
            }
            if (!paths.Contains(level4)) {
                paths.Add(level4);
            }
        }
        paths.Sort();
        treeBox.PathSeparator = separator;
        treeBox.ShowPath = true;
        foreach (string path in paths) {
            string[] array = path.Split(new string[] {
                separator
            }, System.StringSplitOptions.RemoveEmptyEntries);
            ComboTreeNodeCollection comboTreeNodeCollection = treeBox.Nodes;
            string text2 = array[0];
            if (!comboTreeNodeCollection.ContainsKey(text2)) {
                comboTreeNodeCollection.Add(new ComboTreeNode(text2, text2));
            }
            if (array.Length >= 2) {
                ComboTreeNodeCollection comboTreeNodeCollection2 = comboTreeNodeCollection[text2].Nodes;
                text2 = array[1];
                if (!comboTreeNodeCollection2.ContainsKey(text2)) {
                    comboTreeNodeCollection2.Add(new ComboTreeNode(text2, text2));
                }
                if (array.Length >= 3) {
                    ComboTreeNodeCollection comboTreeNodeCollection3 = comboTreeNodeCollection2[text2].Nodes;
                    text2 = array[2];
                    if (!comboTreeNodeCollection3.ContainsKey(text2)) {
                        comboTreeNodeCollection3.Add(new ComboTreeNode(text2, text2));
                    }
                    if (array.Length >= 4) {
                        ComboTreeNodeCollection comboTreeNodeCollection4 = comboTreeNodeCollection3[text2].Nodes;
                        text2 = array[3];
                        if (!comboTreeNodeCollection4.ContainsKey(text2)) {
                            comboTreeNodeCollection4.Add(new ComboTreeNode(text2, text2));
                        }
                    }
                }
            }
        }
        treeBox.ExpandAll();
    }
    /// <summary>
    /// Only records the change; the refilter waits until the drop-down closes.
    /// </summary>
    private void OnRegionNodeChanged(object sender, System.EventArgs e) {
        this.UpdateSelectedRegionPath();
        this.regionChanged = true;
    }
    private void OnRegionDropDownClosed(object sender, System.EventArgs e) {
        if (this.regionChanged) {
            this.regionTreeBox.Refresh();
            this.SelectRegion(this.selectedRegionPath);
        }
        this.regionChanged = false;
    }
    /// <summary>
    /// Product and configuration controls share one enabled state, and the product list is refilled
    /// for the current path each time.
    /// </summary>
    private void ConfigureProductControls(string regionPath, bool enabled) {
        this.SetProductControlsEnabled(enabled);
        this.FillProductComboBox();
        this.SetConfigControlsEnabled(enabled);
    }
    /// <summary>
    /// Always starts with the two fixed entries and selects the first one. Region products are
    /// appended only for filtered paths.
    /// </summary>
    private void FillProductComboBox() {
        string regionPath = this.GetSelectedRegionPath();
        string item = Localizer.Translate(StringTable.ra(-1999527637), null);
        this.productComboBox.Items.Clear();
        this.productComboBox.Items.Add(Localizer.Translate(StringTable.ra(-1999527637), null));
        this.productComboBox.Items.Add(Localizer.Translate(StringTable.ra(-1999527690), null));
        if (!regionPath.StartsWith(StringTable.ra(-1999528805))) {
            System.Collections.Generic.List<string> list = AppState.GetRegionModel().GetProductNames(regionPath, MelteTia.Data.Product.Shape.Unknown);
            this.productComboBox.Items.AddRange(list.ToArray());
        }
        this.productComboBox.SelectedItem = item;
    }
    /// <summary>
    /// Choices starting with -1999507986 only re-run the default selection, which resets rows
    /// because ApplySelectionToRows treats that prefix as no product. Any other choice sets the
    /// combo tooltip and applies the product to all checked rows.
    /// </summary>
    private void OnProductSelected(object sender, System.EventArgs e) {
        if (this.GetSelectedRegionPath().StartsWith(StringTable.ra(-1999528805))) {
            return;
        }
        if (this.productComboBox.SelectedItem.ToString().StartsWith(StringTable.ra(-1999507986))) {
            this.toolTip.SetToolTip(this.productComboBox, string.Empty);
            this.ReapplySelection();
        } else {
            string text = this.productComboBox.SelectedItem.ToString();
            string toolTipText = AppState.GetRegionModel().BuildProductsText(text, System.Drawing.Graphics.FromHwnd(base.Handle));
            this.toolTip.SetToolTip(this.productComboBox, toolTipText);
            this.ApplyProducts(false);
            this.dataGridView.AutoResizeColumns(this.GetColumnAutoSizeMode());
        }
        this.logoPictureBox.Focus();
        this.dataGridView.Refresh();
        this.UpdateButtonStates();
    }
    private void ReapplySelection() {
        this.ApplySelectionToRows();
    }
    /// <summary>
    /// Stores the new default and re-applies it to every filtered row. This overwrites manual check
    /// changes on rows whose -1999508415 column is not blank.
    /// </summary>
    private void OnSelectAllChanged(object sender, System.EventArgs e) {
        this.SetCheckedDefault(this.selectAllCheckBox.Checked);
        this.ApplySelectionToRows();
        this.dataGridView.Refresh();
    }
    /// <summary>
    /// The first path segment is translated text, so Localizer.FindKey maps it back to the stored
    /// key before filtering. Each depth from 1 to 4 uses its own filter format, and the matched
    /// level columns are added to the hidden list because every visible row shares them.
    /// </summary>
    private void FilterByRegion(string regionPath) {
        string[] array = regionPath.Split(new string[] {
            StringTable.ra(-1999535166)
        }, System.StringSplitOptions.RemoveEmptyEntries);
        string filterExpression = string.Empty;
        string[] array2 = null;
        string regionKey = Localizer.FindKey(array[0]);
        if (array.Length == 1) {
            filterExpression = string.Format(StringTable.ra(-1999507980), regionKey);
            array2 = new string[] {
                StringTable.ra(-1999535666)
            };
        } else {
            if (array.Length == 2) {
                filterExpression = string.Format(StringTable.ra(-1999508084), regionKey, array[1]);
                array2 = new string[] {
                    StringTable.ra(-1999535666),
                    StringTable.ra(-1999536117)
                };
            } else {
                if (array.Length == 3) {
                    filterExpression = string.Format(StringTable.ra(-1999508157), new object[] {
                        regionKey,
                        array[1],
                        array[2]
                    });
                    array2 = new string[] {
                        StringTable.ra(-1999535666),
                        StringTable.ra(-1999536117),
                        StringTable.ra(-1999536098)
                    };
                } else {
                    if (array.Length == 4) {
                        filterExpression = string.Format(StringTable.ra(-1999508212), new object[] {
                            regionKey,
                            array[1],
                            array[2],
                            array[3]
                        });
                        array2 = new string[] {
                            StringTable.ra(-1999535666),
                            StringTable.ra(-1999536117),
                            StringTable.ra(-1999536098),
                            StringTable.ra(-1999536084)
                        };
                    }
                }
            }
        }
        string sort = StringTable.ra(-1999508233);
        // The selected rows are copied into a new table. Later edits to the filtered rows do not
        // touch the main table until CommitRows writes them back.
        System.Data.DataRow[] dataRows = this.GetMainTable().Select(filterExpression, sort);
        // CopyToDataTable throws InvalidOperationException when no rows match, so an empty copy of
        // the main table's schema is used then.
        this.SetFilteredTable(dataRows.Length > 0 ? System.Data.DataTableExtensions.CopyToDataTable<System.Data.DataRow>(dataRows) : this.GetMainTable().Clone());
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        list.AddRange(this.GetBaseHiddenColumns().ToArray());
        list.AddRange(array2);
        this.SetHiddenColumns(list.ToArray());
    }
    /// <summary>
    /// Boolean cells toggle on click. If the clicked row was not among the rows selected at
    /// mouse-down, only it changes. Otherwise every remembered row gets the clicked row's new
    /// value. Column 0 is treated as the check column: unchecking resets rows, checking applies the
    /// product when one is chosen.
    /// </summary>
    private void OnCellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e) {
        if (this.GetFilteredTable() == null || e.RowIndex < 0 || e.ColumnIndex < 0) {
            return;
        }
        System.Data.DataRow dataRow = ((System.Data.DataRowView)this.dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
        bool flag = !(dataRow[StringTable.ra(-1999510619)] is System.DBNull) && System.Convert.ToBoolean(dataRow[StringTable.ra(-1999510619)]);
        bool flag2 = !this.productComboBox.SelectedItem.ToString().StartsWith(StringTable.ra(-1999507986));
        if (dataRow.Table.Columns[e.ColumnIndex].DataType == System.Type.GetType(StringTable.ra(-1999504933))) {
            bool flag3 = !(dataRow[e.ColumnIndex] is System.DBNull) && System.Convert.ToBoolean(dataRow[e.ColumnIndex]);
            bool flag4 = !flag3;
            if (this.selectedRowIndices.Count == 0 || !this.selectedRowIndices.Contains(e.RowIndex)) {
                this.bindingSource.RaiseListChangedEvents = false;
                dataRow[e.ColumnIndex] = flag4;
                if (e.ColumnIndex == 0) {
                    if (flag3) {
                        this.ResetRow(dataRow);
                    } else {
                        if (flag2) {
                            this.ApplyProductToRow(dataRow);
                        }
                    }
                } else {
                    if (flag & flag2) {
                        this.ApplyProductToRow(dataRow);
                    }
                }
                this.bindingSource.RaiseListChangedEvents = true;
                this.bindingSource.ResetItem(e.RowIndex);
                return;
            }
            int firstDisplayedScrollingRowIndex = this.dataGridView.FirstDisplayedScrollingRowIndex;
            this.bindingSource.RaiseListChangedEvents = false;
            foreach (int current in this.selectedRowIndices) {
                dataRow = ((System.Data.DataRowView)this.dataGridView.Rows[current].DataBoundItem).Row;
                dataRow[e.ColumnIndex] = flag4;
                // In the multi-row case the branch depends on the clicked row's state before the
                // toggle, not on each row's own state.
                if (flag) {
                    if (e.ColumnIndex == 0) {
                        this.ResetRow(dataRow);
                    } else {
                        if (flag2) {
                            this.ApplyProductToRow(dataRow);
                        }
                    }
                } else {
                    if (e.ColumnIndex == 0 & flag2) {
                        this.ApplyProductToRow(dataRow);
                    }
                }
            }
            this.bindingSource.RaiseListChangedEvents = true;
            // Restores the scroll position and row selection that the bulk update may have lost,
            // then clears the remembered indices so the next click starts fresh.
            this.dataGridView.FirstDisplayedScrollingRowIndex = firstDisplayedScrollingRowIndex;
            foreach (int current2 in this.selectedRowIndices) {
                this.dataGridView.Rows[current2].Selected = true;
            }
            this.selectedRowIndices = new System.Collections.Generic.List<int>();
        }
    }
    /// <summary>
    /// Checks every row whose -1999508415 column is blank and gives the others the stored default.
    /// It then applies the product to checked rows when a real product is chosen and resets all
    /// other rows.
    /// </summary>
    private void ApplySelectionToRows() {
        if (this.GetFilteredTable() == null) {
            return;
        }
        bool flag = !this.productComboBox.SelectedItem.ToString().StartsWith(StringTable.ra(-1999507986));
        this.bindingSource.RaiseListChangedEvents = false;
        foreach (System.Data.DataRow dataRow in this.GetFilteredTable().Rows) {
            if (dataRow[StringTable.ra(-1999508415)].ToString().Trim() == string.Empty) {
                dataRow[StringTable.ra(-1999510619)] = true;
            } else {
                dataRow[StringTable.ra(-1999510619)] = this.GetCheckedDefault();
            }
            if (System.Convert.ToBoolean(dataRow[StringTable.ra(-1999510619)]) & flag) {
                this.ApplyProductToRow(dataRow);
            } else {
                this.ResetRow(dataRow);
            }
        }
        this.bindingSource.RaiseListChangedEvents = true;
    }
    /// <summary>
    /// ConfirmProductChange returning true cancels the whole run. In auto-fix mode an empty rule
    /// list shows a message and stops. Rules run on every filtered row and their counts are summed,
    /// but the product is only re-applied to checked rows, and in auto-fix mode only where the
    /// rules changed something.
    /// </summary>
    private void ApplyProducts(bool autoFix) {
        if (this.GetFilteredTable() == null) {
            return;
        }
        string item = this.productComboBox.SelectedItem.ToString();
        if (RegionModel.ConfirmProductChange(this.calcMethodComboBox.SelectedItem as ConductivityMaterial, item)) {
            return;
        }
        AutoFixManager manager = new AutoFixManager();
        if (autoFix) {
            manager.LoadConfiguration(null);
            if (manager.Configuration.AutoFixRules.Count == 0) {
                System.Windows.Forms.MessageBox.Show(Localizer.Translate(StringTable.ra(-1999508396), null), StringTable.ra(-1999528940), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
        }
        int num = 0;
        this.bindingSource.RaiseListChangedEvents = false;
        foreach (System.Data.DataRow dataRow in this.GetFilteredTable().Rows) {
            bool value = !(dataRow[StringTable.ra(-1999510619)] is System.DBNull) && System.Convert.ToBoolean(dataRow[StringTable.ra(-1999510619)]);
            int num2 = 0;
            if (autoFix) {
                num2 = manager.ApplyRulesToRow(dataRow);
                num += num2;
            }
            if (value) {
                if (!autoFix || num2 > 0) {
                    this.ApplyProductToRow(dataRow);
                }
            }
        }
        this.bindingSource.RaiseListChangedEvents = true;
        this.dataGridView.Refresh();
        if (autoFix) {
            // The total number of rule applications across all rows is formatted into the
            // translated summary shown after auto fix.
            System.Windows.Forms.MessageBox.Show(string.Format(Localizer.Translate(StringTable.ra(-1999508356), null) + StringTable.ra(-1999508446) + Localizer.Translate(StringTable.ra(-1999508440), null) + StringTable.ra(-1999523322), num), StringTable.ra(-1999528940), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
    }
    /// <summary>
    /// Lets the region model fill the row from the chosen product and the material selected as
    /// calculation method (null for the fixed entries). Unless the product carries the error
    /// prefix, it then stores the resulting size as the original size that later edits are compared
    /// with.
    /// </summary>
    private void ApplyProductToRow(System.Data.DataRow row) {
        string item = this.productComboBox.SelectedItem.ToString();
        ConductivityMaterial overrideFixture = this.calcMethodComboBox.SelectedItem as ConductivityMaterial;
        AppState.GetRegionModel().ApplyProductRow(row, item, overrideFixture);
        if (!row[StringTable.ra(-1999507344)].ToString().StartsWith(Localizer.Translate(StringTable.ra(-1999524452), null))) {
            row[StringTable.ra(-1999510694)] = row[StringTable.ra(-1999505853)];
        }
        this.UpdateStatusText(row);
    }
    /// <summary>
    /// A non-zero value in -1999504297 copies the row's own -1999510779 text into status. Otherwise
    /// it collects a size message (check state -1) and, outside GUI mode, an error-field message.
    /// It joins them behind the same translated prefix and separator as statusErrorPrefix, or
    /// clears the status.
    /// </summary>
    private void UpdateStatusText(System.Data.DataRow row) {
        bool isGuiMode = AppState.GetRegion().RegionGUIMode == StringTable.ra(-1999532033);
        if (System.Convert.ToInt32(row[StringTable.ra(-1999504297)].ToString()) != 0) {
            string text = row[StringTable.ra(-1999510779)].ToString();
            row[StringTable.ra(-1999505131)] = text;
            return;
        }
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        if (MainForm.GetSizeCheckState(row) == -1) {
            list.Add(Localizer.Translate(StringTable.ra(-1999507512), null));
        }
        if (!isGuiMode && this.GetErrorFields(row) != null) {
            list.Add(Localizer.Translate(StringTable.ra(-1999507486), null));
        }
        if (list.Count > 0) {
            row[StringTable.ra(-1999505131)] = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999520422) + string.Join(StringTable.ra(-1999507462), list);
            return;
        }
        row[StringTable.ra(-1999505131)] = string.Empty;
    }
    /// <summary>
    /// Restores product and size from their committed backup columns (-1999507581 and -1999507562,
    /// which CommitRows keeps current) and clears status, errors, hints and the original size. It
    /// only clears the size bit in the modified flags.
    /// </summary>
    private void ResetRow(System.Data.DataRow row) {
        row[StringTable.ra(-1999507344)] = row[StringTable.ra(-1999507581)];
        row[StringTable.ra(-1999505853)] = row[StringTable.ra(-1999507562)];
        if (row.Table.Columns.Contains(StringTable.ra(-1999534406))) {
            row[StringTable.ra(-1999534406)] = row[StringTable.ra(-1999534527)];
        }
        row[StringTable.ra(-1999505131)] = string.Empty;
        row[StringTable.ra(-1999504297)] = 0;
        row[StringTable.ra(-1999507547)] = string.Empty;
        row[StringTable.ra(-1999535678)] = string.Empty;
        row[StringTable.ra(-1999510694)] = string.Empty;
        int num = System.Convert.ToUInt16(row[StringTable.ra(-1999531499)].ToString());
        row[StringTable.ra(-1999531499)] = num & ~AppState.FieldFlags[StringTable.ra(-1999505853)];
        row[StringTable.ra(-1999510779)] = string.Empty;
        row[StringTable.ra(-1999510972)] = string.Empty;
        row[StringTable.ra(-1999510674)] = string.Empty;
        row[StringTable.ra(-1999507533)] = string.Empty;
    }
    /// <summary>
    /// Collects rows with filter -1999507523 and asks about rows with status errors. Cancel keeps
    /// the form open. No sets includeErrorRows, so rows with status errors are committed too. After
    /// the matching message, it runs the insulation updates, commits to the main table and
    /// re-applies the default selection.
    /// </summary>
    private void OnApplyClick(object sender, System.EventArgs e) {
        System.Data.DataRow[] array = this.GetFilteredTable().Select(StringTable.ra(-1999507523), StringTable.ra(-1999507632));
        bool flag = MainForm.HasProductErrors(array);
        bool flag2 = MainForm.HasStatusErrors(array);
        bool flag3 = false;
        if (flag2) {
            System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(Localizer.Translate(StringTable.ra(-1999507609), null) + StringTable.ra(-1999507588) + Localizer.Translate(StringTable.ra(-1999507707), null), string.Empty, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Exclamation);
            if (dialogResult == System.Windows.Forms.DialogResult.Cancel) {
                base.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }
            flag3 = (dialogResult == System.Windows.Forms.DialogResult.No);
        }
        // The message depends on three flags: product errors with status errors shows one text
        // when errors are excluded and a combined text when included. Status errors alone show one
        // of two texts depending on inclusion, and product errors alone show their own text.
        if (flag & flag2 && !flag3) {
            System.Windows.Forms.MessageBox.Show(Localizer.Translate(StringTable.ra(-1999507683), null), string.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        } else {
            if (flag & flag2 & flag3) {
                System.Windows.Forms.MessageBox.Show(Localizer.Translate(StringTable.ra(-1999531037), null) + StringTable.ra(-1999507588) + Localizer.Translate(StringTable.ra(-1999507760), null), string.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            } else if (flag2 & flag3) {
                System.Windows.Forms.MessageBox.Show(Localizer.Translate(StringTable.ra(-1999507760), null), string.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            } else if (flag2) {
                System.Windows.Forms.MessageBox.Show(Localizer.Translate(StringTable.ra(-1999507725), null), string.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            } else {
                if (flag) {
                    System.Windows.Forms.MessageBox.Show(Localizer.Translate(StringTable.ra(-1999531037), null), string.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
            }
        }
        this.bindingSource.RaiseListChangedEvents = false;
        InsulationCommand.ApplyInsulationUpdates(array, flag3, null, this);
        this.bindingSource.RaiseListChangedEvents = false;
        this.CommitRows(this.GetMainTable(), array, flag3, null);
        // Unchecking raises CheckedChanged when the box was checked, which re-applies selection
        // once through OnSelectAllChanged before ReapplySelection runs again.
        this.selectAllCheckBox.Checked = false;
        this.bindingSource.RaiseListChangedEvents = false;
        this.ReapplySelection();
        this.dataGridView.Refresh();
    }
    /// <summary>
    /// Returns true as soon as any row's product text starts with the translated product error
    /// prefix, and false for an empty array.
    /// </summary>
    private static bool HasProductErrors(System.Data.DataRow[] rows) {
        string value = Localizer.Translate(StringTable.ra(-1999524452), null) + StringTable.ra(-1999520422);
        foreach (System.Data.DataRow dataRow in rows) {
            if (dataRow[StringTable.ra(-1999507344)].ToString().StartsWith(value)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same scan as HasProductErrors, on the status column with the status error prefix.
    /// </summary>
    private static bool HasStatusErrors(System.Data.DataRow[] rows) {
        string value = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999520422);
        foreach (System.Data.DataRow dataRow in rows) {
            if (dataRow[StringTable.ra(-1999505131)].ToString().StartsWith(value)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// For each row without a product error, and with no status error unless includeErrorRows is
    /// set, finds the main-table row by the -1999505137 key. It copies product, size, thickness and
    /// diameter there and updates both tables' backup columns, so ResetRow later restores the
    /// committed values. It expects at least one match and only writes the first.
    /// </summary>
    private void CommitRows(System.Data.DataTable table, System.Data.DataRow[] rows, bool includeErrorRows, System.Windows.Forms.Form owner) {
        int num = rows.Length;
        string message = Localizer.Translate(StringTable.ra(-1999507796), null);
        message = message.Replace(StringTable.ra(-1999505056), num.ToString());
        ProgressDialog progress = new ProgressDialog(Localizer.Translate(StringTable.ra(-1999507881), null), message, num, owner);
        try {
            foreach (System.Data.DataRow dataRow in rows) {
                progress.IncrementProgress();
                if (!dataRow[StringTable.ra(-1999507344)].ToString().StartsWith(Localizer.Translate(StringTable.ra(-1999524452), null))) {
                    if (!dataRow[StringTable.ra(-1999505131)].ToString().StartsWith(Localizer.Translate(StringTable.ra(-1999504969), null)) || includeErrorRows) {
                        string value = dataRow[StringTable.ra(-1999505137)].ToString();
                        string filterExpression = string.Format(StringTable.ra(-1999507816), value);
                        System.Data.DataRow[] array = this.GetMainTable().Select(filterExpression);
                        array[0][StringTable.ra(-1999507344)] = dataRow[StringTable.ra(-1999507344)];
                        array[0][StringTable.ra(-1999505853)] = dataRow[StringTable.ra(-1999505853)];
                        array[0][StringTable.ra(-1999507581)] = dataRow[StringTable.ra(-1999507344)];
                        array[0][StringTable.ra(-1999507562)] = dataRow[StringTable.ra(-1999505853)];
                        array[0][StringTable.ra(-1999528712)] = dataRow[StringTable.ra(-1999528712)];
                        array[0][StringTable.ra(-1999528722)] = dataRow[StringTable.ra(-1999528722)];
                        dataRow[StringTable.ra(-1999507581)] = dataRow[StringTable.ra(-1999507344)];
                        dataRow[StringTable.ra(-1999507562)] = dataRow[StringTable.ra(-1999505853)];
                    }
                }
            }
        } finally {
            progress.Dispose();
        }
    }
    private void OnCancelClick(object sender, System.EventArgs e) {
        base.Close();
    }
    /// <summary>
    /// Records the selected rows before the click changes the selection, because OnCellClick needs
    /// the earlier multi-row selection.
    /// </summary>
    private void OnGridMouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        foreach (System.Windows.Forms.DataGridViewRow dataGridViewRow in this.dataGridView.SelectedRows) {
            list.Add(dataGridViewRow.Index);
        }
        this.selectedRowIndices = list;
    }
    private void OnFormResize(object sender, System.EventArgs e) {
    }
    /// <summary>
    /// Opens the configuration editor for the chosen name, then refills the list with that name so
    /// the same configuration stays selected after the dialog closes.
    /// </summary>
    private void OnEditConfigClick(object sender, System.EventArgs e) {
        string text = this.configComboBox.SelectedItem.ToString();
        RegionEditorForm editor = new RegionEditorForm(AppState.GetRegion(), text);
        editor.ProductTable(this.GetEditTable());
        editor.Width = 1120;
        editor.Height = 700;
        editor.ShowDialog();
        ComboBoxFiller.FillConfigurations(this.configComboBox, AppState.GetRegion(), text);
        this.logoPictureBox.Focus();
    }
    /// <summary>
    /// The message depends on the product choice: a fixed text for the -1999528805 prefix, the
    /// configuration description for the -1999527690 entry, or the region model's summary for a
    /// real product.
    /// </summary>
    private void OnProductInfoClick(object sender, System.EventArgs e) {
        string text = null;
        if (this.productComboBox.SelectedItem.ToString().StartsWith(StringTable.ra(-1999528805))) {
            text = Localizer.Translate(StringTable.ra(-1999527050), null);
        } else {
            if (this.productComboBox.SelectedItem.ToString() == Localizer.Translate(StringTable.ra(-1999527690), null)) {
                text = string.Format(Localizer.Translate(StringTable.ra(-1999527276), null), this.configComboBox.SelectedItem);
            } else {
                string product = this.productComboBox.SelectedItem.ToString();
                text = AppState.GetRegionModel().BuildProductSummary(product);
            }
        }
        System.Windows.Forms.MessageBox.Show(text, Localizer.Translate(StringTable.ra(-1999524388), null));
        this.logoPictureBox.Focus();
    }
    private System.Collections.Generic.List<string> GetBaseHiddenColumns() {
        return this.baseHiddenColumns;
    }
    /// <summary>
    /// Switches the active configuration by name; a name missing from the repository makes the
    /// dictionary lookup throw. For filtered paths it rebuilds the calculation methods. If the
    /// -1999527690 entry was chosen it is selected again and products are re-applied; otherwise the
    /// product choice is reset and locked.
    /// </summary>
    private void OnConfigChanged(object sender, System.EventArgs e) {
        string value = this.configComboBox.SelectedItem.ToString();
        AppState.SetRegionConfiguration(QueryHelpers.ConfigurationsByName(AppState.GetRegionRepository().GetRegionConfigurations(AppState.GetRegion()))[value]);
        AppState.GetRegionModel().RegionConfig = AppState.GetActiveRegionConfig();
        AppState.GetRegionModel().ReloadConfigurations(false);
        if (!this.selectedRegionPath.StartsWith(StringTable.ra(-1999528805))) {
            bool flag = this.calcMethodComboBox.SelectedItem.ToString() == Localizer.Translate(StringTable.ra(-1999527690), null);
            this.LoadCalcMethods(this.selectedRegionPath);
            if (flag) {
                // LoadCalcMethods left index 0 selected with events suppressed, so moving to 1
                // raises SelectedIndexChanged and OnCalcMethodChanged runs before ApplyProducts
                // here.
                this.calcMethodComboBox.SelectedIndex = 1;
                this.ApplyProducts(false);
                this.dataGridView.AutoResizeColumns();
                this.dataGridView.Refresh();
                this.UpdateButtonStates();
            } else {
                this.productComboBox.SelectedIndex = 0;
                this.SetProductControlsEnabled(false);
            }
        }
        this.UpdateButtonStates();
    }
    /// <summary>
    /// Re-runs SelectRegion for the cached path. This rebuilds the filtered copy from the main
    /// table and drops uncommitted edits to it.
    /// </summary>
    private void OnReloadClick(object sender, System.EventArgs e) {
        this.SelectRegion(this.selectedRegionPath);
        this.logoPictureBox.Focus();
    }
    /// <summary>
    /// Restores the three fixed entries: index 0, index 1 (the -1999527690 entry) and a last entry
    /// that opens the add-method dialog. Materials are always inserted between index 1 and that
    /// last entry.
    /// </summary>
    private void ResetCalcMethodItems() {
        this.calcMethodComboBox.Items.Clear();
        this.calcMethodComboBox.Items.AddRange(new object[] {
            Localizer.Translate(StringTable.ra(-1999531177), null),
            Localizer.Translate(StringTable.ra(-1999527690), null),
            StringTable.ra(-1999508926) + Localizer.Translate(StringTable.ra(-1999508920), null)
        });
        this.calcMethodComboBox.SelectedIndex = 0;
        this.UpdateComboToolTip(this.calcMethodComboBox, this.toolTip);
    }
    /// <summary>
    /// Inserts each registry item just before the last entry, keeping registry order. With [A, B,
    /// L] and items m1, m2 the list becomes [A, B, m1, L] and then [A, B, m1, m2, L]. Events are
    /// suppressed throughout.
    /// </summary>
    private void LoadCalcMethods(string regionPath) {
        this.suppressCalcMethodEvents = true;
        this.ResetCalcMethodItems();
        foreach (ITextRenderer current in AppState.GetRegionModel().ConfigRegistry.GetItems(regionPath)) {
            int index = this.calcMethodComboBox.Items.Count - 1;
            this.calcMethodComboBox.Items.Insert(index, current);
        }
        this.suppressCalcMethodEvents = false;
    }
    /// <summary>
    /// Edits the selected material and puts the result in its slot. If another entry already shows
    /// the same text, that duplicate is removed. For example, editing m1 in [A, B, m1, m2, L] into
    /// something named like m2 gives [A, B, m1', L].
    /// </summary>
    private void OnEditCalcMethodClick(object sender, System.EventArgs e) {
        IToggleable dialog = ProductDialogFactory.Create(RegionModel.GetSystemTypeOfPath(this.selectedRegionPath));
        System.Windows.Forms.Form dialogForm = (System.Windows.Forms.Form)dialog;
        dialog.SetEditing(true);
        this.PositionDialog(dialogForm, this.calcMethodComboBox);
        object selectedItem = this.calcMethodComboBox.SelectedItem;
        this.lastCalcMethodIndex = this.calcMethodComboBox.SelectedIndex;
        dialog.SelectMethods(selectedItem as ConductivityMaterial);
        if (dialogForm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK && dialog.GetResult() != null) {
            ConductivityMaterial overrideFixture = dialog.GetResult();
            int index = this.FindItemIndex(overrideFixture, this.calcMethodComboBox);
            this.calcMethodComboBox.Items[this.lastCalcMethodIndex] = overrideFixture;
            if (index != this.lastCalcMethodIndex && index >= 0) {
                this.calcMethodComboBox.Items.RemoveAt(index);
            }
            this.lastCalcMethodIndex = this.calcMethodComboBox.SelectedIndex;
        }
    }
    /// <summary>
    /// Choosing the last entry opens the add dialog. A new material is inserted at index 2 and
    /// moved to the front of the registry, an existing one is moved to index 2, and cancelling
    /// returns to the previous index. Index 0 or 1 locks the product list, while any material fills
    /// it from that material.
    /// </summary>
    private void OnCalcMethodChanged(object sender, System.EventArgs e) {
        if (this.suppressCalcMethodEvents) {
            return;
        }
        this.logoPictureBox.Focus();
        if (this.calcMethodComboBox.SelectedIndex == this.calcMethodComboBox.Items.Count - 1) {
            IToggleable dialog = ProductDialogFactory.Create(RegionModel.GetSystemTypeOfPath(this.selectedRegionPath));
            System.Windows.Forms.Form dialogForm = (System.Windows.Forms.Form)dialog;
            this.PositionDialog(dialogForm, this.calcMethodComboBox);
            if (dialogForm.ShowDialog(this) == System.Windows.Forms.DialogResult.OK && dialog.GetResult() != null) {
                ConductivityMaterial material = dialog.GetResult();
                // Suppression is set before changing SelectedIndex, because that change raises
                // this handler again. The nested call returns early and the flag is cleared at the
                // end of this call.
                this.suppressCalcMethodEvents = true;
                int num = this.FindItemIndex(material, this.calcMethodComboBox);
                if (num < 0) {
                    this.calcMethodComboBox.Items.Insert(2, material);
                    this.calcMethodComboBox.SelectedIndex = 2;
                    AppState.GetRegionModel().ConfigRegistry.MoveToFront(this.selectedRegionPath, material);
                } else {
                    if (num > 2) {
                        this.calcMethodComboBox.Items.RemoveAt(num);
                        this.calcMethodComboBox.Items.Insert(2, material);
                    }
                    this.calcMethodComboBox.SelectedIndex = 2;
                }
            } else {
                this.suppressCalcMethodEvents = true;
                this.calcMethodComboBox.SelectedIndex = this.lastCalcMethodIndex;
            }
        }
        this.UpdateComboToolTip(this.calcMethodComboBox, this.toolTip);
        this.lastCalcMethodIndex = this.calcMethodComboBox.SelectedIndex;
        if (this.lastCalcMethodIndex == 1) {
            this.SetProductControlsEnabled(false);
            if (!this.productComboBox.Items.Contains(Localizer.Translate(StringTable.ra(-1999527690), null))) {
                this.productComboBox.Items.Insert(1, Localizer.Translate(StringTable.ra(-1999527690), null));
            }
            this.selectAllCheckBox.Enabled = true;
            this.productComboBox.SelectedIndex = 1;
        } else {
            if (this.lastCalcMethodIndex == 0) {
                this.SetProductControlsEnabled(false);
                this.selectAllCheckBox.Enabled = true;
                this.productComboBox.SelectedIndex = 0;
            } else {
                ConductivityMaterial selectedMaterial = this.calcMethodComboBox.SelectedItem as ConductivityMaterial;
                this.FillProductsForMaterial(selectedMaterial);
                this.SetProductControlsEnabled(true);
                this.productComboBox.SelectedIndex = 0;
            }
        }
        this.logoPictureBox.Focus();
        this.suppressCalcMethodEvents = false;
        // The edit button only works on material entries, meaning indices after the two fixed ones
        // and before the add entry.
        this.editCalcMethodButton.Enabled = (this.calcMethodComboBox.SelectedIndex > 1 && this.calcMethodComboBox.SelectedIndex < this.calcMethodComboBox.Items.Count - 1);
    }
    /// <summary>
    /// Leaves only the default entry plus the methods the region model lists for the material, with
    /// the default selected.
    /// </summary>
    private void FillProductsForMaterial(ConductivityMaterial material) {
        string defaultItem = Localizer.Translate(StringTable.ra(-1999527637), null);
        this.productComboBox.Items.Clear();
        this.productComboBox.Items.Add(Localizer.Translate(StringTable.ra(-1999527637), null));
        this.productComboBox.Items.AddRange(AppState.GetRegionModel().GetCalcMethodNames(material).ToArray());
        this.productComboBox.SelectedItem = defaultItem;
    }
    /// <summary>
    /// Uses the same text as the hover tips for the selected entry. Without text it clears and
    /// hides the tooltip.
    /// </summary>
    private void UpdateComboToolTip(System.Windows.Forms.ComboBox comboBox, System.Windows.Forms.ToolTip tip) {
        tip.ShowAlways = true;
        string tipText = this.GetCalcMethodToolTip(comboBox.Items[comboBox.SelectedIndex]);
        if (tipText != null) {
            tip.SetToolTip(comboBox, tipText);
            tip.AutoPopDelay = 65000;
            return;
        }
        tip.SetToolTip(comboBox, null);
        tip.Hide(comboBox);
    }
    /// <summary>
    /// Matches entries by ToString text and returns the first match, or -1 when none is found.
    /// </summary>
    private int FindItemIndex(ConductivityMaterial material, System.Windows.Forms.ComboBox comboBox) {
        string value = material.ToString();
        for (int i = 0; i < comboBox.Items.Count; i++) {
            if (comboBox.Items[i].ToString().Equals(value)) {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Places the dialog at the anchor's screen position, 8 pixels left and one calculation-combo
    /// height lower. The height always comes from the calculation combo, whatever anchor is passed.
    /// </summary>
    internal void PositionDialog(System.Windows.Forms.Form dialog, System.Windows.Forms.Control anchor) {
        System.Drawing.Point location = System.Windows.Forms.Screen.FromControl(anchor).Bounds.Location;
        System.Drawing.Point location2 = anchor.Location;
        location2 = anchor.FindForm().PointToScreen(location2);
        location2.Offset(-8, 0);
        location2.Offset(0, this.calcMethodComboBox.Height);
        location = location2;
        dialog.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        dialog.Location = location;
    }
    private void OnGridSelectionChanged(object sender, System.EventArgs e) {
        this.UpdateManualFixButton();
    }
    /// <summary>
    /// Enables manual fix only for exactly one selected thickness or diameter cell in a row whose
    /// -1999535666 equals -1999527546, with a product choice not starting with -1999528805. Any
    /// exception while checking leaves the button disabled.
    /// </summary>
    private void UpdateManualFixButton() {
        bool enabled = false;
        try {
            if (this.dataGridView.SelectedCells.Count == 1 && this.productComboBox.SelectedItem != null && !this.productComboBox.SelectedItem.ToString().StartsWith(StringTable.ra(-1999528805))) {
                System.Windows.Forms.DataGridViewCell dataGridViewCell = this.dataGridView.SelectedCells[0];
                string dataPropertyName = dataGridViewCell.OwningColumn.DataPropertyName;
                if (dataPropertyName == StringTable.ra(-1999528712) || dataPropertyName == StringTable.ra(-1999528722)) {
                    if (((System.Data.DataRowView)this.dataGridView.Rows[dataGridViewCell.RowIndex].DataBoundItem).Row[StringTable.ra(-1999535666)].ToString() == StringTable.ra(-1999527546)) {
                        enabled = true;
                    }
                }
            }
        } catch (System.Exception) {
        }
        this.manualFixButton.Enabled = enabled;
    }
    private void OnAutoFixClick(object sender, System.EventArgs e) {
        this.ApplyProducts(true);
    }
    /// <summary>
    /// Uses the first selected cell, which exists because the button is only enabled with exactly
    /// one. It stores the unit and current value the same way OnCellBeginEdit does before opening
    /// the fix dialog.
    /// </summary>
    private void OnManualFixClick(object sender, System.EventArgs e) {
        System.Windows.Forms.DataGridViewCell currentCell = this.dataGridView.SelectedCells[0];
        System.Data.DataRow dataRow = ((System.Data.DataRowView)this.dataGridView.Rows[currentCell.RowIndex].DataBoundItem).Row;
        string dataPropertyName = currentCell.OwningColumn.DataPropertyName;
        if (dataRow[StringTable.ra(-1999535666)].ToString() != StringTable.ra(-1999527546)) {
            return;
        }
        this.unitPrefix = RegionModel.ExtractUnitPrefix(dataRow[StringTable.ra(-1999531517)].ToString());
        this.previousCellValue = currentCell.Value.ToString();
        this.ManualFix(dataRow, currentCell, dataPropertyName);
    }
    private void OnHiddenButtonClick(object sender, System.EventArgs e) {
    }
    /// <summary>
    /// Toggles between showing all rows and only rows with a non-zero -1999504297, or whose status
    /// or -1999510779 text starts with the status error prefix. Rows with DBNull in -1999504297 are
    /// left as they are.
    /// </summary>
    private void OnFilterErrorsClick(object sender, System.EventArgs e) {
        string text = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999520422);
        this.showOnlyErrors = !this.showOnlyErrors;
        this.bindingSource.RaiseListChangedEvents = false;
        foreach (System.Windows.Forms.DataGridViewRow dataGridViewRow in this.dataGridView.Rows) {
            System.Data.DataRow dataRow = ((System.Data.DataRowView)dataGridViewRow.DataBoundItem).Row;
            if (!(dataRow[StringTable.ra(-1999504297)] is System.DBNull)) {
                int num = System.Convert.ToInt32(dataRow[StringTable.ra(-1999504297)].ToString());
                bool flag = dataRow[StringTable.ra(-1999505131)].ToString().StartsWith(text) || dataRow[StringTable.ra(-1999510779)].ToString().StartsWith(text);
                try {
                    if (this.showOnlyErrors) {
                        // A bound grid will not hide the row holding the current cell, so the
                        // current cell is cleared before that row is hidden. Any remaining failure
                        // is logged per row and the loop continues.
                        if (this.dataGridView.CurrentCell != null && dataGridViewRow.Index == this.dataGridView.CurrentCell.RowIndex) {
                            this.dataGridView.CurrentCell = null;
                        }
                        dataGridViewRow.Visible = (num != 0 | flag);
                    } else {
                        if (!dataGridViewRow.Visible) {
                            dataGridViewRow.Visible = true;
                        }
                    }
                } catch (System.Exception ex) {
                    ErrorLogger.Log(ex.Message);
                }
            }
        }
        this.bindingSource.RaiseListChangedEvents = true;
        this.dataGridView.Refresh();
    }
    /// <summary>
    /// Disposes the designer container, which owns the binding source and both tooltips.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null) {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Lays out the controls and wires the designer events (cell click, mouse down, buttons, tree
    /// box, configuration list, form load, closing and resize). The grid starts read-only and the
    /// calculation list starts with designer items; the constructor replaces both. The cancel
    /// button also acts as the form's CancelButton.
    /// </summary>
    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.dataGridView = new System.Windows.Forms.DataGridView();
        this.applyButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.regionLabel = new System.Windows.Forms.Label();
        this.productLabel = new System.Windows.Forms.Label();
        this.productComboBox = new CellComboBox();
        this.selectAllCheckBox = new System.Windows.Forms.CheckBox();
        this.regionTreeBox = new ComboTreeBox();
        this.hiddenComboBox = new System.Windows.Forms.ComboBox();
        this.editConfigButton = new System.Windows.Forms.Button();
        this.configComboBox = new System.Windows.Forms.ComboBox();
        this.configLabel = new System.Windows.Forms.Label();
        this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
        this.rowCountLabel = new System.Windows.Forms.Label();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.editCalcMethodButton = new System.Windows.Forms.Button();
        this.productInfoButton = new System.Windows.Forms.Button();
        this.logoPictureBox = new System.Windows.Forms.PictureBox();
        this.reloadButton = new System.Windows.Forms.Button();
        this.calcMethodLabel = new System.Windows.Forms.Label();
        this.calcMethodComboBox = new CellComboBox();
        this.dropDownToolTip = new System.Windows.Forms.ToolTip(this.components);
        this.autoFixButton = new System.Windows.Forms.Button();
        this.manualFixButton = new System.Windows.Forms.Button();
        this.hiddenButton = new System.Windows.Forms.Button();
        this.filterErrorsButton = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)this.dataGridView).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.bindingSource).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.logoPictureBox).BeginInit();
        base.SuspendLayout();
        this.dataGridView.AllowUserToAddRows = false;
        this.dataGridView.AllowUserToDeleteRows = false;
        this.dataGridView.AllowUserToResizeRows = false;
        this.dataGridView.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Control;
        this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridView.Location = new System.Drawing.Point(12, 95);
        this.dataGridView.Name = StringTable.ra(-1999507905);
        this.dataGridView.ReadOnly = true;
        this.dataGridView.Size = new System.Drawing.Size(960, 270);
        this.dataGridView.TabIndex = 0;
        this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellClick);
        this.dataGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnGridMouseDown);
        this.applyButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.applyButton.Location = new System.Drawing.Point(824, 371);
        this.applyButton.Name = StringTable.ra(-1999509037);
        this.applyButton.Size = new System.Drawing.Size(148, 23);
        this.applyButton.TabIndex = 1;
        this.applyButton.Text = StringTable.ra(-1999527902);
        this.applyButton.UseVisualStyleBackColor = true;
        this.applyButton.Click += new System.EventHandler(this.OnApplyClick);
        this.cancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(670, 371);
        this.cancelButton.Name = StringTable.ra(-1999526717);
        this.cancelButton.Size = new System.Drawing.Size(148, 23);
        this.cancelButton.TabIndex = 2;
        this.cancelButton.Text = StringTable.ra(-1999527811);
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
        this.regionLabel.AutoSize = true;
        this.regionLabel.Location = new System.Drawing.Point(12, 16);
        this.regionLabel.Name = StringTable.ra(-1999509023);
        this.regionLabel.Size = new System.Drawing.Size(41, 13);
        this.regionLabel.TabIndex = 3;
        this.regionLabel.Text = StringTable.ra(-1999509001);
        this.productLabel.AutoSize = true;
        this.productLabel.Location = new System.Drawing.Point(403, 43);
        this.productLabel.Name = StringTable.ra(-1999509120);
        this.productLabel.Size = new System.Drawing.Size(73, 13);
        this.productLabel.TabIndex = 3;
        this.productLabel.Text = StringTable.ra(-1999509095);
        this.productComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.productComboBox.FormattingEnabled = true;
        this.productComboBox.Location = new System.Drawing.Point(512, 40);
        this.productComboBox.Name = StringTable.ra(-1999509070);
        this.productComboBox.Size = new System.Drawing.Size(203, 21);
        this.productComboBox.TabIndex = 4;
        this.selectAllCheckBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
        this.selectAllCheckBox.AutoSize = true;
        this.selectAllCheckBox.Location = new System.Drawing.Point(19, 375);
        this.selectAllCheckBox.Name = StringTable.ra(-1999509173);
        this.selectAllCheckBox.Size = new System.Drawing.Size(151, 17);
        this.selectAllCheckBox.TabIndex = 5;
        this.selectAllCheckBox.Text = StringTable.ra(-1999527879);
        this.toolTip.SetToolTip(this.selectAllCheckBox, StringTable.ra(-1999527879));
        this.selectAllCheckBox.UseVisualStyleBackColor = true;
        this.selectAllCheckBox.CheckedChanged += new System.EventHandler(this.OnSelectAllChanged);
        this.regionTreeBox.DropDownHeight = 200;
        this.regionTreeBox.DroppedDown = false;
        this.regionTreeBox.Location = new System.Drawing.Point(96, 12);
        this.regionTreeBox.Name = StringTable.ra(-1999509147);
        this.regionTreeBox.NullValue = StringTable.ra(-1999527562);
        this.regionTreeBox.SelectedNode = null;
        this.regionTreeBox.Size = new System.Drawing.Size(619, 21);
        this.regionTreeBox.TabIndex = 5;
        this.toolTip.SetToolTip(this.regionTreeBox, StringTable.ra(-1999509236));
        this.regionTreeBox.SelectedNodeChanged += new System.EventHandler(this.OnRegionNodeChanged);
        this.regionTreeBox.DropDownClosed += new System.EventHandler(this.OnRegionDropDownClosed);
        this.hiddenComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.hiddenComboBox.FormattingEnabled = true;
        this.hiddenComboBox.Location = new System.Drawing.Point(784, 169);
        this.hiddenComboBox.Name = StringTable.ra(-1999509192);
        this.hiddenComboBox.Size = new System.Drawing.Size(55, 21);
        this.hiddenComboBox.TabIndex = 4;
        this.hiddenComboBox.Visible = false;
        this.editConfigButton.Image = (System.Drawing.Image)componentResourceManager.GetObject(StringTable.ra(-1999509288));
        this.editConfigButton.Location = new System.Drawing.Point(356, 39);
        this.editConfigButton.Name = StringTable.ra(-1999509252);
        this.editConfigButton.Size = new System.Drawing.Size(26, 23);
        this.editConfigButton.TabIndex = 7;
        this.toolTip.SetToolTip(this.editConfigButton, StringTable.ra(-1999527014));
        this.editConfigButton.UseVisualStyleBackColor = true;
        this.editConfigButton.Click += new System.EventHandler(this.OnEditConfigClick);
        this.configComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.configComboBox.FormattingEnabled = true;
        this.configComboBox.Items.AddRange(new object[] {
            StringTable.ra(-1999505102)
        });
        this.configComboBox.Location = new System.Drawing.Point(121, 40);
        this.configComboBox.Name = StringTable.ra(-1999526634);
        this.configComboBox.Size = new System.Drawing.Size(233, 21);
        this.configComboBox.TabIndex = 6;
        this.configComboBox.SelectedIndexChanged += new System.EventHandler(this.OnConfigChanged);
        this.configLabel.AutoSize = true;
        this.configLabel.Location = new System.Drawing.Point(12, 43);
        this.configLabel.Name = StringTable.ra(-1999509346);
        this.configLabel.Size = new System.Drawing.Size(69, 13);
        this.configLabel.TabIndex = 3;
        this.configLabel.Text = StringTable.ra(-1999509321);
        this.rowCountLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
        this.rowCountLabel.AutoSize = true;
        this.rowCountLabel.Location = new System.Drawing.Point(246, 376);
        this.rowCountLabel.Name = StringTable.ra(-1999509429);
        this.rowCountLabel.Size = new System.Drawing.Size(35, 13);
        this.rowCountLabel.TabIndex = 10;
        this.rowCountLabel.Text = StringTable.ra(-1999528993);
        this.rowCountLabel.Visible = false;
        this.toolTip.AutoPopDelay = 65000;
        this.toolTip.InitialDelay = 100;
        this.toolTip.ReshowDelay = 100;
        this.toolTip.ShowAlways = true;
        this.editCalcMethodButton.Enabled = false;
        this.editCalcMethodButton.Image = (System.Drawing.Image)componentResourceManager.GetObject(StringTable.ra(-1999508905));
        this.editCalcMethodButton.Location = new System.Drawing.Point(632, 66);
        this.editCalcMethodButton.Name = StringTable.ra(-1999508880);
        this.editCalcMethodButton.Size = new System.Drawing.Size(26, 23);
        this.editCalcMethodButton.TabIndex = 19;
        this.toolTip.SetToolTip(this.editCalcMethodButton, StringTable.ra(-1999508681));
        this.editCalcMethodButton.UseVisualStyleBackColor = true;
        this.productInfoButton.Image = (System.Drawing.Image)componentResourceManager.GetObject(StringTable.ra(-1999509413));
        this.productInfoButton.Location = new System.Drawing.Point(717, 39);
        this.productInfoButton.Name = StringTable.ra(-1999509387);
        this.productInfoButton.Size = new System.Drawing.Size(26, 23);
        this.productInfoButton.TabIndex = 7;
        this.productInfoButton.UseVisualStyleBackColor = true;
        this.productInfoButton.Click += new System.EventHandler(this.OnProductInfoClick);
        this.logoPictureBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.logoPictureBox.Image = (System.Drawing.Image)componentResourceManager.GetObject(StringTable.ra(-1999509491));
        this.logoPictureBox.Location = new System.Drawing.Point(773, 12);
        this.logoPictureBox.Margin = new System.Windows.Forms.Padding(0);
        this.logoPictureBox.Name = StringTable.ra(-1999509467);
        this.logoPictureBox.Size = new System.Drawing.Size(199, 49);
        this.logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.logoPictureBox.TabIndex = 6;
        this.logoPictureBox.TabStop = false;
        this.reloadButton.Image = (System.Drawing.Image)componentResourceManager.GetObject(StringTable.ra(-1999509445));
        this.reloadButton.Location = new System.Drawing.Point(717, 11);
        this.reloadButton.Name = StringTable.ra(-1999508524);
        this.reloadButton.Size = new System.Drawing.Size(26, 23);
        this.reloadButton.TabIndex = 12;
        this.reloadButton.UseVisualStyleBackColor = true;
        this.reloadButton.Click += new System.EventHandler(this.OnReloadClick);
        this.calcMethodLabel.AutoSize = true;
        this.calcMethodLabel.Location = new System.Drawing.Point(12, 71);
        this.calcMethodLabel.Name = StringTable.ra(-1999532790);
        this.calcMethodLabel.Size = new System.Drawing.Size(110, 13);
        this.calcMethodLabel.TabIndex = 14;
        this.calcMethodLabel.Text = StringTable.ra(-1999531236);
        this.calcMethodComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.calcMethodComboBox.FormattingEnabled = true;
        this.calcMethodComboBox.Items.AddRange(new object[] {
            StringTable.ra(-1999508981),
            StringTable.ra(-1999508958),
            StringTable.ra(-1999508846)
        });
        this.calcMethodComboBox.Location = new System.Drawing.Point(182, 67);
        this.calcMethodComboBox.Name = StringTable.ra(-1999508939);
        this.calcMethodComboBox.Size = new System.Drawing.Size(448, 21);
        this.calcMethodComboBox.TabIndex = 18;
        this.autoFixButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.autoFixButton.Location = new System.Drawing.Point(546, 371);
        this.autoFixButton.Name = StringTable.ra(-1999508497);
        this.autoFixButton.Size = new System.Drawing.Size(67, 23);
        this.autoFixButton.TabIndex = 20;
        this.autoFixButton.Text = StringTable.ra(-1999528940);
        this.autoFixButton.UseVisualStyleBackColor = true;
        this.autoFixButton.Click += new System.EventHandler(this.OnAutoFixClick);
        this.manualFixButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.manualFixButton.Image = (System.Drawing.Image)componentResourceManager.GetObject(StringTable.ra(-1999508605));
        this.manualFixButton.Location = new System.Drawing.Point(615, 371);
        this.manualFixButton.Name = StringTable.ra(-1999508578);
        this.manualFixButton.Size = new System.Drawing.Size(26, 23);
        this.manualFixButton.TabIndex = 19;
        this.manualFixButton.UseVisualStyleBackColor = true;
        this.manualFixButton.Click += new System.EventHandler(this.OnManualFixClick);
        this.hiddenButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.hiddenButton.Image = (System.Drawing.Image)componentResourceManager.GetObject(StringTable.ra(-1999508557));
        this.hiddenButton.Location = new System.Drawing.Point(487, 371);
        this.hiddenButton.Name = StringTable.ra(-1999534800);
        this.hiddenButton.Size = new System.Drawing.Size(26, 23);
        this.hiddenButton.TabIndex = 19;
        this.hiddenButton.UseVisualStyleBackColor = true;
        this.hiddenButton.Visible = false;
        this.hiddenButton.Click += new System.EventHandler(this.OnHiddenButtonClick);
        this.filterErrorsButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.filterErrorsButton.Image = (System.Drawing.Image)componentResourceManager.GetObject(StringTable.ra(-1999508660));
        this.filterErrorsButton.Location = new System.Drawing.Point(946, 67);
        this.filterErrorsButton.Name = StringTable.ra(-1999508630);
        this.filterErrorsButton.Size = new System.Drawing.Size(26, 23);
        this.filterErrorsButton.TabIndex = 21;
        this.filterErrorsButton.UseVisualStyleBackColor = true;
        this.filterErrorsButton.Click += new System.EventHandler(this.OnFilterErrorsClick);
        base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.cancelButton;
        base.ClientSize = new System.Drawing.Size(984, 406);
        base.Controls.Add(this.filterErrorsButton);
        base.Controls.Add(this.autoFixButton);
        base.Controls.Add(this.calcMethodComboBox);
        base.Controls.Add(this.hiddenButton);
        base.Controls.Add(this.manualFixButton);
        base.Controls.Add(this.editCalcMethodButton);
        base.Controls.Add(this.calcMethodLabel);
        base.Controls.Add(this.reloadButton);
        base.Controls.Add(this.productComboBox);
        base.Controls.Add(this.productInfoButton);
        base.Controls.Add(this.editConfigButton);
        base.Controls.Add(this.productLabel);
        base.Controls.Add(this.regionTreeBox);
        base.Controls.Add(this.logoPictureBox);
        base.Controls.Add(this.configComboBox);
        base.Controls.Add(this.configLabel);
        base.Controls.Add(this.regionLabel);
        base.Controls.Add(this.rowCountLabel);
        base.Controls.Add(this.selectAllCheckBox);
        base.Controls.Add(this.hiddenComboBox);
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.applyButton);
        base.Controls.Add(this.dataGridView);
        this.MinimumSize = new System.Drawing.Size(1000, 300);
        base.Name = StringTable.ra(-1999514160);
        base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringTable.ra(-1999508716);
        base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnMainFormClosing);
        base.Load += new System.EventHandler(this.OnFormLoad);
        base.Resize += new System.EventHandler(this.OnFormResize);
        ((System.ComponentModel.ISupportInitialize)this.dataGridView).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.bindingSource).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.logoPictureBox).EndInit();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
    private sealed partial class CellEditContext {
        /// <summary>
        /// Filled by OnCellEndEdit and read when its Commit runs through BeginInvoke. CellArgs
        /// keeps the original event data, CurrentCell the edited cell, CellValue its text at the
        /// end of the edit, and ColumnName the column's data property name.
        /// </summary>
        public MainForm Owner;
        public System.Windows.Forms.DataGridViewCellEventArgs CellArgs;
        public System.Windows.Forms.DataGridViewCell CurrentCell;
        public string CellValue;
        public string ColumnName;
    }
}
