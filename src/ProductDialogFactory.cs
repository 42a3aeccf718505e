using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MelteTia.Data;

/// <summary>
/// A dialog that edits a calculation method.
/// </summary>
internal interface IToggleable
{
	void SetEditing(bool enabled);
	void SelectMethods(ConductivityMaterial material);
	ConductivityMaterial GetResult();
}

internal static class ProductDialogFactory
{
	internal static IToggleable Create(Product.SystemType systemType)
	{
		return new CalculationMethodDialog(systemType);
	}
}

/// <summary>
/// Lists the calculation methods of the system type, one selector control each, and builds the
/// chosen calculation method from the checked ones: each method's text as the selector writes it,
/// joined by '|'. Only one method may be checked unless the region allows several.
/// </summary>
internal sealed class CalculationMethodDialog : Form, IToggleable
{
	private readonly List<ThicknessSelectorControl> selectors = new List<ThicknessSelectorControl>();

	private readonly FlowLayoutPanel methodPanel;

	private readonly Button okButton;

	private ConductivityMaterial result;

	private bool updatingChecks;

	internal CalculationMethodDialog(Product.SystemType systemType)
	{
		Text = Localizer.Translate(StringTable.ra(-1999508920), null);
		FormBorderStyle = FormBorderStyle.SizableToolWindow;
		ShowInTaskbar = false;
		ClientSize = new Size(790, 480);
		methodPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
		Panel buttonPanel = new Panel { Dock = DockStyle.Bottom, Size = new Size(ClientSize.Width, 36) };
		okButton = new Button { Text = Localizer.Translate(StringTable.ra(-1999527902), null), Size = new Size(100, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right, Enabled = false };
		Button cancelButton = new Button { Text = Localizer.Translate(StringTable.ra(-1999527811), null), Size = new Size(100, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
		okButton.Location = new Point(buttonPanel.Width - 216, 7);
		cancelButton.Location = new Point(buttonPanel.Width - 110, 7);
		okButton.Click += this.OnOkClick;
		buttonPanel.Controls.Add(okButton);
		buttonPanel.Controls.Add(cancelButton);
		Controls.Add(methodPanel);
		Controls.Add(buttonPanel);
		AcceptButton = okButton;
		CancelButton = cancelButton;
		RegionModel model = AppState.GetRegionModel();
		List<ProductSelector> methods = systemType == Product.SystemType.Pipes ? model.PipeSizes : systemType == Product.SystemType.Ducts ? model.DuctSizes : model.GeneralSizes;
		foreach (ProductSelector method in methods ?? new List<ProductSelector>())
		{
			ThicknessSelectorControl selector = new ThicknessSelectorControl();
			selector.SetSelectionKey(method.SelectionId);
			selector.MethodTitle = method.Name;
			selector.MethodDescription = method.GetRemark();
			selector.LoadThickness(method);
			selector.SelectionChanged = this.OnMethodChecked;
			selectors.Add(selector);
			methodPanel.Controls.Add(selector);
		}
	}

	/// <summary>
	/// Editing an existing method, as opposed to making a new one, shows in the title.
	/// </summary>
	public void SetEditing(bool enabled)
	{
		Text = Localizer.Translate(StringTable.ra(enabled ? -1999508681 : -1999508920), null);
	}

	/// <summary>
	/// Checks the material's methods and selects their parameter values.
	/// </summary>
	public void SelectMethods(ConductivityMaterial material)
	{
		if (material == null)
		{
			return;
		}
		foreach (ProductSelector method in material.GetMethodItems())
		{
			ThicknessSelectorControl selector = selectors.FirstOrDefault(item => item.GetSelectionKey() == method.SelectionId);
			if (selector == null)
			{
				continue;
			}
			selector.SetSelected(true);
			int count = method.Values == null ? 0 : Math.Min(method.Values.Length, selector.LevelComboBoxes.Count);
			for (int i = 0; i < count; i++)
			{
				ComboBoxHelper.SelectComboItem(selector.LevelComboBoxes[i], method.Values[i], null);
			}
		}
	}

	public ConductivityMaterial GetResult()
	{
		return result;
	}

	private void OnMethodChecked(object sender, EventArgs e)
	{
		if (updatingChecks)
		{
			return;
		}
		ThicknessSelectorControl changed = (ThicknessSelectorControl)sender;
		if (changed.IsSelected() && !AppState.GetRegion().AllowMultiselectionOfCalcMethods)
		{
			updatingChecks = true;
			foreach (ThicknessSelectorControl selector in selectors.Where(item => item != changed))
			{
				selector.SetSelected(false);
			}
			updatingChecks = false;
		}
		okButton.Enabled = selectors.Any(item => item.IsSelected());
	}

	/// <summary>
	/// Each checked method is copied from the region's list with the values picked in its
	/// dropdowns and written as the selector's specification text.
	/// </summary>
	private void OnOkClick(object sender, EventArgs e)
	{
		List<string> texts = new List<string>();
		foreach (ThicknessSelectorControl selector in selectors.Where(item => item.IsSelected()))
		{
			ProductSelector method = ProductSelector.CreateById(selector.ThicknessSource.SelectionId, Array.Empty<object>());
			if (method == null)
			{
				continue;
			}
			int count = method.ParameterNames == null || method.Values == null ? 0 : Math.Min(method.ParameterNames.Length, method.Values.Length);
			for (int i = 0; i < count && i < selector.LevelComboBoxes.Count; i++)
			{
				if (selector.LevelComboBoxes[i].SelectedItem != null)
				{
					method.Values[i] = selector.LevelComboBoxes[i].SelectedItem.ToString();
				}
			}
			texts.Add(method.ToSpecification());
		}
		result = ConductivityMaterial.Parse(string.Join("|", texts));
		DialogResult = DialogResult.OK;
	}
}
