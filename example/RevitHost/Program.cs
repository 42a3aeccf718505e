// Plays Revit's part for the add-in: reads a model file into the Revit API stand-in (stubs/RevitAPI),
// selects the ids given, creates the command by name from MelteTia.dll as Revit's button does, runs
// it and prints the result, the message and the model's insulation.
//
//   mono RevitHost.exe <model file> <command> [--language <LanguageType name>] [--select id,id,...]
//
// Model file: one element per line, "<kind> key=value ...", values with spaces in double quotes,
// '#' starts a comment line. Kinds: level, pipetype, ducttype, pipingsystemtype, mechanicalsystemtype,
// pipingsystem, mechanicalsystem, pipe, duct, flexduct, familyinstance, pipeinsulationtype,
// ductinsulationtype, pipeinsulation, ductinsulation.
// Keys: id (the element id; insulation gets a new one), name, family (type family name), type (id of
// the element's type or system type), classification (MEPSystemClassification name), abbreviation,
// shape (Round, Rectangular, Oval), category (BuiltInCategory name), symbol (family type name),
// parttype (PartType name), shapes (connector shapes, comma-separated), level (id), system (id),
// host (id) and thickness (mm) for insulation; any BuiltInParameter name sets that parameter (sizes
// and lengths in mm); param:<Name>=<value> sets a project text parameter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

internal static class Program
{
	private static readonly Regex Pair = new Regex("([^\\s=]+)=(?:\"([^\"]*)\"|(\\S*))");
	private static readonly string[] Keys = { "id", "name", "family", "type", "classification", "abbreviation", "shape", "category", "symbol", "parttype", "shapes", "level", "system", "host", "thickness" };

