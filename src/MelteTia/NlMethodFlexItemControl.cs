/*
 * Presents one method entry as a checkable, highlightable row with a title, a description and up
 * to five parameter dropdowns whose choices narrow each other. SetMethodItem fills the slots from
 * a MethodItem. After that, selection changes pass through guarded change handlers into
 * NonStructureParameterChanged. That method reloads the rows for the entry's KasyoName from
 * GetDiaSizeTable, keeps only rows matching the selected values up to the changed slot, and
 * refills the following slot. Slots are addressed by position in parControlList and
 * parLabelControlList, and each input's Tag holds that position, so the two lists and the Tags
 * must stay in step. Working rows persist in tableRowsClone between changes, and isUpdatingUI
 * keeps refills from re-entering the handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelteTia.Data;
using Symeza;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Drawing;

namespace MelteTia
{
    internal sealed class NlMethodFlexItemControl : UserControl
    {
        /// <summary>
        /// Designer layout: a seven-column table whose columns 2 to 6 hold the parameter labels in
        /// row 4 and the dropdowns in row 5, with the check box, title and description above. The
        /// A/B/C items are placeholders that SetItems clears, and the constructor hides every slot
        /// whatever Visible value is set here.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(NlMethodFlexItemControl));
            this.chkEnabled = new System.Windows.Forms.CheckBox();
            this.lblDesc = new System.Windows.Forms.Label();
            this.lbl1 = new System.Windows.Forms.Label();
            this.cmb0 = new System.Windows.Forms.ComboBox();
            this.lnkLabelEx = new System.Windows.Forms.LinkLabel();
            this.lbl2 = new System.Windows.Forms.Label();
            this.cmb1 = new System.Windows.Forms.ComboBox();
            this.lbl3 = new System.Windows.Forms.Label();
            this.lbl4 = new System.Windows.Forms.Label();
            this.cmb2 = new System.Windows.Forms.ComboBox();
            this.cmb3 = new System.Windows.Forms.ComboBox();
            this.lbl5 = new System.Windows.Forms.Label();
            this.cmb4 = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkEnabled
            // 
            this.chkEnabled.AutoSize = true;
            this.chkEnabled.Location = new System.Drawing.Point(10, 10);
            this.chkEnabled.Name = "chkEnabled";
            this.chkEnabled.Size = new System.Drawing.Size(15, 14);
            this.chkEnabled.TabIndex = 0;
            this.chkEnabled.UseVisualStyleBackColor = true;
            this.chkEnabled.CheckedChanged += new System.EventHandler(this.CheckBoxChanged);
            // 
            // lblDesc
            // 
            this.lblDesc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDesc.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lblDesc, 5);
            this.lblDesc.Location = new System.Drawing.Point(34, 33);
            this.lblDesc.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(714, 26);
            this.lblDesc.TabIndex = 2;
            this.lblDesc.Text = resources.GetString("lblDesc.Text");
            // 
            // lbl1
            // 
            this.lbl1.AutoSize = true;
            this.lbl1.Location = new System.Drawing.Point(34, 69);
            this.lbl1.Name = "lbl1";
            this.lbl1.Size = new System.Drawing.Size(126, 13);
            this.lbl1.TabIndex = 3;
            this.lbl1.Text = "(param1.Description)";
            // 
            // cmb0
            // 
            this.cmb0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb0.FormattingEnabled = true;
            this.cmb0.Items.AddRange(new object[] {
            "A",
            "B",
            "C"});
            this.cmb0.Location = new System.Drawing.Point(34, 86);
            this.cmb0.Name = "cmb0";
            this.cmb0.Size = new System.Drawing.Size(132, 21);
            this.cmb0.TabIndex = 4;
            // 
            // lnkLabelEx
            // 
            this.lnkLabelEx.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.lnkLabelEx, 5);
            this.lnkLabelEx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkLabelEx.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.lnkLabelEx.Location = new System.Drawing.Point(34, 11);
            this.lnkLabelEx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.lnkLabelEx.Name = "lnkLabelEx";
            this.lnkLabelEx.Size = new System.Drawing.Size(177, 13);
            this.lnkLabelEx.TabIndex = 5;
            this.lnkLabelEx.Text = "(MethodItem.KasyoName)";
            // 
            // lbl2
            // 
            this.lbl2.AutoSize = true;
            this.lbl2.Location = new System.Drawing.Point(457, 69);
            this.lbl2.Name = "lbl2";
            this.lbl2.Size = new System.Drawing.Size(126, 13);
            this.lbl2.TabIndex = 3;
            this.lbl2.Text = "(param1.Description)";
            this.lbl2.Visible = false;
            // 
            // cmb1
            // 
            this.cmb1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb1.FormattingEnabled = true;
            this.cmb1.Items.AddRange(new object[] {
            "A",
            "B",
            "C"});
            this.cmb1.Location = new System.Drawing.Point(457, 86);
            this.cmb1.Name = "cmb1";
            this.cmb1.Size = new System.Drawing.Size(132, 21);
            this.cmb1.TabIndex = 4;
            this.cmb1.Visible = false;
            // 
            // lbl3
            // 
            this.lbl3.AutoSize = true;
            this.lbl3.Location = new System.Drawing.Point(175, 69);
            this.lbl3.Name = "lbl3";
            this.lbl3.Size = new System.Drawing.Size(126, 13);
            this.lbl3.TabIndex = 3;
            this.lbl3.Text = "(param1.Description)";
            // 
            // lbl4
            // 
            this.lbl4.AutoSize = true;
            this.lbl4.Location = new System.Drawing.Point(598, 69);
            this.lbl4.Name = "lbl4";
            this.lbl4.Size = new System.Drawing.Size(126, 13);
            this.lbl4.TabIndex = 3;
            this.lbl4.Text = "(param1.Description)";
            this.lbl4.Visible = false;
            // 
            // cmb2
            // 
            this.cmb2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb2.FormattingEnabled = true;
            this.cmb2.Items.AddRange(new object[] {
            "A",
            "B",
            "C"});
            this.cmb2.Location = new System.Drawing.Point(175, 86);
            this.cmb2.Name = "cmb2";
            this.cmb2.Size = new System.Drawing.Size(132, 21);
            this.cmb2.TabIndex = 4;
            // 
            // cmb3
            // 
            this.cmb3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb3.FormattingEnabled = true;
            this.cmb3.Items.AddRange(new object[] {
            "A",
            "B",
            "C"});
            this.cmb3.Location = new System.Drawing.Point(598, 86);
            this.cmb3.Name = "cmb3";
            this.cmb3.Size = new System.Drawing.Size(132, 21);
            this.cmb3.TabIndex = 4;
            this.cmb3.Visible = false;
            // 
            // lbl5
            // 
            this.lbl5.AutoSize = true;
            this.lbl5.Location = new System.Drawing.Point(316, 69);
            this.lbl5.Name = "lbl5";
            this.lbl5.Size = new System.Drawing.Size(126, 13);
            this.lbl5.TabIndex = 3;
            this.lbl5.Text = "(param1.Description)";
            // 
            // cmb4
            // 
            this.cmb4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb4.FormattingEnabled = true;
            this.cmb4.Items.AddRange(new object[] {
            "A",
            "B",
            "C"});
            this.cmb4.Location = new System.Drawing.Point(316, 86);
            this.cmb4.Name = "cmb4";
            this.cmb4.Size = new System.Drawing.Size(132, 21);
            this.cmb4.TabIndex = 4;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 141F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 141F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 141F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 141F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 156F));
            this.tableLayoutPanel1.Controls.Add(this.chkEnabled, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lnkLabelEx, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmb3, 6, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblDesc, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.cmb1, 5, 5);
            this.tableLayoutPanel1.Controls.Add(this.lbl1, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.cmb4, 4, 5);
            this.tableLayoutPanel1.Controls.Add(this.cmb0, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.cmb2, 3, 5);
            this.tableLayoutPanel1.Controls.Add(this.lbl3, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.lbl5, 4, 4);
            this.tableLayoutPanel1.Controls.Add(this.lbl4, 6, 4);
            this.tableLayoutPanel1.Controls.Add(this.lbl2, 5, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(740, 125);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // NlMethodFlexItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "NlMethodFlexItemControl";
            this.Size = new System.Drawing.Size(749, 141);
            this.Load += new System.EventHandler(this.MyLoad);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Raised by CheckBoxChanged after the colours change, with this control as sender; it is a
        /// plain public delegate field, so any holder can assign or replace it.
        /// </summary>
        public EventHandler cbCheckedChanged;

        /// <summary>
        /// Source of parameter names, values and the KasyoName used for table lookups; set by
        /// SetMethodItem, and while it is null the change handlers return without doing anything.
        /// </summary>
        internal MethodItem methodItem;

        /// <summary>
        /// Parameter inputs in on-screen left-to-right order (cmb0, cmb2, cmb4, cmb1, cmb3 sit in
        /// columns 2 to 6); index n here is parameter slot n everywhere in the class.
        /// </summary>
        internal List<Control> parControlList;

        /// <summary>
        /// Labels matched to parControlList by index; their Visible state is what the paramNVisible
        /// getters report.
        /// </summary>
        internal List<Control> parLabelControlList;

        /// <summary>
        /// Backing store for the hiding Text property; nothing displays it.
        /// </summary>
        private string _Text;

        /// <summary>
        /// Stored flags behind the paramNVisibleEnabled properties; nothing in this class reads
        /// them to change a control.
        /// </summary>
        private bool param1EnabledVisible;

        private bool param2EnabledVisible;

        private bool param3EnabledVisible;

        private bool param4EnabledVisible;

        private bool param5EnabledVisible;

        /// <summary>
        /// Working copy of the candidate rows, rebuilt whenever slot 0 is processed and then
        /// narrowed slot by slot; it persists between change events and is read again when the next
        /// slot is refilled.
        /// </summary>
        private List<ThicknessTableEx> tableRowsClone;

        /// <summary>
        /// True while a dropdown is being refilled, so the SelectedIndexChanged raised by
        /// Items.Clear and reselection is ignored instead of recursing into
        /// NonStructureParameterChanged.
        /// </summary>
        private bool isUpdatingUI = false;

        private System.ComponentModel.IContainer components;

        private CheckBox chkEnabled;

        private Label lblDesc;

        private Label lbl1;

        private ComboBox cmb0;

        private LinkLabel lnkLabelEx;

        private Label lbl2;

        private ComboBox cmb1;

        private Label lbl3;

        private Label lbl4;

        private ComboBox cmb2;

        private ComboBox cmb3;

        private Label lbl5;

        private ComboBox cmb4;

        private TableLayoutPanel tableLayoutPanel1;

        public NlMethodFlexItemControl()
        {
            InitializeComponent();
            // Order follows the columns, not the control names, so slot 1 is cmb2 and slot 3 is
            // cmb1.
            parControlList = new List<Control>
            {
                cmb0,
                cmb2,
                cmb4,
                cmb1,
                cmb3
            };
            parLabelControlList = new List<Control>
            {
                lbl1,
                lbl3,
                lbl5,
                lbl2,
                lbl4
            };
            // Every slot starts hidden; the Tag set here is how
            // _get_parControlList_index_from_contorol_name maps a sender back to its slot.
            for (var i = 0 ; i < parControlList.Count ; i++)
            {
                Control conB1 = parControlList[i];
                conB1.Visible = false;
                conB1.Tag = i;
            }
            foreach (Control contB2 in parLabelControlList)
            {
                contB2.Visible = false;
            }
            // Must run after the lists are built, since it subscribes by walking parControlList.
            InitEvent();
        }

        /// <summary>
        /// Hides Control.Text: reads and writes only _Text, so the control's own Text is left
        /// unchanged.
        /// </summary>
        public new string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public string TitleText
        {
            get { return lnkLabelEx.Text; }
            set { lnkLabelEx.Text = value; }
        }

        public string DescText
        {
            get { return lblDesc.Text; }
            set { lblDesc.Text = value; }
        }

        public bool Checked
        {
            get { return chkEnabled.Checked; }
            set { chkEnabled.Checked = value; }
        }

        /// <summary>
        /// Grows or shrinks the table by how far the description label differs from a 32-pixel
        /// baseline; a 58-pixel label adds 26 and turns 125 into 151. The difference is added again
        /// on every call, so calling it twice doubles the adjustment.
        /// </summary>
        public int AdjustHeight()
        {
            int defaultDescHeight = 32;
            int descHeight = lblDesc.Height;
            tableLayoutPanel1.Height += descHeight - defaultDescHeight;
            return tableLayoutPanel1.Height;
        }

        /// <summary>
        /// Measures the description with the label's font and no size constraint, so a caller can
        /// size the control from the text alone.
        /// </summary>
        public System.Drawing.Size MeasureDescText()
        {
            return TextRenderer.MeasureText(lblDesc.Text, lblDesc.Font, System.Drawing.Size.Empty, TextFormatFlags.TextBoxControl);
        }

        private void MyLoad(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Checked rows take the system highlight colours; the colours are set before
        /// cbCheckedChanged fires, so a listener already sees the final look.
        /// </summary>
        private void CheckBoxChanged(object sender, EventArgs e)
        {
            if (chkEnabled.Checked)
            {
                BackColor = SystemColors.Highlight;
                ForeColor = SystemColors.HighlightText;
            }
            else
            {
                BackColor = SystemColors.Control;
                ForeColor = SystemColors.WindowText;
            }
            cbCheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        public string param1Text
        {
            get { return parLabelControlList[0].Text; }
            set { parLabelControlList[0].Text = value; }
        }

        /// <summary>
        /// Reads the label's Visible, which WinForms reports as false while any parent is not
        /// shown, even after it was set to true.
        /// </summary>
        public bool param1Visible
        {
            get { return parLabelControlList[0].Visible; }
            set { SetVisible(0, value); }
        }

        public string param2Text
        {
            get { return parLabelControlList[1].Text; }
            set { parLabelControlList[1].Text = value; }
        }

        public bool param2Visible
        {
            get { return parLabelControlList[1].Visible; }
            set { SetVisible(1, value); }
        }

        public string param3Text
        {
            get { return parLabelControlList[2].Text; }
            set { parLabelControlList[2].Text = value; }
        }

        public bool param3Visible
        {
            get { return parLabelControlList[2].Visible; }
            set { SetVisible(2, value); }
        }

        public string param4Text
        {
            get { return parLabelControlList[3].Text; }
            set { parLabelControlList[3].Text = value; }
        }

        public bool param4Visible
        {
            get { return parLabelControlList[3].Visible; }
            set { SetVisible(3, value); }
        }

        public string param5Text
        {
            get { return parLabelControlList[4].Text; }
            set { parLabelControlList[4].Text = value; }
        }

        public bool param5Visible
        {
            get { return parLabelControlList[4].Visible; }
            set { SetVisible(4, value); }
        }

        /// <summary>
        /// Shows or hides a label and its input together. Both are only touched when the label's
        /// reported Visible differs from b, so a hide request made before the control is shown
        /// changes neither.
        /// </summary>
        private void SetVisible(int i, bool b)
        {
            if (parLabelControlList[i].Visible != b)
            {
                parLabelControlList[i].Visible = b;
                parControlList[i].Visible = b;
            }
        }

        /// <summary>
        /// Splits a on delimiter c and loads the pieces into a dropdown, selecting the first; a
        /// must not be null. Split with StringSplitOptions.None always yields at least one piece,
        /// so an empty string becomes one empty item. Selecting index 0 raises
        /// SelectedIndexChanged, which reaches the change handler once methodItem is set.
        /// </summary>
        private static void SetItems(string a, Control b, string c)
        {
            if (b is ComboBox)
            {
                string[] array = a.Split(new string[1] { c }, StringSplitOptions.None);
                ComboBox comboBox = b as ComboBox;
                comboBox.Items.Clear();
                string[] array2 = array;
                foreach (string item in array2)
                {
                    comboBox.Items.Add(item);
                }
                if (array.Length > 0)
                {
                    comboBox.SelectedIndex = 0;
                }
            }
            else if (b is TextBox)
            {
                string[] array3 = a.Split(new string[1] { c }, StringSplitOptions.None);
                TextBox textBox = b as TextBox;
                // Either way the text box ends up holding a itself: several pieces use the unsplit
                // string, and a single piece equals a.
                if (array3.Length > 1)
                {
                    textBox.Text = a;
                }
                else if (array3.Length != 0)
                {
                    textBox.Text = array3[0];
                }
                else
                {
                    textBox.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Stores the item first, so the selections made while filling already pass the methodItem
        /// check in the change handlers and run the table filtering.
        /// </summary>
        internal void SetMethodItem(MethodItem a)
        {
            methodItem = a;
            SetMethodItem(a, this);
        }

        /// <summary>
        /// Fills slots in order for as many names as KasyoParameterName holds, up to five; names
        /// beyond the fifth are ignored. parameterValList, parameterVal1ComboSelectedIndexValList
        /// and KasyoParameterCheckList need at least as many entries, and each parameterValList
        /// entry must be a string. Per slot it sets the label, then the delimited choices
        /// (selecting the first), then the stored selection, then visibility.
        /// </summary>
        private static void SetMethodItem(MethodItem a, NlMethodFlexItemControl b)
        {
            // A null name array leaves the slots as they are.
            if (a.KasyoParameterName == null)
            {
                return;
            }
            if (a.KasyoParameterName.Length != 0)
            {
                int num = 0;
                b.param1Text = a.KasyoParameterName[num];
                b.param1Enabled = (string)a.parameterValList[num];
                b.param1SelectedIndexEnabled = a.parameterVal1ComboSelectedIndexValList[num];
                b.param1Visible = true;
                b.param1VisibleEnabled = a.KasyoParameterCheckList[num];
                if (a.KasyoParameterName.Length > 1)
                {
                    num = 1;
                    b.param2Text = a.KasyoParameterName[num];
                    b.param2Enabled = (string)a.parameterValList[num];
                    b.param2SelectedIndexEnabled = a.parameterVal1ComboSelectedIndexValList[num];
                    b.param2Visible = true;
                    b.param2VisibleEnabled = a.KasyoParameterCheckList[num];
                    if (a.KasyoParameterName.Length > 2)
                    {
                        num = 2;
                        b.param3Text = a.KasyoParameterName[num];
                        b.param3Enabled = (string)a.parameterValList[num];
                        b.param3SelectedIndexEnabled = a.parameterVal1ComboSelectedIndexValList[num];
                        b.param3Visible = true;
                        b.param3VisibleEnabled = a.KasyoParameterCheckList[num];
                        if (a.KasyoParameterName.Length > 3)
                        {
                            num = 3;
                            b.param4Text = a.KasyoParameterName[num];
                            b.param4Enabled = (string)a.parameterValList[num];
                            b.param4SelectedIndexEnabled = a.parameterVal1ComboSelectedIndexValList[num];
                            b.param4Visible = true;
                            b.param4VisibleEnabled = a.KasyoParameterCheckList[num];
                            if (a.KasyoParameterName.Length > 4)
                            {
                                num = 4;
                                b.param5Text = a.KasyoParameterName[num];
                                b.param5Enabled = (string)a.parameterValList[num];
                                b.param5SelectedIndexEnabled = a.parameterVal1ComboSelectedIndexValList[num];
                                b.param5Visible = true;
                                b.param5VisibleEnabled = a.KasyoParameterCheckList[num];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins a dropdown's items back into one delimited string, the reverse of SetItems: items
        /// A and B with a delimiter of "|" build "A|B|", and the trailing delimiter is cut to give
        /// "A|B". The dropdown must hold at least one item, since with none the Substring length
        /// would be negative.
        /// </summary>
        private static string SplitItems(Control control, string armed_delimiter)
        {
            if (control is ComboBox)
            {
                ComboBox comboBox = control as ComboBox;
                StringBuilder stringBuilder = new StringBuilder();
                foreach (object item in comboBox.Items)
                {
                    stringBuilder.Append(item.ToString());
                    stringBuilder.Append(armed_delimiter);
                }
                string text2 = stringBuilder.ToString();
                return text2.Substring(0, text2.Length - armed_delimiter.Length);
            }
            if (control is TextBox)
            {
                return (control as TextBox).Text;
            }
            return control.Text;
        }

        /// <summary>
        /// Get and set a slot's whole list of choices as one string joined with
        /// Define.NL_METHOD_DELIMITER, not its selection.
        /// </summary>
        public string param1Enabled
        {
            get { return SplitItems(parControlList[0], Define.NL_METHOD_DELIMITER); }
            set { SetItems(value, parControlList[0], Define.NL_METHOD_DELIMITER); }
        }

        public string param2Enabled
        {
            get { return SplitItems(parControlList[1], Define.NL_METHOD_DELIMITER); }
            set { SetItems(value, parControlList[1], Define.NL_METHOD_DELIMITER); }
        }

        public string param3Enabled
        {
            get { return SplitItems(parControlList[2], Define.NL_METHOD_DELIMITER); }
            set { SetItems(value, parControlList[2], Define.NL_METHOD_DELIMITER); }
        }

        public string param4Enabled
        {
            get { return SplitItems(parControlList[3], Define.NL_METHOD_DELIMITER); }
            set { SetItems(value, parControlList[3], Define.NL_METHOD_DELIMITER); }
        }

        public string param5Enabled
        {
            get { return SplitItems(parControlList[4], Define.NL_METHOD_DELIMITER); }
            set { SetItems(value, parControlList[4], Define.NL_METHOD_DELIMITER); }
        }

        /// <summary>
        /// Plain stored flags: setting one changes no control.
        /// </summary>
        public bool param1VisibleEnabled
        {
            get { return param1EnabledVisible; }
            set { param1EnabledVisible = value; }
        }

        public bool param2VisibleEnabled
        {
            get { return param2EnabledVisible; }
            set { param2EnabledVisible = value; }
        }

        public bool param3VisibleEnabled
        {
            get { return param3EnabledVisible; }
            set { param3EnabledVisible = value; }
        }

        public bool param4VisibleEnabled
        {
            get { return param4EnabledVisible; }
            set { param4EnabledVisible = value; }
        }

        public bool param5VisibleEnabled
        {
            get { return param5EnabledVisible; }
            set { param5EnabledVisible = value; }
        }

        /// <summary>
        /// These carry the selected item, or a text box's text, as an object rather than an index.
        /// </summary>
        public object param1SelectedIndexEnabled
        {
            get { return GetParamValue(0); }
            set { SetParamValue(0, value); }
        }

        public object param2SelectedIndexEnabled
        {
            get { return GetParamValue(1); }
            set { SetParamValue(1, value); }
        }

        public object param3SelectedIndexEnabled
        {
            get { return GetParamValue(2); }
            set { SetParamValue(2, value); }
        }

        public object param4SelectedIndexEnabled
        {
            get { return GetParamValue(3); }
            set { SetParamValue(3, value); }
        }

        public object param5SelectedIndexEnabled
        {
            get { return GetParamValue(4); }
            set { SetParamValue(4, value); }
        }

        /// <summary>
        /// Selected item for a dropdown (null when none is selected), text for any other control.
        /// </summary>
        private object GetParamValue(int i)
        {
            if (parControlList[i] is ComboBox)
            {
                return (parControlList[i] as ComboBox).SelectedItem;
            }
            if (parControlList[i] is TextBox)
            {
                return (parControlList[i] as TextBox).Text;
            }
            return parControlList[i].Text;
        }

        /// <summary>
        /// Sets the selection on a dropdown or the text on a text box; other control types are left
        /// unchanged. A changed dropdown selection raises SelectedIndexChanged and the filtering
        /// that follows it.
        /// </summary>
        private void SetParamValue(int i, object value)
        {
            if (parControlList[i] is ComboBox)
            {
                (parControlList[i] as ComboBox).SelectedItem = value;
            }
            if (parControlList[i] is TextBox)
            {
                (parControlList[i] as TextBox).Text = value.ToString();
            }
        }

        /// <summary>
        /// Hooks the handler matching each slot's control type; every slot shares one handler,
        /// which finds its slot from the sender's Tag.
        /// </summary>
        private void InitEvent()
        {
            for (int i = 0 ; i < parControlList.Count ; i++)
            {
                if (parControlList[i] is ComboBox)
                {
                    (parControlList[i] as ComboBox).SelectedIndexChanged += IdComboBox_SelectedIndexChanged;
                }
                else if (parControlList[i] is TextBox)
                {
                    (parControlList[i] as TextBox).TextChanged += IdTextBox_TextChanged;
                }
            }
        }

        private void IdTextBox_TextChanged(object sender, EventArgs e)
        {
            if (isUpdatingUI)
                return;
            if (methodItem == null)
            {
                return;
            }
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            if (tb.Text == null)
            {
                return;
            }
            NonStructureParameterChanged(tb);
        }

        private void IdComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isUpdatingUI)
                return;
            if (methodItem == null)
            {
                return;
            }
            ComboBox cb = sender as ComboBox;
            if (cb == null)
            {
                return;
            }
            // Items.Clear leaves no selection and raises this event; returning here keeps that
            // cleared state out of the filtering.
            if (cb.SelectedItem == null)
            {
                return;
            }
            NonStructureParameterChanged(cb);
        }

        /// <summary>
        /// Cascades one slot change through the table rows. For each slot from 0 up to the changed
        /// one it reads that slot's value. At slot 0 it also reloads and clones the rows. Every
        /// slot before the last then keeps only rows whose column equals its value, while the last
        /// slot instead rebuilds its own choices from the survivors. Then the slot after the
        /// changed one gets the distinct values left in its column. With three parameters and slot
        /// 1 changed, rows are narrowed by slot 0 and slot 1, and slot 2 is refilled.
        /// </summary>
        private void NonStructureParameterChanged(Control inputControl)
        {
            IFormatProvider provider = CultureInfo.InvariantCulture;
            int idx_ctrl = _get_parControlList_index_from_contorol_name(inputControl);
            int _para_count = methodItem.KasyoParameterName.Length;
            // parameterValTxtList gives each slot's column header, which
            // vArrayIndexMapByColumnHeader turns into a position in each row; that position comes
            // from the first table only, so every table loaded for one KasyoName must share the
            // same column layout.
            for (int i = 0 ; i <= idx_ctrl ; i++)
            {
                string current_param_name = methodItem.parameterValTxtList[i];
                int param_index;
                if (tableRowsClone == null || tableRowsClone.Count == 0)
                {
                    param_index = -1;
                }
                else
                {
                    // On the first pass this comes from the previous clone; step 1 looks it up
                    // again once it has reloaded the rows.
                    param_index = tableRowsClone[0].vArrayIndexMapByColumnHeader[current_param_name];
                }
                // Read before any refill below clears this dropdown; null when nothing is
                // selected.
                string prev_param_value = _getCTRLDispTxt(i)?.ToString();

                //------------step1: first parameter--------------
                if (i == 0)
                {
                    // Each change starts from freshly loaded rows, so narrowing from an earlier
                    // change never carries over, and the filtering then reassigns
                    // ParDiaSizeArrayEx on these Clone results rather than on the entries
                    // GetDiaSizeTable returned.
                    List<ThicknessTableEx> oldAvailPartTab = getParDiaRow();
                    tableRowsClone = clone(oldAvailPartTab);
                    if (tableRowsClone.Count > 0) param_index = tableRowsClone[0].vArrayIndexMapByColumnHeader[current_param_name];
                }
                //--------------step2: parameters before the last, the first included----------
                if (i < _para_count - 1)
                {
                    for (int idx_mate = 0 ; idx_mate < tableRowsClone.Count ; idx_mate++)
                    {
                        // Compares each row's value for this slot as text with the slot's current
                        // value and drops the rest, so after slot i only rows matching every slot
                        // up to i remain.
                        tableRowsClone[idx_mate].ParDiaSizeArrayEx = (from pdia_ in tableRowsClone[idx_mate].ParDiaSizeArrayEx
                                                                      where pdia_[param_index].ToString() == prev_param_value
                                                                      select pdia_).ToArray();
                    }
                }
                //-----------step3: last parameter------------------
                else if (i > 0)
                {
                    // Reached only for the last parameter when there is more than one; that slot
                    // is not filtered by its own value, and its choices become the distinct values
                    // still present in its column across all remaining tables.
                    List<string> enableContentNewList = new List<string>();
                    for (var idx_row = 0 ; idx_row < tableRowsClone.Count ; idx_row++)
                    {
                        var bufX = (from pdia_ in tableRowsClone[idx_row].ParDiaSizeArrayEx select pdia_[param_index].ToString()).Distinct().ToArray();
                        enableContentNewList.AddRange(bufX);
                    }
                    // parIsNumeric picks the branch, and both branches compare the values as
                    // strings with CompareTo.
                    if (tableRowsClone[0].parIsNumeric[param_index])
                    {
                        enableContentNewList.Sort((x, y) => x.CompareTo(y));
                    }
                    else
                    {
                        enableContentNewList.Sort((x, y) => x.CompareTo(y));
                    }
                    // Raised so clearing and reselecting this dropdown does not re-enter the
                    // handler while the loop is still running.
                    isUpdatingUI = true;

                    var _COMBO = parControlList[i] as ComboBox;
                    if (_COMBO != null)
                    {
                        _COMBO.Items.Clear();
                        _COMBO.Items.AddRange(enableContentNewList.Distinct().ToArray());
                        // Offers the value read before the refill back to the rebuilt list through
                        // ControlUtil.updateComboboxSelectedItem.
                        if (prev_param_value != null)
                            ControlUtil.updateComboboxSelectedItem(_COMBO, prev_param_value, null);
                    }
                    isUpdatingUI = false;
                }
            }

            // Only the slot right after the changed one is refilled here; nothing happens when the
            // last slot changed or no tables were found.
            int idx_next = idx_ctrl + 1;
            if (idx_next < _para_count && tableRowsClone.Count > 0)
            {
                //--------------step4: next parameter--------------------
                string next_param_name = methodItem.parameterValTxtList[idx_next];
                int armed_param_idx = tableRowsClone[0].vArrayIndexMapByColumnHeader[next_param_name];
                List<string> enableContentNewList = new List<string>();
                for (int idx_mate = 0 ; idx_mate < tableRowsClone.Count ; idx_mate++)
                {
                    var bufX = (from pdia_ in tableRowsClone[idx_mate].ParDiaSizeArrayEx select pdia_[armed_param_idx].ToString()).Distinct().ToArray();
                    enableContentNewList.AddRange(bufX);
                }
                if (tableRowsClone[0].parIsNumeric[armed_param_idx])
                {
                    enableContentNewList.Sort((x, y) => x.CompareTo(y));
                }
                else
                {
                    enableContentNewList.Sort((x, y) => x.CompareTo(y));
                }

                ComboBox cb = parControlList[idx_next] as ComboBox;
                if (cb != null)
                {
                    // The next slot's selection is remembered before the clear and offered back
                    // afterwards. isUpdatingUI is not raised here, so if that reselection changes
                    // the selection, its handler runs and the cascade moves on to the slot after
                    // it.
                    string old_sel_item = cb.SelectedItem as string;
                    cb.Items.Clear();
                    cb.Items.AddRange(enableContentNewList.Distinct().ToArray());
                    if (old_sel_item != null)
                    {
                        ControlUtil.updateComboboxSelectedItem(cb, old_sel_item, null);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list of each table's Clone() result, and the narrowing in
        /// NonStructureParameterChanged works on these.
        /// </summary>
        private static List<ThicknessTableEx> clone(List<ThicknessTableEx> source)
        {
            List<ThicknessTableEx> result = new List<ThicknessTableEx>();
            for (int i = 0 ; i < source.Count ; i++)
            {
                result.Add(source[i].Clone());
            }
            return result;
        }

        /// <summary>
        /// An exact KasyoName key gives a single table. Otherwise every key starting with KasyoName
        /// contributes one, in the order the key collection enumerates. No match gives an empty
        /// list.
        /// </summary>
        private List<ThicknessTableEx> getParDiaRow()
        {
            List<ThicknessTableEx> avaPartTab = new List<ThicknessTableEx>();
            var partTable1 = Symeza.Lnq.GetDiaSizeTable();
            if (partTable1.ContainsKey(methodItem.KasyoName))
            {
                avaPartTab.Add(partTable1[methodItem.KasyoName]);
            }
            else
            {
                var _KEYS = partTable1.Keys;
                foreach (var _KEY in _KEYS)
                {
                    if (_KEY.StartsWith(methodItem.KasyoName))
                        avaPartTab.Add(partTable1[_KEY]);
                }
            }
            return avaPartTab;
        }

        /// <summary>
        /// Same as GetParamValue, except that controls other than dropdowns and text boxes give
        /// null.
        /// </summary>
        private object _getCTRLDispTxt(int i)
        {
            if (parControlList[i] is ComboBox)
            {
                return (parControlList[i] as ComboBox).SelectedItem;
            }
            if (parControlList[i] is TextBox)
            {
                return parControlList[i].Text;
            }
            return null;
        }

        private int _get_parControlList_index_from_contorol_name(Control X)
        {
            // Returns the slot index that the constructor stored in the control's Tag.
            return (int)X.Tag;
        }

        /// <summary>
        /// Disposes the designer component container, then lets the base control dispose itself and
        /// its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
