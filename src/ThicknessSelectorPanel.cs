using MelteTia.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

/// <summary>
/// The user control for selecting a thickness table row through chained dropdowns.
/// </summary>
internal sealed class ThicknessSelectorPanel : UserControl, IPropertySink
{
    /// <summary>
    /// An event emitted when the checkbox of this control is toggled.
    /// </summary>
    public EventHandler SelectionChanged;

    /// <summary>
    /// The selection this user control is filled from.
    /// </summary>
    internal ProductSelector CurrentSelection;

    /// <summary>
    /// Reference to the component controls that are of type, ComboBox.
    /// </summary>
    internal List<ComboBox> LevelCombos = new List<ComboBox>();

    /// <summary>
    /// Private field used to back the <see cref="Selector"/> property.
    /// </summary>
    private string SelectorBackingField;

    /// <summary>
    /// Checked state stored for first row.
    /// </summary>
    private bool MethodCheckBox1Checked;

    /// <summary>
    /// Checked state stored for second row.
    /// </summary>
    private bool MethodCheckBox2Checked;

    /// <summary>
    /// Checked state stored for third row.
    /// </summary>
    private bool MethodCheckBox3Checked;

    /// <summary>
    /// Checked state stored for fourth row.
    /// </summary>
    private bool MethodCheckBox4Checked;

    /// <summary>
    /// Checked state stored for fifth row.
    /// </summary>
    private bool MethodCheckBox5Checked;

    /// <summary>
    /// Copy of the table data, narrowed down by the selections made in the dropdowns.
    /// </summary>
    private List<ThicknessTableEx> cachedProcessedTable = new List<ThicknessTableEx>();

    /// <summary>
    /// Flag to avoid automatic triggering of after selection handler.
    /// </summary>
    private bool IsAutoSelection = false;

    private IContainer components;
    private CheckBox checkBoxForThisMethod;
    private Label lblForMethodDescription;
    private Label tbLabelForComboBox1;
    private ComboBox tbComboBox1ForComboBox2InputOptions;
    private LinkLabel linkLabelForMethodTitle;
    private Label tbLabelForComboBox4;
    private ComboBox tbComboBox4ForComboBox5InputOptions;
    private Label tbLabelForComboBox2;
    private Label tbLabelForComboBox5;
    private ComboBox tbComboBox2ForComboBox3InputOptions;
    private ComboBox tbComboBox5ForComboBox6InputOptions;
    private Label tbLabelForComboBox3;
    private ComboBox tbComboBox3ForComboBox4InputOptions;
    private TableLayoutPanel tableLayoutPanel1;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ThicknessSelectorPanel()
    {
        InitializeComponent();
        AttachSelectionChangedHandlers();

        // All five rows start hidden; FillUserControlByConfig shows only as many as the selection
        // has parameter names.
        tbLabelForComboBox1.Visible = false;
        tbComboBox1ForComboBox2InputOptions.Visible = false;

        tbLabelForComboBox2.Visible = false;
        tbComboBox2ForComboBox3InputOptions.Visible = false;

        tbLabelForComboBox3.Visible = false;
        tbComboBox3ForComboBox4InputOptions.Visible = false;

        tbLabelForComboBox4.Visible = false;
        tbComboBox4ForComboBox5InputOptions.Visible = false;

        tbLabelForComboBox5.Visible = false;
        tbComboBox5ForComboBox6InputOptions.Visible = false;

        // The list order defines the depth index used by the change handler: position 0 is the
        // first dropdown and position 4 is the fifth.
        LevelCombos = new List<ComboBox>
        {
            tbComboBox1ForComboBox2InputOptions,
            tbComboBox2ForComboBox3InputOptions,
            tbComboBox3ForComboBox4InputOptions,
            tbComboBox4ForComboBox5InputOptions,
            tbComboBox5ForComboBox6InputOptions
        };
    }

    /// <summary>
    /// Property getter for <see cref="SelectorBackingField"/>.
    /// </summary>
    public string Selector => SelectorBackingField;

    /// <summary>
    /// Setter for <see cref="SelectorBackingField"/>.
    /// </summary>
    /// <param name="value">The new value.</param>
    public void SetTitle(string value) => SelectorBackingField = value;

    /// <summary>
    /// Text displayed as method title.
    /// </summary>
    [DefaultValue("MethodTitle")]
    [Description("The text displayed as MethodTitle")]
    [Category("Appearance")]
    public string Title
    {
        get => linkLabelForMethodTitle.Text;
        set => linkLabelForMethodTitle.Text = value;
    }

    /// <summary>
    /// Text displayed as method description.
    /// </summary>
    [DefaultValue("MethodDescription")]
    [Description("The text displayed as MethodDescription")]
    [Category("Appearance")]
    public string Description
    {
        get => lblForMethodDescription.Text;
        set => lblForMethodDescription.Text = value;
    }

    /// <summary>
    /// Property getter for <see cref="CheckBox.Checked"/>.
    /// </summary>
    public bool MethodCheckBoxChecked => checkBoxForThisMethod.Checked;

