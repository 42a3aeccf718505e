using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

internal sealed partial class ValueResolver
{
    /// <summary>
    /// Reads the system classifications of the document: ParameterNameMap from the displayed
    /// classification text to its key, and UnitNameMap back from the key to the text.
    /// </summary>
    internal static void SetDocument(Document doc)
    {
        ParameterNameMap = GetPipingSystemDic(doc, false, false);
        UnitNameMap = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> pair in ParameterNameMap)
        {
            UnitNameMap[pair.Value] = pair.Key;
        }
    }

    /// <summary>
    /// Length in whole millimetres; elements without a length, such as fittings, give 0.
    /// </summary>
    private static object GetLengthValue(Element element)
    {
        Parameter parameter = element.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH);
        if (parameter == null)
        {
            return 0;
        }
        return (int)Math.Round(RoundingHelper.FeetToMillimeters(parameter.AsDouble()));
    }
}
