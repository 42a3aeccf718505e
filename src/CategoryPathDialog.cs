/*
 * Shows a modal dialog in which the user picks a new category path from a tree built from a source
 * table, and on OK prepares a copy of a current row that carries that path. The caller sets the
 * source table, target table and current row through the setters before showing the form.
 * OnFormLoad fills the ComboTreeBox through PopulateTree and shows the current row's values in
 * read-only boxes. Each change of the selected node re-runs CanAccept to enable or disable OK.
 * OnOkClick rejects a path that already has a match in the target table and keeps the dialog open;
 * otherwise it builds newRow, which the caller reads back through GetNewRow.
 */
using DropDownControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

sealed class CategoryPathDialog : Form
{
    /// <summary>
    /// The source table feeds the tree and must be set before the form loads, because OnFormLoad
    /// passes it straight to PopulateTree.
    /// </summary>
    public DataTable GetSourceTable()
    {
        return sourceTable;
    }
    public void SetSourceTable(DataTable table)
    {
        sourceTable = table;
    }

    /// <summary>
    /// The target table is read only in OnOkClick, where it is searched for a row that already
    /// matches the chosen path.
    /// </summary>
    public DataTable GetTargetTable()
    {
        return targetTable;
    }

    public void SetTargetTable(DataTable table)
    {
        targetTable = table;
    }

    public DataRow GetCurrentRow()
    {
        return currentRow;
    }
    /// <summary>
    /// The current row supplies the four displayed values and is the template for newRow; its own
    /// table also creates newRow.
    /// </summary>
    internal void SetCurrentRow(DataRow row)
    {
        currentRow = row;
    }
    /// <summary>
    /// Stays null until OnOkClick accepts a path. After that it holds a row made by the current
    /// row's table through NewRow, and nothing here adds it to that table.
    /// </summary>
    public DataRow GetNewRow()
    {
        return newRow;
    }
    internal void SetNewRow(DataRow row)
    {
        newRow = row;
    }

    private System.Data.DataTable sourceTable = null;
    private System.Data.DataTable targetTable = null;
    private System.Data.DataRow currentRow;
    private System.Data.DataRow newRow;

    /// <summary>
    /// OKボタン状態設定
    /// </summary>
    private void OnPathChanged(object o, EventArgs n)
    {
        // Runs on every SelectedNodeChanged of the new-path box, so the OK button follows the
        // current selection.
        this.okButton.Enabled = this.CanAccept();
    }

    /// <summary>
    /// フォーム初期化
    /// </summary>
    private void OnFormLoad(object sender, EventArgs e)
    {
        // The current row must already be set, because its indexer is read right after the tree is
        // built.
        PopulateTree(this.GetSourceTable(), this.newPathComboTreeBox);

        // Four columns of the current row are shown read-only; ToString turns a DBNull value into
        // an empty string.
        this.currentPathTextBox.Text = this.GetCurrentRow()[StringTable.ra(-1999536055)].ToString();
        this.firstValueTextBox.Text = this.GetCurrentRow()[StringTable.ra(-1999536033)].ToString();
        this.secondValueTextBox.Text = this.GetCurrentRow()[StringTable.ra(-1999536024)].ToString();
        this.thirdValueTextBox.Text = this.GetCurrentRow()[StringTable.ra(-1999536001)].ToString();

        // Sets the starting OK state, before any SelectedNodeChanged event has fired.
        this.okButton.Enabled = this.CanAccept();
    }

