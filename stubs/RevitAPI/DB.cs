// Stand-in for the Revit API (not Autodesk's RevitAPI.dll): a small in-memory model holding only
// the types and members the add-in uses. This file: Autodesk.Revit.DB document, elements, ids,
// categories, element types, materials, parameter bindings and transactions.
//
// Construction surface that belongs to this stand-in, not to the Revit API:
//   new Document(pathName[, application])   a document with an active view ("Level 1")
//   document.AddElement(element[, id])      adds an element (and its type, and a symbol's family,
//                                           when not added yet); returns its ElementId; no
//                                           transaction needed; the id is the given one or the
//                                           next free one from 100000 on
//   element.SetParameter(BuiltInParameter, value)            create-or-set (see Parameters.cs)
//   element.SetParameter(name, value[, dataType[, group]])   create-or-set a project parameter
//   element.LevelId, element.ViewSpecific, element.Location  settable
//   public constructors: Level(name), View(name), Material(name), Family(category, name),
//   FamilySymbol(family, name), FamilyInstance(category, symbol[, mepModel]), and the MEP ones
//   in MEP.cs.
// Model changes made through the Revit API members (Parameter.Set, Delete, Duplicate, Create,
// ParameterBindings, Material properties) need an open Transaction, as in Revit, and are undone
// by RollBack.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
	public class ElementId : IEquatable<ElementId>
	{
		public static readonly ElementId InvalidElementId = new ElementId(-1L);
		public ElementId(int id) { Value = id; }
		public ElementId(long id) { Value = id; }
		public ElementId(BuiltInCategory id) { Value = (long)id; }
		public long Value { get; }
		public int IntegerValue => (int)Value;
		public bool Equals(ElementId other) => !(other is null) && other.Value == Value;
		public override bool Equals(object obj) => Equals(obj as ElementId);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
		public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
		public static bool operator !=(ElementId a, ElementId b) => !(a == b);
	}

	public class Element
	{
		private string name;
		internal BuiltInCategory categoryId;
		internal ElementType type;
		internal ParameterSet parameters = new ParameterSet();

		protected Element(BuiltInCategory category) { categoryId = category; }

		public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
		public Document Document { get; internal set; }
		// Like Revit, an instance without a name of its own is called by its type's name.
		public virtual string Name {
			get => name ?? type?.Name ?? string.Empty;
			// Any name is taken here, even one another element of the same class already carries;
			// Revit throws ArgumentException when, for example, a type is renamed to a name
			// already in use.
			set { string old = name; Changing(() => name = old); name = value; }
		}
		public Category Category => Category.Of(categoryId);
		public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
		public bool ViewSpecific { get; set; }
		public Location Location { get; set; }
		public ParameterSet Parameters => parameters;
		public ElementId GetTypeId() => type?.Id ?? ElementId.InvalidElementId;

		public Parameter get_Parameter(BuiltInParameter parameterId) =>
			parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);

		public Parameter LookupParameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name);

		/// <summary>Stand-in: creates the built-in parameter if the element lacks it, then sets the value
		/// (read-only ones too). A string on a Double parameter is display text, as Parameter.SetValueString.</summary>
		public Parameter SetParameter(BuiltInParameter parameterId, object value) => Put(parameterId, value, false);

		/// <summary>Stand-in: creates (or finds) a project parameter by name and sets it. The data type is
		/// taken from the value when not given: string Text, int Integer, double Number, ElementId a reference.</summary>
		public Parameter SetParameter(string name, object value, ForgeTypeId dataType = null, BuiltInParameterGroup group = BuiltInParameterGroup.INVALID) {
			Parameter parameter = LookupParameter(name);
			if (parameter == null) {
				dataType = dataType ?? (value is int ? SpecTypeId.Int.Integer : value is double ? SpecTypeId.Number : value is ElementId ? SpecTypeId.Reference.Material : SpecTypeId.String.Text);
				parameter = new Parameter(this, new InternalDefinition(name, BuiltInParameter.INVALID, dataType, group), false);
				parameters.Add(parameter);
			}
			parameter.Assign(value, false);
			return parameter;
		}

		internal Parameter Put(BuiltInParameter parameterId, object value, bool record) {
			Parameter parameter = get_Parameter(parameterId);
			if (parameter == null) {
				InternalDefinition definition = InternalDefinition.Of(parameterId);
				parameter = new Parameter(this, definition, definition.ReadOnly);
				if (record) Changing(() => parameters.Remove(parameter));
				parameters.Add(parameter);
			}
			if (value != null) parameter.Assign(value, record);
			return parameter;
		}

		internal void AddParameters(params BuiltInParameter[] parameterIds) {
			foreach (BuiltInParameter id in parameterIds) Put(id, null, false);
		}

		/// <summary>Records how to undo a change; throws outside a transaction once the element is in a document.</summary>
		internal void Changing(Action undo) { Document?.Changing(undo); }

		internal Element Copy(string newName) {
			Element copy = (Element)MemberwiseClone();
			copy.Id = ElementId.InvalidElementId;
			copy.Document = null;
			copy.name = newName;
			copy.parameters = new ParameterSet();
			foreach (Parameter p in parameters) copy.parameters.Add(p.CopyTo(copy));
			return copy;
		}
	}

	public abstract class ElementType : Element
	{
		private readonly string familyName;
		protected ElementType(BuiltInCategory category, string familyName, string name) : base(category) {
			this.familyName = familyName;
			Name = name;
			AddParameters(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, BuiltInParameter.ALL_MODEL_URL, BuiltInParameter.ALL_MODEL_DESCRIPTION,
				BuiltInParameter.ALL_MODEL_MANUFACTURER, BuiltInParameter.ALL_MODEL_MODEL);
		}
		public virtual string FamilyName => familyName;

		/// <summary>Adds a copy with copied parameters under a new name, unique among types of this class.</summary>
		public virtual ElementType Duplicate(string name) => (ElementType)Document.AddCopy(this, name);
	}

	public class Family : Element
	{
		public Family(BuiltInCategory category, string name) : base(category) { Name = name; }
	}

	public class FamilySymbol : ElementType
	{
		public FamilySymbol(Family family, string name) : base(family.categoryId, family.Name, name) { Family = family; }
		public Family Family { get; }
		public override string FamilyName => Family.Name;
	}

	public class FamilyInstance : Element
	{
		public FamilyInstance(BuiltInCategory category, FamilySymbol symbol, MEPModel mepModel = null) : base(category) {
			type = symbol;
			MEPModel = mepModel;
		}
		public FamilySymbol Symbol => type as FamilySymbol;
		public MEPModel MEPModel { get; }
	}

	public class Level : Element
	{
		public Level(string name) : base(BuiltInCategory.OST_Levels) { Name = name; }
	}

	public class View : Element
	{
		public View(string name) : base(BuiltInCategory.OST_Views) { Name = name; }
	}

	public class Color
	{
		public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
		public byte Red { get; }
		public byte Green { get; }
		public byte Blue { get; }
	}

	public class Material : Element
	{
		private Color color = new Color(127, 127, 127);
		private bool useRenderAppearanceForShading = true;
		private ElementId appearanceAssetId = ElementId.InvalidElementId;

		public Material(string name) : base(BuiltInCategory.OST_Materials) {
			Name = name;
			AddParameters(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, BuiltInParameter.ALL_MODEL_URL, BuiltInParameter.ALL_MODEL_DESCRIPTION,
				BuiltInParameter.ALL_MODEL_MANUFACTURER, BuiltInParameter.ALL_MODEL_MODEL, BuiltInParameter.ALL_MODEL_MARK);
		}

		public static ElementId Create(Document document, string name) => document.AddCreated(new Material(name), true).Id;

		public Material Duplicate(string name) => (Material)Document.AddCopy(this, name);

		public Color Color {
			get => color;
			set { Color old = color; Changing(() => color = old); color = value; }
		}
		public bool UseRenderAppearanceForShading {
			get => useRenderAppearanceForShading;
			set { bool old = useRenderAppearanceForShading; Changing(() => useRenderAppearanceForShading = old); useRenderAppearanceForShading = value; }
		}
		public ElementId AppearanceAssetId {
			get => appearanceAssetId;
			set { ElementId old = appearanceAssetId; Changing(() => appearanceAssetId = old); appearanceAssetId = value; }
		}
	}

	public enum CategoryType { Invalid = 0, Model = 1, Annotation = 2, Internal = 4, AnalyticalModel = 5 }

	public class Category
	{
		private static readonly Dictionary<BuiltInCategory, Category> all = new Dictionary<BuiltInCategory, Category>();
		private static readonly Dictionary<BuiltInCategory, string> names = new Dictionary<BuiltInCategory, string> {
			{ BuiltInCategory.OST_PipeCurves, "Pipes" }, { BuiltInCategory.OST_PipeFitting, "Pipe Fittings" },
			{ BuiltInCategory.OST_PipeAccessory, "Pipe Accessories" }, { BuiltInCategory.OST_FlexPipeCurves, "Flex Pipes" },
			{ BuiltInCategory.OST_PipeInsulations, "Pipe Insulations" }, { BuiltInCategory.OST_PipingSystem, "Piping Systems" },
			{ BuiltInCategory.OST_DuctCurves, "Ducts" }, { BuiltInCategory.OST_DuctFitting, "Duct Fittings" },
			{ BuiltInCategory.OST_DuctAccessory, "Duct Accessories" }, { BuiltInCategory.OST_FlexDuctCurves, "Flex Ducts" },
			{ BuiltInCategory.OST_DuctInsulations, "Duct Insulations" }, { BuiltInCategory.OST_DuctSystem, "Duct Systems" },
			{ BuiltInCategory.OST_HVAC_Zones, "HVAC Zones" }, { BuiltInCategory.OST_MechanicalEquipment, "Mechanical Equipment" }
		};

		private Category(BuiltInCategory category) {
			BuiltInCategory = category;
			Id = new ElementId(category);
			// Categories outside the table get their enum name without the OST_ prefix, so
			// OST_GenericModel gives "GenericModel", and no name follows the application's
			// language. Revit gives the localized display name instead, such as "Generic Models"
			// in English.
			Name = names.TryGetValue(category, out string name) ? name : category.ToString().Substring(4);
			// Every category but materials and views is typed Model here, annotation ones
			// included; in Revit, annotation categories such as text notes report
			// CategoryType.Annotation.
			CategoryType = category == BuiltInCategory.OST_Materials || category == BuiltInCategory.OST_Views ? CategoryType.Internal : CategoryType.Model;
		}

		internal static Category Of(BuiltInCategory category) {
			if (category == BuiltInCategory.INVALID) return null;
			lock (all) {
				if (!all.TryGetValue(category, out Category c)) all[category] = c = new Category(category);
				return c;
			}
		}

		public ElementId Id { get; }
		public string Name { get; }
		public BuiltInCategory BuiltInCategory { get; }
		public CategoryType CategoryType { get; }
		public bool CanAddSubcategory => CategoryType == CategoryType.Model && BuiltInCategory != BuiltInCategory.OST_HVAC_Zones;
	}

	public class Categories
	{
		public Category get_Item(BuiltInCategory category) => Category.Of(category);
	}

	/// <summary>The type of Document.Settings (Revit calls it Settings; that name is taken here by the
	/// namespace Autodesk.Revit.DB.Settings, which the add-in imports).</summary>
	public class DocumentSettings
	{
		public Categories Categories { get; } = new Categories();
	}

	public class CategorySet : IEnumerable<Category>
	{
		private readonly List<Category> items = new List<Category>();
		public bool Insert(Category item) {
			if (item == null) throw new ArgumentNullException(nameof(item));
			if (Contains(item)) return false;
			items.Add(item);
			return true;
		}
		public bool Contains(Category item) => items.Any(c => c.Id == item?.Id);
		public int Size => items.Count;
		public IEnumerator<Category> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class ElementSet : IEnumerable<Element>
	{
		private readonly List<Element> items = new List<Element>();
		public bool Insert(Element element) {
			if (items.Contains(element)) return false;
			items.Add(element);
			return true;
		}
		public int Size => items.Count;
		public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public abstract class Binding { }

	public class InstanceBinding : Binding
	{
		public InstanceBinding(CategorySet categories) { Categories = categories; }
		public CategorySet Categories { get; set; }
	}

	/// <summary>Document.ParameterBindings. A binding adds the definition's parameter to every instance
	/// element of the bound categories, those present and those added later.</summary>
	public class BindingMap
	{
		private readonly Document document;
		private readonly Dictionary<string, KeyValuePair<Definition, Binding>> map = new Dictionary<string, KeyValuePair<Definition, Binding>>();
		internal BindingMap(Document document) { this.document = document; }

		private static string Key(Definition d) => d is ExternalDefinition e ? e.GUID.ToString() : d.Name;
		public int Size => map.Count;
		public bool Contains(Definition key) => key != null && map.ContainsKey(Key(key));
		public Binding get_Item(Definition key) => Contains(key) ? map[Key(key)].Value : null;

		/// <summary>Returns false when the definition is bound already.</summary>
		public bool Insert(Definition key, Binding item) => !Contains(key) && ReInsert(key, item);

		public bool ReInsert(Definition key, Binding item) {
			// A binding of any other kind, such as Revit's TypeBinding, is refused with false
			// here; Revit binds type parameters that way too.
			if (key == null || !(item is InstanceBinding)) return false;
			string k = Key(key);
			bool had = map.TryGetValue(k, out KeyValuePair<Definition, Binding> old);
			document.Changing(() => { if (had) map[k] = old; else map.Remove(k); });
			map[k] = new KeyValuePair<Definition, Binding>(key, item);
			foreach (Element e in document.Elements.ToList()) Apply(e, key, item, true);
			return true;
		}

		internal void ApplyAll(Element element) {
			foreach (KeyValuePair<Definition, Binding> b in map.Values) Apply(element, b.Key, b.Value, false);
		}

		private static void Apply(Element element, Definition definition, Binding binding, bool record) {
			if (element is ElementType || !((InstanceBinding)binding).Categories.Contains(element.Category)) return;
			if (element.parameters.Any(p => Key(p.Definition) == Key(definition))) return;
			Parameter parameter = new Parameter(element, definition, false);
			if (record) element.Changing(() => element.parameters.Remove(parameter));
			element.parameters.Add(parameter);
		}
	}

	public class Document
	{
		private readonly SortedDictionary<long, Element> elements = new SortedDictionary<long, Element>();
		private List<Action> undoLog;
		internal Mechanical.DuctSettings ductSettings;

		public Document(string pathName, Application application = null) {
			PathName = pathName ?? string.Empty;
			Application = application ?? new Application();
			ParameterBindings = new BindingMap(this);
			ActiveView = new View("Level 1");
			AddElement(ActiveView);
		}

		public string PathName { get; }
		/// <summary>
		/// Every document without a path is titled Project1 here; Revit numbers unsaved projects
		/// Project1, Project2 and so on.
		/// </summary>
		public string Title => PathName.Length == 0 ? "Project1" : Path.GetFileNameWithoutExtension(PathName);
		public Application Application { get; }
		public View ActiveView { get; }
		public DocumentSettings Settings { get; } = new DocumentSettings();
		public BindingMap ParameterBindings { get; }
		public bool IsModifiable => undoLog != null;
		internal IEnumerable<Element> Elements => elements.Values;

		public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.Value, out Element e) ? e : null;

		/// <summary>Stand-in: adds an element without a transaction.</summary>
		public ElementId AddElement(Element element, ElementId id = null) {
			if (element.type != null && element.type.Document == null) AddElement(element.type);
			if (element is FamilySymbol symbol && symbol.Family.Document == null) AddElement(symbol.Family);
			return Add(element, id).Id;
		}

		private Element Add(Element element, ElementId id) {
			if (element.Document != null) throw new ArgumentException("The element is in a document already.", nameof(element));
			long value = id?.Value ?? Math.Max(100000, elements.Count == 0 ? 0 : elements.Keys.Max() + 1);
			if (value <= 0 || elements.ContainsKey(value)) throw new ArgumentException("The id " + value + " is not free.", nameof(id));
			element.Id = new ElementId(value);
			element.Document = this;
			elements[value] = element;
			ParameterBindings.ApplyAll(element);
			return element;
		}

		/// <summary>Adds an element made by a Revit API call: needs a transaction, is undone by RollBack.
		/// With uniqueName, no other element of that class may carry its name.</summary>
		internal Element AddCreated(Element element, bool uniqueName) {
			if (uniqueName && elements.Values.Any(e => e.GetType() == element.GetType() && e.Name == element.Name))
				throw new ArgumentException("The name \"" + element.Name + "\" is already in use.", "name");
			Changing(() => elements.Remove(element.Id.Value));
			return Add(element, null);
		}

		internal Element AddCopy(Element source, string name) {
			if (string.IsNullOrEmpty(name)) throw new ArgumentException("The name may not be empty.", nameof(name));
			return AddCreated(source.Copy(name), true);
		}

		/// <summary>Deletes the element and the insulation hosted on it; returns the ids deleted.</summary>
		public ICollection<ElementId> Delete(ElementId elementId) {
			Element element = GetElement(elementId) ?? throw new ArgumentException("The element does not exist in the document.", nameof(elementId));
			// Only insulation hosted on the element is removed with it; Revit also deletes other
			// dependent elements, such as instances hosted on the element or tags of it.
			List<Element> deleted = elements.Values.OfType<InsulationLiningBase>().Where(i => i.HostElementId == elementId).Cast<Element>().ToList();
			deleted.Insert(0, element);
			foreach (Element e in deleted) {
				Changing(() => elements[e.Id.Value] = e);
				elements.Remove(e.Id.Value);
			}
			if (element is InsulationLiningBase insulation) insulation.ClearHost();
			return deleted.Select(e => e.Id).ToList();
		}

		internal void Changing(Action undo) {
			if (undoLog == null) throw new InvalidOperationException("Attempt to modify the model outside of transaction.");
			undoLog.Add(undo);
		}

		internal bool InTransaction => undoLog != null;
		internal int UndoMark => undoLog.Count;
		internal void Open() { undoLog = new List<Action>(); }
		internal void Close() { undoLog = null; }
		internal void UndoTo(int mark) {
			for (int i = undoLog.Count - 1; i >= mark; i--) undoLog[i]();
			undoLog.RemoveRange(mark, undoLog.Count - mark);
		}
	}

	public enum TransactionStatus { Uninitialized = 0, Started = 1, RolledBack = 2, Committed = 3, Pending = 4, Error = 5, Proceed = 6 }

	public class Transaction : IDisposable
	{
		private readonly Document document;
		private string name;
		private TransactionStatus status = TransactionStatus.Uninitialized;

		public Transaction(Document document) : this(document, null) { }
		public Transaction(Document document, string name) {
			this.document = document ?? throw new ArgumentNullException(nameof(document));
			this.name = name;
		}

		public TransactionStatus Start() => Start(name);
		public TransactionStatus Start(string transactionName) {
			if (status == TransactionStatus.Started) throw new InvalidOperationException("The transaction has already been started.");
			if (string.IsNullOrEmpty(transactionName)) throw new InvalidOperationException("The transaction has no name.");
			if (document.InTransaction) throw new InvalidOperationException("Starting a new transaction is not permitted: another transaction is open.");
			name = transactionName;
			document.Open();
			return status = TransactionStatus.Started;
		}

		/// <summary>
		/// No failure processing runs here, so a started transaction always ends Committed; in
		/// Revit, Commit can end RolledBack when failures are left unresolved.
		/// </summary>
		public TransactionStatus Commit() {
			EnsureStarted();
			document.Close();
			return status = TransactionStatus.Committed;
		}

		public TransactionStatus RollBack() {
			EnsureStarted();
			document.UndoTo(0);
			document.Close();
			return status = TransactionStatus.RolledBack;
		}

		public TransactionStatus GetStatus() => status;
		public string GetName() => name;

		private void EnsureStarted() {
			if (status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
		}

		/// <summary>As in Revit, a transaction still open when disposed is rolled back.</summary>
		public void Dispose() {
			if (status == TransactionStatus.Started) RollBack();
		}
	}

	public class SubTransaction : IDisposable
	{
		private readonly Document document;
		private int mark;
		private TransactionStatus status = TransactionStatus.Uninitialized;

		public SubTransaction(Document document) { this.document = document ?? throw new ArgumentNullException(nameof(document)); }

		public TransactionStatus Start() {
			if (!document.InTransaction) throw new InvalidOperationException("A sub-transaction can only be started inside an open transaction.");
			if (status == TransactionStatus.Started) throw new InvalidOperationException("The sub-transaction has already been started.");
			mark = document.UndoMark;
			return status = TransactionStatus.Started;
		}

		public TransactionStatus Commit() {
			EnsureStarted();
			return status = TransactionStatus.Committed;
		}

		public TransactionStatus RollBack() {
			EnsureStarted();
			document.UndoTo(mark);
			return status = TransactionStatus.RolledBack;
		}

		public TransactionStatus GetStatus() => status;

		private void EnsureStarted() {
			if (status != TransactionStatus.Started || !document.InTransaction) throw new InvalidOperationException("The sub-transaction is not open.");
		}

		public void Dispose() {
			if (status == TransactionStatus.Started && document.InTransaction) RollBack();
		}
	}
}