    /// <summary>
    /// Setter for <see cref="CheckBox.Checked"/>.
    /// </summary>
    /// <param name="value">The new checked state.</param>
    public void SetFlag(bool value) => checkBoxForThisMethod.Checked = value;

    /// <summary>
    /// Calculates the height needed and recalculates size of the widgets since multiple lines need to wrap.
    /// </summary>
    /// <returns>Height that should be vertically divided to the tab including this user control.</returns>
    public int GetHeightLayout()
    {
        // The panel grows by however much the wrapped description exceeds 32 pixels. Example: a
        // 58-pixel description adds 26. The growth adds to the current height, so each call grows
        // the panel again.
        var methodDescriptionHeight = lblForMethodDescription.Height;
        tableLayoutPanel1.Height += methodDescriptionHeight - 32;
        return tableLayoutPanel1.Height;
    }

    /// <summary>
    /// Measures the size of the method description text.
    /// </summary>
    /// <returns>The rendered size of the method description text.</returns>
    public Size GetRenderedSize() => TextRenderer.MeasureText(lblForMethodDescription.Text, lblForMethodDescription.Font, Size.Empty, TextFormatFlags.TextBoxControl);

    /// <summary>
    /// UserControl load handler.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The arguments.</param>
    private void UserControlOnLoad(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// CheckBox checked changed handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CheckBoxClick(object sender, EventArgs e)
    {
        if (checkBoxForThisMethod.Checked)
        {
            BackColor = SystemColors.Highlight;
            ForeColor = SystemColors.HighlightText;
        }
        else
        {
            BackColor = SystemColors.Control;
            ForeColor = SystemColors.WindowText;
        }

        if (SelectionChanged != null)
        {
            SelectionChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Property getter for <see cref="Label.Text"/> for first row.
    /// </summary>
    public string MethodRowLabelForComboBox1 => tbLabelForComboBox1.Text;

    /// <summary>
    /// Setter for <see cref="Label.Text"/> for first row.
    /// </summary>
    /// <param name="value">The label text.</param>
    public void SetLabel(string value) => tbLabelForComboBox1.Text = value;

    /// <summary>
    /// Property getter for <see cref="Label.Visible"/> for first row.
    /// </summary>
    public bool MethodRowLabelForComboBox1Visible => tbLabelForComboBox1.Visible;

    /// <summary>
    /// Setter for <see cref="Label.Visible"/> for first row.
    /// </summary>
    /// <param name="value">The visibility.</param>
    public void SetVisible(bool value)
    {
        // Label and dropdown are only updated together when the label's visibility actually
        // changes, so they stay in step.
        if (tbLabelForComboBox1.Visible != value)
        {
            tbLabelForComboBox1.Visible = value;
            tbComboBox1ForComboBox2InputOptions.Visible = value;
        }
    }

    /// <summary>
    /// Property getter for <see cref="Label.Text"/> for second row.
    /// </summary>
    public string MethodRowLabelForComboBox2 => tbLabelForComboBox2.Text;

    /// <summary>
    /// Setter for <see cref="Label.Text"/> for second row.
    /// </summary>
    /// <param name="value">The label text.</param>
    public void SetTooltip(string value) => tbLabelForComboBox2.Text = value;

    /// <summary>
    /// Property getter/setter for <see cref="Label.Visible"/> for second row.
    /// </summary>
    public bool MethodRowLabelForComboBox2Visible
    {
        get => tbLabelForComboBox2.Visible;
        set
        {
            tbLabelForComboBox2.Visible = value;
            // The dropdown copies the label's visibility, so the two always agree after this
            // setter runs.
            tbComboBox2ForComboBox3InputOptions.Visible = tbLabelForComboBox2.Visible;
        }
    }

    /// <summary>
    /// Property getter for <see cref="Label.Text"/> for third row.
    /// </summary>
    public string MethodRowLabelForComboBox3 => tbLabelForComboBox3.Text;

    /// <summary>
    /// Setter for <see cref="Label.Text"/> for third row.
    /// </summary>
    /// <param name="value">The label text.</param>
    public void SetText(string value) => tbLabelForComboBox3.Text = value;

    /// <summary>
    /// Property getter for <see cref="Label.Visible"/> for third row.
    /// </summary>
    public bool MethodRowLabelForComboBox3Visible => tbLabelForComboBox3.Visible;

    /// <summary>
    /// Setter for <see cref="Label.Visible"/> for third row.
    /// </summary>
    /// <param name="value">The visibility.</param>
    public void SetHint(bool value)
    {
        tbLabelForComboBox3.Visible = value;
        // The dropdown copies the label's visibility, so the two always agree after this call.
        tbComboBox3ForComboBox4InputOptions.Visible = tbLabelForComboBox3.Visible;
    }

    /// <summary>
    /// Property getter for <see cref="Label.Text"/> for fourth row.
    /// </summary>
    public string MethodRowLabelForComboBox4 => tbLabelForComboBox4.Text;

    /// <summary>
    /// Setter for <see cref="Label.Text"/> for fourth row.
    /// </summary>
    /// <param name="value">The label text.</param>
    public void SetName(string value) => tbLabelForComboBox4.Text = value;

    /// <summary>
    /// Property getter/setter for <see cref="Label.Visible"/> for fourth row.
    /// </summary>
    public bool MethodRowLabelForComboBox4Visible
    {
        get => tbLabelForComboBox4.Visible;
        set
        {
            // Label and dropdown are only updated together when the label's visibility actually
            // changes.
            if (tbLabelForComboBox4.Visible != value)
            {
                tbLabelForComboBox4.Visible = value;
                tbComboBox4ForComboBox5InputOptions.Visible = value;
            }
        }
    }

    /// <summary>
    /// Property getter/setter for <see cref="Label.Text"/> for fifth row.
    /// </summary>
    public string Caption
    {
        get => tbLabelForComboBox5.Text;
        set => tbLabelForComboBox5.Text = value;
    }

    /// <summary>
    /// Property getter for <see cref="Label.Visible"/> for fifth row.
    /// </summary>
    public bool MethodRowLabelForComboBox5Visible => tbLabelForComboBox5.Visible;

    /// <summary>
    /// Setter for <see cref="Label.Visible"/> for fifth row.
    /// </summary>
    /// <param name="value">The visibility.</param>
    public void SetDescription(bool value)
    {
        tbLabelForComboBox5.Visible = value;
        // The dropdown copies the label's visibility, so the two always agree after this call.
        tbComboBox5ForComboBox6InputOptions.Visible = tbLabelForComboBox5.Visible;
    }

    /// <summary>
    /// Populates the values of a dropdown, for the values given in <paramref name="itemListValues"/>,
    /// split with the string in <paramref name="separator"/.
    /// </summary>
    /// <param name="itemListValues">The string value that is to be split, to fill-in the dropdown.</param>
    /// <param name="dropdown">The dropdown control that is to be filled.</param>
    /// <param name="separator">The separator string.</param>
    private static void PopulateDropDown(string itemListValues, ComboBox dropdown, string separator)
    {
        // Split with StringSplitOptions.None always returns at least one element, so the first
        // item is always selected; an empty string gives a single empty item. Setting
        // SelectedIndex raises SelectedIndexChanged.
        string[] itemList = itemListValues.Split(new[] { separator }, StringSplitOptions.None);

        dropdown.Items.Clear();
        foreach (var item in itemList)
        {
            dropdown.Items.Add(item);
        }

        if (itemList.Length > 0)
        {
            dropdown.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Fills in user control with the given selection.
    /// </summary>
    /// <param name="selector">The given selection.</param>
    internal void ApplySelection(ProductSelector selector)
    {
        // CurrentSelection is stored first because the dropdown change handler returns early while
        // it is null, and filling the dropdowns raises that handler.
        CurrentSelection = selector;
        FillUserControlByConfig(selector, this);
    }

    /// <summary>
    /// Fills in user control with the given selection.
    /// </summary>
    /// <param name="selector">The given selection.</param>
    /// <param name="usercontrolToFillIn">The reference to the usercontrol to fill.</param>
    private static void FillUserControlByConfig(ProductSelector selector, ThicknessSelectorPanel usercontrolToFillIn)
    {
        // Rows are filled one level at a time and each deeper level only exists when
        // ParameterNames has more entries. Several setters share a name and differ only in
        // parameter type, so the cast to string or object decides which row or field a call
        // reaches: SetFlag(object) selects in the first dropdown, SetTitle(object) in the second,
        // SetVisible(object) in the third and SetLabel(object) in the fourth.
        if (selector.ParameterNames.Length > 0)
        {
            var index = 0;
            usercontrolToFillIn.SetLabel(selector.ParameterNames[index]);
            usercontrolToFillIn.MethodRowComboBox1Values = (string)selector.ColumnValues[index];
            usercontrolToFillIn.SetFlag((object)selector.Values[index]);
            usercontrolToFillIn.SetVisible(true);
            usercontrolToFillIn.SetTitle(selector.NumericFlags[index]);

            if (selector.ParameterNames.Length > 1)
            {
                index = 1;
                usercontrolToFillIn.SetTooltip(selector.ParameterNames[index]);
                usercontrolToFillIn.SetHint((string)selector.ColumnValues[index]);
                usercontrolToFillIn.SetTitle((object)selector.Values[index]);
                usercontrolToFillIn.MethodRowLabelForComboBox2Visible = true;
                usercontrolToFillIn.SetLabel(selector.NumericFlags[index]);

                if (selector.ParameterNames.Length > 2)
                {
                    index = 2;
                    usercontrolToFillIn.SetText(selector.ParameterNames[index]);
                    usercontrolToFillIn.MethodRowComboBox3Values = (string)selector.ColumnValues[index];
                    usercontrolToFillIn.SetVisible((object)selector.Values[index]);
                    usercontrolToFillIn.SetHint(true);
                    usercontrolToFillIn.SetTooltip(selector.NumericFlags[index]);

                    if (selector.ParameterNames.Length > 3)
                    {
                        index = 3;
                        usercontrolToFillIn.SetName(selector.ParameterNames[index]);
                        usercontrolToFillIn.SetDescription((string)selector.ColumnValues[index]);
                        usercontrolToFillIn.SetLabel((object)selector.Values[index]);
                        usercontrolToFillIn.MethodRowLabelForComboBox4Visible = true;
                        usercontrolToFillIn.SetText(selector.NumericFlags[index]);

                        if (selector.ParameterNames.Length > 4)
                        {
                            index = 4;
                            usercontrolToFillIn.Caption = selector.ParameterNames[index];
                            usercontrolToFillIn.Heading = (string)selector.ColumnValues[index];
                            usercontrolToFillIn.MethodRowComboBox5SelectedItem = selector.Values[index];
                            usercontrolToFillIn.SetDescription(true);
                            usercontrolToFillIn.SetName(selector.NumericFlags[index]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the items of the first combo box.
    /// </summary>
    /// <returns>Collection of items contained by the first combo box.</returns>
    public ComboBox.ObjectCollection GetMethodRowComboBox1Collection()
    {
        return tbComboBox1ForComboBox2InputOptions.Items;
    }

    /// <summary>
    /// Returns the values of a dropdown, joined to a string controled by the <paramref name="separator"/.
    /// </summary>
    /// <param name="dropdown">The dropdown that is to be inspectecd.</param>
    /// <param name="separator">The separator string.</param>
    /// <returns>A string with the values in the dropdown, joined by the string of paramater, <paramref name="separator"/></returns>
    private static string GetComboBoxItems(ComboBox dropdown, string separator)
    {
        // A separator is appended after every item and the trailing one is removed below. Example:
        // items "a" and "b" give "a" + separator + "b". With no items the result is empty and is
        // returned as it is.
        StringBuilder sb = new StringBuilder();
        foreach (var item in dropdown.Items)
        {
            _ = sb.Append(item.ToString());
            _ = sb.Append(separator);
        }
        string result = sb.ToString();
        if (result.Length < separator.Length)
        {
            return result;
        }
        return result.Substring(0, result.Length - separator.Length);
    }

    /// <summary>
    /// Property getter/setter for the values of the first dropdown.
    /// </summary>
    public string MethodRowComboBox1Values
    {
        get => GetComboBoxItems(tbComboBox1ForComboBox2InputOptions, Constants.COLON);
        set => PopulateDropDown(value, tbComboBox1ForComboBox2InputOptions, Constants.COLON);
    }

    /// <summary>
    /// Property getter for the values of the second dropdown.
    /// </summary>
    public string MethodRowComboBox2Values => GetComboBoxItems(tbComboBox2ForComboBox3InputOptions, Constants.COLON);

    /// <summary>
    /// Setter for the values of the second dropdown.
    /// </summary>
    /// <param name="value">The values joined by the separator.</param>
    public void SetHint(string value) => PopulateDropDown(value, tbComboBox2ForComboBox3InputOptions, Constants.COLON);

    /// <summary>
    /// Property getter/setter for the values of the third dropdown.
    /// </summary>
    public string MethodRowComboBox3Values
    {
        get => GetComboBoxItems(tbComboBox3ForComboBox4InputOptions, Constants.COLON);
        set => PopulateDropDown(value, tbComboBox3ForComboBox4InputOptions, Constants.COLON);
    }

    /// <summary>
    /// Property getter for the values of the fourth dropdown.
    /// </summary>
    public string MethodRowComboBox4Values => GetComboBoxItems(tbComboBox4ForComboBox5InputOptions, Constants.COLON);

    /// <summary>
    /// Setter for the values of the fourth dropdown.
    /// </summary>
    /// <param name="value">The values joined by the separator.</param>
    public void SetDescription(string value) => PopulateDropDown(value, tbComboBox4ForComboBox5InputOptions, Constants.COLON);

    /// <summary>
    /// Property getter/setter for the values of the fifth dropdown.
    /// </summary>
    public string Heading
    {
        get => GetComboBoxItems(tbComboBox5ForComboBox6InputOptions, Constants.COLON);
        set => PopulateDropDown(value, tbComboBox5ForComboBox6InputOptions, Constants.COLON);
    }

    /// <summary>
    /// Property getter for the checked state of first row.
    /// </summary>
    public bool MethodRowCheckBox1Checked => MethodCheckBox1Checked;

    /// <summary>
    /// Setter for the checked state of first row.
    /// </summary>
    /// <param name="value">The checked state.</param>
    public void SetTitle(bool value) => MethodCheckBox1Checked = value;

    /// <summary>
    /// Property getter for the checked state of second row.
    /// </summary>
    public bool MethodRowCheckBox2Checked => MethodCheckBox2Checked;

    /// <summary>
    /// Setter for the checked state of second row.
    /// </summary>
    /// <param name="value">The checked state.</param>
    public void SetLabel(bool value) => MethodCheckBox2Checked = value;

    /// <summary>
    /// Property getter for the checked state of third row.
    /// </summary>
    public bool MethodRowCheckBox3Checked => MethodCheckBox3Checked;

    /// <summary>
    /// Setter for the checked state of third row.
    /// </summary>
    /// <param name="value">The checked state.</param>
    public void SetTooltip(bool value) => MethodCheckBox3Checked = value;

    /// <summary>
    /// Property getter for the checked state of fourth row.
    /// </summary>
    public bool MethodRowCheckBox4Checked => MethodCheckBox4Checked;

    /// <summary>
    /// Setter for the checked state of fourth row.
    /// </summary>
    /// <param name="value">The checked state.</param>
    public void SetText(bool value) => MethodCheckBox4Checked = value;

    /// <summary>
    /// Property getter for the checked state of fifth row.
    /// </summary>
    public bool MethodRowCheckBox5Checked => MethodCheckBox5Checked;

    /// <summary>
    /// Setter for the checked state of fifth row.
    /// </summary>
    /// <param name="value">The checked state.</param>
    public void SetName(bool value) => MethodCheckBox5Checked = value;

    /// <summary>
    /// Property getter for the selected item in the first dropdown.
    /// </summary>
    public object MethodRowComboBox1SelectedItem => tbComboBox1ForComboBox2InputOptions.SelectedItem;

    /// <summary>
    /// Setter for the selected item in the first dropdown.
    /// </summary>
    /// <param name="value">The item to select.</param>
    public void SetFlag(object value) => tbComboBox1ForComboBox2InputOptions.SelectedItem = value;

    /// <summary>
    /// Property getter for the selected item in the second dropdown.
    /// </summary>
    public object MethodRowComboBox2SelectedItem => tbComboBox2ForComboBox3InputOptions.SelectedItem;

    /// <summary>
    /// Setter for the selected item in the second dropdown.
    /// </summary>
    /// <param name="value">The item to select.</param>
    public void SetTitle(object value) => tbComboBox2ForComboBox3InputOptions.SelectedItem = value;

    /// <summary>
    /// Property getter for the selected item in the third dropdown.
    /// </summary>
    public object MethodRowComboBox3SelectedItem => tbComboBox3ForComboBox4InputOptions.SelectedItem;

    /// <summary>
    /// Setter for the selected item in the third dropdown.
    /// </summary>
    /// <param name="value">The item to select.</param>
    public void SetVisible(object value) => tbComboBox3ForComboBox4InputOptions.SelectedItem = value;

    /// <summary>
    /// Property getter for the selected item in the fourth dropdown.
    /// </summary>
    public object MethodRowComboBox4SelectedItem => tbComboBox4ForComboBox5InputOptions.SelectedItem;

    /// <summary>
    /// Setter for the selected item in the fourth dropdown.
    /// </summary>
    /// <param name="value">The item to select.</param>
    public void SetLabel(object value) => tbComboBox4ForComboBox5InputOptions.SelectedItem = value;

    /// <summary>
    /// Property getter/setter for the selected item in the fifth dropdown.
    /// </summary>
    public object MethodRowComboBox5SelectedItem
    {
        get => tbComboBox5ForComboBox6InputOptions.SelectedItem;
        set => tbComboBox5ForComboBox6InputOptions.SelectedItem = value;
    }

    private void AttachSelectionChangedHandlers()
    {
        tbComboBox1ForComboBox2InputOptions.SelectedIndexChanged += ComboBox_SelectionChanged;
        tbComboBox2ForComboBox3InputOptions.SelectedIndexChanged += ComboBox_SelectionChanged;
        tbComboBox3ForComboBox4InputOptions.SelectedIndexChanged += ComboBox_SelectionChanged;
        tbComboBox4ForComboBox5InputOptions.SelectedIndexChanged += ComboBox_SelectionChanged;
        tbComboBox5ForComboBox6InputOptions.SelectedIndexChanged += ComboBox_SelectionChanged;
    }

    private void ComboBox_SelectionChanged(object sender, EventArgs e)
    {
        // This is set while the last level is refilled programmatically, so that refill does not
        // cascade.
        if (IsAutoSelection)
        {
            return;
        }

        if (CurrentSelection == null)
        {
            return;
        }

        int selectedIndex;
        List<string> listOfValues;
        string previousItemSelected;

        var comboBoxSelection = sender as ComboBox;
        // Clearing Items raises SelectedIndexChanged with no selected item; nothing is narrowed in
        // that case.
        if (comboBoxSelection.SelectedItem == null)
        {
            return;
        }

        int index = GetComboBoxDepthIndex(comboBoxSelection);
        int selectorIndex = CurrentSelection.ParameterNames.Length;
        for (int i = 0; i <= index; i++)
        {
            var columnName = CurrentSelection.ColumnHeaders[i];
            // The column position is read from the first cached table and used for every table in
            // the list, so all tables loaded for one selection must share the same
            // column-header-to-index map. An empty cache yields -1, which is only harmless because
            // level 0 does not use the position.
            int position = cachedProcessedTable == null || !cachedProcessedTable.Any()
                ? -1
                : cachedProcessedTable[0].vArrayIndexMapByColumnHeader[columnName];
            // Rows are compared by their ToString text against the dropdown's selected text, so a
            // cell value and its dropdown item must format identically to match.
            string selectedText = GetDropdownIndex(i)?.ToString();
            if (i == 0)
            {
                // Filtering always restarts from freshly loaded and cloned tables at level 0, so
                // narrowing by later levels never touches the shared cache in QueryHelpers and
                // never piles up across earlier changes.
                List<ThicknessTableEx> tableToSearch = LoadTable();
                cachedProcessedTable = CreateCopy(tableToSearch);
            }
            else if (i < selectorIndex - 1)
            {
                for (int j = 0; j < cachedProcessedTable.Count; j++)
                {
                    cachedProcessedTable[j].ParDiaSizeArrayEx = cachedProcessedTable[j].ParDiaSizeArrayEx.Where(row => row[position].ToString() == selectedText).ToArray();
                }
            }
            else
            {
                listOfValues = new List<string> { };
                for (int j = 0; j < cachedProcessedTable.Count; j++)
                {
                    var distinctListByValue = cachedProcessedTable[j].ParDiaSizeArrayEx.Select(row => row[position].ToString()).Distinct().ToArray();
                    listOfValues.AddRange(distinctListByValue);
                }

                // The flag keeps the Items.Clear and reselection below from re-entering this
                // handler while the last level's list is rebuilt.
                IsAutoSelection = true;
                LevelCombos[i].Items.Clear();
                LevelCombos[i].Items.AddRange(listOfValues.Distinct().ToArray());

                ComboBoxHelper.SelectComboItem(LevelCombos[i], selectedText, null);
                IsAutoSelection = false;
            }
        }

        // Only the dropdown directly after the changed one is refilled here, with the distinct
        // values left after narrowing; its previous choice is kept when it still appears in the
        // new list.
        selectedIndex = index + 1;
        if (selectedIndex < selectorIndex)
        {
            var columnName = CurrentSelection.ColumnHeaders[selectedIndex];
            int columnIndex = cachedProcessedTable == null || !cachedProcessedTable.Any()
                ? -1
                : cachedProcessedTable[0].vArrayIndexMapByColumnHeader[columnName];

            listOfValues = new List<string> { };
            for (int j = 0; j < cachedProcessedTable.Count; j++)
            {
                var distinctListByValue = cachedProcessedTable[j].ParDiaSizeArrayEx.Select(row => row[columnIndex].ToString()).Distinct().ToArray();
                listOfValues.AddRange(distinctListByValue);
            }

            // The previous selection is read before Items.Clear, which resets SelectedItem to
            // null.
            previousItemSelected = LevelCombos[selectedIndex].SelectedItem as string;

            LevelCombos[selectedIndex].Items.Clear();
            LevelCombos[selectedIndex].Items.AddRange(listOfValues.Distinct().ToArray());

            if (previousItemSelected != null)
            {
                ComboBoxHelper.SelectComboItem(LevelCombos[selectedIndex], previousItemSelected, null);
            }
        }
    }

    private static List<ThicknessTableEx> CreateCopy(List<ThicknessTableEx> tableToCopy)
    {
        var result = new List<ThicknessTableEx> { };
        for (int i = 0; i < tableToCopy.Count; i++)
        {
            result.Add(tableToCopy[i].Clone());
        }

        return result;
    }

    /// <summary>
    /// Collects the thickness tables for the current selection: the table stored under its id,
    /// or else every table whose name starts with that id.
    /// </summary>
    /// <returns>The matching tables.</returns>
    private List<ThicknessTableEx> LoadTable()
    {
        var result = new List<ThicknessTableEx> { };
        var cache = QueryHelpers.ThicknessTablesByName();
        // An exact id match takes precedence. Only without one are all tables whose name starts
        // with the id collected, which can yield several tables or none.
        if (cache.ContainsKey(CurrentSelection.SelectionId))
        {
            result.Add(cache[CurrentSelection.SelectionId]);
        }
        else
        {
            foreach (string key in cache.Keys)
            {
                if (key.StartsWith(CurrentSelection.SelectionId))
                {
                    result.Add(cache[key]);
                }
            }
        }

        return result;
    }

    private object GetDropdownIndex(int index)
    {
        return LevelCombos[index].SelectedItem;
    }

    private int GetComboBoxDepthIndex(ComboBox comboBoxSelection)
    {
        return LevelCombos.IndexOf(comboBoxSelection);
    }

    /// <summary>
    /// Disposes of the unmanaged resources, notifies garbage collector to remove this instance from the object graph.
    /// </summary>
    /// <param name="disposing">Flag to indicate if this method is called from dispose (true) or finalizer (false).</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null)) components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThicknessSelectorPanel));
        checkBoxForThisMethod = new CheckBox();
        lblForMethodDescription = new Label();
        tbLabelForComboBox1 = new Label();
        tbComboBox1ForComboBox2InputOptions = new ComboBox();
        linkLabelForMethodTitle = new System.Windows.Forms.LinkLabel();
        tbLabelForComboBox4 = new Label();
        tbComboBox4ForComboBox5InputOptions = new ComboBox();
        tbLabelForComboBox2 = new Label();
        tbLabelForComboBox5 = new Label();
        tbComboBox2ForComboBox3InputOptions = new ComboBox();
        tbComboBox5ForComboBox6InputOptions = new ComboBox();
        tbLabelForComboBox3 = new Label();
        tbComboBox3ForComboBox4InputOptions = new ComboBox();
        tableLayoutPanel1 = new TableLayoutPanel();
        tableLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // checkBoxForThisMethod
        // 
        checkBoxForThisMethod.AutoSize = true;
        checkBoxForThisMethod.Location = new Point(10, 10);
        checkBoxForThisMethod.Name = "checkBoxForThisMethod";
        checkBoxForThisMethod.Size = new Size(15, 14);
        checkBoxForThisMethod.TabIndex = 0;
        checkBoxForThisMethod.UseVisualStyleBackColor = true;
        checkBoxForThisMethod.CheckedChanged += CheckBoxClick;
        // 
        // lblForMethodDescription
        // 
        lblForMethodDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        lblForMethodDescription.AutoSize = true;
        tableLayoutPanel1.SetColumnSpan(lblForMethodDescription, 5);
        lblForMethodDescription.Location = new Point(34, 33);
        lblForMethodDescription.Margin = new Padding(3, 6, 3, 0);
        lblForMethodDescription.Name = "lblForMethodDescription";
        lblForMethodDescription.Size = new Size(714, 26);
        lblForMethodDescription.TabIndex = 2;
        lblForMethodDescription.Text = resources.GetString("lblForMethodDescription.Text");
        // 
        // tbLabelForComboBox1
        // 
        tbLabelForComboBox1.AutoSize = true;
        tbLabelForComboBox1.Location = new Point(34, 69);
        tbLabelForComboBox1.Name = "tbLabelForComboBox1";
        tbLabelForComboBox1.Size = new Size(126, 13);
        tbLabelForComboBox1.TabIndex = 3;
        tbLabelForComboBox1.Text = "Column 1 Label";
        // 
        // tbComboBox1ForComboBox2InputOptions
        // 
        tbComboBox1ForComboBox2InputOptions.DropDownStyle = ComboBoxStyle.DropDownList;
        tbComboBox1ForComboBox2InputOptions.FormattingEnabled = true;
        tbComboBox1ForComboBox2InputOptions.Items.AddRange(new object[] { "Boolean1", "String123", "Integer123" });
        tbComboBox1ForComboBox2InputOptions.Location = new Point(34, 86);
        tbComboBox1ForComboBox2InputOptions.Name = "tbComboBox1ForComboBox2InputOptions";
        tbComboBox1ForComboBox2InputOptions.Size = new Size(132, 21);
        tbComboBox1ForComboBox2InputOptions.TabIndex = 4;
        // 
        // linkLabelForMethodTitle
        // 
        linkLabelForMethodTitle.AutoSize = true;
        tableLayoutPanel1.SetColumnSpan(linkLabelForMethodTitle, 5);
        linkLabelForMethodTitle.Font = new Font("Arial", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)238));
        linkLabelForMethodTitle.LinkArea = new LinkArea(0, 0);
        linkLabelForMethodTitle.Location = new Point(34, 11);
        linkLabelForMethodTitle.Margin = new Padding(3, 4, 3, 0);
        linkLabelForMethodTitle.Name = "linkLabelForMethodTitle";
        linkLabelForMethodTitle.Size = new Size(177, 13);
        linkLabelForMethodTitle.TabIndex = 5;
        linkLabelForMethodTitle.Text = "Pipe Spacer Plate Thickness Method";
        // 
        // tbLabelForComboBox4
        // 
        tbLabelForComboBox4.AutoSize = true;
        tbLabelForComboBox4.Location = new Point(457, 69);
        tbLabelForComboBox4.Name = "tbLabelForComboBox4";
        tbLabelForComboBox4.Size = new Size(126, 13);
        tbLabelForComboBox4.TabIndex = 3;
        tbLabelForComboBox4.Text = "Column 1 Label";
        tbLabelForComboBox4.Visible = false;
        // 
        // tbComboBox4ForComboBox5InputOptions
        // 
        tbComboBox4ForComboBox5InputOptions.DropDownStyle = ComboBoxStyle.DropDownList;
        tbComboBox4ForComboBox5InputOptions.FormattingEnabled = true;
        tbComboBox4ForComboBox5InputOptions.Items.AddRange(new object[] { "Boolean1", "String123", "Integer123" });
        tbComboBox4ForComboBox5InputOptions.Location = new Point(457, 86);
        tbComboBox4ForComboBox5InputOptions.Name = "tbComboBox4ForComboBox5InputOptions";
        tbComboBox4ForComboBox5InputOptions.Size = new Size(132, 21);
        tbComboBox4ForComboBox5InputOptions.TabIndex = 4;
        tbComboBox4ForComboBox5InputOptions.Visible = false;
        // 
        // tbLabelForComboBox2
        // 
        tbLabelForComboBox2.AutoSize = true;
        tbLabelForComboBox2.Location = new Point(175, 69);
        tbLabelForComboBox2.Name = "tbLabelForComboBox2";
        tbLabelForComboBox2.Size = new Size(126, 13);
        tbLabelForComboBox2.TabIndex = 3;
        tbLabelForComboBox2.Text = "Column 1 Label";
        // 
        // tbLabelForComboBox5
        // 
        tbLabelForComboBox5.AutoSize = true;
        tbLabelForComboBox5.Location = new Point(598, 69);
        tbLabelForComboBox5.Name = "tbLabelForComboBox5";
        tbLabelForComboBox5.Size = new Size(126, 13);
        tbLabelForComboBox5.TabIndex = 3;
        tbLabelForComboBox5.Text = "Column 1 Label";
        tbLabelForComboBox5.Visible = false;
        // 
        // tbComboBox2ForComboBox3InputOptions
        // 
        tbComboBox2ForComboBox3InputOptions.DropDownStyle = ComboBoxStyle.DropDownList;
        tbComboBox2ForComboBox3InputOptions.FormattingEnabled = true;
        tbComboBox2ForComboBox3InputOptions.Items.AddRange(new object[] { "Boolean1", "String123", "Integer123" });
        tbComboBox2ForComboBox3InputOptions.Location = new Point(175, 86);
        tbComboBox2ForComboBox3InputOptions.Name = "tbComboBox2ForComboBox3InputOptions";
        tbComboBox2ForComboBox3InputOptions.Size = new Size(132, 21);
        tbComboBox2ForComboBox3InputOptions.TabIndex = 4;
        // 
        // tbComboBox5ForComboBox6InputOptions
        // 
        tbComboBox5ForComboBox6InputOptions.DropDownStyle = ComboBoxStyle.DropDownList;
        tbComboBox5ForComboBox6InputOptions.FormattingEnabled = true;
        tbComboBox5ForComboBox6InputOptions.Items.AddRange(new object[] { "Boolean1", "String123", "Integer123" });
        tbComboBox5ForComboBox6InputOptions.Location = new Point(598, 86);
        tbComboBox5ForComboBox6InputOptions.Name = "tbComboBox5ForComboBox6InputOptions";
        tbComboBox5ForComboBox6InputOptions.Size = new Size(132, 21);
        tbComboBox5ForComboBox6InputOptions.TabIndex = 4;
        tbComboBox5ForComboBox6InputOptions.Visible = false;
        // 
        // tbLabelForComboBox3
        // 
        tbLabelForComboBox3.AutoSize = true;
        tbLabelForComboBox3.Location = new Point(316, 69);
        tbLabelForComboBox3.Name = "tbLabelForComboBox3";
        tbLabelForComboBox3.Size = new Size(126, 13);
        tbLabelForComboBox3.TabIndex = 3;
        tbLabelForComboBox3.Text = "Column 1 Label";
        // 
        // tbComboBox3ForComboBox4InputOptions
        // 
        tbComboBox3ForComboBox4InputOptions.DropDownStyle = ComboBoxStyle.DropDownList;
        tbComboBox3ForComboBox4InputOptions.FormattingEnabled = true;
        tbComboBox3ForComboBox4InputOptions.Items.AddRange(new object[] { "Boolean1", "String123", "Integer123" });
        tbComboBox3ForComboBox4InputOptions.Location = new Point(316, 86);
        tbComboBox3ForComboBox4InputOptions.Name = "tbComboBox3ForComboBox4InputOptions";
        tbComboBox3ForComboBox4InputOptions.Size = new Size(132, 21);
        tbComboBox3ForComboBox4InputOptions.TabIndex = 4;
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.ColumnCount = 7;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 7F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 141F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 141F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 141F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 141F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 156F));
        tableLayoutPanel1.Controls.Add(checkBoxForThisMethod, 1, 1);
        tableLayoutPanel1.Controls.Add(linkLabelForMethodTitle, 2, 1);
        tableLayoutPanel1.Controls.Add(tbComboBox5ForComboBox6InputOptions, 6, 5);
        tableLayoutPanel1.Controls.Add(lblForMethodDescription, 2, 2);
        tableLayoutPanel1.Controls.Add(tbComboBox4ForComboBox5InputOptions, 5, 5);
        tableLayoutPanel1.Controls.Add(tbLabelForComboBox1, 2, 4);
        tableLayoutPanel1.Controls.Add(tbComboBox3ForComboBox4InputOptions, 4, 5);
        tableLayoutPanel1.Controls.Add(tbComboBox1ForComboBox2InputOptions, 2, 5);
        tableLayoutPanel1.Controls.Add(tbComboBox2ForComboBox3InputOptions, 3, 5);
        tableLayoutPanel1.Controls.Add(tbLabelForComboBox2, 3, 4);
        tableLayoutPanel1.Controls.Add(tbLabelForComboBox3, 4, 4);
        tableLayoutPanel1.Controls.Add(tbLabelForComboBox5, 6, 4);
        tableLayoutPanel1.Controls.Add(tbLabelForComboBox4, 5, 4);
        tableLayoutPanel1.Location = new Point(3, 3);
        tableLayoutPanel1.Margin = new Padding(0, 0, 0, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 7;
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 7F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 14F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tableLayoutPanel1.Size = new Size(740, 125);
        tableLayoutPanel1.TabIndex = 6;
        // 
        // ThicknessSelectorPanel
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        BackColor = SystemColors.Control;
        Controls.Add(tableLayoutPanel1);
        Name = "ThicknessSelectorPanel";
        Size = new Size(749, 141);
        Load += UserControlOnLoad;
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ResumeLayout(false);
    }
}
