using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelteTia;
using Region = MelteTia.Data.Region;

internal sealed class RegionConfigDialog : Form
{
	internal RegionConfigDialog(Region region, RegionConfiguration current, Dictionary<string, RegionConfiguration> configurations) { throw new NotImplementedException("FILL"); }
	internal RegionConfiguration aix() { throw new NotImplementedException("FILL"); }
}
