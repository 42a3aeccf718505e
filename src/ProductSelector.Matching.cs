using System;

internal sealed partial class ProductSelector
{
	internal string Name { get { throw new NotImplementedException("FILL"); } }

	private sealed partial class SelectionContext
	{
		internal bool Matches(string[] template) { throw new NotImplementedException("FILL"); }
	}

	private sealed partial class SortIndexes
	{
		internal int Compare(double[] first, double[] second) { throw new NotImplementedException("FILL"); }
	}
}
