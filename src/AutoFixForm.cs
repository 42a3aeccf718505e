/*
 * Provides a dialog that builds an automatic fix rule for one cell of a table-editor grid. It
 * shows the element row's identity and lets the user either type a fixed value or derive the value
 * from one or two size parameters, computed as parameter × multiplier + addition. It writes the
 * result into the row and stores the rule through an AutoFixManager. The constructor loads the
 * manager's configuration and looks up any rules already matching the row and column. Load picks
 * one of two panels, fills the parameter combos and preloads the existing rule. User edits go
 * through CalcUserProp, which recomputes a shown result, and CalcUserRule, which enables controls
 * and the OK button, while the OK and Default handlers remove replaced rules, save the
 * configuration and expose removed and new rules through GetPendingRules and GetOverrideRule.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using MelteTia;

/// <summary>
/// Works on the DataRow and grid cell passed to the constructor. Both must be non-null, because the
/// constructor and LocalizeStrings index the row and read the cell's column before the form is
/// shown.
/// </summary>
internal sealed class AutoFixForm : Form
{
    /// <summary>
    /// Element (ou type d'élément) sur lequel la règle est appliquée.
    /// </summary>
    public DataRow CurrentRow;

    /// <summary>
    /// Cellule, dans la grille de l'éditeur de tableau, 
    /// pour laquelle la règle est appliquée
    /// </summary>
    public DataGridViewCell EditedCell;

    /// <summary>
    /// Size parameters of CurrentRow, loaded in Load. Each row supplies a display name, an id kept
    /// in iParamCombos, a numeric value used by ComputeRawValue and a unit string used for the
    /// result suffix.
    /// </summary>
    private DataTable iParamTable;

    /// <summary>
    /// Existing rule the dialog edits: the rule found by name when there is one, otherwise the
    /// first matching rule. It is null when nothing matched, which disables the Default button and
    /// skips all removal logic in iButtonOK_Click.
    /// </summary>
    private AutoFixRule iCurrentFixRule;
    /// <summary>
    /// Rule picked by name from the matches, using a value from the row. Load passes it as the
    /// value rule to preload the fixed-value box.
    /// </summary>
    private AutoFixRule iDefaultFinalFixRule;
    /// <summary>
    /// First matching rule; Load passes it as the property rule to preload the parameter combo,
    /// multiplier and addition boxes.
    /// </summary>
    private AutoFixRule iDefaultFixRule;
    /// <summary>
    /// Active rules among the matches. When a new property rule replaces a rule of the other type
    /// and this list holds more than one rule, OK offers to remove them all.
    /// </summary>
    private List<AutoFixRule> iDefaultFixRules;
    /// <summary>
    /// Rules removed from the configuration by OK or Default, read by the caller through
    /// GetPendingRules. It stays null until one of those paths assigns it.
    /// </summary>
    private List<AutoFixRule> iModifiedFixRules;

    /// <summary>
    /// Rule created by OK, or null after Default; read through GetOverrideRule.
    /// </summary>
    private AutoFixRule iCurrentRule;

    // True when the one-parameter panel is the active one. Set in Load, where Visible still reads
    // false because the form is not shown yet.
    private bool iUseVarPanel = true;

    private System.ComponentModel.IContainer components;
    private Label ibLblEquip;
    private Label iTxtFamily;
    private Label iLblType;
    private Label iLblSymbol;
    private Label iTxtType;
    private Label iTxtSymbol;
    private RadioButton iRadProp;
    private ComboBox iComboProp;
    private TextBox iTxtResult;
    private Label iLblUnit;
    private Label iLblUnitValue;
    private Label iLblDivers;
    private Label iLblProp;
    private GroupBox iPanUseVar;
    private Button iButtonOK;
    private Button iButtonCancel;
    private TextBox iTxtValue;
    private RadioButton iRadUse;
    private GroupBox iPanUseProp;
    private TextBox iTxtValue1;
    private TextBox iTxtR3;
    private TextBox iTxtR2;
    private Label iLblProp2;
    private ComboBox iComboProp3;
    private ComboBox iComboProp2;
    private RadioButton iRadUse2;
    private RadioButton iRadProp2;
    private Label iLblEquals;
    private Label iLblPlus;
    private TextBox iTxtMult;
    private Label iLblEquals3;
    private Label iLblEquals2;
    private Label iLblTimes3;
    private Label iLblTimes2;
    private TextBox iTxtM3;
    private TextBox iTxtM2;
    private Label iLblTimes;
    private TextBox iTxtAdd;
    private Label iLblPlus3;
    private Label iLblPlus2;
    private TextBox iTxtA3;
    private TextBox iTxtA2;
    private CheckBox iCheckNeverAsk;
    private TextBox iTxtDivers;
    private TextBox iTxtUnit;
    private TextBox iTxtUnitValue;
    private GroupBox iGroupInfo;
    private GroupBox grpAssign;
    private Button iButtonDefault;

    /// <summary>
    /// Maps a combo item index to the id of the parameter row shown at that index. Index 0 of each
    /// combo is the translated entry added in LocalizeStrings, so parameter rows start at 1: with
    /// three parameter rows the keys are 1, 2 and 3. The two-parameter panel fills both of its
    /// combos from the same table in the same order, so their indices agree and one map serves
    /// both.
    /// </summary>
    private Dictionary<Int32, String> iParamCombos = new Dictionary<Int32, String>();

    /// <summary>
    /// Shared by the KeyDown handlers to restrict what can be typed in the value, multiplier and
    /// addition boxes.
    /// </summary>
    private NumericKeyFilter iKeyFilter = new NumericKeyFilter();
    /// <summary>
    /// Replaced by a fresh instance in the constructor before its configuration is loaded.
    /// </summary>
    private AutoFixManager fixruleManager = new AutoFixManager();

    /// <summary>
    /// EditedCell must be assigned before LocalizeStrings runs, since that method reads the cell's
    /// column header to format the property labels.
    /// </summary>
    public AutoFixForm(DataRow type, DataGridViewCell cell)
    {
        InitializeComponent();
        this.StartPosition = FormStartPosition.CenterParent;
        this.CurrentRow = type;
        this.EditedCell = cell;

        // The designer places the two-parameter panel right of the client area. Aligning its left
        // edge with the one-parameter panel makes whichever panel Load shows sit in the same spot.
        this.iPanUseProp.Left = this.iPanUseVar.Left;

        LocalizeStrings(type);
        InitializeFields(type);

        // The column's DataPropertyName is both the key for rule matching and the row column that
        // OK later writes to.
        string inputField = cell.OwningColumn.DataPropertyName;
        fixruleManager = new AutoFixManager();
        fixruleManager.LoadConfiguration(null);
        String type1 = type[StringTable.ra(-1999531435)].ToString();
        List<AutoFixRule> first = fixruleManager.GetMatchingRules(type, inputField);
        this.iDefaultFixRule = fixruleManager.FindFirstRule(first);
        this.iDefaultFixRules = fixruleManager.SelectActiveRules(first);
        this.iDefaultFinalFixRule = fixruleManager.FindRuleByName(first, type1);
        // The rule found by name takes priority over the first match; when neither exists the
        // dialog starts with no current rule.
        this.iCurrentFixRule = this.iDefaultFinalFixRule != null ? this.iDefaultFinalFixRule : this.iDefaultFixRule;
        // An existing rule switches the title to a second translated text, replacing the one
        // LocalizeStrings set.
        if (this.iCurrentFixRule != null)
            this.Text = Localizer.Translate(StringTable.ra(-1999528510), null);
    }

    /// <summary>
    /// Null until OK or Default has removed at least one rule.
    /// </summary>
    public List<AutoFixRule> GetPendingRules()
    {
        return iModifiedFixRules;
    }

    public void SetPendingRules(List<AutoFixRule> value)
    {
        iModifiedFixRules = value;
    }

    /// <summary>
    /// Règle effectuée par le dialogue
    /// </summary>
    public AutoFixRule GetOverrideRule()
    {
        return this.iCurrentRule;
    }

    /// <summary>
    /// Setting null signals that no new rule was created, as Default does.
    /// </summary>
    public void SetOverrideRule(AutoFixRule value)
    {
        this.iCurrentRule = value;
    }

    /// <summary>
    /// Each combo receives one translated entry here, which becomes index 0. FillComboBox appends
    /// the parameters after it, and the rest of the code treats index 0 as no parameter chosen.
    /// </summary>
    private void LocalizeStrings(DataRow aRow)
    {
        this.Text = Localizer.Translate(StringTable.ra(-1999528486), null);
        this.iButtonOK.Text = Localizer.Translate(StringTable.ra(-1999526562), null);
        this.iButtonCancel.Text = Localizer.Translate(StringTable.ra(-1999526553), null);

        this.iCheckNeverAsk.Text = Localizer.Translate(StringTable.ra(-1999528464), null);

        this.iComboProp.Items.AddRange(new object[]
        {
            Localizer.Translate(StringTable.ra(-1999528552), null)
        });

        this.iComboProp2.Items.AddRange(new object[]
        {
            Localizer.Translate(StringTable.ra(-1999528552), null)
        });

        this.iComboProp3.Items.AddRange(new object[]
        {
            Localizer.Translate(StringTable.ra(-1999528552), null)
        });

        grpAssign.Text = Localizer.Translate(StringTable.ra(-1999528522), null);

        // The three identity labels get the same fixed suffix appended after translation.
        this.ibLblEquip.Text = Localizer.Translate(StringTable.ra(-1999528637), null) + StringTable.ra(-1999523314);
        this.iLblType.Text = Localizer.Translate(StringTable.ra(-1999531269), null) + StringTable.ra(-1999523314);
        this.iLblSymbol.Text = Localizer.Translate(StringTable.ra(-1999528628), null) + StringTable.ra(-1999523314);
        this.iGroupInfo.Text = Localizer.Translate(StringTable.ra(-1999528612), null);
        this.iLblUnit.Text = Localizer.Translate(StringTable.ra(-1999527527), null);
        this.iLblUnitValue.Text = Localizer.Translate(StringTable.ra(-1999527519), null);
        this.iLblDivers.Text = Localizer.Translate(StringTable.ra(-1999527497), null);
        this.iLblProp.Text = Localizer.Translate(StringTable.ra(-1999528585), null);
        this.iRadProp.Text = Localizer.Translate(StringTable.ra(-1999528695), null);
        this.iRadUse.Text = Localizer.Translate(StringTable.ra(-1999528658), null);
        this.iLblProp2.Text = Localizer.Translate(StringTable.ra(-1999528585), null);
        this.iRadProp2.Text = Localizer.Translate(StringTable.ra(-1999528764), null);
        this.iRadUse2.Text = Localizer.Translate(StringTable.ra(-1999528658), null);

        string cname = EditedCell.OwningColumn.HeaderText;
        // The translated property labels are format strings whose placeholder receives the edited
        // column's header text.
        iLblProp.Text = string.Format(this.iLblProp.Text, cname);
        iLblProp2.Text = string.Format(this.iLblProp2.Text, cname);
    }

    /// <summary>
    /// Copies six columns of the row into the identity labels and read-only info boxes; a column
    /// missing from the row makes the DataRow indexer throw.
    /// </summary>
    private void InitializeFields(DataRow row)
    {
        this.iTxtFamily.Text = row[StringTable.ra(-1999531445)].ToString();
        this.iTxtType.Text = row[StringTable.ra(-1999531435)].ToString();
        this.iTxtSymbol.Text = row[StringTable.ra(-1999531333)].ToString();
        this.iTxtUnit.Text = row[StringTable.ra(-1999531517)].ToString();
        this.iTxtUnitValue.Text = row[StringTable.ra(-1999528722)].ToString();
        this.iTxtDivers.Text = row[StringTable.ra(-1999528712)].ToString();
    }

    /// <summary>
    /// Fetches the size parameter table and chooses the panel from a row value. It then fills the
    /// matching combos, preloads any existing rule and finally runs CalcUserRule so enabled states
    /// and OK match the preloaded values.
    /// </summary>
    private void AutoFixForm_Load(object sender, EventArgs e)
    {
        string inputField = EditedCell.OwningColumn.DataPropertyName;
        this.iParamTable = InsulationCommand.GetSizeParameterTable(CurrentRow, null);
        string name1 = this.CurrentRow[StringTable.ra(-1999531333)].ToString();
        // The list holds one name, so this is an equality test: any other value gets the
        // one-parameter panel, and the listed value gets the two-parameter panel with two combos.
        if (!new List<string>()
  {
    StringTable.ra(-1999528822)
  }.Contains(name1))
        {
            this.iUseVarPanel = true;
            this.iPanUseVar.Visible = true;
            this.iPanUseProp.Visible = false;
            this.FillComboBox(this.iComboProp, this.iParamTable);
            // With an existing rule, the rule found by name fills the value box and the first
            // match fills the parameter fields; without one, focus starts in the value box.
            if (this.iCurrentFixRule != null)
                this.FillComboBox(this.iDefaultFinalFixRule, this.iDefaultFixRule);
            else
                this.iTxtValue.Select();
        }
        else
        {
            this.iUseVarPanel = false;
            this.iPanUseVar.Visible = false;
            this.iPanUseProp.Visible = true;
            this.FillComboBox(this.iComboProp2, this.iParamTable);
            this.FillComboBox(this.iComboProp3, this.iParamTable);
            if (this.iCurrentFixRule != null)
                this.FillComboBox(this.iDefaultFinalFixRule, this.iDefaultFixRule);
            else
                this.iTxtValue1.Select();
        }
        // Default is only usable when there is a rule to remove.
        this.iButtonDefault.Enabled = this.iCurrentFixRule != null;
        this.CalcUserRule();
    }

    /// <summary>
    /// Preloads the active panel from stored rules. The value rule's Value fills the value box, and
    /// the property rule's first property, multiplier and addition fill the combo and boxes. On the
    /// two-parameter panel the second entry also fills the second row, so there the property rule's
    /// three arrays must each hold at least two entries or indexing [1] throws.
    /// </summary>
    private void FillComboBox(AutoFixRule aValueRule, AutoFixRule aPropertyRule)
    {
        if (aValueRule != null)
        {
            if (this.iUseVarPanel)
                this.iTxtValue.Text = aValueRule.Value;
            else
                this.iTxtValue1.Text = aValueRule.Value;
        }
        if (aPropertyRule != null)
        {
            if (this.iUseVarPanel)
            {
                ComboBoxHelper.SelectComboItem(this.iComboProp, aPropertyRule.Properties[0], null);
                this.iTxtMult.Text = aPropertyRule.Multipliers[0];
                this.iTxtAdd.Text = aPropertyRule.Additions[0];
            }
            else
            {
                ComboBoxHelper.SelectComboItem(this.iComboProp2, aPropertyRule.Properties[0], null);
                this.iTxtM2.Text = aPropertyRule.Multipliers[0];
                this.iTxtA2.Text = aPropertyRule.Additions[0];
                ComboBoxHelper.SelectComboItem(this.iComboProp3, aPropertyRule.Properties[1], null);
                this.iTxtM3.Text = aPropertyRule.Multipliers[1];
                this.iTxtA3.Text = aPropertyRule.Additions[1];
            }
        }
        // The property radio is chosen only when a property rule exists and no value rule does. In
        // every other case, including both present or both null, the fixed-value radio is chosen.
        if (aPropertyRule != null && aValueRule == null)
        {
            if (this.iUseVarPanel)
                this.iRadProp.Checked = true;
            else
                this.iRadProp2.Checked = true;
        }
        else if (this.iUseVarPanel)
            this.iRadUse.Checked = true;
        else
            this.iRadUse2.Checked = true;
    }

    /// <summary>
    /// Brings enabled states and the OK button in line with the current radio choice. In
    /// fixed-value mode OK needs a trimmed value that is non-empty and differs from the marker
    /// string. In property mode each combo in use must be past index 0, and its result box must not
    /// hold the marker that CalcUserProp writes on failure. For example, on the two-parameter
    /// panel, choosing only the first combo leaves OK disabled.
    /// </summary>
    private void CalcUserRule()
    {
        if (this.iUseVarPanel)
        {
            string text1 = this.iTxtValue.Text.Trim();
            if (this.iRadUse.Checked)
            {
                this.iComboProp.Enabled = false;
                this.iTxtMult.Enabled = false;
                this.iTxtAdd.Enabled = false;
                this.iTxtResult.Enabled = false;
                this.iTxtValue.Enabled = true;
                this.iTxtValue.Select();
                this.iButtonOK.Enabled = !string.IsNullOrEmpty(text1) && text1 != StringTable.ra(-1999528805);
            }
            else
            {
                this.iTxtValue.Enabled = false;
                this.iComboProp.Enabled = true;
                // In property mode focus jumps to the combo on each call. The multiplier and
                // addition TextChanged handlers reselect their own box afterwards so typing is not
                // interrupted.
                this.iComboProp.Select();
                // Multiplier, addition and result boxes are usable only once a real parameter, at
                // index 1 or above, is picked.
                this.iTxtMult.Enabled = this.iComboProp.SelectedIndex > 0;
                this.iTxtAdd.Enabled = this.iComboProp.SelectedIndex > 0;
                this.iTxtResult.Enabled = this.iComboProp.SelectedIndex > 0;
                this.iButtonOK.Enabled = this.iComboProp.SelectedIndex > 0 && this.iTxtResult.Text != StringTable.ra(-1999528805);
            }
        }
        else
        {
            string text1 = this.iTxtValue1.Text.Trim();
            if (this.iRadUse2.Checked)
            {
                this.iComboProp2.Enabled = false;
                this.iTxtM2.Enabled = false;
                this.iTxtA2.Enabled = false;
                this.iTxtR2.Enabled = false;
                this.iComboProp3.Enabled = false;
                this.iTxtM3.Enabled = false;
                this.iTxtA3.Enabled = false;
                this.iTxtR3.Enabled = false;
                this.iTxtValue1.Enabled = true;
                this.iTxtValue1.Select();
                this.iButtonOK.Enabled = !string.IsNullOrEmpty(text1) && text1 != StringTable.ra(-1999528805);
            }
            else
            {
                this.iTxtValue1.Enabled = false;
                this.iComboProp2.Enabled = true;
                this.iTxtM2.Enabled = this.iComboProp2.SelectedIndex > 0;
                this.iTxtA2.Enabled = this.iComboProp2.SelectedIndex > 0;
                this.iTxtR2.Enabled = this.iComboProp2.SelectedIndex > 0;
                this.iComboProp3.Enabled = true;
                this.iTxtM3.Enabled = this.iComboProp3.SelectedIndex > 0;
                this.iTxtA3.Enabled = this.iComboProp3.SelectedIndex > 0;
                this.iTxtR3.Enabled = this.iComboProp3.SelectedIndex > 0;
                this.iButtonOK.Enabled = this.iComboProp2.SelectedIndex > 0 && this.iComboProp3.SelectedIndex > 0 && (this.iTxtR2.Text != StringTable.ra(-1999528805) && this.iTxtR3.Text != StringTable.ra(-1999528805));
            }
        }
        // The check box shows only while property mode is selected.
        if (this.iUseVarPanel)
            this.iCheckNeverAsk.Visible = !this.iRadUse.Checked;
        else
            this.iCheckNeverAsk.Visible = !this.iRadUse2.Checked;
    }

    /// <summary>
    /// Appends each parameter row's display name to the combo and records that row's id under the
    /// new item index. A key already present keeps its first id, so filling the second combo of the
    /// two-parameter panel from the same table adds nothing new. An empty table leaves only the
    /// index-0 entry, so property mode can never enable OK.
    /// </summary>
    private void FillComboBox(ComboBox aCombo, DataTable aTable)
    {
        String inputColumn = EditedCell.OwningColumn.DataPropertyName;

        foreach (DataRow row in aTable.Rows)
        {
            int index = aCombo.Items.Add(row[StringTable.ra(-1999519750)].ToString());
            if (!this.iParamCombos.ContainsKey(index))
                this.iParamCombos.Add(index, row[StringTable.ra(-1999528800)].ToString());
        }
        ComboBoxHelper.SelectComboItem(aCombo, null, null);
    }

    /// <summary>
    /// Recomputes one result box. Index 0 or below writes the marker string. Otherwise the index
    /// maps through iParamCombos to an id, the id is formatted into a filter for
    /// iParamTable.Select, and the first matching row feeds ComputeRawValue. The number is
    /// formatted with a fixed format string and followed by the unit prefix taken from the row's
    /// unit column. CalcUserRule runs last so OK reflects the new result.
    /// </summary>
    private void CalcUserProp(ComboBox aFparamCombo, TextBox aTextBox, TextBox multiplierTextBox, TextBox additionTextBox)
    {
        int selectedIndex = aFparamCombo.SelectedIndex;
        if (selectedIndex <= 0)
        {
            aTextBox.Text = StringTable.ra(-1999528805);
        }
        else
        {
            var materialID = this.iParamCombos[selectedIndex];
            var query = string.Format(StringTable.ra(-1999528786), materialID);
            DataRow[] query1 = iParamTable.Select(query);
            if (query1.Length != 0)
            {
                DataRow row1 = query1[0];
                string text1 = multiplierTextBox.Text.Trim();
                string text2 = additionTextBox.Text.Trim();
                try
                {
                    // An empty multiplier or addition throws here and lands in the catch, which
                    // writes the marker.
                    double num = ComputeRawValue(row1, text1, text2);
                    string unit = RegionModel.ExtractUnitPrefix(row1[StringTable.ra(-1999531480)].ToString());
                    aTextBox.Text = num.ToString(StringTable.ra(-1999531468)) + unit;
                }
                catch (Exception)
                {
                    aTextBox.Text = StringTable.ra(-1999528805);
                }
            }
            else
                aTextBox.Text = StringTable.ra(-1999528805);
        }
        CalcUserRule();
    }

    /// <summary>
    /// Derived value = Round(FeetToMillimeters(parameter × multiplier) + addition, 0). For example,
    /// with parameter 50, multiplier 2 and addition 10, if FeetToMillimeters leaves 100 unchanged
    /// the result is 110. Math.Round uses banker's rounding here, so 2.5 rounds to 2. An empty multiplier or addition
    /// throws instead of defaulting to zero.
    /// </summary>
    internal static double ComputeRawValue(DataRow row1, string aMultText, string aAddText)
    {
        if (string.IsNullOrEmpty(aMultText) || string.IsNullOrEmpty(aAddText))
            throw new ArgumentNullException();
        // The cast needs the value column to hold a boxed double; another numeric type or DBNull
        // throws InvalidCastException.
        double num1 = (double)row1[StringTable.ra(-1999528772)];
        // The multiplier is parsed with the invariant culture, so it expects a period as decimal
        // separator whatever the locale, while the addition on the next line is parsed with the
        // current culture.
        double num2 = Convert.ToDouble(aMultText, CultureInfo.InvariantCulture);
        double num3 = Convert.ToDouble(aAddText);
        return Math.Round(RoundingHelper.FeetToMillimeters(num1 * num2) + num3, 0);
    }

    /// <summary>
    /// Applies the same formula as ComputeRawValue but returns text. The number is formatted using
    /// aUnitString followed by a fixed suffix as the format string, and the row's unit prefix is
    /// appended. An empty multiplier or addition, or any failure while reading or parsing, yields
    /// the marker string.
    /// </summary>
    private static string CompleteUserProp(DataRow row1, string aMultText, string aAddText, string aUnitString)
    {
        string str = StringTable.ra(-1999528805);
        if (!string.IsNullOrEmpty(aMultText) && !string.IsNullOrEmpty(aAddText))
        {
            try
            {
                string unit = RegionModel.ExtractUnitPrefix(row1[StringTable.ra(-1999531480)].ToString());
                double num1 = (double)row1[StringTable.ra(-1999528772)];
                double num2 = Convert.ToDouble(aMultText, CultureInfo.InvariantCulture);
                double num3 = Convert.ToDouble(aAddText);
                str = Math.Round(RoundingHelper.FeetToMillimeters(num1 * num2) + num3, 0).ToString(aUnitString + StringTable.ra(-1999520422)) + unit;
            }
            catch (Exception)
            {
                str = StringTable.ra(-1999528805);
            }
        }
        return str;
    }

    /// <summary>
    /// Runs after the button's DialogResult of OK has already been copied to the form, so setting
    /// DialogResult to None here keeps the dialog open. Builds a new rule from the active panel and
    /// writes the resulting value into CurrentRow. It then reconciles the new rule with the
    /// existing one, and adds and saves it unless the user cancelled a prompt.
    /// </summary>
    private void iButtonOK_Click(object sender, EventArgs e)
    {
        AutoFixRule rule;
        string inputField = EditedCell.OwningColumn.DataPropertyName;
        rule = null;
        if (rule == null)
        {
            // The new rule is keyed on the pipe system, three identity columns of the row and the
            // edited field.
            rule = new AutoFixRule();
            rule.System = MelteTia.Data.Product.SystemType.Pipes;
            rule.PartType = CurrentRow[StringTable.ra(-1999531333)].ToString();
            rule.Family = CurrentRow[StringTable.ra(-1999531445)].ToString();
            rule.Symbol = CurrentRow[StringTable.ra(-1999531435)].ToString();
            rule.FieldName = inputField;
        }
        // Visible is reliable here because the form is on screen by the time OK can be clicked.
        if (iPanUseVar.Visible)
        {
            if (this.iRadUse.Checked)
            {
                rule.Type = AutoFixRule.RuleType.UseValue;
                rule.Value = this.iTxtValue.Text.Trim();
                // The row receives the raw box text, while the rule stores the trimmed value.
                CurrentRow[inputField] = iTxtValue.Text;
            }
            else
            {
                rule.Type = AutoFixRule.RuleType.UseProperty;
                // Property rules drop the Symbol set above; value rules keep it.
                rule.Symbol = null;
                rule.Properties = new string[1];
                rule.Multipliers = new string[1];
                rule.Additions = new string[1];
                // The rule stores the combo's display text, not the id kept in iParamCombos.
                rule.Properties[0] = this.iComboProp.SelectedItem.ToString();
                rule.Multipliers[0] = this.iTxtMult.Text;
                rule.Additions[0] = this.iTxtAdd.Text;
                CurrentRow[inputField] = iTxtResult.Text;
            }
        }
        else
        {
            if (this.iRadUse2.Checked)
            {
                rule.Type = AutoFixRule.RuleType.UseValue;
                rule.Value = this.iTxtValue1.Text.Trim();
                CurrentRow[inputField] = iTxtValue1.Text;
            }
            else
            {
                rule.Type = AutoFixRule.RuleType.UseProperty;
                rule.Symbol = null;
                rule.Properties = new string[2];
                rule.Multipliers = new string[2];
                rule.Additions = new string[2];
                rule.Properties[0] = this.iComboProp2.SelectedItem.ToString();
                rule.Properties[1] = this.iComboProp3.SelectedItem.ToString();
                rule.Multipliers[0] = this.iTxtM2.Text;
                rule.Multipliers[1] = this.iTxtM3.Text;
                rule.Additions[0] = this.iTxtA2.Text;
                rule.Additions[1] = this.iTxtA3.Text;
                string tsLabel1 = this.iTxtR2.Text;
                string tsLabel2 = this.iTxtR3.Text;
                // The row is updated only when both result boxes hold text, and it gets whatever
                // ValueResolver.MaxDimensionValue returns for the two results.
                if (!string.IsNullOrWhiteSpace(tsLabel1) && !string.IsNullOrWhiteSpace(tsLabel2))
                    CurrentRow[inputField] = ValueResolver.MaxDimensionValue(tsLabel1, tsLabel2);
            }
        }
        // With no existing rule, nothing is removed and the new rule is simply added below.
        if (this.iCurrentFixRule != null)
        {
            // Same rule type: the old rule is removed, saved and reported as pending, with no
            // prompt.
            if (this.iCurrentFixRule.Type == rule.Type)
            {
                fixruleManager.RemoveRule(this.iCurrentFixRule, CurrentRow);
                AutoFixManager.SaveConfiguration(fixruleManager.Configuration, null);
                this.SetPendingRules(new List<AutoFixRule>()
          {
            this.iCurrentFixRule
          });
            }
            else
            {
                DialogResult dialogResult;
                if (rule.Type == AutoFixRule.RuleType.UseProperty)
                {
                    List<AutoFixRule> aFixRuleInternal = this.iDefaultFixRules;
                    // With more than one active rule the user is asked whether to remove them all.
                    // The message lists each rule whose Symbol differs from the current rule, with
                    // a field label and that rule's value.
                    if (aFixRuleInternal.Count > 1)
                    {
                        string aText = Localizer.Translate(StringTable.ra(-1999528884), null) + StringTable.ra(-1999520103);
                        // Picks the message label: one translated text for each of two known
                        // column names, otherwise a fallback text.
                        string text = inputField == StringTable.ra(-1999528712) ? Localizer.Translate(StringTable.ra(-1999527497), null) : (inputField == StringTable.ra(-1999528722) ? Localizer.Translate(StringTable.ra(-1999527519), null) : StringTable.ra(-1999527527));
                        foreach (AutoFixRule FixRule in aFixRuleInternal)
                        {
                            if (FixRule.Symbol != this.iCurrentFixRule.Symbol)
                                aText = aText + string.Format(StringTable.ra(-1999528859) + Localizer.Translate(StringTable.ra(-1999528845), null) + StringTable.ra(-1999520103), text + StringTable.ra(-1999528946) + FixRule.Value, FixRule.Symbol);
                        }
                        dialogResult = MessageBox.Show(aText, StringTable.ra(-1999528940), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        // Cancel keeps the dialog open and, through the check at the end, adds
                        // nothing. No removes nothing but still adds the new rule. Yes removes
                        // every active rule in the list and reports them all as pending.
                        if (dialogResult == DialogResult.Cancel)
                            this.DialogResult = DialogResult.None;
                        else if (dialogResult == DialogResult.Yes)
                        {
                            this.SetPendingRules(new List<AutoFixRule>());
                            foreach (AutoFixRule FixRule in aFixRuleInternal)
                            {
                                fixruleManager.RemoveRule(FixRule, CurrentRow);
                                this.GetPendingRules().Add(FixRule);
                            }
                            AutoFixManager.SaveConfiguration(fixruleManager.Configuration, null);
                        }
                    }
                    else
                    {
                        fixruleManager.RemoveRule(this.iCurrentFixRule, CurrentRow);
                        AutoFixManager.SaveConfiguration(fixruleManager.Configuration, null);
                        this.SetPendingRules(new List<AutoFixRule>()
          {
            this.iCurrentFixRule
          });
                    }
                }
                else if (rule.Type == AutoFixRule.RuleType.UseValue)
                {
                    // Switching to a fixed value: Yes keeps the existing rule alongside the new
                    // one, No removes it first, and Cancel keeps the dialog open and adds nothing.
                    dialogResult = MessageBox.Show(Localizer.Translate(StringTable.ra(-1999528922), null), StringTable.ra(-1999528940), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.Cancel)
                        this.DialogResult = DialogResult.None;
                    else if (dialogResult == DialogResult.No)
                    {
                        fixruleManager.RemoveRule(this.iCurrentFixRule, CurrentRow);
                        AutoFixManager.SaveConfiguration(fixruleManager.Configuration, null);
                        this.SetPendingRules(new List<AutoFixRule>()
          {
            this.iCurrentFixRule
          });
                    }
                }
            }
        }
        // Reached on every path except a Cancel answer. The new rule is added, the configuration
        // saved again and the rule exposed through GetOverrideRule.
        if (this.DialogResult != DialogResult.None)
        {
            fixruleManager.AddRule(rule);
            AutoFixManager.SaveConfiguration(fixruleManager.Configuration, null);
            this.SetOverrideRule(rule);
        }
    }

    /// <summary>
    /// The button also carries DialogResult.OK, so the form's result is already OK on entry. Cancel
    /// in the prompt resets it to None to keep the dialog open. OK removes the existing rule,
    /// reports it as pending and clears the override rule, so the caller sees a removal with no new
    /// rule.
    /// </summary>
    private void iButtonDefault_Click(object sender, EventArgs e)
    {
        if (this.iCurrentFixRule != null)
        {
            DialogResult dialogResult = MessageBox.Show(Localizer.Translate(StringTable.ra(-1999527987), null), StringTable.ra(-1999528940), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dialogResult == DialogResult.Cancel)
                this.DialogResult = DialogResult.None;
            else if (dialogResult == DialogResult.OK)
            {
                fixruleManager.RemoveRule(this.iCurrentFixRule, CurrentRow);
                AutoFixManager.SaveConfiguration(fixruleManager.Configuration, null);
                this.SetPendingRules(new List<AutoFixRule>()
        {
          this.iCurrentFixRule
        });
                this.SetOverrideRule(null);
                this.DialogResult = DialogResult.OK;
            }
        }
    }

    /// <summary>
    /// Switches the multiplier box between two preset texts according to the chosen parameter's
    /// name, leaving any other typed multiplier alone. A name on the alternate list sets the
    /// alternate preset when the box holds either preset. Otherwise a name on the standard list
    /// turns the alternate preset back into the standard one, and failing both, either preset
    /// becomes the standard one. A name on both lists counts as alternate.
    /// </summary>
    private void AdjustMultiplier(ComboBox aCombo, TextBox aMultBox)
    {
        int selectedIndex = aCombo.SelectedIndex;
        // Index 0 is the placeholder entry, so with no parameter picked the box is left as it is.
        if (selectedIndex <= 0)
            return;
        string paramId = this.iParamCombos[selectedIndex];
        string query = string.Format(StringTable.ra(-1999528786), paramId);
        // Assumes the id exists in iParamTable; an empty Select result makes the [0] index throw.
        string paramName = iParamTable.Select(query)[0][StringTable.ra(-1999519750)].ToString();
        string standardMult = StringTable.ra(-1999527963);
        string alternateMult = StringTable.ra(-1999527955);
        if (MatchesAlternateNames(paramName))
        {
            if (aMultBox.Text.Trim() == standardMult || aMultBox.Text.Trim() == alternateMult)
            {
                // When the text actually changes, the box's TextChanged handler recomputes the
                // result.
                aMultBox.Text = alternateMult;
                return;
            }
        }
        if (MatchesStandardNames(paramName) && aMultBox.Text.Trim() == alternateMult)
        {
            aMultBox.Text = standardMult;
            return;
        }
        if (aMultBox.Text == standardMult || aMultBox.Text == alternateMult)
            aMultBox.Text = standardMult;
    }

    /// <summary>
    /// True when any listed fragment occurs anywhere in the name. IndexOf(string) compares
    /// case-sensitively using the current culture.
    /// </summary>
    private bool MatchesStandardNames(string aName)
    {
        List<string> names = new List<string>()
        {
            StringTable.ra(-1999527947), StringTable.ra(-1999528060), StringTable.ra(-1999528033),
            StringTable.ra(-1999528019), StringTable.ra(-1999528004), StringTable.ra(-1999528113),
            StringTable.ra(-1999528098), StringTable.ra(-1999528077), StringTable.ra(-1999528186),
            StringTable.ra(-1999528175), StringTable.ra(-1999528160), StringTable.ra(-1999528133),
            StringTable.ra(-1999528247), StringTable.ra(-1999528232), StringTable.ra(-1999528213),
            StringTable.ra(-1999528198), StringTable.ra(-1999528305), StringTable.ra(-1999528286)
        };
        foreach (string name in names)
        {
            if (aName.IndexOf(name) >= 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same substring test against a separate list; AdjustMultiplier checks this list before the
    /// standard one.
    /// </summary>
    private bool MatchesAlternateNames(string aName)
    {
        List<string> names = new List<string>()
        {
            StringTable.ra(-1999528275), StringTable.ra(-1999528258), StringTable.ra(-1999528365),
            StringTable.ra(-1999528353), StringTable.ra(-1999528341), StringTable.ra(-1999528332),
            StringTable.ra(-1999528437), StringTable.ra(-1999528420), StringTable.ra(-1999528405),
            StringTable.ra(-1999528396), StringTable.ra(-1999529527), StringTable.ra(-1999529515),
            StringTable.ra(-1999529503), StringTable.ra(-1999529486), StringTable.ra(-1999529599),
            StringTable.ra(-1999529574)
        };
        foreach (string name in names)
        {
            if (aName.IndexOf(name) >= 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only the fixed-value radios have CheckedChanged handlers. Radios in one group box uncheck
    /// each other, so checking the property radio unchecks this one and still triggers a
    /// recalculation.
    /// </summary>
    private void iRadUse_CheckedChanged(object sender, EventArgs e)
    {
        this.CalcUserRule();
    }

    /// <summary>
    /// Clicking into a control selects the radio for that control's mode, so the user need not pick
    /// the radio first.
    /// </summary>
    private void iTxtValue_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadUse.Checked = true;
    }

    private void iComboProp_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadProp.Checked = true;
    }

    private void iTxtMult_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadProp.Checked = true;
    }

    private void iTxtAdd_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadProp.Checked = true;
    }

    /// <summary>
    /// Return moves focus to OK when it is enabled, otherwise switches to property mode. Every
    /// other key is passed to FilterSignedKeys with its flag set.
    /// </summary>
    private void iTxtValue_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            if (this.iButtonOK.Enabled)
                this.iButtonOK.Select();
            else
                this.iRadProp.Checked = true;
        }
        else
        {
            TextBox textBox = sender as TextBox;
            iKeyFilter.FilterSignedKeys(textBox, e, true);
        }
    }

    private void iTxtValue_TextChanged(object sender, EventArgs e)
    {
        this.CalcUserRule();
    }

    /// <summary>
    /// Picking a real parameter selects property mode, and the placeholder selects fixed-value
    /// mode. The multiplier is adjusted before the result is computed, so the result uses the
    /// adjusted preset.
    /// </summary>
    private void iComboProp_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.iComboProp.SelectedIndex > 0)
            this.iRadProp.Checked = true;
        else
            this.iRadUse.Checked = true;
        this.AdjustMultiplier(this.iComboProp, this.iTxtMult);
        this.CalcUserProp(this.iComboProp, this.iTxtResult, this.iTxtMult, this.iTxtAdd);
        this.CalcUserRule();
    }

    /// <summary>
    /// Multiplier keys go through FilterDecimalPointKeys, while the addition boxes below use
    /// FilterIntegerKeys.
    /// </summary>
    private void iTxtMult_KeyDown(object sender, KeyEventArgs e)
    {
        TextBox textBox = sender as TextBox;
        iKeyFilter.FilterDecimalPointKeys(textBox, e);
    }

    private void iTxtMult_TextChanged(object sender, EventArgs e)
    {
        this.CalcUserProp(this.iComboProp, this.iTxtResult, this.iTxtMult, this.iTxtAdd);
        // Reselecting the box undoes the focus move to the combo that CalcUserRule makes in
        // property mode.
        this.iTxtMult.Select();
    }

    private void iTxtAdd_KeyDown(object sender, KeyEventArgs e)
    {
        TextBox textBox = sender as TextBox;
        iKeyFilter.FilterIntegerKeys(textBox, e);
    }

    private void iTxtAdd_TextChanged(object sender, EventArgs e)
    {
        this.CalcUserProp(this.iComboProp, this.iTxtResult, this.iTxtMult, this.iTxtAdd);
        this.iTxtAdd.Select();
    }

    /// <summary>
    /// Same role as iRadUse_CheckedChanged for the two-parameter panel.
    /// </summary>
    private void iRadUse2_CheckedChanged(object sender, EventArgs e)
    {
        this.CalcUserRule();
    }

    private void iTxtValue1_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadUse2.Checked = true;
    }

    private void iComboProp2_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadProp2.Checked = true;
    }

    private void iTxtM2_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadProp2.Checked = true;
    }

    private void iTxtA2_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadProp2.Checked = true;
    }

    private void iComboProp3_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadProp2.Checked = true;
    }

    private void iTxtM3_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadProp2.Checked = true;
    }

    private void iTxtA3_MouseClick(object sender, MouseEventArgs e)
    {
        this.iRadProp2.Checked = true;
    }

    private void iTxtValue1_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            if (this.iButtonOK.Enabled)
                this.iButtonOK.Select();
            else
                this.iRadProp2.Checked = true;
        }
        else
        {
            TextBox textBox = sender as TextBox;
            iKeyFilter.FilterSignedKeys(textBox, e, true);
        }
    }

    private void iTxtValue1_TextChanged(object sender, EventArgs e)
    {
        this.CalcUserRule();
    }

    /// <summary>
    /// Unlike the one-parameter combo, the two-parameter combos do not switch the radio on
    /// selection; their MouseClick handlers do that.
    /// </summary>
    private void iComboProp2_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.AdjustMultiplier(this.iComboProp2, this.iTxtM2);
        this.CalcUserProp(this.iComboProp2, this.iTxtR2, this.iTxtM2, this.iTxtA2);
        this.CalcUserRule();
    }

    private void iComboProp3_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.AdjustMultiplier(this.iComboProp3, this.iTxtM3);
        this.CalcUserProp(this.iComboProp3, this.iTxtR3, this.iTxtM3, this.iTxtA3);
        this.CalcUserRule();
    }

    private void iTxtM2_KeyDown(object sender, KeyEventArgs e)
    {
        TextBox textBox = sender as TextBox;
        iKeyFilter.FilterDecimalPointKeys(textBox, e);
    }

    /// <summary>
    /// Each multiplier and addition box recomputes only its own row's result and then reselects
    /// itself so focus stays in the box being edited.
    /// </summary>
    private void iTxtM2_TextChanged(object sender, EventArgs e)
    {
        this.CalcUserProp(this.iComboProp2, this.iTxtR2, this.iTxtM2, this.iTxtA2);
        this.iTxtM2.Select();
    }

    private void iTxtA2_KeyDown(object sender, KeyEventArgs e)
    {
        TextBox textBox = sender as TextBox;
        iKeyFilter.FilterIntegerKeys(textBox, e);
    }

    private void iTxtA2_TextChanged(object sender, EventArgs e)
    {
        this.CalcUserProp(this.iComboProp2, this.iTxtR2, this.iTxtM2, this.iTxtA2);
        this.iTxtA2.Select();
    }

    private void iTxtM3_KeyDown(object sender, KeyEventArgs e)
    {
        TextBox textBox = sender as TextBox;
        iKeyFilter.FilterDecimalPointKeys(textBox, e);
    }

    private void iTxtM3_TextChanged(object sender, EventArgs e)
    {
        this.CalcUserProp(this.iComboProp3, this.iTxtR3, this.iTxtM3, this.iTxtA3);
        this.iTxtM3.Select();
    }

    private void iTxtA3_KeyDown(object sender, KeyEventArgs e)
    {
        TextBox textBox = sender as TextBox;
        iKeyFilter.FilterIntegerKeys(textBox, e);
    }

    private void iTxtA3_TextChanged(object sender, EventArgs e)
    {
        this.CalcUserProp(this.iComboProp3, this.iTxtR3, this.iTxtM3, this.iTxtA3);
        this.iTxtA3.Select();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the controls. Both panels get the same size, with the two-parameter
    /// panel hidden and placed right of the client area until the constructor moves it. OK and
    /// Default carry DialogResult.OK and Cancel carries DialogResult.Cancel, so each closes the
    /// dialog unless a handler resets the form's result to None. Load is wired here and runs the
    /// first panel setup.
    /// </summary>
    private void InitializeComponent()
    {
        this.ibLblEquip = new Label();
        this.iTxtFamily = new Label();
        this.iLblType = new Label();
        this.iLblSymbol = new Label();
        this.iTxtType = new Label();
        this.iTxtSymbol = new Label();
        this.iRadProp = new RadioButton();
        this.iComboProp = new ComboBox();
        this.iTxtResult = new TextBox();
        this.iLblUnit = new Label();
        this.iLblUnitValue = new Label();
        this.iLblDivers = new Label();
        this.iLblProp = new Label();
        this.iPanUseVar = new GroupBox();
        this.iLblEquals = new Label();
        this.iLblTimes = new Label();
        this.iLblPlus = new Label();
        this.iTxtAdd = new TextBox();
        this.iTxtMult = new TextBox();
        this.iTxtValue = new TextBox();
        this.iRadUse = new RadioButton();
        this.iButtonOK = new Button();
        this.iButtonCancel = new Button();
        this.iPanUseProp = new GroupBox();
        this.iLblEquals3 = new Label();
        this.iLblEquals2 = new Label();
        this.iTxtValue1 = new TextBox();
        this.iTxtR3 = new TextBox();
        this.iLblPlus3 = new Label();
        this.iLblPlus2 = new Label();
        this.iLblTimes3 = new Label();
        this.iLblTimes2 = new Label();
        this.iTxtA3 = new TextBox();
        this.iTxtA2 = new TextBox();
        this.iTxtR2 = new TextBox();
        this.iLblProp2 = new Label();
        this.iTxtM3 = new TextBox();
        this.iTxtM2 = new TextBox();
        this.iComboProp3 = new ComboBox();
        this.iComboProp2 = new ComboBox();
        this.iRadUse2 = new RadioButton();
        this.iRadProp2 = new RadioButton();
        this.iCheckNeverAsk = new CheckBox();
        this.iTxtDivers = new TextBox();
        this.iTxtUnit = new TextBox();
        this.iTxtUnitValue = new TextBox();
        this.iGroupInfo = new GroupBox();
        this.grpAssign = new GroupBox();
        this.iButtonDefault = new Button();
        this.iPanUseVar.SuspendLayout();
        this.iPanUseProp.SuspendLayout();
        this.iGroupInfo.SuspendLayout();
        this.grpAssign.SuspendLayout();
        this.SuspendLayout();
        // 
        // ibLblEquip
        // 
        this.ibLblEquip.AutoSize = true;
        this.ibLblEquip.Location = new Point(20, 25);
        this.ibLblEquip.Name = StringTable.ra(-1999529567);
        this.ibLblEquip.Size = new Size(39, 13);
        this.ibLblEquip.TabIndex = 0;
        this.ibLblEquip.Text = StringTable.ra(-1999529544);
        // 
        // iTxtFamily
        // 
        this.iTxtFamily.AutoSize = true;
        this.iTxtFamily.Font = new Font(StringTable.ra(-1999520794), 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
        this.iTxtFamily.Location = new Point(105, 25);
        this.iTxtFamily.Name = StringTable.ra(-1999529654);
        this.iTxtFamily.Size = new Size(112, 13);
        this.iTxtFamily.TabIndex = 0;
        this.iTxtFamily.Text = StringTable.ra(-1999529622);
        // 
        // iLblType
        // 
        this.iLblType.AutoSize = true;
        this.iLblType.Location = new Point(20, 50);
        this.iLblType.Name = StringTable.ra(-1999529726);
        this.iLblType.Size = new Size(30, 13);
        this.iLblType.TabIndex = 0;
        this.iLblType.Text = StringTable.ra(-1999529710);
        // 
        // iLblSymbol
        // 
        this.iLblSymbol.AutoSize = true;
        this.iLblSymbol.Location = new Point(20, 76);
        this.iLblSymbol.Name = StringTable.ra(-1999529698);
        this.iLblSymbol.Size = new Size(56, 13);
        this.iLblSymbol.TabIndex = 0;
        this.iLblSymbol.Text = StringTable.ra(-1999529678);
        // 
        // iTxtType
        // 
        this.iTxtType.AutoSize = true;
        this.iTxtType.Font = new Font(StringTable.ra(-1999520794), 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
        this.iTxtType.Location = new Point(105, 50);
        this.iTxtType.Name = StringTable.ra(-1999529789);
        this.iTxtType.Size = new Size(31, 13);
        this.iTxtType.TabIndex = 0;
        this.iTxtType.Text = StringTable.ra(-1999531269);
        // 
        // iTxtSymbol
        // 
        this.iTxtSymbol.AutoSize = true;
        this.iTxtSymbol.Location = new Point(105, 77);
        this.iTxtSymbol.Name = StringTable.ra(-1999529772);
        this.iTxtSymbol.Size = new Size(53, 13);
        this.iTxtSymbol.TabIndex = 0;
        this.iTxtSymbol.Text = StringTable.ra(-1999528628);
        // 
        // iRadProp
        // 
        this.iRadProp.AutoSize = true;
        this.iRadProp.Location = new Point(23, 65);
        this.iRadProp.Name = StringTable.ra(-1999529747);
        this.iRadProp.Size = new Size(142, 17);
        this.iRadProp.TabIndex = 2;
        this.iRadProp.Text = StringTable.ra(-1999529855);
        this.iRadProp.UseVisualStyleBackColor = true;
        // 
        // iComboProp
        // 
        this.iComboProp.DropDownStyle = ComboBoxStyle.DropDownList;
        this.iComboProp.FormattingEnabled = true;
        this.iComboProp.Location = new Point(40, 88);
        this.iComboProp.Name = StringTable.ra(-1999529823);
        this.iComboProp.Size = new Size(266, 21);
        this.iComboProp.TabIndex = 3;
        this.iComboProp.SelectedIndexChanged += new EventHandler(this.iComboProp_SelectedIndexChanged);
        this.iComboProp.MouseClick += new MouseEventHandler(this.iComboProp_MouseClick);
        // 
        // iTxtResult
        // 
        this.iTxtResult.Location = new Point(433, 89);
        this.iTxtResult.Name = StringTable.ra(-1999529793);
        this.iTxtResult.ReadOnly = true;
        this.iTxtResult.Size = new Size(68, 20);
        this.iTxtResult.TabIndex = 6;
        // 
        // iLblUnit
        // 
        this.iLblUnit.AutoSize = true;
        this.iLblUnit.Location = new Point(32, 51);
        this.iLblUnit.Name = StringTable.ra(-1999529897);
        this.iLblUnit.Size = new Size(15, 13);
        this.iLblUnit.TabIndex = 5;
        this.iLblUnit.Text = StringTable.ra(-1999527527);
        // 
        // iLblUnitValue
        // 
        this.iLblUnitValue.AutoSize = true;
        this.iLblUnitValue.Location = new Point(32, 25);
        this.iLblUnitValue.Name = StringTable.ra(-1999529888);
        this.iLblUnitValue.Size = new Size(17, 13);
        this.iLblUnitValue.TabIndex = 5;
        this.iLblUnitValue.Text = StringTable.ra(-1999527519);
        // 
        // iLblDivers
        // 
        this.iLblDivers.AutoSize = true;
        this.iLblDivers.Location = new Point(32, 76);
        this.iLblDivers.Name = StringTable.ra(-1999529870);
        this.iLblDivers.Size = new Size(21, 13);
        this.iLblDivers.TabIndex = 5;
        this.iLblDivers.Text = StringTable.ra(-1999527497);
        // 
        // iLblProp
        // 
        this.iLblProp.AutoSize = true;
        this.iLblProp.Location = new Point(6, 16);
        this.iLblProp.Name = StringTable.ra(-1999529860);
        this.iLblProp.Size = new Size(106, 13);
        this.iLblProp.TabIndex = 3;
        this.iLblProp.Text = StringTable.ra(-1999529954);
        // 
        // iPanUseVar
        // 
        this.iPanUseVar.Controls.Add(this.iLblEquals);
        this.iPanUseVar.Controls.Add(this.iLblTimes);
        this.iPanUseVar.Controls.Add(this.iLblPlus);
        this.iPanUseVar.Controls.Add(this.iTxtAdd);
        this.iPanUseVar.Controls.Add(this.iTxtMult);
        this.iPanUseVar.Controls.Add(this.iTxtValue);
        this.iPanUseVar.Controls.Add(this.iTxtResult);
        this.iPanUseVar.Controls.Add(this.iLblProp);
        this.iPanUseVar.Controls.Add(this.iComboProp);
        this.iPanUseVar.Controls.Add(this.iRadUse);
        this.iPanUseVar.Controls.Add(this.iRadProp);
        this.iPanUseVar.Location = new Point(11, 123);
        this.iPanUseVar.Name = StringTable.ra(-1999529926);
        this.iPanUseVar.Size = new Size(518, 153);
        this.iPanUseVar.TabIndex = 6;
        this.iPanUseVar.TabStop = false;
        // 
        // iLblEquals
        // 
        this.iLblEquals.AutoSize = true;
        this.iLblEquals.Location = new Point(412, 91);
        this.iLblEquals.Name = StringTable.ra(-1999529014);
        this.iLblEquals.Size = new Size(13, 13);
        this.iLblEquals.TabIndex = 6;
        this.iLblEquals.Text = StringTable.ra(-1999529001);
        // 
        // iLblTimes
        // 
        this.iLblTimes.AutoSize = true;
        this.iLblTimes.Location = new Point(312, 91);
        this.iLblTimes.Name = StringTable.ra(-1999528993);
        this.iLblTimes.Size = new Size(12, 13);
        this.iLblTimes.TabIndex = 6;
        this.iLblTimes.Text = StringTable.ra(-1999528984);
        // 
        // iLblPlus
        // 
        this.iLblPlus.AutoSize = true;
        this.iLblPlus.Location = new Point(362, 91);
        this.iLblPlus.Name = StringTable.ra(-1999522564);
        this.iLblPlus.Size = new Size(13, 13);
        this.iLblPlus.TabIndex = 6;
        this.iLblPlus.Text = StringTable.ra(-1999528976);
        // 
        // iTxtAdd
        // 
        this.iTxtAdd.Location = new Point(381, 89);
        this.iTxtAdd.Name = StringTable.ra(-1999528968);
        this.iTxtAdd.Size = new Size(27, 20);
        this.iTxtAdd.TabIndex = 5;
        this.iTxtAdd.Text = StringTable.ra(-1999529070);
        this.iTxtAdd.TextAlign = HorizontalAlignment.Center;
        this.iTxtAdd.MouseClick += new MouseEventHandler(this.iTxtAdd_MouseClick);
        this.iTxtAdd.TextChanged += new EventHandler(this.iTxtAdd_TextChanged);
        this.iTxtAdd.KeyDown += new KeyEventHandler(this.iTxtAdd_KeyDown);
        // 
        // iTxtMult
        // 
        this.iTxtMult.Location = new Point(329, 89);
        this.iTxtMult.Name = StringTable.ra(-1999529062);
        this.iTxtMult.Size = new Size(27, 20);
        this.iTxtMult.TabIndex = 4;
        this.iTxtMult.Text = StringTable.ra(-1999527963);
        this.iTxtMult.TextAlign = HorizontalAlignment.Center;
        this.iTxtMult.MouseClick += new MouseEventHandler(this.iTxtMult_MouseClick);
        this.iTxtMult.TextChanged += new EventHandler(this.iTxtMult_TextChanged);
        this.iTxtMult.KeyDown += new KeyEventHandler(this.iTxtMult_KeyDown);
        // 
        // iTxtValue
        // 
        this.iTxtValue.Location = new Point(433, 40);
        this.iTxtValue.Name = StringTable.ra(-1999529038);
        this.iTxtValue.Size = new Size(68, 20);
        this.iTxtValue.TabIndex = 1;
        this.iTxtValue.MouseClick += new MouseEventHandler(this.iTxtValue_MouseClick);
        this.iTxtValue.TextChanged += new EventHandler(this.iTxtValue_TextChanged);
        this.iTxtValue.KeyDown += new KeyEventHandler(this.iTxtValue_KeyDown);
        // 
        // iRadUse
        // 
        this.iRadUse.AutoSize = true;
        this.iRadUse.Checked = true;
        this.iRadUse.Location = new Point(23, 41);
        this.iRadUse.Name = StringTable.ra(-1999529148);
        this.iRadUse.Size = new Size(116, 17);
        this.iRadUse.TabIndex = 0;
        this.iRadUse.TabStop = true;
        this.iRadUse.Text = StringTable.ra(-1999528658);
        this.iRadUse.UseVisualStyleBackColor = true;
        this.iRadUse.CheckedChanged += new EventHandler(this.iRadUse_CheckedChanged);
        // 
        // iButtonOK
        // 
        this.iButtonOK.DialogResult = DialogResult.OK;
        this.iButtonOK.Location = new Point(378, 284);
        this.iButtonOK.Name = StringTable.ra(-1999521756);
        this.iButtonOK.Size = new Size(63, 23);
        this.iButtonOK.TabIndex = 12;
        this.iButtonOK.Text = StringTable.ra(-1999526562);
        this.iButtonOK.UseVisualStyleBackColor = true;
        this.iButtonOK.Click += new EventHandler(this.iButtonOK_Click);
        // 
        // iButtonCancel
        // 
        this.iButtonCancel.DialogResult = DialogResult.Cancel;
        this.iButtonCancel.Location = new Point(449, 284);
        this.iButtonCancel.Name = StringTable.ra(-1999529131);
        this.iButtonCancel.Size = new Size(63, 23);
        this.iButtonCancel.TabIndex = 13;
        this.iButtonCancel.Text = StringTable.ra(-1999526553);
        this.iButtonCancel.UseVisualStyleBackColor = true;
        // 
        // iPanUseProp
        // 
        this.iPanUseProp.Controls.Add(this.iLblEquals3);
        this.iPanUseProp.Controls.Add(this.iLblEquals2);
        this.iPanUseProp.Controls.Add(this.iTxtValue1);
        this.iPanUseProp.Controls.Add(this.iTxtR3);
        this.iPanUseProp.Controls.Add(this.iLblPlus3);
        this.iPanUseProp.Controls.Add(this.iLblPlus2);
        this.iPanUseProp.Controls.Add(this.iLblTimes3);
        this.iPanUseProp.Controls.Add(this.iLblTimes2);
        this.iPanUseProp.Controls.Add(this.iTxtA3);
        this.iPanUseProp.Controls.Add(this.iTxtA2);
        this.iPanUseProp.Controls.Add(this.iTxtR2);
        this.iPanUseProp.Controls.Add(this.iLblProp2);
        this.iPanUseProp.Controls.Add(this.iTxtM3);
        this.iPanUseProp.Controls.Add(this.iTxtM2);
        this.iPanUseProp.Controls.Add(this.iComboProp3);
        this.iPanUseProp.Controls.Add(this.iComboProp2);
        this.iPanUseProp.Controls.Add(this.iRadUse2);
        this.iPanUseProp.Controls.Add(this.iRadProp2);
        this.iPanUseProp.Location = new Point(549, 123);
        this.iPanUseProp.Name = StringTable.ra(-1999529112);
        this.iPanUseProp.Size = new Size(518, 153);
        this.iPanUseProp.TabIndex = 6;
        this.iPanUseProp.TabStop = false;
        this.iPanUseProp.Visible = false;
        // 
        // iLblEquals3
        // 
        this.iLblEquals3.AutoSize = true;
        this.iLblEquals3.Location = new Point(412, 119);
        this.iLblEquals3.Name = StringTable.ra(-1999529096);
        this.iLblEquals3.Size = new Size(13, 13);
        this.iLblEquals3.TabIndex = 6;
        this.iLblEquals3.Text = StringTable.ra(-1999529001);
        // 
        // iLblEquals2
        // 
        this.iLblEquals2.AutoSize = true;
        this.iLblEquals2.Location = new Point(412, 91);
        this.iLblEquals2.Name = StringTable.ra(-1999529211);
        this.iLblEquals2.Size = new Size(13, 13);
        this.iLblEquals2.TabIndex = 6;
        this.iLblEquals2.Text = StringTable.ra(-1999529001);
        // 
        // iTxtValue1
        // 
        this.iTxtValue1.Location = new Point(433, 40);
        this.iTxtValue1.Name = StringTable.ra(-1999529194);
        this.iTxtValue1.Size = new Size(68, 20);
        this.iTxtValue1.TabIndex = 1;
        this.iTxtValue1.MouseClick += new MouseEventHandler(this.iTxtValue1_MouseClick);
        this.iTxtValue1.TextChanged += new EventHandler(this.iTxtValue1_TextChanged);
        this.iTxtValue1.KeyDown += new KeyEventHandler(this.iTxtValue1_KeyDown);
        // 
        // iTxtR3
        // 
        this.iTxtR3.Location = new Point(433, 116);
        this.iTxtR3.Name = StringTable.ra(-1999529170);
        this.iTxtR3.ReadOnly = true;
        this.iTxtR3.Size = new Size(68, 20);
        this.iTxtR3.TabIndex = 10;
        // 
        // iLblPlus3
        // 
        this.iLblPlus3.AutoSize = true;
        this.iLblPlus3.Location = new Point(362, 118);
        this.iLblPlus3.Name = StringTable.ra(-1999529273);
        this.iLblPlus3.Size = new Size(13, 13);
        this.iLblPlus3.TabIndex = 6;
        this.iLblPlus3.Text = StringTable.ra(-1999528976);
        // 
        // iLblPlus2
        // 
        this.iLblPlus2.AutoSize = true;
        this.iLblPlus2.Location = new Point(362, 90);
        this.iLblPlus2.Name = StringTable.ra(-1999529263);
        this.iLblPlus2.Size = new Size(13, 13);
        this.iLblPlus2.TabIndex = 6;
        this.iLblPlus2.Text = StringTable.ra(-1999528976);
        // 
        // iLblTimes3
        // 
        this.iLblTimes3.AutoSize = true;
        this.iLblTimes3.Location = new Point(312, 119);
        this.iLblTimes3.Name = StringTable.ra(-1999529245);
        this.iLblTimes3.Size = new Size(12, 13);
        this.iLblTimes3.TabIndex = 6;
        this.iLblTimes3.Text = StringTable.ra(-1999528984);
        // 
        // iLblTimes2
        // 
        this.iLblTimes2.AutoSize = true;
        this.iLblTimes2.Location = new Point(312, 91);
        this.iLblTimes2.Name = StringTable.ra(-1999529236);
        this.iLblTimes2.Size = new Size(12, 13);
        this.iLblTimes2.TabIndex = 6;
        this.iLblTimes2.Text = StringTable.ra(-1999528984);
        // 
        // iTxtA3
        // 
        this.iTxtA3.Location = new Point(381, 116);
        this.iTxtA3.Name = StringTable.ra(-1999529223);
        this.iTxtA3.Size = new Size(27, 20);
        this.iTxtA3.TabIndex = 8;
        this.iTxtA3.Text = StringTable.ra(-1999529070);
        this.iTxtA3.TextAlign = HorizontalAlignment.Center;
        this.iTxtA3.MouseClick += new MouseEventHandler(this.iTxtA3_MouseClick);
        this.iTxtA3.TextChanged += new EventHandler(this.iTxtA3_TextChanged);
        this.iTxtA3.KeyDown += new KeyEventHandler(this.iTxtA3_KeyDown);
        // 
        // iTxtA2
        // 
        this.iTxtA2.Location = new Point(381, 88);
        this.iTxtA2.Name = StringTable.ra(-1999529328);
        this.iTxtA2.Size = new Size(27, 20);
        this.iTxtA2.TabIndex = 7;
        this.iTxtA2.Text = StringTable.ra(-1999529070);
        this.iTxtA2.TextAlign = HorizontalAlignment.Center;
        this.iTxtA2.MouseClick += new MouseEventHandler(this.iTxtA2_MouseClick);
        this.iTxtA2.TextChanged += new EventHandler(this.iTxtA2_TextChanged);
        this.iTxtA2.KeyDown += new KeyEventHandler(this.iTxtA2_KeyDown);
        // 
        // iTxtR2
        // 
        this.iTxtR2.Location = new Point(433, 88);
        this.iTxtR2.Name = StringTable.ra(-1999529301);
        this.iTxtR2.ReadOnly = true;
        this.iTxtR2.Size = new Size(68, 20);
        this.iTxtR2.TabIndex = 9;
        // 
        // iLblProp2
        // 
        this.iLblProp2.AutoSize = true;
        this.iLblProp2.Location = new Point(6, 16);
        this.iLblProp2.Name = StringTable.ra(-1999529408);
        this.iLblProp2.Size = new Size(81, 13);
        this.iLblProp2.TabIndex = 3;
        this.iLblProp2.Text = StringTable.ra(-1999529376);
        // 
        // iTxtM3
        // 
        this.iTxtM3.Location = new Point(329, 116);
        this.iTxtM3.Name = StringTable.ra(-1999529355);
        this.iTxtM3.Size = new Size(27, 20);
        this.iTxtM3.TabIndex = 6;
        this.iTxtM3.Text = StringTable.ra(-1999527963);
        this.iTxtM3.TextAlign = HorizontalAlignment.Center;
        this.iTxtM3.MouseClick += new MouseEventHandler(this.iTxtM3_MouseClick);
        this.iTxtM3.TextChanged += new EventHandler(this.iTxtM3_TextChanged);
        this.iTxtM3.KeyDown += new KeyEventHandler(this.iTxtM3_KeyDown);
        // 
        // iTxtM2
        // 
        this.iTxtM2.Location = new Point(329, 88);
        this.iTxtM2.Name = StringTable.ra(-1999529454);
        this.iTxtM2.Size = new Size(27, 20);
        this.iTxtM2.TabIndex = 5;
        this.iTxtM2.Text = StringTable.ra(-1999527963);
        this.iTxtM2.TextAlign = HorizontalAlignment.Center;
        this.iTxtM2.MouseClick += new MouseEventHandler(this.iTxtM2_MouseClick);
        this.iTxtM2.TextChanged += new EventHandler(this.iTxtM2_TextChanged);
        this.iTxtM2.KeyDown += new KeyEventHandler(this.iTxtM2_KeyDown);
        // 
        // iComboProp3
        // 
        this.iComboProp3.DropDownStyle = ComboBoxStyle.DropDownList;
        this.iComboProp3.FormattingEnabled = true;
        this.iComboProp3.Location = new Point(40, 116);
        this.iComboProp3.Name = StringTable.ra(-1999529429);
        this.iComboProp3.Size = new Size(266, 21);
        this.iComboProp3.TabIndex = 4;
        this.iComboProp3.SelectedIndexChanged += new EventHandler(this.iComboProp3_SelectedIndexChanged);
        this.iComboProp3.MouseClick += new MouseEventHandler(this.iComboProp3_MouseClick);
        // 
        // iComboProp2
        // 
        this.iComboProp2.DropDownStyle = ComboBoxStyle.DropDownList;
        this.iComboProp2.FormattingEnabled = true;
        this.iComboProp2.ItemHeight = 13;
        this.iComboProp2.Location = new Point(40, 88);
        this.iComboProp2.Name = StringTable.ra(-1999534650);
        this.iComboProp2.Size = new Size(266, 21);
        this.iComboProp2.TabIndex = 3;
        this.iComboProp2.SelectedIndexChanged += new EventHandler(this.iComboProp2_SelectedIndexChanged);
        this.iComboProp2.MouseClick += new MouseEventHandler(this.iComboProp2_MouseClick);
        // 
        // iRadUse2
        // 
        this.iRadUse2.AutoSize = true;
        this.iRadUse2.Checked = true;
        this.iRadUse2.Location = new Point(21, 41);
        this.iRadUse2.Name = StringTable.ra(-1999534627);
        this.iRadUse2.Size = new Size(116, 17);
        this.iRadUse2.TabIndex = 0;
        this.iRadUse2.TabStop = true;
        this.iRadUse2.Text = StringTable.ra(-1999528658);
        this.iRadUse2.UseVisualStyleBackColor = true;
        this.iRadUse2.CheckedChanged += new EventHandler(this.iRadUse2_CheckedChanged);
        // 
        // iRadProp2
        // 
        this.iRadProp2.AutoSize = true;
        this.iRadProp2.Location = new Point(21, 65);
        this.iRadProp2.Name = StringTable.ra(-1999534608);
        this.iRadProp2.Size = new Size(168, 17);
        this.iRadProp2.TabIndex = 2;
        this.iRadProp2.Text = StringTable.ra(-1999534702);
        this.iRadProp2.UseVisualStyleBackColor = true;
        // 
        // iCheckNeverAsk
        // 
        this.iCheckNeverAsk.AutoSize = true;
        this.iCheckNeverAsk.Checked = true;
        this.iCheckNeverAsk.CheckState = CheckState.Checked;
        this.iCheckNeverAsk.Location = new Point(20, 288);
        this.iCheckNeverAsk.Name = StringTable.ra(-1999534665);
        this.iCheckNeverAsk.Size = new Size(169, 17);
        this.iCheckNeverAsk.TabIndex = 11;
        this.iCheckNeverAsk.Text = StringTable.ra(-1999528464);
        this.iCheckNeverAsk.UseVisualStyleBackColor = true;
        this.iCheckNeverAsk.Visible = false;
        // 
        // iTxtDivers
        // 
        this.iTxtDivers.Location = new Point(61, 73);
        this.iTxtDivers.Name = StringTable.ra(-1999534769);
        this.iTxtDivers.ReadOnly = true;
        this.iTxtDivers.Size = new Size(68, 20);
        this.iTxtDivers.TabIndex = 4;
        this.iTxtDivers.TabStop = false;
        // 
        // iTxtUnit
        // 
        this.iTxtUnit.Location = new Point(61, 48);
        this.iTxtUnit.Name = StringTable.ra(-1999534749);
        this.iTxtUnit.ReadOnly = true;
        this.iTxtUnit.Size = new Size(68, 20);
        this.iTxtUnit.TabIndex = 4;
        this.iTxtUnit.TabStop = false;
        // 
        // iTxtUnitValue
        // 
        this.iTxtUnitValue.Location = new Point(61, 22);
        this.iTxtUnitValue.Name = StringTable.ra(-1999534736);
        this.iTxtUnitValue.ReadOnly = true;
        this.iTxtUnitValue.Size = new Size(68, 20);
        this.iTxtUnitValue.TabIndex = 4;
        this.iTxtUnitValue.TabStop = false;
        // 
        // iGroupInfo
        // 
        this.iGroupInfo.Controls.Add(this.iLblDivers);
        this.iGroupInfo.Controls.Add(this.iTxtUnitValue);
        this.iGroupInfo.Controls.Add(this.iTxtUnit);
        this.iGroupInfo.Controls.Add(this.iTxtDivers);
        this.iGroupInfo.Controls.Add(this.iLblUnitValue);
        this.iGroupInfo.Controls.Add(this.iLblUnit);
        this.iGroupInfo.Location = new Point(385, 13);
        this.iGroupInfo.Name = StringTable.ra(-1999534844);
        this.iGroupInfo.Size = new Size(144, 109);
        this.iGroupInfo.TabIndex = 9;
        this.iGroupInfo.TabStop = false;
        this.iGroupInfo.Text = StringTable.ra(-1999528612);
        // 
        // grpAssign
        // 
        this.grpAssign.Controls.Add(this.iTxtFamily);
        this.grpAssign.Controls.Add(this.iTxtSymbol);
        this.grpAssign.Controls.Add(this.iLblSymbol);
        this.grpAssign.Controls.Add(this.iTxtType);
        this.grpAssign.Controls.Add(this.iLblType);
        this.grpAssign.Controls.Add(this.ibLblEquip);
        this.grpAssign.Location = new Point(11, 13);
        this.grpAssign.Name = StringTable.ra(-1999534817);
        this.grpAssign.Size = new Size(368, 109);
        this.grpAssign.TabIndex = 10;
        this.grpAssign.TabStop = false;
        this.grpAssign.Text = StringTable.ra(-1999528522);
        // 
        // iButtonDefault
        // 
        this.iButtonDefault.DialogResult = DialogResult.OK;
        this.iButtonDefault.Location = new Point(307, 284);
        this.iButtonDefault.Name = StringTable.ra(-1999534800);
        this.iButtonDefault.Size = new Size(63, 23);
        this.iButtonDefault.TabIndex = 12;
        this.iButtonDefault.Text = StringTable.ra(-1999522281);
        this.iButtonDefault.UseVisualStyleBackColor = true;
        this.iButtonDefault.Click += new EventHandler(this.iButtonDefault_Click);
        // 
        // AutoFixForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(539, 314);
        this.Controls.Add(this.grpAssign);
        this.Controls.Add(this.iGroupInfo);
        this.Controls.Add(this.iCheckNeverAsk);
        this.Controls.Add(this.iButtonCancel);
        this.Controls.Add(this.iButtonDefault);
        this.Controls.Add(this.iButtonOK);
        this.Controls.Add(this.iPanUseProp);
        this.Controls.Add(this.iPanUseVar);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.Name = StringTable.ra(-1999534901);
        this.Text = StringTable.ra(-1999534884);
        this.Load += new EventHandler(this.AutoFixForm_Load);
        this.iPanUseVar.ResumeLayout(false);
        this.iPanUseVar.PerformLayout();
        this.iPanUseProp.ResumeLayout(false);
        this.iPanUseProp.PerformLayout();
        this.iGroupInfo.ResumeLayout(false);
        this.iGroupInfo.PerformLayout();
        this.grpAssign.ResumeLayout(false);
        this.grpAssign.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
