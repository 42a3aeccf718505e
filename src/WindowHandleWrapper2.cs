/*
 * Wraps a raw native window handle as an IWin32Window, so a window known only by its handle can be
 * passed where WinForms expects an owner, such as Form.ShowDialog(owner).
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Settings;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Lighting;

using System.Data.OleDb;
using System.Data.Odbc;
using System.Security.AccessControl;
using System.Security.Principal;

using Autodesk.Revit.UI.Selection;
using System.Runtime.CompilerServices;

internal sealed class WindowHandleWrapper2 : IWin32Window
{
    /// <summary>
    /// Stored unchanged and returned by Handle.
    /// </summary>
    IntPtr handle;
    public WindowHandleWrapper2(IntPtr handle)
    {
        this.handle = handle;
    }

    public IntPtr Handle => handle;
}
