/*
 * Edits the named configurations of one region: a combo box picks a configuration, a model grid
 * shows one row per product-family path with a material and three shape sizes, and a lower grid
 * lists the products behind the selected size cell. RefreshModelTable turns currentConfig's path
 * map and calculation methods into modelTable, and ApplyModelTable writes the table back before
 * the repository saves it. Each edit sets currentConfig.isLoaded, which enables Save, disables
 * Export and makes ConfirmDiscardChanges prompt before switching, adding, importing or closing.
 * The current selection passes from the model grid to the product handlers through
 * currentSystemPath, currentShape and currentProductName.
 */
using MelteTia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Data = MelteTia.Data;

internal sealed class RegionEditorForm : Form
{
	private IContainer components;

	private ComboBox comboBoxRegionConfig;

	private Label labelRegionConfig;

	private Label labelRegion;

	private Button buttonAdd;

	private Button buttonExport;

	private Button buttonImport;

	private Button buttonSave;

	private Button buttonCancel;

	private Label labelRegionName;

	private Button buttonDelete;

	private Label labelSeparator;

	private ToolTip toolTip;

	/// <summary>
	/// Text of the model cell when its edit began, or empty for DBNull; OnModelCellEndEdit writes
	/// it back when ConfirmProductChange refuses the new choice.
	/// </summary>
	private string previousCellValue = string.Empty;

	private List<string> recentMaterials = new List<string>();

	/// <summary>
	/// Index of the material combo entry chosen before the current change;
	/// OnMaterialSelectionChanged returns to it when the add dialog is cancelled, and
	/// OnAddUnknownClick overwrites the entry at this index.
	/// </summary>
	private int lastSelectedIndex;

	/// <summary>
	/// Set while the material handler changes SelectedIndex itself, so the nested
	/// SelectedIndexChanged events return at once instead of opening the dialog again.
	/// </summary>
	private bool suppressSelectionChange;

	/// <summary>
	/// Set while OnRegionConfigChanged puts the old name back into the combo after the user
	/// cancels, so that change is not handled as a new selection.
	/// </summary>
	private bool suppressConfigChange;

	/// <summary>
	/// Source rows for adding model rows, read through ProductTable() by OnAddModelRowClick and
	/// OnAddMissingRowsClick; it has to be assigned through the internal setter before those menu
	/// items are used.
	/// </summary>
	private DataTable productTable;

	private MelteTia.Data.Region currentRegion;

	/// <summary>
	/// All configurations of the region keyed by name; the combo box items hold the same names, and
	/// every lookup by the selected name relies on the two staying in step.
	/// </summary>
	private Dictionary<string, RegionConfiguration> configsByName;

	private string preferredConfigName;

	/// <summary>
	/// Configuration shown in the grids; null before the first selection and after a delete. Most
	/// handlers dereference it without a check, so they only run once a configuration is selected.
	/// </summary>
	private RegionConfiguration currentConfig;

	/// <summary>
	/// DataTable bound to the model grid through bindingSource and a sorted DataView; row edits,
	/// additions and deletions go into it and reach the configuration only through ApplyModelTable.
	/// </summary>
	private DataTable modelTable;

	/// <summary>
	/// Editor for the material and size cells, hosted inside the model grid and shown over the cell
	/// being edited.
	/// </summary>
	private CellComboBox cellComboBox;

	/// <summary>
	/// Editor for the thickness text column of the product grid, hosted inside that grid.
	/// </summary>
	private ComboBox thicknessComboBox;

	private Label labelStatus;

	/// <summary>
	/// Products for the size value shown in the product grid, keyed by product name; replaced by
	/// ShowProductsForRow and emptied by ClearProductSelection.
	/// </summary>
	private Dictionary<string, Data.Product> productsByName = new Dictionary<string, Data.Product>();

	/// <summary>
	/// Undo stack of thickness step maps for the current pipe product; the bottom entry is the
	/// starting map, so undo only pops while more than one entry is left.
	/// </summary>
	private Stack<Dictionary<int, string>> rowStack = new Stack<Dictionary<int, string>>();

	private ToolStripMenuItem editStepMenuItem;

	private ToolStripMenuItem deleteStepMenuItem;

	private ToolStripMenuItem undoStepMenuItem;

	private SplitContainer splitContainer;

	private PictureBox pictureBoxModelMenu;

	private DataGridView dataGridViewModel;

	private Label labelModelInfo;

	private PictureBox pictureBoxProductMenu;

	private PictureBox pictureBoxThicknessMenu;

	private DataGridView dataGridViewProducts;

	private Label labelProductInfo;

	private DataGridView dataGridViewThickness;

	private Label labelThicknessInfo;

	private PictureBox pictureBoxLogo;

	private DataGridViewTextBoxColumn colDescription;

	private DataGridViewTextBoxColumn colOneSidedText;

	private DataGridViewComboBoxColumn colOneSided;

	private DataGridViewTextBoxColumn colSeries;

	private DataGridViewTextBoxColumn colIndex;

	private DataGridViewTextBoxColumn colPipeThickness;

	private BindingSource bindingSource;

	private DataGridViewTextBoxColumn colThickness;

	private Button buttonAddUnknown;

	private Panel panelThickness;

	/// <summary>
	/// Separate tooltip for entries of an open drop-down list, shown and hidden by the hover
	/// handlers, apart from the tooltip attached to the closed combo box.
	/// </summary>
	private ToolTip dropDownToolTip;

	/// <summary>
	/// Path key (model column at index 7) of the row whose size cell was last selected; set in
	/// DescribeCell and used to find or create product configurations.
	/// </summary>
	private string currentSystemPath;

	/// <summary>
	/// Shape of the size column last selected, or null when another column was selected; together
	/// with currentSystemPath and a product name it identifies a product configuration.
	/// </summary>
	private Data.Product.Shape? currentShape;

	/// <summary>
	/// Product configuration that thickness edits write into; reassigned by GetDefaultThicknessText
	/// for each duct product listed and by the reset handler.
	/// </summary>
	private ProductConfiguration currentProductConfig;

	/// <summary>
	/// Name of the product last selected in the product grid; productsByName must contain it for
	/// UpdateThicknessPanel and OnResetProductClick.
	/// </summary>
	private string currentProductName;

	/// <summary>
	/// Localized label text shown while no product list is displayed; set in OnFormLoad.
	/// </summary>
	private string productInfoDefaultText;

	/// <summary>
	/// Localized format string that ShowProductsForRow fills with the row's family text in upper
	/// case.
	/// </summary>
	private string productInfoFormat;

