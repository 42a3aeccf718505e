using System.Collections.Generic;
using System.Linq;

internal sealed partial class ParameterExporter
{
	private sealed partial class DelegateCache
	{
		// Each key keeps its first parameter name; the pairs are then swapped, so keyMap maps a
		// parameter name back to its key.
		internal KeyValuePair<string, string> SelectPair(KeyValuePair<string, List<string>> pair)
		{
			return new KeyValuePair<string, string>(pair.Key, pair.Value.First());
		}

		internal string SelectKey(KeyValuePair<string, string> pair) { return pair.Key; }

		internal string SelectValue(KeyValuePair<string, string> pair) { return pair.Value; }

		internal KeyValuePair<string, string> MapPair(KeyValuePair<string, string> pair)
		{
			return new KeyValuePair<string, string>(pair.Value, pair.Key);
		}

		internal string SelectMappedKey(KeyValuePair<string, string> pair) { return pair.Key; }

		internal string SelectMappedValue(KeyValuePair<string, string> pair) { return pair.Value; }
	}
}
