using System.Linq;
using System.Windows.Forms;
using Region = MelteTia.Data.Region;

internal static class ComboBoxFiller
{
	/// <summary>
	/// Lists the region's configurations by name and selects the given one (else the first).
	/// </summary>
	internal static void FillConfigurations(ComboBox comboBox, Region region, string selected)
	{
		comboBox.Items.Clear();
		comboBox.Items.AddRange(AppState.GetRegionRepository().GetRegionConfigurations(region).Select(configuration => configuration.Name).ToArray<object>());
		ComboBoxHelper.SelectComboItem(comboBox, selected, null);
	}
}
