using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MelteTia.Data;

internal sealed class ParameterSelectorControl : UserControl, IPropertySink
{
    /// <summary>
    /// Udløses, når afkrydsningen ændres
    /// </summary>
    public EventHandler SelectionChanged;
    /// <summary>
    /// Den aktuelle markering
    /// </summary>
    internal ProductSelector CurrentSelection;
    /// <summary>
    /// liste over comboboxes og tekstbokser
    /// </summary>
    internal List<Control> ValueControls;
    internal List<Control> LabelControls;
    /// <summary>
    /// MethodTitle - Tilstand
    /// </summary>
    private string methodTitle;
    /// <summary>
    /// Tilstand 1
    /// </summary>
    private bool defaultState1;
    /// <summary>
    /// Tilstand 2
    /// </summary>
    private bool defaultState2;
    /// <summary>
    /// Tilstand 3
    /// </summary>
    private bool defaultState3;
    /// <summary>
    /// Tilstand 4
    /// </summary>
    private bool defaultState4;
    /// <summary>
    /// Tilstand 5
    /// </summary>
    private bool defaultState5;
    /// <summary>
    /// Inkluderte typeposter
    /// </summary>
    private List<MelteTia.Data.ThicknessTableEx> availableTables;
    /// <summary>
    /// Initialisering i gang
    /// </summary>
    private bool isInitialising;
    /// <summary>
    /// Påkrævet designervariabel.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Checkbox
    /// </summary>
    private CheckBox selectCheckBox;
    /// <summary>
    /// Beskrivelse
    /// </summary>
    private Label descriptionLabel;
    /// <summary>
    /// Etiket1
    /// </summary>
    private Label valueLabel1;
    /// <summary>
    /// Boks1
    /// </summary>
    private ComboBox comboBox1;
    /// <summary>
    /// Titel
    /// </summary>
    private LinkLabel titleLinkLabel;
    /// <summary>
    /// Etiket4
    /// </summary>
    private Label valueLabel4;
    /// <summary>
    /// Boks4
    /// </summary>
    private ComboBox comboBox4;
    /// <summary>
    /// Etiket2
    /// </summary>
    private Label valueLabel2;
    /// <summary>
    /// Etiket5
    /// </summary>
    private Label valueLabel5;
    /// <summary>
    /// Boks2
    /// </summary>
    private ComboBox comboBox2;
    /// <summary>
    /// Boks5
    /// </summary>
    private ComboBox comboBox5;
    /// <summary>
    /// Etiket3
    /// </summary>
    private Label valueLabel3;
    /// <summary>
    /// Boks3
    /// </summary>
    private ComboBox comboBox3;
    private TableLayoutPanel layoutPanel;

    /// <summary>
    /// initialiser komponentklassen
    /// </summary>
    public ParameterSelectorControl()
    {
        this.InitializeComponent();
        // Add all controls.
        this.ValueControls = new List<Control> { this.comboBox1, this.comboBox2, this.comboBox3, this.comboBox4, this.comboBox5 };
        this.LabelControls = new List<Control> { this.valueLabel1, this.valueLabel2, this.valueLabel3, this.valueLabel4, this.valueLabel5 };
        // Remember index and hide controls behind.
        for (int i = 0; i < this.ValueControls.Count; i++)
        {
            Control c = this.ValueControls[i];
            c.Visible = false;
            c.Tag = i;
        }
        // Hide labels behind.
        foreach (Control c in this.LabelControls)
        {
            c.Visible = false;
        }
        this.SubscribeValueControls();
    }

    /// <summary>
    /// MethodTitle - hent-feltet
    /// </summary>
    public string MethodTitle()
    {
        return this.methodTitle;
    }

    /// <summary>
    /// MethodTitle - sæt-feltet
    /// </summary>
    public void SetTitle(string value)
    {
        this.methodTitle = value;
    }

    /// <summary>
    /// MethodTitle - sæt-feltet
    /// </summary>
    [DefaultValue("MethodTitle")]
    [Description("The text displayed as MethodTitle")]
    [Category("Appearance")]
    public string TitleText
    {
        get { return this.titleLinkLabel.Text; }
        set { this.titleLinkLabel.Text = value; }
    }

    /// <summary>
    /// MethodDescription - sæt-feltet
    /// </summary>
    [DefaultValue("MethodDescription")]
    [Description("The text displayed as MethodDescription")]
    [Category("Appearance")]
    public string DescriptionText
    {
        get { return this.descriptionLabel.Text; }
        set { this.descriptionLabel.Text = value; }
    }

    /// <summary>
    /// Checked - hent-feltet
    /// </summary>
    public bool IsChecked()
    {
        return this.selectCheckBox.Checked;
    }

