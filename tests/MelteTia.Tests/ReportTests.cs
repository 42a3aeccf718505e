using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using MelteTia.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using Description = MelteTia.Data.Description;
using Material = MelteTia.Data.Material;
using Application = Autodesk.Revit.ApplicationServices.Application;
using LanguageType = Autodesk.Revit.ApplicationServices.LanguageType;

// The insulation report (InsulationReportCmd). Column names are the StringTable tokens the code
// uses; the pipe type code carries the size marker S1999529001 and the band marker S1999503687.
[Collection("AppState")]
public class ReportTests
{
	internal const string Pipes = "S1999527546", Ducts = "S1999527449", Straight = "S1999515172";
	internal const string PipeCode = "Foam S1999503687 S1999527519S1999529001=28";
	private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	internal static object Invoke(object target, string name, params object[] args) {
		Type type = target as Type ?? target.GetType();
		try {
			return type.GetMethod(name, Any).Invoke(target is Type ? null : target, args);
		} catch (TargetInvocationException e) {
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			throw;
		}
	}

	// The report table as BuildElementTable makes it: the report captions are the columns, and the
	// hidden column type names stand for Int32 and Double.
	private static DataTable ElementTable() {
		var types = new Dictionary<string, Type> {
			{ "S1999507371", typeof(int) }, { "S1999507453", typeof(int) }, { "S1999507440", typeof(int) }, { "S1999507398", typeof(double) },
			{ "S1999506453", typeof(double) }, { "S1999506471", typeof(int) }, { "S1999504373", typeof(int) }, { "S1999506491", typeof(int) } };
		return DataTableHelper.CreateTable(new ColumnMapper(null).GetReportCaptions().Keys.ToArray(), types);
	}

	// A row with the values FillElementRow writes for a pipe or duct of the stand-in model.
	private static void AddElement(DataTable table, long id, string kind, string size, string product, string thickness, int length) {
		bool pipe = kind == Pipes;
		var values = new Dictionary<string, object> {
			{ "S1999535666", kind }, { "S1999535274", pipe ? "DomesticHotWater" : "SupplyAir" },
			{ "S1999536117", pipe ? "Domestic Hot Water" : "Supply Air" }, { "S1999536098", size }, { "S1999536084", pipe ? "DHW 1" : "SA 1" },
			{ "S1999505137", id }, { "S1999507968", pipe ? "Pipes" : "Ducts" }, { "S1999531445", pipe ? "Pipe Types: Copper" : "Rectangular Duct: Radius" },
			{ "S1999531333", Straight }, { "S1999507849", "Level 1" }, { "S1999531435", size }, { "S1999507371", length },
			{ "S1999507344", product }, { "S1999505853", thickness } };
		DataRow row = table.NewRow();
		foreach (KeyValuePair<string, object> value in values) row[value.Key] = value.Value;
		table.Rows.Add(row);
	}

	// One schedule part as FilteringConnectionType builds it past its hidden filter and sort: the
	// rows of one system type, scaled by their factor, grouped by the pipe or duct key.
	private static DataTable Schedule(string kind, DataTable report) {
		Type command = typeof(InsulationCommand);
		DataTable rows = report.AsEnumerable().Where(r => r["S1999535666"].ToString() == kind).CopyToDataTable();
		Invoke(command, "EnsureParameterFactor", rows);
		Type holderType = command.GetNestedType("CategoryTableHolder", Any);
		object holder = Activator.CreateInstance(holderType, true);
		holderType.GetField("CategoryTable").SetValue(holder, Invoke(command, "CreateScheduleTable"));
		object cache = command.GetNestedType("DelegateCache", Any).GetField("Instance").GetValue(null);
		MethodInfo createRow = holderType.GetMethod("CreateGroupRow", Any);
		if (kind == Pipes) {
			return rows.AsEnumerable().GroupBy(r => (CompositeKey5<object, object, object, object, string>)Invoke(cache, "SelectPipeRowKey", r))
				.Select(g => (DataRow)createRow.MakeGenericMethod(g.Key.GetType()).Invoke(holder, new object[] { g })).CopyToDataTable();
		}
		return rows.AsEnumerable().GroupBy(r => (CompositeKey4<object, object, object, object>)Invoke(cache, "SelectDuctRowKey", r))
			.Select(g => (DataRow)createRow.MakeGenericMethod(g.Key.GetType()).Invoke(holder, new object[] { g })).CopyToDataTable();
	}