	[STAThread]
	private static int Main(string[] args) {
		if (args.Length < 2 || args.Length % 2 != 0) {
			Console.Error.WriteLine("usage: RevitHost.exe <model file> <command> [--language <LanguageType name>] [--select id,id,...]");
			return 2;
		}
		LanguageType language = LanguageType.English_USA;
		List<ElementId> selection = new List<ElementId>();
		for (int i = 2; i < args.Length; i += 2) {
			if (args[i] == "--language") language = (LanguageType)Enum.Parse(typeof(LanguageType), args[i + 1]);
			else if (args[i] == "--select") selection = args[i + 1].Split(',').Select(s => new ElementId(long.Parse(s))).ToList();
			else throw new ArgumentException("unknown option " + args[i]);
		}

		string modelFile = Path.GetFullPath(args[0]);
		Document document = new Document(modelFile, new Application(language));
		foreach (string line in File.ReadAllLines(modelFile).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
			Load(document, line.Split(' ')[0], Pair.Matches(line).Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value));

		UIDocument uiDocument = new UIDocument(document);
		uiDocument.Selection.SetElementIds(selection);
		ExternalCommandData commandData = new ExternalCommandData(new UIApplication(uiDocument));

		string addInPath = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "MelteTia.dll");
		Type commandType = Assembly.LoadFrom(addInPath).GetType("MelteTia." + args[1], true);
		IExternalCommand command = (IExternalCommand)Activator.CreateInstance(commandType);
		string message = string.Empty;
		// The add-in's own error log goes to the trace; an exception out of Execute fails the
		// command, as Revit reports it.
		System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.ConsoleTraceListener());
		Result result;
		try {
			result = command.Execute(commandData, ref message, new ElementSet());
		} catch (Exception e) {
			Console.WriteLine("Exception: " + e);
			result = Result.Failed;
		}

		Console.WriteLine("Result: " + result);
		Console.WriteLine("Message: " + message);
		foreach (InsulationLiningBase insulation in new FilteredElementCollector(document).OfClass(typeof(InsulationLiningBase)))
			Console.WriteLine("Insulation {0}: host {1}, type {2}, thickness {3} mm", insulation.Id, insulation.HostElementId,
				document.GetElement(insulation.GetTypeId()).Name, Math.Round(insulation.Thickness * 304.8, 1));
		return result == Result.Succeeded ? 0 : 1;
	}

	private static void Load(Document document, string kind, Dictionary<string, string> f) {
		Func<string, string> get = key => f.TryGetValue(key, out string v) ? v : null;
		Func<string, Element> byId = key => document.GetElement(new ElementId(long.Parse(get(key) ?? "-1")));
		string name = get("name");
		if (kind == "pipeinsulation" || kind == "ductinsulation") {
			using (Transaction transaction = new Transaction(document, "Load insulation")) {
				transaction.Start();
				double thickness = double.Parse(get("thickness"), System.Globalization.CultureInfo.InvariantCulture) / 304.8;
				ElementId hostId = byId("host").Id, typeId = byId("type").Id;
				if (kind == "pipeinsulation") PipeInsulation.Create(document, hostId, typeId, thickness);
				else DuctInsulation.Create(document, hostId, typeId, thickness);
				transaction.Commit();
			}
			return;
		}

		Element element;
		switch (kind) {
			case "level": element = new Level(name); break;
			case "pipetype": element = new MEPCurveType(BuiltInCategory.OST_PipeCurves, get("family") ?? "Pipe Types", name); break;
			case "ducttype": element = new MEPCurveType(BuiltInCategory.OST_DuctCurves, get("family"), name); break;
			case "pipingsystemtype": element = new PipingSystemType(name, Parse<MEPSystemClassification>(get("classification"))) { Abbreviation = get("abbreviation") ?? string.Empty }; break;
			case "mechanicalsystemtype": element = new MechanicalSystemType(name, Parse<MEPSystemClassification>(get("classification"))) { Abbreviation = get("abbreviation") ?? string.Empty }; break;
			case "pipingsystem": element = new PipingSystem((PipingSystemType)byId("type"), name); break;
			case "mechanicalsystem": element = new MechanicalSystem((MechanicalSystemType)byId("type"), name); break;
			case "pipe": element = new Pipe(byId("type") as MEPCurveType); break;
			case "duct": element = new Duct(Parse<ConnectorProfileType>(get("shape")), byId("type") as MEPCurveType); break;
			case "flexduct": element = new FlexDuct(Parse<ConnectorProfileType>(get("shape")), byId("type") as MEPCurveType); break;
			case "pipeinsulationtype": element = new PipeInsulationType(name); break;
			case "ductinsulationtype": element = new DuctInsulationType(name); break;
			case "familyinstance":
				BuiltInCategory category = Parse<BuiltInCategory>(get("category"));
				FamilySymbol symbol = new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
					.FirstOrDefault(s => s.Category.BuiltInCategory == category && s.FamilyName == get("family") && s.Name == get("symbol"))
					?? new FamilySymbol(new Family(category, get("family")), get("symbol"));
				MEPModel model = get("parttype") == null ? null
					: new MechanicalFitting(Parse<PartType>(get("parttype")), (get("shapes") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Parse<ConnectorProfileType>).ToArray());
				element = new FamilyInstance(category, symbol, model);
				break;
			default: throw new FormatException("unknown kind " + kind);
		}
		document.AddElement(element, new ElementId(long.Parse(get("id"))));

		if (get("level") != null) {
			element.LevelId = byId("level").Id;
			if (element is MEPCurve) element.SetParameter(BuiltInParameter.RBS_START_LEVEL_PARAM, element.LevelId);
		}
		if (get("system") != null) ((MEPSystem)byId("system")).Connect(element);
		foreach (KeyValuePair<string, string> pair in f.Where(p => !Keys.Contains(p.Key))) {
			if (pair.Key.StartsWith("param:")) element.SetParameter(pair.Key.Substring(6), pair.Value);
			else element.SetParameter(Parse<BuiltInParameter>(pair.Key), pair.Value);
		}
	}

	private static T Parse<T>(string name) => (T)Enum.Parse(typeof(T), name);
}
