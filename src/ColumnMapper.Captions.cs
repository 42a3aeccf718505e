using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

internal sealed partial class ColumnMapper
{
    internal Dictionary<string, string> GetEditorCaptions() { throw new NotImplementedException("FILL"); }
    internal Dictionary<string, string> GetReportCaptions() { throw new NotImplementedException("FILL"); }
    internal Dictionary<string, string> bkd() { throw new NotImplementedException("FILL"); }
    internal static BuiltInCategory[] chq() { throw new NotImplementedException("FILL"); }
    internal static Dictionary<string, string> chs() { throw new NotImplementedException("FILL"); }
}
