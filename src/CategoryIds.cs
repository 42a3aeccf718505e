using System;
using Autodesk.Revit.DB;

internal static class CategoryIds
{
	internal static long GetValue(ElementId id) { throw new NotImplementedException("FILL"); }
}