	private static DataRow Report(string kind, string size, string product, string thickness, int length) {
		StandInModel.UseDuctSettings();
		DataTable table = ElementTable();
		AddElement(table, 100, kind, size, product, thickness, length);
		new InsulationCommand().ComputeInsulationValues(table);
		return table.Rows[0];
	}

	[Fact]
	public void ReportStopsAtTheHiddenColumnTypesAndItsExportFillsTheTemplate() {
		using (var region = new RegionFile()) {
			Document document = StandInModel.Build(true);
			var log = new StringWriter();
			var listener = new TextWriterTraceListener(log);
			Trace.Listeners.Add(listener);
			string message = string.Empty;
			Result result = new MelteTia.InsulationReportCmd().Execute(StandInModel.CommandData(document), ref message, new ElementSet());
			Trace.Listeners.Remove(listener);
			listener.Flush();

			// The insulated pipes and duct were found and the report captions read; building their
			// table needs the real type names behind Type.GetType(S1999504288).
			Assert.Equal(Result.Succeeded, result);
			Assert.Contains("dataType", log.ToString());
			Assert.Contains("BuildElementTable", log.ToString());

			// The program goes on with that table: pipes 100 and 101 are equal and become one row.
			DataTable elements = ElementTable();
			AddElement(elements, 100, Pipes, "28 mmø", PipeCode, "20", 2500);
			AddElement(elements, 101, Pipes, "28 mmø", PipeCode, "20", 2500);
			AddElement(elements, 200, Ducts, "400x200", "Wool", "50", 3000);
			var command = new InsulationCommand();
			DataTable report = (DataTable)Invoke(command, "GroupReportRows", elements);
			command.ComputeInsulationValues(report);
			Assert.Equal(new object[] { 2, 1 }, report.AsEnumerable().Select(r => r["S1999506491"]));

			// ShowReportDialog; loading the dialog stops where MergeAllSchedules filters with hidden
			// strings, after the summary captions are set.
			var dialog = new DataGridDialog(false);
			dialog.SetFilePath(document.PathName);
			dialog.SetMainColumnLabels(new ColumnMapper(null).GetReportCaptions());
			dialog.SetDetailColumnLabels(null);
			dialog.SetMainTable(report);
			dialog.SetExtraTable(InsulationHelper.BuildInsulationTable(document));
			dialog.SetColumnSizeMode(DataGridViewAutoSizeColumnsMode.AllCells);
			Assert.Throws<EvaluateException>(() => Invoke(dialog, "DataGridDialog_Load", dialog, EventArgs.Empty));
			Assert.Equal(InsulationCommand.GetColumnTitles().Keys, dialog.GetDetailColumnLabels().Keys);

			// The summary as MergeAllSchedules merges it; OK with details shown stops at the save
			// dialog, whose filter is hidden text.
			DataTable summary = Schedule(Pipes, report);
			summary.Merge(Schedule(Ducts, report), false);
			dialog.SetExportTable(summary);
			Invoke(dialog, "SetShowDetails", true);
			var stop = Assert.Throws<ArgumentException>(() => Invoke(dialog, "button_OK_Click", dialog, EventArgs.Empty));
			Assert.Contains("PromptSaveFileName", stop.StackTrace);

			// What OK writes to the path the save dialog gives: the template filled with the
			// summary, then the detail sheet.
			string outputPath = Path.Combine(Path.GetDirectoryName(document.PathName), "Report Model" + "S1999514292");
			DataTable bom = summary.Copy();
			Invoke(dialog, "AddRowNumberColumn", bom, dialog.GetDetailColumnLabels());
			string template = (string)Invoke(dialog, "FindTemplatePath", "German");
			new ExcelExporter().FillAndSaveWorkbook(template,
				new Dictionary<string, object> { { "S1999514257", "S1999514276" }, { "S1999514245", "Report Model" } },
				new Dictionary<string, DataTable> { { "S1999514363", bom } }, outputPath, false);
			DataTable details = report.Copy();
			details.TableName = "S1999523615";
			Dictionary<string, string> labels = AppState.GetColumnMapper().GetReportCaptions();
			foreach (string key in new[] { "S1999535666", "S1999535274", "S1999536117", "S1999536098", "S1999505137", "S1999505853" }) labels.Remove(key);
			DataTableHelper.KeepOnlyColumns(details, labels.Keys.ToList());
			Invoke(dialog, "AddRowNumberColumn", details, labels);
			new ExcelExporter().ExportTable(details, outputPath, false, labels);
			// The same table exported again to that file goes to a sheet of its own.
			DataTable again = details.Copy();
			new ExcelExporter().ExportTable(again, outputPath, false, labels);
			Assert.Equal("S1999541937", again.TableName);

			HSSFWorkbook workbook;
			using (var file = File.OpenRead(outputPath)) workbook = new HSSFWorkbook(file);
			File.Delete(outputPath);
			ISheet sheet = workbook.GetSheetAt(0);
			Assert.Equal("S1999514276", sheet.GetRow(0).GetCell(0).StringCellValue);
			Assert.Equal("Report Model", sheet.GetRow(1).GetCell(0).StringCellValue);
			Assert.Equal(string.Empty, sheet.GetRow(3).GetCell(0).StringCellValue);
			// Pipe: two elements of 2500 mm, girth (28 + 40)π·1.2 = 256.4 mm, 3 m each: 2 · 0.77 m².
			IRow pipe = sheet.GetRow(4);
			Assert.Equal(new object[] { 1d, "Pipes", PipeCode, 20d, 28d, 1.54, 5d, 2d, Straight },
				pipe.Cells.Select(c => c.CellType == CellType.Numeric ? (object)c.NumericCellValue : c.StringCellValue));
			// Duct: girth (2·600 + 8·50)·1.15 = 1840 mm, 3 m: 5.52 m², one element.
			IRow duct = sheet.GetRow(5);
			Assert.Equal(new object[] { 2d, "Ducts", "Wool", 50d, 5.52, 3d, 1d },
				duct.Cells.Take(8).Where(c => c.CellType != CellType.Blank && !(c.CellType == CellType.String && c.StringCellValue == string.Empty))
					.Select(c => c.CellType == CellType.Numeric ? (object)c.NumericCellValue : c.StringCellValue));
			Assert.Null(sheet.GetRow(6));

			ISheet detail = workbook.GetSheet("S1999523615");
			Assert.Equal(2, workbook.GetSheet("S1999541937").LastRowNum);
			Assert.Equal(labels[details.Columns[1].ColumnName], detail.GetRow(0).GetCell(1).StringCellValue);
			Assert.Equal(2, detail.LastRowNum);
			int area = details.Columns.IndexOf("S1999507398");
			Assert.Equal((double)report.Rows[1]["S1999507398"], detail.GetRow(2).GetCell(area).NumericCellValue);
			Assert.Equal("Wool", detail.GetRow(2).GetCell(details.Columns.IndexOf("S1999507344")).StringCellValue);
		}
	}

