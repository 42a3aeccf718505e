using System.Collections.Generic;

/// <summary>
/// The calculation methods used per system path, most recent first. A method is one entry per
/// path whatever object holds it: entries are told apart by their text.
/// </summary>
internal sealed class RecentItemStore
{
	private readonly Dictionary<string, List<ITextRenderer>> items = new Dictionary<string, List<ITextRenderer>>();

	internal void MoveToFront(string key, ITextRenderer item)
	{
		List<ITextRenderer> list = GetItems(key);
		list.RemoveAll(existing => existing.GetText() == item.GetText());
		list.Insert(0, item);
		items[key] = list;
	}

	internal List<ITextRenderer> GetItems(string key)
	{
		List<ITextRenderer> list;
		return items.TryGetValue(key, out list) ? list : new List<ITextRenderer>();
	}
}