    /// <summary>
    /// ComboTreeNode化
    /// </summary>
    static internal void PopulateTree(DataTable dt, ComboTreeBox comboTreeBox)
    {
        // Keeps the distinct combinations of four columns, in the order listed, so dr[0] to dr[3]
        // below are those columns. Duplicate rows in the source collapse to one entry.
        DataTable tmpDT = dt.DefaultView.ToTable(true, new string[] { StringTable.ra(-1999535666), StringTable.ra(-1999536117), StringTable.ra(-1999536098), StringTable.ra(-1999536084) });
        string key;
        List<string> paths = new List<string>();
        foreach (DataRow dr in tmpDT.Rows)
        {
            // Only the first level is passed through Localizer.Translate, so the tree shows a localized
            // top level while the lower levels keep the raw column text.
            string level1 = Localizer.Translate(dr[0] as string, null);
            // Each level appends the next column to the previous path, using the same separator
            // string that becomes PathSeparator below. Example: a row (X, Y, Z, W) gives X', X's
            // Y, X's Ys Z and X's Ys Zs W, where X' is the translated first column and s is the
            // separator.
            string level2 = level1 + StringTable.ra(-1999535166) + dr[1]?.ToString();
            string level3 = level2 + StringTable.ra(-1999535166) + dr[2]?.ToString();
            string level4 = level3 + StringTable.ra(-1999535166) + dr[3]?.ToString();
            // The Contains checks keep the list unique, so rows that share a prefix add that
            // prefix only once.
            if (!paths.Contains(level1))
                paths.Add(level1);
            if (!paths.Contains(level2))
                paths.Add(level2);
            if (!paths.Contains(level3))
                paths.Add(level3);
            if (!paths.Contains(level4))
                paths.Add(level4);
        }
        // Nodes are created in list order, so the sort decides the order of siblings. Parents need
        // not come first, because the walk below adds any missing ancestor at every level.
        paths.Sort();

        comboTreeBox.PathSeparator = StringTable.ra(-1999535166);
        comboTreeBox.ShowPath = true;
        foreach (string path in paths)
        {
            // RemoveEmptyEntries drops empty segments. A row whose third column is empty gives
            // level3 = level2 plus a trailing separator, which splits into two parts and lands on
            // the level2 node. An empty middle column moves later values up a level, and segments
            // past the fourth are ignored.
            string[] parts = path.Split(new string[] { StringTable.ra(-1999535166) }, StringSplitOptions.RemoveEmptyEntries);
            ComboTreeNodeCollection nodes1 = comboTreeBox.Nodes;
            // key holds the segment text for the current level. It is passed as both ComboTreeNode
            // arguments and then used with ContainsKey and the indexer, so equal segments under
            // one parent share a single node.
            key = parts[0];
            if (!nodes1.ContainsKey(key))
            {
                nodes1.Add(new ComboTreeNode(key, key));
            }
            if (parts.Length >= 2)
            {
                ComboTreeNodeCollection nodes2 = nodes1[key].Nodes;
                key = parts[1];
                if (!nodes2.ContainsKey(key))
                {
                    nodes2.Add(new ComboTreeNode(key, key));
                }
                if (parts.Length >= 3)
                {
                    ComboTreeNodeCollection nodes3 = nodes2[key].Nodes;
                    key = parts[2];
                    if (!nodes3.ContainsKey(key))
                    {
                        nodes3.Add(new ComboTreeNode(key, key));
                    }
                    if (parts.Length >= 4)
                    {
                        ComboTreeNodeCollection nodes4 = nodes3[key].Nodes;
                        key = parts[3];
                        if (!nodes4.ContainsKey(key))
                        {
                            nodes4.Add(new ComboTreeNode(key, key));
                        }
                    }
                }
            }
        }
        comboTreeBox.ExpandAll();
    }

