using System;
using System.Windows.Forms;
using Region = MelteTia.Data.Region;

internal static class ComboBoxFiller
{
	internal static void ms(ComboBox comboBox, Region region, string selected) { throw new NotImplementedException("FILL"); }
}