	[Fact]
	public void PipeGirthCountsTheThicknessTwiceAndAddsAFifth() {
		// N=28, O=20: (28 + 2·20)π = 213.6, ·1.2 = 256.4; 2500 mm is 2.5 m · 0.2564 = 0.6409 m²,
		// bought as 3 whole metres: 0.77 m²; 0.6409 · 9 = 5.77 gives 6 bands.
		DataRow row = Report(Pipes, "28 mmø", PipeCode, "20", 2500);
		Assert.Equal(20, row["S1999507453"]);
		Assert.Equal(28, row["S1999507440"]);
		Assert.Equal(256, row["S1999504373"]);
		Assert.Equal(0.6409, row["S1999507398"]);
		Assert.Equal(0.77, row["S1999506453"]);
		Assert.Equal(6, row["S1999506471"]);

		// Without the band marker there are no pieces; without the size marker no girth at all.
		Assert.Equal(0, Report(Pipes, "28 mmø", "Foam S1999527519S1999529001=28", "20", 2500)["S1999506471"]);
		DataRow unsized = Report(Pipes, "28 mmø", "Foam", "20", 2500);
		Assert.Equal(0, unsized["S1999504373"]);
		Assert.Equal(0d, unsized["S1999506453"]);
	}

	[Fact]
	public void DuctGirthFollowsTheLargestConnectorShape() {
		// Oval 400/200 with 50: half-axes 150 and 250, 2π·√((150² + 250²)/2) = 1295.3, ·1.15 = 1489.6.
		Assert.Equal(1490, Report(Ducts, "400/200", "Wool", "50", 1000)["S1999504373"]);
		// Rectangle 400x200 with 50: 2·600 + 8·50 = 1600, ·1.15 = 1840.
		Assert.Equal(1840, Report(Ducts, "400x200", "Wool", "50", 1000)["S1999504373"]);
		// Round 250ø with 50: 350π·1.2 = 1319.5; a transition to a 400x200 end takes the larger.
		Assert.Equal(1319, Report(Ducts, "250ø", "Wool", "50", 1000)["S1999504373"]);
		Assert.Equal(1840, Report(Ducts, "250ø-400x200", "Wool", "50", 1000)["S1999504373"]);
		// No length: no quantity, though the girth is known.
		Assert.Equal(0d, Report(Ducts, "400x200", "Wool", "50 S1999523046", 0)["S1999506453"]);
	}

