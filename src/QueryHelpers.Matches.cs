using System;
using Autodesk.Revit.DB;
using MelteTia;
using Region = MelteTia.Data.Region;

internal sealed partial class QueryHelpers
{
	internal static string RegionKey(Region region) { throw new NotImplementedException("FILL"); }
	internal static string RegionLabel(Region region) { throw new NotImplementedException("FILL"); }

	private sealed partial class ProductConfigMatch
	{
		internal bool IsMatch(ProductConfiguration configuration) { throw new NotImplementedException("FILL"); }
	}

	private sealed partial class ParameterMatch
	{
		internal bool IsMatch(Element element) { throw new NotImplementedException("FILL"); }
	}

	private sealed partial class NameMatch
	{
		internal bool IsMatch(Element element) { throw new NotImplementedException("FILL"); }
	}
}