    /// <summary>
    /// Checked - sæt-feltet
    /// </summary>
    public void SetFlag(bool value)
    {
        this.selectCheckBox.Checked = value;
    }

    /// <summary>
    /// ExtraHeight – sæt-feltet
    /// </summary>
    /// <returns>Ekstra højde</returns>
    public int AdjustHeight()
    {
        int heigth = this.descriptionLabel.Height;
        this.layoutPanel.Height += heigth - 32;
        return this.layoutPanel.Height;
    }

    /// <summary>
    /// Målefelt
    /// </summary>
    /// <returns>Størrelse målt</returns>
    public Size MeasureDescription()
    {
        return TextRenderer.MeasureText(this.descriptionLabel.Text, this.descriptionLabel.Font, Size.Empty, TextFormatFlags.TextBoxControl);
    }

    /// <summary>
    /// Hændelseshåndtering - kontrol indlæst
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Begivenhedsargument</param>
    private void OnControlLoad(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Hændelseshåndtering - afkrydsning ændret
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Begivenhedsargument</param>
    private void OnCheckedChanged(object sender, EventArgs e)
    {
        if (this.selectCheckBox.Checked)
        {
            this.BackColor = SystemColors.Highlight;
            this.ForeColor = SystemColors.HighlightText;
        }
        else
        {
            this.BackColor = SystemColors.Control;
            this.ForeColor = SystemColors.WindowText;
        }
        this.SelectionChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Hændelseshåndtering - tekst ændret
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Begivenhedsargument</param>
    private void OnValueTextChanged(object sender, EventArgs e)
    {
        if (this.isInitialising)
        {
            return;
        }

        if (this.CurrentSelection == null)
        {
            return;
        }

        if (!(sender is TextBox txb))
        {
            return;
        }

        if (txb.Text != null)
        {
            this.UpdateDependentValues(txb);
        }
    }

    /// <summary>
    /// Hændelseshåndtering - Kombiner markeringsindeks ændret
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Begivenhedsargument</param>
    private void OnValueSelectedIndexChanged(object sender, EventArgs e)
    {
        if (this.isInitialising)
        {
            return;
        }

        if (this.CurrentSelection == null)
        {
            return;
        }

        if (!(sender is ComboBox cmb))
        {
            return;
        }

        if (cmb.SelectedItem != null)
        {
            this.UpdateDependentValues(cmb);
        }
    }

    /// <summary>
    /// Tekst - hent-feltet
    /// </summary>
    public string FirstLabelText()
    {
        return this.LabelControls[0].Text;
    }

    /// <summary>
    /// Tekst - sæt-feltet
    /// </summary>
    public void SetLabel(string value)
    {
        this.LabelControls[0].Text = value;
    }

    /// <summary>
    /// Synlig - hent-feltet
    /// </summary>
    public bool FirstLabelVisible()
    {
        return this.LabelControls[0].Visible;
    }

    /// <summary>
    /// Synlig - sæt-feltet
    /// </summary>
    public void SetVisible(bool value)
    {
        this.SetRowVisible(0, value);
    }

    /// <summary>
    /// Tekst - hent-feltet
    /// </summary>
    public string SecondLabelText()
    {
        return this.LabelControls[1].Text;
    }

    /// <summary>
    /// Tekst - sæt-feltet
    /// </summary>
    public void SetTooltip(string value)
    {
        this.LabelControls[1].Text = value;
    }

    /// <summary>
    /// Synlig - sæt-feltet
    /// </summary>
    public bool SecondLabelVisible
    {
        get { return this.LabelControls[1].Visible; }
        set
        {
            this.SetRowVisible(1, value);
        }
    }

    /// <summary>
    /// Tekst - hent-feltet
    /// </summary>
    public string ThirdLabelText()
    {
        return this.LabelControls[2].Text;
    }

    /// <summary>
    /// Tekst - sæt-feltet
    /// </summary>
    public void SetText(string value)
    {
        this.LabelControls[2].Text = value;
    }

    /// <summary>
    /// Synlig - hent-feltet
    /// </summary>
    public bool ThirdLabelVisible()
    {
        return this.LabelControls[2].Visible;
    }

    /// <summary>
    /// Synlig - sæt-feltet
    /// </summary>
    public void SetHint(bool value)
    {
        this.SetRowVisible(2, value);
    }

    /// <summary>
    /// Tekst - hent-feltet
    /// </summary>
    public string FourthLabelText()
    {
        return this.LabelControls[3].Text;
    }

    /// <summary>
    /// Tekst - sæt-feltet
    /// </summary>
    public void SetName(string value)
    {
        this.LabelControls[3].Text = value;
    }

    /// <summary>
    /// Synlig - sæt-feltet
    /// </summary>
    public bool FourthLabelVisible
    {
        get { return this.LabelControls[3].Visible; }
        set
        {
            this.SetRowVisible(3, value);
        }
    }

    /// <summary>
    /// Tekst - sæt-feltet
    /// </summary>
    public string Caption
    {
        get { return this.LabelControls[4].Text; }
        set
        {
            this.LabelControls[4].Text = value;
        }
    }

    /// <summary>
    /// Synlig - hent-feltet
    /// </summary>
    public bool FifthLabelVisible()
    {
        return this.LabelControls[4].Visible;
    }

    /// <summary>
    /// Synlig - sæt-feltet
    /// </summary>
    public void SetDescription(bool value)
    {
        this.SetRowVisible(4, value);
    }

    /// <summary>
    /// Tekstprop - sæt-feltet
    /// </summary>
    /// <param name="index">Indeks</param>
    /// <param name="visible">Sand, hvis synlig</param>
    private void SetRowVisible(int index, bool visible)
    {
        if (this.LabelControls[index].Visible != visible)
        {
            this.LabelControls[index].Visible = visible;
            this.ValueControls[index].Visible = visible;
        }
    }

    /// <summary>
    /// Indstilling af tekst eller elementer
    /// </summary>
    /// <param name="text">Tekst</param>
    /// <param name="ctrl">Kontrol</param>
    /// <param name="delimiter">Afgrænser</param>
    private static void SetControlText(string text, Control ctrl, string delimiter)
    {
        // tjek comboboksen først.
        if (ctrl is ComboBox cmb)
        {
            string[] itemsarr = text.Split(new string[] { delimiter }, StringSplitOptions.None);
            cmb.Items.Clear();
            foreach (string item in itemsarr)
            {
                cmb.Items.Add(item);
            }
            if (itemsarr.Length != 0)
            {
                cmb.SelectedIndex = 0;
            }
            return;
        }
        // tjek tekstboksen næste.
        if (ctrl is TextBox txb)
        {
            string[] itemsarr = text.Split(new string[] { delimiter }, StringSplitOptions.None);
            if (itemsarr.Length > 1)
            {
                txb.Text = text;
                return;
            }
            if (itemsarr.Length != 0)
            {
                txb.Text = itemsarr[0];
                return;
            }
            txb.Text = string.Empty;
        }
    }

    /// <summary>
    /// Oplæs posten
    /// </summary>
    /// <param name="selector">Markeringen</param>
    internal void LoadSelection(ProductSelector selector)
    {
        this.CurrentSelection = selector;
        ParameterSelectorControl.ApplySelection(selector, this);
    }

    /// <summary>
    /// Oplæs posten
    /// </summary>
    /// <param name="selector">Markeringen</param>
    /// <param name="control">Trinnet</param>
    private static void ApplySelection(ProductSelector selector, ParameterSelectorControl control)
    {
        // ingen gode data - forlad og vis ingen udvikling i tilstanden.
        if (selector.ParameterNames == null)
        {
            return;
        }

        if (selector.ParameterNames.Length > 0)
        {
            int index = 0;
            control.SetLabel(selector.ParameterNames[index]);
            control.FirstValue = (string)selector.ColumnValues[index];
            control.SetFlag((object)selector.Values[index]);
            control.SetVisible(true);
            control.SetTitle(selector.NumericFlags[index]);
            if (selector.ParameterNames.Length > 1)
            {
                index = 1;
                control.SetTooltip(selector.ParameterNames[index]);
                control.SetHint((string)selector.ColumnValues[index]);
                control.SetTitle((object)selector.Values[index]);
                control.SecondLabelVisible = true;
                control.SetLabel(selector.NumericFlags[index]);
                if (selector.ParameterNames.Length > 2)
                {
                    index = 2;
                    control.SetText(selector.ParameterNames[index]);
                    control.ThirdValue = (string)selector.ColumnValues[index];
                    control.SetVisible((object)selector.Values[index]);
                    control.SetHint(true);
                    control.SetTooltip(selector.NumericFlags[index]);
                    if (selector.ParameterNames.Length > 3)
                    {
                        index = 3;
                        control.SetName(selector.ParameterNames[index]);
                        control.SetDescription((string)selector.ColumnValues[index]);
                        control.SetLabel((object)selector.Values[index]);
                        control.FourthLabelVisible = true;
                        control.SetText(selector.NumericFlags[index]);
                        if (selector.ParameterNames.Length > 4)
                        {
                            index = 4;
                            control.Caption = selector.ParameterNames[index];
                            control.Heading = (string)selector.ColumnValues[index];
                            control.DefaultObject5 = (object)selector.Values[index];
                            control.SetDescription(true);
                            control.SetName(selector.NumericFlags[index]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hent tekst eller elementer
    /// </summary>
    /// <param name="ctrl">Kontrol</param>
    /// <param name="delimiter">Afgrænser</param>
    /// <returns>Hvis kontrolelementet er af typen ComboBox, returneres alle elementer samlet med afgrænseren. Hvis kontrolelementet er af typen TextBox, returneres teksten i tekstboksen. I andre tilfælde returneres teksten i kontrolelementet som den er.</returns>
    private static string GetControlText(Control ctrl, string delimiter)
    {
        if (ctrl is ComboBox)
        {
            ComboBox cmb = ctrl as ComboBox;
            StringBuilder sb = new StringBuilder();
            foreach (object item in cmb.Items)
            {
                sb.Append(item.ToString());
                sb.Append(delimiter);
            }
            string conc = sb.ToString();
            if (conc.Length < delimiter.Length)
            {
                return conc;
            }
            return conc.Substring(0, conc.Length - delimiter.Length);
        }
        else if (ctrl is TextBox)
        {
            return (ctrl as TextBox).Text;
        }
        return ctrl.Text;
    }

    /// <summary>
    /// Text1 - sæt-feltet
    /// </summary>
    public string FirstValue
    {
        get { return ParameterSelectorControl.GetControlText(this.ValueControls[0], MelteTia.Names.ParWizDelimeter1); }
        set { ParameterSelectorControl.SetControlText(value, this.ValueControls[0], MelteTia.Names.ParWizDelimeter1); }
    }

    /// <summary>
    /// Text2 - hent-feltet
    /// </summary>
    public string SecondValue()
    {
        return ParameterSelectorControl.GetControlText(this.ValueControls[1], MelteTia.Names.ParWizDelimeter1);
    }

    /// <summary>
    /// Text2 - sæt-feltet
    /// </summary>
    public void SetHint(string value)
    {
        ParameterSelectorControl.SetControlText(value, this.ValueControls[1], MelteTia.Names.ParWizDelimeter1);
    }

    /// <summary>
    /// Text3 - sæt-feltet
    /// </summary>
    public string ThirdValue
    {
        get { return ParameterSelectorControl.GetControlText(this.ValueControls[2], MelteTia.Names.ParWizDelimeter1); }
        set { ParameterSelectorControl.SetControlText(value, this.ValueControls[2], MelteTia.Names.ParWizDelimeter1); }
    }

    /// <summary>
    /// Text4 - hent-feltet
    /// </summary>
    public string FourthValue()
    {
        return ParameterSelectorControl.GetControlText(this.ValueControls[3], MelteTia.Names.ParWizDelimeter1);
    }

    /// <summary>
    /// Text4 - sæt-feltet
    /// </summary>
    public void SetDescription(string value)
    {
        ParameterSelectorControl.SetControlText(value, this.ValueControls[3], MelteTia.Names.ParWizDelimeter1);
    }

    /// <summary>
    /// Text5 - sæt-feltet
    /// </summary>
    public string Heading
    {
        get { return ParameterSelectorControl.GetControlText(this.ValueControls[4], MelteTia.Names.ParWizDelimeter1); }
        set { ParameterSelectorControl.SetControlText(value, this.ValueControls[4], MelteTia.Names.ParWizDelimeter1); }
    }

    /// <summary>
    /// Standardtilstand1 - hent-feltet
    /// </summary>
    public bool FirstRowFlag()
    {
        return this.defaultState1;
    }

    /// <summary>
    /// Standardtilstand1 - sæt-feltet
    /// </summary>
    public void SetTitle(bool value)
    {
        this.defaultState1 = value;
    }

    /// <summary>
    /// Standardtilstand2 - hent-feltet
    /// </summary>
    public bool DefaultState2()
    {
        return this.defaultState2;
    }

    /// <summary>
    /// Standardtilstand2 - sæt-feltet
    /// </summary>
    public void SetLabel(bool value)
    {
        this.defaultState2 = value;
    }

    /// <summary>
    /// Standardtilstand3 - hent-feltet
    /// </summary>
    public bool DefaultState3()
    {
        return this.defaultState3;
    }

    /// <summary>
    /// Standardtilstand3 - sæt-feltet
    /// </summary>
    public void SetTooltip(bool value)
    {
        this.defaultState3 = value;
    }

    /// <summary>
    /// Standardtilstand4 - hent-feltet
    /// </summary>
    public bool FourthRowFlag()
    {
        return this.defaultState4;
    }

    /// <summary>
    /// Standardtilstand4 - sæt-feltet
    /// </summary>
    public void SetText(bool value)
    {
        this.defaultState4 = value;
    }

    /// <summary>
    /// Standardtilstand5 - hent-feltet
    /// </summary>
    public bool FifthRowFlag()
    {
        return this.defaultState5;
    }

    /// <summary>
    /// Standardtilstand5 - sæt-feltet
    /// </summary>
    public void SetName(bool value)
    {
        this.defaultState5 = value;
    }

    /// <summary>
    /// Standardobjekt1 - hent-feltet
    /// </summary>
    public object DefaultObject1()
    {
        return this.GetDefaultObject(0);
    }

    /// <summary>
    /// Standardobjekt1 - sæt-feltet
    /// </summary>
    public void SetFlag(object value)
    {
        this.SetDefaultObject(0, value);
    }

    /// <summary>
    /// Standardobjekt2 - hent-feltet
    /// </summary>
    public object DefaultObject2()
    {
        return this.GetDefaultObject(1);
    }

    /// <summary>
    /// Standardobjekt2 - sæt-feltet
    /// </summary>
    public void SetTitle(object value)
    {
        this.SetDefaultObject(1, value);
    }

    /// <summary>
    /// Standardobjekt3 - hent-feltet
    /// </summary>
    public object DefaultObject3()
    {
        return this.GetDefaultObject(2);
    }

    /// <summary>
    /// Standardobjekt3 - sæt-feltet
    /// </summary>
    public void SetVisible(object value)
    {
        this.SetDefaultObject(2, value);
    }

    /// <summary>
    /// Standardobjekt4 - hent-feltet
    /// </summary>
    public object DefaultObject4()
    {
        return this.GetDefaultObject(3);
    }

    /// <summary>
    /// Standardobjekt4 - sæt-feltet
    /// </summary>
    public void SetLabel(object value)
    {
        this.SetDefaultObject(3, value);
    }

    /// <summary>
    /// Standardobjekt5 - sæt-feltet
    /// </summary>
    public object DefaultObject5
    {
        get { return this.GetDefaultObject(4); }
        set { this.SetDefaultObject(4, value); }
    }

    /// <summary>
    /// Hent standardobjektet - Indstillet objekt
    /// </summary>
    /// <param name="index">Type</param>
    /// <returns>Hent indstilling</returns>
    private object GetDefaultObject(int index)
    {
        if (this.ValueControls[index] is ComboBox)
        {
            return (this.ValueControls[index] as ComboBox).SelectedItem;
        }
        else if (this.ValueControls[index] is TextBox)
        {
            return (this.ValueControls[index] as TextBox).Text;
        }
        return this.ValueControls[index].Text;
    }

    /// <summary>
    /// Standard - Indstilling af standardobjektet
    /// </summary>
    /// <param name="index">Type</param>
    /// <param name="value">Værdi</param>
    private void SetDefaultObject(int index, object value)
    {
        if (this.ValueControls[index] is ComboBox)
        {
            (this.ValueControls[index] as ComboBox).SelectedItem = value;
        }
        if (this.ValueControls[index] is TextBox)
        {
            (this.ValueControls[index] as TextBox).Text = value.ToString();
        }
    }

    private void SubscribeValueControls()
    {
        for (int i = 0; i < this.ValueControls.Count; i++)
        {
            if (this.ValueControls[i] is ComboBox)
            {
                (this.ValueControls[i] as ComboBox).SelectedIndexChanged += this.OnValueSelectedIndexChanged;
            }
            else if (this.ValueControls[i] is TextBox)
            {
                (this.ValueControls[i] as TextBox).TextChanged += this.OnValueTextChanged;
            }
        }
    }

    private void UpdateDependentValues(Control ctrl)
    {
        CultureInfo debugCulture = CultureInfo.InvariantCulture;
        int index = this.GetControlIndex(ctrl);
        int count = this.CurrentSelection.ParameterNames.Length;
        for (int i = 0; i <= index; i++)
        {
            string label = this.CurrentSelection.ColumnHeaders[i];
            int pIndex = (this.availableTables == null || this.availableTables.Count == 0) ? -1 : this.availableTables[0].vArrayIndexMapByColumnHeader[label];
            string pSelected = this.GetSelectedValue(i)?.ToString();
            if (i == 0)
            {
                List<ThicknessTableEx> result = this.LoadMatchingTables();
                this.availableTables = ParameterSelectorControl.CloneTables(result);
            }
            else if (i < count - 1)
            {
                for (int j = 0; j < this.availableTables.Count; j++)
                {
                    this.availableTables[j].ParDiaSizeArrayEx = this.availableTables[j].ParDiaSizeArrayEx
                        .Where(x => x[pIndex].ToString(debugCulture).Equals(pSelected, StringComparison.CurrentCulture))
                        .ToArray();
                }
            }
            else
            {
                List<string> index2Unique = new List<string>();
                for (int j = 0; j < this.availableTables.Count; j++)
                {
                    string[] localUnique = this.availableTables[j].ParDiaSizeArrayEx
                        .Select(x => x[pIndex].ToString(debugCulture))
                        .Distinct().ToArray();
                    index2Unique.AddRange(localUnique);
                }
                if (this.availableTables[0].parIsNumeric[pIndex])
                {
                    index2Unique.Sort(
                        delegate (string a, string b)
                        {
                            return Convert.ToDouble(a, debugCulture)
                            .CompareTo(Convert.ToDouble(b, debugCulture));
                        }
                        );
                }
                else
                {
                    index2Unique.Sort(StringComparer.CurrentCulture);
                }
                this.isInitialising = true;
                if (this.ValueControls[i] is ComboBox cmb)
                {
                    cmb.Items.Clear();
                    cmb.Items.AddRange(index2Unique.Distinct().ToArray());
                    if (pSelected != null)
                    {
                        ComboBoxHelper.SelectComboItem(cmb, pSelected, null);
                    }
                }
                this.isInitialising = false;
            }
        }
        int indThk = index + 1;
        if (indThk < count && this.availableTables.Count > 0)
        {
            string label = this.CurrentSelection.ColumnHeaders[indThk];
            int pIndex = this.availableTables[0].vArrayIndexMapByColumnHeader[label];
            List<string> index2Unique = new List<string>();
            for (int j = 0; j < this.availableTables.Count; j++)
            {
                string[] localUnique = this.availableTables[j].ParDiaSizeArrayEx
                    .Select(x => x[pIndex].ToString(debugCulture))
                    .Distinct().ToArray();
                index2Unique.AddRange(localUnique);
            }
            if (this.availableTables[0].parIsNumeric[pIndex])
            {
                index2Unique.Sort(
                    delegate (string a, string b)
                    {
                        return Convert.ToDouble(a, debugCulture)
                        .CompareTo(Convert.ToDouble(b, debugCulture));
                    }
                    );
            }
            else
            {
                index2Unique.Sort(StringComparer.CurrentCulture);
            }
            if (this.ValueControls[indThk] is ComboBox cmb)
            {
                string pSelected = cmb.SelectedItem as string;
                cmb.Items.Clear();
                cmb.Items.AddRange(index2Unique.Distinct().ToArray());
                if (pSelected != null)
                {
                    ComboBoxHelper.SelectComboItem(cmb, pSelected, null);
                }
            }
        }
    }

    private static List<ThicknessTableEx> CloneTables(List<ThicknessTableEx> tables)
    {
        List<ThicknessTableEx> result = new List<ThicknessTableEx>();
        for (int i = 0; i < tables.Count; i++)
        {
            result.Add(tables[i].Clone());
        }
        return result;
    }

    private List<ThicknessTableEx> LoadMatchingTables()
    {
        List<ThicknessTableEx> initList = new List<ThicknessTableEx>();
        Dictionary<string, ThicknessTableEx> tablePlayPen = QueryHelpers.ThicknessTablesByName();
        if (tablePlayPen.ContainsKey(this.CurrentSelection.SelectionId))
        {
            initList.Add(tablePlayPen[this.CurrentSelection.SelectionId]);
        }
        else
        {
            foreach (var item in tablePlayPen.Keys)
            {
                if (item.StartsWith(this.CurrentSelection.SelectionId))
                {
                    initList.Add(tablePlayPen[item]);
                }
            }
        }
        return initList;
    }

    private object GetSelectedValue(int index)
    {
        if (this.ValueControls[index] is ComboBox)
        {
            return (this.ValueControls[index] as ComboBox).SelectedItem;
        }
        else if (this.ValueControls[index] is TextBox)
        {
            return this.ValueControls[index].Text;
        }
        return null;
    }

    private int GetControlIndex(Control ctrl)
    {
        return (int)ctrl.Tag;
    }

    /// <summary>
    /// Ryd alle brugte ressourcer.
    /// </summary>
    /// <param name="disposing">Sand, hvis administrerede ressourcer skal frigives.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Komponentdesigner-genereret kode

    /// <summary>
    /// Påkrævet metode til designerunderstøttelse
    /// må ikke ændre indholdet af denne metode med kodeeditoren.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterSelectorControl));
        this.selectCheckBox = new CheckBox();
        this.descriptionLabel = new Label();
        this.valueLabel1 = new Label();
        this.comboBox1 = new ComboBox();
        this.titleLinkLabel = new LinkLabel();
        this.valueLabel4 = new Label();
        this.comboBox4 = new ComboBox();
        this.valueLabel2 = new Label();
        this.valueLabel5 = new Label();
        this.comboBox2 = new ComboBox();
        this.comboBox5 = new ComboBox();
        this.valueLabel3 = new Label();
        this.comboBox3 = new ComboBox();
        this.layoutPanel = new TableLayoutPanel();
        this.layoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // selectCheckBox
        // 
        this.selectCheckBox.AutoSize = true;
        this.selectCheckBox.Location = new System.Drawing.Point(10, 10);
        this.selectCheckBox.Name = MelteTia.Names.ParWizCheckbox;
        this.selectCheckBox.Size = new System.Drawing.Size(15, 14);
        this.selectCheckBox.TabIndex = 0;
        this.selectCheckBox.UseVisualStyleBackColor = true;
        this.selectCheckBox.CheckedChanged += this.OnCheckedChanged;
        // 
        // descriptionLabel
        // 
        this.descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.descriptionLabel.AutoSize = true;
        this.layoutPanel.SetColumnSpan(this.descriptionLabel, 5);
        this.descriptionLabel.Location = new System.Drawing.Point(34, 33);
        this.descriptionLabel.Margin = new Padding(3, 6, 3, 0);
        this.descriptionLabel.Name = MelteTia.Names.ParWizDes;
        this.descriptionLabel.Size = new System.Drawing.Size(714, 26);
        this.descriptionLabel.TabIndex = 2;
        this.descriptionLabel.Text = resources.GetString(MelteTia.Names.ParWizDes1);
        // 
        // valueLabel1
        // 
        this.valueLabel1.AutoSize = true;
        this.valueLabel1.Location = new System.Drawing.Point(34, 69);
        this.valueLabel1.Name = MelteTia.Names.ParWizLbl;
        this.valueLabel1.Size = new System.Drawing.Size(126, 13);
        this.valueLabel1.TabIndex = 3;
        this.valueLabel1.Text = MelteTia.Names.ParWizNotApplicable;
        // 
        // comboBox1
        // 
        this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBox1.FormattingEnabled = true;
        this.comboBox1.Items.AddRange(new object[]
        {
                MelteTia.Names.ParStrNull0,
                MelteTia.Names.ParStrNull1,
                "."
        });
        this.comboBox1.Location = new System.Drawing.Point(34, 86);
        this.comboBox1.Name = MelteTia.Names.ParWizBox;
        this.comboBox1.Size = new System.Drawing.Size(132, 21);
        this.comboBox1.TabIndex = 4;
        // 
        // titleLinkLabel
        // 
        this.titleLinkLabel.AutoSize = true;
        this.layoutPanel.SetColumnSpan(this.titleLinkLabel, 5);
        this.titleLinkLabel.Font = new Font(MelteTia.Names.ParStrMicrosoftSansSerif, 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
        this.titleLinkLabel.LinkArea = new LinkArea(0, 0);
        this.titleLinkLabel.Location = new System.Drawing.Point(34, 11);
        this.titleLinkLabel.Margin = new Padding(3, 4, 3, 0);
        this.titleLinkLabel.Name = MelteTia.Names.ParWizTitle;
        this.titleLinkLabel.Size = new System.Drawing.Size(177, 13);
        this.titleLinkLabel.TabIndex = 5;
        this.titleLinkLabel.Text = MelteTia.Names.ParWizMethodTitle;
        // 
        // valueLabel4
        // 
        this.valueLabel4.AutoSize = true;
        this.valueLabel4.Location = new System.Drawing.Point(457, 69);
        this.valueLabel4.Name = MelteTia.Names.ParWizLbl3;
        this.valueLabel4.Size = new System.Drawing.Size(126, 13);
        this.valueLabel4.TabIndex = 3;
        this.valueLabel4.Text = MelteTia.Names.ParWizNotApplicable;
        this.valueLabel4.Visible = false;
        // 
        // comboBox4
        // 
        this.comboBox4.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBox4.FormattingEnabled = true;
        this.comboBox4.Items.AddRange(new object[]
        {
                MelteTia.Names.ParStrNull0,
                MelteTia.Names.ParStrNull1,
                "."
        });
        this.comboBox4.Location = new System.Drawing.Point(457, 86);
        this.comboBox4.Name = MelteTia.Names.ParWizBox3;
        this.comboBox4.Size = new System.Drawing.Size(132, 21);
        this.comboBox4.TabIndex = 4;
        this.comboBox4.Visible = false;
        // 
        // valueLabel2
        // 
        this.valueLabel2.AutoSize = true;
        this.valueLabel2.Location = new System.Drawing.Point(175, 69);
        this.valueLabel2.Name = MelteTia.Names.ParWizLbl2;
        this.valueLabel2.Size = new System.Drawing.Size(126, 13);
        this.valueLabel2.TabIndex = 3;
        this.valueLabel2.Text = MelteTia.Names.ParWizNotApplicable;
        // 
        // valueLabel5
        // 
        this.valueLabel5.AutoSize = true;
        this.valueLabel5.Location = new System.Drawing.Point(598, 69);
        this.valueLabel5.Name = MelteTia.Names.ParWizLbl5;
        this.valueLabel5.Size = new System.Drawing.Size(126, 13);
        this.valueLabel5.TabIndex = 3;
        this.valueLabel5.Text = MelteTia.Names.ParWizNotApplicable;
        this.valueLabel5.Visible = false;
        // 
        // comboBox2
        // 
        this.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBox2.FormattingEnabled = true;
        this.comboBox2.Items.AddRange(new object[]
        {
                MelteTia.Names.ParStrNull0,
                MelteTia.Names.ParStrNull1,
                "."
        });
        this.comboBox2.Location = new System.Drawing.Point(175, 86);
        this.comboBox2.Name = MelteTia.Names.ParWizBox2;
        this.comboBox2.Size = new System.Drawing.Size(132, 21);
        this.comboBox2.TabIndex = 4;
        // 
        // comboBox5
        // 
        this.comboBox5.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBox5.FormattingEnabled = true;
        this.comboBox5.Items.AddRange(new object[]
        {
                MelteTia.Names.ParStrNull0,
                MelteTia.Names.ParStrNull1,
                "."
        });
        this.comboBox5.Location = new System.Drawing.Point(598, 86);
        this.comboBox5.Name = MelteTia.Names.ParWizBox5;
        this.comboBox5.Size = new System.Drawing.Size(132, 21);
        this.comboBox5.TabIndex = 4;
        this.comboBox5.Visible = false;
        // 
        // valueLabel3
        // 
        this.valueLabel3.AutoSize = true;
        this.valueLabel3.Location = new System.Drawing.Point(316, 69);
        this.valueLabel3.Name = MelteTia.Names.ParWizLbl4;
        this.valueLabel3.Size = new System.Drawing.Size(126, 13);
        this.valueLabel3.TabIndex = 3;
        this.valueLabel3.Text = MelteTia.Names.ParWizNotApplicable;
        // 
        // comboBox3
        // 
        this.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBox3.FormattingEnabled = true;
        this.comboBox3.Items.AddRange(new object[]
        {
                MelteTia.Names.ParStrNull0,
                MelteTia.Names.ParStrNull1,
                "."
        });
        this.comboBox3.Location = new System.Drawing.Point(316, 86);
        this.comboBox3.Name = MelteTia.Names.ParWizBox4;
        this.comboBox3.Size = new System.Drawing.Size(132, 21);
        this.comboBox3.TabIndex = 4;
        // 
        // layoutPanel
        // 
        this.layoutPanel.ColumnCount = 7;
        this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 7F));
        this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24F));
        this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 141F));
        this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 141F));
        this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 141F));
        this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 141F));
        this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 156F));
        this.layoutPanel.Controls.Add(this.selectCheckBox, 1, 1);
        this.layoutPanel.Controls.Add(this.titleLinkLabel, 2, 1);
        this.layoutPanel.Controls.Add(this.comboBox5, 6, 5);
        this.layoutPanel.Controls.Add(this.descriptionLabel, 2, 2);
        this.layoutPanel.Controls.Add(this.comboBox4, 5, 5);
        this.layoutPanel.Controls.Add(this.valueLabel1, 2, 4);
        this.layoutPanel.Controls.Add(this.comboBox3, 4, 5);
        this.layoutPanel.Controls.Add(this.comboBox1, 2, 5);
        this.layoutPanel.Controls.Add(this.comboBox2, 3, 5);
        this.layoutPanel.Controls.Add(this.valueLabel2, 3, 4);
        this.layoutPanel.Controls.Add(this.valueLabel3, 4, 4);
        this.layoutPanel.Controls.Add(this.valueLabel5, 6, 4);
        this.layoutPanel.Controls.Add(this.valueLabel4, 5, 4);
        this.layoutPanel.Location = new System.Drawing.Point(3, 3);
        this.layoutPanel.Margin = new Padding(0, 0, 0, 0);
        this.layoutPanel.Name = MelteTia.Names.ParWizTable;
        this.layoutPanel.RowCount = 7;
        this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 7F));
        this.layoutPanel.RowStyles.Add(new RowStyle());
        this.layoutPanel.RowStyles.Add(new RowStyle());
        this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
        this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 14F));
        this.layoutPanel.RowStyles.Add(new RowStyle());
        this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        this.layoutPanel.Size = new System.Drawing.Size(740, 125);
        this.layoutPanel.TabIndex = 6;
        // 
        // ParameterSelectorControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BackColor = SystemColors.Control;
        this.Controls.Add(this.layoutPanel);
        this.Name = MelteTia.Names.ParWizSType;
        this.Size = new System.Drawing.Size(749, 141);
        this.Load += this.OnControlLoad;
        this.layoutPanel.ResumeLayout(false);
        this.layoutPanel.PerformLayout();
        this.ResumeLayout(false);

    }

    #endregion
}