	[Fact]
	public void ScheduleTakesAPipeLongerThan32767Millimetres() {
		// One 40 m pipe, counted once as GroupReportRows counts it: its schedule row holds 40 m.
		DataTable report = Report(Pipes, "28 mmø", PipeCode, "20", 40000).Table;
		report.Rows[0]["S1999506491"] = 1;
		DataRow row = Schedule(Pipes, report).Rows[0];
		Assert.Equal(40d, row["S1999532346"]);
		Assert.Equal(1, row["S1999506545"]);
	}
}

// Writes a region file beside MelteTia.dll and points the stored region at it; both are undone
// on dispose.
internal sealed class RegionFile : IDisposable
{
	private readonly string path, region, configuration, group;

	internal RegionFile() {
		var products = new[] {
			new Product { ProductName = "Foam", System = Product.SystemType.Pipes, MaterialName = "Foam Mat", Producer = "Maker", URL = "https://maker/foam",
				Descriptions = Texts("German", "Foam") },
			new Product { ProductName = "Wool", System = Product.SystemType.Ducts, MaterialName = "Wool Mat", Producer = "Maker", URL = "https://maker/wool",
				Descriptions = Texts("German", "Wool") } };
		var materials = new[] {
			new Material { MaterialName = "Foam Mat", ColorStr = "S1999505279 10 20 30", Descriptions = Texts("German", "Foam Mat") },
			new Material { MaterialName = "Wool Mat", ColorStr = "none", Descriptions = Texts("English_USA", "Wool Mat") } };
		var data = new Region { Name = "Report Region", Version = "1", RegionGUIMode = "S1999532033", DefaultConfigName = "Standard",
			BomTemplateName = "S1999514382", Products = products, Materials = materials,
			ProdFamiliesBySystemPath = new Dictionary<string, string>(), CalculationMethodBySystemPath = new Dictionary<string, string>() };
		path = Path.Combine(AppState.ApplicationPath, "S1999532737", "ReportTests.xml");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (var writer = new StreamWriter(path)) new XmlSerializer(typeof(Region)).Serialize(writer, data);
		region = RegistrySettings.GetRegionName();
		configuration = RegistrySettings.GetCategoryName();
		group = RegistrySettings.GetGroupName();
		RegistrySettings.SetRegionName(Path.GetFileName(path));
		RegistrySettings.SetCategoryName(string.Empty);
		RegistrySettings.SetGroupName(string.Empty);
	}

	private static Description[] Texts(string language, string name) => new[] {
		new Description { Language = language, FieldName = "S1999505195", Text = name + " comments" },
		new Description { Language = language, FieldName = "S1999505173", Text = name + " description" },
		new Description { Language = language, FieldName = "S1999505158", Text = "https://maker/" + name } };

