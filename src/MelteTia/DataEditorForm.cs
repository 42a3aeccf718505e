/*
 * Lets the user edit a flat DataTable of rows grouped by four level columns: picking a path in the
 * tree drop-down copies the matching rows of the main table into a separate filtered table, binds
 * the grid to it and hides the level columns. Choosing a product recalculates every row whose
 * selection flag is set through the region model, and the grid then colours cells from each row's
 * status, error-column list and calculated values. Cell edits pass through `OnCellBeginEdit`,
 * `OnCellValidating` and `OnCellEndEdit`, which queues a commit that updates bit flags,
 * recalculates the row and copies the value to sibling rows. Apply copies accepted rows back into
 * the main table by id. Bulk row changes are wrapped in `bindingSource.RaiseListChangedEvents =
 * false` and end with a grid refresh.
 */
using DropDownControls;
using MelteTia.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MelteTia
{
	internal sealed partial class DataEditorForm : Form
	{
		/// <summary>
		/// The full table. `LoadData` binds it first, `ShowPath` binds it again for paths that
		/// start with the `StringTable.ra(-1999528805)` marker, and `CopyResultsToMainTable` writes
		/// applied results into it.
		/// </summary>
		private DataTable mainTable;

		/// <summary>
		/// Copy of the main-table rows matching the current path, built by `FilterByPath`. Edits
		/// change only this copy until Apply. While it is null, `OnCellClick`,
		/// `ApplySelectionToRows` and `RecalculateRows` do nothing.
		/// </summary>
		private DataTable filteredTable;

		/// <summary>
		/// Read only by `OnRegionConfigClick`, which hands it to the region editor.
		/// </summary>
		private DataTable sourceTable;

		/// <summary>
		/// Column names that `UpdateColumnVisibility` hides: the base list, plus the level columns
		/// of the current path once `FilterByPath` has run.
		/// </summary>
		private string[] hiddenColumns;

		/// <summary>
		/// Mode passed to `AutoResizeColumns` after binding and after a product change. The
		/// constructor sets it to None.
		/// </summary>
		private DataGridViewAutoSizeColumnsMode autoSizeMode;

		/// <summary>
		/// Header titles passed to `GridColumnHelper.ApplyColumnHeaders` by `ApplyGridLayout`. Null
		/// until `SetColumnTitles` is called.
		/// </summary>
		private Dictionary<string, string> columnTitles;

		/// <summary>
		/// When true, `ApplySelectionToRows` also sets the selection flag on rows whose check
		/// column is not blank. It mirrors the show-all check box.
		/// </summary>
		private bool showAllRows;

		/// <summary>
		/// Drop-down list hosted inside the grid and placed over a size cell while that cell is
		/// edited. Its `Tag` holds one of two marker strings, and `OnCellEndEdit` reads it to tell
		/// whether the list was used.
		/// </summary>
		private ComboBox cellEditorCombo;

		/// <summary>
		/// Toggled by the issues filter button. `ShowPath` resets it to false, because rebinding
		/// makes every row visible again.
		/// </summary>
		private bool showOnlyIssues;

		/// <summary>
		/// Set when the tree selection changes and cleared when the drop-down closes, so the grid
		/// reloads once per closing rather than once per node change.
		/// </summary>
		private bool pathChanged;

		/// <summary>
		/// Full path text of the selected tree node, or the tree's `NullValue` text when no node is
		/// selected.
		/// </summary>
		private string selectedPath;

		/// <summary>
		/// Created lazily in `OnCellFormatting` from the grid's default font, then reused for every
		/// later cell.
		/// </summary>
		private Font italicFont;

		private Font strikeFont;

		/// <summary>
		/// Cell text captured before an edit starts. `OnCellEndEdit` compares the new text against
		/// it, and `CommitCellValue` writes it back when the new input does not parse.
		/// </summary>
		private string originalCellValue;

		private IContainer components;

		private DataGridView dataGrid;

		private Button applyButton;

		private Button closeButton;

		private Label pathLabel;

		private Label productLabel;

		/// <summary>
		/// Items 0 and 1 are the two translated fixed entries added by `FillProductCombo`. The
		/// remaining items are product names for the current path.
		/// </summary>
		private CellComboBox productCombo;

		private CheckBox showAllCheckBox;

		private ComboTreeBox pathTree;

		/// <summary>
		/// Shared by the grid and whichever table view is bound. Bulk updates turn off its
		/// list-changed events so the grid does not redraw once per row.
		/// </summary>
		private BindingSource bindingSource;

		private Button regionConfigButton;

		private ComboBox regionConfigCombo;

		private ComboBox hiddenCombo;

		private Label rowCountLabel;

		private ToolTip toolTip;

		private Label regionConfigLabel;

		private Button infoButton;

		private PictureBox logoPictureBox;

		private Button reloadButton;

		/// <summary>
		/// Shown only for items under the pointer in the open product list, separate from
		/// `toolTip`.
		/// </summary>
		private ToolTip productToolTip;

		private Button autoFixButton;

		private Button autoFixCellButton;

		private Button hiddenButton;

		private Button issuesFilterButton;

		/// <summary>
		/// Replaced in the constructor by translated text plus a suffix. Product cells that start
		/// with it are drawn red, and such rows are skipped on Apply.
		/// </summary>
		private string missingMarker = StringTable.ra(-1999511400);

		/// <summary>
		/// Replaced in the constructor by translated text plus the same suffix. `UpdateRowError`
		/// writes status text with this prefix, and `HasErrors` and the red styling look for it.
		/// </summary>
		private string errorMarker = StringTable.ra(-1999511382);

		/// <summary>
		/// Set from a row column through `RegionModel.ExtractUnitPrefix` when a dimension edit or a
		/// single-cell auto-fix starts.
		/// </summary>
		private string unitPrefix = string.Empty;

		/// <summary>
		/// Grid rows that were selected at mouse-down, before the click changes the selection.
		/// `OnCellClick` applies a check-box toggle to all of them, then replaces the list with a
		/// new empty one.
		/// </summary>
		private List<int> selectedRowIndices = new List<int>();

		/// <summary>
		/// Column names that stay hidden for every path. `FilterByPath` copies them and appends the
		/// level columns.
		/// </summary>
		private List<string> baseHiddenColumns = new List<string>();

		/// <summary>
		/// Translates captions and tool tips, wires the grid events that the designer code does not
		/// wire, and starts with no tables and the selector controls disabled until `OnLoad` shows
		/// a path.
		/// </summary>
		public DataEditorForm()
		{
			this.InitializeComponent();
			this.rowCountLabel.Text = string.Empty;
			// The window icon is taken from a file next to the application, and only when that
			// file exists.
			string iconPath = Path.Combine(AppState.ApplicationPath, StringTable.ra(-1999535834));
			if (File.Exists(iconPath))
			{
				Image image = Image.FromFile(iconPath);
				base.Icon = Icon.FromHandle(((Bitmap)image).GetHicon());
			}
			// Both markers are the translated word plus the suffix `StringTable.ra(-1999520422)`.
			// `HasMissingProducts` and `HasErrors` build the same prefixes again.
			this.missingMarker = Localizer.Translate(StringTable.ra(-1999524452), null) + StringTable.ra(-1999520422);
			this.errorMarker = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999520422);
			this.regionConfigLabel.Text = Localizer.Translate(this.regionConfigLabel.Text, null);
			this.pathLabel.Text = Localizer.Translate(this.pathLabel.Text, null);
			this.productLabel.Text = Localizer.Translate(StringTable.ra(-1999527611), null);
			this.showAllCheckBox.Text = Localizer.Translate(StringTable.ra(-1999527879), null);
			this.toolTip.SetToolTip(this.showAllCheckBox, Localizer.Translate(StringTable.ra(-1999527879), null));
			this.closeButton.Text = Localizer.Translate(StringTable.ra(-1999527811), null);
			this.applyButton.Text = Localizer.Translate(StringTable.ra(-1999527902), null);
			this.Text = Localizer.Translate(StringTable.ra(-1999527773), null);
			this.toolTip.SetToolTip(this.regionConfigButton, Localizer.Translate(StringTable.ra(-1999527014), null));
			this.pathTree.NullValue = Localizer.Translate(StringTable.ra(-1999527562), null);
			this.toolTip.SetToolTip(this.reloadButton, Localizer.Translate(StringTable.ra(-1999511366), null));
			this.toolTip.SetToolTip(this.autoFixButton, Localizer.Translate(StringTable.ra(-1999511460), null));
			this.toolTip.SetToolTip(this.autoFixCellButton, Localizer.Translate(StringTable.ra(-1999511540), null));
			this.toolTip.SetToolTip(this.hiddenButton, Localizer.Translate(StringTable.ra(-1999510578), null));
			this.toolTip.SetToolTip(this.issuesFilterButton, Localizer.Translate(StringTable.ra(-1999510655), null));
			this.dataGrid.DataBindingComplete += this.OnDataBindingComplete;
			this.productCombo.SelectedIndexChanged += this.OnProductChanged;
			this.productCombo.AddHoverHandler(new CellComboBox.DropDownHandler(this.OnProductHover));
			// Initial state: no tables, only the base hidden columns, no column auto-sizing, and
			// selector controls disabled until `RefreshProducts` enables them.
			this.SetMainTable(null);
			this.SetFilteredTable(null);
			this.SetHiddenColumns(this.GetBaseHiddenColumns().ToArray());
			this.SetAutoSizeMode(DataGridViewAutoSizeColumnsMode.None);
			this.SetControlsEnabled(false);
			// The tree drop-down is as tall as the form.
			this.pathTree.DropDownHeight = base.Height;
			// The editor list is added to the grid's own controls so it can be positioned over a
			// cell inside the grid. It stays hidden until a size cell is edited.
			this.cellEditorCombo = new ComboBox();
			this.cellEditorCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cellEditorCombo.Visible = false;
			this.dataGrid.Controls.Add(this.cellEditorCombo);
			this.dataGrid.CellBeginEdit += this.OnCellBeginEdit;
			this.dataGrid.CellValidating += this.OnCellValidating;
			this.dataGrid.CellEndEdit += this.OnCellEndEdit;
			this.dataGrid.CellFormatting += this.OnCellFormatting;
			this.dataGrid.CellToolTipTextNeeded += this.OnCellToolTipTextNeeded;
			// The overlay is not stored in a field. It is constructed with the grid, the editor
			// list and the logo picture box.
			new CellEditorOverlay(this.dataGrid, this.cellEditorCombo, this.logoPictureBox, null);
			this.dataGrid.Resize += this.OnGridResize;
			// This overrides the designer's `ReadOnly = true`. Editing is still limited, because
			// `OnCellBeginEdit` cancels every edit that does not meet its conditions.
			this.dataGrid.ReadOnly = false;
			this.dataGrid.Sorted += this.OnGridSorted;
			this.dataGrid.AllowUserToResizeRows = false;
			this.dataGrid.SelectionChanged += this.OnSelectionChanged;
			// Stays disabled until `ShowPath` enables it for a path that does not start with the
			// marker.
			this.reloadButton.Enabled = false;
		}

		internal DataTable GetMainTable()
		{
			return this.mainTable;
		}

		internal void SetMainTable(DataTable table)
		{
			this.mainTable = table;
		}

		internal DataTable GetFilteredTable()
		{
			return this.filteredTable;
		}

		internal void SetFilteredTable(DataTable table)
		{
			this.filteredTable = table;
		}

		internal DataTable GetSourceTable()
		{
			return this.sourceTable;
		}

		internal void SetSourceTable(DataTable table)
		{
			this.sourceTable = table;
		}

		internal string[] GetHiddenColumns()
		{
			return this.hiddenColumns;
		}

		internal void SetHiddenColumns(string[] columns)
		{
			this.hiddenColumns = columns;
		}

		internal DataGridViewAutoSizeColumnsMode GetAutoSizeMode()
		{
			return this.autoSizeMode;
		}

		internal void SetAutoSizeMode(DataGridViewAutoSizeColumnsMode mode)
		{
			this.autoSizeMode = mode;
		}

		internal Dictionary<string, string> GetColumnTitles()
		{
			return this.columnTitles;
		}

		internal void SetColumnTitles(Dictionary<string, string> titles)
		{
			this.columnTitles = titles;
		}

		public bool GetShowAllRows()
		{
			return this.showAllRows;
		}

		private void SetShowAllRows(bool value)
		{
			this.showAllRows = value;
		}

		/// <summary>
		/// Joins the node's path with the same separator `BuildPathTree` uses, so `FilterByPath`
		/// can split it back into up to four levels.
		/// </summary>
		private void UpdateSelectedPath()
		{
			if (this.pathTree.SelectedNode != null)
			{
				this.selectedPath = this.pathTree.SelectedNode.GetFullPath(StringTable.ra(-1999535166), false);
				return;
			}
			this.selectedPath = this.pathTree.NullValue;
		}

		private string GetSelectedPath()
		{
			return this.selectedPath;
		}

		/// <summary>
		/// Shows a tip only while the list is dropped down and the pointer is below the combo box
		/// itself. The tip is moved down by the item height so it does not cover the hovered item.
		/// A negative index, a pointer outside the list or a null tip hides it.
		/// </summary>
		private void OnProductHover(object sender, CellComboBox.DropDownEventArgs e)
		{
			ComboBox combo = sender as ComboBox;
			if (e.GetIndex() < 0 || e.IsOutside())
			{
				this.productToolTip.Hide(combo);
				return;
			}
			string tip = this.GetProductTooltip(combo.Items[e.GetIndex()]);
			if (tip == null)
			{
				this.productToolTip.Hide(combo);
				return;
			}
			Point point = combo.PointToClient(Control.MousePosition);
			if (combo.DroppedDown && point.Y > combo.Height)
			{
				this.productToolTip.Show(tip, combo, point.X, point.Y + e.GetBounds().Height);
				return;
			}
			this.productToolTip.Hide(combo);
		}

		/// <summary>
		/// An item starting with the translated second fixed entry gets a formatted message naming
		/// the current region configuration. Any other item text is passed to `BuildProductsText`
		/// together with a `Graphics` for this form.
		/// </summary>
		private string GetProductTooltip(object item)
		{
			string name = item.ToString();
			if (name.StartsWith(Localizer.Translate(StringTable.ra(-1999527690), null)))
			{
				return string.Format(Localizer.Translate(StringTable.ra(-1999527276), null), this.regionConfigCombo.SelectedItem);
			}
			return AppState.GetRegionModel().BuildProductsText(name, Graphics.FromHwnd(base.Handle));
		}

		/// <summary>
		/// Moves focus from the grid to the logo picture box each time the grid is resized.
		/// </summary>
		private void OnGridResize(object sender, EventArgs e)
		{
			this.logoPictureBox.Focus();
		}

		/// <summary>
		/// Styles one cell per call. Exactly one branch applies per column, and every branch sets
		/// the colour back to the default when its condition fails, because cell styles are reused
		/// as rows scroll.
		/// </summary>
		private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			DataGridViewColumn column = this.dataGrid.Columns[e.ColumnIndex];
			if (this.italicFont == null)
			{
				this.italicFont = new Font(this.dataGrid.DefaultCellStyle.Font, FontStyle.Italic);
			}
			if (this.strikeFont == null)
			{
				this.strikeFont = new Font(this.dataGrid.DefaultCellStyle.Font, FontStyle.Italic | FontStyle.Strikeout);
			}
			// The error-column list holds pipe-separated column names. `A|B` gives two entries,
			// and DBNull or blank gives null.
			string[] errorColumns = null;
			DataRow row = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
			if (!(row[StringTable.ra(-1999535678)] is DBNull) && row[StringTable.ra(-1999535678)].ToString().Trim() != string.Empty)
			{
				errorColumns = row[StringTable.ra(-1999535678)].ToString().Split(new char[] { '|' });
			}
			// This column colours the whole row: Lavender when the selection flag is true, the
			// grid default otherwise. It returns before any per-cell style is set.
			if (column.Name.Equals(StringTable.ra(-1999504992)))
			{
				DataRow selectedRow = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
				if (!(selectedRow[StringTable.ra(-1999510619)] is DBNull) && Convert.ToBoolean(selectedRow[StringTable.ra(-1999510619)]))
				{
					this.dataGrid.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Lavender;
					return;
				}
				this.dataGrid.Rows[e.RowIndex].DefaultCellStyle.BackColor = this.dataGrid.DefaultCellStyle.BackColor;
				return;
			}
			if (column.DataPropertyName.Equals(StringTable.ra(-1999507344)))
			{
				if (e.Value.ToString().StartsWith(this.missingMarker))
				{
					e.CellStyle.ForeColor = Color.Red;
					return;
				}
				e.CellStyle.ForeColor = this.dataGrid.DefaultCellStyle.ForeColor;
				return;
			}
			if (column.DataPropertyName.Equals(StringTable.ra(-1999505131)))
			{
				if (e.Value.ToString().StartsWith(this.errorMarker))
				{
					e.CellStyle.ForeColor = Color.Red;
					return;
				}
				e.CellStyle.ForeColor = this.dataGrid.DefaultCellStyle.ForeColor;
				return;
			}
			// Each of the two dimension columns is drawn navy italic when its text differs from
			// its companion column `StringTable.ra(-1999510608)` or `StringTable.ra(-1999510713)`.
			if (column.DataPropertyName.Equals(StringTable.ra(-1999528712)))
			{
				DataRow dimensionRow = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
				if (dimensionRow[StringTable.ra(-1999528712)].ToString() != dimensionRow[StringTable.ra(-1999510608)].ToString())
				{
					e.CellStyle.ForeColor = Color.Navy;
					e.CellStyle.Font = this.italicFont;
					return;
				}
				e.CellStyle.ForeColor = this.dataGrid.DefaultCellStyle.ForeColor;
				e.CellStyle.Font = this.dataGrid.DefaultCellStyle.Font;
				return;
			}
			if (column.DataPropertyName.Equals(StringTable.ra(-1999528722)))
			{
				DataRow dimensionRow = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
				if (dimensionRow[StringTable.ra(-1999528722)].ToString() != dimensionRow[StringTable.ra(-1999510713)].ToString())
				{
					e.CellStyle.ForeColor = Color.Navy;
					e.CellStyle.Font = this.italicFont;
					return;
				}
				e.CellStyle.ForeColor = this.dataGrid.DefaultCellStyle.ForeColor;
				e.CellStyle.Font = this.dataGrid.DefaultCellStyle.Font;
				return;
			}
			// The size column keeps the default style when the product is empty or missing. A
			// selected row whose size differs from a non-empty calculated value is drawn italic:
			// red when `MaxDimensionValue(calculated, size)` returns `calculated`, navy otherwise.
			if (column.DataPropertyName.Equals(StringTable.ra(-1999505853)))
			{
				DataRow sizeRow = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
				bool selected = !(sizeRow[StringTable.ra(-1999510619)] is DBNull) && Convert.ToBoolean(sizeRow[StringTable.ra(-1999510619)]);
				string size = sizeRow[StringTable.ra(-1999505853)].ToString();
				string product = sizeRow[StringTable.ra(-1999507344)].ToString();
				if (string.IsNullOrEmpty(product) || product.StartsWith(Localizer.Translate(StringTable.ra(-1999524452), null)))
				{
					e.CellStyle.ForeColor = this.dataGrid.DefaultCellStyle.ForeColor;
					e.CellStyle.Font = this.dataGrid.DefaultCellStyle.Font;
					return;
				}
				if (selected && sizeRow[StringTable.ra(-1999510694)].ToString() != string.Empty && sizeRow[StringTable.ra(-1999505853)].ToString() != sizeRow[StringTable.ra(-1999510694)].ToString())
				{
					string calculated = sizeRow[StringTable.ra(-1999510694)].ToString();
					if (calculated == ValueResolver.MaxDimensionValue(calculated, size))
					{
						e.CellStyle.ForeColor = Color.Red;
					}
					else
					{
						e.CellStyle.ForeColor = Color.Navy;
					}
					e.CellStyle.Font = this.italicFont;
					return;
				}
				e.CellStyle.ForeColor = this.dataGrid.DefaultCellStyle.ForeColor;
				e.CellStyle.Font = this.dataGrid.DefaultCellStyle.Font;
				return;
			}
			// Reached only for columns no branch above handled. A column named in the row's error
			// list is drawn red with strikeout.
			if (errorColumns != null && errorColumns.Contains(column.DataPropertyName))
			{
				e.CellStyle.ForeColor = Color.Red;
				e.CellStyle.Font = this.strikeFont;
			}
		}

		/// <summary>
		/// Builds tips for data cells only; index -1 marks header cells. When no branch sets a
		/// text, `ToolTipText` is left as the grid supplied it.
		/// </summary>
		private void OnCellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			if (e.RowIndex > -1 && e.ColumnIndex > -1)
			{
				DataGridViewColumn column = this.dataGrid.Columns[e.ColumnIndex];
				if (column.DataPropertyName == StringTable.ra(-1999505131))
				{
					// Collects up to two messages: the hint when `GetSizeChangeState` reports a
					// conflict, and the error text when the row has an error-column list.
					List<string> messages = new List<string>();
					DataRow row = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
					if (DataEditorForm.GetSizeChangeState(row) == -1)
					{
						messages.Add(row[StringTable.ra(-1999510662)].ToString());
					}
					if (this.GetErrorColumns(row) != null)
					{
						messages.Add(row[StringTable.ra(-1999510779)].ToString());
					}
					// With two messages the text is the translated heading plus
					// `StringTable.ra(-1999510762)`, then `1`, a separator, the first message and
					// a line ending, then the same with `2`. `MeasureText` turns the result into
					// the tip text.
					if (messages.Count > 1)
					{
						string text = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999510762);
						for (int i = 0; i < messages.Count; i++)
						{
							text = text + (i + 1).ToString() + StringTable.ra(-1999534442) + messages[i] + StringTable.ra(-1999520103);
						}
						e.ToolTipText = AppState.GetRegionModel().MeasureText(text, Graphics.FromHwnd(base.Handle));
						return;
					}
					// A single message is appended after the heading without a number.
					if (messages.Count == 1)
					{
						string text = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999510762);
						text += messages[0];
						e.ToolTipText = AppState.GetRegionModel().MeasureText(text, Graphics.FromHwnd(base.Handle));
						return;
					}
				}
				else if (column.DataPropertyName == StringTable.ra(-1999507344))
				{
					// The product tip comes from another column of the same row. When that column
					// is empty the tip is cleared.
					string text = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row[StringTable.ra(-1999510674)].ToString();
					if (!string.IsNullOrEmpty(text))
					{
						e.ToolTipText = AppState.GetRegionModel().MeasureText(text, Graphics.FromHwnd(base.Handle));
						return;
					}
					e.ToolTipText = string.Empty;
				}
				else if (column.DataPropertyName == StringTable.ra(-1999505853))
				{
					// State 0 clears the tip, -1 shows the row's hint column, and 1 shows a fixed
					// translated text.
					DataRow row = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
					int state = DataEditorForm.GetSizeChangeState(row);
					if (state == 0)
					{
						e.ToolTipText = string.Empty;
						return;
					}
					if (state == -1)
					{
						string text = row[StringTable.ra(-1999510662)].ToString();
						e.ToolTipText = AppState.GetRegionModel().MeasureText(text, Graphics.FromHwnd(base.Handle));
						return;
					}
					if (state == 1)
					{
						string text = Localizer.Translate(StringTable.ra(-1999510756), null);
						e.ToolTipText = AppState.GetRegionModel().MeasureText(text, Graphics.FromHwnd(base.Handle));
					}
				}
				else if (!string.IsNullOrEmpty(this.dataGrid.Rows[e.RowIndex].Cells[StringTable.ra(-1999535678)].Value.ToString()))
				{
					DataRow row = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
					string[] errorColumns = this.GetErrorColumns(row);
					if (errorColumns != null && errorColumns.Contains(column.DataPropertyName))
					{
						string text = Localizer.Translate(StringTable.ra(-1999510827), null);
						e.ToolTipText = AppState.GetRegionModel().MeasureText(text, Graphics.FromHwnd(base.Handle));
					}
				}
			}
		}

		/// <summary>
		/// Same parsing as `OnCellFormatting`: returns null for DBNull or blank text, otherwise the
		/// names split on `|`.
		/// </summary>
		private string[] GetErrorColumns(DataRow row)
		{
			string[] errorColumns = null;
			if (!(row[StringTable.ra(-1999535678)] is DBNull) && row[StringTable.ra(-1999535678)].ToString().Trim() != string.Empty)
			{
				errorColumns = row[StringTable.ra(-1999535678)].ToString().Split(new char[] { '|' });
			}
			return errorColumns;
		}

		/// <summary>
		/// Returns 0, 1 or -1. Formatting, tool tips and `UpdateRowError` all use it to decide
		/// whether the edited size agrees with the calculated one.
		/// </summary>
		private static int GetSizeChangeState(DataRow row)
		{
			// Rows whose selection flag is DBNull or false always give 0.
			if (!(!(row[StringTable.ra(-1999510619)] is DBNull) && Convert.ToBoolean(row[StringTable.ra(-1999510619)])))
			{
				return 0;
			}
			string product = row[StringTable.ra(-1999507344)].ToString();
			if (string.IsNullOrEmpty(product) || product.StartsWith(Localizer.Translate(StringTable.ra(-1999524452), null)))
			{
				return 0;
			}
			string size = row[StringTable.ra(-1999505853)].ToString();
			string calculated = row[StringTable.ra(-1999510694)].ToString();
			if (size == calculated)
			{
				return 0;
			}
			// A blank size or blank calculated value gives 0, so no comparison is made on missing
			// data.
			if (string.IsNullOrWhiteSpace(size) || string.IsNullOrWhiteSpace(calculated))
			{
				return 0;
			}
			// For example, if `ValueResolver.MaxDimensionValue(calculated, size)` hands back `size`,
			// the edited size stands (1). If it hands back anything else, the edit is reported as a
			// conflict (-1).
			if (ValueResolver.MaxDimensionValue(calculated, size) == size)
			{
				return 1;
			}
			return -1;
		}

		/// <summary>
		/// For both dimension columns, the input is trimmed and the translated unit text is
		/// removed. It is accepted only when it equals the literal `StringTable.ra(-1999531488)` or
		/// parses as an Int32. Cancelling keeps the editor open.
		/// </summary>
		private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			string columnName = this.dataGrid.Columns[e.ColumnIndex].DataPropertyName;
			if (columnName.Equals(StringTable.ra(-1999528712)))
			{
				string value = e.FormattedValue.ToString().Trim().Replace(Localizer.Translate(StringTable.ra(-1999523046), null), string.Empty).Trim();
				if (!value.Equals(StringTable.ra(-1999531488)) && !this.IsInteger(value))
				{
					e.Cancel = true;
				}
			}
			if (columnName.Equals(StringTable.ra(-1999528722)))
			{
				string value = e.FormattedValue.ToString().Trim().Replace(Localizer.Translate(StringTable.ra(-1999523046), null), string.Empty).Trim();
				if (!value.Equals(StringTable.ra(-1999531488)) && !this.IsInteger(value))
				{
					e.Cancel = true;
				}
			}
		}

		private void OnGridSorted(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Enables or disables only the region-configuration and product selectors and the show-all
		/// check box. The grid, path tree and other buttons are left as they are.
		/// </summary>
		private void SetControlsEnabled(bool enabled)
		{
			this.regionConfigCombo.Enabled = enabled;
			this.regionConfigButton.Enabled = enabled;
			this.productCombo.Enabled = enabled;
			this.regionConfigLabel.Enabled = enabled;
			this.productLabel.Enabled = enabled;
			this.showAllCheckBox.Enabled = enabled;
		}

		/// <summary>
		/// Opens the dialog modally. Only OK applies its pending rules to the row's group, and the
		/// return value tells whether that happened.
		/// </summary>
		private bool ShowAutoFixDialog(DataRow row, DataGridViewCell cell, string columnName)
		{
			AutoFixForm form = new AutoFixForm(row, cell);
			if (DialogResult.OK == form.ShowDialog())
			{
				this.ApplyAutoFixRules(form.GetPendingRules(), form.GetOverrideRule(), row);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Works on every filtered row that shares this row's key. The filter text is the key
		/// between two fixed fragments. Each matching rule is undone first, then `ApplyRulesToRow`
		/// applies the configured rules, and rows with the selection flag set are recalculated.
		/// </summary>
		private void ApplyAutoFixRules(List<AutoFixRule> rules, AutoFixRule overrideRule, DataRow row)
		{
			AutoFixManager manager = new AutoFixManager();
			manager.LoadConfiguration(null);
			string key = row[StringTable.ra(-1999531445)].ToString();
			DataRow[] rows = this.GetFilteredTable().Select(StringTable.ra(-1999510883) + key + StringTable.ra(-1999510862));
			this.bindingSource.RaiseListChangedEvents = false;
			foreach (DataRow target in rows)
			{
				if (rules != null)
				{
					foreach (AutoFixRule rule in rules)
					{
						// A rule with a null `Symbol` applies to every row in the group. Otherwise
						// it applies only to rows whose symbol column equals it exactly.
						if (rule.Symbol == null || rule.Symbol == target[StringTable.ra(-1999531435)].ToString())
						{
							string fieldName = rule.FieldName;
							// Each editable field has a copy named with the suffix
							// `StringTable.ra(-1999531423)`. Copying that back restores the
							// field's original value.
							string originalField = fieldName + StringTable.ra(-1999531423);
							target[fieldName] = target[originalField];
							// The flags field is stored as text and parsed as a 16-bit value.
							// `AppState.FieldFlags` maps a field name to its bit, and clearing that bit
							// marks the field as no longer auto-fixed.
							int flags = Convert.ToUInt16(target[StringTable.ra(-1999531506)].ToString());
							target[StringTable.ra(-1999531506)] = (flags & ~AppState.FieldFlags[fieldName]);
						}
					}
				}
				// Runs for every row in the group, including rows no pending rule touched.
				manager.ApplyRulesToRow(target);
				if (!(target[StringTable.ra(-1999510619)] is DBNull) && Convert.ToBoolean(target[StringTable.ra(-1999510619)]))
				{
					this.CalculateRow(target);
				}
			}
			this.bindingSource.RaiseListChangedEvents = true;
			this.dataGrid.Refresh();
		}

		/// <summary>
		/// `e.Cancel` starts as true and becomes false only at the end, so every early return
		/// blocks the edit. An edit needs a visible selection column, a non-empty product, the
		/// selection flag set and a product choice that does not start with the marker.
		/// </summary>
		private void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			e.Cancel = true;
			if (!this.dataGrid.Columns[StringTable.ra(-1999510619)].Visible)
			{
				return;
			}
			string value = string.Empty;
			DataGridViewCell cell = this.dataGrid[e.ColumnIndex, e.RowIndex];
			// A DBNull cell is edited as an empty string.
			if (!(cell.Value is DBNull))
			{
				value = this.dataGrid[e.ColumnIndex, e.RowIndex].Value.ToString();
			}
			string columnName = this.dataGrid.Columns[e.ColumnIndex].DataPropertyName;
			DataRow row = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
			if (row[StringTable.ra(-1999507344)].ToString() == string.Empty)
			{
				return;
			}
			if (row[StringTable.ra(-1999510619)] is DBNull || !Convert.ToBoolean(row[StringTable.ra(-1999510619)]))
			{
				return;
			}
			if (this.productCombo.SelectedItem.ToString().StartsWith(StringTable.ra(-1999528805)))
			{
				return;
			}
			this.cellEditorCombo.Items.Clear();
			// Resets the tag to the idle marker, so a later end-edit does not read a stale choice
			// from the list.
			this.cellEditorCombo.Tag = StringTable.ra(-1999510854);
			// Size cells are edited through the list. They are blocked when the product is missing
			// and when the size equals, or starts with, `StringTable.ra(-1999529070)`.
			if (columnName == StringTable.ra(-1999505853))
			{
				if (row[StringTable.ra(-1999507344)].ToString().StartsWith(this.missingMarker))
				{
					return;
				}
				if (row[StringTable.ra(-1999505853)].ToString() == StringTable.ra(-1999529070))
				{
					return;
				}
				if (row[StringTable.ra(-1999505853)].ToString().StartsWith(StringTable.ra(-1999529070)))
				{
					return;
				}
				this.FillSizeCombo(row, value);
				this.cellEditorCombo.Tag = StringTable.ra(-1999532480);
				CellEditorOverlay.PositionEditor(cell, this.cellEditorCombo);
			}
			else
			{
				// Only the two dimension columns remain editable as text, and only on rows whose
				// first level column equals `StringTable.ra(-1999527546)`.
				if (columnName != StringTable.ra(-1999528722) && columnName != StringTable.ra(-1999528712))
				{
					return;
				}
				if (row[StringTable.ra(-1999535666)].ToString() != StringTable.ra(-1999527546))
				{
					return;
				}
				// The unit prefix and starting value are kept for `CommitCellValue`, which appends
				// the unit and restores the starting value on bad input.
				this.unitPrefix = RegionModel.ExtractUnitPrefix(row[StringTable.ra(-1999531517)].ToString());
				this.originalCellValue = value;
			}
			e.Cancel = false;
		}

		/// <summary>
		/// The sizes offered depend on the row and on the unit prefix of the current value. The
		/// current value is then selected in the list.
		/// </summary>
		private void FillSizeCombo(DataRow row, string currentValue)
		{
			this.cellEditorCombo.Items.Clear();
			string prefix = RegionModel.ExtractUnitPrefix(currentValue);
			List<string> sizes = AppState.GetRegionModel().GetSizeLabels(row, prefix);
			this.cellEditorCombo.Items.AddRange(sizes.ToArray());
			this.cellEditorCombo.SelectedItem = currentValue;
		}

		/// <summary>
		/// Captures the ended cell in a `CellEditContext`. When the tag shows the list was in use
		/// and something is selected, the choice is written into the cell first and the list is
		/// hidden.
		/// </summary>
		private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			CellEditContext context = new CellEditContext();
			context.owner = this;
			context.cellArgs = e;
			context.cell = this.dataGrid.CurrentCell;
			context.columnName = this.dataGrid.Columns[context.cellArgs.ColumnIndex].DataPropertyName;
			if (this.cellEditorCombo.Tag.ToString() == StringTable.ra(-1999532480) && this.cellEditorCombo.SelectedItem != null)
			{
				context.cell.Value = this.cellEditorCombo.SelectedItem.ToString();
				this.cellEditorCombo.Visible = false;
				this.cellEditorCombo.Tag = StringTable.ra(-1999510854);
			}
			context.newValue = context.cell.Value.ToString();
			// An unchanged value queues nothing. If `originalCellValue` is null, `CompareTo`
			// returns a positive number, so a commit is queued.
			if (context.newValue.CompareTo(this.originalCellValue) == 0)
			{
				return;
			}
			// `BeginInvoke` runs the commit from the message loop after this handler and the
			// grid's end-edit processing have returned.
			base.BeginInvoke(new MethodInvoker(context.Commit));
		}

		/// <summary>
		/// Size values only have their flags and thickness error updated, with no recalculation.
		/// Dimension values are parsed, given the unit prefix, written, then the row is
		/// recalculated and the value is copied to its siblings.
		/// </summary>
		private void CommitCellValue(DataGridViewCell cell, DataRow row, string value, string columnName)
		{
			if (columnName.Equals(StringTable.ra(-1999505853)))
			{
				this.bindingSource.RaiseListChangedEvents = false;
				if (columnName.Equals(StringTable.ra(-1999505853)))
				{
					this.UpdateModifiedFlags(row, columnName, value);
					this.UpdateThicknessError(row);
				}
				this.bindingSource.RaiseListChangedEvents = true;
				this.dataGrid.Refresh();
				return;
			}
			string unit = RegionModel.ExtractUnitPrefix(row[StringTable.ra(-1999531517)].ToString());
			string trimmed = value.Trim().Replace(Localizer.Translate(StringTable.ra(-1999523046), null), string.Empty).Trim();
			// The literal `StringTable.ra(-1999531488)` passes here only for the first dimension
			// column. For the other column it must parse as an integer, or the starting value is
			// written back and flags are recomputed against it.
			if (!(trimmed.Equals(StringTable.ra(-1999531488)) && columnName == StringTable.ra(-1999528712)) && !this.IsInteger(trimmed))
			{
				cell.Value = this.originalCellValue;
				this.UpdateModifiedFlags(row, columnName, this.originalCellValue);
				return;
			}
			value = trimmed;
			// `" 40 "` becomes `40`, followed by whatever `ExtractUnitPrefix` returned for the
			// row. The literal never gets the unit.
			if (!trimmed.Equals(StringTable.ra(-1999531488)) && !string.IsNullOrEmpty(unit))
			{
				value += unit;
			}
			cell.Value = value;
			this.bindingSource.RaiseListChangedEvents = false;
			this.UpdateModifiedFlags(row, columnName, value);
			this.CalculateRow(row);
			this.PropagateToSiblings(cell, row, columnName);
			this.bindingSource.RaiseListChangedEvents = true;
			this.dataGrid.Refresh();
		}

		/// <summary>
		/// Both flag columns hold text parsed as UInt16, so each stored value must be 0–65535 or
		/// parsing throws. The modified bit for the field is set when the value differs from the
		/// original copy and cleared when it matches. The auto-fix bit is always cleared.
		/// </summary>
		private void UpdateModifiedFlags(DataRow row, string columnName, string value)
		{
			string originalColumn = columnName + StringTable.ra(-1999531423);
			string original = row[originalColumn].ToString();
			int modified = Convert.ToUInt16(row[StringTable.ra(-1999531499)].ToString());
			if (value != original)
			{
				// Example: flags 5 with a field bit of 4 stay 5 when the value differs, and become
				// 1 when it matches the original.
				row[StringTable.ra(-1999531499)] = (modified | AppState.FieldFlags[columnName]);
			}
			else
			{
				row[StringTable.ra(-1999531499)] = (modified & ~AppState.FieldFlags[columnName]);
			}
			int autoFixed = Convert.ToUInt16(row[StringTable.ra(-1999531506)].ToString());
			row[StringTable.ra(-1999531506)] = (autoFixed & ~AppState.FieldFlags[columnName]);
		}

		/// <summary>
		/// Writes detail and hint text only when the size is marked modified and
		/// `MaxDimensionValue` returns the non-empty calculated value. `UpdateRowError` runs in
		/// every case, so the status follows the new state.
		/// </summary>
		private void UpdateThicknessError(DataRow row)
		{
			if ((Convert.ToUInt16(row[StringTable.ra(-1999531499)].ToString()) & AppState.FieldFlags[StringTable.ra(-1999505853)]) > 0)
			{
				string size = row[StringTable.ra(-1999505853)].ToString();
				string calculated = row[StringTable.ra(-1999510694)].ToString();
				if (!string.IsNullOrEmpty(calculated) && calculated == ValueResolver.MaxDimensionValue(calculated, size))
				{
					ErrorMessageBuilder message = new ErrorMessageBuilder(150, new object[] { calculated });
					row[StringTable.ra(-1999510972)] = message.GetDetail();
					row[StringTable.ra(-1999510662)] = message.GetHint();
				}
			}
			this.UpdateRowError(row);
		}

		/// <summary>
		/// Finds rows in the same table through a filter formatted from this row's key and unit
		/// text, sorted by a fixed order. Each one gets the value and new flags. Rows with the
		/// selection flag set are recalculated, and the others are reset.
		/// </summary>
		private void PropagateToSiblings(DataGridViewCell cell, DataRow row, string columnName)
		{
			DataTable table = row.Table;
			string key = row[StringTable.ra(-1999531445)].ToString();
			string unitText = row[StringTable.ra(-1999531517)].ToString();
			string value = row[columnName].ToString();
			string filter = StringTable.ra(-1999510953);
			filter = string.Format(filter, key, unitText);
			List<DataRow> siblings = table.Select(filter, StringTable.ra(-1999510914)).ToList();
			foreach (DataRow sibling in siblings)
			{
				sibling[columnName] = value;
				this.UpdateModifiedFlags(sibling, columnName, value);
				if (Convert.ToBoolean(sibling[StringTable.ra(-1999510619)]))
				{
					this.CalculateRow(sibling);
				}
				else
				{
					this.ResetRow(sibling);
				}
			}
		}

		/// <summary>
		/// Uses invariant-culture Int32 conversion. `"12"` is true, while `"1.5"`, blank text and
		/// values beyond Int32 range are false because any conversion exception returns false.
		/// </summary>
		private bool IsInteger(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return false;
			}
			try
			{
				Convert.ToInt32(value, CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Runs after every rebind. Headers are corrected before rows and columns are auto-sized,
		/// and the issues filter button becomes usable from then on.
		/// </summary>
		private void OnDataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
			ColumnNameHelper.FixGridHeaders(sender, e);
			this.dataGrid.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
			this.dataGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
			this.dataGrid.AutoResizeColumns(this.GetAutoSizeMode());
			this.issuesFilterButton.Enabled = true;
		}

		/// <summary>
		/// The progress dialog has a total of one step and is disposed in `finally`, even when
		/// `LoadData` throws.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			string text = Localizer.Translate(StringTable.ra(-1999511026), null);
			int total = 1;
			text = text.Replace(StringTable.ra(-1999505056), total.ToString());
			ProgressDialog progress = new ProgressDialog(Localizer.Translate(StringTable.ra(-1999510994), null), text, total, null);
			try
			{
				this.LoadData(progress);
			}
			finally
			{
				((IDisposable)progress).Dispose();
			}
		}

		/// <summary>
		/// Binds the main table, then builds the path tree and shows the path selected there, which
		/// rebinds to a filtered copy when that path does not start with the marker. The
		/// configuration list and title suffix come last.
		/// </summary>
		private void LoadData(ProgressDialog progress)
		{
			if (this.GetMainTable() != null)
			{
				// The same token is passed to `ReplaceColumnNameToken` for both tables in
				// `OnFormClosing`.
				ColumnNameHelper.SetColumnNameReplacement(this.GetMainTable(), StringTable.ra(-1999508025));
			}
			progress.IncrementProgress();
			this.bindingSource.DataSource = this.GetMainTable().DefaultView;
			this.dataGrid.DataSource = this.bindingSource;
			this.ApplyGridLayout();
			this.dataGrid.Refresh();
			DataEditorForm.BuildPathTree(this.GetMainTable(), this.pathTree);
			this.UpdateButtons();
			this.UpdateSelectedPath();
			string path = this.GetSelectedPath();
			this.ShowPath(path);
			MelteTia.Data.Region region = AppState.GetRegion();
			string configName = AppState.GetActiveRegionConfig().Name;
			ComboBoxFiller.FillConfigurations(this.regionConfigCombo, region, configName);
			this.Text = this.Text + StringTable.ra(-1999528859) + region.VerName;
		}

		internal void ApplyGridLayout()
		{
			GridColumnHelper.ApplyColumnHeaders(this.dataGrid, this.GetColumnTitles());
		}

		/// <summary>
		/// Every column is shown unless its name is in the hidden list. The product and size
		/// columns are also made non-sortable.
		/// </summary>
		private void UpdateColumnVisibility()
		{
			foreach (DataGridViewColumn column in this.dataGrid.Columns)
			{
				if (this.GetHiddenColumns() != null && this.GetHiddenColumns().Contains(column.Name))
				{
					column.Visible = false;
				}
				else
				{
					column.Visible = true;
				}
				if (column.Name == StringTable.ra(-1999507344))
				{
					column.SortMode = DataGridViewColumnSortMode.NotSortable;
				}
				if (column.Name == StringTable.ra(-1999505853))
				{
					column.SortMode = DataGridViewColumnSortMode.NotSortable;
				}
			}
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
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
		/// A path starting with the marker shows the whole main table: no filtered table, selectors
		/// and reload disabled, and the selection column hidden. Any other path filters, binds the
		/// copy and freezes the selection column on the left.
		/// </summary>
		private void ShowPath(string path)
		{
			this.showOnlyIssues = false;
			this.reloadButton.Enabled = !path.StartsWith(StringTable.ra(-1999528805));
			if (path.StartsWith(StringTable.ra(-1999528805)))
			{
				this.SetFilteredTable(null);
				this.SetHiddenColumns(this.GetBaseHiddenColumns().ToArray());
				this.RefreshProducts(path, false);
				this.bindingSource.DataSource = this.GetMainTable().DefaultView;
				this.dataGrid.DataSource = this.bindingSource;
				this.UpdateColumnVisibility();
				this.dataGrid.Columns[StringTable.ra(-1999504992)].Visible = false;
				this.ApplyGridLayout();
				this.dataGrid.Refresh();
				this.UpdateButtons();
				return;
			}
			this.FilterByPath(path);
			// `ApplySelectionToRows` runs before `RefreshProducts` refills the product list, so it
			// reads the product selection left over from the previous path.
			this.ApplySelectionToRows();
			this.RefreshProducts(path, true);
			this.bindingSource.DataSource = this.GetFilteredTable().DefaultView;
			this.dataGrid.DataSource = this.bindingSource;
			this.UpdateColumnVisibility();
			this.ApplyGridLayout();
			this.dataGrid.Columns[StringTable.ra(-1999504992)].Visible = true;
			this.dataGrid.Columns[StringTable.ra(-1999504992)].Frozen = true;
			this.dataGrid.Refresh();
			this.rowCountLabel.Text = string.Format(StringTable.ra(-1999508019), this.GetFilteredTable().Rows.Count);
			this.UpdateButtons();
		}

		/// <summary>
		/// Apply needs a filtered table and a product choice that does not start with the marker.
		/// Auto-fix additionally needs the selected path's system type to be `Pipes`.
		/// </summary>
		private void UpdateButtons()
		{
			this.applyButton.Enabled = this.GetFilteredTable() != null && !this.productCombo.SelectedItem.ToString().StartsWith(StringTable.ra(-1999528805));
			this.autoFixButton.Enabled = this.applyButton.Enabled && RegionModel.GetSystemTypeOfPath(this.GetSelectedPath()) == MelteTia.Data.Product.SystemType.Pipes;
		}

		/// <summary>
		/// Turns each distinct combination of the four level columns into four cumulative path
		/// strings, such as `A`, `A`+separator+`B` and so on. Duplicates are dropped, the list is
		/// sorted, and a node is added for each part that is not already present.
		/// </summary>
		internal static void BuildPathTree(DataTable table, ComboTreeBox tree)
		{
			DataTable levels = table.DefaultView.ToTable(true, new string[]
			{
				StringTable.ra(-1999535666),
				StringTable.ra(-1999536117),
				StringTable.ra(-1999536098),
				StringTable.ra(-1999536084)
			});
			List<string> paths = new List<string>();
			foreach (DataRow row in levels.Rows)
			{
				// Only the first level is localized for display. `FilterByPath` converts it back
				// with `Localizer.FindKey` before filtering.
				string level1 = Localizer.Translate(row[0] as string, null);
				string level2 = level1 + StringTable.ra(-1999535166) + row[1]?.ToString();
				string level3 = level2 + StringTable.ra(-1999535166) + row[2]?.ToString();
				string level4 = level3 + StringTable.ra(-1999535166) + row[3]?.ToString();
				if (!paths.Contains(level1))
				{
					paths.Add(level1);
				}
				if (!paths.Contains(level2))
				{
					paths.Add(level2);
				}
				if (!paths.Contains(level3))
				{
					paths.Add(level3);
				}
				if (!paths.Contains(level4))
				{
					paths.Add(level4);
				}
			}
			paths.Sort();
			tree.PathSeparator = StringTable.ra(-1999535166);
			tree.ShowPath = true;
			foreach (string path in paths)
			{
				// `RemoveEmptyEntries` drops empty level values, so a row with an empty second
				// level puts its third value at the second tree level.
				string[] parts = path.Split(new string[] { StringTable.ra(-1999535166) }, StringSplitOptions.RemoveEmptyEntries);
				ComboTreeNodeCollection nodes1 = tree.Nodes;
				string key = parts[0];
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
			tree.ExpandAll();
		}

		/// <summary>
		/// Only records the change. The grid reloads when the drop-down closes.
		/// </summary>
		private void OnPathNodeChanged(object sender, EventArgs e)
		{
			this.UpdateSelectedPath();
			this.pathChanged = true;
		}

		private void OnPathDropDownClosed(object sender, EventArgs e)
		{
			if (this.pathChanged)
			{
				this.pathTree.Refresh();
				this.ShowPath(this.selectedPath);
			}
			this.pathChanged = false;
		}

		private void RefreshProducts(string path, bool enabled)
		{
			this.SetControlsEnabled(enabled);
			this.FillProductCombo();
		}

		/// <summary>
		/// The two fixed entries always come first, followed by product names for a path that does
		/// not start with the marker. Selecting the first entry raises `SelectedIndexChanged`, so
		/// `OnProductChanged` runs from here as well.
		/// </summary>
		private void FillProductCombo()
		{
			string text = this.GetSelectedPath();
			string @string = Localizer.Translate(StringTable.ra(-1999527637), null);
			this.productCombo.Items.Clear();
			this.productCombo.Items.Add(Localizer.Translate(StringTable.ra(-1999527637), null));
			this.productCombo.Items.Add(Localizer.Translate(StringTable.ra(-1999527690), null));
			if (!text.StartsWith(StringTable.ra(-1999528805)))
			{
				List<string> list = AppState.GetRegionModel().GetProductNames(text, MelteTia.Data.Product.Shape.Unknown);
				this.productCombo.Items.AddRange(list.ToArray());
			}
			this.productCombo.SelectedItem = @string;
		}

		/// <summary>
		/// A choice starting with `StringTable.ra(-1999507986)` resets rows through
		/// `ApplySelectionToRows`. Any other product gets a tip, and every row with the selection
		/// flag set is recalculated with it.
		/// </summary>
		private void OnProductChanged(object sender, EventArgs e)
		{
			if (this.GetSelectedPath().StartsWith(StringTable.ra(-1999528805)))
			{
				return;
			}
			if (this.productCombo.SelectedItem.ToString().StartsWith(StringTable.ra(-1999507986)))
			{
				this.ResetRows();
			}
			else
			{
				string name = this.productCombo.SelectedItem.ToString();
				string toolTip = AppState.GetRegionModel().BuildProductsText(name, Graphics.FromHwnd(base.Handle));
				this.toolTip.SetToolTip(this.productCombo, toolTip);
				this.RecalculateRows(false);
				this.dataGrid.AutoResizeColumns(this.GetAutoSizeMode());
			}
			this.dataGrid.Refresh();
			this.UpdateButtons();
		}

		private void ResetRows()
		{
			this.ApplySelectionToRows();
		}

		private void OnShowAllChanged(object sender, EventArgs e)
		{
			this.SetShowAllRows(this.showAllCheckBox.Checked);
			this.ApplySelectionToRows();
			this.dataGrid.Refresh();
		}

		/// <summary>
		/// Splits the path, maps the translated first level back to its key, and picks one of four
		/// filter formats by the number of parts. The level columns used in the filter hold the
		/// same values in every resulting row, so they are added to the hidden list.
		/// </summary>
		private void FilterByPath(string path)
		{
			string[] parts = path.Split(new string[]
			{
				StringTable.ra(-1999535166)
			}, StringSplitOptions.RemoveEmptyEntries);
			string filter = string.Empty;
			string[] levelColumns = null;
			string category = Localizer.FindKey(parts[0]);
			if (parts.Length == 1)
			{
				filter = string.Format(StringTable.ra(-1999507980), category);
				levelColumns = new string[]
				{
					StringTable.ra(-1999535666)
				};
			}
			else if (parts.Length == 2)
			{
				filter = string.Format(StringTable.ra(-1999508084), category, parts[1]);
				levelColumns = new string[]
				{
					StringTable.ra(-1999535666),
					StringTable.ra(-1999536117)
				};
			}
			else if (parts.Length == 3)
			{
				filter = string.Format(StringTable.ra(-1999508157), category, parts[1], parts[2]);
				levelColumns = new string[]
				{
					StringTable.ra(-1999535666),
					StringTable.ra(-1999536117),
					StringTable.ra(-1999536098)
				};
			}
			else if (parts.Length == 4)
			{
				filter = string.Format(StringTable.ra(-1999508212), new object[]
				{
					category,
					parts[1],
					parts[2],
					parts[3]
				});
				levelColumns = new string[]
				{
					StringTable.ra(-1999535666),
					StringTable.ra(-1999536117),
					StringTable.ra(-1999536098),
					StringTable.ra(-1999536084)
				};
			}
			string sort = StringTable.ra(-1999508233);
			DataRow[] rows = this.GetMainTable().Select(filter, sort);
			// `CopyToDataTable` throws on an empty sequence, so an empty match gets a `Clone` of
			// the main table: same schema, no rows. In both cases the result is a copy, not a view
			// of the main table.
			this.SetFilteredTable(rows.Length > 0 ? rows.CopyToDataTable<DataRow>() : this.GetMainTable().Clone());
			List<string> list = new List<string>();
			list.AddRange(this.GetBaseHiddenColumns().ToArray());
			list.AddRange(levelColumns);
			this.SetHiddenColumns(list.ToArray());
		}

		/// <summary>
		/// Handles clicks on cells of Boolean-typed columns only, toggling the clicked value. If
		/// the clicked row was not part of the mouse-down selection, only that row changes.
		/// Otherwise the toggled value is written to every row that was selected.
		/// </summary>
		private void OnCellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (this.GetFilteredTable() == null)
			{
				return;
			}
			if (e.RowIndex >= 0)
			{
				if (e.ColumnIndex >= 0)
				{
					DataRow row = ((DataRowView)this.dataGrid.Rows[e.RowIndex].DataBoundItem).Row;
					bool selected = !(row[StringTable.ra(-1999510619)] is DBNull) && Convert.ToBoolean(row[StringTable.ra(-1999510619)]);
					bool productChosen = !this.productCombo.SelectedItem.ToString().StartsWith(StringTable.ra(-1999507986));
					Type dataType = row.Table.Columns[e.ColumnIndex].DataType;
					Type type = Type.GetType(StringTable.ra(-1999504933));
					if (dataType == type)
					{
						bool wasChecked = !(row[e.ColumnIndex] is DBNull) && Convert.ToBoolean(row[e.ColumnIndex]);
						bool value = !wasChecked;
						if (this.selectedRowIndices.Count == 0 || !this.selectedRowIndices.Contains(e.RowIndex))
						{
							this.bindingSource.RaiseListChangedEvents = false;
							row[e.ColumnIndex] = value;
							// Column 0 is treated as the selection flag: clearing it resets the
							// row, and setting it recalculates the row when a product is chosen.
							// Other Boolean columns recalculate a row whose flag was already set.
							if (e.ColumnIndex == 0)
							{
								if (wasChecked)
								{
									this.ResetRow(row);
								}
								else if (productChosen)
								{
									this.CalculateRow(row);
								}
							}
							else if (selected && productChosen)
							{
								this.CalculateRow(row);
							}
							this.bindingSource.RaiseListChangedEvents = true;
							// Refreshes only the clicked row instead of the whole grid.
							this.bindingSource.ResetItem(e.RowIndex);
							return;
						}
						int firstDisplayedScrollingRowIndex = this.dataGrid.FirstDisplayedScrollingRowIndex;
						this.bindingSource.RaiseListChangedEvents = false;
						foreach (int index in this.selectedRowIndices)
						{
							row = ((DataRowView)this.dataGrid.Rows[index].DataBoundItem).Row;
							row[e.ColumnIndex] = value;
							// `selected` is the clicked row's flag, read once before the loop, so
							// every row in the selection follows the same branch.
							if (selected)
							{
								if (e.ColumnIndex == 0)
								{
									this.ResetRow(row);
								}
								else if (productChosen)
								{
									this.CalculateRow(row);
								}
							}
							else if (e.ColumnIndex == 0 && productChosen)
							{
								this.CalculateRow(row);
							}
						}
						this.bindingSource.RaiseListChangedEvents = true;
						// Restores the scroll position and reselects the rows, then empties the
						// list so the next click starts fresh.
						this.dataGrid.FirstDisplayedScrollingRowIndex = firstDisplayedScrollingRowIndex;
						foreach (int index in this.selectedRowIndices)
						{
							this.dataGrid.Rows[index].Selected = true;
						}
						this.selectedRowIndices = new List<int>();
					}
				}
			}
		}

		/// <summary>
		/// Rows with a blank check column always get the selection flag. All others get the
		/// show-all setting. Flagged rows are recalculated when a product is chosen, and every
		/// other row is reset. This method does not refresh the grid.
		/// </summary>
		private void ApplySelectionToRows()
		{
			if (this.GetFilteredTable() == null)
			{
				return;
			}
			bool productChosen = !this.productCombo.SelectedItem.ToString().StartsWith(StringTable.ra(-1999507986));
			this.bindingSource.RaiseListChangedEvents = false;
			foreach (DataRow dataRow in this.GetFilteredTable().Rows)
			{
				if (dataRow[StringTable.ra(-1999508415)].ToString().Trim() == string.Empty)
				{
					dataRow[StringTable.ra(-1999510619)] = true;
				}
				else
				{
					dataRow[StringTable.ra(-1999510619)] = this.GetShowAllRows();
				}
				if (Convert.ToBoolean(dataRow[StringTable.ra(-1999510619)]) && productChosen)
				{
					this.CalculateRow(dataRow);
				}
				else
				{
					this.ResetRow(dataRow);
				}
			}
			this.bindingSource.RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Without auto-fix, each row with the selection flag set is recalculated. With auto-fix,
		/// rules run on every row but only rows that are flagged and had at least one change are
		/// recalculated. For example, counts of 2, 0 and 1 report 3 and skip the second row.
		/// </summary>
		private void RecalculateRows(bool autoFix)
		{
			if (this.GetFilteredTable() == null)
			{
				return;
			}
			AutoFixManager manager = new AutoFixManager();
			if (autoFix)
			{
				manager.LoadConfiguration(null);
				// Returns with a message before touching any row when the configuration holds no
				// rules.
				if (manager.Configuration.AutoFixRules.Count == 0)
				{
					MessageBox.Show(Localizer.Translate(StringTable.ra(-1999508396), null), StringTable.ra(-1999528940), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
			}
			int totalFixed = 0;
			this.bindingSource.RaiseListChangedEvents = false;
			foreach (DataRow dataRow in this.GetFilteredTable().Rows)
			{
				bool selected = !(dataRow[StringTable.ra(-1999510619)] is DBNull) && Convert.ToBoolean(dataRow[StringTable.ra(-1999510619)]);
				int fixedCount = 0;
				if (autoFix)
				{
					fixedCount = manager.ApplyRulesToRow(dataRow);
					totalFixed += fixedCount;
				}
				if (selected)
				{
					if (!autoFix || fixedCount > 0)
					{
						this.CalculateRow(dataRow);
					}
				}
			}
			this.bindingSource.RaiseListChangedEvents = true;
			this.dataGrid.Refresh();
			if (autoFix)
			{
				MessageBox.Show(string.Format(Localizer.Translate(StringTable.ra(-1999508356), null) + StringTable.ra(-1999508446) + Localizer.Translate(StringTable.ra(-1999508440), null) + StringTable.ra(-1999523322), totalFixed), StringTable.ra(-1999528940), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Applies the chosen product through the region model. Unless the product is missing, it
		/// copies the resulting size into the calculated column, the value `GetSizeChangeState`
		/// later compares user edits against.
		/// </summary>
		private void CalculateRow(DataRow row)
		{
			string name = this.productCombo.SelectedItem.ToString();
			AppState.GetRegionModel().ApplyProductRow(row, name, null);
			if (!row[StringTable.ra(-1999507344)].ToString().StartsWith(Localizer.Translate(StringTable.ra(-1999524452), null)))
			{
				row[StringTable.ra(-1999510694)] = row[StringTable.ra(-1999505853)];
			}
			this.UpdateRowError(row);
		}

		/// <summary>
		/// A non-zero error code copies the row's error text into the status unchanged. Otherwise
		/// the status lists a size conflict and, outside the `StringTable.ra(-1999532033)` GUI
		/// mode, column errors, behind the translated heading, or is left empty.
		/// </summary>
		private void UpdateRowError(DataRow row)
		{
			bool simpleMode = AppState.GetRegion().RegionGUIMode == StringTable.ra(-1999532033);
			if (Convert.ToInt32(row[StringTable.ra(-1999504297)].ToString()) != 0)
			{
				string value = row[StringTable.ra(-1999510779)].ToString();
				row[StringTable.ra(-1999505131)] = value;
				return;
			}
			List<string> list = new List<string>();
			if (DataEditorForm.GetSizeChangeState(row) == -1)
			{
				list.Add(Localizer.Translate(StringTable.ra(-1999507512), null));
			}
			if (!simpleMode && this.GetErrorColumns(row) != null)
			{
				list.Add(Localizer.Translate(StringTable.ra(-1999507486), null));
			}
			if (list.Count > 0)
			{
				row[StringTable.ra(-1999505131)] = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999520422) + string.Join(StringTable.ra(-1999507462), list);
				return;
			}
			row[StringTable.ra(-1999505131)] = string.Empty;
		}

		/// <summary>
		/// Restores product and size from their original copies, and a third column when the table
		/// has it. It clears result and error columns, sets the error code to 0 and clears only the
		/// size bit of the modified flags.
		/// </summary>
		private void ResetRow(DataRow row)
		{
			row[StringTable.ra(-1999507344)] = row[StringTable.ra(-1999507581)];
			row[StringTable.ra(-1999505853)] = row[StringTable.ra(-1999507562)];
			if (row.Table.Columns.Contains(StringTable.ra(-1999534406)))
			{
				row[StringTable.ra(-1999534406)] = row[StringTable.ra(-1999534527)];
			}
			row[StringTable.ra(-1999505131)] = string.Empty;
			row[StringTable.ra(-1999504297)] = 0;
			row[StringTable.ra(-1999507547)] = string.Empty;
			row[StringTable.ra(-1999535678)] = string.Empty;
			row[StringTable.ra(-1999510694)] = string.Empty;
			int flags = Convert.ToUInt16(row[StringTable.ra(-1999531499)].ToString());
			row[StringTable.ra(-1999531499)] = (flags & ~AppState.FieldFlags[StringTable.ra(-1999505853)]);
			row[StringTable.ra(-1999510779)] = string.Empty;
			row[StringTable.ra(-1999510972)] = string.Empty;
			row[StringTable.ra(-1999510674)] = string.Empty;
			row[StringTable.ra(-1999507533)] = string.Empty;
		}

		/// <summary>
		/// Works on rows selected by a fixed filter and sort. When rows have errors, Yes applies
		/// without them, No includes them, and Cancel sets `DialogResult` to None and returns. The
		/// other branches only choose which message to show before applying.
		/// </summary>
		private void OnApplyClick(object sender, EventArgs e)
		{
			DataRow[] rows = this.GetFilteredTable().Select(StringTable.ra(-1999507523), StringTable.ra(-1999507632));
			bool hasMissing = DataEditorForm.HasMissingProducts(rows);
			bool hasErrors = DataEditorForm.HasErrors(rows);
			bool includeErrors = false;
			if (hasErrors)
			{
				DialogResult dialogResult = MessageBox.Show(Localizer.Translate(StringTable.ra(-1999507609), null) + StringTable.ra(-1999507588) + Localizer.Translate(StringTable.ra(-1999507707), null), string.Empty, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
				if (dialogResult == DialogResult.Cancel)
				{
					base.DialogResult = DialogResult.None;
					return;
				}
				includeErrors = (dialogResult == DialogResult.No);
			}
			if (hasMissing && hasErrors && !includeErrors)
			{
				MessageBox.Show(Localizer.Translate(StringTable.ra(-1999507683), null), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else if (hasMissing && hasErrors && includeErrors)
			{
				MessageBox.Show(Localizer.Translate(StringTable.ra(-1999531037), null) + StringTable.ra(-1999507588) + Localizer.Translate(StringTable.ra(-1999507760), null), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else if (hasErrors && includeErrors)
			{
				MessageBox.Show(Localizer.Translate(StringTable.ra(-1999507760), null), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if (hasErrors)
			{
				MessageBox.Show(Localizer.Translate(StringTable.ra(-1999507725), null), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else if (hasMissing)
			{
				MessageBox.Show(Localizer.Translate(StringTable.ra(-1999531037), null), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			this.bindingSource.RaiseListChangedEvents = false;
			// The filtered rows are updated first, then copied into the main table. Unchecking
			// show-all raises its handler only if the box was checked.
			InsulationCommand.ApplyInsulationUpdates(rows, includeErrors, null, this);
			this.bindingSource.RaiseListChangedEvents = false;
			this.CopyResultsToMainTable(this.GetMainTable(), rows, includeErrors, null);
			this.showAllCheckBox.Checked = false;
			this.bindingSource.RaiseListChangedEvents = false;
			this.ResetRows();
			this.dataGrid.Refresh();
		}

		/// <summary>
		/// Uses the same prefix as `missingMarker`, rebuilt from the translation.
		/// </summary>
		private static bool HasMissingProducts(DataRow[] rows)
		{
			string value = Localizer.Translate(StringTable.ra(-1999524452), null) + StringTable.ra(-1999520422);
			foreach (DataRow dataRow in rows)
			{
				if (dataRow[StringTable.ra(-1999507344)].ToString().StartsWith(value))
				{
					return true;
				}
			}
			return false;
		}

		private static bool HasErrors(DataRow[] rows)
		{
			string value = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999520422);
			foreach (DataRow dataRow in rows)
			{
				if (dataRow[StringTable.ra(-1999505131)].ToString().StartsWith(value))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Skips rows with a missing product, and rows with error status unless `includeErrors` is
		/// set. Each remaining row is matched in the main table by id, and the first match takes
		/// product, size and both dimension values.
		/// </summary>
		private void CopyResultsToMainTable(DataTable table, DataRow[] rows, bool includeErrors, Form owner)
		{
			int num = rows.Length;
			string text = Localizer.Translate(StringTable.ra(-1999507796), null);
			text = text.Replace(StringTable.ra(-1999505056), num.ToString());
			ProgressDialog progress = new ProgressDialog(Localizer.Translate(StringTable.ra(-1999507881), null), text, num, owner);
			try
			{
				foreach (DataRow dataRow in rows)
				{
					progress.IncrementProgress();
					if (!dataRow[StringTable.ra(-1999507344)].ToString().StartsWith(Localizer.Translate(StringTable.ra(-1999524452), null)))
					{
						if (!dataRow[StringTable.ra(-1999505131)].ToString().StartsWith(Localizer.Translate(StringTable.ra(-1999504969), null)) || includeErrors)
						{
							string id = dataRow[StringTable.ra(-1999505137)].ToString();
							string filterExpression = string.Format(StringTable.ra(-1999507816), id);
							DataRow[] matches = this.GetMainTable().Select(filterExpression);
							matches[0][StringTable.ra(-1999507344)] = dataRow[StringTable.ra(-1999507344)];
							matches[0][StringTable.ra(-1999505853)] = dataRow[StringTable.ra(-1999505853)];
							// Both tables' original columns take the applied values, so a later
							// `ResetRow` returns to them instead of the pre-apply values.
							matches[0][StringTable.ra(-1999507581)] = dataRow[StringTable.ra(-1999507344)];
							matches[0][StringTable.ra(-1999507562)] = dataRow[StringTable.ra(-1999505853)];
							matches[0][StringTable.ra(-1999528712)] = dataRow[StringTable.ra(-1999528712)];
							matches[0][StringTable.ra(-1999528722)] = dataRow[StringTable.ra(-1999528722)];
							dataRow[StringTable.ra(-1999507581)] = dataRow[StringTable.ra(-1999507344)];
							dataRow[StringTable.ra(-1999507562)] = dataRow[StringTable.ra(-1999505853)];
						}
					}
				}
			}
			finally
			{
				((IDisposable)progress).Dispose();
			}
		}

		private void OnCloseClick(object sender, EventArgs e)
		{
			base.Close();
		}

		/// <summary>
		/// Mouse-down comes before the click changes the selection, so this snapshot still holds
		/// the rows the user had selected.
		/// </summary>
		private void OnGridMouseDown(object sender, MouseEventArgs e)
		{
			List<int> list = new List<int>();
			foreach (DataGridViewRow dataGridViewRow in this.dataGrid.SelectedRows)
			{
				list.Add(dataGridViewRow.Index);
			}
			this.selectedRowIndices = list;
		}

		private void OnFormResize(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// After the modal editor closes, the configuration list is refilled and the same
		/// configuration name is passed back in.
		/// </summary>
		private void OnRegionConfigClick(object sender, EventArgs e)
		{
			string value = this.regionConfigCombo.SelectedItem.ToString();
			RegionEditorForm form = new RegionEditorForm(AppState.GetRegion(), value);
			form.ProductTable(this.GetSourceTable());
			form.Width = 1120;
			form.Height = 700;
			form.ShowDialog();
			ComboBoxFiller.FillConfigurations(this.regionConfigCombo, AppState.GetRegion(), value);
			this.dataGrid.Focus();
		}

		/// <summary>
		/// The message depends on the product choice: a fixed text for the marker, the
		/// configuration-specific text for the second fixed entry, and a region-model summary for a
		/// named product.
		/// </summary>
		private void OnInfoClick(object sender, EventArgs e)
		{
			string text = null;
			if (this.productCombo.SelectedItem.ToString().StartsWith(StringTable.ra(-1999528805)))
			{
				text = Localizer.Translate(StringTable.ra(-1999527050), null);
			}
			else if (this.productCombo.SelectedItem.ToString() == Localizer.Translate(StringTable.ra(-1999527690), null))
			{
				text = string.Format(Localizer.Translate(StringTable.ra(-1999527276), null), this.regionConfigCombo.SelectedItem);
			}
			else
			{
				string input = this.productCombo.SelectedItem.ToString();
				text = AppState.GetRegionModel().BuildProductSummary(input);
			}
			MessageBox.Show(text, Localizer.Translate(StringTable.ra(-1999524388), null));
			this.dataGrid.Focus();
		}

		private List<string> GetBaseHiddenColumns()
		{
			return this.baseHiddenColumns;
		}

		/// <summary>
		/// Looks up the chosen name among the region's configurations and makes it active for the
		/// region model. Only the second fixed product entry depends on the configuration, so only
		/// that choice triggers recalculation.
		/// </summary>
		private void OnRegionConfigChanged(object sender, EventArgs e)
		{
			string key = this.regionConfigCombo.SelectedItem.ToString();
			AppState.SetRegionConfiguration(QueryHelpers.ConfigurationsByName(AppState.GetRegionRepository().GetRegionConfigurations(AppState.GetRegion()))[key]);
			AppState.GetRegionModel().RegionConfig = AppState.GetActiveRegionConfig();
			if (this.productCombo.SelectedItem.ToString() == Localizer.Translate(StringTable.ra(-1999527690), null))
			{
				this.RecalculateRows(false);
				this.dataGrid.Refresh();
			}
			this.UpdateButtons();
		}

		/// <summary>
		/// `ShowPath` copies the rows from the main table again, which drops edits that were not
		/// applied.
		/// </summary>
		private void OnReloadClick(object sender, EventArgs e)
		{
			this.ShowPath(this.selectedPath);
			this.dataGrid.Focus();
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			this.UpdateAutoFixCellButton();
		}

		/// <summary>
		/// Enables the button for exactly one selected dimension cell on a row whose first level
		/// column equals `StringTable.ra(-1999527546)`, the same rule `OnCellBeginEdit` uses. Any
		/// exception leaves it disabled.
		/// </summary>
		private void UpdateAutoFixCellButton()
		{
			bool enabled = false;
			try
			{
				if (this.dataGrid.SelectedCells.Count == 1 && this.productCombo.SelectedItem != null && !this.productCombo.SelectedItem.ToString().StartsWith(StringTable.ra(-1999528805)))
				{
					DataGridViewCell dataGridViewCell = this.dataGrid.SelectedCells[0];
					string dataPropertyName = dataGridViewCell.OwningColumn.DataPropertyName;
					if (dataPropertyName == StringTable.ra(-1999528712) || dataPropertyName == StringTable.ra(-1999528722))
					{
						DataRow row = ((DataRowView)this.dataGrid.Rows[dataGridViewCell.RowIndex].DataBoundItem).Row;
						if (row[StringTable.ra(-1999535666)].ToString() == StringTable.ra(-1999527546))
						{
							enabled = true;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			this.autoFixCellButton.Enabled = enabled;
		}

		private void OnAutoFixClick(object sender, EventArgs e)
		{
			this.RecalculateRows(true);
		}

		/// <summary>
		/// Sets `unitPrefix` and `originalCellValue` the way `OnCellBeginEdit` does, then opens the
		/// dialog for this cell.
		/// </summary>
		private void OnAutoFixCellClick(object sender, EventArgs e)
		{
			DataGridViewCell dataGridViewCell = this.dataGrid.SelectedCells[0];
			DataRow row = ((DataRowView)this.dataGrid.Rows[dataGridViewCell.RowIndex].DataBoundItem).Row;
			string dataPropertyName = dataGridViewCell.OwningColumn.DataPropertyName;
			if (row[StringTable.ra(-1999535666)].ToString() != StringTable.ra(-1999527546))
			{
				return;
			}
			this.unitPrefix = RegionModel.ExtractUnitPrefix(row[StringTable.ra(-1999531517)].ToString());
			this.originalCellValue = dataGridViewCell.Value.ToString();
			this.ShowAutoFixDialog(row, dataGridViewCell, dataPropertyName);
		}

		private void OnHiddenButtonClick(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Each click toggles the filter. When it is on, rows stay visible only with a non-zero
		/// error code or a status or error text starting with the error prefix. When it is off,
		/// every hidden row is shown. Rows with a DBNull code are never changed.
		/// </summary>
		private void OnIssuesFilterClick(object sender, EventArgs e)
		{
			string value = Localizer.Translate(StringTable.ra(-1999504969), null) + StringTable.ra(-1999520422);
			this.showOnlyIssues = !this.showOnlyIssues;
			this.bindingSource.RaiseListChangedEvents = false;
			foreach (DataGridViewRow dataGridViewRow in this.dataGrid.Rows)
			{
				DataRow row = ((DataRowView)dataGridViewRow.DataBoundItem).Row;
				if (!(row[StringTable.ra(-1999504297)] is DBNull))
				{
					int errorCode = Convert.ToInt32(row[StringTable.ra(-1999504297)].ToString());
					bool hasError = row[StringTable.ra(-1999505131)].ToString().StartsWith(value) || row[StringTable.ra(-1999510779)].ToString().StartsWith(value);
					try
					{
						if (this.showOnlyIssues)
						{
							// The grid cannot hide the row holding the current cell, so the
							// current cell is cleared first.
							if (this.dataGrid.CurrentCell != null && dataGridViewRow.Index == this.dataGrid.CurrentCell.RowIndex)
							{
								this.dataGrid.CurrentCell = null;
							}
							dataGridViewRow.Visible = (errorCode != 0 || hasError);
						}
						else if (!dataGridViewRow.Visible)
						{
							dataGridViewRow.Visible = true;
						}
					}
					catch (Exception ex)
					{
						// A failure on one row is logged, and the loop goes on with the next row.
						ErrorLogger.Log(ex.Message);
					}
				}
			}
			this.bindingSource.RaiseListChangedEvents = true;
			this.dataGrid.Refresh();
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
		/// Sets the grid to read-only, which the constructor overrides, and wires only `CellClick`
		/// and `MouseDown` on the grid. The close button is also the form's cancel button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DataEditorForm));
			this.dataGrid = new DataGridView();
			this.applyButton = new Button();
			this.closeButton = new Button();
			this.pathLabel = new Label();
			this.productLabel = new Label();
			this.productCombo = new CellComboBox();
			this.showAllCheckBox = new CheckBox();
			this.pathTree = new ComboTreeBox();
			this.hiddenCombo = new ComboBox();
			this.regionConfigButton = new Button();
			this.regionConfigCombo = new ComboBox();
			this.regionConfigLabel = new Label();
			this.bindingSource = new BindingSource(this.components);
			this.rowCountLabel = new Label();
			this.toolTip = new ToolTip(this.components);
			this.infoButton = new Button();
			this.logoPictureBox = new PictureBox();
			this.reloadButton = new Button();
			this.productToolTip = new ToolTip(this.components);
			this.autoFixButton = new Button();
			this.autoFixCellButton = new Button();
			this.hiddenButton = new Button();
			this.issuesFilterButton = new Button();
			((ISupportInitialize)this.dataGrid).BeginInit();
			((ISupportInitialize)this.bindingSource).BeginInit();
			((ISupportInitialize)this.logoPictureBox).BeginInit();
			base.SuspendLayout();
			this.dataGrid.AllowUserToAddRows = false;
			this.dataGrid.AllowUserToDeleteRows = false;
			this.dataGrid.AllowUserToResizeRows = false;
			this.dataGrid.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.dataGrid.BackgroundColor = SystemColors.Control;
			this.dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGrid.Location = new Point(12, 67);
			this.dataGrid.Name = StringTable.ra(-1999507905);
			this.dataGrid.ReadOnly = true;
			this.dataGrid.Size = new Size(960, 203);
			this.dataGrid.TabIndex = 0;
			this.dataGrid.CellClick += this.OnCellClick;
			this.dataGrid.MouseDown += this.OnGridMouseDown;
			this.applyButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.applyButton.Location = new Point(824, 276);
			this.applyButton.Name = StringTable.ra(-1999509037);
			this.applyButton.Size = new Size(148, 23);
			this.applyButton.TabIndex = 1;
			this.applyButton.Text = StringTable.ra(-1999527902);
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += this.OnApplyClick;
			this.closeButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.closeButton.DialogResult = DialogResult.Cancel;
			this.closeButton.Location = new Point(670, 276);
			this.closeButton.Name = StringTable.ra(-1999526717);
			this.closeButton.Size = new Size(148, 23);
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = StringTable.ra(-1999527811);
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += this.OnCloseClick;
			this.pathLabel.AutoSize = true;
			this.pathLabel.Location = new Point(12, 16);
			this.pathLabel.Name = StringTable.ra(-1999509023);
			this.pathLabel.Size = new Size(41, 13);
			this.pathLabel.TabIndex = 3;
			this.pathLabel.Text = StringTable.ra(-1999509001);
			this.productLabel.AutoSize = true;
			this.productLabel.Location = new Point(418, 43);
			this.productLabel.Name = StringTable.ra(-1999509120);
			this.productLabel.Size = new Size(73, 13);
			this.productLabel.TabIndex = 3;
			this.productLabel.Text = StringTable.ra(-1999509095);
			this.productCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.productCombo.FormattingEnabled = true;
			this.productCombo.Location = new Point(522, 39);
			this.productCombo.Name = StringTable.ra(-1999509070);
			this.productCombo.Size = new Size(193, 21);
			this.productCombo.TabIndex = 4;
			this.showAllCheckBox.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.showAllCheckBox.AutoSize = true;
			this.showAllCheckBox.Location = new Point(19, 280);
			this.showAllCheckBox.Name = StringTable.ra(-1999509173);
			this.showAllCheckBox.Size = new Size(151, 17);
			this.showAllCheckBox.TabIndex = 5;
			this.showAllCheckBox.Text = StringTable.ra(-1999527879);
			this.toolTip.SetToolTip(this.showAllCheckBox, StringTable.ra(-1999527879));
			this.showAllCheckBox.UseVisualStyleBackColor = true;
			this.showAllCheckBox.CheckedChanged += this.OnShowAllChanged;
			this.pathTree.DropDownHeight = 200;
			this.pathTree.DroppedDown = false;
			this.pathTree.Location = new Point(96, 12);
			this.pathTree.Name = StringTable.ra(-1999509147);
			this.pathTree.NullValue = StringTable.ra(-1999527562);
			this.pathTree.SelectedNode = null;
			this.pathTree.Size = new Size(619, 21);
			this.pathTree.TabIndex = 5;
			this.toolTip.SetToolTip(this.pathTree, StringTable.ra(-1999509236));
			this.pathTree.SelectedNodeChanged += this.OnPathNodeChanged;
			this.pathTree.DropDownClosed += this.OnPathDropDownClosed;
			this.hiddenCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.hiddenCombo.FormattingEnabled = true;
			this.hiddenCombo.Location = new Point(784, 169);
			this.hiddenCombo.Name = StringTable.ra(-1999509192);
			this.hiddenCombo.Size = new Size(55, 21);
			this.hiddenCombo.TabIndex = 4;
			this.hiddenCombo.Visible = false;
			this.regionConfigButton.Image = (Image)componentResourceManager.GetObject(StringTable.ra(-1999509288));
			this.regionConfigButton.Location = new Point(356, 39);
			this.regionConfigButton.Name = StringTable.ra(-1999509252);
			this.regionConfigButton.Size = new Size(26, 23);
			this.regionConfigButton.TabIndex = 7;
			this.toolTip.SetToolTip(this.regionConfigButton, StringTable.ra(-1999527014));
			this.regionConfigButton.UseVisualStyleBackColor = true;
			this.regionConfigButton.Click += this.OnRegionConfigClick;
			this.regionConfigCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.regionConfigCombo.FormattingEnabled = true;
			this.regionConfigCombo.Items.AddRange(new object[]
			{
				StringTable.ra(-1999505102)
			});
			this.regionConfigCombo.Location = new Point(121, 40);
			this.regionConfigCombo.Name = StringTable.ra(-1999526634);
			this.regionConfigCombo.Size = new Size(233, 21);
			this.regionConfigCombo.TabIndex = 6;
			this.regionConfigCombo.SelectedIndexChanged += this.OnRegionConfigChanged;
			this.regionConfigLabel.AutoSize = true;
			this.regionConfigLabel.Location = new Point(12, 43);
			this.regionConfigLabel.Name = StringTable.ra(-1999509346);
			this.regionConfigLabel.Size = new Size(69, 13);
			this.regionConfigLabel.TabIndex = 3;
			this.regionConfigLabel.Text = StringTable.ra(-1999509321);
			this.rowCountLabel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.rowCountLabel.AutoSize = true;
			this.rowCountLabel.Location = new Point(246, 281);
			this.rowCountLabel.Name = StringTable.ra(-1999509429);
			this.rowCountLabel.Size = new Size(35, 13);
			this.rowCountLabel.TabIndex = 10;
			this.rowCountLabel.Text = StringTable.ra(-1999528993);
			this.rowCountLabel.Visible = false;
			this.infoButton.Image = (Image)componentResourceManager.GetObject(StringTable.ra(-1999509413));
			this.infoButton.Location = new Point(717, 38);
			this.infoButton.Name = StringTable.ra(-1999509387);
			this.infoButton.Size = new Size(26, 23);
			this.infoButton.TabIndex = 7;
			this.infoButton.UseVisualStyleBackColor = true;
			this.infoButton.Click += this.OnInfoClick;
			this.logoPictureBox.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.logoPictureBox.Image = (Image)componentResourceManager.GetObject(StringTable.ra(-1999509491));
			this.logoPictureBox.Location = new Point(773, 12);
			this.logoPictureBox.Margin = new Padding(0);
			this.logoPictureBox.Name = StringTable.ra(-1999509467);
			this.logoPictureBox.Size = new Size(199, 49);
			this.logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			this.logoPictureBox.TabIndex = 6;
			this.logoPictureBox.TabStop = false;
			this.reloadButton.Image = (Image)componentResourceManager.GetObject(StringTable.ra(-1999509445));
			this.reloadButton.Location = new Point(717, 11);
			this.reloadButton.Name = StringTable.ra(-1999508524);
			this.reloadButton.Size = new Size(26, 23);
			this.reloadButton.TabIndex = 12;
			this.reloadButton.UseVisualStyleBackColor = true;
			this.reloadButton.Click += this.OnReloadClick;
			this.autoFixButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.autoFixButton.Location = new Point(546, 276);
			this.autoFixButton.Name = StringTable.ra(-1999508497);
			this.autoFixButton.Size = new Size(67, 23);
			this.autoFixButton.TabIndex = 20;
			this.autoFixButton.Text = StringTable.ra(-1999528940);
			this.autoFixButton.UseVisualStyleBackColor = true;
			this.autoFixButton.Click += this.OnAutoFixClick;
			this.autoFixCellButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.autoFixCellButton.Image = (Image)componentResourceManager.GetObject(StringTable.ra(-1999508605));
			this.autoFixCellButton.Location = new Point(615, 276);
			this.autoFixCellButton.Name = StringTable.ra(-1999508578);
			this.autoFixCellButton.Size = new Size(26, 23);
			this.autoFixCellButton.TabIndex = 19;
			this.autoFixCellButton.UseVisualStyleBackColor = true;
			this.autoFixCellButton.Click += this.OnAutoFixCellClick;
			this.hiddenButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.hiddenButton.Image = (Image)componentResourceManager.GetObject(StringTable.ra(-1999508557));
			this.hiddenButton.Location = new Point(482, 276);
			this.hiddenButton.Name = StringTable.ra(-1999534800);
			this.hiddenButton.Size = new Size(26, 23);
			this.hiddenButton.TabIndex = 19;
			this.hiddenButton.UseVisualStyleBackColor = true;
			this.hiddenButton.Visible = false;
			this.hiddenButton.Click += this.OnHiddenButtonClick;
			this.issuesFilterButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.issuesFilterButton.Image = (Image)componentResourceManager.GetObject(StringTable.ra(-1999508660));
			this.issuesFilterButton.Location = new Point(744, 38);
			this.issuesFilterButton.Name = StringTable.ra(-1999508630);
			this.issuesFilterButton.Size = new Size(26, 23);
			this.issuesFilterButton.TabIndex = 21;
			this.issuesFilterButton.UseVisualStyleBackColor = true;
			this.issuesFilterButton.Click += this.OnIssuesFilterClick;
			this.AutoScaleDimensions = new SizeF(96f, 96f);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.CancelButton = this.closeButton;
			base.ClientSize = new Size(984, 311);
			base.Controls.Add(this.issuesFilterButton);
			base.Controls.Add(this.autoFixButton);
			base.Controls.Add(this.hiddenButton);
			base.Controls.Add(this.autoFixCellButton);
			base.Controls.Add(this.reloadButton);
			base.Controls.Add(this.productCombo);
			base.Controls.Add(this.infoButton);
			base.Controls.Add(this.regionConfigButton);
			base.Controls.Add(this.productLabel);
			base.Controls.Add(this.pathTree);
			base.Controls.Add(this.logoPictureBox);
			base.Controls.Add(this.regionConfigCombo);
			base.Controls.Add(this.regionConfigLabel);
			base.Controls.Add(this.pathLabel);
			base.Controls.Add(this.rowCountLabel);
			base.Controls.Add(this.showAllCheckBox);
			base.Controls.Add(this.hiddenCombo);
			base.Controls.Add(this.closeButton);
			base.Controls.Add(this.applyButton);
			base.Controls.Add(this.dataGrid);
			this.MinimumSize = new Size(1000, 300);
			base.Name = StringTable.ra(-1999508610);
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = StringTable.ra(-1999508716);
			base.FormClosing += this.OnFormClosing;
			base.Load += this.OnLoad;
			base.Resize += this.OnFormResize;
			((ISupportInitialize)this.dataGrid).EndInit();
			((ISupportInitialize)this.bindingSource).EndInit();
			((ISupportInitialize)this.logoPictureBox).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private sealed partial class CellEditContext
		{
			/// <summary>
			/// The form and the cell, column and new value are captured at end-edit time, so the
			/// queued commit does not have to read them from the grid again.
			/// </summary>
			public DataEditorForm owner;

			public DataGridViewCellEventArgs cellArgs;

			public DataGridViewCell cell;

			public string newValue;

			public string columnName;
		}
	}
}
