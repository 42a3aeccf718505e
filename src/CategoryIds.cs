using Autodesk.Revit.DB;

/// <summary>
/// The number of an id, such as a category's BuiltInCategory value.
/// </summary>
internal static class CategoryIds
{
	internal static long GetValue(ElementId id)
	{
		return id.IntegerValue;
	}
}