	/// <summary>
	/// Builds the controls, then moves the editor controls into the grids and wires the edit
	/// events. Configurations are not loaded here; OnFormLoad does that, so the region and
	/// preferred name are only stored.
	/// </summary>
	public RegionEditorForm(MelteTia.Data.Region region, string preferredRegionConfigName)
	{
		InitializeComponent();
		// Uses an icon image from the application folder when the file exists; without it the form
		// keeps its default icon.
		string imagePath = Path.Combine(AppState.ApplicationPath, StringTable.ra(-1999535834));
		if (File.Exists(imagePath))
		{
			Image img = Image.FromFile(imagePath);
			base.Icon = Icon.FromHandle(((Bitmap)img).GetHicon());
		}
		currentRegion = region;
		preferredConfigName = preferredRegionConfigName;
		labelRegionName.Text = region.Name;
		// Added to the grid's own Controls so the editor is placed in grid coordinates over a
		// cell; it stays hidden until OnModelCellBeginEdit opens it.
		cellComboBox = new CellComboBox();
		cellComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		cellComboBox.Visible = false;
		dataGridViewModel.Controls.Add(cellComboBox);
		// The add button is moved from the form into the grid so it can be positioned next to the
		// cell editor.
		base.Controls.Remove(buttonAddUnknown);
		dataGridViewModel.Controls.Add(buttonAddUnknown);
		buttonAddUnknown.Click += this.OnAddUnknownClick;
		dataGridViewModel.SelectionChanged += this.OnModelSelectionChanged;
		dataGridViewModel.CellBeginEdit += this.OnModelCellBeginEdit;
		dataGridViewModel.CellEndEdit += new DataGridViewCellEventHandler(this.OnModelCellEndEdit);
		dataGridViewModel.CellFormatting += new DataGridViewCellFormattingEventHandler(this.OnModelCellFormatting);
		new CellEditorOverlay(dataGridViewModel, cellComboBox, null, buttonAddUnknown);
		// The designer makes the grid read-only, which would stop CellBeginEdit from firing; with
		// it writable, OnModelCellBeginEdit decides per column and cancels the rest.
		dataGridViewModel.ReadOnly = false;
		thicknessComboBox = new ComboBox();
		thicknessComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		thicknessComboBox.Visible = false;
		dataGridViewProducts.Controls.Add(thicknessComboBox);
		dataGridViewProducts.SelectionChanged += this.OnProductSelectionChanged;
		dataGridViewProducts.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.OnProductCellBeginEdit);
		dataGridViewProducts.CellEndEdit += new DataGridViewCellEventHandler(this.OnProductCellEndEdit);
		// As with the model grid, editing is allowed here only so OnProductCellBeginEdit can open
		// the thickness combo for one column.
		dataGridViewProducts.ReadOnly = false;
	}

	/// <summary>
	/// Getter and setter for productTable, written as two overloads of one method name.
	/// </summary>
	public DataTable ProductTable()
	{
		return productTable;
	}

	internal void ProductTable(DataTable value)
	{
		productTable = value;
	}

	private void LogState(string message)
	{
		if (message != null)
		{
			ErrorLogger.Log(message);
		}
		ErrorLogger.WriteLine(StringTable.ra(-1999515243), currentConfig?.Name);
		ErrorLogger.WriteLine(StringTable.ra(-1999515219), currentConfig.ProdThicknessConfigs != null);
		ErrorLogger.WriteLine(StringTable.ra(-1999515316), currentSystemPath);
		ErrorLogger.WriteLine(StringTable.ra(-1999515290), currentShape);
		ErrorLogger.WriteLine(StringTable.ra(-1999515271), currentProductName);
	}

	/// <summary>
	/// Colours whole rows whose new-row flag (column index 10) is true in Lavender;
	/// OnAddMissingRowsClick sets that flag and RefreshModelTable clears it. Only the family
	/// column's formatting does the work, so the row colour is set once per row rather than for
	/// each cell.
	/// </summary>
	private void OnModelCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
	{
		DataGridView dataGridView = dataGridViewModel;
		if (dataGridView.Columns[e.ColumnIndex].Name.Equals(StringTable.ra(-1999536055)))
		{
			DataRow row = ((DataRowView)dataGridView.Rows[e.RowIndex].DataBoundItem).Row;
			// DBNull is tested first because Convert.ToBoolean throws an InvalidCastException for
			// DBNull.
			if (!(row[StringTable.ra(-1999535244)] is DBNull) && Convert.ToBoolean(row[StringTable.ra(-1999535244)]))
			{
				dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Lavender;
			}
			else
			{
				dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = dataGridView.DefaultCellStyle.BackColor;
			}
		}
	}

	/// <summary>
	/// Localizes captions and headers, disables all three panels, then prepares the region model
	/// and loads the configuration list; the grids fill only when a configuration becomes selected.
	/// </summary>
	private void OnFormLoad(object sender, EventArgs e)
	{
		base.Text = Localizer.Translate(StringTable.ra(-1999525287));
		labelRegionConfig.Text = Localizer.Translate(StringTable.ra(-1999509321));
		labelRegion.Text = Localizer.Translate(StringTable.ra(-1999525379));
		labelModelInfo.Text = Localizer.Translate(StringTable.ra(-1999511619));
		labelThicknessInfo.Text = Localizer.Translate(StringTable.ra(-1999524948));
		productInfoDefaultText = Localizer.Translate(StringTable.ra(-1999525117));
		productInfoFormat = Localizer.Translate(StringTable.ra(-1999525155));
		labelProductInfo.Text = productInfoDefaultText;
		buttonAdd.Text = Localizer.Translate(StringTable.ra(-1999523696));
		buttonDelete.Text = Localizer.Translate(StringTable.ra(-1999522281));
		buttonCancel.Text = Localizer.Translate(StringTable.ra(-1999527811));
		buttonSave.Text = Localizer.Translate(StringTable.ra(-1999531550));
		dataGridViewModel.AllowUserToResizeRows = false;
		dataGridViewProducts.Columns[StringTable.ra(-1999515370)].HeaderText = Localizer.Translate(StringTable.ra(-1999527611));
		dataGridViewProducts.Columns[StringTable.ra(-1999515349)].HeaderText = Localizer.Translate(StringTable.ra(-1999530131));
		dataGridViewProducts.Columns[StringTable.ra(-1999515330)].HeaderText = Localizer.Translate(StringTable.ra(-1999530219));
		dataGridViewThickness.Columns[StringTable.ra(-1999532450)].HeaderText = Localizer.Translate(StringTable.ra(-1999530255));
		dataGridViewThickness.Columns[StringTable.ra(-1999532462)].HeaderText = Localizer.Translate(StringTable.ra(-1999530354));
		dataGridViewThickness.Columns[StringTable.ra(-1999532438)].HeaderText = Localizer.Translate(StringTable.ra(-1999530329));
		dataGridViewThickness.KeyDown += new KeyEventHandler(this.OnThicknessKeyDown);
		SetProductsEnabled(enabled: false);
		SetThicknessEnabled(enabled: false);
		SetModelEnabled(enabled: false);
		if (currentRegion != null)
		{
			labelRegionName.Text = currentRegion.VerName;
			AppState.GetRegionModel().ApplyRegion(currentRegion);
			// The registry must exist before LoadRegionConfigurations, because rebuilding the
			// model table calls MoveToFront on it for every row that has a material.
			AppState.GetRegionModel().ConfigRegistry = new RecentItemStore();
			// If this selects the preferred name, the combo's SelectedIndexChanged runs
			// OnRegionConfigChanged, which fills the grids.
			LoadRegionConfigurations(currentRegion, preferredConfigName);
		}
	}

	/// <summary>
	/// Returns true when the caller must stop. With no configuration or isLoaded false it returns
	/// false at once. Yes saves through OnSaveClick; No reloads the configuration from its file and
	/// rebuilds the grids, dropping the edits; both then return false so the caller goes on. Cancel
	/// returns true.
	/// </summary>
	private bool ConfirmDiscardChanges()
	{
		if (currentConfig != null && currentConfig.isLoaded)
		{
			// The translated text has one part replaced before string.Format inserts the
			// configuration name.
			DialogResult dialogResult = MessageBox.Show(string.Format(Localizer.Translate(StringTable.ra(-1999515434)).Replace(StringTable.ra(-1999515515), StringTable.ra(-1999520103)), currentConfig.Name), Localizer.Translate(StringTable.ra(-1999530441)), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
			switch (dialogResult)
			{
			case DialogResult.Yes:
				OnSaveClick(null, null);
				break;
			case DialogResult.No:
				currentConfig = ReloadConfiguration(currentConfig.Name);
				RefreshAfterReload();
				break;
			case DialogResult.Cancel:
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Cancelling the prompt keeps the form open.
	/// </summary>
	private void OnFormClosing(object sender, FormClosingEventArgs e)
	{
		e.Cancel = ConfirmDiscardChanges();
	}

	/// <summary>
	/// Fills the combo with the configuration names in dictionary order, then asks ComboBoxHelper
	/// to select the preferred name.
	/// </summary>
	private void LoadRegionConfigurations(MelteTia.Data.Region region, string preferredName)
	{
		List<RegionConfiguration> list = AppState.GetRegionRepository().GetRegionConfigurations(region);
		configsByName = QueryHelpers.ConfigurationsByName(list);
		foreach (string key in configsByName.Keys)
		{
			comboBoxRegionConfig.Items.Add(key);
		}
		ComboBoxHelper.SelectComboItem(comboBoxRegionConfig, preferredName, null);
	}

	/// <summary>
	/// Switches the grids to the configuration chosen in the combo. Reselecting the current name
	/// does nothing. When a different name is picked and ConfirmDiscardChanges returns true, the
	/// old name is put back under suppressConfigChange; otherwise the configuration becomes active
	/// in AppState and the region model, the model table is rebuilt, and the current cells of both
	/// grids are restored by index.
	/// </summary>
	private void OnRegionConfigChanged(object sender, EventArgs e)
	{
		if (suppressConfigChange)
		{
			return;
		}
		string text = comboBoxRegionConfig.SelectedItem.ToString();
		if (currentConfig != null && text == currentConfig.Name)
		{
			return;
		}
		// With currentConfig null, as on first load or after a delete, no prompt is shown and the
		// else branch runs.
		if (currentConfig != null && text != currentConfig.Name && ConfirmDiscardChanges())
		{
			suppressConfigChange = true;
			comboBoxRegionConfig.SelectedItem = currentConfig.Name;
			suppressConfigChange = false;
		}
		else
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			// Cell positions are read before the rebuild and put back afterwards; a position past
			// the new row count is dropped silently by RestoreCurrentCellPosition.
			int[] array = GetCurrentCellPosition(dataGridViewModel);
			int[] array2 = GetCurrentCellPosition(dataGridViewProducts);
			currentConfig = configsByName[text];
			AppState.SetRegionConfiguration(configsByName[text]);
			AppState.GetRegionModel().RegionConfig = AppState.GetActiveRegionConfig();
			AppState.GetRegionModel().ReloadConfigurations(false);
			RefreshModelTable();
			RestoreCurrentCellPosition(dataGridViewModel, array);
			RestoreCurrentCellPosition(dataGridViewProducts, array2);
			UpdateButtonStates();
		}
	}

	/// <summary>
	/// Sets the buttons from two flags. Pending changes disable Delete, Export and Save. Without
	/// them, isLoaded true enables Save and disables Export, and isLoaded false enables Export and
	/// disables Save. Import stays enabled, and all three panels are enabled.
	/// </summary>
	private void UpdateButtonStates()
	{
		bool pendingChanges = currentConfig.GetHasPendingChanges();
		bool isLoaded = currentConfig.isLoaded;
		buttonDelete.Enabled = !pendingChanges;
		buttonExport.Enabled = !pendingChanges && !isLoaded;
		buttonImport.Enabled = true;
		buttonSave.Enabled = (!pendingChanges && isLoaded);
		SetModelEnabled(enabled: true);
		SetProductsEnabled(enabled: true);
		SetThicknessEnabled(enabled: true);
	}

	/// <summary>
	/// Opens RegionConfigDialog for a new configuration after giving the user the chance to save or
	/// drop current edits. On OK the new configuration is saved at once, added to the dictionary
	/// and combo, and made current before the combo selection changes.
	/// </summary>
	private void OnAddClick(object sender, EventArgs e)
	{
		string name = Convert.ToString(comboBoxRegionConfig.SelectedItem);
		if (ConfirmDiscardChanges())
		{
			return;
		}
		RegionConfigDialog dialog = new RegionConfigDialog(currentRegion, currentConfig, configsByName);
		DialogResult dialogResult = dialog.ShowDialog();
		if (DialogResult.OK == dialogResult)
		{
			RegionConfiguration regionConfiguration = dialog.GetConfiguration();
			regionConfiguration.isLoaded = true;
			AppState.GetRegionRepository().SaveConfiguration(regionConfiguration, false);
			// Dictionary.Add throws if the name is already a key, so the dialog's name has to be
			// new.
			configsByName.Add(regionConfiguration.Name, regionConfiguration);
			// Because currentConfig already has the new name, the SelectedItem change below
			// reaches OnRegionConfigChanged with an equal name and returns there without
			// rebuilding the model table.
			currentConfig = regionConfiguration;
			comboBoxRegionConfig.Items.Add(regionConfiguration.Name);
			comboBoxRegionConfig.SelectedItem = regionConfiguration.Name;
			UpdateButtonStates();
		}
	}

	/// <summary>
	/// Replaces the dictionary entry with a fresh copy loaded from that entry's save path and
	/// returns it, so in-memory edits of that configuration are discarded. The name must already be
	/// a key.
	/// </summary>
	private RegionConfiguration ReloadConfiguration(string name)
	{
		string fileName = (configsByName[name]).GetSavePath();
		configsByName[name] = RegionConfiguration.Load(fileName);
		return configsByName[name];
	}

	/// <summary>
	/// Updates Save, Export and Delete straight from the flags, then rebuilds the model table while
	/// keeping the current cells of both grids.
	/// </summary>
	private void RefreshAfterReload()
	{
		buttonSave.Enabled = currentConfig.isLoaded;
		buttonExport.Enabled = !currentConfig.isLoaded;
		buttonDelete.Enabled = !currentConfig.GetHasPendingChanges();
		int[] modelPosition = GetCurrentCellPosition(dataGridViewModel);
		int[] productPosition = GetCurrentCellPosition(dataGridViewProducts);
		RefreshModelTable();
		RestoreCurrentCellPosition(dataGridViewModel, modelPosition);
		RestoreCurrentCellPosition(dataGridViewProducts, productPosition);
	}

	/// <summary>
	/// Returns {row, column} of the current cell, or null when there is none.
	/// </summary>
	private int[] GetCurrentCellPosition(DataGridView dataGridView)
	{
		DataGridViewCell currentCell = dataGridView.CurrentCell;
		if (currentCell == null)
		{
			return null;
		}
		return new int[2]
		{
			currentCell.RowIndex,
			currentCell.ColumnIndex
		};
	}

	/// <summary>
	/// Does nothing for null. Indexes that no longer exist after a rebuild make the indexer throw,
	/// and the empty catch leaves the current cell as it is.
	/// </summary>
	private void RestoreCurrentCellPosition(DataGridView dataGridView, int[] position)
	{
		try
		{
			if (position != null)
			{
				dataGridView.CurrentCell = dataGridView.Rows[position[0]].Cells[position[1]];
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// After confirmation deletes the configuration's file when it has a save path, removes it from
	/// the dictionary and combo, and clears currentConfig. Selecting the first remaining name then
	/// runs OnRegionConfigChanged with currentConfig null, so no discard prompt appears; with no
	/// names left currentConfig stays null.
	/// </summary>
	private void OnDeleteClick(object sender, EventArgs e)
	{
		string name = currentConfig.Name;
		if (MessageBox.Show(string.Format(Localizer.Translate(StringTable.ra(-1999530406)), name), Localizer.Translate(StringTable.ra(-1999530441)), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
		{
			return;
		}
		RegionConfiguration regionConfiguration = currentConfig;
		if (regionConfiguration.GetSavePath() != null)
		{
			File.Delete(regionConfiguration.GetSavePath());
		}
		configsByName.Remove(name);
		currentConfig = null;
		comboBoxRegionConfig.Items.Remove(name);
		if (comboBoxRegionConfig.Items.Count > 0)
		{
			comboBoxRegionConfig.SelectedIndex = 0;
		}
	}

	/// <summary>
	/// Rebuilds modelTable from currentConfig and binds it to the model grid. Each key of the path
	/// map becomes one row, filled by position: 0 and 1 the first two path parts, 2 the normalized
	/// family, 3 the material text, 4 to 6 the round, rectangular and oval sizes, 7 the full path,
	/// 8 the stored material text, 9 the sort key and 10 the new-row flag.
	/// </summary>
	private void RefreshModelTable()
	{
		string text = StringTable.ra(-1999515504);
		// Keys are the column names, added to the table in enumeration order; values are the
		// header texts handed to ApplyColumnHeaders, null for several columns.
		Dictionary<string, string> dictionary = new Dictionary<string, string>
		{
			{
				StringTable.ra(-1999535290),
				null
			},
			{
				StringTable.ra(-1999535274),
				null
			},
			{
				StringTable.ra(-1999536055),
				Localizer.Translate(StringTable.ra(-1999530099))
			},
			{
				StringTable.ra(-1999532702),
				Localizer.Translate(StringTable.ra(-1999531236))
			},
			{
				StringTable.ra(-1999536033),
				StringTable.ra(-1999535470)
			},
			{
				StringTable.ra(-1999536024),
				StringTable.ra(-1999535439)
			},
			{
				StringTable.ra(-1999536001),
				StringTable.ra(-1999535529)
			},
			{
				StringTable.ra(-1999535188),
				null
			},
			{
				StringTable.ra(-1999532688),
				null
			},
			{
				StringTable.ra(-1999535253),
				null
			},
			{
				StringTable.ra(-1999535244),
				null
			}
		};
		DataTable dataTable = new DataTable(text);
		foreach (string key in dictionary.Keys)
		{
			dataTable.Columns.Add(key);
		}
		// Distinct first-two-part groups in order of first appearance; a group's position in this
		// list goes into the sort key so the rows of one group sort together.
		List<string> list = new List<string>();
		foreach (string key2 in currentConfig.GetProdFamiliesByPath().Keys)
		{
			// A key must split into at least two parts, or array[1] throws.
			string[] array = key2.Split(new string[1]
			{
				StringTable.ra(-1999535166)
			}, StringSplitOptions.None);
			string text2 = array[0];
			string text3 = array[1];
			string text4 = RegionModel.NormalizeKeyFamily(key2, null);
			string text5 = RegionModel.TrimKeyPrefix(key2);
			string item = text2 + StringTable.ra(-1999535166) + text3;
			if (!list.Contains(item))
			{
				list.Add(item);
			}
			// Sort key built from the group index and the trimmed key. Example: keys whose first
			// two parts are (A, X), (B, Y) and (A, X) get group indexes 0, 1 and 0.
			string text6 = string.Format(StringTable.ra(-1999515487), list.IndexOf(item), text5);
			// The stored value holds the round, rectangular and oval sizes separated by '|'; fewer
			// than three parts would throw.
			string[] array2 = currentConfig.GetProdFamiliesByPath()[key2].Split('|');
			string text7 = array2[0];
			string text8 = array2[1];
			string text9 = array2[2];
			// The string-table value used throughout for an unset material or size, called the
			// none marker in these comments, is the default when the calculation-method map is
			// missing or has no entry for the key.
			string text10 = StringTable.ra(-1999531488);
			if (currentConfig.GetCalculationMethods() != null)
			{
				text10 = (currentConfig.GetCalculationMethods().TryGetValue(key2, out var value) ? value : StringTable.ra(-1999531488));
			}
			string item2 = StringTable.ra(-1999531488);
			if (text10 != StringTable.ra(-1999531488))
			{
				// A material found in the map is parsed, shown by its ToString text and moved to
				// the front of the family's recent list in the registry.
				ITextRenderer material = ConductivityMaterial.Parse(text10);
				item2 = material.ToString();
				AppState.GetRegionModel().ConfigRegistry.MoveToFront(text4, material);
			}
			// Rows without a material show the none marker in all three size columns, whatever the
			// stored value held.
			if (item2 == StringTable.ra(-1999531488))
			{
				text7 = (text8 = (text9 = StringTable.ra(-1999531488)));
			}
			DataRow dataRow = dataTable.NewRow();
			dataRow[0] = text2;
			dataRow[1] = text3;
			dataRow[2] = text4;
			dataRow[3] = item2;
			dataRow[4] = text7;
			dataRow[5] = text8;
			dataRow[6] = text9;
			dataRow[7] = key2;
			dataRow[8] = text10;
			dataRow[9] = text6;
			dataRow[10] = false;
			dataTable.Rows.Add(dataRow);
		}
		// Sorting the view by the sort-key column keeps each group's rows together; the grid binds
		// to this view, not to the table directly.
		DataView defaultView = dataTable.DefaultView;
		defaultView.Sort = StringTable.ra(-1999515465);
		bindingSource.DataSource = defaultView;
		// List-change notifications stay off while headers, widths and tooltips are set, and are
		// switched back on before the refresh.
		bindingSource.RaiseListChangedEvents = false;
		dataGridViewModel.DataSource = bindingSource;
		// In this GUI mode the material column's header entry is set to null before the headers
		// are applied.
		if (currentRegion.RegionGUIMode == StringTable.ra(-1999532033))
		{
			dictionary[StringTable.ra(-1999532702)] = null;
		}
		GridColumnHelper.ApplyColumnHeaders(dataGridViewModel, dictionary);
		// Column settings use positions 0 to 6, so they depend on the column order built above.
		dataGridViewModel.Columns[2].MinimumWidth = 200;
		dataGridViewModel.Columns[3].MinimumWidth = 200;
		dataGridViewModel.Columns[4].MinimumWidth = 120;
		dataGridViewModel.Columns[5].MinimumWidth = 120;
		dataGridViewModel.Columns[6].MinimumWidth = 120;
		dataGridViewModel.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		dataGridViewModel.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		dataGridViewModel.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		dataGridViewModel.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		dataGridViewModel.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		dataGridViewModel.Columns[5].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		dataGridViewModel.Columns[6].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		dataGridViewModel.Columns[2].SortMode = DataGridViewColumnSortMode.NotSortable;
		dataGridViewModel.Columns[3].SortMode = DataGridViewColumnSortMode.NotSortable;
		dataGridViewModel.Columns[4].SortMode = DataGridViewColumnSortMode.NotSortable;
		dataGridViewModel.Columns[5].SortMode = DataGridViewColumnSortMode.NotSortable;
		dataGridViewModel.Columns[6].SortMode = DataGridViewColumnSortMode.NotSortable;
		// Material cells get a tooltip generated from the stored material text at index 8; rows
		// with the none marker get no tooltip.
		foreach (DataGridViewRow row in dataGridViewModel.Rows)
		{
			DataGridViewCell dataGridViewCell = row.Cells[StringTable.ra(-1999532702)];
			string materialKey = ((DataRowView)row.DataBoundItem).Row[8].ToString();
			if (materialKey == StringTable.ra(-1999531488))
			{
				dataGridViewCell.ToolTipText = null;
				continue;
			}
			ITextRenderer material2 = ConductivityMaterial.Parse(materialKey);
			dataGridViewCell.ToolTipText = material2.GenerateCalcGUI(null);
		}
		foreach (DataGridViewRow row2 in dataGridViewModel.Rows)
		{
			UpdateCellToolTip(row2.Cells[StringTable.ra(-1999536033)]);
			UpdateCellToolTip(row2.Cells[StringTable.ra(-1999536024)]);
			UpdateCellToolTip(row2.Cells[StringTable.ra(-1999536001)]);
		}
		// Clearing the selection raises SelectionChanged when cells were selected, and
		// OnModelSelectionChanged then empties the product grid.
		dataGridViewModel.ClearSelection();
		bindingSource.RaiseListChangedEvents = true;
		dataGridViewModel.Refresh();
		modelTable = dataTable;
	}

	/// <summary>
	/// Sets a size cell's tooltip to the product text the region model builds for its value,
	/// measured with a Graphics for this form's window; the none marker gets no tooltip.
	/// </summary>
	private void UpdateCellToolTip(DataGridViewCell cell)
	{
		string value = cell.Value.ToString();
		if (value == StringTable.ra(-1999531488))
		{
			cell.ToolTipText = null;
			return;
		}
		string text2 = AppState.GetRegionModel().BuildProductsText(value, Graphics.FromHwnd(Handle));
		cell.ToolTipText = text2;
	}

	/// <summary>
	/// Opens the combo editor for the three size columns and the material column; every other
	/// column, and every cell while the configuration has pending changes, stays cancelled. Each
	/// fill method adds handlers that OnModelCellEndEdit removes again, so the two have to stay
	/// paired or handlers pile up across edits.
	/// </summary>
	private void OnModelCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
	{
		// Cancel is the default; only the branches that fill the combo reach the line that clears
		// it.
		e.Cancel = true;
		if (currentConfig.GetHasPendingChanges())
		{
			return;
		}
		string empty = string.Empty;
		DataGridViewColumn column = dataGridViewModel.Columns[e.ColumnIndex];
		DataGridViewCell dataGridViewCell = dataGridViewModel[e.ColumnIndex, e.RowIndex];
		if (!(dataGridViewCell.Value is DBNull))
		{
			empty = dataGridViewModel[e.ColumnIndex, e.RowIndex].Value.ToString();
		}
		// Kept so OnModelCellEndEdit can put the old text back; DBNull is kept as an empty string.
		previousCellValue = empty;
		string dataPropertyName = column.DataPropertyName;
		DataRow row = ((DataRowView)dataGridViewModel.Rows[e.RowIndex].DataBoundItem).Row;
		cellComboBox.Items.Clear();
		if (dataPropertyName == StringTable.ra(-1999536033))
		{
			// Tag takes one string-table value while the editor is open and another when it is
			// not; OnModelCellEndEdit restores the closed value.
			cellComboBox.Tag = StringTable.ra(-1999532480);
			FillSizeItems(row, empty, Data.Product.Shape.Round);
		}
		else if (dataPropertyName == StringTable.ra(-1999536024))
		{
			cellComboBox.Tag = StringTable.ra(-1999532480);
			FillSizeItems(row, empty, Data.Product.Shape.Rectangular);
		}
		else if (dataPropertyName == StringTable.ra(-1999536001))
		{
			cellComboBox.Tag = StringTable.ra(-1999532480);
			FillSizeItems(row, empty, Data.Product.Shape.Oval);
		}
		else if (dataPropertyName == StringTable.ra(-1999532702))
		{
			cellComboBox.Tag = StringTable.ra(-1999532480);
			FillMaterialItems(row, empty);
		}
		else
		{
			cellComboBox.Tag = StringTable.ra(-1999510854);
			return;
		}
		CellEditorOverlay.PositionEditorWithButton(dataGridViewCell, cellComboBox, buttonAddUnknown);
		e.Cancel = false;
	}

	/// <summary>
	/// Fills the material combo as: the none marker at index 0, then the registry's materials for
	/// the row's family, then a last entry that opens the add dialog. The current text is selected
	/// before the handler is attached, so that selection does not open the dialog.
	/// </summary>
	private void FillMaterialItems(DataRow dataRow, string currentValue)
	{
		string value = dataRow[StringTable.ra(-1999536055)].ToString();
		List<ITextRenderer> list = AppState.GetRegionModel().ConfigRegistry.GetItems(value);
		cellComboBox.Items.Clear();
		cellComboBox.Items.Add(StringTable.ra(-1999531488));
		ComboBox.ObjectCollection items = cellComboBox.Items;
		object[] items2 = list.ToArray();
		items.AddRange(items2);
		cellComboBox.Items.Add(StringTable.ra(-1999508926) + Localizer.Translate(StringTable.ra(-1999508920)));
		cellComboBox.SelectedIndex = IndexOfItem(currentValue);
		cellComboBox.SelectedIndexChanged += this.OnMaterialSelectionChanged;
		cellComboBox.AddHoverHandler(OnMaterialItemHover);
		UpdateComboToolTip(cellComboBox);
	}

	/// <summary>
	/// Shows the tooltip for the hovered drop-down entry. It is hidden for no index, a pointer
	/// outside the list, an entry without text, or a pointer not below the closed box; otherwise it
	/// appears under the pointer, shifted down by the entry's height.
	/// </summary>
	private void OnMaterialItemHover(object sender, CellComboBox.DropDownEventArgs e)
	{
		if (!(sender is ComboBox comboBox))
		{
			return;
		}
		if (e.GetIndex() < 0 || e.IsOutside())
		{
			dropDownToolTip.Hide(comboBox);
			return;
		}
		string text = GetMaterialToolTip(comboBox.Items[e.GetIndex()]);
		if (text == null)
		{
			dropDownToolTip.Hide(comboBox);
			return;
		}
		Point point = comboBox.PointToClient(Control.MousePosition);
		if (comboBox.DroppedDown && point.Y > comboBox.Height)
		{
			dropDownToolTip.Show(text, comboBox, point.X, point.Y + e.GetBounds().Height);
		}
		else
		{
			dropDownToolTip.Hide(comboBox);
		}
	}

	/// <summary>
	/// Materials get their generated calculation text; entries starting with either of two prefixes
	/// get fixed localized texts; anything else returns null so callers can fall back to the size
	/// tooltip.
	/// </summary>
	private string GetMaterialToolTip(object item)
	{
		if (item is ConductivityMaterial material)
		{
			return material.GenerateCalcGUI(Graphics.FromHwnd(Handle));
		}
		string text = item.ToString();
		if (text.StartsWith(Localizer.Translate(StringTable.ra(-1999527690))))
		{
			return Localizer.Translate(StringTable.ra(-1999508784));
		}
		if (text.StartsWith(StringTable.ra(-1999508846)))
		{
			return Localizer.Translate(StringTable.ra(-1999508837));
		}
		return null;
	}

	/// <summary>
	/// Entries starting with the translated prefix get a text naming the selected configuration;
	/// any other entry, the none marker included, goes to BuildProductsText.
	/// </summary>
	private string GetSizeToolTip(object item)
	{
		string text = item.ToString();
		if (text.StartsWith(Localizer.Translate(StringTable.ra(-1999527690))))
		{
			return string.Format(Localizer.Translate(StringTable.ra(-1999527276)), comboBoxRegionConfig.SelectedItem);
		}
		return AppState.GetRegionModel().BuildProductsText(text, Graphics.FromHwnd(Handle));
	}

	/// <summary>
	/// Finds value by its text, scanning every entry except the last, so the trailing add entry is
	/// never matched; with no match it returns 0, the none marker.
	/// </summary>
	private int IndexOfItem(string value)
	{
		for (int i = 0; i < cellComboBox.Items.Count - 1; i++)
		{
			if (cellComboBox.Items[i].ToString().Equals(value))
			{
				return i;
			}
		}
		return 0;
	}

	private List<ITextRenderer> GetRecentMaterials()
	{
		List<ITextRenderer> list = new List<ITextRenderer>();
		foreach (string item in recentMaterials)
		{
			list.Add(ConductivityMaterial.Parse(item));
		}
		return list;
	}

	private void AddRecentMaterial(string name)
	{
		if (!recentMaterials.Contains(name))
		{
			recentMaterials.Add(name);
			recentMaterials.Sort();
		}
	}

	/// <summary>
	/// Edits the selected material through the product dialog and keeps the old one as well.
	/// Example: items [none, M1, M2, add] with M1 selected and the dialog returning M2: index 1
	/// becomes M2, the old M2 at index 2 is removed, and M1 is inserted before the add entry,
	/// giving [none, M2, M1, add].
	/// </summary>
	private void OnAddUnknownClick(object sender, EventArgs e)
	{
		ComboBox comboBox = cellComboBox;
		DataRow row = ((DataRowView)dataGridViewModel.CurrentCell.OwningRow.DataBoundItem).Row;
		// The dialog type comes from the system type of the row's family path.
		IToggleable dialog = ProductDialogFactory.Create(RegionModel.GetSystemTypeOfPath(row[StringTable.ra(-1999536055)].ToString()));
		dialog.SetEditing(true);
		PositionDropDownForm((Form)dialog, comboBox);
		object selectedItem = comboBox.SelectedItem;
		lastSelectedIndex = comboBox.SelectedIndex;
		// The selected entry is preselected in the dialog when it is a ConductivityMaterial;
		// string entries such as the none marker pass null.
		dialog.SelectMethods(selectedItem as ConductivityMaterial);
		if (((Form)dialog).ShowDialog(this) == DialogResult.OK && dialog.GetResult() != null)
		{
			ConductivityMaterial material = dialog.GetResult();
			// Looked up before the replacement so a duplicate of the result elsewhere in the list
			// can be removed.
			int num = IndexOfMaterial(material, comboBox);
			ConductivityMaterial previous = comboBox.Items[lastSelectedIndex] as ConductivityMaterial;
			comboBox.Items[lastSelectedIndex] = material;
			if (num != lastSelectedIndex && num >= 0)
			{
				comboBox.Items.RemoveAt(num);
			}
			if (previous != null)
			{
				comboBox.Items.Insert(comboBox.Items.Count - 1, previous);
			}
			lastSelectedIndex = comboBox.SelectedIndex;
		}
		cellComboBox.Focus();
	}

	/// <summary>
	/// Handles a new combo selection. Picking the last entry opens the product dialog; on OK with a
	/// result the material is placed at index 1 and selected, otherwise the previous index is
	/// selected again. The tooltip and lastSelectedIndex then follow the selection, and the edit
	/// button is enabled only for entries between the none marker and the add entry.
	/// </summary>
	private void OnMaterialSelectionChanged(object sender, EventArgs e)
	{
		ComboBox comboBox = sender as ComboBox;
		if (suppressSelectionChange)
		{
			return;
		}
		if (comboBox.SelectedIndex == comboBox.Items.Count - 1)
		{
			string value = ((DataRowView)dataGridViewModel.CurrentCell.OwningRow.DataBoundItem).Row[StringTable.ra(-1999536055)].ToString();
			IToggleable dialog = ProductDialogFactory.Create(RegionModel.GetSystemTypeOfPath(value));
			PositionDropDownForm((Form)dialog, comboBox);
			if (((Form)dialog).ShowDialog(this) == DialogResult.OK && dialog.GetResult() != null)
			{
				ConductivityMaterial material = dialog.GetResult();
				material.ToString();
				// Set before the inserts and index changes below so the events they raise return
				// early; cleared at the end of the handler.
				suppressSelectionChange = true;
				int num = IndexOfMaterial(material, comboBox);
				// A new material is put at index 1, just after the empty entry, and registered as
				// most recent. One that is already in the list is moved to index 1, where it is
				// selected.
				if (num < 0)
				{
					comboBox.Items.Insert(1, material);
					comboBox.SelectedIndex = 1;
					AppState.GetRegionModel().ConfigRegistry.MoveToFront(value, material);
				}
				else if (num > 0)
				{
					comboBox.Items.RemoveAt(num);
					comboBox.Items.Insert(1, material);
					comboBox.SelectedIndex = 1;
				}
			}
			else
			{
				// Returning to the previous entry is also done under the flag so it does not
				// reopen the dialog.
				suppressSelectionChange = true;
				comboBox.SelectedIndex = lastSelectedIndex;
			}
		}
		UpdateComboToolTip(comboBox);
		lastSelectedIndex = comboBox.SelectedIndex;
		// Example: with five entries, indexes 1 to 3 enable the button, 0 and 4 do not.
		buttonAddUnknown.Enabled = ((comboBox.SelectedIndex > 0) & (comboBox.SelectedIndex < comboBox.Items.Count - 1));
		suppressSelectionChange = false;
	}

	/// <summary>
	/// Attaches a tooltip for the selected entry to the closed combo box, preferring the material
	/// text and falling back to the size text; with neither it is removed and hidden.
	/// </summary>
	private void UpdateComboToolTip(ComboBox comboBox)
	{
		ToolTip toolTip = this.toolTip;
		toolTip.ShowAlways = true;
		object item = comboBox.Items[comboBox.SelectedIndex];
		string text = GetMaterialToolTip(item);
		text = text ?? GetSizeToolTip(item);
		if (text != null)
		{
			toolTip.SetToolTip(comboBox, text);
			toolTip.AutoPopDelay = 65000;
		}
		else
		{
			toolTip.SetToolTip(comboBox, null);
			toolTip.Hide(comboBox);
		}
	}

	/// <summary>
	/// Compares display texts over every entry, the last included; returns -1 when none match.
	/// </summary>
	private int IndexOfMaterial(ConductivityMaterial material, ComboBox comboBox)
	{
		string name = material.ToString();
		for (int i = 0; i < comboBox.Items.Count; i++)
		{
			if (comboBox.Items[i].ToString().Equals(name))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Places form so its top-left corner is 8 pixels left of the control's bottom-left corner on
	/// screen. Example: a control at (100, 50) in a parent whose client origin is at screen (300,
	/// 200), with height 21, puts the form at (392, 271).
	/// </summary>
	internal void PositionDropDownForm(Form form, Control control)
	{
		if (form == null)
		{
			return;
		}
		Point location = Screen.FromControl(control).Bounds.Location;
		Point location2 = control.Location;
		location2 = control.Parent.PointToScreen(location2);
		location2.Offset(-8, 0);
		location2.Offset(0, control.Height);
		location = location2;
		// Manual start position makes the form keep this location when it is shown.
		form.StartPosition = FormStartPosition.Manual;
		form.Location = location;
	}

	/// <summary>
	/// Fills the size combo with the none marker and, when the row has a material, the products
	/// that both exist for the row's family in this shape and are named by the material's
	/// calculation methods, in the methods' order. Example: products [P1, P2, P3] and methods [P3,
	/// P9, P1] give [none, P3, P1]. Without a material only the none marker is offered.
	/// </summary>
	private void FillSizeItems(DataRow dataRow, string currentValue, Data.Product.Shape shape)
	{
		cellComboBox.Items.Clear();
		cellComboBox.Items.Add(StringTable.ra(-1999531488));
		string text = dataRow[StringTable.ra(-1999536055)].ToString();
		string text2;
		if ((text2 = dataRow[StringTable.ra(-1999532688)].ToString()) != StringTable.ra(-1999531488))
		{
			ITextRenderer material = ConductivityMaterial.Parse(text2);
			List<string> list = AppState.GetRegionModel().GetProductNames(text, shape);
			List<string> list2 = AppState.GetRegionModel().GetCalcMethodNames(material);
			List<string> list3 = new List<string>();
			foreach (string item in list2)
			{
				if (list.Contains(item))
				{
					list3.Add(item);
				}
			}
			ComboBox.ObjectCollection items = cellComboBox.Items;
			object[] items2 = list3.ToArray();
			items.AddRange(items2);
		}
		ComboBoxHelper.SelectComboItem(cellComboBox, currentValue, null);
		// These handlers are removed in OnModelCellEndEdit when the edited column is a size
		// column.
		cellComboBox.SelectedIndexChanged += this.OnSizeSelectionChanged;
		cellComboBox.AddHoverHandler(OnSizeItemHover);
		UpdateComboToolTip(cellComboBox);
	}

	private void OnSizeSelectionChanged(object sender, EventArgs e)
	{
		UpdateComboToolTip(cellComboBox);
	}

	/// <summary>
	/// Same rules as OnMaterialItemHover, using the size tooltip text.
	/// </summary>
	private void OnSizeItemHover(object sender, CellComboBox.DropDownEventArgs e)
	{
		if (!(sender is ComboBox comboBox))
		{
			return;
		}
		if (e.GetIndex() < 0 || e.IsOutside())
		{
			dropDownToolTip.Hide(comboBox);
			return;
		}
		string text = GetSizeToolTip(comboBox.Items[e.GetIndex()]);
		if (text == null)
		{
			dropDownToolTip.Hide(comboBox);
			return;
		}
		Point point = comboBox.PointToClient(Control.MousePosition);
		if (comboBox.DroppedDown && point.Y > comboBox.Height)
		{
			dropDownToolTip.Show(text, comboBox, point.X, point.Y + e.GetBounds().Height);
		}
		else
		{
			dropDownToolTip.Hide(comboBox);
		}
	}

	/// <summary>
	/// Commits the combo choice to the cell and row. A material change drops sizes the new material
	/// does not offer and is undone when ConfirmProductChange returns true for a remaining size; a
	/// size change is set back to the old text in the same case. The product grid is then rebuilt
	/// for the final cell text, the editor hidden, the column's handlers removed, and Save and
	/// Export updated.
	/// </summary>
	private void OnModelCellEndEdit(object sender, DataGridViewCellEventArgs e)
	{
		DataGridViewCell dataGridViewCell = null;
		if (cellComboBox.SelectedItem != null)
		{
			dataGridViewCell = dataGridViewModel.CurrentCell;
			dataGridViewCell.Value = cellComboBox.SelectedItem.ToString();
			DataRow row = ((DataRowView)dataGridViewModel.Rows[dataGridViewCell.RowIndex].DataBoundItem).Row;
			// Any committed choice marks the configuration as edited, even one the checks below
			// reverse.
			currentConfig.isLoaded = true;
			if (dataGridViewCell.OwningColumn.DataPropertyName == StringTable.ra(-1999532702))
			{
				// Clearing the material clears the stored material and all three sizes, since
				// sizes are only offered for a material.
				if (dataGridViewCell.Value.ToString() == StringTable.ra(-1999531488))
				{
					row[8] = StringTable.ra(-1999531488);
					dataGridViewCell.ToolTipText = null;
					row[StringTable.ra(-1999536033)] = StringTable.ra(-1999531488);
					row[StringTable.ra(-1999536024)] = StringTable.ra(-1999531488);
					row[StringTable.ra(-1999536001)] = StringTable.ra(-1999531488);
				}
				else
				{
					ConductivityMaterial material = (ConductivityMaterial)cellComboBox.SelectedItem;
					// Snapshot of the row before sizes are reset, restored whole when the change
					// is refused.
					object[] itemArray = row.ItemArray;
					List<string> list = AppState.GetRegionModel().GetCalcMethodNames(material);
					if (!list.Contains(row[StringTable.ra(-1999536033)].ToString()))
					{
						row[StringTable.ra(-1999536033)] = StringTable.ra(-1999531488);
					}
					if (!list.Contains(row[StringTable.ra(-1999536024)].ToString()))
					{
						row[StringTable.ra(-1999536024)] = StringTable.ra(-1999531488);
					}
					if (!list.Contains(row[StringTable.ra(-1999536001)].ToString()))
					{
						row[StringTable.ra(-1999536001)] = StringTable.ra(-1999531488);
					}
					// The checks stop at the first size for which ConfirmProductChange returns
					// true.
					if (RegionModel.ConfirmProductChange(material, row[StringTable.ra(-1999536033)].ToString()) || RegionModel.ConfirmProductChange(material, row[StringTable.ra(-1999536024)].ToString()) || RegionModel.ConfirmProductChange(material, row[StringTable.ra(-1999536001)].ToString()))
					{
						row.ItemArray = itemArray;
						dataGridViewCell.Value = previousCellValue;
					}
					else
					{
						// Index 8 keeps the material's text form, which RefreshModelTable and
						// FillSizeItems parse back with ConductivityMaterial.Parse.
						row[8] = material.GetText();
						dataGridViewCell.ToolTipText = ((ITextRenderer)cellComboBox.SelectedItem).GenerateCalcGUI(null);
					}
				}
			}
			else if (dataGridViewCell.Value.ToString() != StringTable.ra(-1999531488))
			{
				string value = dataGridViewCell.Value.ToString();
				if (RegionModel.ConfirmProductChange(ConductivityMaterial.Parse(row[StringTable.ra(-1999532688)].ToString()), value))
				{
					dataGridViewCell.Value = previousCellValue;
				}
				dataGridViewCell.ToolTipText = AppState.GetRegionModel().BuildProductsText(value, Graphics.FromHwnd(Handle));
			}
			ShowProductsForRow(row, dataGridViewCell.Value.ToString());
		}
		cellComboBox.Tag = StringTable.ra(-1999510854);
		cellComboBox.Visible = false;
		buttonAddUnknown.Visible = false;
		// Only material edits register the kept material as most recent for the row's family; size
		// edits just remove their handlers.
		if (dataGridViewCell != null && dataGridViewCell.OwningColumn.DataPropertyName == StringTable.ra(-1999532702))
		{
			cellComboBox.SelectedIndexChanged -= this.OnMaterialSelectionChanged;
			cellComboBox.RemoveHoverHandler(OnMaterialItemHover);
			string value = ((DataRowView)dataGridViewModel.Rows[dataGridViewCell.RowIndex].DataBoundItem).Row[StringTable.ra(-1999536055)].ToString();
			if (dataGridViewCell.Value.ToString() != StringTable.ra(-1999531488))
			{
				ConductivityMaterial material = (ConductivityMaterial)cellComboBox.SelectedItem;
				AppState.GetRegionModel().ConfigRegistry.MoveToFront(value, material);
			}
		}
		else if (dataGridViewCell != null)
		{
			string dataPropertyName = dataGridViewCell.OwningColumn.DataPropertyName;
			if (dataPropertyName == StringTable.ra(-1999536033) || dataPropertyName == StringTable.ra(-1999536024) || dataPropertyName == StringTable.ra(-1999536001))
			{
				cellComboBox.SelectedIndexChanged -= this.OnSizeSelectionChanged;
				cellComboBox.RemoveHoverHandler(OnSizeItemHover);
			}
		}
		buttonSave.Enabled = currentConfig.isLoaded;
		buttonExport.Enabled = !currentConfig.isLoaded;
		bindingSource.RaiseListChangedEvents = true;
		dataGridViewModel.Refresh();
		DataView dataView = (DataView)bindingSource.DataSource;
		// modelTable is the table under the grid's view, so later row changes show in the grid.
		modelTable = dataView.Table;
	}

	/// <summary>
	/// Acts only when exactly one cell is selected; otherwise the product area is cleared. Besides
	/// building the status text, DescribeCell updates currentShape, currentSystemPath and the
	/// product grid.
	/// </summary>
	private void OnModelSelectionChanged(object sender, EventArgs e)
	{
		if (dataGridViewModel.SelectedCells.Count != 1)
		{
			ClearProductSelection();
			return;
		}
		DataGridViewCell dataGridViewCell = dataGridViewModel.SelectedCells[0];
		if (dataGridViewCell == null)
		{
			return;
		}
		string text = StringTable.ra(-1999515580) + dataGridViewCell.RowIndex + StringTable.ra(-1999533004) + dataGridViewCell.ColumnIndex + StringTable.ra(-1999515568);
		text = DescribeCell(text, dataGridViewCell.RowIndex, dataGridViewCell.ColumnIndex);
		labelStatus.Text = text;
	}

	/// <summary>
	/// Maps the column to a shape: round, rectangular or oval for the three size columns, null for
	/// the rest. For a size cell it records the row's path and shows the products for the cell
	/// value, or clears them for the none marker; other columns clear the product area. Returns
	/// text with the column name and value appended.
	/// </summary>
	private string DescribeCell(string text, int rowIndex, int columnIndex)
	{
		string name = dataGridViewModel.Columns[columnIndex].Name;
		currentShape = ((name == StringTable.ra(-1999536033)) ? new Data.Product.Shape?(Data.Product.Shape.Round) : ((name == StringTable.ra(-1999536024)) ? new Data.Product.Shape?(Data.Product.Shape.Rectangular) : ((name == StringTable.ra(-1999536001)) ? new Data.Product.Shape?(Data.Product.Shape.Oval) : ((Data.Product.Shape?)null))));
		text += name;
		if (currentShape.HasValue)
		{
			DataRow row = ((DataRowView)dataGridViewModel.Rows[rowIndex].DataBoundItem).Row;
			currentSystemPath = row[StringTable.ra(-1999535188)].ToString();
			string value = row[name].ToString();
			text = text + StringTable.ra(-1999520422) + value;
			if (value == StringTable.ra(-1999531488))
			{
				ClearProductSelection();
			}
			else
			{
				ShowProductsForRow(row, value);
			}
		}
		else
		{
			ClearProductSelection();
		}
		return text;
	}

	/// <summary>
	/// Resets the product and thickness views to their empty state and forgets the selected
	/// product.
	/// </summary>
	private void ClearProductSelection()
	{
		currentProductName = null;
		labelProductInfo.Text = productInfoDefaultText;
		dataGridViewProducts.Rows.Clear();
		dataGridViewThickness.Rows.Clear();
		productsByName.Clear();
	}

	/// <summary>
	/// Writes the chosen thickness to the cell and, as an integer, to currentProductConfig as last
	/// assigned, marking the configuration edited. Without a selection the cell keeps its text.
	/// Convert.ToInt32 expects the entry text to be numeric.
	/// </summary>
	private void OnProductCellEndEdit(object sender, DataGridViewCellEventArgs e)
	{
		if (thicknessComboBox.SelectedItem != null)
		{
			DataGridViewCell currentCell = dataGridViewProducts.CurrentCell;
			currentCell.Value = thicknessComboBox.SelectedItem.ToString();
			currentProductConfig.DefaultThickness = Convert.ToInt32(currentCell.Value);
			currentConfig.isLoaded = true;
		}
		thicknessComboBox.Visible = false;
		buttonSave.Enabled = currentConfig.isLoaded;
		buttonExport.Enabled = !currentConfig.isLoaded;
	}

	/// <summary>
	/// Opens the thickness combo over a cell only when no changes are pending, the current path
	/// does not start with a fixed string-table prefix, the region is in the specific GUI mode, and
	/// the column is the thickness text column; all other cases stay cancelled.
	/// </summary>
	private void OnProductCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
	{
		e.Cancel = true;
		if (currentConfig.GetHasPendingChanges())
		{
			return;
		}
		if (currentSystemPath.StartsWith(StringTable.ra(-1999527546)))
		{
			return;
		}
		if (AppState.GetRegion().RegionGUIMode == StringTable.ra(-1999532033))
		{
			if (!dataGridViewProducts.Columns[e.ColumnIndex].Name.Equals(StringTable.ra(-1999515330)))
			{
				return;
			}
			string empty = string.Empty;
			if (!(dataGridViewProducts[e.ColumnIndex, e.RowIndex].Value is DBNull))
			{
				empty = dataGridViewProducts[e.ColumnIndex, e.RowIndex].Value.ToString();
			}
			thicknessComboBox.Items.Clear();
			FillThicknessItems(empty);
			// The combo is moved one pixel up and left and made one pixel wider so it covers the
			// cell's border.
			Rectangle cellDisplayRectangle = dataGridViewProducts.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, cutOverflow: true);
			thicknessComboBox.Location = cellDisplayRectangle.Location;
			thicknessComboBox.Top -= 1;
			thicknessComboBox.Left -= 1;
			thicknessComboBox.Size = dataGridViewProducts.CurrentCell.Size;
			thicknessComboBox.Width += 1;
			thicknessComboBox.Visible = true;
			thicknessComboBox.BringToFront();
			e.Cancel = false;
		}
	}

	/// <summary>
	/// Lists the duct size labels for the current product and the unit prefix of the current text,
	/// then selects the current text; if that text is not in the list nothing is selected, and
	/// ending the edit leaves the cell unchanged.
	/// </summary>
	private void FillThicknessItems(string currentValue)
	{
		thicknessComboBox.Items.Clear();
		string unitPrefix = RegionModel.ExtractUnitPrefix(currentValue);
		List<string> range = AppState.GetRegionModel().GetSizeLabelsFor(currentProductName, unitPrefix, Data.Product.SystemType.Ducts, 0);
		ComboBox.ObjectCollection items = thicknessComboBox.Items;
		object[] items2 = range.ToArray();
		items.AddRange(items2);
		thicknessComboBox.SelectedItem = currentValue;
	}

	/// <summary>
	/// Lists the products for a size value. The third column text depends on a mode: 2 in the
	/// specific GUI mode, otherwise the bitwise OR of IndexMode over the material's method items,
	/// starting at 0; selectors with modes 1 and 2 give 3. Modes 1, 2 and 3 pick their own
	/// localized text, any other value a default one. In the GUI mode duct products show their
	/// default thickness instead.
	/// </summary>
	private void ShowProductsForRow(DataRow dataRow, string sizeValue)
	{
		int num = 2;
		if (AppState.GetRegion().RegionGUIMode != StringTable.ra(-1999532033))
		{
			num = 0;
			ITextRenderer material = ConductivityMaterial.Parse(dataRow[StringTable.ra(-1999532688)].ToString());
			if (material != null)
			{
				foreach (ProductSelector selector in material.GetMethodItems())
				{
					num |= selector.IndexMode;
				}
			}
		}
		dataGridViewProducts.Rows.Clear();
		string text = dataRow[StringTable.ra(-1999536055)].ToString();
		string text2 = string.Format(productInfoFormat, text.ToUpper());
		labelProductInfo.Text = text2;
		productsByName = QueryHelpers.ProductsByName(sizeValue);
		foreach (Data.Product value in productsByName.Values)
		{
			string text3 = null;
			switch (num)
			{
			case 1:
				text3 = Localizer.Translate(StringTable.ra(-1999511772));
				break;
			case 2:
				text3 = Localizer.Translate(StringTable.ra(-1999511850));
				break;
			case 3:
				text3 = Localizer.Translate(StringTable.ra(-1999511936));
				break;
			default:
				text3 = Localizer.Translate(StringTable.ra(-1999511883));
				break;
			}
			if (value.System == Data.Product.SystemType.Ducts && AppState.GetRegion().RegionGUIMode == StringTable.ra(-1999532033))
			{
				text3 = GetDefaultThicknessText(value);
			}
			dataGridViewProducts.Rows.Add(sizeValue, value.ProductName, text3);
		}
		dataGridViewProducts.ClearSelection();
		if (dataGridViewProducts.Rows.Count > 0)
		{
			dataGridViewProducts.CurrentCell = dataGridViewProducts.Rows[0].Cells[1];
		}
		SetProductsEnabled(enabled: true);
	}

	/// <summary>
	/// Finds the configuration for the current path, shape and product, taking the first when
	/// several match, or creates one from the catalog default and adds it to currentConfig. Listing
	/// duct products therefore adds configurations without setting isLoaded. Either way it becomes
	/// currentProductConfig, and its default thickness is returned as text.
	/// </summary>
	private string GetDefaultThicknessText(Data.Product product)
	{
		List<ProductConfiguration> list = QueryHelpers.ProductConfigsFiltered(currentConfig, currentSystemPath, currentShape, product.ProductName);
		if (list.Count > 0)
		{
			currentProductConfig = list[0];
		}
		else
		{
			currentProductConfig = CreateDuctConfiguration(product);
			currentConfig.ProdThicknessConfigs.Add(currentProductConfig);
		}
		return currentProductConfig.DefaultThickness.ToString();
	}

	/// <summary>
	/// Duct configurations carry only a default thickness, taken from the product's default item;
	/// thickness rows and undo stack are null.
	/// </summary>
	private ProductConfiguration CreateDuctConfiguration(Data.Product product)
	{
		ProductConfiguration productConfiguration = new ProductConfiguration();
		productConfiguration.SetShape(currentShape);
		productConfiguration.SystemPath = currentSystemPath;
		productConfiguration.ProductName = product.ProductName;
		productConfiguration.DefaultThickness = product.DefaultItem.Size;
		productConfiguration.SetThicknessRows(null);
		productConfiguration.SetRowStack(null);
		return productConfiguration;
	}

	/// <summary>
	/// With exactly one selected cell, stores that row's product name and updates the thickness
	/// panel.
	/// </summary>
	private void OnProductSelectionChanged(object sender, EventArgs e)
	{
		if (dataGridViewProducts.SelectedCells.Count != 1)
		{
			return;
		}
		DataGridViewCell dataGridViewCell = dataGridViewProducts.SelectedCells[0];
		if (dataGridViewCell != null)
		{
			string text = (currentProductName = dataGridViewProducts.Rows[dataGridViewCell.RowIndex].Cells[StringTable.ra(-1999515349)].Value.ToString());
			UpdateThicknessPanel();
			labelStatus.Text = StringTable.ra(-1999515559) + text;
		}
	}

	/// <summary>
	/// For products whose system is not Pipes the thickness grid is emptied and disabled; pipe
	/// products leave it unchanged here. Throws if currentProductName is not in productsByName.
	/// </summary>
	private void UpdateThicknessPanel()
	{
		DataGridViewCell dataGridViewCell = dataGridViewProducts.SelectedCells[0];
		if (dataGridViewCell != null)
		{
			_ = dataGridViewProducts.Rows[dataGridViewCell.RowIndex];
			if (productsByName[currentProductName].System != Data.Product.SystemType.Pipes)
			{
				dataGridViewThickness.Rows.Clear();
				SetThicknessEnabled(enabled: false);
			}
		}
	}

	private void LoadPipeThickness()
	{
		List<ProductConfiguration> list = QueryHelpers.ProductConfigsFiltered(currentConfig, currentSystemPath, currentShape, currentProductName);
		if (list.Count > 0)
		{
			ProductConfiguration productConfiguration = list[0];
			if (productConfiguration.GetRowStack() == null)
			{
				productConfiguration.SetRowStack(new Stack<Dictionary<int, string>>());
				productConfiguration.GetRowStack().Push(productConfiguration.GetThicknessRows());
			}
			currentProductConfig = productConfiguration;
		}
		else
		{
			currentProductConfig = CreatePipeConfiguration(productsByName[currentProductName]);
			currentConfig.ProdThicknessConfigs.Add(currentProductConfig);
		}
		Dictionary<int, string> dictionary = currentProductConfig.GetThicknessRows();
		rowStack = currentProductConfig.GetRowStack();
		dataGridViewThickness.Enabled = false;
		ShowThicknessRows(dictionary);
		SetThicknessEnabled(enabled: true);
	}

	/// <summary>
	/// Builds a pipe configuration with default thickness 0 and thickness rows built from the
	/// catalog product and the region's lambda sheets. The starting rows are pushed as the bottom
	/// of a new undo stack. The product name comes from currentProductName, not from the product
	/// argument.
	/// </summary>
	private ProductConfiguration CreatePipeConfiguration(Data.Product product)
	{
		Dictionary<string, MelteTia.Data.LambdaSheet> dictionary = QueryHelpers.LambdaSheetsByName(currentRegion);
		ProductConfiguration productConfiguration = new ProductConfiguration();
		productConfiguration.SetShape(currentShape);
		productConfiguration.SystemPath = currentSystemPath;
		productConfiguration.ProductName = currentProductName;
		productConfiguration.DefaultThickness = 0;
		productConfiguration.SetThicknessRows(RegionModel.BuildThicknessRows(product, dictionary));
		productConfiguration.SetRowStack(new Stack<Dictionary<int, string>>());
		productConfiguration.GetRowStack().Push(productConfiguration.GetThicknessRows());
		return productConfiguration;
	}

	/// <summary>
	/// Shows each entry as lower bound, key and text, where the lower bound is the previous key and
	/// starts at 0. Example: keys 20, 40 and 60 give rows (0, 20), (20, 40) and (40, 60). The old
	/// current row is clamped to the new last row so a shorter list still restores a cell.
	/// </summary>
	private void ShowThicknessRows(Dictionary<int, string> rows)
	{
		int[] array = GetCurrentCellPosition(dataGridViewThickness);
		dataGridViewThickness.Rows.Clear();
		int num = 0;
		foreach (int key in rows.Keys)
		{
			string text = rows[key];
			dataGridViewThickness.Rows.Add(num, key, text);
			num = key;
		}
		if (array != null)
		{
			// With no rows the index becomes -1, and RestoreCurrentCellPosition swallows the
			// resulting exception.
			array[0] = Math.Min(array[0], dataGridViewThickness.Rows.Count - 1);
			RestoreCurrentCellPosition(dataGridViewThickness, array);
		}
		dataGridViewThickness.Refresh();
	}

	private int[,] ToThicknessArray(Dictionary<int, string> rows)
	{
		int[,] array = new int[rows.Count, 2];
		List<int> list = rows.Keys.ToList();
		for (int i = 0; i < rows.Keys.Count; i++)
		{
			int num = list[i];
			int num2 = (rows[list[i]] == StringTable.ra(-1999532180)) ? 0 : Convert.ToInt32(rows[list[i]]);
			array[i, 0] = num;
			array[i, 1] = num2;
		}
		return array;
	}

	private void OnThicknessMenuClick(object sender, EventArgs e)
	{
		BuildThicknessMenu().Show(pictureBoxThicknessMenu, new Point(0, 0));
	}

	/// <summary>
	/// Built anew on every click so the enabled states match the current grid: Edit needs a row,
	/// Delete at least two rows, Undo an undo level above the starting map. OnThicknessKeyDown
	/// triggers the same actions from the keyboard.
	/// </summary>
	private ContextMenuStrip BuildThicknessMenu()
	{
		ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
		ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(Localizer.Translate(StringTable.ra(-1999531657)));
		toolStripMenuItem.Click += this.OnEditStepClick;
		toolStripMenuItem.Enabled = (dataGridViewThickness.Rows.Count > 0);
		toolStripMenuItem.ShortcutKeyDisplayString = StringTable.ra(-1999515538);
		contextMenuStrip.Items.Add(toolStripMenuItem);
		editStepMenuItem = toolStripMenuItem;
		ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem(Localizer.Translate(StringTable.ra(-1999530021)));
		toolStripMenuItem2.Click += this.OnDeleteStepClick;
		toolStripMenuItem2.Enabled = (dataGridViewThickness.Rows.Count > 1);
		toolStripMenuItem2.ShortcutKeyDisplayString = StringTable.ra(-1999522281);
		contextMenuStrip.Items.Add(toolStripMenuItem2);
		deleteStepMenuItem = toolStripMenuItem2;
		ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem(Localizer.Translate(StringTable.ra(-1999531526)));
		toolStripMenuItem3.Click += this.OnUndoStepClick;
		toolStripMenuItem3.Enabled = (rowStack.Count > 1);
		toolStripMenuItem3.ShortcutKeyDisplayString = StringTable.ra(-1999515526);
		contextMenuStrip.Items.Add(toolStripMenuItem3);
		undoStepMenuItem = toolStripMenuItem3;
		return contextMenuStrip;
	}

	/// <summary>
	/// The Delete key asks for confirmation; the menu's Delete item calls DeleteStep without
	/// asking.
	/// </summary>
	private void OnThicknessKeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			OnEditStepClick(null, null);
			e.Handled = true;
		}
		else if (e.KeyCode == Keys.Delete)
		{
			DeleteStep(skipConfirm: false);
			e.Handled = true;
		}
		else if (e.KeyCode == Keys.Z && e.Control)
		{
			OnUndoStepClick(null, null);
			e.Handled = true;
		}
	}

	/// <summary>
	/// Passes the top map of the undo stack and the current row to StepEditDialog. On OK the edited
	/// map is pushed as a new undo level, shown, and stored in the product configuration. Nothing
	/// happens while changes are pending, with no rows, or with no current cell.
	/// </summary>
	private void OnEditStepClick(object sender, EventArgs e)
	{
		if (currentConfig.GetHasPendingChanges() || dataGridViewThickness.Rows.Count <= 0)
		{
			return;
		}
		DataGridViewCell dataGridViewCell = dataGridViewThickness.CurrentCell;
		if (dataGridViewCell == null)
		{
			return;
		}
		DataGridViewRow dataGridViewRow = dataGridViewThickness.Rows[dataGridViewCell.RowIndex];
		StepEditDialog dialog = new StepEditDialog(QueryHelpers.TopLevelMap(rowStack), dataGridViewRow, Localizer.Translate(StringTable.ra(-1999531657)));
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			rowStack.Push(dialog.EditedRows);
			ShowThicknessRows(dialog.EditedRows);
			ApplyThicknessRows(dialog.EditedRows);
		}
	}

	/// <summary>
	/// Drops the latest map and shows and stores the one below it; the bottom map is never popped.
	/// </summary>
	private void OnUndoStepClick(object sender, EventArgs e)
	{
		if (!currentConfig.GetHasPendingChanges() && rowStack.Count > 1)
		{
			rowStack.Pop();
			Dictionary<int, string> dictionary = QueryHelpers.TopLevelMap(rowStack);
			ShowThicknessRows(dictionary);
			ApplyThicknessRows(dictionary);
		}
	}

	private void OnDeleteStepClick(object sender, EventArgs e)
	{
		DeleteStep(skipConfirm: true);
	}

	/// <summary>
	/// Removes the current row's step from the top map and pushes the result as a new undo level.
	/// The row's second column holds the map key and its first column the lower bound, which only
	/// appears in the confirmation text. The last remaining row cannot be deleted.
	/// </summary>
	private void DeleteStep(bool skipConfirm)
	{
		if (currentConfig.GetHasPendingChanges() || dataGridViewThickness.Rows.Count <= 1)
		{
			return;
		}
		DataGridViewCell dataGridViewCell = dataGridViewThickness.CurrentCell;
		if (dataGridViewCell == null)
		{
			return;
		}
		DataGridViewRow dataGridViewRow = dataGridViewThickness.Rows[dataGridViewCell.RowIndex];
		int num = Convert.ToInt32(dataGridViewRow.Cells[StringTable.ra(-1999532462)].Value);
		int num2 = Convert.ToInt32(dataGridViewRow.Cells[StringTable.ra(-1999532450)].Value);
		if (!skipConfirm && MessageBox.Show(string.Format(Localizer.Translate(StringTable.ra(-1999531790)), StringTable.ra(-1999515641) + num2 + StringTable.ra(-1999533004) + num + StringTable.ra(-1999503695)), Localizer.Translate(StringTable.ra(-1999530441)), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
		{
			return;
		}
		Dictionary<int, string> dictionary = QueryHelpers.TopLevelMap(rowStack);
		dictionary.Remove(num);
		rowStack.Push(dictionary);
		ShowThicknessRows(dictionary);
		ApplyThicknessRows(dictionary);
	}

	/// <summary>
	/// Stores rows in the current product configuration and marks the configuration edited; Save
	/// and Export are set directly rather than from the flags.
	/// </summary>
	private void ApplyThicknessRows(Dictionary<int, string> rows)
	{
		currentProductConfig.SetThicknessRows(rows);
		currentConfig.isLoaded = true;
		buttonSave.Enabled = true;
		buttonExport.Enabled = false;
	}

	private void ApplyDefaultThickness(int thickness)
	{
		currentProductConfig.DefaultThickness = thickness;
		currentConfig.isLoaded = true;
		buttonSave.Enabled = true;
		buttonExport.Enabled = false;
	}

	private void StoreThicknessRows(Dictionary<int, string> rows, Stack<Dictionary<int, string>> stack)
	{
		string text = comboBoxRegionConfig.SelectedItem.ToString();
		RegionConfiguration regionConfiguration = configsByName[text];
		Data.Product.Shape shape = Data.Product.Shape.Round;
		List<ProductConfiguration> list = QueryHelpers.ProductConfigsFiltered(regionConfiguration, currentSystemPath, shape, currentProductName);
		if (list.Count == 0)
		{
			ProductConfiguration productConfiguration = new ProductConfiguration();
			productConfiguration.SetShape(shape);
			productConfiguration.SystemPath = currentSystemPath;
			productConfiguration.ProductName = currentProductName;
			productConfiguration.DefaultThickness = 0;
			productConfiguration.SetThicknessRows(rows);
			productConfiguration.SetRowStack(stack);
			list.Add(productConfiguration);
		}
		else if (list.Count == 1)
		{
			ProductConfiguration productConfiguration2 = list[0];
			productConfiguration2.SetThicknessRows(rows);
			productConfiguration2.SetRowStack(stack);
		}
		else
		{
			MessageBox.Show(StringTable.ra(-1999515633));
		}
	}

	private void OnModelMenuClick(object sender, EventArgs e)
	{
		BuildModelMenu().Show(pictureBoxModelMenu, new Point(0, 0));
	}

	/// <summary>
	/// Built on every click: add row, delete row (enabled by CanDeleteModelRow), a separator and
	/// add missing rows. The icon that opens it is shown only while a configuration is selected
	/// without pending changes.
	/// </summary>
	private ContextMenuStrip BuildModelMenu()
	{
		ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
		ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(Localizer.Translate(StringTable.ra(-1999530524)));
		toolStripMenuItem.Click += OnAddModelRowClick;
		contextMenuStrip.Items.Add(toolStripMenuItem);
		ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem(Localizer.Translate(StringTable.ra(-1999530642)));
		toolStripMenuItem2.Click += OnDeleteModelRowClick;
		toolStripMenuItem2.Enabled = CanDeleteModelRow();
		contextMenuStrip.Items.Add(toolStripMenuItem2);
		contextMenuStrip.Items.Add(new ToolStripSeparator());
		ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem(Localizer.Translate(StringTable.ra(-1999515609)));
		toolStripMenuItem3.Click += OnAddMissingRowsClick;
		contextMenuStrip.Items.Add(toolStripMenuItem3);
		return contextMenuStrip;
	}

	/// <summary>
	/// Allows deleting only rows whose path (index 7) has more than two non-empty parts. Example: a
	/// two-part path gives false, a three-part path true, so rows made of the first two parts alone
	/// cannot be deleted.
	/// </summary>
	private bool CanDeleteModelRow()
	{
		if (dataGridViewModel.CurrentCell == null)
		{
			return false;
		}
		int rowIndex = dataGridViewModel.CurrentCell.RowIndex;
		DataRow row = ((DataRowView)dataGridViewModel.Rows[rowIndex].DataBoundItem).Row;
		row[StringTable.ra(-1999535188)].ToString();
		row[StringTable.ra(-1999536055)].ToString();
		row[StringTable.ra(-1999535290)].ToString();
		row[StringTable.ra(-1999535274)].ToString();
		if (row[StringTable.ra(-1999535188)].ToString().Split(new string[1]
		{
			StringTable.ra(-1999535166)
		}, StringSplitOptions.RemoveEmptyEntries).Length > 2)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// After confirmation marks the row Deleted in modelTable. The sorted view hides deleted rows,
	/// so the grid drops it, and ApplyModelTable's copy of the view leaves its path out of the
	/// saved maps.
	/// </summary>
	private void OnDeleteModelRowClick(object sender, EventArgs e)
	{
		if (dataGridViewModel.CurrentCell == null)
		{
			return;
		}
		int rowIndex = dataGridViewModel.CurrentCell.RowIndex;
		DataRow row = ((DataRowView)dataGridViewModel.Rows[rowIndex].DataBoundItem).Row;
		string value = row[StringTable.ra(-1999536055)].ToString();
		if (MessageBox.Show(string.Format(Localizer.Translate(StringTable.ra(-1999514665)).Replace(StringTable.ra(-1999514738), StringTable.ra(-1999514726)) + StringTable.ra(-1999504977), value), string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
		{
			row.Delete();
			currentConfig.isLoaded = true;
			buttonSave.Enabled = currentConfig.isLoaded;
			buttonExport.Enabled = !currentConfig.isLoaded;
			dataGridViewModel.Refresh();
			if (dataGridViewModel.CurrentCell != null)
			{
				dataGridViewModel.CurrentCell.Selected = true;
			}
		}
	}

	/// <summary>
	/// Offers to add a row for the current row's group. productTable is narrowed to rows matching
	/// the current row's first two columns; with a null result a message names the group, otherwise
	/// CategoryPathDialog gets the candidates, the current row found by its path, and modelTable,
	/// and the row it returns is added.
	/// </summary>
	private void OnAddModelRowClick(object sender, EventArgs e)
	{
		if (dataGridViewModel.CurrentCell == null)
		{
			return;
		}
		int rowIndex = dataGridViewModel.CurrentCell.RowIndex;
		DataRow row = ((DataRowView)dataGridViewModel.Rows[rowIndex].DataBoundItem).Row;
		string text = row[StringTable.ra(-1999535188)].ToString();
		row[StringTable.ra(-1999536055)].ToString();
		string filter = row[StringTable.ra(-1999535290)].ToString();
		string text2 = row[StringTable.ra(-1999535274)].ToString();
		DataTable dataTable = DataTableHelper.FilterByStringPair(StringTable.ra(-1999535666), filter, ProductTable());
		dataTable = DataTableHelper.FilterByStringPair(StringTable.ra(-1999535274), text2, dataTable);
		if (dataTable == null)
		{
			// The message uses the second part of the family text, so that text must split into at
			// least two parts.
			string text3 = row[StringTable.ra(-1999536055)].ToString().Split(new string[1]
			{
				StringTable.ra(-1999535166)
			}, StringSplitOptions.RemoveEmptyEntries)[1];
			string text4 = Localizer.Translate(row[StringTable.ra(-1999535290)].ToString()) + StringTable.ra(-1999535166) + text3 + StringTable.ra(-1999514716);
			MessageBox.Show(Localizer.Translate(StringTable.ra(-1999514704)) + StringTable.ra(-1999514757) + text4);
			return;
		}
		CategoryPathDialog dialog = new CategoryPathDialog();
		dialog.SetSourceTable(dataTable);
		// Select returns the model row whose path equals the current row's path; [0] expects at
		// least one match.
		dialog.SetCurrentRow(modelTable.Select(StringTable.ra(-1999514874) + text + StringTable.ra(-1999510862))[0]);
		dialog.SetTargetTable(modelTable);
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			DataRow dataRow = dialog.GetNewRow();
			// The new row goes into modelTable, and through the bound view it appears in the grid.
			modelTable.Rows.Add(dataRow);
			currentConfig.isLoaded = true;
			buttonSave.Enabled = currentConfig.isLoaded;
			buttonExport.Enabled = !currentConfig.isLoaded;
		}
		dataGridViewModel.Refresh();
	}

	private void OnAddMissingRowsClick(object sender, EventArgs e)
	{
		// Maps each group (first two path parts) to the first four characters of its sort key;
		// sort keys shorter than four characters throw. Rows deleted in the grid are left out.
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		foreach (DataRow row in modelTable.Select())
		{
			string value = row[StringTable.ra(-1999535253)].ToString().Substring(0, 4);
			string[] array = row[StringTable.ra(-1999535188)].ToString().Split(new string[1]
			{
				StringTable.ra(-1999535166)
			}, StringSplitOptions.RemoveEmptyEntries);
			string key = array[0] + StringTable.ra(-1999535166) + array[1];
			if (!dictionary.ContainsKey(key))
			{
				dictionary.Add(key, value);
			}
		}
		bool flag = false;
		// After confirmation, every productTable row whose path is not yet in modelTable becomes a
		// new row with no material or sizes and the new-row flag set, so OnModelCellFormatting
		// highlights it.
		if (MessageBox.Show(Localizer.Translate(StringTable.ra(-1999514850)), string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
		{
			foreach (DataRow row2 in ProductTable().Rows)
			{
				try
				{
					string text = row2[StringTable.ra(-1999535666)].ToString();
					string text2 = row2[StringTable.ra(-1999535274)].ToString();
					row2[StringTable.ra(-1999536117)].ToString();
					string text3 = row2[StringTable.ra(-1999536098)].ToString();
					string text4 = row2[StringTable.ra(-1999536084)].ToString();
					// The path is the first two parts plus the third when it is non-empty, joined
					// by the path separator.
					string text5 = text + StringTable.ra(-1999535166) + text2;
					if (!string.IsNullOrEmpty(text3))
					{
						text5 = text5 + StringTable.ra(-1999535166) + text3;
						if (flag && !string.IsNullOrEmpty(text4))
						{
							text5 = text5 + StringTable.ra(-1999535166) + text4;
						}
					}
					string text6 = RegionModel.NormalizeKeyFamily(text5, text2);
					string text7 = string.Format(StringTable.ra(-1999535160), text5);
					// Existing rows are found by path, so running this twice adds nothing the
					// second time.
					if (modelTable.Select(text7).Length == 0)
					{
						string text8 = text + StringTable.ra(-1999535166) + text2;
						// The sort key reuses the group's four-character prefix from an existing
						// row, so the new row sorts into that group. A group with no model row is
						// missing from the dictionary; the lookup throws and the empty catch skips
						// that product row.
						string text9 = dictionary[text8] + RegionModel.TrimKeyPrefix(text6);
						DataRow dataRow = modelTable.NewRow();
						dataRow.ItemArray = new object[11]
						{
							text,
							text2,
							text6,
							StringTable.ra(-1999531488),
							StringTable.ra(-1999531488),
							StringTable.ra(-1999531488),
							StringTable.ra(-1999531488),
							text5,
							StringTable.ra(-1999531488),
							text9,
							true
						};
						modelTable.Rows.Add(dataRow);
						currentConfig.isLoaded = true;
					}
				}
				catch (Exception)
				{
				}
			}
			dataGridViewModel.Refresh();
			buttonSave.Enabled = currentConfig.isLoaded;
			buttonExport.Enabled = !currentConfig.isLoaded;
		}
	}

	private void OnProductMenuClick(object sender, EventArgs e)
	{
		BuildProductMenu().Show(pictureBoxProductMenu, new Point(0, 0));
	}

	private ContextMenuStrip BuildProductMenu()
	{
		ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
		ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(Localizer.Translate(StringTable.ra(-1999530767)));
		toolStripMenuItem.Click += OnResetProductClick;
		toolStripMenuItem.Enabled = (dataGridViewProducts.Rows.Count > 0);
		contextMenuStrip.Items.Add(toolStripMenuItem);
		return contextMenuStrip;
	}

	/// <summary>
	/// Replaces the current product configuration with a fresh one from the catalog. Pipe products
	/// get new thickness rows and a new undo stack, which are shown; other products get the catalog
	/// default thickness, and UpdateThicknessPanel clears the thickness grid. Both branches mark
	/// the configuration edited.
	/// </summary>
	private void OnResetProductClick(object sender, EventArgs e)
	{
		Data.Product product = productsByName[currentProductName];
		if (product.System == Data.Product.SystemType.Pipes)
		{
			currentConfig.ProdThicknessConfigs.Remove(currentProductConfig);
			currentProductConfig = CreatePipeConfiguration(product);
			currentConfig.ProdThicknessConfigs.Add(currentProductConfig);
			currentConfig.isLoaded = true;
			Dictionary<int, string> dictionary = currentProductConfig.GetThicknessRows();
			rowStack = currentProductConfig.GetRowStack();
			dataGridViewThickness.Enabled = false;
			ShowThicknessRows(dictionary);
			SetThicknessEnabled(enabled: true);
			buttonSave.Enabled = currentConfig.isLoaded;
			buttonExport.Enabled = !currentConfig.isLoaded;
		}
		else
		{
			currentConfig.ProdThicknessConfigs.Remove(currentProductConfig);
			currentProductConfig = CreateDuctConfiguration(product);
			currentConfig.ProdThicknessConfigs.Add(currentProductConfig);
			currentConfig.isLoaded = true;
			UpdateThicknessPanel();
			buttonSave.Enabled = currentConfig.isLoaded;
			buttonExport.Enabled = !currentConfig.isLoaded;
		}
	}

	/// <summary>
	/// The menu icon is shown only for a selected configuration without pending changes,
	/// independent of the enabled value.
	/// </summary>
	private void SetThicknessEnabled(bool enabled)
	{
		dataGridViewThickness.Enabled = enabled;
		pictureBoxThicknessMenu.Enabled = enabled;
		pictureBoxThicknessMenu.Visible = (currentConfig != null && !currentConfig.GetHasPendingChanges());
	}

	/// <summary>
	/// The product menu icon is hidden whatever enabled says.
	/// </summary>
	private void SetProductsEnabled(bool enabled)
	{
		dataGridViewProducts.Enabled = enabled;
		pictureBoxProductMenu.Enabled = enabled;
		pictureBoxProductMenu.Visible = false;
	}

	private void SetModelEnabled(bool enabled)
	{
		pictureBoxModelMenu.Enabled = enabled;
		pictureBoxModelMenu.Visible = (currentConfig != null && !currentConfig.GetHasPendingChanges());
	}

	/// <summary>
	/// Moves focus off the splitter to the upper panel after each drag.
	/// </summary>
	private void OnSplitterMoved(object sender, SplitterEventArgs e)
	{
		splitContainer.Panel1.Focus();
	}

	private void OnCancelClick(object sender, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Copies the grid into the configuration, then saves through the repository.
	/// ConfirmDiscardChanges calls this with null arguments.
	/// </summary>
	private void OnSaveClick(object sender, EventArgs e)
	{
		ApplyModelTable();
		AppState.GetRegionRepository().SaveConfiguration(currentConfig, false);
		buttonSave.Enabled = currentConfig.isLoaded;
		buttonExport.Enabled = !currentConfig.isLoaded;
	}

	/// <summary>
	/// Rebuilds both maps from modelTable. The view is sorted by the sort key and copied with
	/// ToTable, which leaves out rows deleted in the grid; each row adds path to the three sizes
	/// joined by a string-table separator, and path to the stored material text. Dictionary.Add
	/// throws on a repeated path, so each path must occur once.
	/// </summary>
	private void ApplyModelTable()
	{
		currentConfig.SetCalculationMethods(new Dictionary<string, string>());
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		DataView dataView = modelTable.DefaultView;
		dataView.Sort = StringTable.ra(-1999515465);
		DataTable dataTable = dataView.ToTable();
		foreach (DataRow row in dataTable.Rows)
		{
			string text3 = row[StringTable.ra(-1999535188)].ToString();
			string value = row[StringTable.ra(-1999536033)].ToString() + StringTable.ra(-1999534279) + row[StringTable.ra(-1999536024)].ToString() + StringTable.ra(-1999534279) + row[StringTable.ra(-1999536001)].ToString();
			dictionary.Add(text3, value);
			string item = row[8].ToString();
			currentConfig.GetCalculationMethods().Add(text3, item);
		}
		currentConfig.SetProdFamiliesByPath(dictionary);
		// modelTable stays the table under the grid's view; the sorted copy only fed the maps.
		modelTable = dataView.Table;
	}

	private void RemoveDefaultConfigurations(RegionConfiguration configuration)
	{
		Dictionary<string, Data.Product> dictionary = AppState.GetRegionModel().GetDuctProducts();
		Dictionary<string, Data.Product> dictionary2 = AppState.GetRegionModel().GetPipeProducts();
		Dictionary<string, MelteTia.Data.LambdaSheet> dictionary3 = QueryHelpers.LambdaSheetsByName(currentRegion);
		List<ProductConfiguration> list = new List<ProductConfiguration>();
		foreach (ProductConfiguration prodThicknessConfig in configuration.ProdThicknessConfigs)
		{
			if (prodThicknessConfig.SystemPath.StartsWith(StringTable.ra(-1999527449)))
			{
				string productName = prodThicknessConfig.ProductName;
				int defaultItemSize = dictionary[productName].DefaultItem.Size;
				if (prodThicknessConfig.DefaultThickness != defaultItemSize)
				{
					list.Add(prodThicknessConfig);
				}
			}
			else
			{
				string productName2 = prodThicknessConfig.ProductName;
				Dictionary<int, string> items = RegionModel.BuildThicknessRows(dictionary2[productName2], dictionary3);
				Dictionary<int, string> dictionary4 = prodThicknessConfig.GetThicknessRows();
				if (!AreEqual(dictionary4, items))
				{
					if (prodThicknessConfig.GetRowStack() != null)
					{
						prodThicknessConfig.GetRowStack().Clear();
						prodThicknessConfig.GetRowStack().Push(dictionary4);
					}
					list.Add(prodThicknessConfig);
				}
			}
		}
		configuration.ProdThicknessConfigs = list;
	}

	private static bool AreEqual(Dictionary<int, string> first, Dictionary<int, string> second)
	{
		if (second.Keys.Count != first.Keys.Count)
		{
			return false;
		}
		foreach (int key in first.Keys)
		{
			if (!second.ContainsKey(key))
			{
				return false;
			}
			if (first[key] != second[key])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Copies the file at the configuration's save path to the chosen location, overwriting it.
	/// Since the file is copied rather than the grid, unsaved edits are not included; the edit
	/// handlers disable Export while isLoaded is true. Errors from the dialog or the copy are shown
	/// in a message box.
	/// </summary>
	private void OnExportClick(object sender, EventArgs e)
	{
		_ = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		SaveFileDialog saveFileDialog = new SaveFileDialog();
		saveFileDialog.CheckPathExists = true;
		saveFileDialog.Filter = StringTable.ra(-1999514911);
		saveFileDialog.FileName = Path.GetFileName(currentConfig.GetSavePath());
		try
		{
			if (saveFileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(saveFileDialog.FileName))
			{
				File.Copy(currentConfig.GetSavePath(), saveFileDialog.FileName, overwrite: true);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Lets the user save or drop current edits first, then imports an existing file chosen in the
	/// dialog; the suggested name is the region name plus a fixed suffix. Load and save errors end
	/// in a message box.
	/// </summary>
	private void OnImportClick(object sender, EventArgs e)
	{
		_ = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		if (ConfirmDiscardChanges())
		{
			return;
		}
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.CheckPathExists = true;
		openFileDialog.Filter = StringTable.ra(-1999514911);
		openFileDialog.FilterIndex = 1;
		openFileDialog.FileName = currentConfig.RegionName + StringTable.ra(-1999514985);
		try
		{
			if (openFileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(openFileDialog.FileName) && File.Exists(openFileDialog.FileName))
			{
				ImportConfiguration(openFileDialog.FileName);
			}
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Imports only files for the same region, and a different version needs an explicit Yes. The
	/// configuration from RegionImportDialog takes the current region file, name and version, is
	/// marked edited and saved. An existing name is then reloaded from disk in place of the
	/// in-memory copy; a new name is added to the dictionary and combo.
	/// </summary>
	private void ImportConfiguration(string fileName)
	{
		RegionConfiguration regionConfiguration = RegionConfiguration.Load(fileName);
		if (regionConfiguration.RegionName != currentConfig.RegionName)
		{
			MessageBox.Show(Localizer.Translate(StringTable.ra(-1999511981)) + StringTable.ra(-1999520103) + regionConfiguration.RegionName, StringTable.ra(-1999520142), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		if (regionConfiguration.RegionVerName != currentConfig.RegionVerName && MessageBox.Show(Localizer.Translate(StringTable.ra(-1999511958)) + StringTable.ra(-1999534442) + regionConfiguration.RegionVerName + StringTable.ra(-1999508446) + Localizer.Translate(StringTable.ra(-1999512059)) + StringTable.ra(-1999508446) + Localizer.Translate(StringTable.ra(-1999512033)), StringTable.ra(-1999520142), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
		{
			return;
		}
		RegionImportDialog dialog = new RegionImportDialog(currentRegion, regionConfiguration, configsByName);
		DialogResult dialogResult = dialog.ShowDialog();
		if (DialogResult.OK == dialogResult)
		{
			RegionConfiguration regionConfiguration2 = dialog.GetConfiguration();
			regionConfiguration2.RegionFile = currentConfig.RegionFile;
			regionConfiguration2.RegionName = currentConfig.RegionName;
			regionConfiguration2.RegionVerName = currentConfig.RegionVerName;
			regionConfiguration2.isLoaded = true;
			bool exists = configsByName.ContainsKey(regionConfiguration2.Name);
			AppState.GetRegionRepository().SaveConfiguration(regionConfiguration2, true);
			if (exists)
			{
				currentConfig = ReloadConfiguration(regionConfiguration2.Name);
			}
			else
			{
				configsByName.Add(regionConfiguration2.Name, regionConfiguration2);
				currentConfig = regionConfiguration2;
				comboBoxRegionConfig.Items.Add(regionConfiguration2.Name);
			}
			// currentConfig already has the imported name, so if the combo selection changes,
			// OnRegionConfigChanged returns early; RefreshAfterReload rebuilds the grids instead.
			if (currentConfig.Name != comboBoxRegionConfig.SelectedItem.ToString())
			{
				ComboBoxHelper.SelectComboItem(comboBoxRegionConfig, regionConfiguration2.Name, null);
			}
			RefreshAfterReload();
		}
	}

	/// <summary>
	/// Disposes the designer container, which owns both tooltips and the binding source.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates and lays out the controls. The three grids start read-only, and the status label,
	/// model menu icon, add button and thickness panel start hidden; the constructor and the enable
	/// methods change some of these later. The combo's SelectedIndexChanged, the buttons, the menu
	/// icons, the splitter, Load and FormClosing are wired here.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegionEditorForm));
		this.comboBoxRegionConfig = new System.Windows.Forms.ComboBox();
		this.labelRegionConfig = new System.Windows.Forms.Label();
		this.labelRegion = new System.Windows.Forms.Label();
		this.buttonAdd = new System.Windows.Forms.Button();
		this.buttonExport = new System.Windows.Forms.Button();
		this.buttonImport = new System.Windows.Forms.Button();
		this.buttonSave = new System.Windows.Forms.Button();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.labelRegionName = new System.Windows.Forms.Label();
		this.buttonDelete = new System.Windows.Forms.Button();
		this.labelSeparator = new System.Windows.Forms.Label();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.pictureBoxThicknessMenu = new System.Windows.Forms.PictureBox();
		this.buttonAddUnknown = new System.Windows.Forms.Button();
		this.labelStatus = new System.Windows.Forms.Label();
		this.splitContainer = new System.Windows.Forms.SplitContainer();
		this.pictureBoxModelMenu = new System.Windows.Forms.PictureBox();
		this.dataGridViewModel = new System.Windows.Forms.DataGridView();
		this.labelModelInfo = new System.Windows.Forms.Label();
		this.pictureBoxProductMenu = new System.Windows.Forms.PictureBox();
		this.dataGridViewProducts = new System.Windows.Forms.DataGridView();
		this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.colSeries = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.colOneSidedText = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.colOneSided = new System.Windows.Forms.DataGridViewComboBoxColumn();
		this.labelProductInfo = new System.Windows.Forms.Label();
		this.dataGridViewThickness = new System.Windows.Forms.DataGridView();
		this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.colPipeThickness = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.colThickness = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.labelThicknessInfo = new System.Windows.Forms.Label();
		this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
		this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
		this.panelThickness = new System.Windows.Forms.Panel();
		this.dropDownToolTip = new System.Windows.Forms.ToolTip(this.components);
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxThicknessMenu)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
		this.splitContainer.Panel1.SuspendLayout();
		this.splitContainer.Panel2.SuspendLayout();
		this.splitContainer.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxModelMenu)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.dataGridViewModel)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxProductMenu)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.dataGridViewProducts)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.dataGridViewThickness)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
		this.panelThickness.SuspendLayout();
		base.SuspendLayout();
		this.comboBoxRegionConfig.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.comboBoxRegionConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.comboBoxRegionConfig.FormattingEnabled = true;
		this.comboBoxRegionConfig.Location = new System.Drawing.Point(141, 54);
		this.comboBoxRegionConfig.Name = StringTable.ra(-1999526634);
		this.comboBoxRegionConfig.Size = new System.Drawing.Size(288, 21);
		this.comboBoxRegionConfig.TabIndex = 8;
		this.comboBoxRegionConfig.SelectedIndexChanged += new System.EventHandler(OnRegionConfigChanged);
		this.labelRegionConfig.AutoSize = true;
		this.labelRegionConfig.Location = new System.Drawing.Point(27, 58);
		this.labelRegionConfig.Name = StringTable.ra(-1999509346);
		this.labelRegionConfig.Size = new System.Drawing.Size(69, 13);
		this.labelRegionConfig.TabIndex = 7;
		this.labelRegionConfig.Text = StringTable.ra(-1999509321);
		this.labelRegion.AutoSize = true;
		this.labelRegion.Location = new System.Drawing.Point(27, 27);
		this.labelRegion.Name = StringTable.ra(-1999515054);
		this.labelRegion.Size = new System.Drawing.Size(81, 13);
		this.labelRegion.TabIndex = 7;
		this.labelRegion.Text = StringTable.ra(-1999515029);
		this.buttonAdd.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.buttonAdd.Location = new System.Drawing.Point(436, 53);
		this.buttonAdd.Name = StringTable.ra(-1999515012);
		this.buttonAdd.Size = new System.Drawing.Size(72, 23);
		this.buttonAdd.TabIndex = 11;
		this.buttonAdd.Text = StringTable.ra(-1999523696);
		this.buttonAdd.UseVisualStyleBackColor = true;
		this.buttonAdd.Click += new System.EventHandler(OnAddClick);
		this.buttonExport.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.buttonExport.Location = new System.Drawing.Point(569, 549);
		this.buttonExport.Name = StringTable.ra(-1999514582);
		this.buttonExport.Size = new System.Drawing.Size(72, 23);
		this.buttonExport.TabIndex = 12;
		this.buttonExport.Text = StringTable.ra(-1999514567);
		this.buttonExport.UseVisualStyleBackColor = true;
		this.buttonExport.Click += new System.EventHandler(OnExportClick);
		this.buttonImport.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.buttonImport.Location = new System.Drawing.Point(591, 53);
		this.buttonImport.Name = StringTable.ra(-1999515124);
		this.buttonImport.Size = new System.Drawing.Size(72, 23);
		this.buttonImport.TabIndex = 12;
		this.buttonImport.Text = StringTable.ra(-1999515101);
		this.buttonImport.UseVisualStyleBackColor = true;
		this.buttonImport.Click += new System.EventHandler(OnImportClick);
		this.buttonSave.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.buttonSave.Location = new System.Drawing.Point(786, 549);
		this.buttonSave.Name = StringTable.ra(-1999515092);
		this.buttonSave.Size = new System.Drawing.Size(119, 23);
		this.buttonSave.TabIndex = 12;
		this.buttonSave.Text = StringTable.ra(-1999531550);
		this.buttonSave.UseVisualStyleBackColor = true;
		this.buttonSave.Click += new System.EventHandler(OnSaveClick);
		this.buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.buttonCancel.Location = new System.Drawing.Point(661, 549);
		this.buttonCancel.Name = StringTable.ra(-1999526717);
		this.buttonCancel.Size = new System.Drawing.Size(119, 23);
		this.buttonCancel.TabIndex = 12;
		this.buttonCancel.Text = StringTable.ra(-1999527811);
		this.buttonCancel.UseVisualStyleBackColor = true;
		this.buttonCancel.Click += new System.EventHandler(OnCancelClick);
		this.labelRegionName.AutoSize = true;
		this.labelRegionName.Location = new System.Drawing.Point(138, 27);
		this.labelRegionName.Name = StringTable.ra(-1999515075);
		this.labelRegionName.Size = new System.Drawing.Size(40, 13);
		this.labelRegionName.TabIndex = 7;
		this.labelRegionName.Text = StringTable.ra(-1999512105);
		this.buttonDelete.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.buttonDelete.Location = new System.Drawing.Point(513, 53);
		this.buttonDelete.Name = StringTable.ra(-1999512096);
		this.buttonDelete.Size = new System.Drawing.Size(72, 23);
		this.buttonDelete.TabIndex = 11;
		this.buttonDelete.Text = StringTable.ra(-1999522281);
		this.buttonDelete.UseVisualStyleBackColor = true;
		this.buttonDelete.Click += new System.EventHandler(OnDeleteClick);
		this.labelSeparator.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.labelSeparator.Location = new System.Drawing.Point(30, 46);
		this.labelSeparator.Name = StringTable.ra(-1999512073);
		this.labelSeparator.Size = new System.Drawing.Size(632, 1);
		this.labelSeparator.TabIndex = 13;
		this.toolTip.AutomaticDelay = 6500;
		this.toolTip.AutoPopDelay = 65000;
		this.toolTip.InitialDelay = 100;
		this.toolTip.ReshowDelay = 100;
		this.toolTip.ShowAlways = true;
		this.pictureBoxThicknessMenu.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.pictureBoxThicknessMenu.BackColor = System.Drawing.SystemColors.ButtonFace;
		this.pictureBoxThicknessMenu.Cursor = System.Windows.Forms.Cursors.Hand;
		this.pictureBoxThicknessMenu.Image = (System.Drawing.Image)resources.GetObject(StringTable.ra(-1999512184));
		this.pictureBoxThicknessMenu.Location = new System.Drawing.Point(370, 5);
		this.pictureBoxThicknessMenu.Margin = new System.Windows.Forms.Padding(5);
		this.pictureBoxThicknessMenu.Name = StringTable.ra(-1999512159);
		this.pictureBoxThicknessMenu.Size = new System.Drawing.Size(12, 12);
		this.pictureBoxThicknessMenu.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		this.pictureBoxThicknessMenu.TabIndex = 26;
		this.pictureBoxThicknessMenu.TabStop = false;
		this.toolTip.SetToolTip(this.pictureBoxThicknessMenu, StringTable.ra(-1999512140));
		this.pictureBoxThicknessMenu.Click += new System.EventHandler(OnThicknessMenuClick);
		this.buttonAddUnknown.Enabled = false;
		this.buttonAddUnknown.Image = (System.Drawing.Image)resources.GetObject(StringTable.ra(-1999508905));
		this.buttonAddUnknown.Location = new System.Drawing.Point(636, 12);
		this.buttonAddUnknown.Name = StringTable.ra(-1999508880);
		this.buttonAddUnknown.Size = new System.Drawing.Size(26, 23);
		this.buttonAddUnknown.TabIndex = 24;
		this.toolTip.SetToolTip(this.buttonAddUnknown, StringTable.ra(-1999508681));
		this.buttonAddUnknown.UseVisualStyleBackColor = true;
		this.buttonAddUnknown.Visible = false;
		this.labelStatus.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
		this.labelStatus.AutoSize = true;
		this.labelStatus.Location = new System.Drawing.Point(27, 554);
		this.labelStatus.Name = StringTable.ra(-1999509429);
		this.labelStatus.Size = new System.Drawing.Size(16, 13);
		this.labelStatus.TabIndex = 21;
		this.labelStatus.Text = StringTable.ra(-1999512245);
		this.labelStatus.Visible = false;
		this.splitContainer.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.splitContainer.Location = new System.Drawing.Point(24, 82);
		this.splitContainer.Name = StringTable.ra(-1999513778);
		this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
		this.splitContainer.Panel1.Controls.Add(this.pictureBoxModelMenu);
		this.splitContainer.Panel1.Controls.Add(this.dataGridViewModel);
		this.splitContainer.Panel1.Controls.Add(this.labelModelInfo);
		this.splitContainer.Panel1MinSize = 100;
		this.splitContainer.Panel2.Controls.Add(this.pictureBoxProductMenu);
		this.splitContainer.Panel2.Controls.Add(this.dataGridViewProducts);
		this.splitContainer.Panel2.Controls.Add(this.labelProductInfo);
		this.splitContainer.Panel2MinSize = 100;
		this.splitContainer.Size = new System.Drawing.Size(889, 454);
		this.splitContainer.SplitterDistance = 350;
		this.splitContainer.TabIndex = 22;
		this.splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.OnSplitterMoved);
		this.pictureBoxModelMenu.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.pictureBoxModelMenu.BackColor = System.Drawing.SystemColors.ButtonFace;
		this.pictureBoxModelMenu.Cursor = System.Windows.Forms.Cursors.Hand;
		this.pictureBoxModelMenu.Image = (System.Drawing.Image)resources.GetObject(StringTable.ra(-1999512239));
		this.pictureBoxModelMenu.Location = new System.Drawing.Point(868, 5);
		this.pictureBoxModelMenu.Margin = new System.Windows.Forms.Padding(5);
		this.pictureBoxModelMenu.Name = StringTable.ra(-1999512212);
		this.pictureBoxModelMenu.Size = new System.Drawing.Size(12, 12);
		this.pictureBoxModelMenu.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		this.pictureBoxModelMenu.TabIndex = 23;
		this.pictureBoxModelMenu.TabStop = false;
		this.pictureBoxModelMenu.Visible = false;
		this.pictureBoxModelMenu.Click += new System.EventHandler(OnModelMenuClick);
		this.dataGridViewModel.AllowUserToAddRows = false;
		this.dataGridViewModel.AllowUserToDeleteRows = false;
		this.dataGridViewModel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.dataGridViewModel.BackgroundColor = System.Drawing.SystemColors.Control;
		this.dataGridViewModel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		this.dataGridViewModel.Location = new System.Drawing.Point(6, 24);
		this.dataGridViewModel.Name = StringTable.ra(-1999512319);
		this.dataGridViewModel.ReadOnly = true;
		this.dataGridViewModel.Size = new System.Drawing.Size(875, 323);
		this.dataGridViewModel.TabIndex = 22;
		this.labelModelInfo.AutoSize = true;
		this.labelModelInfo.Location = new System.Drawing.Point(3, 3);
		this.labelModelInfo.Name = StringTable.ra(-1999512295);
		this.labelModelInfo.Size = new System.Drawing.Size(256, 13);
		this.labelModelInfo.TabIndex = 21;
		this.labelModelInfo.Text = StringTable.ra(-1999512264);
		this.pictureBoxProductMenu.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.pictureBoxProductMenu.BackColor = System.Drawing.SystemColors.ButtonFace;
		this.pictureBoxProductMenu.Cursor = System.Windows.Forms.Cursors.Hand;
		this.pictureBoxProductMenu.Image = (System.Drawing.Image)resources.GetObject(StringTable.ra(-1999512331));
		this.pictureBoxProductMenu.Location = new System.Drawing.Point(869, 7);
		this.pictureBoxProductMenu.Margin = new System.Windows.Forms.Padding(5);
		this.pictureBoxProductMenu.Name = StringTable.ra(-1999512424);
		this.pictureBoxProductMenu.Size = new System.Drawing.Size(12, 12);
		this.pictureBoxProductMenu.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		this.pictureBoxProductMenu.TabIndex = 25;
		this.pictureBoxProductMenu.TabStop = false;
		this.pictureBoxProductMenu.Click += new System.EventHandler(OnProductMenuClick);
		this.dataGridViewProducts.AllowUserToAddRows = false;
		this.dataGridViewProducts.AllowUserToDeleteRows = false;
		this.dataGridViewProducts.AllowUserToResizeRows = false;
		this.dataGridViewProducts.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.dataGridViewProducts.BackgroundColor = System.Drawing.SystemColors.Control;
		this.dataGridViewProducts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		this.dataGridViewProducts.Columns.AddRange(this.colDescription, this.colSeries, this.colOneSidedText, this.colOneSided);
		this.dataGridViewProducts.Location = new System.Drawing.Point(6, 25);
		this.dataGridViewProducts.Name = StringTable.ra(-1999512395);
		this.dataGridViewProducts.ReadOnly = true;
		this.dataGridViewProducts.RowHeadersVisible = false;
		this.dataGridViewProducts.Size = new System.Drawing.Size(875, 72);
		this.dataGridViewProducts.TabIndex = 24;
		this.colDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.colDescription.HeaderText = StringTable.ra(-1999527611);
		this.colDescription.Name = StringTable.ra(-1999515370);
		this.colDescription.ReadOnly = true;
		this.colDescription.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
		this.colSeries.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.colSeries.HeaderText = StringTable.ra(-1999530131);
		this.colSeries.Name = StringTable.ra(-1999515349);
		this.colSeries.ReadOnly = true;
		this.colSeries.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
		this.colOneSidedText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.colOneSidedText.HeaderText = StringTable.ra(-1999512490);
		this.colOneSidedText.Name = StringTable.ra(-1999515330);
		this.colOneSidedText.ReadOnly = true;
		this.colOneSidedText.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
		this.colOneSided.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.colOneSided.HeaderText = StringTable.ra(-1999512490);
		this.colOneSided.Name = StringTable.ra(-1999512466);
		this.colOneSided.ReadOnly = true;
		this.colOneSided.Visible = false;
		this.labelProductInfo.AutoSize = true;
		this.labelProductInfo.Location = new System.Drawing.Point(3, 6);
		this.labelProductInfo.Name = StringTable.ra(-1999512541);
		this.labelProductInfo.Size = new System.Drawing.Size(140, 13);
		this.labelProductInfo.TabIndex = 21;
		this.labelProductInfo.Text = StringTable.ra(-1999525117);
		this.dataGridViewThickness.AllowUserToAddRows = false;
		this.dataGridViewThickness.AllowUserToDeleteRows = false;
		this.dataGridViewThickness.AllowUserToResizeRows = false;
		this.dataGridViewThickness.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.dataGridViewThickness.BackgroundColor = System.Drawing.SystemColors.Control;
		this.dataGridViewThickness.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		this.dataGridViewThickness.Columns.AddRange(this.colIndex, this.colPipeThickness, this.colThickness);
		this.dataGridViewThickness.Location = new System.Drawing.Point(63, 23);
		this.dataGridViewThickness.Name = StringTable.ra(-1999512565);
		this.dataGridViewThickness.ReadOnly = true;
		this.dataGridViewThickness.RowHeadersVisible = false;
		this.dataGridViewThickness.Size = new System.Drawing.Size(320, 72);
		this.dataGridViewThickness.TabIndex = 23;
		this.colIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.colIndex.HeaderText = StringTable.ra(-1999530255);
		this.colIndex.Name = StringTable.ra(-1999532450);
		this.colIndex.ReadOnly = true;
		this.colIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
		this.colPipeThickness.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.colPipeThickness.HeaderText = StringTable.ra(-1999530354);
		this.colPipeThickness.Name = StringTable.ra(-1999532462);
		this.colPipeThickness.ReadOnly = true;
		this.colPipeThickness.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
		this.colThickness.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.colThickness.HeaderText = StringTable.ra(-1999530329);
		this.colThickness.Name = StringTable.ra(-1999532438);
		this.colThickness.ReadOnly = true;
		this.colThickness.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
		this.labelThicknessInfo.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.labelThicknessInfo.AutoSize = true;
		this.labelThicknessInfo.Location = new System.Drawing.Point(60, 4);
		this.labelThicknessInfo.Name = StringTable.ra(-1999511614);
		this.labelThicknessInfo.Size = new System.Drawing.Size(136, 13);
		this.labelThicknessInfo.TabIndex = 22;
		this.labelThicknessInfo.Text = StringTable.ra(-1999511592);
		this.pictureBoxLogo.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.pictureBoxLogo.Image = (System.Drawing.Image)resources.GetObject(StringTable.ra(-1999509491));
		this.pictureBoxLogo.Location = new System.Drawing.Point(714, 27);
		this.pictureBoxLogo.Name = StringTable.ra(-1999509467);
		this.pictureBoxLogo.Size = new System.Drawing.Size(199, 49);
		this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
		this.pictureBoxLogo.TabIndex = 23;
		this.pictureBoxLogo.TabStop = false;
		this.panelThickness.Controls.Add(this.labelThicknessInfo);
		this.panelThickness.Controls.Add(this.pictureBoxThicknessMenu);
		this.panelThickness.Controls.Add(this.dataGridViewThickness);
		this.panelThickness.Location = new System.Drawing.Point(919, 178);
		this.panelThickness.Name = StringTable.ra(-1999521765);
		this.panelThickness.Size = new System.Drawing.Size(387, 103);
		this.panelThickness.TabIndex = 25;
		this.panelThickness.Visible = false;
		base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		base.ClientSize = new System.Drawing.Size(944, 601);
		base.Controls.Add(this.panelThickness);
		base.Controls.Add(this.buttonAddUnknown);
		base.Controls.Add(this.pictureBoxLogo);
		base.Controls.Add(this.splitContainer);
		base.Controls.Add(this.labelStatus);
		base.Controls.Add(this.labelSeparator);
		base.Controls.Add(this.buttonSave);
		base.Controls.Add(this.buttonCancel);
		base.Controls.Add(this.buttonImport);
		base.Controls.Add(this.buttonExport);
		base.Controls.Add(this.buttonDelete);
		base.Controls.Add(this.buttonAdd);
		base.Controls.Add(this.comboBoxRegionConfig);
		base.Controls.Add(this.labelRegionName);
		base.Controls.Add(this.labelRegion);
		base.Controls.Add(this.labelRegionConfig);
		base.MinimumSize = new System.Drawing.Size(960, 480);
		base.Name = StringTable.ra(-1999512017);
		base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = StringTable.ra(-1999511650);
		base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
		base.Load += new System.EventHandler(this.OnFormLoad);
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxThicknessMenu)).EndInit();
		this.splitContainer.Panel1.ResumeLayout(false);
		this.splitContainer.Panel1.PerformLayout();
		this.splitContainer.Panel2.ResumeLayout(false);
		this.splitContainer.Panel2.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
		this.splitContainer.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxModelMenu)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.dataGridViewModel)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxProductMenu)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.dataGridViewProducts)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.dataGridViewThickness)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
		this.panelThickness.ResumeLayout(false);
		this.panelThickness.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
