// Stand-in for the Revit API (not Autodesk's RevitAPIUI.dll; it is part of the RevitAPI stand-in
// assembly here). This file: Autodesk.Revit.UI (IExternalCommand, ExternalCommandData, UIApplication,
// UIDocument, Result, TaskDialog), Autodesk.Revit.UI.Selection (Selection) and
// Autodesk.Revit.Attributes (TransactionAttribute, TransactionMode).
//
// Construction surface that belongs to this stand-in, not to the Revit API:
//   new ExternalCommandData(new UIApplication(new UIDocument(document)))
//   the language comes from document.Application; the selection is uiDocument.Selection.SetElementIds(ids)
//   TaskDialog.Show writes "title: text" to the console and answers Ok.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
	public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

	public interface IExternalCommand
	{
		Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
	}

	public class ExternalCommandData
	{
		public ExternalCommandData(UIApplication application) { Application = application; }
		public UIApplication Application { get; }
	}

	public class UIApplication
	{
		public UIApplication(UIDocument activeUIDocument) { ActiveUIDocument = activeUIDocument; }
		public UIDocument ActiveUIDocument { get; }
		public ApplicationServices.Application Application => ActiveUIDocument.Document.Application;
	}

	public class UIDocument
	{
		public UIDocument(Document document) { Document = document; }
		public Document Document { get; }
		public Selection.Selection Selection { get; } = new Selection.Selection();
	}

	public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8 }

	public static class TaskDialog
	{
		public static TaskDialogResult Show(string title, string mainInstruction) {
			Console.WriteLine(title + ": " + mainInstruction);
			return TaskDialogResult.Ok;
		}
	}
}

namespace Autodesk.Revit.UI.Selection
{
	public class Selection
	{
		private List<ElementId> ids = new List<ElementId>();
		public ICollection<ElementId> GetElementIds() => ids.ToList();
		public void SetElementIds(ICollection<ElementId> elementIds) { ids = elementIds.ToList(); }
	}
}

namespace Autodesk.Revit.Attributes
{
	public enum TransactionMode { Manual = 1, ReadOnly = 2 }

	[AttributeUsage(AttributeTargets.Class)]
	public class TransactionAttribute : Attribute
	{
		public TransactionAttribute(TransactionMode mode) { Mode = mode; }
		public TransactionMode Mode { get; }
	}
}
