/*
 * A selectable panel with a check box, a title, a description and up to five labelled drop-down
 * levels that narrow a set of thickness tables step by step. LoadThickness stores a
 * ProductSelector, and ShowControlDetail fills one level per parameter name with its options,
 * initial selection and lock flag. When a level's selection changes, ComboBoxChanged rebuilds a
 * filtered working copy of the tables from QueryHelpers, applying the choices of the levels up to
 * the changed one. It then refills the following level with the distinct values left. Checking the
 * box recolours the control and invokes SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MelteTia.Data;

internal sealed class ThicknessSelectorControl : UserControl
{
    #region Properties, Indexers

    /// <summary>
    /// Passes through to the title link label; the attributes only affect how the property grid
    /// shows it.
    /// </summary>
    [System.ComponentModel.DefaultValue("MethodTitle")]
    [System.ComponentModel.Description("The text displayed as MethodTitle")]
    [System.ComponentModel.Category("Appearance")]
    public string MethodTitle
    {
        get => linkLabelMethodTitle.Text;
        set => linkLabelMethodTitle.Text = value;
    }

    [System.ComponentModel.DefaultValue("MethodDescription")]
    [System.ComponentModel.Description("The text displayed as MethodDescription")]
    [System.ComponentModel.Category("Appearance")]
    public string MethodDescription
    {
        get => labelMethodDescription.Text;
        set => labelMethodDescription.Text = value;
    }

    #endregion

    #region Fields

    /// <summary>
    /// A public delegate field, invoked by OnMethodChecked after each change of check state, with
    /// this control as sender.
    /// </summary>
    public EventHandler SelectionChanged;

    /// <summary>
    /// Null until LoadThickness runs; ComboBoxChanged does nothing while it is null.
    /// </summary>
    internal ProductSelector ThicknessSource;
    /// <summary>
    /// Holds the level combo boxes in order, so index 0 is level 1. GetCallerIndex and the cascade
    /// in ComboBoxChanged rely on this order.
    /// </summary>
    internal List<ComboBox> LevelComboBoxes;
    private string _assemblySizeListType;
    private bool _levelOneLocked;
    private bool _levelTwoLocked;
    private bool _levelThreeLocked;
    private bool _levelFourLocked;
    private bool _levelFiveLocked;
    /// <summary>
    /// The working copy of the tables for the current selection. It is rebuilt from cloned tables
    /// whenever the cascade reaches level 1, and later levels narrow it in place.
    /// </summary>
    private List<ThicknessTableEx> _newSizeFilteredThicknessTableList;
    /// <summary>
    /// Set around the last-level refill in ComboBoxChanged, so the refill's own selection events
    /// return early instead of re-entering the cascade.
    /// </summary>
    private bool _ignoreChange;

    private System.ComponentModel.IContainer components;
    private CheckBox checkBoxMethod;
    private Label labelMethodDescription;
    private Label labelMiddle_1;
    private ComboBox comboBoxMiddle_1;
    private LinkLabel linkLabelMethodTitle;
    private Label labelMiddle_4;
    private ComboBox comboBoxMiddle_4;
    private Label labelMiddle_2;
    private Label labelMiddle_5;
    private ComboBox comboBoxMiddle_2;
    private ComboBox comboBoxMiddle_5;
    private Label labelMiddle_3;
    private ComboBox comboBoxMiddle_3;

    #endregion

    #region Constructors, Destructors

    /// <summary>
    /// Every level starts hidden, overriding the designer's visible first three; ShowControlDetail
    /// reveals only the levels a ProductSelector defines.
    /// </summary>
    public ThicknessSelectorControl()
    {
        InitializeComponent();
        AssociateEvents();
        labelMiddle_1.Visible = false;
        comboBoxMiddle_1.Visible = false;
        labelMiddle_2.Visible = false;
        comboBoxMiddle_2.Visible = false;
        labelMiddle_3.Visible = false;
        comboBoxMiddle_3.Visible = false;
        labelMiddle_4.Visible = false;
        comboBoxMiddle_4.Visible = false;
        labelMiddle_5.Visible = false;
        comboBoxMiddle_5.Visible = false;
        LevelComboBoxes = new List<ComboBox> { comboBoxMiddle_1, comboBoxMiddle_2, comboBoxMiddle_3, comboBoxMiddle_4, comboBoxMiddle_5 };
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion

    #region Methods

    public string GetSelectionKey()
    {
        return _assemblySizeListType;
    }

    public void SetSelectionKey(string value)
    {
        _assemblySizeListType = value;
    }

    public bool IsSelected()
    {
        return checkBoxMethod.Checked;
    }

    public void SetSelected(bool value)
    {
        checkBoxMethod.Checked = value;
    }

    internal int GetControlHeight()
    {
        return Height;
    }

    /// <summary>
    /// Measures the description label's text in its own font, with no size limit and TextBox-style
    /// formatting.
    /// </summary>
    public Size MeasureTitleSize()
    {
        return TextRenderer.MeasureText(labelMethodDescription.Text, labelMethodDescription.Font, System.Drawing.Size.Empty, TextFormatFlags.TextBoxControl);
    }

    private void OnMeethodInit(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// A checked control takes the system highlight colours and an unchecked one returns to control
    /// colours; SelectionChanged is invoked in both cases.
    /// </summary>
    private void OnMethodChecked(object sender, EventArgs e)
    {
        if (checkBoxMethod.Checked)
        {
            BackColor = SystemColors.Highlight;
            ForeColor = SystemColors.HighlightText;
        }
        else
        {
            BackColor = SystemColors.Control;
            ForeColor = SystemColors.WindowText;
        }

        SelectionChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    #region Properties

    public string GetLevel1Text()
    {
        return labelMiddle_1.Text;
    }

    public void SetLevel1Text(string value)
    {
        labelMiddle_1.Text = value;
    }

    public bool IsLevel1Visible()
    {
        return labelMiddle_1.Visible;
    }

    /// <summary>
    /// Label and combo box share one visibility, so IsLevel1Visible, which reads the label, also
    /// describes the combo. The early return only skips setting a value that has not changed.
    /// </summary>
    public void SetLevel1Visible(bool value)
    {
        if (labelMiddle_1.Visible == value)
        {
            return;
        }
        labelMiddle_1.Visible = value;
        comboBoxMiddle_1.Visible = value;
    }

    public string GetLevel2Text()
    {
        return labelMiddle_2.Text;
    }

    public void SetLevel2Text(string value)
    {
        labelMiddle_2.Text = value;
    }

    public bool IsLevel2Visible()
    {
        return labelMiddle_2.Visible;
    }

    public void SetLevel2Visible(bool value)
    {
        labelMiddle_2.Visible = value;
        comboBoxMiddle_2.Visible = labelMiddle_2.Visible;
    }

    public string GetLevel3Text()
    {
        return labelMiddle_3.Text;
    }

    public void SetLevel3Text(string value)
    {
        labelMiddle_3.Text = value;
    }

    public bool IsLevel3Visible()
    {
        return labelMiddle_3.Visible;
    }

    public void SetLevel3Visible(bool value)
    {
        labelMiddle_3.Visible = value;
        comboBoxMiddle_3.Visible = labelMiddle_3.Visible;
    }

    public string GetLevel4Text()
    {
        return labelMiddle_4.Text;
    }

    public void SetLevel4Text(string value)
    {
        labelMiddle_4.Text = value;
    }

    public bool IsLevel4Visible()
    {
        return labelMiddle_4.Visible;
    }

    public void SetLevel4Visible(bool value)
    {
        if (labelMiddle_4.Visible == value)
        {
            return;
        }
        labelMiddle_4.Visible = value;
        comboBoxMiddle_4.Visible = value;
    }

    public string GetLevel5Text()
    {
        return labelMiddle_5.Text;
    }

    public void SetLevel5Text(string value)
    {
        labelMiddle_5.Text = value;
    }

    public bool IsLevel5Visible()
    {
        return labelMiddle_5.Visible;
    }

    public void SetLevel5Visible(bool value)
    {
        labelMiddle_5.Visible = value;
        comboBoxMiddle_5.Visible = labelMiddle_5.Visible;
    }

    #endregion

    #region Methods: Static

    /// <summary>
    /// Splits data on the three-character delimiter quote-comma-quote and replaces the items, so
    /// a","b gives the items a and b. Split always returns at least one element, so index 0 is
    /// always selected, and an empty string gives a single empty item. Setting the index raises
    /// SelectedIndexChanged, which reaches ComboBoxChanged.
    /// </summary>
    private static void SetComboBoxStringData(string data, ComboBox comboBox, string delimiter = "\",\"")
    {
        var itesm = data.Split(new string[] { delimiter }, StringSplitOptions.None);
        comboBox.Items.Clear();
        foreach (string t in itesm)
        {
            comboBox.Items.Add(t);
        }

        if (itesm.Length > 0)
        {
            comboBox.SelectedIndex = 0;
        }

    }

    /// <summary>
    /// ThicknessSource is assigned before the levels are filled, so selections made while filling
    /// already pass ComboBoxChanged's null check and run the cascade.
    /// </summary>
    internal void LoadThickness(ProductSelector value)
    {
        ThicknessSource = value;
        ShowControlDetail(value, this);
    }

    /// <summary>
    /// Fills levels in order, one per parameter name, up to five. At each index the name becomes
    /// the label, ColumnValues gives the delimited options, Values the selected item and
    /// NumericFlags the lock flag. Levels beyond the parameter count keep whatever visibility and
    /// items they had.
    /// </summary>
    private static void ShowControlDetail(ProductSelector value, ThicknessSelectorControl control)
    {
        if (value.ParameterNames.Length > 0)
        {
            int i = 0;

            control.SetLevel1Text(value.ParameterNames[i]);
            control.SetLevel1Value((string)value.ColumnValues[i]);
            control.SetLevel1Selected(value.Values[i]);
            control.SetLevel1Visible(true);
            control.SetLevelOneLocked(value.NumericFlags[i]);

            if (value.ParameterNames.Length > 1)
            {
                i = 1;

                control.SetLevel2Text(value.ParameterNames[i]);
                control.SetLevel2Value((string)value.ColumnValues[i]);
                control.SetLevel2Selected(value.Values[i]);
                control.SetLevel2Visible(true);
                control.SetLevelTwoLocked(value.NumericFlags[i]);

                if (value.ParameterNames.Length > 2)
                {
                    i = 2;

                    control.SetLevel3Text(value.ParameterNames[i]);
                    control.SetLevel3Value((string)value.ColumnValues[i]);
                    control.SetLevel3Selected(value.Values[i]);
                    control.SetLevel3Visible(true);
                    control.SetLevelThreeLocked(value.NumericFlags[i]);

                    if (value.ParameterNames.Length > 3)
                    {
                        i = 3;

                        control.SetLevel4Text(value.ParameterNames[i]);
                        control.SetLevel4Value((string)value.ColumnValues[i]);
                        control.SetLevel4Selected(value.Values[i]);
                        control.SetLevel4Visible(true);
                        control.SetLevelFourLocked(value.NumericFlags[i]);

                        if (value.ParameterNames.Length > 4)
                        {
                            i = 4;

                            control.SetLevel5Text(value.ParameterNames[i]);
                            control.SetLevel5Value((string)value.ColumnValues[i]);
                            control.SetLevel5Selected(value.Values[i]);
                            control.SetLevel5Visible(true);
                            control.SetLevelFiveLocked(value.NumericFlags[i]);
                        }
                    }
                }
            }
        }
    }

    public ComboBox.ObjectCollection GetLevel1Items()
    {
        return comboBoxMiddle_1.Items;
    }

    /// <summary>
    /// Joins the items with the delimiter and drops the trailing one, the reverse of
    /// SetComboBoxStringData. The items a and b give a","b"," and then a","b. With no items the
    /// builder is empty and is returned as is.
    /// </summary>
    private static string GetComboBoxCollectionData(ComboBox comboBox, string delimiter)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in comboBox.Items)
        {
            sb.Append(item.ToString());
            sb.Append(delimiter);
        }

        var s = sb.ToString();
        if (s.Length < delimiter.Length)
        {
            return s;
        }
        return s.Substring(0, s.Length - delimiter.Length);
    }

    public string GetLevel1Value()
    {
        return GetComboBoxCollectionData(comboBoxMiddle_1, @""",""");
    }

    public void SetLevel1Value(string value)
    {
        SetComboBoxStringData(value, comboBoxMiddle_1, @""",""");
    }

    public string GetLevel2Value()
    {
        return GetComboBoxCollectionData(comboBoxMiddle_2, @""",""");
    }

    public void SetLevel2Value(string value)
    {
        SetComboBoxStringData(value, comboBoxMiddle_2, @""",""");
    }

    public string GetLevel3Value()
    {
        return GetComboBoxCollectionData(comboBoxMiddle_3, @""",""");
    }

    public void SetLevel3Value(string value)
    {
        SetComboBoxStringData(value, comboBoxMiddle_3, @""",""");
    }

    public string GetLevel4Value()
    {
        return GetComboBoxCollectionData(comboBoxMiddle_4, @""",""");
    }

    public void SetLevel4Value(string value)
    {
        SetComboBoxStringData(value, comboBoxMiddle_4, @""",""");
    }

    public string GetLevel5Value()
    {
        return GetComboBoxCollectionData(comboBoxMiddle_5, @""",""");
    }

    public void SetLevel5Value(string value)
    {
        SetComboBoxStringData(value, comboBoxMiddle_5, @""",""");
    }

    #endregion

    #region Methods

    /// <summary>
    /// The lock flags come from NumericFlags in ShowControlDetail and are exposed through these
    /// getters and setters.
    /// </summary>
    public bool IsLevelOneLocked()
    {
        return _levelOneLocked;
    }

    public void SetLevelOneLocked(bool value)
    {
        _levelOneLocked = value;
    }

    public bool IsLevelTwoLocked()
    {
        return _levelTwoLocked;
    }

    public void SetLevelTwoLocked(bool value)
    {
        _levelTwoLocked = value;
    }

    public bool IsLevelThreeLocked()
    {
        return _levelThreeLocked;
    }

    public void SetLevelThreeLocked(bool value)
    {
        _levelThreeLocked = value;
    }

    public bool IsLevelFourLocked()
    {
        return _levelFourLocked;
    }

    public void SetLevelFourLocked(bool value)
    {
        _levelFourLocked = value;
    }

    public bool IsLevelFiveLocked()
    {
        return _levelFiveLocked;
    }

    public void SetLevelFiveLocked(bool value)
    {
        _levelFiveLocked = value;
    }

    #endregion

    #region Indexers

    /// <summary>
    /// ShowControlDetail sets a level's items before calling the matching setter, so the value is
    /// matched against the new list.
    /// </summary>
    public object GetLevel1Selected()
    {
        return comboBoxMiddle_1.SelectedItem;
    }

    public void SetLevel1Selected(object data)
    {
        comboBoxMiddle_1.SelectedItem = data;
    }

    public object GetLevel2Selected()
    {
        return comboBoxMiddle_2.SelectedItem;
    }

    public void SetLevel2Selected(object data)
    {
        comboBoxMiddle_2.SelectedItem = data;
    }

    public object GetLevel3Selected()
    {
        return comboBoxMiddle_3.SelectedItem;
    }

    public void SetLevel3Selected(object data)
    {
        comboBoxMiddle_3.SelectedItem = data;
    }

    public object GetLevel4Selected()
    {
        return comboBoxMiddle_4.SelectedItem;
    }

    public void SetLevel4Selected(object data)
    {
        comboBoxMiddle_4.SelectedItem = data;
    }

    public object GetLevel5Selected()
    {
        return comboBoxMiddle_5.SelectedItem;
    }

    public void SetLevel5Selected(object data)
    {
        comboBoxMiddle_5.SelectedItem = data;
    }

    #endregion

    #region Methods: Private

    /// <summary>
    /// One handler serves all five boxes; it tells them apart by name through GetCallerIndex.
    /// </summary>
    private void AssociateEvents()
    {
        comboBoxMiddle_1.SelectedIndexChanged += ComboBoxChanged;
        comboBoxMiddle_2.SelectedIndexChanged += ComboBoxChanged;
        comboBoxMiddle_3.SelectedIndexChanged += ComboBoxChanged;
        comboBoxMiddle_4.SelectedIndexChanged += ComboBoxChanged;
        comboBoxMiddle_5.SelectedIndexChanged += ComboBoxChanged;
    }

    /// <summary>
    /// Reruns the cascade up to the changed level. Level 1 reloads the working list from freshly
    /// cloned tables. Each middle level keeps only the rows whose column for that level equals its
    /// current selection, and the last level is refilled from the rows left. Example with three
    /// levels: changing level 2 reloads, filters by level 2 and then refills level 3 below.
    /// Changing level 3 reloads, filters by level 2 and refills level 3 itself.
    /// </summary>
    private void ComboBoxChanged(object sender, EventArgs e)
    {
        if (_ignoreChange)
        {
            return;
        }
        if (ThicknessSource == null)
        {
            return;
        }

        var calledControl = sender as ComboBox;
        if (calledControl.SelectedItem == null)
        {
            return;
        }

        // The changed box's zero-based position bounds the loop; count is the number of levels in
        // use.
        var selectedIndex = GetCallerIndex(calledControl);
        var count = ThicknessSource.ParameterNames.Length;

        for (var i = 0; i <= selectedIndex; i++)
        {
            var listTypeString = ThicknessSource.ColumnHeaders[i];
            // The position of this level's column in a row, taken from the first table's map and
            // applied to every table, so all tables must share one layout. It is -1 before a
            // working list exists, and it is read only inside per-table loops.
            var filterIndex = _newSizeFilteredThicknessTableList == null || _newSizeFilteredThicknessTableList.Count == 0 ? -1 : _newSizeFilteredThicknessTableList[0].vArrayIndexMapByColumnHeader[listTypeString];
            // The selected item as text, or empty when nothing is selected; it is compared against
            // each row value's ToString.
            var selectedValueTemp = GetSelectedItemText(i)?.ToString() ?? string.Empty;
            // The first level resets the working list without filtering on its own selection.
            if (i == 0)
            {
                var allList = GetAllThicknessLists();
                _newSizeFilteredThicknessTableList = CloneNewSizeList(allList);
            }
            else if (i < count - 1)
            {
                for (var j = 0; j < _newSizeFilteredThicknessTableList.Count; j++)
                {
                    _newSizeFilteredThicknessTableList[j].ParDiaSizeArrayEx = _newSizeFilteredThicknessTableList[j].ParDiaSizeArrayEx.Where(parDiaSizeArray => parDiaSizeArray[filterIndex].ToString() == selectedValueTemp).ToArray();
                }
            }
            else
            {
                var thicknessComboBoxSourceList = new List<string>();
                for (var j = 0; j < _newSizeFilteredThicknessTableList.Count; j++)
                {
                    var distinctList = _newSizeFilteredThicknessTableList[j].ParDiaSizeArrayEx.Select(t => t[filterIndex]).Select(t => t.ToString()).Distinct().ToArray();
                    thicknessComboBoxSourceList.AddRange(distinctList);
                }

                // Events are muted while the last box is cleared, refilled with distinct values
                // and reselected, so the changes made here do not start a new cascade.
                _ignoreChange = true;
                LevelComboBoxes[i].Items.Clear();
                LevelComboBoxes[i].Items.AddRange(thicknessComboBoxSourceList.Distinct().ToArray());
                ComboBoxHelper.SelectComboItem(LevelComboBoxes[i], selectedValueTemp, null);
                _ignoreChange = false;
            }
        }

        // The level after the changed one is refilled with the distinct values left in the
        // narrowed rows, and its previous pick, if any, is passed to
        // ComboBoxHelper.SelectComboItem. _ignoreChange is not set here, so a selection change on
        // that box runs this handler again for its own level.
        var next = selectedIndex + 1;
        if (next < count)
        {
            var listTypeString = ThicknessSource.ColumnHeaders[next];
            var filterIndex = _newSizeFilteredThicknessTableList[0].vArrayIndexMapByColumnHeader[listTypeString];
            var thicknessComboBoxSourceList = new List<string>();
            for (var j = 0; j < _newSizeFilteredThicknessTableList.Count; j++)
            {
                var distinctList = _newSizeFilteredThicknessTableList[j].ParDiaSizeArrayEx.Select(t => t[filterIndex]).Select(t => t.ToString()).Distinct().ToArray();
                thicknessComboBoxSourceList.AddRange(distinctList);
            }
            var selectedValueTemp = LevelComboBoxes[next].SelectedItem as string;
            LevelComboBoxes[next].Items.Clear();
            LevelComboBoxes[next].Items.AddRange(thicknessComboBoxSourceList.Distinct().ToArray());
            if (selectedValueTemp != null)
            {
                ComboBoxHelper.SelectComboItem(LevelComboBoxes[next], selectedValueTemp, null);
            }
        }
    }

    /// <summary>
    /// Filtering reassigns ParDiaSizeArrayEx on each entry, so the working list holds Clone()
    /// results rather than the dictionary's own tables.
    /// </summary>
    private static List<ThicknessTableEx> CloneNewSizeList(List<ThicknessTableEx> origistList)
    {
        var outputList = new List<ThicknessTableEx>();
        for (var i = 0; i < origistList.Count; i++)
        {
            outputList.Add(origistList[i].Clone());
        }
        return outputList;
    }

    /// <summary>
    /// An exact SelectionId key yields that single table. Otherwise every table whose key starts
    /// with the id is taken, so id P with keys P1 and P2 gives both.
    /// </summary>
    private List<ThicknessTableEx> GetAllThicknessLists()
    {
        var outputList = new List<ThicknessTableEx>();
        var thicknessListNewSizeListDictionary = QueryHelpers.ThicknessTablesByName();
        if (thicknessListNewSizeListDictionary.ContainsKey(ThicknessSource.SelectionId))
        {
            outputList.Add(thicknessListNewSizeListDictionary[ThicknessSource.SelectionId]);
        }
        else
        {
            foreach (var key in thicknessListNewSizeListDictionary.Keys)
            {
                if (key.StartsWith(ThicknessSource.SelectionId))
                {
                    outputList.Add(thicknessListNewSizeListDictionary[key]);
                }
            }
        }
        return outputList;
    }

    private object GetSelectedItemText(int index)
    {
        return LevelComboBoxes[index].SelectedItem;
    }

    /// <summary>
    /// Parses the number after comboBoxMiddle_ in the box's name and makes it zero-based, so
    /// comboBoxMiddle_3 gives 2.
    /// </summary>
    private int GetCallerIndex(ComboBox callerCombobox)
    {
        return Convert.ToInt32(callerCombobox.Name.Replace("comboBoxMiddle_", string.Empty).Replace("comboBoxMiddle_", string.Empty)) - 1;
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Lays out the check box, title, description and the five label and combo pairs.
    /// SetLevel1Value to SetLevel5Value replace the placeholder items, and the combo names must
    /// keep the comboBoxMiddle_ number pattern that GetCallerIndex parses.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThicknessSelectorControl));
        checkBoxMethod = new CheckBox();
        labelMethodDescription = new Label();
        labelMiddle_1 = new Label();
        comboBoxMiddle_1 = new ComboBox();
        linkLabelMethodTitle = new LinkLabel();
        labelMiddle_4 = new Label();
        comboBoxMiddle_4 = new ComboBox();
        labelMiddle_2 = new Label();
        labelMiddle_5 = new Label();
        comboBoxMiddle_2 = new ComboBox();
        comboBoxMiddle_5 = new ComboBox();
        labelMiddle_3 = new Label();
        comboBoxMiddle_3 = new ComboBox();
        SuspendLayout();
        // 
        // checkBoxMethod
        // 
        checkBoxMethod.AutoSize = true;
        checkBoxMethod.Location = new Point(13, 16);
        checkBoxMethod.Name = "checkBoxMethod";
        checkBoxMethod.Size = new Size(15, 14);
        checkBoxMethod.TabIndex = 0;
        checkBoxMethod.UseVisualStyleBackColor = true;
        checkBoxMethod.CheckedChanged += OnMethodChecked;
        // 
        // labelMethodDescription
        // 
        labelMethodDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        labelMethodDescription.Location = new Point(37, 35);
        labelMethodDescription.Name = "labelMethodDescription";
        labelMethodDescription.Size = new Size(693, 45);
        labelMethodDescription.TabIndex = 2;
        labelMethodDescription.Text = resources.GetString("labelMethodDescription.Text");
        // 
        // labelMiddle_1
        // 
        labelMiddle_1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        labelMiddle_1.AutoSize = true;
        labelMiddle_1.Location = new Point(37, 84);
        labelMiddle_1.Name = "labelMiddle_1";
        labelMiddle_1.Size = new Size(126, 13);
        labelMiddle_1.TabIndex = 3;
        labelMiddle_1.Text = "Level";
        // 
        // comboBoxMiddle_1
        // 
        comboBoxMiddle_1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        comboBoxMiddle_1.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxMiddle_1.FormattingEnabled = true;
        comboBoxMiddle_1.Items.AddRange(new object[] { "Option 1", "Option 2", "Default" });
        comboBoxMiddle_1.Location = new Point(40, 103);
        comboBoxMiddle_1.Name = "comboBoxMiddle_1";
        comboBoxMiddle_1.Size = new Size(123, 21);
        comboBoxMiddle_1.TabIndex = 4;
        // 
        // linkLabelMethodTitle
        // 
        linkLabelMethodTitle.AutoSize = true;
        linkLabelMethodTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
        linkLabelMethodTitle.LinkArea = new LinkArea(0, 0);
        linkLabelMethodTitle.Location = new Point(40, 16);
        linkLabelMethodTitle.Name = "linkLabelMethodTitle";
        linkLabelMethodTitle.Size = new Size(177, 13);
        linkLabelMethodTitle.TabIndex = 5;
        linkLabelMethodTitle.Text = "MethodTitle";
        // 
        // labelMiddle_4
        // 
        labelMiddle_4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        labelMiddle_4.AutoSize = true;
        labelMiddle_4.Location = new Point(433, 84);
        labelMiddle_4.Name = "labelMiddle_4";
        labelMiddle_4.Size = new Size(126, 13);
        labelMiddle_4.TabIndex = 3;
        labelMiddle_4.Text = "Level";
        labelMiddle_4.Visible = false;
        // 
        // comboBoxMiddle_4
        // 
        comboBoxMiddle_4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        comboBoxMiddle_4.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxMiddle_4.FormattingEnabled = true;
        comboBoxMiddle_4.Items.AddRange(new object[] { "Option 1", "Option 2", "Default" });
        comboBoxMiddle_4.Location = new Point(436, 103);
        comboBoxMiddle_4.Name = "comboBoxMiddle_4";
        comboBoxMiddle_4.Size = new Size(123, 21);
        comboBoxMiddle_4.TabIndex = 4;
        comboBoxMiddle_4.Visible = false;
        // 
        // labelMiddle_2
        // 
        labelMiddle_2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        labelMiddle_2.AutoSize = true;
        labelMiddle_2.Location = new Point(169, 84);
        labelMiddle_2.Name = "labelMiddle_2";
        labelMiddle_2.Size = new Size(126, 13);
        labelMiddle_2.TabIndex = 3;
        labelMiddle_2.Text = "Level";
        // 
        // labelMiddle_5
        // 
        labelMiddle_5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        labelMiddle_5.AutoSize = true;
        labelMiddle_5.Location = new Point(565, 84);
        labelMiddle_5.Name = "labelMiddle_5";
        labelMiddle_5.Size = new Size(126, 13);
        labelMiddle_5.TabIndex = 3;
        labelMiddle_5.Text = "Level";
        labelMiddle_5.Visible = false;
        // 
        // comboBoxMiddle_2
        // 
        comboBoxMiddle_2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        comboBoxMiddle_2.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxMiddle_2.FormattingEnabled = true;
        comboBoxMiddle_2.Items.AddRange(new object[] { "Option 1", "Option 2", "Default" });
        comboBoxMiddle_2.Location = new Point(172, 103);
        comboBoxMiddle_2.Name = "comboBoxMiddle_2";
        comboBoxMiddle_2.Size = new Size(123, 21);
        comboBoxMiddle_2.TabIndex = 4;
        // 
        // comboBoxMiddle_5
        // 
        comboBoxMiddle_5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        comboBoxMiddle_5.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxMiddle_5.FormattingEnabled = true;
        comboBoxMiddle_5.Items.AddRange(new object[] { "Option 1", "Option 2", "Default" });
        comboBoxMiddle_5.Location = new Point(568, 103);
        comboBoxMiddle_5.Name = "comboBoxMiddle_5";
        comboBoxMiddle_5.Size = new Size(123, 21);
        comboBoxMiddle_5.TabIndex = 4;
        comboBoxMiddle_5.Visible = false;
        // 
        // labelMiddle_3
        // 
        labelMiddle_3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        labelMiddle_3.AutoSize = true;
        labelMiddle_3.Location = new Point(301, 84);
        labelMiddle_3.Name = "labelMiddle_3";
        labelMiddle_3.Size = new Size(126, 13);
        labelMiddle_3.TabIndex = 3;
        labelMiddle_3.Text = "Level";
        // 
        // comboBoxMiddle_3
        // 
        comboBoxMiddle_3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        comboBoxMiddle_3.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBoxMiddle_3.FormattingEnabled = true;
        comboBoxMiddle_3.Items.AddRange(new object[] { "Option 1", "Option 2", "Default" });
        comboBoxMiddle_3.Location = new Point(304, 103);
        comboBoxMiddle_3.Name = "comboBoxMiddle_3";
        comboBoxMiddle_3.Size = new Size(123, 21);
        comboBoxMiddle_3.TabIndex = 4;
        // 
        // ThicknessSelectorControl
        // 
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        Controls.Add(linkLabelMethodTitle);
        Controls.Add(comboBoxMiddle_5);
        Controls.Add(comboBoxMiddle_4);
        Controls.Add(comboBoxMiddle_3);
        Controls.Add(comboBoxMiddle_2);
        Controls.Add(comboBoxMiddle_1);
        Controls.Add(labelMiddle_5);
        Controls.Add(labelMiddle_3);
        Controls.Add(labelMiddle_4);
        Controls.Add(labelMiddle_2);
        Controls.Add(labelMiddle_1);
        Controls.Add(labelMethodDescription);
        Controls.Add(checkBoxMethod);
        Name = "ThicknessSelectorControl";
        Size = new Size(749, 145);
        Load += OnMeethodInit;
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
