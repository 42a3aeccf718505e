using System;
using System.Collections.Generic;
using System.Data;
using Autodesk.Revit.DB;

internal sealed partial class ValueResolver
{
	internal static void SetDocument(Document doc) { throw new NotImplementedException("FILL"); }
	private static object GetLengthValue(Element element) { throw new NotImplementedException("FILL"); }
}
