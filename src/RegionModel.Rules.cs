using System;
using System.Data;
using MelteTia.Data;

internal sealed partial class RegionModel
{
	internal static Product.PartType cbs(DataRow row) { throw new NotImplementedException("FILL"); }
	internal static Product.Shape[] cbt(DataRow row) { throw new NotImplementedException("FILL"); }
	internal static Product.SystemType GetSystemType(DataRow row) { throw new NotImplementedException("FILL"); }
	internal static Product.SystemType cbx(string systemPath) { throw new NotImplementedException("FILL"); }
	internal static void ApplyRegionLabel(DataRow row) { throw new NotImplementedException("FILL"); }
	internal static void ApplyProductLabel(DataRow row) { throw new NotImplementedException("FILL"); }
}
