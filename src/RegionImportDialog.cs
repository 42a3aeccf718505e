using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelteTia;
using Region = MelteTia.Data.Region;

internal sealed class RegionImportDialog : Form
{
	internal RegionImportDialog(Region region, RegionConfiguration imported, Dictionary<string, RegionConfiguration> configurations) { throw new NotImplementedException("FILL"); }
	internal RegionConfiguration blr() { throw new NotImplementedException("FILL"); }
}
