/*
 * Builds a MainForm, DataEditorForm or RegionEditorForm over the region the constructor writes,
 * then reaches private fields, nested types and methods by reflection to act as a user would.
 * Modal forms are driven through WhenShown, which polls the open forms on a timer and runs an
 * action once a form of the type is visible; the action has to be queued before the call that
 * opens its form, since ShowDialog blocks. Failures inside those actions go into a shared list,
 * which ShowModal turns into a test failure after its dialog closes. Dispose deletes the region
 * file and its configuration folder and clears the region model.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using DropDownControls;
using MelteTia;
using MelteTia.Data;
using Xunit;
using Form = System.Windows.Forms.Form;
using Timer = System.Windows.Forms.Timer;

/// <summary>
/// The insulation editors (MainForm, DataEditorForm) fed as InsulationCommand.ShowEditorForm feeds
/// them, and the region-configuration editor, driven under Xvfb on a small region loaded through
/// RegionModel.ApplyRegion. The region is in the GUI mode that needs no calculation-method
/// registry, so nothing here waits on ConductivityMaterial or SizeRegistry.
/// </summary>
[Collection("EditorForms")]
public class EditorFormsTests : IDisposable
{
    /// <summary>
    /// Joins region levels into the path keys of ProdFamiliesBySystemPath and into the path the
    /// tree stores when a node is chosen.
    /// </summary>
    private static readonly string Separator = T(-1999535166);
    /// <summary>
    /// Suffix of the baseline columns added next to three size columns.
    /// </summary>
    private static readonly string Original = T(-1999531423);
    /// <summary>
    /// Start of a status text the error filter picks up: row 2 carries it, and the size recheck
    /// writes it.
    /// </summary>
    private static readonly string ErrorPrefix = T(-1999504969) + T(-1999520422);
    private readonly string regionFile;
    private readonly Region region;
    /// <summary>
    /// Exceptions thrown inside WhenShown actions; added on the UI thread and read after the form
    /// closes, by ShowModal or by a test's own assert.
    /// </summary>
    private readonly List<Exception> failures = new List<Exception>();

    public EditorFormsTests()
    {
        // The configuration folder Dispose deletes is a sibling of the region file, named after it
        // without its extension.
        string folder = Path.Combine(AppState.ApplicationPath, T(-1999532737));
        Directory.CreateDirectory(folder);
        regionFile = Path.Combine(folder, "EditorForms.xml");
        // A region with no products or materials and one family entry under Heating, Supply,
        // Steel; the tests that save or import a configuration check that entry.
        var data = new Region
        {
            Name = "North", Version = "2", RegionGUIMode = T(-1999532033), RegionDataFormat = "1.0", DefaultConfigName = "Standard",
            Products = new Product[0], Materials = new MelteTia.Data.Material[0],
            ProdFamiliesBySystemPath = new Dictionary<string, string> { { "Heating" + Separator + "Supply" + Separator + "Steel", "F1|F2|F3" } },
            CalculationMethodBySystemPath = new Dictionary<string, string>(),
        };
        // The region is written and read back through Region.Deserialize, then applied to the
        // shared region model the forms read.
        File.WriteAllText(regionFile, Xml.Serialize(data));
        region = Region.Deserialize(regionFile);
        AppState.GetRegionModel().ApplyRegion(region);
    }

    public void Dispose()
    {
        // The saved configurations are removed as well, so one saved by this test, such as Winter,
        // is not seen by the next.
        File.Delete(regionFile);
        string configurations = Path.Combine(Path.GetDirectoryName(regionFile), "EditorForms");
        if (Directory.Exists(configurations))
        {
            Directory.Delete(configurations, true);
        }
        AppState.SetRegionModel(null);
    }

    [Fact]
    public void InsulateEditorListsTheRowsUnderARegionTreeAndFiltersToTheRowsWithErrors()
    {
        DataTable table = EditorTable();
        MainForm form = OpenMainForm(table);
        try
        {
            DataGridView grid = Field<DataGridView>(form, "dataGridView");
            // All four rows are shown before any filter is applied.
            Assert.Equal(4, grid.Rows.Count);
            Assert.Equal(Captions()[T(-1999507344)], grid.Columns[T(-1999507344)].HeaderText);
            Assert.True(grid.Columns[T(-1999507344)].Visible);
            Assert.False(grid.Columns[T(-1999507581)].Visible);
            Assert.False(grid.Columns[T(-1999504992)].Visible);
            Assert.EndsWith(region.VerName, form.Text);
            Assert.Equal("Standard", Field<ComboBox>(form, "configComboBox").SelectedItem);

            ComboTreeBox tree = Field<ComboTreeBox>(form, "regionTreeBox");
            // The tree is built from the rows' levels: rows 1 and 2 give the Steel leaf under
            // Supply, and row 3 gives the Return branch.
            ComboTreeNode leaf = tree.Nodes[T(-1999527546)].Nodes["Heating"].Nodes["Supply"].Nodes["Steel"];
            Assert.True(tree.Nodes[T(-1999527546)].Nodes["Heating"].Nodes.ContainsKey("Return"));
            // Row 4's lower levels are empty, and no node with an empty key is made for them under
            // Other.
            Assert.False(tree.Nodes["Other"].Nodes.ContainsKey(string.Empty));
            tree.SelectedNode = leaf;
            // Choosing the leaf stores its four levels joined by the separator.
            Assert.Equal(string.Join(Separator, T(-1999527546), "Heating", "Supply", "Steel"), Field<string>(form, "selectedRegionPath"));

            // A row at the binding's current position cannot be hidden, so the user is on an
            // error row.
            grid.CurrentCell = grid.Rows[1].Cells[T(-1999507344)];
            Button filter = Field<Button>(form, "filterErrorsButton");
            // Row 2 stays for its error-prefixed status and row 3 for its error code 111; rows 1
            // and 4 have neither. A second click shows every row again.
            filter.PerformClick();
            Assert.Equal(new[] { "2", "3" }, VisibleIds(grid));
            filter.PerformClick();
            Assert.Equal(new[] { "1", "2", "3", "4" }, VisibleIds(grid));
        }
        finally
        {
            form.Close();
        }
    }

    [Fact]
    public void InsulateEditorRechecksAPickedSizeAgainstTheCalculatedOne()
    {
        DataTable table = EditorTable();
        MainForm form = OpenMainForm(table);
        try
        {
            DataGridView grid = Field<DataGridView>(form, "dataGridView");
            DataRow row = table.Rows[0];
            // Sets the size cell to 30 and runs the form's queued edit context as a real edit
            // would.
            EndCellEdit(form, "Owner", "CurrentCell", "CellValue", "ColumnName", "Commit", grid.Rows[0].Cells[T(-1999505853)], "30");
            // The status gets the error prefix, a message column is filled and the edited size's
            // bit is set in the flag column.
            Assert.Equal(ErrorPrefix + T(-1999507512), row[T(-1999505131)]);
            Assert.NotEqual(string.Empty, row[T(-1999510662)]);
            Assert.NotEqual(0, (int)row[T(-1999531499)] & AppState.FieldFlags[T(-1999505853)]);

            // With 50 the recheck passes and the status is cleared.
            EndCellEdit(form, "Owner", "CurrentCell", "CellValue", "ColumnName", "Commit", grid.Rows[0].Cells[T(-1999505853)], "50");
            Assert.Equal(string.Empty, row[T(-1999505131)]);
        }
        finally
        {
            form.Close();
        }
    }

    [Fact]
    public void InsulateEditorOpensTheRegionEditorOnTheChosenConfiguration()
    {
        DataTable table = EditorTable();
        MainForm form = OpenMainForm(table);
        try
        {
            string shownConfiguration = null;
            DataTable shownTable = null;
            // Queued before the click so the timer finds the editor the click opens; the action
            // records its configuration and table, then closes it.
            WhenShown<RegionEditorForm>(editor =>
            {
                shownConfiguration = (string)Field<ComboBox>(editor, "comboBoxRegionConfig").SelectedItem;
                shownTable = editor.ProductTable();
                editor.Close();
            });
            // Without this the edit button stays disabled and the click does nothing.
            EnableAsChoosingARegionWould(form);
            var raised = new List<Exception>();
            // The editor's load raises an exception through Application.ThreadException; recording
            // it lets the test check its message instead of the test failing.
            ThreadExceptionEventHandler record = (sender, e) => raised.Add(e.Exception);
            Application.ThreadException += record;
            Field<Button>(form, "editConfigButton").PerformClick();
            Application.ThreadException -= record;
            Assert.Empty(failures);
            Assert.Contains(raised, stop => stop.Message.Contains(T(-1999515465)));
            Assert.Equal("Standard", shownConfiguration);
            // The editor gets the very table object set as the form's edit table, not a copy.
            Assert.Same(form.GetEditTable(), shownTable);
            // The main form keeps its configuration after the editor closes.
            Assert.Equal("Standard", Field<ComboBox>(form, "configComboBox").SelectedItem);
        }
        finally
        {
            form.Close();
        }
    }

    [Fact]
    public void DataEditorRechecksAPickedSizeWhenItCommits()
    {
        DataTable table = EditorTable();
        var form = new DataEditorForm();
        form.SetColumnTitles(Captions());
        form.SetMainTable(table);
        form.SetSourceTable(InsulationHelper.BuildInsulationTable(NewDocument()));
        form.SetAutoSizeMode(DataGridViewAutoSizeColumnsMode.AllCells);
        Field<ComboTreeBox>(form, "pathTree").NullValue = T(-1999528805);
        form.Show();
        Pump();
        try
        {
            DataGridView grid = Field<DataGridView>(form, "dataGrid");
            Assert.Equal(4, grid.Rows.Count);
            // The same edit context, with the field names DataEditorForm uses.
            EndCellEdit(form, "owner", "cell", "newValue", "columnName", "Commit", grid.Rows[0].Cells[T(-1999505853)], "30");
            Assert.Equal(ErrorPrefix + T(-1999507512), table.Rows[0][T(-1999505131)]);
            Assert.NotEqual(0, (int)table.Rows[0][T(-1999531499)] & AppState.FieldFlags[T(-1999505853)]);
        }
        finally
        {
            form.Close();
        }
    }

    [Fact]
    public void InsulateEditorShowsTheTipOfTheProductItemUnderTheMouse()
    {
        MainForm form = OpenMainForm(EditorTable());
        try
        {
            EnableAsChoosingARegionWould(form);
            ComboBox products = Field<ComboBox>(form, "productComboBox");
            ToolTip tip = Field<ToolTip>(form, "dropDownToolTip");
            var shown = new List<string>();
            // Owner drawing makes the tip raise Draw, through which the test captures each tip
            // text shown.
            tip.OwnerDraw = true;
            tip.Draw += (sender, e) => shown.Add(e.ToolTipText);
            products.DroppedDown = true;
            Pump();
            // Puts the cursor 10 px in and Height + 1.5 item heights down, the middle of the
            // dropped list's second item, since the list opens below the box.
            Cursor.Position = products.PointToScreen(new System.Drawing.Point(10, products.Height + products.ItemHeight * 3 / 2));
            Pump();
            products.DroppedDown = false;
            Pump();
            // Exactly one tip is drawn: the format text filled with the Standard configuration
            // name.
            Assert.Equal(new[] { string.Format(T(-1999527276), "Standard") }, shown);
        }
        finally
        {
            form.Close();
        }
    }

    /// <summary>
    /// The editor's load stops where it sorts the model table by a hidden column name, so the
    /// configuration handling is driven without the model grid.
    /// </summary>
    [Fact]
    public void RegionEditorAddsANamedCopyOfTheConfigurationAndSwitchesBetweenThem()
    {
        var editor = new RegionEditorForm(region, "Standard");
        editor.ProductTable(InsulationHelper.BuildInsulationTable(NewDocument()));
        bool refusedTakenName = false;
        string added = null;
        Exception switchStop = null;
        WhenShown<RegionEditorForm>(shown =>
        {
            // Queued from inside the editor's action, so it starts polling only once the editor is
            // up; the Add click below opens the dialog.
            WhenShown<RegionConfigDialog>(dialog =>
            {
                TextBox name = dialog.Controls.OfType<TextBox>().Single();
                Button ok = (Button)dialog.AcceptButton;
                // The OK button follows each change of the name: the taken name Standard leaves it
                // disabled, while Winter enables it.
                name.Text = "Standard";
                refusedTakenName = !ok.Enabled;
                name.Text = "Winter";
                ok.PerformClick();
            });
            Field<Button>(shown, "buttonAdd").PerformClick();
            ComboBox configurations = Field<ComboBox>(shown, "comboBoxRegionConfig");
            // Both the combo box and the editor's current configuration have to name the new copy.
            added = configurations.SelectedItem + "/" + Field<RegionConfiguration>(shown, "currentConfig").Name;
            // Switching back to Standard raises the same load stop, recorded here so the action
            // does not fail.
            switchStop = Record.Exception(() => configurations.SelectedItem = "Standard");
            shown.Close();
        });
        // Holds what Application.ThreadException received while the editor was open.
        List<Exception> stops = ShowModal(editor);
        Assert.Contains(stops, stop => stop.Message.Contains(T(-1999515465)));
        Assert.True(refusedTakenName);
        Assert.Equal("Winter/Winter", added);
        Assert.Contains(T(-1999515465), switchStop.Message);
        // Adding Winter leaves Standard as the active configuration.
        Assert.Equal("Standard", AppState.GetActiveRegionConfig().Name);
        // The copy is saved with the region's name, version name and family entry carried over.
        RegionConfiguration saved = AppState.GetRegionRepository().GetRegionConfigurations(region).Single(configuration => configuration.Name == "Winter");
        Assert.Equal(region.Name, saved.RegionName);
        Assert.Equal(region.VerName, saved.RegionVerName);
        Assert.Equal("F1|F2|F3", saved.GetProdFamiliesByPath()["Heating" + Separator + "Supply" + Separator + "Steel"]);
    }

    [Fact]
    public void RegionEditorDeletesTheConfigurationAndItsFileAfterAsking()
    {
        var editor = new RegionEditorForm(region, "Standard");
        string file = null;
        WhenShown<RegionEditorForm>(shown =>
        {
            WhenShown<RegionConfigDialog>(dialog =>
            {
                dialog.Controls.OfType<TextBox>().Single().Text = "Winter";
                ((Button)dialog.AcceptButton).PerformClick();
            });
            Field<Button>(shown, "buttonAdd").PerformClick();
            // The path is read before the delete so the file's removal can be checked after the
            // editor closes.
            file = Field<RegionConfiguration>(shown, "currentConfig").GetSavePath();
            DeleteAnsweringYes(shown);
            shown.Close();
        });
        ShowModal(editor);
        Assert.False(File.Exists(file));
        Assert.DoesNotContain(AppState.GetRegionRepository().GetRegionConfigurations(region), configuration => configuration.Name == "Winter");
    }

    /// <summary>
    /// A saved configuration under the default's name takes its place, so deleting it leaves
    /// the editor with none; Add then starts one from the region's defaults.
    /// </summary>
    [Fact]
    public void RegionEditorAddsAConfigurationAfterTheLastOneIsDeleted()
    {
        AppState.GetRegionRepository().SaveConfiguration(RegionConfiguration.FromRegion(region), false);
        var editor = new RegionEditorForm(region, "Standard");
        Exception addStop = null;
        WhenShown<RegionEditorForm>(shown =>
        {
            // Delete runs before the dialog is queued, leaving the editor with no configuration,
            // so Add takes the defaults branch of RegionConfigDialog.GetConfiguration.
            DeleteAnsweringYes(shown);
            WhenShown<RegionConfigDialog>(dialog =>
            {
                dialog.Controls.OfType<TextBox>().Single().Text = "Winter";
                ((Button)dialog.AcceptButton).PerformClick();
            });
            addStop = Record.Exception(() => Field<Button>(shown, "buttonAdd").PerformClick());
            shown.Close();
        });
        ShowModal(editor);
        // Add has to work with no configuration left.
        Assert.Null(addStop);
        RegionConfiguration winter = AppState.GetRegionRepository().GetRegionConfigurations(region).Single(configuration => configuration.Name == "Winter");
        // The family entry comes from the region's defaults, since there was no configuration to
        // copy.
        Assert.Equal("F1|F2|F3", winter.GetProdFamiliesByPath()["Heating" + Separator + "Supply" + Separator + "Steel"]);
    }

    [Fact]
    public void RegionEditorImportsAConfigurationUnderTheNameChosen()
    {
        string file = Path.Combine(Path.GetTempPath(), "EditorFormsImport.xml");
        RegionConfiguration exported = RegionConfiguration.FromRegion(region);
        // A Copper entry the region's defaults lack, so the imported configuration can be told
        // from them.
        exported.SetProdFamiliesByPath(new Dictionary<string, string> { { "Heating" + Separator + "Supply" + Separator + "Copper", "F4|F5|F6" } });
        RegionConfiguration.Save(exported, file);
        var editor = new RegionEditorForm(region, "Standard");
        bool warnedOfStandard = false;
        // Starts true so the assert below proves the warning was hidden once the name changed.
        bool warnedOfSpring = true;
        Exception stop = null;
        WhenShown<RegionEditorForm>(shown =>
        {
            WhenShown<RegionImportDialog>(dialog =>
            {
                TextBox name = dialog.Controls.OfType<TextBox>().Single();
                // The warning is taken to be the dialog's last label.
                Label warning = dialog.Controls.OfType<Label>().Last();
                // The warning is already shown before the name is changed.
                warnedOfStandard = warning.Visible;
                name.Text = "Spring";
                warnedOfSpring = warning.Visible;
                ((Button)dialog.AcceptButton).PerformClick();
            });
            // ImportConfiguration is private and takes the file path, so it is called by
            // reflection; Invoke wraps what it throws, which is why the assert reads
            // InnerException.
            MethodInfo import = typeof(RegionEditorForm).GetMethod("ImportConfiguration", BindingFlags.Instance | BindingFlags.NonPublic);
            stop = Record.Exception(() => import.Invoke(shown, new object[] { file }));
            shown.Close();
        });
        try
        {
            ShowModal(editor);
        }
        finally
        {
            // The exported file is deleted even when the editor fails.
            File.Delete(file);
        }
        Assert.True(warnedOfStandard);
        Assert.False(warnedOfSpring);
        Assert.Contains(T(-1999515465), stop.InnerException.Message);
        RegionConfiguration spring = AppState.GetRegionRepository().GetRegionConfigurations(region).Single(configuration => configuration.Name == "Spring");
        Assert.Equal("F4|F5|F6", spring.GetProdFamiliesByPath()["Heating" + Separator + "Supply" + Separator + "Copper"]);
        // Importing under a new name leaves Standard in place.
        Assert.Contains(AppState.GetRegionRepository().GetRegionConfigurations(region), configuration => configuration.Name == "Standard");
    }

    /// <summary>
    /// Clicks the editor's Delete and answers Yes to the question it asks.
    /// </summary>
    private static void DeleteAnsweringYes(RegionEditorForm shown)
    {
        // Delete shows a confirmation box modally; every 50 ms this timer sets Yes on each open
        // form whose type is nested in MessageBox, which closes it.
        var answer = new Timer { Interval = 50 };
        answer.Tick += (sender, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(open => open.GetType().DeclaringType == typeof(MessageBox)).ToList())
            {
                box.DialogResult = DialogResult.Yes;
            }
        };
        answer.Start();
        // Mono raises SelectedIndexChanged when the selected item is removed from the list (the
        // Windows combo box does not), and the editor then reads a null selection.
        Record.Exception(() => Field<Button>(shown, "buttonDelete").PerformClick());
        // Disposed once the click returns, by which time the box has been answered.
        answer.Dispose();
    }

    /// <summary>
    /// Looks up a StringTable text by id, for column names and texts the forms use.
    /// </summary>
    private static string T(int id)
    {
        return StringTable.Get(id);
    }

    private MainForm OpenMainForm(DataTable table)
    {
        var form = new MainForm();
        // Captions, the main table, then the edit table built from an empty new document, all set
        // before the form is shown.
        form.SetColumnCaptions(Captions());
        form.SetMainTable(table);
        form.SetEditTable(InsulationHelper.BuildInsulationTable(NewDocument()));
        form.SetColumnAutoSizeMode(DataGridViewAutoSizeColumnsMode.AllCells);
        form.Width = 1200;
        form.Height = 600;
        // The tree's text for "no region chosen" is a placeholder path; its hidden text starts
        // with the placeholder prefix the form tests for.
        Field<ComboTreeBox>(form, "regionTreeBox").NullValue = T(-1999528805);
        form.Show();
        // Lets the form's load and first layout run before the test reads its controls.
        Pump();
        return form;
    }

    /// <summary>
    /// Choosing a region enables the product and configuration controls; that choice stops at
    /// the hidden filter text of FilterByRegion, so they are enabled as it would.
    /// </summary>
    private static void EnableAsChoosingARegionWould(MainForm form)
    {
        foreach (string name in new[] { "SetProductControlsEnabled", "SetConfigControlsEnabled" })
        {
            // Calls both private methods with true, the state they would be left in after a region
            // is chosen.
            typeof(MainForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { true });
        }
    }

    private static Document NewDocument()
    {
        // A new document whose application language is German; only the insulation table built
        // from it is used.
        return new Document("Editor.rvt", new Autodesk.Revit.ApplicationServices.Application(Autodesk.Revit.ApplicationServices.LanguageType.German));
    }

    private static Dictionary<string, string> Captions()
    {
        // Captions come from a ColumnMapper given no command data.
        return new ColumnMapper(null).GetEditorCaptions();
    }

    /// <summary>
    /// The editor's table: element rows with the region levels, the product and its sizes, their
    /// baselines and the check, flag and message columns.
    /// </summary>
    private static DataTable EditorTable()
    {
        var table = new DataTable();
        // Two bool columns, then string columns by id, the original-value copies, and three int
        // columns for the flags and codes.
        table.Columns.Add(T(-1999504992), typeof(bool));
        table.Columns.Add(T(-1999510619), typeof(bool));
        foreach (int id in new[] { -1999505137, -1999535666, -1999536117, -1999536098, -1999536084, -1999507344, -1999507581, -1999505853, -1999507562, -1999510694, -1999528712, -1999510608, -1999528722, -1999510713, -1999531445, -1999531517, -1999505131, -1999510779, -1999510662, -1999510972, -1999510674, -1999507547, -1999507533, -1999535678, -1999508415 })
        {
            table.Columns.Add(T(id));
        }
        foreach (int id in new[] { -1999505853, -1999528712, -1999528722 })
        {
            table.Columns.Add(T(id) + Original);
        }
        foreach (int id in new[] { -1999531499, -1999531506, -1999504297 })
        {
            table.Columns.Add(T(id), typeof(int));
        }
        // Rows 1 and 2 share a path and only 2 has an error status; row 3 has error code 111 on
        // the Return branch; row 4 sits under Other with empty lower levels.
        AddRow(table, "1", T(-1999527546), "Heating", "Supply", "Steel", 0, string.Empty);
        AddRow(table, "2", T(-1999527546), "Heating", "Supply", "Steel", 0, ErrorPrefix + "size");
        AddRow(table, "3", T(-1999527546), "Heating", "Return", "Steel", 111, string.Empty);
        AddRow(table, "4", "Other", string.Empty, string.Empty, string.Empty, 0, string.Empty);
        return table;
    }

    private static void AddRow(DataTable table, string id, string level1, string level2, string level3, string level4, int errorCode, string status)
    {
        DataRow row = table.NewRow();
        foreach (DataColumn column in table.Columns)
        {
            // Each cell first gets the empty value of its column type, so no cell is DBNull and
            // casts such as (int) in the tests work.
            row[column] = column.DataType == typeof(string) ? (object)string.Empty : column.DataType == typeof(bool) ? (object)false : 0;
        }
        row[T(-1999510619)] = true;
        row[T(-1999505137)] = id;
        row[T(-1999535666)] = level1;
        row[T(-1999536117)] = level2;
        row[T(-1999536098)] = level3;
        row[T(-1999536084)] = level4;
        // Current, baseline and original copies of each size start equal, so only the cell a test
        // edits differs from them.
        row[T(-1999507344)] = row[T(-1999507581)] = "Tube 40";
        row[T(-1999505853)] = row[T(-1999507562)] = row[T(-1999510694)] = row[T(-1999505853) + Original] = "40";
        row[T(-1999528712)] = row[T(-1999510608)] = row[T(-1999528712) + Original] = "28";
        row[T(-1999528722)] = row[T(-1999510713)] = row[T(-1999528722) + Original] = "45";
        // A value unique to each row, e.g. G1 for row 1.
        row[T(-1999531445)] = "G" + id;
        row[T(-1999504297)] = errorCode;
        row[T(-1999505131)] = status;
        table.Rows.Add(row);
    }

    /// <summary>
    /// Sets the cell as the grid leaves it and runs the edit context the form queues after
    /// CellEndEdit.
    /// </summary>
    private static void EndCellEdit(Form form, string owner, string cell, string value, string column, string run, DataGridViewCell target, string text)
    {
        // The cell takes the text first, as it holds it after the grid's editor closes.
        target.Value = text;
        // The context is a private nested type found by name; each form names its fields
        // differently, so the caller passes the names.
        Type type = form.GetType().GetNestedType("CellEditContext", BindingFlags.NonPublic);
        object context = Activator.CreateInstance(type, true);
        type.GetField(owner).SetValue(context, form);
        type.GetField(cell).SetValue(context, target);
        type.GetField(value).SetValue(context, text);
        // The column is given by the data property name, the table column the cell is bound to.
        type.GetField(column).SetValue(context, target.OwningColumn.DataPropertyName);
        type.GetMethod(run, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(context, null);
    }

    private static string[] VisibleIds(DataGridView grid)
    {
        return grid.Rows.Cast<DataGridViewRow>().Where(row => row.Visible).Select(row => (string)row.Cells[T(-1999505137)].Value).ToArray();
    }

    private static T Field<T>(object owner, string name)
    {
        // A misspelt name makes GetField return null and the call throw.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>
    /// Runs the action on the first visible form of the type once the message loop shows it.
    /// </summary>
    private void WhenShown<TForm>(Action<TForm> action) where TForm : Form
    {
        // Polls every 50 ms; a form of the type that is not yet visible is skipped.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            TForm form = Application.OpenForms.OfType<TForm>().FirstOrDefault(open => open.Visible);
            if (form != null)
            {
                // Stopped before the action runs, because the action may open another modal form
                // whose message loop would fire later ticks and run the action again.
                timer.Stop();
                timer.Dispose();
                try
                {
                    action(form);
                }
                catch (Exception failure)
                {
                    // The form is closed on failure so the dialog waiting on it returns and the
                    // failure can be reported.
                    failures.Add(failure);
                    form.Close();
                }
            }
        };
        timer.Start();
    }

    /// <summary>
    /// Shows the form modally, recording what its load and the message loop raise, and rethrows
    /// the first failure of the actions run while it was open.
    /// </summary>
    private List<Exception> ShowModal(Form form)
    {
        var raised = new List<Exception>();
        ThreadExceptionEventHandler record = (sender, e) => raised.Add(e.Exception);
        Application.ThreadException += record;
        try
        {
            // Blocks in the dialog's own message loop, where the queued WhenShown timers fire.
            form.ShowDialog();
        }
        finally
        {
            Application.ThreadException -= record;
        }
        // Only the first action failure is rethrown, with its full text, and it takes precedence
        // over returning the recorded exceptions.
        if (failures.Count > 0)
        {
            throw new Xunit.Sdk.XunitException(failures[0].ToString());
        }
        return raised;
    }

    private static void Pump()
    {
        // Twenty rounds of message handling with 5 ms pauses, about 100 ms, so queued messages
        // such as load and layout are handled.
        for (int i = 0; i < 20; i++)
        {
            Application.DoEvents();
            Thread.Sleep(5);
        }
    }
}