	public void Dispose() {
		File.Delete(path);
		RegistrySettings.SetRegionName(region ?? string.Empty);
		RegistrySettings.SetCategoryName(configuration ?? string.Empty);
		RegistrySettings.SetGroupName(group ?? string.Empty);
	}
}

// A German model: pipes 100 and 101 (28 mm, 2500 mm) and 102 on a hot water system, a 400x200
// duct 200 (3000 mm) on a supply air system, and one pipe and one duct insulation type.
internal static class StandInModel
{
	internal static Document Build(bool insulated) {
		var document = new Document(Path.Combine(Path.GetTempPath(), "Report Model.rvt"), new Application(LanguageType.German));
		ElementId level = document.AddElement(new Level("Level 1"));
		var pipeSystem = new PipingSystem(new PipingSystemType("Domestic Hot Water", MEPSystemClassification.DomesticHotWater), "DHW 1");
		var ductSystem = new MechanicalSystem(new MechanicalSystemType("Supply Air", MEPSystemClassification.SupplyAir), "SA 1");
		document.AddElement(pipeSystem);
		document.AddElement(ductSystem);
		var pipeType = new MEPCurveType(BuiltInCategory.OST_PipeCurves, "Pipe Types", "Copper");
		foreach (long id in new long[] { 100, 101, 102 }) {
			var pipe = new Pipe(pipeType) { LevelId = level };
			document.AddElement(pipe, new ElementId(id));
			pipeSystem.Connect(pipe);
			pipe.SetParameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, "28");
			pipe.SetParameter(BuiltInParameter.RBS_PIPE_SIZE_FORMATTED_PARAM, "28 mmø");
			pipe.SetParameter(BuiltInParameter.RBS_CALCULATED_SIZE, "28 mmø");
			pipe.SetParameter(BuiltInParameter.CURVE_ELEM_LENGTH, "2500");
		}
		var duct = new Duct(ConnectorProfileType.Rectangular, new MEPCurveType(BuiltInCategory.OST_DuctCurves, "Rectangular Duct", "Radius"));
		document.AddElement(duct, new ElementId(200));
		ductSystem.Connect(duct);
		duct.SetParameter(BuiltInParameter.RBS_DUCT_SIZE_FORMATTED_PARAM, "400x200");
		duct.SetParameter(BuiltInParameter.RBS_CALCULATED_SIZE, "400x200");
		duct.SetParameter(BuiltInParameter.CURVE_ELEM_LENGTH, "3000");
		document.AddElement(new PipeInsulationType("Fibreglass"), new ElementId(300));
		document.AddElement(new DuctInsulationType("Rigid Wool"), new ElementId(301));
		if (insulated) {
			ElementId foam = document.AddElement(new PipeInsulationType(ReportTests.PipeCode));
			ElementId wool = document.AddElement(new DuctInsulationType("Wool"));
			using (var transaction = new Transaction(document, "Insulate")) {
				transaction.Start();
				PipeInsulation.Create(document, new ElementId(100), foam, 20 / 304.8);
				PipeInsulation.Create(document, new ElementId(101), foam, 20 / 304.8);
				DuctInsulation.Create(document, new ElementId(200), wool, 50 / 304.8);
				transaction.Commit();
			}
		}
		return document;
	}

	// The duct size formats RunCommand takes from the document.
	internal static void UseDuctSettings() {
		DuctSettings settings = DuctSettings.GetDuctSettings(new Document(null));
		AppState.ConnectorSeparator = settings.ConnectorSeparator;
		AppState.RectangularDuctSizeSeparator = settings.RectangularDuctSizeSeparator;
		AppState.RectangularDuctSizeSuffix = settings.RectangularDuctSizeSuffix;
		AppState.OvalDuctSizeSeparator = settings.OvalDuctSizeSeparator;
		AppState.OvalDuctSizeSuffix = settings.OvalDuctSizeSuffix;
		AppState.RoundDuctSizeSuffix = settings.RoundDuctSizeSuffix;
		AppState.RoundDuctSizePrefix = settings.RoundDuctSizePrefix;
	}

	internal static ExternalCommandData CommandData(Document document) => new ExternalCommandData(new UIApplication(new UIDocument(document)));
}
