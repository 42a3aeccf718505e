/*
 * Collects the pipe and duct elements of the active Revit document that can take insulation, shows
 * them in an editor or report grid, and writes the chosen insulation back into the model. Execute
 * and ExecuteWithRowAction both go through RunCommand, which loads the region configuration,
 * copies the document's duct size formatting into AppState and checks that pipe and duct
 * insulation types exist before it calls EditInsulation or ShowReport. Both paths pick element ids
 * with ManageDocuments and turn them into a DataTable through ValueResolver. The report path
 * groups rows and computes girth, area and quantities, while MergeAllSchedules builds per-category
 * schedule tables from such data. Edited rows come back through ApplyInsulationUpdates, which uses
 * one transaction to create or reuse an insulation type per product code and apply it. The static
 * document and type caches are shared by these static helpers and hold a document only while a
 * command is running.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Description = MelteTia.Data.Description;
using Product = MelteTia.Data.Product;
using ProductMaterial = MelteTia.Data.Material;
using RegionConfiguration = MelteTia.RegionConfiguration;

internal sealed partial class InsulationCommand {
	/// <summary>
	/// Raw integers cast to Revit enums. The BuiltInParameter values are read or written with
	/// get_Parameter on insulation types, materials and host elements, and SizeParameterGroup is
	/// passed as text to the parameter export in GetSizeParameterTable.
	/// </summary>
	private const BuiltInParameter InsulationMaterialParameter = (BuiltInParameter)(-1002107);
	private const BuiltInParameter CommentsParameter = (BuiltInParameter)(-1010103);
	private const BuiltInParameter UrlParameter = (BuiltInParameter)(-1010104);
	private const BuiltInParameter DescriptionParameter = (BuiltInParameter)(-1010105);
	private const BuiltInParameter ManufacturerParameter = (BuiltInParameter)(-1010108);
	private const BuiltInParameter ModelParameter = (BuiltInParameter)(-1010109);
	private const BuiltInParameter RequiredParameter = (BuiltInParameter)(-1150430);
	private const BuiltInParameterGroup SizeParameterGroup = (BuiltInParameterGroup)(-5000101);

	/// <summary>
	/// Per-run UI application and document, set at the start of each command run; the instance
	/// methods that build tables and dialogs read them.
	/// </summary>
	private UIApplication m_uiApp;
	private Document m_Document;
	/// <summary>
	/// Static copy of the active document so that static entry points such as
	/// ApplyInsulationUpdates, GetSizeParameterTable and GetParameterValue can reach it while a
	/// dialog is open; it is cleared in the finally block of each run.
	/// </summary>
	private static Document r_Document;
	/// <summary>
	/// Caches of insulation types keyed by type name. They are filled lazily by the
	/// Create*Insulation methods and extended with each duplicated type, so later rows with the
	/// same product code reuse that type; ApplyInsulationUpdates drops them when it ends.
	/// </summary>
	private static Dictionary<string, DuctInsulationType> r_ductInsulationTypes;
	private static Dictionary<string, PipeInsulationType> r_pipeInsulationTypes;

	/// <summary>
	/// Entry point for the editing flow. It reports success even when RunCommand has caught and
	/// logged an exception.
	/// </summary>
	public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
		RunCommand(commandData, ref message, elements, EditInsulation);
		return Result.Succeeded;
	}

	/// <summary>
	/// Same setup as Execute, but it hands the selection to ShowReport instead of the editor.
	/// </summary>
	internal Result ExecuteWithRowAction(ExternalCommandData commandData, ref string message, ElementSet elements) {
		RunCommand(commandData, ref message, elements, ShowReport);
		return Result.Succeeded;
	}

	/// <summary>
	/// The setup order matters: culture and documents first, then configuration file, region
	/// configuration and group, which throw when nothing can be found. Next come the column mapper
	/// and the duct size formatting that SpecSizes, RoundSize and RectangleSize read later. The
	/// callback only runs when the document has at least one pipe and one duct insulation type.
	/// </summary>
	internal void RunCommand(ExternalCommandData commandData, ref string message, ElementSet elements, Action<List<ElementId>, bool> external) {
		try {
			LocalizationSetup.SetCulture(commandData.Application.Application.Language.ToString());
			m_uiApp = commandData.Application;
			m_Document = commandData.Application.ActiveUIDocument.Document;
			r_Document = m_Document;
			ValueResolver.SetDocument(m_Document);

			Selection selection = m_uiApp.ActiveUIDocument.Selection;
			// When there is no selection object, an empty list is used; ManageDocuments then
			// treats that as "use every candidate element".
			List<ElementId> selectedIds = (selection is null) ? new List<ElementId>() : selection.GetElementIds().ToList();

			// LoadConfigurationFile and EnsureRegionSelected throw when no configuration file or
			// group exists; the catch below logs those exceptions instead of showing them.
			LoadConfigurationFile();
			SelectRegionConfiguration();
			EnsureRegionSelected();

			AppState.SetColumnMapper(new ColumnMapper(commandData));
			DuctSettings ductSettings = DuctSettings.GetDuctSettings(m_Document);
			// These separators, prefixes and suffixes drive how duct size strings are split and
			// parsed in RectangleSize and RoundSize, so they must be set before any report is
			// computed.
			AppState.ConnectorSeparator = ductSettings.ConnectorSeparator;
			AppState.RectangularDuctSizeSeparator = ductSettings.RectangularDuctSizeSeparator;
			AppState.RectangularDuctSizeSuffix = ductSettings.RectangularDuctSizeSuffix;
			AppState.OvalDuctSizeSeparator = ductSettings.OvalDuctSizeSeparator;
			AppState.OvalDuctSizeSuffix = ductSettings.OvalDuctSizeSuffix;
			AppState.RoundDuctSizeSuffix = ductSettings.RoundDuctSizeSuffix;
			AppState.RoundDuctSizePrefix = ductSettings.RoundDuctSizePrefix;

			ParameterExporter.SetParameterMap(new Dictionary<string, List<string>> {
				{ StringTable.Get(-1999506595), new List<string> { StringTable.Get(-1999506685), StringTable.Get(-1999506654) } },
				{ StringTable.Get(-1999506721), new List<string> { StringTable.Get(-1999506813), StringTable.Get(-1999506784) } },
				{ StringTable.Get(-1999506847), new List<string> { StringTable.Get(-1999506939), StringTable.Get(-1999506902) } }
			});

			Dictionary<string, PipeInsulationType> pipeInsulationTypes = GetPipeInsulationTypes(m_Document);
			Dictionary<string, DuctInsulationType> ductInsulationTypes = GetDuctInsulationTypes(m_Document);
			// The pipe check comes first, so when both type sets are empty only the pipe message
			// is shown.
			if (pipeInsulationTypes.Count == 0) {
				MessageBox.Show(StringTable.Get(-1999503893),
					StringTable.Get(-1999520142),
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			} else if (ductInsulationTypes.Count == 0) {
				MessageBox.Show(StringTable.Get(-1999504040),
					StringTable.Get(-1999520142),
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			} else {
				// The false argument means the whole document is searched, not just the active
				// view.
				external(selectedIds, false);
			}
		} catch (Exception ex) {
			// Every exception from setup or from the callback ends here, so the command never
			// fails toward Revit.
			ErrorLogger.Log(StringTable.Get(-1999504183) + ex.Message + StringTable.Get(-1999520103) + ex.StackTrace);
		} finally {
			// The finally block clears shared state whether or not the run succeeded, so static
			// helpers cannot reach a stale document after the command ends.
			r_Document = null;
			AppState.GetRegionModel().Reset();
			AppState.SetRegionModel(null);
		}
	}

	/// <summary>
	/// Builds the report: it finds the candidate elements, keeps those with a value for
	/// RequiredParameter, loads their data, groups the rows, computes insulation figures and shows
	/// the result in a dialog.
	/// </summary>
	internal void ShowReport(List<ElementId> elements, bool activeViewOnly) {
		// Records whether the caller passed any ids before ManageDocuments may replace the list;
		// it only decides which of two messages is shown when no element qualifies.
		bool all = elements.Count > 0;
		List<ElementId> candidates = ManageDocuments(ref elements, activeViewOnly);
		// A null result means ManageDocuments has already told the user that nothing qualifies.
		if (candidates is null) return;

		// Keeps only elements whose RequiredParameter value, as read by ValueResolver, is not an
		// empty string.
		List<ElementId> elementIds = candidates.Where(HasRequiredParameter).ToList();

		if (elementIds is null || elementIds.Count == 0) {
			if (all) TaskDialog.Show(StringTable.Get(-1999504158), Localizer.Translate(StringTable.Get(-1999504152), null));
			else TaskDialog.Show(StringTable.Get(-1999504158), Localizer.Translate(StringTable.Get(-1999504222), null));
			return;
		}

		Dictionary<string, string> captions = AppState.GetColumnMapper().GetReportCaptions();
		// The column types come from Type.GetType on stored type names; only two distinct names
		// are used across these nine columns.
		Dictionary<string, Type> columnTypes = new Dictionary<string, Type> {
			{ StringTable.Get(-1999504297), Type.GetType(StringTable.Get(-1999504288)) },
			{ StringTable.Get(-1999507371), Type.GetType(StringTable.Get(-1999504288)) },
			{ StringTable.Get(-1999507453), Type.GetType(StringTable.Get(-1999504288)) },
			{ StringTable.Get(-1999507440), Type.GetType(StringTable.Get(-1999504288)) },
			{ StringTable.Get(-1999507398), Type.GetType(StringTable.Get(-1999504265)) },
			{ StringTable.Get(-1999506453), Type.GetType(StringTable.Get(-1999504265)) },
			{ StringTable.Get(-1999506471), Type.GetType(StringTable.Get(-1999504288)) },
			{ StringTable.Get(-1999504373), Type.GetType(StringTable.Get(-1999504288)) },
			{ StringTable.Get(-1999506491), Type.GetType(StringTable.Get(-1999504288)) }
		};

		DataTable elementTable = ValueResolver.BuildElementTable(m_Document, elementIds, captions, columnTypes, StringTable.Get(-1999504353));
		// The grouping must come before ComputeInsulationValues, because the computed area and
		// quantity columns are written per grouped row, not per element.
		DataTable report = GroupReportRows(elementTable);
		ComputeInsulationValues(report);
		ShowReportDialog(report, captions, null);
	}

	/// <summary>
	/// Collapses element rows that share a thirteen-part composite key into one row per group. The
	/// holder carries the source table into its CreateGroupRow method, which Select calls once per
	/// group.
	/// </summary>
	private DataTable GroupReportRows(DataTable data) {
		SourceTableHolder holder = new SourceTableHolder();
		holder.SourceTable = data;
		return holder.SourceTable.AsEnumerable()
			.GroupBy(DelegateCache.ComplexRowKeySelector ?? (DelegateCache.ComplexRowKeySelector = DelegateCache.Instance.SelectComplexRowKey))
			.Select(holder.CreateGroupRow)
			.CopyToDataTable();
	}

	/// <summary>
	/// Builds one schedule table from three views of each of two connection types: grouped rows,
	/// fitting details and accessory details. The connection types are the same two values
	/// ApplyInsulationUpdates uses to choose pipe or duct insulation. Each builder returns an empty
	/// table with the schedule schema when nothing matches, so the merges always have a schema.
	/// </summary>
	internal static DataTable MergeAllSchedules(DataTable data) {
		DataTable d1 = FilteringConnectionType(StringTable.Get(-1999527546), data);
		DataTable d2 = DuctsDetailTable(StringTable.Get(-1999527546), data);
		DataTable d3 = TerminalsDetailTable(StringTable.Get(-1999527546), data);
		d1.TableName = StringTable.Get(-1999504334);

		DataTable newTypeN1 = FilteringConnectionType(StringTable.Get(-1999527449), data);
		DataTable newTypeN2 = DuctsDetailTable(StringTable.Get(-1999527449), data);
		DataTable newTypeN3 = TerminalsDetailTable(StringTable.Get(-1999527449), data);
		newTypeN1.TableName = StringTable.Get(-1999503420);

		// Copy keeps the first table unchanged; Merge with preserveChanges false appends the rows
		// of the other five tables in this order.
		var newData = d1.Copy();
		newData.Merge(d2, false);
		newData.Merge(d3, false);
		newData.Merge(newTypeN1, false);
		newData.Merge(newTypeN2, false);
		newData.Merge(newTypeN3, false);

		// DataTable.Select with a filter and sort returns the rows in sorted order.
		// CopyToDataTable throws on an empty row set, which is why an empty table is passed
		// through as is.
		var newData2 = newData.Rows.Count == 0 ? newData : newData.Select(StringTable.Get(-1999503394), StringTable.Get(-1999503387)).CopyToDataTable();

		newData2.TableName = StringTable.Get(-1999503474);
		return newData2;
	}

	/// <summary>
	/// Shows the report grid as a modal child of the host window. It uses the document path, the
	/// main and detail column captions and an extra table of the document's insulation types;
	/// ShowReport passes null for the detail captions.
	/// </summary>
	private void ShowReportDialog(DataTable val, Dictionary<string, string> targetParameters, Dictionary<string, string> map) {
		// The dialog is opened editable, since the false value is passed as its read-only flag.
		bool readOnly = false;
		WindowHandleWrapper owner = new WindowHandleWrapper(Process.GetCurrentProcess().MainWindowHandle);
		DataGridDialog form = new DataGridDialog(readOnly);
		form.SetFilePath(m_Document.PathName);
		form.SetMainColumnLabels(targetParameters);
		form.SetDetailColumnLabels(map);
		form.SetMainTable(val);
		form.SetExtraTable(InsulationHelper.BuildInsulationTable(m_Document));
		form.SetColumnSizeMode(DataGridViewAutoSizeColumnsMode.AllCells);
		form.Width = 1200;
		form.Height = 600;
		form.ShowDialog(owner);
	}

	/// <summary>
	/// Selects the rows of one connection type, applies their factor, and groups them with a key
	/// that depends on the type: a five-part key for the first connection type and a four-part key
	/// for the second. Any other type gets an empty schedule table.
	/// </summary>
	private static DataTable FilteringConnectionType(string connType, DataTable data) {
		CategoryTableHolder holder = new CategoryTableHolder();
		holder.CategoryName = connType;
		DataTable result = null;
		string filterString = GetFilterString(holder.CategoryName, string.Empty);
		var rowsArray = data.Select(filterString);
		// CopyToDataTable throws on an empty sequence, so no match is represented by null, which
		// EnsureParameterFactor skips and which returns an empty schedule table below.
		var newData = rowsArray.Length == 0 ? null : rowsArray.CopyToDataTable();
		// The holder keeps an empty table with the schedule schema; CreateGroupRow can reach it
		// through the holder, and it is also the template for the empty result.
		holder.CategoryTable = CreateScheduleTable();
		// The factor is applied to the copy before grouping, so grouped totals already include it;
		// the source table passed in is not changed.
		EnsureParameterFactor(newData);
		if (newData is null) return holder.CategoryTable.Copy();

		if (holder.CategoryName == StringTable.Get(-1999527546)) {
			var table = newData.AsEnumerable()
				.GroupBy(DelegateCache.PipeRowKeySelector ?? (DelegateCache.PipeRowKeySelector = DelegateCache.Instance.SelectPipeRowKey))
				.Select(holder.CreateGroupRow)
				.CopyToDataTable();
			result = table.Rows.Count == 0 ? table : table.Select(StringTable.Get(-1999503394), StringTable.Get(-1999503387)).CopyToDataTable();
		} else if (holder.CategoryName == StringTable.Get(-1999527449)) {
			var table = newData.AsEnumerable()
				.GroupBy(DelegateCache.DuctRowKeySelector ?? (DelegateCache.DuctRowKeySelector = DelegateCache.Instance.SelectDuctRowKey))
				.Select(holder.CreateGroupRow)
				.CopyToDataTable();
			result = table.Rows.Count == 0 ? table : table.Select(StringTable.Get(-1999503394), StringTable.Get(-1999503387)).CopyToDataTable();
		} else
			return holder.CategoryTable.Copy();

		return result;
	}

	/// <summary>
	/// Selects rows of one connection type, keeps only those the fitting predicate accepts, and
	/// groups them by a single-value key. When filtering leaves nothing, it returns the empty
	/// schedule table.
	/// </summary>
	private static DataTable DuctsDetailTable(string connType, DataTable data) {
		DefaultTableHolder holder = new DefaultTableHolder();
		string filterString = GetFilterString(connType, string.Empty);
		var rowsArray = data.Select(filterString);
		var newData = rowsArray.Length == 0 ? null : rowsArray.CopyToDataTable();

		holder.DefaultTable = CreateScheduleTable();
		EnsureParameterFactor(newData);
		if (newData is null) return holder.DefaultTable.Copy();

		var table = newData.AsEnumerable()
			.Where(DelegateCache.RowFilterPredicate ?? (DelegateCache.RowFilterPredicate = DelegateCache.Instance.IsFittingRow))
			.GroupBy(DelegateCache.FittingKeySelector ?? (DelegateCache.FittingKeySelector = DelegateCache.Instance.SelectFittingKey))
			.Select(holder.CreateGroupRow)
			.ToArray();

		// The result is materialised first so its count can be checked; CopyToDataTable would
		// throw on an empty array.
		if (table.Count() == 0) return holder.DefaultTable.Copy();
		var newData2 = table.CopyToDataTable();
		if (newData2.Rows.Count == 0) return newData2;
		else return newData2.Select(StringTable.Get(-1999503394), StringTable.Get(-1999503387)).CopyToDataTable();
	}

	/// <summary>
	/// Selects rows of one connection type and groups them by a single-value accessory key. There
	/// is no empty check after grouping, because a non-null table has rows, and rows always form at
	/// least one group.
	/// </summary>
	private static DataTable TerminalsDetailTable(string connType, DataTable data) {
		FallbackTableHolder holder = new FallbackTableHolder();
		string filterString = GetFilterString(connType, string.Empty);
		var rowsArray = data.Select(filterString);
		var newData = rowsArray.Length == 0 ? null : rowsArray.CopyToDataTable();

		holder.FallbackTable = CreateScheduleTable();
		EnsureParameterFactor(newData);

		var newData2 = newData is null
			? holder.FallbackTable.Copy()
			: newData.AsEnumerable()
				.GroupBy(DelegateCache.AccessoryKeySelector ?? (DelegateCache.AccessoryKeySelector = DelegateCache.Instance.SelectAccessoryKey))
				.Select(holder.CreateGroupRow)
				.CopyToDataTable();

		if (newData2.Rows.Count == 0) return newData2;
		else return newData2.Select(StringTable.Get(-1999503394), StringTable.Get(-1999503387)).CopyToDataTable();
	}

	/// <summary>
	/// Scales the area, length, quantity and pieces columns of each row by that row's factor. For
	/// example, factor 2 with length 1500 and pieces 3 gives 3000 and 6. Length, pieces and factor
	/// go through Convert.ToInt32 on their text, so a decimal or empty value throws
	/// FormatException.
	/// </summary>
	private static void EnsureParameterFactor(DataTable table) {
		if (table is null) return;

		for (int i = 0; i < table.Rows.Count; i++) {
			var row = table.Rows[i];

			// Factor, length and pieces are read as integers, area and quantity as double.
			int factor = Convert.ToInt32(row[StringTable.Get(-1999506491)].ToString());
			double area = Convert.ToDouble(row[StringTable.Get(-1999507398)].ToString());
			int length = Convert.ToInt32(row[StringTable.Get(-1999507371)].ToString());
			double quantity = Convert.ToDouble(row[StringTable.Get(-1999506453)].ToString());
			int pieces = Convert.ToInt32(row[StringTable.Get(-1999506471)].ToString());

			row[StringTable.Get(-1999507398)] = area * factor;
			row[StringTable.Get(-1999507371)] = length * factor;
			row[StringTable.Get(-1999506453)] = quantity * factor;
			row[StringTable.Get(-1999506471)] = pieces * factor;
		}
	}

	/// <summary>
	/// Creates an empty table whose column names are the keys of GetColumnTitles and whose types
	/// come from GetColumnTypes. The two dictionaries must keep the same keys for every column to
	/// get a type.
	/// </summary>
	private static DataTable CreateScheduleTable() {
		Dictionary<string, string> dictionary = GetColumnTitles();
		Dictionary<string, Type> param = GetColumnTypes();

		return DataTableHelper.CreateTable(dictionary.Keys.ToList().ToArray(), param);
	}

	/// <summary>
	/// Maps each schedule column name to its translated caption. Some captions are built as a
	/// translated label, an opening string, a translated unit and a closing string.
	/// </summary>
	internal static Dictionary<string, string> GetColumnTitles() {
		return new Dictionary<string, string> {
			{ StringTable.Get(-1999506537), Localizer.Translate(StringTable.Get(-1999503446), null) },
			{ StringTable.Get(-1999506532), Localizer.Translate(StringTable.Get(-1999530131), null) },
			{ StringTable.Get(-1999506510), Localizer.Translate(StringTable.Get(-1999503432), null) + StringTable.Get(-1999503532) + Localizer.Translate(StringTable.Get(-1999523046), null) + StringTable.Get(-1999503518) },
			{ StringTable.Get(-1999506523), Localizer.Translate(StringTable.Get(-1999503510), null) + StringTable.Get(-1999503532) + Localizer.Translate(StringTable.Get(-1999523046), null) + StringTable.Get(-1999503518) },
			{ StringTable.Get(-1999506553), Localizer.Translate(StringTable.Get(-1999503490), null) + StringTable.Get(-1999503532) + Localizer.Translate(StringTable.Get(-1999503607), null) + StringTable.Get(-1999503518) },
			{ StringTable.Get(-1999532346), Localizer.Translate(StringTable.Get(-1999503592), null) + StringTable.Get(-1999503532) + Localizer.Translate(StringTable.Get(-1999503575), null) + StringTable.Get(-1999503518) },
			{ StringTable.Get(-1999506545), Localizer.Translate(StringTable.Get(-1999503557), null) },
			{ StringTable.Get(-1999503666), Localizer.Translate(StringTable.Get(-1999503657), null) }
		};
	}

	/// <summary>
	/// Column types for the schedule table, keyed by the same names as GetColumnTitles: text for
	/// identifying columns, int for counts and lengths, double for areas and quantities.
	/// </summary>
	internal static Dictionary<string, Type> GetColumnTypes() {
		return new Dictionary<string, Type> {
			{ StringTable.Get(-1999506537), typeof(string) },
			{ StringTable.Get(-1999506532), typeof(string) },
			{ StringTable.Get(-1999506510), typeof(int) },
			{ StringTable.Get(-1999506523), typeof(int) },
			{ StringTable.Get(-1999506553), typeof(double) },
			{ StringTable.Get(-1999532346), typeof(double) },
			{ StringTable.Get(-1999506545), typeof(int) },
			{ StringTable.Get(-1999503666), typeof(string) }
		};
	}

	/// <summary>
	/// Builds a DataTable filter expression that matches one connection type. When a
	/// comma-separated list is given, each item is formatted with a second template, and the items
	/// are joined and wrapped and then appended. With an empty second argument, as the schedule
	/// builders pass, only the connection filter is returned.
	/// </summary>
	private static string GetFilterString(string connType, string elbowQuantityString) {
		string text = string.Format(StringTable.Get(-1999503633), connType);
		if (!string.IsNullOrEmpty(elbowQuantityString)) {
			string text2 = StringTable.Get(-1999503743);
			// For example "a,b" becomes two formatted items, joined by the separator string,
			// between the opening and closing strings.
			string[] array = elbowQuantityString.Split(',');
			for (int i = 0; i < array.Length; i++) {
				array[i] = string.Format(text2, array[i]);
			}
			text = text + StringTable.Get(-1999503719) + string.Join(StringTable.Get(-1999503702), array) + StringTable.Get(-1999503695);
		}
		return text;
	}

	/// <summary>
	/// Fills computed columns for each report row. It derives a girth from the pipe or duct sizes
	/// and thickness, then the area, a length-based quantity and a piece count. Rows are edited in
	/// place, and a thickness or length that is not numeric throws.
	/// </summary>
	internal void ComputeInsulationValues(DataTable data) {
		int index = 0;
		while (index < data.Rows.Count) {
			DataRow row = data.Rows[index];

			// The system type decides which girth routine runs; rows of any other type keep a
			// girth of 0, which makes area, quantity and pieces 0.
			Product.SystemType systemType = RegionModel.GetSystemType(row);
			string strComponentCode = row[StringTable.Get(-1999507344)].ToString();
			string thicknessText = row[StringTable.Get(-1999505853)].ToString();
			string lengthText = row[StringTable.Get(-1999507371)].ToString();

			// Region and product labels are written before the numbers so that every row gets
			// them, even one whose girth stays 0.
			RegionModel.ApplyRegionLabel(row);
			RegionModel.ApplyProductLabel(row);

			double circumference = 0d;
			if (systemType == Product.SystemType.Pipes) {
				circumference = CalculateElbowQuantity(row, strComponentCode, circumference);
			} else if (systemType == Product.SystemType.Ducts) {
				circumference = CalculateProductVolume(row, strComponentCode, circumference);
			}

			double length = Convert.ToDouble(lengthText);
			double w = circumference;
			// Rounds length up to whole units of 1000. Example: length 2500 with girth 339.3 gives
			// productLength 3, quantity 3 × 339.3 / 1000 ≈ 1.02, and area 2.5 × 0.3393 ≈ 0.8483.
			int productLength = (int)Math.Ceiling(length / 1000d);
			double num6 = productLength * w;
			// Pieces are only reported for component codes that contain one of these three tokens;
			// every other row gets 0.
			bool allowQuantityByMinute = strComponentCode.Contains(StringTable.Get(-1999503687)) || strComponentCode.Contains(StringTable.Get(-1999503804)) || strComponentCode.Contains(StringTable.Get(-1999503781));
			double productArea = length / 1000d * w / 1000d;
			// Math.Round uses round-half-to-even by default. With the area of 0.8483 from the
			// example, 0.8483 × 9 ≈ 7.63 rounds to 8 pieces.
			int quantityByMinute = (int)Math.Round(productArea * 9);
			// Any unit text that ExtractUnitPrefix finds is removed from the thickness before
			// parsing.
			string productCodeSuffix = RegionModel.ExtractUnitPrefix(thicknessText).Trim();
			if (!string.IsNullOrEmpty(productCodeSuffix)) {
				thicknessText = thicknessText.Replace(productCodeSuffix, string.Empty).Trim();
			}
			// Convert.ToInt16 throws when the thickness is not an integer or is outside the Int16
			// range.
			row[StringTable.Get(-1999507453)] = Convert.ToInt16(thicknessText);
			row[StringTable.Get(-1999504373)] = (int)Math.Round(circumference);
			row[StringTable.Get(-1999507398)] = Math.Round(productArea, 4);
			// A length that rounds up to 0, such as 0, gives a quantity of 0 instead of a computed
			// value.
			row[StringTable.Get(-1999506453)] = (productLength != 0) ? Math.Round(num6 / 1000d, 2) : 0d;
			row[StringTable.Get(-1999506471)] = (allowQuantityByMinute && quantityByMinute != 0) ? quantityByMinute : 0;
			index++;
		}
	}

	/// <summary>
	/// Computes a pipe girth only when the component code contains the marker. The inner size is
	/// the text after the first '=', with any unit removed, and it is also stored in the row.
	/// Without the marker, the value passed in is returned unchanged. A code with the marker but no
	/// '=' throws IndexOutOfRangeException.
	/// </summary>
	private static double CalculateElbowQuantity(DataRow row, string strComponentCode, double elbowQuantity) {
		if (strComponentCode.Contains(StringTable.Get(-1999529001))) {
			string intStr2 = strComponentCode.Split(new char[]
			{
				'='
			})[1];
			string intStr = RegionModel.ExtractUnitPrefix(intStr2).Trim();
			if (!string.IsNullOrEmpty(intStr)) {
				intStr2 = intStr2.Replace(intStr, string.Empty).Trim();
			}
			int N = Convert.ToInt32(intStr2);
			row[StringTable.Get(-1999507440)] = N;
			string strOutsideWeigth = row[StringTable.Get(-1999505853)].ToString();

			intStr = RegionModel.ExtractUnitPrefix(strOutsideWeigth).Trim();

			if (!string.IsNullOrEmpty(intStr)) {
				strOutsideWeigth = strOutsideWeigth.Replace(intStr, string.Empty).Trim();
			}
			int O = Convert.ToInt32(strOutsideWeigth);
			// Girth of the insulated pipe from inner size N and thickness O, with 20% added: N=50,
			// O=20 gives (50 + 40) * π ≈ 282.7, and 282.7 * 1.2 ≈ 339.3.
			elbowQuantity = (N + 2 * O) * 3.141592653589793;
			elbowQuantity *= 1.2;
		}
		return elbowQuantity;
	}

	/// <summary>
	/// Computes a duct girth from a size column that may list several connector sizes joined by the
	/// document's connector separator. Each size is measured with the thickness added, and the
	/// largest rectangular, round or oval result wins. Sizes that cannot be parsed add nothing.
	/// </summary>
	private double CalculateProductVolume(DataRow row, string strComponentCode, double elbowQuantity) {
		var strOutsideWeigth = row[StringTable.Get(-1999505853)].ToString();
		var num3 = RegionModel.ExtractUnitPrefix(strOutsideWeigth).Trim();
		if (!string.IsNullOrEmpty(num3)) {
			strOutsideWeigth = strOutsideWeigth.Replace(num3, string.Empty).Trim();
		}
		int N = Convert.ToInt32(strOutsideWeigth);
		string sizes = row[StringTable.Get(-1999531435)].ToString();
		string[] separators = new string[]
		{
				AppState.ConnectorSeparator
		};
		string[] array = sizes.Split(separators, StringSplitOptions.RemoveEmptyEntries);

		double num4 = 0d;
		double num5 = 0d;
		double num6 = 0d;
		foreach (var sizeStr in array) {
			SpecSizes(ref num4, ref num5, ref num6, sizeStr, N);
		}

		// Takes the largest of the start value and the three per-shape maxima, so with a start of
		// 0 an unparseable size list yields 0.
		elbowQuantity = Math.Max(elbowQuantity, num5);
		elbowQuantity = Math.Max(elbowQuantity, num4);
		elbowQuantity = Math.Max(elbowQuantity, num6);
		return elbowQuantity;
	}

	/// <summary>
	/// Picks a shape from the separator in the size text. The rectangular separator is tested
	/// first, the oval separator next, and text with neither is treated as round. Any exception is
	/// swallowed, so the running maxima stay as they were.
	/// </summary>
	private void SpecSizes(ref double rectType, ref double roundType, ref double ovalType, string sizeStr, int internalSize) {
		try {
			if (sizeStr.Contains(AppState.RectangularDuctSizeSeparator)) {
				RectangleSize(ref rectType, sizeStr, internalSize);
			} else if (sizeStr.Contains(AppState.OvalDuctSizeSeparator)) {
				RectangleSize(ref ovalType, sizeStr, internalSize);
			} else {
				RoundSize(ref roundType, sizeStr, internalSize);
			}
		} catch (Exception) {
		}
	}

	/// <summary>
	/// Removes the round size suffix and prefix, then takes the girth of the diameter plus twice
	/// the thickness, plus 20%. Example: diameter 100 with thickness 50 gives (100 + 100) × π × 1.2
	/// ≈ 753.98. A parse failure leaves the running maximum unchanged.
	/// </summary>
	private void RoundSize(ref double volume, string sizeStr, int size) {
		try {
			string text = sizeStr;
			string value = AppState.RoundDuctSizeSuffix;
			string value2 = AppState.RoundDuctSizePrefix;
			if (text.EndsWith(value)) {
				text = text.Substring(0, sizeStr.Length - value.Length);
			}
			if (text.StartsWith(value2)) {
				text = text.Substring(value2.Length);
			}
			double num = (RegionModel.ParseSizeNumber(text) + 2 * size) * 3.141592653589793 * 1.2;
			volume = Math.Max(volume, num);
		} catch (Exception) {
		}
	}

	/// <summary>
	/// Rectangular girth is the perimeter 2 × (a + b) plus 8 × thickness; oval girth uses 2π × the
	/// root mean square of the half-axes grown by the thickness. Both are then raised by 15%.
	/// Example: 400 × 200 with thickness 50 gives 1600 rectangular (1840 after the 15%), or 2π ×
	/// √42500 ≈ 1295.3 oval (≈ 1489.6 after).
	/// </summary>
	private void RectangleSize(ref double volume, string sizeStr, int size) {
		try {
			bool containsOvalType = sizeStr.Contains(AppState.OvalDuctSizeSeparator);
			string concatenator = containsOvalType ? AppState.OvalDuctSizeSeparator : AppState.RectangularDuctSizeSeparator;
			string suffix = containsOvalType ? AppState.OvalDuctSizeSuffix : AppState.RectangularDuctSizeSuffix;
			sizeStr = string.IsNullOrEmpty(suffix) ? sizeStr : sizeStr.Replace(suffix, string.Empty);
			string[] array = sizeStr.Split(new string[]
			{
						concatenator
			}, StringSplitOptions.RemoveEmptyEntries);
			// Fewer than two parts after splitting throws IndexOutOfRangeException, which the
			// catch swallows, so that size is skipped.
			double num = RegionModel.ParseSizeNumber(array[0]);
			double num2 = RegionModel.ParseSizeNumber(array[1]);
			double num3 = 2d * (num + num2) + 8 * size;
			if (containsOvalType) {
				double val = Math.Min(num, num2);
				double val2 = Math.Max(num, num2);
				double num4 = val / 2d + size;
				double num5 = val2 / 2d + size;
				num3 = 6.283185307179586 * Math.Sqrt((num4 * num4 + num5 * num5) / 2d);
			}

			num3 = Math.Round(num3 * 1.15, 4);

			volume = Math.Max(volume, num3);
		} catch (Exception) {
		}
	}

	/// <summary>
	/// Runs the same setup and checks as RunCommand but always opens the editor, and it returns
	/// nothing to Revit.
	/// </summary>
	internal void RunCommandWithoutResult(ExternalCommandData commandData, ref string message, ElementSet elements) {
		try {
			LocalizationSetup.SetCulture(commandData.Application.Application.Language.ToString());
			m_uiApp = commandData.Application;
			m_Document = commandData.Application.ActiveUIDocument.Document;
			r_Document = m_Document;
			ValueResolver.SetDocument(m_Document);

			Selection selection = m_uiApp.ActiveUIDocument.Selection;
			List<ElementId> selectedIds = (selection is null) ? new List<ElementId>() : selection.GetElementIds().ToList();

			LoadConfigurationFile();
			SelectRegionConfiguration();
			EnsureRegionSelected();

			AppState.SetColumnMapper(new ColumnMapper(commandData));
			DuctSettings ductSettings = DuctSettings.GetDuctSettings(m_Document);
			AppState.ConnectorSeparator = ductSettings.ConnectorSeparator;
			AppState.RectangularDuctSizeSeparator = ductSettings.RectangularDuctSizeSeparator;
			AppState.RectangularDuctSizeSuffix = ductSettings.RectangularDuctSizeSuffix;
			AppState.OvalDuctSizeSeparator = ductSettings.OvalDuctSizeSeparator;
			AppState.OvalDuctSizeSuffix = ductSettings.OvalDuctSizeSuffix;
			AppState.RoundDuctSizeSuffix = ductSettings.RoundDuctSizeSuffix;
			AppState.RoundDuctSizePrefix = ductSettings.RoundDuctSizePrefix;

			ParameterExporter.SetParameterMap(new Dictionary<string, List<string>> {
				{ StringTable.Get(-1999506595), new List<string> { StringTable.Get(-1999506685), StringTable.Get(-1999506654) } },
				{ StringTable.Get(-1999506721), new List<string> { StringTable.Get(-1999506813), StringTable.Get(-1999506784) } },
				{ StringTable.Get(-1999506847), new List<string> { StringTable.Get(-1999506939), StringTable.Get(-1999506902) } }
			});

			Dictionary<string, PipeInsulationType> pipeInsulationTypes = GetPipeInsulationTypes(m_Document);
			Dictionary<string, DuctInsulationType> ductInsulationTypes = GetDuctInsulationTypes(m_Document);
			if (pipeInsulationTypes.Count == 0) {
				MessageBox.Show(StringTable.Get(-1999503893),
					StringTable.Get(-1999520142),
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			} else if (ductInsulationTypes.Count == 0) {
				MessageBox.Show(StringTable.Get(-1999504040),
					StringTable.Get(-1999520142),
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			} else {
				EditInsulation(selectedIds, false);
			}
		} catch (Exception ex) {
			ErrorLogger.Log(StringTable.Get(-1999504183) + ex.Message + StringTable.Get(-1999520103) + ex.StackTrace);
		} finally {
			r_Document = null;
			AppState.GetRegionModel().Reset();
			AppState.SetRegionModel(null);
		}
	}

	/// <summary>
	/// Finds the region configuration file. The file named in the registry is used if it exists in
	/// the configuration folder under the application path; otherwise the first file the repository
	/// lists is used, and an exception is thrown when there is none. The chosen file name is
	/// written back to the registry, so the next run uses the same file.
	/// </summary>
	internal static void LoadConfigurationFile() {
		string path = RegistrySettings.GetRegionName();
		string str = null;
		if (!string.IsNullOrEmpty(path)) {
			str = System.IO.Path.Combine(AppState.ApplicationPath, StringTable.Get(-1999532737), path);
			if (!System.IO.File.Exists(str)) {
				str = null;
			}
		}
		if (string.IsNullOrEmpty(str)) {
			List<string> workingDirs = AppState.GetRegionRepository().GetConfigurationFiles();

			if (workingDirs.Count == 0) {
				throw new Exception(StringTable.Get(-1999503769));
			}

			str = workingDirs[0];
		}

		AppState.GetRegionModel().LoadRegionFromXml(str);
		RegistrySettings.SetRegionName(System.IO.Path.GetFileName(str));
	}

	/// <summary>
	/// Applies the region configuration whose name is stored in the registry. When nothing is
	/// stored or the name is not among the configurations of the current region, the current
	/// configuration stays.
	/// </summary>
	internal static void SelectRegionConfiguration() {
		var regionName = RegistrySettings.GetCategoryName();
		if (string.IsNullOrEmpty(regionName)) return;

		// ToDictionary throws when two configurations share a name.
		Dictionary<string, RegionConfiguration> regionInfos = AppState.GetRegionRepository()
			.GetRegionConfigurations(AppState.GetRegion())
			.ToDictionary(DelegateCache.RegionConfigurationKeySelector ?? (DelegateCache.RegionConfigurationKeySelector = DelegateCache.Instance.SelectRegionName));
		if (!regionInfos.Keys.Contains(regionName)) return;

		AppState.SetRegionConfiguration(regionInfos[regionName]);
		AppState.GetRegionModel().RegionConfig = AppState.GetActiveRegionConfig();
	}

	/// <summary>
	/// Makes sure a group name is set. The registry value is used if present; otherwise the UI
	/// language is preferred, then a fixed default name, then the first listed group, and an
	/// exception is thrown when the list is empty. A newly chosen name is saved to the registry.
	/// </summary>
	internal static void EnsureRegionSelected() {
		AppState.SetGroupName(RegistrySettings.GetGroupName());
		if (string.IsNullOrEmpty(AppState.GetGroupName())) {
			List<string> list = ConfigurationList.GetGroupNames(AppState.GetRegion());
			if (list.Contains(Localizer.Language)) {
				AppState.SetGroupName(Localizer.Language);
			} else if (list.Contains(StringTable.Get(-1999506439))) {
				AppState.SetGroupName(StringTable.Get(-1999506439));
			} else if (list.Count > 0) {
				AppState.SetGroupName(list[0]);
			} else {
				throw new Exception(StringTable.Get(-1999503859));
			}
			RegistrySettings.SetGroupName(AppState.GetGroupName());
		}
	}

	/// <summary>
	/// Editing flow: it picks the ids, loads four typed columns plus the mapped editor captions
	/// into a table, fills the headers, and opens the editor form for that region.
	/// </summary>
	private void EditInsulation(List<ElementId> elements, bool activeViewOnly) {
		var elementIds = ManageDocuments(ref elements, activeViewOnly);
		if (elementIds is null) return;

		Dictionary<string, string> captions = AppState.GetColumnMapper().GetEditorCaptions();
		Dictionary<string, Type> columnTypes = new Dictionary<string, Type> {
			{ StringTable.Get(-1999504952), Type.GetType(StringTable.Get(-1999504933)) },
			{ StringTable.Get(-1999504297), Type.GetType(StringTable.Get(-1999504288)) },
			{ StringTable.Get(-1999531506), Type.GetType(StringTable.Get(-1999504288)) },
			{ StringTable.Get(-1999531499), Type.GetType(StringTable.Get(-1999504288)) }
		};

		DataTable table = ValueResolver.BuildElementTable(m_Document, elementIds, captions, columnTypes, StringTable.Get(-1999504353));
		ColumnMapper.FillDataTableHeaders(table);
		ShowEditorForm(elementIds, table, captions);
	}

	/// <summary>
	/// Returns the ids to show, or null after telling the user there are none. Candidates come from
	/// the active view or the whole document, and they also seed the piping system cache. The
	/// selection is narrowed with the two InsulationHelper filters. When the selection is empty or
	/// yields nothing, the candidate list is used instead, and the caller's list is replaced
	/// through the ref parameter.
	/// </summary>
	private List<ElementId> ManageDocuments(ref List<ElementId> selectedIds, bool activeViewOnly) {
		List<ElementId> elementIds = null;
		if (activeViewOnly) {
			var elementCollector = new FilteredElementCollector(m_Document, m_Document.ActiveView.Id);
			elementIds = InsulationHelper.CollectInsulatableElementIdsIn(m_Document, elementCollector.ToElementIds());
		} else {
			elementIds = InsulationHelper.CollectInsulatableElementIds(m_Document);
		}
		List<ElementId> insulatableIds = InsulationHelper.FilterInsulatableIds(m_Document, elementIds);
		// The cache is filled from all insulatable candidates, not just the selection, before any
		// table is built.
		ValueResolver.PopulatePipingSystemCache(m_Document, insulatableIds);

		if (selectedIds.Count == 0) {
			selectedIds = elementIds;
		}

		var list = new List<ElementId>();
		var pipeElements = InsulationHelper.FilterInsulatableIds(m_Document, selectedIds);
		var ductElements = InsulationHelper.FilterDuctIds(m_Document, selectedIds);
		list.AddRange(pipeElements);
		list.AddRange(ductElements);

		// Ids from the two filters are added one after the other, so an id that both filters
		// return appears twice.
		if (list.Count != 0) return list;

		selectedIds = elementIds;

		var pipeElements2 = InsulationHelper.FilterInsulatableIds(m_Document, selectedIds);
		var ductElements2 = InsulationHelper.FilterDuctIds(m_Document, selectedIds);
		list.AddRange(pipeElements2);
		list.AddRange(ductElements2);

		if (list.Count != 0) return list;

		MessageBox.Show(StringTable.Get(-1999504916));
		return null;
	}

	/// <summary>
	/// Adds the link column if needed, then opens the form for the region's GUI mode as a modal
	/// child of the host window. One mode uses DataEditorForm, the listed others use MainForm, and
	/// an unmatched mode opens nothing. It returns true in every case.
	/// </summary>
	private bool ShowEditorForm(List<ElementId> l, DataTable data, Dictionary<string, string> targetParameters) {
		if (data != null) {
			EnsureNoLinkExists(data, targetParameters);
		}
		WindowHandleWrapper owner = new WindowHandleWrapper(Process.GetCurrentProcess().MainWindowHandle);

		if (AppState.GetRegion().RegionGUIMode == StringTable.Get(-1999534109)) {
			var form = new MainForm();
			form.SetColumnCaptions(targetParameters);
			form.SetMainTable(data);
			form.SetEditTable(InsulationHelper.BuildInsulationTable(m_Document));
			form.SetColumnAutoSizeMode(DataGridViewAutoSizeColumnsMode.AllCells);
			form.Width = 1200;
			form.Height = 600;
			form.ShowDialog(owner);
		} else if (AppState.GetRegion().RegionGUIMode == StringTable.Get(-1999532033)) {
			var form = new MelteTia.DataEditorForm();
			form.SetColumnTitles(targetParameters);
			form.SetMainTable(data);
			form.SetSourceTable(InsulationHelper.BuildInsulationTable(m_Document));
			form.SetAutoSizeMode(DataGridViewAutoSizeColumnsMode.AllCells);
			form.Width = 1200;
			form.Height = 600;
			form.ShowDialog(owner);
		} else if (AppState.GetRegion().RegionGUIMode == StringTable.Get(-1999534259)) {
			var form = new MainForm();
			form.SetColumnCaptions(targetParameters);
			form.SetMainTable(data);
			form.SetEditTable(InsulationHelper.BuildInsulationTable(m_Document));
			form.SetColumnAutoSizeMode(DataGridViewAutoSizeColumnsMode.AllCells);
			form.Width = 1200;
			form.Height = 600;
			form.ShowDialog(owner);
		} else if (AppState.GetRegion().RegionGUIMode == StringTable.Get(-1999534419) || AppState.GetRegion().RegionGUIMode == StringTable.Get(-1999534433) || AppState.GetRegion().RegionGUIMode == StringTable.Get(-1999535859)) {
			var form = new MainForm();
			form.SetColumnCaptions(targetParameters);
			form.SetMainTable(data);
			form.SetEditTable(InsulationHelper.BuildInsulationTable(m_Document));
			form.SetColumnAutoSizeMode(DataGridViewAutoSizeColumnsMode.AllCells);
			form.Width = 1200;
			form.Height = 600;
			form.ShowDialog(owner);
		}
		return true;
	}

	/// <summary>
	/// Adds the link column at position 0, with the same type name as the first editor column, and
	/// registers its caption. Each step is skipped when its item is already present, so repeated
	/// calls change nothing.
	/// </summary>
	private static void EnsureNoLinkExists(DataTable data, Dictionary<string, string> targetParameters) {
		if (data != null && !data.Columns.Contains(StringTable.Get(-1999504992))) {
			data.Columns.Add(StringTable.Get(-1999504992), Type.GetType(StringTable.Get(-1999504933))).SetOrdinal(0);
		}
		if (targetParameters != null && !targetParameters.ContainsKey(StringTable.Get(-1999504992))) {
			targetParameters.Add(StringTable.Get(-1999504992), StringTable.Get(-1999504977));
		}
	}

	/// <summary>
	/// Writes the edited rows to the model inside one transaction with a progress dialog. Any
	/// exception rolls back every change and is rethrown. Rows are skipped when their product code
	/// starts with the translated marker, or when their status starts with the translated tip
	/// unless allowResetType is set.
	/// </summary>
	internal static void ApplyInsulationUpdates(DataRow[] rows, bool allowResetType, Document m_Document, System.Windows.Forms.Form form) {
		// A null document falls back to the static one, which is only set while a command run is
		// in progress.
		if (m_Document == null) {
			m_Document = r_Document;
		}
		string tip = Localizer.Translate(StringTable.Get(-1999504969), null);
		int numOfRows = rows.Length;
		string hint = Localizer.Translate(StringTable.Get(-1999505082), null)
			.Replace(StringTable.Get(-1999505056), numOfRows.ToString());

		using (ProgressDialog progress = new ProgressDialog(Localizer.Translate(StringTable.Get(-1999505042), null), hint, numOfRows, form)) {
			using (Transaction t = new Transaction(m_Document, StringTable.Get(-1999526214))) {
				try {
					t.Start();

					foreach (DataRow dataRow in rows) {
						progress.IncrementProgress();

						var systemType = dataRow[StringTable.Get(-1999535666)].ToString();
						var pointId = dataRow[StringTable.Get(-1999505137)].ToString();
						var productCode = dataRow[StringTable.Get(-1999507344)].ToString();

						if (productCode.StartsWith(Localizer.Translate(StringTable.Get(-1999524452), null))) continue;

						var productStatus = dataRow[StringTable.Get(-1999505131)].ToString();
						var addingAllowed = !productStatus.StartsWith(tip) || allowResetType;
						if (!addingAllowed) continue;

						// Removes the translated unit text from the thickness; the rest must parse
						// as an integer in the Create* methods, or the whole transaction rolls
						// back.
						var thickness = dataRow[StringTable.Get(-1999505853)].ToString().Replace(Localizer.Translate(StringTable.Get(-1999523046), null), string.Empty).Trim();
						// int.Parse throws on a non-numeric id, which also rolls back every row
						// already processed.
						var id = new ElementId(int.Parse(pointId));

						Element insulation = null;
						// Only the two connection type values get insulation; rows of any other
						// type are counted in the progress but leave insulation null.
						if (systemType == StringTable.Get(-1999527546)) {
							insulation = CreatePipeInsulation(m_Document, id, productCode, thickness, t);
						} else if (systemType == StringTable.Get(-1999527449)) {
							insulation = CreateDuctInsulation(m_Document, id, productCode, thickness, t);
						}

						// In one GUI mode, a non-empty description from the row is also written to
						// the new insulation element, limited to duct and pipe insulation
						// categories.
						if (AppState.GetRegion().RegionGUIMode == StringTable.Get(-1999534419)) {
							var strDescription = dataRow[StringTable.Get(-1999534406)].ToString();
							if (!string.IsNullOrEmpty(strDescription)) {
								var builtInCategoryArray = new BuiltInCategory[] {
									BuiltInCategory.OST_DuctInsulations,
									BuiltInCategory.OST_PipeInsulations
								};
								AppState.GetColumnMapper().SetElementParameter(insulation, StringTable.Get(-1999505116), strDescription, builtInCategoryArray, t);
							}
						}
					}

					t.Commit();
				} catch (Exception) {
					t.RollBack();
					throw;
				} finally {
					// The type caches are dropped whether the transaction commits or rolls back, so
					// the next run reads the types again from the document.
					r_pipeInsulationTypes = null;
					r_ductInsulationTypes = null;
				}
			}
		}
	}

	/// <summary>
	/// Returns duct insulation for the host, using a type named after the product code. A missing
	/// type is made by duplicating a template type: one of two preferred names, else the first
	/// cached type. The new type gets product properties and a material found by name or created
	/// with the region's color, and it is cached for later rows. With no template, it returns null.
	/// </summary>
	private static DuctInsulation CreateDuctInsulation(Document m_Document, ElementId pointId, string productCode, string thicknessText, Transaction t) {
		if (r_ductInsulationTypes == null) {
			r_ductInsulationTypes = GetDuctInsulationTypes(m_Document);
		}
		DuctInsulationType productType = null;
		if (r_ductInsulationTypes.ContainsKey(productCode)) {
			productType = r_ductInsulationTypes[productCode];
		} else {
			DuctInsulationType t2 = null;
			if (r_ductInsulationTypes.ContainsKey(StringTable.Get(-1999505102))) {
				t2 = r_ductInsulationTypes[StringTable.Get(-1999505102)];
			} else if (r_ductInsulationTypes.ContainsKey(StringTable.Get(-1999505092))) {
				t2 = r_ductInsulationTypes[StringTable.Get(-1999505092)];
			} else if (r_ductInsulationTypes.Count > 0) {
				t2 = r_ductInsulationTypes.Values.First();
			}
			if (t2 is null) {
				return null;
			}
			productType = InsulationHelper.DuplicateDuctInsulationType(m_Document, t2, productCode, t);
			var text = productCode;
			SetProductProperties(productType, text);
			var InsulationMap = GetInsulationMap(m_Document);
			Material material = null;
			// Indexing the region's duct products throws KeyNotFoundException for an unknown code,
			// which rolls back the transaction.
			var materialText = AppState.GetRegionModel().GetDuctProducts()[text].MaterialName;

			if (InsulationMap.ContainsKey(materialText)) {
				material = InsulationMap[materialText];
			} else {
				var color2 = GetMaterialColor(materialText);
				material = InsulationHelper.CreateInsulationMaterial(m_Document, materialText, color2, t);
			}
			var producerText = AppState.GetRegionModel().GetDuctProducts()[text].Producer;
			SetMaterialProperties(material, producerText);
			productType.get_Parameter(InsulationMaterialParameter)
				.Set(material.Id);
			r_ductInsulationTypes.Add(productCode, productType);
		}

		var host = m_Document.GetElement(pointId);

		var thickness = int.Parse(thicknessText);
		return InsulationHelper.ApplyDuctInsulation(host, productType, thickness, true);
	}

	/// <summary>
	/// Fills comments, description and URL from the product's descriptions, falling back to the
	/// product URL for the link, and sets the model to the code and the manufacturer to the
	/// producer. The pipe or duct product list is chosen from the runtime type of the element type.
	/// </summary>
	private static void SetProductProperties(ElementType product, string strProductCode) {
		Product product2 = product is PipeInsulationType ?
			AppState.GetRegionModel().GetPipeProducts()[strProductCode] :
			AppState.GetRegionModel().GetDuctProducts()[strProductCode];
		var dictionary = GetDescriptionMap(product2.Descriptions);
		SetParameter(product, dictionary, CommentsParameter, StringTable.Get(-1999505195), null);
		SetParameter(product, dictionary, DescriptionParameter, StringTable.Get(-1999505173), null);
		SetParameter(product, dictionary, UrlParameter, StringTable.Get(-1999505158), product2.URL);
		SetParameter(product, dictionary, ModelParameter, null, strProductCode);
		SetParameter(product, dictionary, ManufacturerParameter, null, product2.Producer);
	}

	/// <summary>
	/// Copies the comments, URL and manufacturer of the region material with the same name onto the
	/// document material; a name missing from the region list throws KeyNotFoundException.
	/// </summary>
	private static void SetMaterialProperties(Material material, string producerText) {
		var materialName = material.Name;
		var materials = AppState.GetRegion().Materials
			.ToDictionary(DelegateCache.MaterialKeySelector ?? (DelegateCache.MaterialKeySelector = DelegateCache.Instance.SelectMaterialName));
		var dictionary = GetDescriptionMap(materials[materialName].Descriptions);

		SetParameter(material, dictionary, CommentsParameter, StringTable.Get(-1999505195), null);
		SetParameter(material, dictionary, UrlParameter, StringTable.Get(-1999505158), null);
		SetParameter(material, dictionary, ManufacturerParameter, null, producerText);
	}

	/// <summary>
	/// The description text under the tag wins over the default; a null tag always uses the
	/// default, and a null default becomes an empty string. The value is written as a string to the
	/// given built-in parameter.
	/// </summary>
	private static void SetParameter(Element product, Dictionary<string, Description> descriptions, BuiltInParameter parameterId, string tag, string defaultValue) {
		string value = defaultValue == null ? string.Empty : defaultValue;
		if (tag != null && descriptions.ContainsKey(tag)) {
			value = descriptions[tag].Text;
		}
		product.get_Parameter(parameterId).Set(value);
	}

	/// <summary>
	/// Reads the region material's color text as space-separated words. When the first word,
	/// upper-cased, matches the expected token, the next three words become red, green and blue, so
	/// "token 200 150 0" gives (200, 150, 0). Otherwise null is returned. Values above 255 make
	/// Convert.ToByte throw.
	/// </summary>
	private static Color GetMaterialColor(string materialText) {
		Color result = null;
		var materials = AppState.GetRegion().Materials
			.ToDictionary(DelegateCache.MaterialColorKeySelector ?? (DelegateCache.MaterialColorKeySelector = DelegateCache.Instance.SelectMaterialColorKey));
		var parts = materials[materialText].ColorStr.Split(new char[] { ' ' });
		if (parts[0].ToUpper().Equals(StringTable.Get(-1999505279))) {
			byte red = Convert.ToByte(parts[1]);
			byte green = Convert.ToByte(parts[2]);
			byte blue = Convert.ToByte(parts[3]);
			result = new Color(red, green, blue);
		}
		return result;
	}

	/// <summary>
	/// Pipe counterpart of CreateDuctInsulation, with the same template choice, null result and
	/// caching by full product code.
	/// </summary>
	private static PipeInsulation CreatePipeInsulation(Document m_Document, ElementId pointId, string productCode, string thicknessText, Transaction t) {
		if (r_pipeInsulationTypes == null) {
			r_pipeInsulationTypes = GetPipeInsulationTypes(m_Document);
		}

		PipeInsulationType productType = null;
		if (r_pipeInsulationTypes.ContainsKey(productCode)) {
			productType = r_pipeInsulationTypes[productCode];
		} else {
			PipeInsulationType pipeInsulationType = null;
			if (r_pipeInsulationTypes.ContainsKey(StringTable.Get(-1999505102))) {
				pipeInsulationType = r_pipeInsulationTypes[StringTable.Get(-1999505102)];
			} else if (r_pipeInsulationTypes.ContainsKey(StringTable.Get(-1999505092))) {
				pipeInsulationType = r_pipeInsulationTypes[StringTable.Get(-1999505092)];
			} else if (r_pipeInsulationTypes.Count > 0) {
				pipeInsulationType = r_pipeInsulationTypes.Values.First();
			}
			if (pipeInsulationType == null) {
				return null;
			}
			productType = InsulationHelper.DuplicatePipeInsulationType(m_Document, pipeInsulationType, productCode, t);
			// Product data is looked up by the part of the code before the translated marker
			// followed by the '=' marker that CalculateElbowQuantity uses. Codes that differ only
			// after it share product data, but each gets its own type. A marker at index 0 is not
			// stripped.
			int num = productCode.IndexOf(Localizer.Translate(StringTable.Get(-1999527519), null) + StringTable.Get(-1999529001));
			var text = num > 0 ? productCode.Substring(0, num).Trim() : productCode;
			SetProductProperties(productType, text);
			var materialText = AppState.GetRegionModel().GetPipeProducts()[text].MaterialName;
			Material material = null;
			var pipeInsulationMap = GetInsulationMap(m_Document);
			if (pipeInsulationMap.ContainsKey(materialText)) {
				material = pipeInsulationMap[materialText];
			} else {
				var color = GetMaterialColor(materialText);
				material = InsulationHelper.CreateInsulationMaterial(m_Document, materialText, color, t);
			}
			var producerText = AppState.GetRegionModel().GetPipeProducts()[text].Producer;
			SetMaterialProperties(material, producerText);
			productType.get_Parameter(InsulationMaterialParameter).Set(material.Id);
			r_pipeInsulationTypes.Add(productCode, productType);
		}

		var element = m_Document.GetElement(pointId);
		var num2 = int.Parse(thicknessText);

		return InsulationHelper.ApplyPipeInsulation(element, productType, num2, true);
	}

	/// <summary>
	/// Keys descriptions by the preferred filter and key; when none pass, it uses the fallback
	/// filter and key instead. Duplicate keys make ToDictionary throw.
	/// </summary>
	private static Dictionary<string, Description> GetDescriptionMap(Description[] descriptions) {
		var dictionary = descriptions
			.Where(DelegateCache.DescriptionFilter ?? (DelegateCache.DescriptionFilter = DelegateCache.Instance.IsPreferredDescription))
			.ToDictionary(DelegateCache.DescriptionKeySelector ?? (DelegateCache.DescriptionKeySelector = DelegateCache.Instance.SelectDescriptionKey));
		if (dictionary.Count == 0) {
			dictionary = descriptions
				.Where(DelegateCache.DescriptionFallbackFilter ?? (DelegateCache.DescriptionFallbackFilter = DelegateCache.Instance.IsFallbackDescription))
				.ToDictionary(DelegateCache.DescriptionFallbackKeySelector ?? (DelegateCache.DescriptionFallbackKeySelector = DelegateCache.Instance.SelectFallbackDescriptionKey));
		}
		return dictionary;
	}

	/// <summary>
	/// Maps type names to pipe insulation types; when two types share a name, the later one in
	/// collector order replaces the earlier.
	/// </summary>
	private static Dictionary<string, PipeInsulationType> GetPipeInsulationTypes(Document doc) {
		var col = new FilteredElementCollector(doc).OfClass(typeof(PipeInsulationType));
		Dictionary<string, PipeInsulationType> dictionary = new Dictionary<string, PipeInsulationType>();
		foreach (PipeInsulationType t in col) {
			dictionary[t.Name] = t;
		}
		return dictionary;
	}

	/// <summary>
	/// Same mapping for duct insulation types, with the same rule that a later duplicate name wins.
	/// </summary>
	private static Dictionary<string, DuctInsulationType> GetDuctInsulationTypes(Document doc) {
		var col = new FilteredElementCollector(doc).OfClass(typeof(DuctInsulationType));
		Dictionary<string, DuctInsulationType> dictionary = new Dictionary<string, DuctInsulationType>();
		foreach (DuctInsulationType t in col) {
			dictionary[t.Name] = t;
		}
		return dictionary;
	}

	/// <summary>
	/// Maps every material in the document by name, so an insulation material is reused when one of
	/// that name already exists.
	/// </summary>
	private static Dictionary<string, Material> GetInsulationMap(Document doc) {
		var col = new FilteredElementCollector(doc).OfClass(typeof(Material));
		var result = new Dictionary<string, Material>();
		foreach (Material material in col) {
			result[material.Name] = material;
		}
		return result;
	}

	/// <summary>
	/// Exports the size-type parameters of the row's element: pipe size, pipe dimension and duct
	/// size specs in the size group. It uses the static document, so it only works while a command
	/// run is in progress.
	/// </summary>
	internal static DataTable GetSizeParameterTable(DataRow row, string sharedParamName) {
		List<string> sharedParameterValues = new List<string>();
		sharedParameterValues.Add(SpecTypeId.PipeSize.TypeId);
		sharedParameterValues.Add(SpecTypeId.PipeDimension.TypeId);
		sharedParameterValues.Add(SpecTypeId.DuctSize.TypeId);
		List<string> list2 = new List<string>();
		list2.Add(SizeParameterGroup.ToString());
		var id = new ElementId(Convert.ToInt32(row[StringTable.Get(-1999505137)].ToString()));
		return ParameterExporter.BuildParameterTable(r_Document.GetElement(id), StringTable.Get(-1999505265), false, sharedParameterValues, list2, sharedParamName);
	}

	/// <summary>
	/// Reads one named parameter of the row's element through the static document; like
	/// GetSizeParameterTable, it needs a running command.
	/// </summary>
	internal static string GetParameterValue(DataRow row, string sharedParamName) {
		var id = new ElementId(Convert.ToInt32(row[StringTable.Get(-1999505137)].ToString()));

		return ParameterExporter.ReadParameterByName(r_Document.GetElement(id), sharedParamName);
	}

	/// <summary>
	/// Used by ShowReport to keep only elements whose RequiredParameter gives a non-empty value.
	/// </summary>
	private bool HasRequiredParameter(ElementId id) {
		return ValueResolver.GetBuiltInParameterValue(m_Document.GetElement(id), RequiredParameter) != string.Empty;
	}

	private sealed partial class SourceTableHolder {
		/// <summary>
		/// Carries the source table to the CreateGroupRow method used in GroupReportRows.
		/// </summary>
		public DataTable SourceTable;
	}

	private sealed partial class CategoryTableHolder {
		/// <summary>
		/// Connection type and empty schedule table for the grouping in FilteringConnectionType.
		/// </summary>
		public string CategoryName;
		public DataTable CategoryTable;
	}

	private sealed partial class DefaultTableHolder {
		/// <summary>
		/// Empty schedule table, used by DuctsDetailTable as its empty result.
		/// </summary>
		public DataTable DefaultTable;
	}

	private sealed partial class FallbackTableHolder {
		/// <summary>
		/// Empty schedule table, used by TerminalsDetailTable when no row matches.
		/// </summary>
		public DataTable FallbackTable;
	}

	[Serializable]
	private sealed partial class DelegateCache {
		/// <summary>
		/// Static delegate slots. Each one is filled from a method of Instance the first time a
		/// query needs it, then reused by every later call.
		/// </summary>
		public static Func<DataRow, CompositeKey13<object, object, object, object, object, object, object, object, object, object, object, object, object>> ComplexRowKeySelector;
		public static Func<DataRow, CompositeKey5<object, object, object, object, string>> PipeRowKeySelector;
		public static Func<DataRow, double> DiameterSelector;
		public static Func<DataRow, int> ThicknessSelector;
		public static Func<DataRow, int> InsulationLengthSelector;
		public static Func<DataRow, CompositeKey4<object, object, object, object>> DuctRowKeySelector;
		public static Func<DataRow, double> DuctDiameterSelector;
		public static Func<DataRow, int> DuctThicknessSelector;
		public static Func<DataRow, int> DuctLengthSelector;
		public static Func<DataRow, bool> RowFilterPredicate;
		public static Func<DataRow, SingleKey<object>> FittingKeySelector;
		public static Func<DataRow, int> FittingLengthSelector;
		public static Func<DataRow, SingleKey<object>> AccessoryKeySelector;
		public static Func<DataRow, double> AccessoryDiameterSelector;
		public static Func<RegionConfiguration, string> RegionConfigurationKeySelector;
		public static Func<ProductMaterial, string> MaterialKeySelector;
		public static Func<ProductMaterial, string> MaterialColorKeySelector;
		public static Func<Description, bool> DescriptionFilter;
		public static Func<Description, string> DescriptionKeySelector;
		public static Func<Description, bool> DescriptionFallbackFilter;
		public static Func<Description, string> DescriptionFallbackKeySelector;
		/// <summary>
		/// The single instance whose methods supply the cached delegates.
		/// </summary>
		public static readonly DelegateCache Instance = new DelegateCache();
	}
}
