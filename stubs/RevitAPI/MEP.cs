// Stand-in for the Revit API (not Autodesk's RevitAPI.dll). This file: the MEP part the add-in uses,
// in Autodesk.Revit.DB (MEPCurve, MEPCurveType, MEPSystem, MEPSystemType, MEPModel, MechanicalFitting,
// connectors, insulation base), Autodesk.Revit.DB.Plumbing (Pipe, PipeInsulation, PipeInsulationType,
// PipingSystem, PipingSystemType) and Autodesk.Revit.DB.Mechanical (Duct, FlexDuct, DuctInsulation,
// DuctInsulationType, MechanicalSystem, MechanicalSystemType, DuctSettings).
//
// Construction surface that belongs to this stand-in, not to the Revit API:
//   new Pipe([type]), new Duct(shape[, type]), new FlexDuct(shape[, type]): two End connectors of the shape
//   new MEPCurveType(category, familyName, name)
//   new PipingSystemType(name, classification), new MechanicalSystemType(name, classification)
//   new PipingSystem(type, name), new MechanicalSystem(type, name)
//   system.Connect(element): puts the element on the system (MEPCurve.MEPSystem) and sets its
//     RBS_SYSTEM_NAME_PARAM, RBS_SYSTEM_CLASSIFICATION_PARAM, system type and abbreviation parameters
//   new MechanicalFitting(partType, connector shapes...): an MEPModel for FamilyInstance
//   new PipeInsulationType(name), new DuctInsulationType(name)
// PipeInsulation.Create / DuctInsulation.Create add the insulation with its thickness parameter and set
// the host's RBS_REFERENCE_INSULATION_TYPE / _THICKNESS; deleting the insulation clears them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.DB
{
	public enum ConnectorProfileType { Invalid = -1, Round = 0, Rectangular = 1, Oval = 2 }
	public enum ConnectorType { Invalid = 0, End = 1, Curve = 2, Physical = 19 }

	public enum PartType
	{
		Undefined, Normal, DuctMounted, JunctionBox, AttachesTo, BreaksInto, Elbow, Tee, Transition, Cross, Cap,
		TapPerpendicular, TapAdjustable, Offset, Union, LateralTee, LateralCross, Wye, PipeFlange, Pants, Multiport,
		SpudPerpendicular, SpudAdjustable, Damper, ValveNormal, ValveBreaksInto, InlineSensor, Sensor
	}

	public enum MEPSystemClassification
	{
		UndefinedSystemClassification, SupplyAir, ReturnAir, ExhaustAir, SupplyHydronic, ReturnHydronic,
		FireProtectWet, FireProtectDry, FireProtectPreaction, FireProtectOther, Sanitary, Vent, Storm,
		DomesticHotWater, DomesticColdWater, OtherPipe, OtherAir, Fitting, Global
	}

	public class Connector
	{
		/// <summary>
		/// Revit's Connector has no public constructor, and its connectors also carry an owner, an
		/// origin and their links to other connectors; a connector here is only a shape and a
		/// connector type.
		/// </summary>
		public Connector(ConnectorProfileType shape, ConnectorType connectorType = ConnectorType.End) {
			Shape = shape;
			ConnectorType = connectorType;
		}
		public ConnectorProfileType Shape { get; }
		public ConnectorType ConnectorType { get; }
	}

	public class ConnectorSet : IEnumerable<Connector>
	{
		private readonly List<Connector> items;
		internal ConnectorSet(IEnumerable<Connector> connectors) { items = connectors.ToList(); }
		public int Size => items.Count;
		public IEnumerator<Connector> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class ConnectorManager
	{
		internal ConnectorManager(IEnumerable<Connector> connectors) { Connectors = new ConnectorSet(connectors); }
		public ConnectorSet Connectors { get; }
	}

	public abstract class MEPModel
	{
		protected MEPModel(IEnumerable<Connector> connectors) { ConnectorManager = new ConnectorManager(connectors); }
		public ConnectorManager ConnectorManager { get; }
	}

	public class MechanicalFitting : MEPModel
	{
		public MechanicalFitting(PartType partType, params ConnectorProfileType[] connectorShapes)
			: base(connectorShapes.Select(s => new Connector(s))) { PartType = partType; }
		public PartType PartType { get; }
	}

	public class MEPCurveType : ElementType
	{
		public MEPCurveType(BuiltInCategory category, string familyName, string name) : base(category, familyName, name) { }
	}

	public abstract class MEPCurve : Element
	{
		protected MEPCurve(BuiltInCategory category, ConnectorProfileType shape, MEPCurveType curveType) : base(category) {
			type = curveType;
			ConnectorManager = new ConnectorManager(new[] { new Connector(shape), new Connector(shape) });
		}
		public MEPSystem MEPSystem { get; internal set; }
		public ConnectorManager ConnectorManager { get; }
	}

	public class MEPSystemType : ElementType
	{
		private static readonly Dictionary<MEPSystemClassification, string> displayNames = new Dictionary<MEPSystemClassification, string> {
			{ MEPSystemClassification.SupplyHydronic, "Hydronic Supply" }, { MEPSystemClassification.ReturnHydronic, "Hydronic Return" },
			{ MEPSystemClassification.OtherPipe, "Other" }, { MEPSystemClassification.OtherAir, "Other Air" }
		};

		protected MEPSystemType(BuiltInCategory category, string familyName, string name, MEPSystemClassification classification)
			: base(category, familyName, name) {
			SystemClassification = classification;
			SetParameter(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM, ClassificationText);
		}

		public MEPSystemClassification SystemClassification { get; }
		public string Abbreviation { get; set; } = string.Empty;

		// The text Revit shows for the classification, e.g. "Domestic Hot Water".
		internal string ClassificationText => displayNames.TryGetValue(SystemClassification, out string text)
			? text : Regex.Replace(SystemClassification.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
	}

	public abstract class MEPSystem : Element
	{
		protected MEPSystem(BuiltInCategory category, MEPSystemType systemType, string name) : base(category) {
			type = systemType;
			Name = name;
		}

		internal MEPSystemClassification Classification => ((MEPSystemType)type).SystemClassification;

		/// <summary>Stand-in: puts an element on this system and sets its system parameters, as Revit
		/// does for connected elements.</summary>
		public void Connect(Element element) {
			MEPSystemType systemType = (MEPSystemType)type;
			if (element is MEPCurve curve) curve.MEPSystem = this;
			element.SetParameter(BuiltInParameter.RBS_SYSTEM_NAME_PARAM, Name);
			element.SetParameter(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM, systemType.ClassificationText);
			element.SetParameter(this is PipingSystem ? BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM : BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, systemType.Id);
			element.SetParameter(BuiltInParameter.RBS_DUCT_PIPE_SYSTEM_ABBREVIATION_PARAM, systemType.Abbreviation);
		}
	}

	public abstract class InsulationLiningBase : Element
	{
		private readonly BuiltInParameter thicknessParameter;

		protected InsulationLiningBase(BuiltInCategory category, BuiltInParameter thicknessParameter) : base(category) {
			this.thicknessParameter = thicknessParameter;
		}

		public ElementId HostElementId { get; private set; } = ElementId.InvalidElementId;
		public double Thickness {
			get => get_Parameter(thicknessParameter).AsDouble();
			set => get_Parameter(thicknessParameter).Set(value);
		}

		internal static T Create<T, TType>(T insulation, Document document, ElementId hostId, ElementId typeId, double thickness, Func<Element, bool> canHost)
			where T : InsulationLiningBase where TType : ElementType {
			Element host = document.GetElement(hostId);
			if (host == null || !canHost(host)) throw new ArgumentException("The element cannot take this kind of insulation.", "hostElementId");
			if (!(document.GetElement(typeId) is TType insulationType)) throw new ArgumentException("The type is not a " + typeof(TType).Name + ".", "insulationTypeId");
			if (!(thickness > 0)) throw new ArgumentOutOfRangeException(nameof(thickness), "The thickness must be positive.");
			if (document.Elements.OfType<T>().Any(i => i.HostElementId == hostId)) throw new ArgumentException("The element already has insulation.", "hostElementId");
			insulation.HostElementId = hostId;
			insulation.type = insulationType;
			insulation.SetParameter(insulation.thicknessParameter, thickness);
			document.AddCreated(insulation, false);
			host.Put(BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE, insulationType.Name, true);
			host.Put(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS, thickness, true);
			return insulation;
		}

		internal void ClearHost() {
			Element host = Document.GetElement(HostElementId);
			if (host == null) return;
			host.Put(BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE, string.Empty, true);
			host.Put(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS, 0d, true);
		}

		internal static bool HostCategoryIs(Element host, params BuiltInCategory[] categories) => categories.Contains(host.categoryId);
	}
}

namespace Autodesk.Revit.DB.Plumbing
{
	public enum PipeSystemType
	{
		UndefinedSystemType, SupplyHydronic, ReturnHydronic, DomesticHotWater, DomesticColdWater, Sanitary, Vent, Storm,
		OtherPipe, FireProtectWet, FireProtectDry, FireProtectPreaction, FireProtectOther, Fitting, Global
	}

	public class Pipe : MEPCurve
	{
		public Pipe(MEPCurveType pipeType = null) : base(BuiltInCategory.OST_PipeCurves, ConnectorProfileType.Round, pipeType) { }
	}

	public class PipingSystemType : MEPSystemType
	{
		public PipingSystemType(string name, MEPSystemClassification classification)
			: base(BuiltInCategory.OST_PipingSystem, "Piping System", name, classification) { }
	}

	public class PipingSystem : MEPSystem
	{
		public PipingSystem(PipingSystemType systemType, string name) : base(BuiltInCategory.OST_PipingSystem, systemType, name) { }
		public PipeSystemType SystemType =>
			Enum.TryParse(Classification.ToString(), out PipeSystemType t) ? t : PipeSystemType.UndefinedSystemType;
	}

	public class PipeInsulationType : ElementType
	{
		public PipeInsulationType(string name) : base(BuiltInCategory.OST_PipeInsulations, "Pipe Insulation", name) {
			AddParameters(BuiltInParameter.MATERIAL_ID_PARAM);
		}
	}

	public class PipeInsulation : InsulationLiningBase
	{
		private PipeInsulation() : base(BuiltInCategory.OST_PipeInsulations, BuiltInParameter.RBS_INSULATION_THICKNESS_FOR_PIPE) { }

		/// <summary>Hosts: pipes, flex pipes, pipe fittings and pipe accessories. Thickness in feet.</summary>
		public static PipeInsulation Create(Document document, ElementId pipeOrContentElementId, ElementId pipeInsulationTypeId, double thickness) =>
			Create<PipeInsulation, PipeInsulationType>(new PipeInsulation(), document, pipeOrContentElementId, pipeInsulationTypeId, thickness,
				h => h is Pipe || HostCategoryIs(h, BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_PipeFitting, BuiltInCategory.OST_PipeAccessory));
	}
}

namespace Autodesk.Revit.DB.Mechanical
{
	public enum DuctSystemType { UndefinedSystemType, SupplyAir, ReturnAir, ExhaustAir, OtherAir, Fitting, Global }

	public class Duct : MEPCurve
	{
		public Duct(ConnectorProfileType shape, MEPCurveType ductType = null) : base(BuiltInCategory.OST_DuctCurves, shape, ductType) { }
	}

	public class FlexDuct : MEPCurve
	{
		public FlexDuct(ConnectorProfileType shape, MEPCurveType flexDuctType = null) : base(BuiltInCategory.OST_FlexDuctCurves, shape, flexDuctType) { }
	}

	public class MechanicalSystemType : MEPSystemType
	{
		public MechanicalSystemType(string name, MEPSystemClassification classification)
			: base(BuiltInCategory.OST_DuctSystem, "Duct System", name, classification) { }
	}

	public class MechanicalSystem : MEPSystem
	{
		public MechanicalSystem(MechanicalSystemType systemType, string name) : base(BuiltInCategory.OST_DuctSystem, systemType, name) { }
		public DuctSystemType SystemType =>
			Enum.TryParse(Classification.ToString(), out DuctSystemType t) ? t : DuctSystemType.UndefinedSystemType;
	}

	public class DuctInsulationType : ElementType
	{
		public DuctInsulationType(string name) : base(BuiltInCategory.OST_DuctInsulations, "Duct Insulation", name) {
			AddParameters(BuiltInParameter.MATERIAL_ID_PARAM);
		}
	}

	public class DuctInsulation : InsulationLiningBase
	{
		private DuctInsulation() : base(BuiltInCategory.OST_DuctInsulations, BuiltInParameter.RBS_INSULATION_THICKNESS_FOR_DUCT) { }

		/// <summary>Hosts: ducts, flex ducts, duct fittings and duct accessories. Thickness in feet.</summary>
		public static DuctInsulation Create(Document document, ElementId ductOrContentElementId, ElementId ductInsulationTypeId, double thickness) =>
			Create<DuctInsulation, DuctInsulationType>(new DuctInsulation(), document, ductOrContentElementId, ductInsulationTypeId, thickness,
				h => h is Duct || h is FlexDuct || HostCategoryIs(h, BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_DuctAccessory));
	}

	/// <summary>The duct size formats of a document, with the defaults of a metric Revit project
	/// (sizes such as "400x200", "400/200", "250ø", joined by "-").</summary>
	public class DuctSettings
	{
		/// <summary>
		/// The settings here are a plain object that is made and stored on the document on the
		/// first call, and their setters need no transaction. In Revit, DuctSettings is an element
		/// of the document.
		/// </summary>
		public static DuctSettings GetDuctSettings(Document document) => document.ductSettings ?? (document.ductSettings = new DuctSettings());
		public string ConnectorSeparator { get; set; } = "-";
		public string RectangularDuctSizeSeparator { get; set; } = "x";
		public string RectangularDuctSizeSuffix { get; set; } = string.Empty;
		public string OvalDuctSizeSeparator { get; set; } = "/";
		public string OvalDuctSizeSuffix { get; set; } = string.Empty;
		public string RoundDuctSizePrefix { get; set; } = string.Empty;
		public string RoundDuctSizeSuffix { get; set; } = "ø";
	}
}
