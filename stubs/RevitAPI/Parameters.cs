// Stand-in for the Revit API (not Autodesk's RevitAPI.dll). This file: Autodesk.Revit.DB parameters,
// definitions (built-in, project and shared), ForgeTypeId/SpecTypeId, and the enums StorageType,
// BuiltInParameter, BuiltInParameterGroup and BuiltInCategory.
//
// Enum members carry Revit's names. BuiltInCategory values and the BuiltInParameter values the add-in
// casts from numbers (-1002107, -1010103/4/5/8/9, -1150430) and -5000101 of BuiltInParameterGroup
// are meant to be Revit's; the other numbers only keep the members apart.
// Units as in a metric Revit project: lengths and sizes are held in feet and shown in millimetres,
// temperatures held in kelvin and shown in degrees Celsius; other doubles are shown as they are.
// Display text is written and read with the invariant culture, without a unit symbol.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
	public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

	public class Parameter
	{
		private object value;

		internal Parameter(Element element, Definition definition, bool isReadOnly) {
			Element = element;
			Definition = definition;
			IsReadOnly = isReadOnly;
			value = Default(StorageType);
		}

		public Element Element { get; }
		public Definition Definition { get; }
		public StorageType StorageType => Definition.StorageType;
		public bool IsReadOnly { get; }
		public bool IsShared => Definition is ExternalDefinition;
		public Guid GUID => Definition is ExternalDefinition e ? e.GUID : throw new InvalidOperationException("The parameter is not a shared parameter.");
		public bool HasValue { get; private set; }

		public string AsString() => StorageType == StorageType.String ? (string)value : null;
		public double AsDouble() => StorageType == StorageType.Double ? (double)value : 0d;
		public int AsInteger() => StorageType == StorageType.Integer ? (int)value : 0;
		public ElementId AsElementId() => StorageType == StorageType.ElementId ? (ElementId)value : ElementId.InvalidElementId;

		public string AsValueString() {
			switch (StorageType) {
				case StorageType.Double: return Units.Format(Definition.GetDataType(), (double)value);
				case StorageType.Integer: return Definition.GetDataType() == SpecTypeId.Boolean.YesNo ? ((int)value != 0 ? "Yes" : "No") : value.ToString();
				case StorageType.ElementId: return Element.Document?.GetElement((ElementId)value)?.Name ?? string.Empty;
				case StorageType.String: return (string)value;
				default: return null;
			}
		}

		// Set returns false when the parameter is read-only or stores another kind of value.
		public bool Set(string value) => Change(StorageType.String, value);
		public bool Set(double value) => Change(StorageType.Double, value);
		public bool Set(int value) => Change(StorageType.Integer, value);
		public bool Set(ElementId value) => Change(StorageType.ElementId, value ?? throw new ArgumentNullException(nameof(value)));

		/// <summary>Sets a Double parameter from display text (millimetres for lengths, °C for temperatures).</summary>
		public bool SetValueString(string valueString) =>
			StorageType == StorageType.Double && Units.TryParse(Definition.GetDataType(), valueString, out double v) && Set(v);

		private bool Change(StorageType storageType, object newValue) {
			if (IsReadOnly || StorageType != storageType) return false;
			Assign(newValue, true);
			return true;
		}

		/// <summary>Writes the value; record = through the Revit API (transaction needed, undone on RollBack).</summary>
		internal void Assign(object newValue, bool record) {
			newValue = Convert(newValue);
			if (record) {
				object oldValue = value;
				bool oldHasValue = HasValue;
				Element.Changing(() => { value = oldValue; HasValue = oldHasValue; });
			}
			value = newValue;
			HasValue = true;
		}

		// Text is read as display text; numbers are widened or narrowed to the storage type.
		private object Convert(object v) {
			string text = v as string;
			IFormatProvider inv = CultureInfo.InvariantCulture;
			switch (StorageType) {
				case StorageType.String: return System.Convert.ToString(v, inv);
				case StorageType.Double:
					if (text == null) return System.Convert.ToDouble(v, inv);
					if (Units.TryParse(Definition.GetDataType(), text, out double d)) return d;
					throw new FormatException("Not a value for " + Definition.Name + ": " + text);
				case StorageType.Integer: return text == "Yes" ? 1 : text == "No" ? 0 : System.Convert.ToInt32(v, inv);
				case StorageType.ElementId: return v as ElementId ?? new ElementId(System.Convert.ToInt64(v, inv));
				default: return v;
			}
		}

		internal Parameter CopyTo(Element owner) => new Parameter(owner, Definition, IsReadOnly) { value = value, HasValue = HasValue };

		private static object Default(StorageType storageType) {
			switch (storageType) {
				case StorageType.Double: return 0d;
				case StorageType.Integer: return 0;
				case StorageType.ElementId: return ElementId.InvalidElementId;
				default: return null;
			}
		}
	}

	internal static class Units
	{
		private const double MillimetresPerFoot = 304.8;
		private static readonly HashSet<ForgeTypeId> lengths = new HashSet<ForgeTypeId> {
			SpecTypeId.Length, SpecTypeId.PipeSize, SpecTypeId.PipeDimension, SpecTypeId.DuctSize,
			SpecTypeId.PipeInsulationThickness, SpecTypeId.DuctInsulationThickness
		};
		private static bool IsTemperature(ForgeTypeId spec) => spec == SpecTypeId.HvacTemperature || spec == SpecTypeId.PipingTemperature;

		internal static string Format(ForgeTypeId spec, double value) {
			if (lengths.Contains(spec)) value *= MillimetresPerFoot;
			else if (IsTemperature(spec)) value -= 273.15;
			return Math.Round(value, 2).ToString("0.##", CultureInfo.InvariantCulture);
		}

		internal static bool TryParse(ForgeTypeId spec, string text, out double value) {
			if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return false;
			if (lengths.Contains(spec)) value /= MillimetresPerFoot;
			else if (IsTemperature(spec)) value += 273.15;
			return true;
		}
	}

	public class ParameterSet : IEnumerable<Parameter>
	{
		private readonly List<Parameter> items = new List<Parameter>();
		internal void Add(Parameter parameter) { items.Add(parameter); }
		internal void Remove(Parameter parameter) { items.Remove(parameter); }
		public int Size => items.Count;
		/// <summary>
		/// Revit's ParameterSet has public Insert, Erase and Clear. This one is filled only through
		/// the internal Add and Remove, and enumeration runs over a copy of the list.
		/// </summary>
		public IEnumerator<Parameter> GetEnumerator() => items.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public abstract class Definition
	{
		private readonly ForgeTypeId dataType;

		internal Definition(string name, ForgeTypeId dataType, BuiltInParameterGroup group) {
			Name = name;
			this.dataType = dataType ?? new ForgeTypeId(string.Empty);
			ParameterGroup = group;
		}

		public string Name { get; }
		public ForgeTypeId GetDataType() => dataType;
		public BuiltInParameterGroup ParameterGroup { get; }

		internal virtual StorageType StorageType {
			get {
				string id = dataType.TypeId;
				if (dataType == SpecTypeId.String.Text || dataType == SpecTypeId.String.Url) return StorageType.String;
				if (dataType == SpecTypeId.Int.Integer || dataType == SpecTypeId.Boolean.YesNo) return StorageType.Integer;
				if (id.StartsWith("autodesk.spec.reference", StringComparison.Ordinal)) return StorageType.ElementId;
				return id.Length == 0 ? StorageType.None : StorageType.Double;
			}
		}
	}

	/// <summary>A built-in parameter's definition, or a project parameter's (BuiltInParameter INVALID).</summary>
	public class InternalDefinition : Definition
	{
		private static readonly Dictionary<BuiltInParameter, InternalDefinition> builtIn = new Dictionary<BuiltInParameter, InternalDefinition>();
		private readonly StorageType? storageType;

		internal InternalDefinition(string name, BuiltInParameter parameter, ForgeTypeId dataType, BuiltInParameterGroup group, StorageType? storageType = null, bool readOnly = false)
			: base(name, dataType, group) {
			BuiltInParameter = parameter;
			this.storageType = storageType;
			ReadOnly = readOnly;
		}

		public BuiltInParameter BuiltInParameter { get; }
		internal bool ReadOnly { get; }
		internal override StorageType StorageType => storageType ?? base.StorageType;

		// Name, data type, group, storage and read-only flag of the built-in parameters this stand-in
		// knows; others are writable text parameters named as the enum member.
		internal static InternalDefinition Of(BuiltInParameter p) {
			lock (builtIn) {
				if (builtIn.TryGetValue(p, out InternalDefinition d)) return d;
				const BuiltInParameterGroup id = BuiltInParameterGroup.PG_IDENTITY_DATA, geo = BuiltInParameterGroup.PG_GEOMETRY,
					mech = BuiltInParameterGroup.PG_MECHANICAL, mat = BuiltInParameterGroup.PG_MATERIALS;
				const StorageType reference = StorageType.ElementId;
				switch (p) {
					case BuiltInParameter.ALL_MODEL_MARK: d = Make(p, "Mark", SpecTypeId.String.Text, id); break;
					case BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS: d = Make(p, "Comments", SpecTypeId.String.Text, id); break;
					case BuiltInParameter.ALL_MODEL_TYPE_COMMENTS: d = Make(p, "Type Comments", SpecTypeId.String.Text, id); break;
					case BuiltInParameter.ALL_MODEL_URL: d = Make(p, "URL", SpecTypeId.String.Url, id); break;
					case BuiltInParameter.ALL_MODEL_DESCRIPTION: d = Make(p, "Description", SpecTypeId.String.Text, id); break;
					case BuiltInParameter.ALL_MODEL_MANUFACTURER: d = Make(p, "Manufacturer", SpecTypeId.String.Text, id); break;
					case BuiltInParameter.ALL_MODEL_MODEL: d = Make(p, "Model", SpecTypeId.String.Text, id); break;
					case BuiltInParameter.MATERIAL_ID_PARAM: d = Make(p, "Material", SpecTypeId.Reference.Material, mat); break;
					case BuiltInParameter.CURVE_ELEM_LENGTH: d = Make(p, "Length", SpecTypeId.Length, geo, null, true); break;
					case BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM: d = Make(p, "System Classification", SpecTypeId.String.Text, mech, null, true); break;
					case BuiltInParameter.RBS_SYSTEM_NAME_PARAM: d = Make(p, "System Name", SpecTypeId.String.Text, mech, null, true); break;
					case BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM: d = Make(p, "System Type", null, mech, reference); break;
					case BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM: d = Make(p, "System Type", null, mech, reference); break;
					case BuiltInParameter.RBS_DUCT_PIPE_SYSTEM_ABBREVIATION_PARAM: d = Make(p, "System Abbreviation", SpecTypeId.String.Text, mech, null, true); break;
					case BuiltInParameter.RBS_PIPE_DIAMETER_PARAM: d = Make(p, "Diameter", SpecTypeId.PipeSize, geo); break;
					case BuiltInParameter.RBS_PIPE_OUTER_DIAMETER: d = Make(p, "Outside Diameter", SpecTypeId.PipeSize, geo, null, true); break;
					case BuiltInParameter.RBS_CURVE_DIAMETER_PARAM: d = Make(p, "Diameter", SpecTypeId.DuctSize, geo); break;
					case BuiltInParameter.RBS_CURVE_WIDTH_PARAM: d = Make(p, "Width", SpecTypeId.DuctSize, geo); break;
					case BuiltInParameter.RBS_CURVE_HEIGHT_PARAM: d = Make(p, "Height", SpecTypeId.DuctSize, geo); break;
					case BuiltInParameter.RBS_CALCULATED_SIZE: d = Make(p, "Size", SpecTypeId.String.Text, mech, null, true); break;
					case BuiltInParameter.RBS_PIPE_SIZE_FORMATTED_PARAM: d = Make(p, "Size", SpecTypeId.String.Text, mech, null, true); break;
					case BuiltInParameter.RBS_DUCT_SIZE_FORMATTED_PARAM: d = Make(p, "Size", SpecTypeId.String.Text, mech, null, true); break;
					case BuiltInParameter.RBS_PIPE_SLOPE: d = Make(p, "Slope", SpecTypeId.Slope, mech); break;
					case BuiltInParameter.RBS_PIPE_SEGMENT_PARAM: d = Make(p, "Segment", null, mech, reference); break;
					case BuiltInParameter.RBS_PIPE_FLOW_PARAM: d = Make(p, "Flow", SpecTypeId.Flow, mech, null, true); break;
					case BuiltInParameter.RBS_PIPE_INVERT_ELEVATION: d = Make(p, "Invert Elevation", SpecTypeId.Length, geo, null, true); break;
					case BuiltInParameter.RBS_PIPE_TOP_ELEVATION: d = Make(p, "Top Elevation", SpecTypeId.Length, geo, null, true); break;
					case BuiltInParameter.RBS_START_LEVEL_PARAM: d = Make(p, "Reference Level", null, BuiltInParameterGroup.PG_CONSTRAINTS, reference); break;
					case BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE: d = Make(p, "Insulation Type", SpecTypeId.String.Text, BuiltInParameterGroup.PG_INSULATION, null, true); break;
					case BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS: d = Make(p, "Insulation Thickness", SpecTypeId.Length, BuiltInParameterGroup.PG_INSULATION, null, true); break;
					case BuiltInParameter.RBS_INSULATION_THICKNESS_FOR_PIPE: d = Make(p, "Insulation Thickness", SpecTypeId.PipeInsulationThickness, BuiltInParameterGroup.PG_INSULATION); break;
					case BuiltInParameter.RBS_INSULATION_THICKNESS_FOR_DUCT: d = Make(p, "Insulation Thickness", SpecTypeId.DuctInsulationThickness, BuiltInParameterGroup.PG_INSULATION); break;
					default: d = Make(p, p.ToString(), SpecTypeId.String.Text, BuiltInParameterGroup.INVALID); break;
				}
				return builtIn[p] = d;
			}
		}

		private static InternalDefinition Make(BuiltInParameter p, string name, ForgeTypeId type, BuiltInParameterGroup group, StorageType? storage = null, bool readOnly = false) =>
			new InternalDefinition(name, p, type, group, storage, readOnly);
	}

	/// <summary>A definition read from a shared parameter file.</summary>
	public class ExternalDefinition : Definition
	{
		internal ExternalDefinition(string name, Guid guid, ForgeTypeId dataType, DefinitionGroup ownerGroup, bool visible, string description)
			: base(name, dataType, BuiltInParameterGroup.INVALID) {
			GUID = guid;
			OwnerGroup = ownerGroup;
			Visible = visible;
			Description = description;
		}
		public Guid GUID { get; }
		public DefinitionGroup OwnerGroup { get; }
		public bool Visible { get; }
		public string Description { get; }
	}

	public class Definitions : IEnumerable<Definition>
	{
		private readonly List<Definition> items = new List<Definition>();
		internal void Add(Definition definition) { items.Add(definition); }
		public int Size => items.Count;
		public Definition get_Item(string name) => items.FirstOrDefault(d => d.Name == name);
		public IEnumerator<Definition> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class DefinitionGroup
	{
		internal DefinitionGroup(string name) { Name = name; }
		public string Name { get; }
		public Definitions Definitions { get; } = new Definitions();
	}

	public class DefinitionGroups : IEnumerable<DefinitionGroup>
	{
		private readonly List<DefinitionGroup> items = new List<DefinitionGroup>();
		internal void Add(DefinitionGroup group) { items.Add(group); }
		public int Size => items.Count;
		public DefinitionGroup get_Item(string name) => items.FirstOrDefault(g => g.Name == name);
		public IEnumerator<DefinitionGroup> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>A Revit shared parameter file (tab-separated *META/*GROUP/*PARAM sections).</summary>
	public class DefinitionFile
	{
		internal DefinitionFile(string filename) { Filename = filename; }
		public string Filename { get; }
		public DefinitionGroups Groups { get; } = new DefinitionGroups();

		internal static DefinitionFile Read(string filename) {
			DefinitionFile file = new DefinitionFile(filename);
			Dictionary<string, DefinitionGroup> groups = new Dictionary<string, DefinitionGroup>();
			string[] groupColumns = null, paramColumns = null;
			foreach (string line in System.IO.File.ReadAllLines(filename)) {
				if (line.Trim().Length == 0 || line.StartsWith("#", StringComparison.Ordinal)) continue;
				string[] f = line.Split('\t');
				Func<string[], string, string> field = (columns, name) => {
					int i = Array.IndexOf(columns, name);
					return i > 0 && i < f.Length ? f[i] : string.Empty;
				};
				if (f[0] == "*GROUP") groupColumns = f;
				else if (f[0] == "*PARAM") paramColumns = f;
				else if (f[0] == "GROUP" && groupColumns != null) {
					DefinitionGroup group = new DefinitionGroup(field(groupColumns, "NAME"));
					groups[field(groupColumns, "ID")] = group;
					file.Groups.Add(group);
				} else if (f[0] == "PARAM" && paramColumns != null) {
					if (!groups.TryGetValue(field(paramColumns, "GROUP"), out DefinitionGroup group)) throw new FormatException("Unknown group in " + filename + ": " + line);
					group.Definitions.Add(new ExternalDefinition(field(paramColumns, "NAME"), new Guid(field(paramColumns, "GUID")),
						SpecTypeId.FromSharedParameterType(field(paramColumns, "DATATYPE")), group,
						field(paramColumns, "VISIBLE") != "0", field(paramColumns, "DESCRIPTION")));
				}
			}
			return file;
		}
	}

	public class ForgeTypeId : IEquatable<ForgeTypeId>
	{
		public ForgeTypeId(string typeId) { TypeId = typeId ?? string.Empty; }
		public string TypeId { get; }
		public bool Empty() => TypeId.Length == 0;
		public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
		public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
		public override int GetHashCode() => TypeId.GetHashCode();
		public override string ToString() => TypeId;
		public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
		public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
	}

	/// <summary>
	/// This stub defines only the specs listed here. Revit's SpecTypeId has many more members, so a
	/// spec it lacks can only be reached as a ForgeTypeId made from its type id text.
	/// </summary>
	public static class SpecTypeId
	{
		public static ForgeTypeId Length { get; } = new ForgeTypeId("autodesk.spec.aec:length-2.0.0");
		public static ForgeTypeId Number { get; } = new ForgeTypeId("autodesk.spec.aec:number-2.0.0");
		public static ForgeTypeId Slope { get; } = new ForgeTypeId("autodesk.spec.aec:slope-2.0.0");
		public static ForgeTypeId PipeSize { get; } = new ForgeTypeId("autodesk.spec.aec.piping:pipeSize-2.0.0");
		public static ForgeTypeId PipeDimension { get; } = new ForgeTypeId("autodesk.spec.aec.piping:pipeDimension-2.0.0");
		public static ForgeTypeId PipeInsulationThickness { get; } = new ForgeTypeId("autodesk.spec.aec.piping:pipeInsulationThickness-2.0.0");
		public static ForgeTypeId PipingTemperature { get; } = new ForgeTypeId("autodesk.spec.aec.piping:pipingTemperature-2.0.0");
		public static ForgeTypeId Flow { get; } = new ForgeTypeId("autodesk.spec.aec.piping:flow-2.0.0");
		public static ForgeTypeId DuctSize { get; } = new ForgeTypeId("autodesk.spec.aec.hvac:ductSize-2.0.0");
		public static ForgeTypeId DuctInsulationThickness { get; } = new ForgeTypeId("autodesk.spec.aec.hvac:ductInsulationThickness-2.0.0");
		public static ForgeTypeId HvacTemperature { get; } = new ForgeTypeId("autodesk.spec.aec.hvac:hvacTemperature-2.0.0");

		public static class String
		{
			public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
			public static ForgeTypeId Url { get; } = new ForgeTypeId("autodesk.spec.string:url-2.0.0");
		}
		public static class Int
		{
			public static ForgeTypeId Integer { get; } = new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
		}
		public static class Boolean
		{
			public static ForgeTypeId YesNo { get; } = new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
		}
		public static class Reference
		{
			public static ForgeTypeId Material { get; } = new ForgeTypeId("autodesk.spec.reference:material-1.0.0");
		}

		// DATATYPE of a shared parameter file: a ForgeTypeId, or one of the older upper-case names.
		internal static ForgeTypeId FromSharedParameterType(string dataType) {
			switch (dataType) {
				case "TEXT": return String.Text;
				case "URL": return String.Url;
				case "INTEGER": return Int.Integer;
				case "YESNO": return Boolean.YesNo;
				case "MATERIAL": return Reference.Material;
				case "NUMBER": return Number;
				case "LENGTH": return Length;
				case "PIPE_SIZE": return PipeSize;
				case "HVAC_DUCT_SIZE": return DuctSize;
				case "HVAC_TEMPERATURE": return HvacTemperature;
				case "PIPING_TEMPERATURE": return PipingTemperature;
				default: return dataType.Contains(":") ? new ForgeTypeId(dataType) : throw new FormatException("Unknown shared parameter data type " + dataType);
			}
		}
	}

	public enum BuiltInParameterGroup
	{
		INVALID = -1,
		PG_IDENTITY_DATA = -5000100,
		PG_GEOMETRY = -5000101,
		PG_CONSTRAINTS = -5000102,
		PG_MATERIALS = -5000103,
		PG_MECHANICAL = -5000104,
		PG_INSULATION = -5000105
	}

	public enum BuiltInParameter
	{
		INVALID = -1,
		ALL_MODEL_MARK = -1001203,
		MATERIAL_ID_PARAM = -1002107,
		CURVE_ELEM_LENGTH = -1004005,
		STRUCTURAL_COLUMN_LOCATION_MARK = -1001250,
		ALL_MODEL_TYPE_COMMENTS = -1010103,
		ALL_MODEL_URL = -1010104,
		ALL_MODEL_DESCRIPTION = -1010105,
		ALL_MODEL_INSTANCE_COMMENTS = -1010106,
		ALL_MODEL_MANUFACTURER = -1010108,
		ALL_MODEL_MODEL = -1010109,
		RBS_CURVE_DIAMETER_PARAM = -1140127,
		RBS_CURVE_HEIGHT_PARAM = -1140128,
		RBS_CURVE_WIDTH_PARAM = -1140129,
		RBS_CALCULATED_SIZE = -1140201,
		RBS_PIPE_DIAMETER_PARAM = -1140221,
		RBS_PIPE_OUTER_DIAMETER = -1140222,
		RBS_PIPE_FLOW_PARAM = -1140223,
		RBS_PIPE_SLOPE = -1140237,
		RBS_PIPE_INVERT_ELEVATION = -1140245,
		RBS_PIPE_TOP_ELEVATION = -1140246,
		RBS_DUCT_SIZE_FORMATTED_PARAM = -1140248,
		RBS_PIPE_SIZE_FORMATTED_PARAM = -1140249,
		RBS_PIPE_SEGMENT_PARAM = -1140253,
		RBS_PIPING_SYSTEM_TYPE_PARAM = -1140317,
		RBS_SYSTEM_NAME_PARAM = -1140324,
		RBS_SYSTEM_CLASSIFICATION_PARAM = -1140325,
		RBS_DUCT_SYSTEM_TYPE_PARAM = -1140326,
		RBS_DUCT_PIPE_SYSTEM_ABBREVIATION_PARAM = -1140329,
		RBS_START_LEVEL_PARAM = -1140362,
		RBS_INSULATION_THICKNESS_FOR_DUCT = -1140405,
		RBS_INSULATION_THICKNESS_FOR_PIPE = -1140406,
		RBS_REFERENCE_INSULATION_TYPE = -1150430,
		RBS_REFERENCE_INSULATION_THICKNESS = -1150431
	}

	public enum BuiltInCategory
	{
		INVALID = -1,
		OST_Walls = -2000011,
		OST_Levels = -2000240,
		OST_Views = -2000279,
		OST_Materials = -2000700,
		OST_MechanicalEquipment = -2001140,
		OST_DuctCurves = -2008000,
		OST_DuctFitting = -2008010,
		OST_DuctSystem = -2008015,
		OST_DuctAccessory = -2008016,
		OST_FlexDuctCurves = -2008020,
		OST_PipingSystem = -2008043,
		OST_PipeCurves = -2008044,
		OST_PipeFitting = -2008049,
		OST_FlexPipeCurves = -2008050,
		OST_PipeAccessory = -2008055,
		OST_HVAC_Zones = -2008107,
		OST_PipeInsulations = -2008122,
		OST_DuctInsulations = -2008123
	}
}