    /// <summary>
    /// Builds the new row only when no row in the target table already matches the normalized key
    /// of the selected path.
    /// </summary>
    private void OnOkClick(object q, EventArgs r)
    {
        string path = this.newPathComboTreeBox.Path;
        string suffix = RegionModel.TrimKeyPrefix(path);
        string group;
        string[] parts;
        // The filter is formatted from the normalized key, and any match in the target table
        // counts as a duplicate.
        string key = RegionModel.NormalizeKey(path, null);
        string filter = string.Format(StringTable.ra(-1999535160), key);

        if (this.GetTargetTable().Select(filter).Length != 0)
        {
            System.Windows.Forms.MessageBox.Show(string.Format(Localizer.Translate(StringTable.ra(-1999535126), null) + StringTable.ra(-1999535197), path), string.Empty, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            // okButton has DialogResult.OK, so setting DialogResult back to None here keeps the
            // dialog open after the message. newRow is left untouched in this case.
            this.DialogResult = System.Windows.Forms.DialogResult.None;
            return;
        }
        else
        {
            // The new row comes from the current row's table and starts as a full copy of its
            // values through ItemArray. Only the four columns assigned below differ from the
            // current row.
            SetNewRow(this.GetCurrentRow().Table.NewRow());
            GetNewRow().ItemArray = this.GetCurrentRow().ItemArray;
            string currentGroup = this.GetCurrentRow()[StringTable.ra(-1999535188)].ToString();
            // Keeps the first four characters of the code column as a prefix, so that value needs
            // at least four characters for Substring to succeed.
            string codePrefix = this.GetCurrentRow()[StringTable.ra(-1999535253)].ToString().Substring(0, 4);

            // Only the first two segments of the current group are kept, and the suffix is
            // appended when it is not empty. Example: segments G1, G2, G3 with suffix S become G1
            // s G2 s S, where s is the separator. The group needs at least two segments for
            // parts[1].
            parts = currentGroup.Split(new string[] { StringTable.ra(-1999535166) }, StringSplitOptions.RemoveEmptyEntries);
            group = parts[0] + StringTable.ra(-1999535166) + parts[1];
            if (!string.IsNullOrEmpty(suffix))
                group = group + StringTable.ra(-1999535166) + suffix;

            this.GetNewRow()[StringTable.ra(-1999535188)] = group;
            this.GetNewRow()[StringTable.ra(-1999536055)] = path;
            // The new code is the four-character prefix followed by the same suffix used in the
            // group. The last column is a flag set to true on every accepted row.
            this.GetNewRow()[StringTable.ra(-1999535253)] = codePrefix + suffix;
            this.GetNewRow()[StringTable.ra(-1999535244)] = true;
        }
    }

    /// <summary>
    /// OKボタンの状態を設定する
    /// </summary>
    private bool CanAccept()
    {
        // OK is refused when the path is empty, when it starts with a fixed prefix string, or when
        // TrimKeyPrefix leaves nothing of it. OnOkClick calls the same TrimKeyPrefix on the same
        // Path to get its suffix.
        string path = this.newPathComboTreeBox.Path;
        if (string.IsNullOrEmpty(path) || path.StartsWith(StringTable.ra(-1999531488)))
        {
            return false;
        }

        if (RegionModel.TrimKeyPrefix(path) == string.Empty)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// components owns the ToolTip created with it, so disposing the container releases it. The
    /// child controls are disposed through base.Dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Holds the components that need disposal; here only the ToolTip is registered with it.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private ComboTreeBox newPathComboTreeBox;
    private Label newPathLabel;
    private Label firstValueLabel;
    private Label secondValueLabel;
    private Label thirdValueLabel;
    private Label currentPathLabel;
    private ComboTreeBox hiddenComboTreeBox;
    private GroupBox currentGroupBox;
    private TextBox thirdValueTextBox;
    private TextBox secondValueTextBox;
    private TextBox firstValueTextBox;
    private Button okButton;
    private Button cancelButton;
    private ToolTip toolTip;
    private TextBox currentPathTextBox;

    /// <summary>
    /// Builds the layout in designer style. The SuspendLayout and ResumeLayout pair around it lets
    /// the controls be positioned in one pass.
    /// </summary>
    public CategoryPathDialog()
    {
        //
        // InitializeComponent
        //
        this.components = new System.ComponentModel.Container();
        this.newPathComboTreeBox = new ComboTreeBox();
        this.newPathLabel = new Label();
        this.firstValueLabel = new Label();
        this.secondValueLabel = new Label();
        this.thirdValueLabel = new Label();
        this.currentPathLabel = new Label();
        this.hiddenComboTreeBox = new ComboTreeBox();
        this.currentGroupBox = new GroupBox();
        this.thirdValueTextBox = new TextBox();
        this.secondValueTextBox = new TextBox();
        this.firstValueTextBox = new TextBox();
        this.okButton = new Button();
        this.cancelButton = new Button();
        this.toolTip = new ToolTip(this.components);
        this.currentPathTextBox = new TextBox();
        this.currentGroupBox.SuspendLayout();
        this.
        SuspendLayout();

        //
        // newPathComboTreeBox
        //
        this.newPathComboTreeBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right));
        this.newPathComboTreeBox.DropDownHeight = 200;
        this.newPathComboTreeBox.DroppedDown = false;
        this.newPathComboTreeBox.Location = new System.Drawing.Point(44, 39);
        this.newPathComboTreeBox.Name = StringTable.ra(-1999535353);
        this.newPathComboTreeBox.NullValue = StringTable.ra(-1999527562);
        this.newPathComboTreeBox.SelectedNode = null;
        this.newPathComboTreeBox.Size = new System.Drawing.Size(675, 0x15);
        this.newPathComboTreeBox.TabIndex = 0x7;

        //
        // newPathLabel
        //
        this.newPathLabel.AutoSize = true;
        this.newPathLabel.Location = new System.Drawing.Point(0x10, 0x12);
        this.newPathLabel.Name = StringTable.ra(-1999535314);
        this.newPathLabel.Size = new System.Drawing.Size(258, 13);
        this.newPathLabel.TabIndex = 6;
        this.newPathLabel.Text = StringTable.ra(-1999535417);

        //
        // firstValueLabel
        //
        this.firstValueLabel.AutoSize = true;
        this.firstValueLabel.Location = new System.Drawing.Point(0x19, 0x1b);
        this.firstValueLabel.Name = StringTable.ra(-1999535363);
        this.firstValueLabel.Size = new System.Drawing.Size(0x27, 13);
        this.firstValueLabel.TabIndex = 8;
        this.firstValueLabel.Text = StringTable.ra(-1999535470);

        //
        // secondValueLabel
        //
        this.secondValueLabel.AutoSize = true;
        this.secondValueLabel.Location = new System.Drawing.Point(25, 56);
        this.secondValueLabel.Name = StringTable.ra(-1999535458);
        this.secondValueLabel.Size = new System.Drawing.Size(0x41, 13);
        this.secondValueLabel.TabIndex = 8;
        this.secondValueLabel.Text = StringTable.ra(-1999535439);

        //
        // thirdValueLabel
        //
        this.thirdValueLabel.AutoSize = true;
        this.thirdValueLabel.Location = new System.Drawing.Point(25, 85);
        this.thirdValueLabel.Name = StringTable.ra(-1999535545);
        this.thirdValueLabel.Size = new System.Drawing.Size(0x1d, 13);
        this.thirdValueLabel.TabIndex = 8;
        this.thirdValueLabel.Text = StringTable.ra(-1999535529);

        //
        // currentPathLabel
        //
        this.currentPathLabel.AutoSize = true;
        this.currentPathLabel.Location = new System.Drawing.Point(0x10, 0x4e);
        this.currentPathLabel.Name = StringTable.ra(-1999535518);
        this.currentPathLabel.Size = new System.Drawing.Size(0x8a, 13);
        this.currentPathLabel.TabIndex = 6;
        this.currentPathLabel.Text = StringTable.ra(-1999535493);

        //
        // hiddenComboTreeBox
        //
        this.hiddenComboTreeBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right));
        this.hiddenComboTreeBox.DropDownHeight = 200;
        this.hiddenComboTreeBox.DroppedDown = false;
        this.hiddenComboTreeBox.Location = new System.Drawing.Point(0x1df, 0x48);
        this.hiddenComboTreeBox.Name = StringTable.ra(-1999535586);
        this.hiddenComboTreeBox.NullValue = StringTable.ra(-1999527562);
        this.hiddenComboTreeBox.SelectedNode = null;
        this.hiddenComboTreeBox.Size = new System.Drawing.Size(0xf0, 0x15);
        this.hiddenComboTreeBox.TabIndex = 0x7;
        // This second tree box is laid out but never shown.
        this.hiddenComboTreeBox.Visible = false;

        //
        // currentGroupBox
        //
        this.currentGroupBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right));
        this.currentGroupBox.Controls.Add(this.thirdValueTextBox);
        this.currentGroupBox.Controls.Add(this.secondValueTextBox);
        this.currentGroupBox.Controls.Add(this.firstValueTextBox);
        this.currentGroupBox.Controls.Add(this.thirdValueLabel);
        this.currentGroupBox.Controls.Add(this.secondValueLabel);
        this.currentGroupBox.Controls.Add(this.firstValueLabel);
        this.currentGroupBox.Location = new System.Drawing.Point(0x13, 0x89);
        this.currentGroupBox.Name = StringTable.ra(-1999529926);
        this.currentGroupBox.Size = new System.Drawing.Size(0x2bd, 0x75);
        this.currentGroupBox.TabIndex = 0x17;
        this.currentGroupBox.TabStop = false;
        this.currentGroupBox.Text = StringTable.ra(-1999532606);

        //
        // thirdValueTextBox
        //
        this.thirdValueTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right));
        this.thirdValueTextBox.Location = new System.Drawing.Point(200, 82);
        this.thirdValueTextBox.Name = StringTable.ra(-1999532587);
        this.thirdValueTextBox.ReadOnly = true;
        this.thirdValueTextBox.Size = new System.Drawing.Size(491, 20);
        this.thirdValueTextBox.TabIndex = 0x15;

        //
        // secondValueTextBox
        //
        this.secondValueTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right));
        this.secondValueTextBox.Location = new System.Drawing.Point(200, 53);
        this.secondValueTextBox.Name = StringTable.ra(-1999532570);
        this.secondValueTextBox.ReadOnly = true;
        this.secondValueTextBox.Size = new System.Drawing.Size(491, 20);
        this.secondValueTextBox.TabIndex = 0x15;

        //
        // firstValueTextBox
        //
        this.firstValueTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)
                    | AnchorStyles.Right));
        this.firstValueTextBox.Location = new System.Drawing.Point(200, 24);
        this.firstValueTextBox.Name = StringTable.ra(-1999532557);
        this.firstValueTextBox.ReadOnly = true;
        this.firstValueTextBox.Size = new System.Drawing.Size(491, 20);
        this.firstValueTextBox.TabIndex = 21;

        //
        // okButton
        //
        this.okButton.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
        // DialogResult.OK makes a click close the dialog, unless OnOkClick resets DialogResult to
        // None.
        this.okButton.DialogResult = DialogResult.OK;
        this.okButton.Location = new System.Drawing.Point(554, 261);
        this.okButton.Name = StringTable.ra(-1999521756);
        this.okButton.Size = new System.Drawing.Size(0x4b, 0x17);
        this.okButton.TabIndex = 0x18;
        this.okButton.Text = StringTable.ra(-1999526562);
        this.okButton.UseVisualStyleBackColor = true;
        this.okButton.Click += new EventHandler(this.OnOkClick);

        //
        // cancelButton
        //
        this.cancelButton.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
        // Cancel closes the dialog without running OnOkClick, so newRow keeps whatever value it
        // had before.
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(635, 261);
        this.cancelButton.Name = StringTable.ra(-1999529131);
        this.cancelButton.Size = new System.Drawing.Size(0x4b, 0x17);
        this.cancelButton.TabIndex = 0x19;
        this.cancelButton.Text = StringTable.ra(-1999526553);
        this.cancelButton.UseVisualStyleBackColor = true;

        //
        // currentPathTextBox
        //
        this.currentPathTextBox.Location = new System.Drawing.Point(44, 99);
        this.currentPathTextBox.Name = StringTable.ra(-1999532547);
        this.currentPathTextBox.ReadOnly = true;
        this.currentPathTextBox.Size = new System.Drawing.Size(675, 20);
        this.currentPathTextBox.TabIndex = 0x1a;

        //
        // CategoryPathDialog
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(731, 296);
        this.Controls.Add(this.currentPathTextBox);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.currentGroupBox);
        this.Controls.Add(this.hiddenComboTreeBox);
        this.Controls.Add(this.currentPathLabel);
        this.Controls.Add(this.newPathComboTreeBox);
        this.Controls.Add(this.newPathLabel);
        this.Name = StringTable.ra(-1999532649);
        this.Text = StringTable.ra(-1999532615);
        this.Load += new EventHandler(this.OnFormLoad);
        this.currentGroupBox.ResumeLayout(false);
        this.currentGroupBox.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

        // An optional icon file under the application path; if it is not there, the form keeps its
        // default icon.
        string sourceDirectory = Path.Combine(AppState.ApplicationPath, StringTable.ra(-1999535834));
        if (File.Exists(sourceDirectory))
        {
            Image img = Image.FromFile(sourceDirectory);
            // GetHicon creates a native icon handle from the bitmap, and Icon.FromHandle wraps
            // that handle.
            this.Icon = Icon.FromHandle(((Bitmap)img).GetHicon());
        }
        this.StartPosition = FormStartPosition.CenterParent;

        // Hooked after the layout is built, so each selection change re-runs CanAccept through
        // OnPathChanged.
        newPathComboTreeBox.SelectedNodeChanged += new EventHandler(OnPathChanged);

        // Localized texts are applied last, replacing the texts set during layout for the form
        // title, the two labels, the group box and the cancel button.
        this.Text = Localizer.Translate(StringTable.ra(-1999535813), null);
        newPathLabel.Text = Localizer.Translate(StringTable.ra(-1999535901), null);
        currentPathLabel.Text = Localizer.Translate(StringTable.ra(-1999535979), null);
        currentGroupBox.Text = Localizer.Translate(StringTable.ra(-1999535945), null);
        cancelButton.Text = Localizer.Translate(StringTable.ra(-1999526553), null);
    }
}
