/*
 * Loads the region configuration, feeds rows as the editor leaves them to
 * InsulationCommand.ApplyInsulationUpdates on the model StandInModel.Build returns, and checks the
 * insulation types, materials and host insulations that come out; the last test checks the rows
 * ParameterExporter.BuildParameterTable gives for a size and an element-id parameter. Each Apply
 * test runs inside a RegionFile scope, clears the region model and then calls the load,
 * configuration select and region check in that order. The tests read and change AppState, so the
 * collection attribute keeps them from running in parallel with other tests of that collection.
 */
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Xunit;

// The Apply half of InsulateCmd: rows as the editor leaves them are written into the stand-in model.
[Collection("AppState")]
public class ApplyTests
{
	/// <summary>
	/// Product code of the pipe rows: the type Apply makes takes this whole string as its name,
	/// while its model parameter holds only the leading word, as the asserts below show.
	/// </summary>
	private const string PipeCode = "Foam S1999527519S1999529001=28";

	/// <summary>
	/// Shorthand for a built-in parameter's string value, used by the type and material asserts.
	/// </summary>
	private static string Text(Element element, BuiltInParameter parameter) => element.get_Parameter(parameter).AsString();

	[Fact]
	public void ApplyDuplicatesATypePerProductWithItsMaterialAndInsulatesTheHosts() {
		using (new RegionFile()) {
			Document document = StandInModel.Build(false);
			ExternalCommandData data = StandInModel.CommandData(document);
			// Clears the shared region model, so the load, configuration select and region check
			// that follow start with no model set.
			AppState.SetRegionModel(null);
			InsulationCommand.LoadConfigurationFile();
			InsulationCommand.SelectRegionConfiguration();
			InsulationCommand.EnsureRegionSelected();
			AppState.SetColumnMapper(new ColumnMapper(data));
			// In this region mode a row's description goes into a shared parameter of its insulation.
			AppState.GetRegion().RegionGUIMode = "S1999534419";

			var table = new DataTable();
			// Columns added by name alone are string columns, so every cell, thickness included,
			// is text that Apply has to parse.
			foreach (string column in new[] { "S1999535666", "S1999505137", "S1999507344", "S1999505131", "S1999505853", "S1999534406" }) table.Columns.Add(column);
			// The two pipe rows share one product, so one type serves both hosts; the asserts
			// below expect two pipe insulation types in all, only one of them named after the
			// code.
			table.Rows.Add(ReportTests.Pipes, "100", PipeCode, string.Empty, "40 S1999523046", "Hot water");
			table.Rows.Add(ReportTests.Pipes, "101", PipeCode, string.Empty, "40 S1999523046", "Hot water");
			table.Rows.Add(ReportTests.Ducts, "200", "Wool", string.Empty, "50 S1999523046", string.Empty);
			// A row without a product (the placeholder) is left alone.
			table.Rows.Add(ReportTests.Pipes, "102", "S1999524452S1999520422", string.Empty, string.Empty, string.Empty);

			// The asserts then require the document to be no longer modifiable, so Apply has
			// closed its transaction by the time it returns.
			InsulationCommand.ApplyInsulationUpdates(table.Select(), false, document, null);

			Assert.False(document.IsModifiable);
			var pipeTypes = new FilteredElementCollector(document).OfClass(typeof(PipeInsulationType)).Cast<PipeInsulationType>().ToList();
			PipeInsulationType pipeType = pipeTypes.Single(t => t.Name == PipeCode);
			Assert.Equal(2, pipeTypes.Count);
			Assert.Equal("Foam", Text(pipeType, BuiltInParameter.ALL_MODEL_MODEL));
			Assert.Equal("Maker", Text(pipeType, BuiltInParameter.ALL_MODEL_MANUFACTURER));
			Assert.Equal("Foam comments", Text(pipeType, BuiltInParameter.ALL_MODEL_TYPE_COMMENTS));
			Assert.Equal("Foam description", Text(pipeType, BuiltInParameter.ALL_MODEL_DESCRIPTION));
			Assert.Equal("https://maker/Foam", Text(pipeType, BuiltInParameter.ALL_MODEL_URL));

			var foam = (Material)document.GetElement(pipeType.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM).AsElementId());
			Assert.Equal("Foam Mat", foam.Name);
			Assert.Equal(new byte[] { 10, 20, 30 }, new[] { foam.Color.Red, foam.Color.Green, foam.Color.Blue });
			Assert.Equal("Maker", Text(foam, BuiltInParameter.ALL_MODEL_MANUFACTURER));
			Assert.Equal("Foam Mat comments", Text(foam, BuiltInParameter.ALL_MODEL_TYPE_COMMENTS));
			Assert.Equal("https://maker/Foam Mat", Text(foam, BuiltInParameter.ALL_MODEL_URL));

			var pipeInsulations = new FilteredElementCollector(document).OfClass(typeof(PipeInsulation)).Cast<PipeInsulation>().ToList();
			// Hosts 100 and 101 are insulated, and the placeholder row 102 gets no insulation.
			Assert.Equal(new long[] { 100, 101 }, pipeInsulations.Select(i => i.HostElementId.Value).OrderBy(v => v));
			foreach (PipeInsulation insulation in pipeInsulations) {
				Assert.Equal(pipeType.Id, insulation.GetTypeId());
				// Thickness is held in feet; 40 mm is 40 / 304.8 ft, so multiplying by 304.8 gives
				// back the row's 40, compared to six decimals.
				Assert.Equal(40, insulation.Thickness * 304.8, 6);
				Assert.Equal("Hot water", insulation.LookupParameter("S1999505116").AsString());
			}

			DuctInsulation ductInsulation = new FilteredElementCollector(document).OfClass(typeof(DuctInsulation)).Cast<DuctInsulation>().Single();
			Assert.Equal(200, ductInsulation.HostElementId.Value);
			Assert.Equal(50, ductInsulation.Thickness * 304.8, 6);
			var ductType = (DuctInsulationType)document.GetElement(ductInsulation.GetTypeId());
			Assert.Equal("Wool", ductType.Name);
			var wool = (Material)document.GetElement(ductType.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM).AsElementId());
			// No colour keyword and no description in the group's or the fallback language.
			Assert.Equal("Wool Mat", wool.Name);
			Assert.Equal(new byte[] { 196, 156, 119 }, new[] { wool.Color.Red, wool.Color.Green, wool.Color.Blue });
			Assert.Equal(string.Empty, Text(wool, BuiltInParameter.ALL_MODEL_TYPE_COMMENTS));
		}
	}

	// A failed Apply rolls back the types it made; the next Apply makes them again.
	[Fact]
	public void ApplyAfterARolledBackApplyMakesTheTypeAgain() {
		using (new RegionFile()) {
			Document document = StandInModel.Build(false);
			AppState.SetRegionModel(null);
			InsulationCommand.LoadConfigurationFile();
			InsulationCommand.SelectRegionConfiguration();
			InsulationCommand.EnsureRegionSelected();
			var table = new DataTable();
			foreach (string column in new[] { "S1999535666", "S1999505137", "S1999507344", "S1999505131", "S1999505853" }) table.Columns.Add(column);
			// No thickness yet: the type is made, the thickness can't be read, and Apply rolls back.
			table.Rows.Add(ReportTests.Pipes, "100", PipeCode, string.Empty, string.Empty);
			Assert.Throws<System.FormatException>(() => InsulationCommand.ApplyInsulationUpdates(table.Select(), false, document, null));
			// With the thickness set to 40, the same rows are applied again and must make the type
			// again under the same name.
			table.Rows[0]["S1999505853"] = "40";
			InsulationCommand.ApplyInsulationUpdates(table.Select(), false, document, null);
			PipeInsulation insulation = new FilteredElementCollector(document).OfClass(typeof(PipeInsulation)).Cast<PipeInsulation>().Single();
			Assert.Equal(PipeCode, document.GetElement(insulation.GetTypeId()).Name);
		}
	}

	// The size parameters the editor's auto-fix reads: one row per parameter, with its storage type
	// and its internal value.
	[Fact]
	public void SizeParameterTableHoldsTheStorageTypeAndTheInternalValue() {
		Element pipe = StandInModel.Build(false).GetElement(new ElementId(100));
		// Three size specs, one parameter group and the name Diameter narrow the table to a single
		// row; the group is passed as the name of a BuiltInParameterGroup cast from a raw number.
		DataTable table = ParameterExporter.BuildParameterTable(pipe, "S1999505265", false,
			new[] { SpecTypeId.PipeSize.TypeId, SpecTypeId.PipeDimension.TypeId, SpecTypeId.DuctSize.TypeId }.ToList(),
			new[] { ((BuiltInParameterGroup)(-5000101)).ToString() }.ToList(), "Diameter");
		DataRow row = table.Rows.Cast<DataRow>().Single();
		Assert.Equal("28", row["Value"]);
		Assert.Equal("Double", row["StorageType"]);
		Assert.Equal(SpecTypeId.PipeSize.TypeId, row["Type"]);
		// Value keeps the 28 as shown, while ValueDouble holds the internal value: 28 mm / 304.8
		// is the diameter in feet, compared to nine decimals.
		Assert.Equal(28 / 304.8, (double)row["ValueDouble"], 9);

		// An element-id parameter's value is the element it names, and its group keeps its own column.
		row = ParameterExporter.BuildParameterTable(pipe, "S1999505265", false, null, null, "System Type").Rows.Cast<DataRow>().Single();
		Assert.Equal("Element ID: Domestic Hot Water", row["Value"]);
		Assert.Equal(BuiltInParameterGroup.PG_MECHANICAL.ToString(), row["Group"]);
		Assert.Equal("ElementId", row["StorageType"]);
	}
}
