internal sealed partial class ProductSelector
{
	internal string Name { get { return Label; } }

	private sealed partial class SelectionContext
	{
		/// <summary>
		/// A template row is the key and the template text; the key names the method or its table.
		/// </summary>
		internal bool Matches(string[] template)
		{
			return template.Length > 1 && (template[0] == BaseName || template[0] == TableId);
		}
	}

	private sealed partial class SortIndexes
	{
		/// <summary>
		/// The remaining rows all lie on the wanted side of the input, so the nearest one is the one
		/// with the lowest value; between equal values the lower result wins.
		/// </summary>
		internal int Compare(double[] first, double[] second)
		{
			int order = first[ValueColumn].CompareTo(second[ValueColumn]);
			return order != 0 ? order : first[ResultColumn].CompareTo(second[ResultColumn]);
		}
	}
}
