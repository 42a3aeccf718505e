// Stand-in for the Revit API (not Autodesk's RevitAPI.dll). This file: Autodesk.Revit.DB
// FilteredElementCollector and the element filters the add-in uses, and the little geometry
// (XYZ, UV, Curve, Line, Plane, Edge, EdgeArray, Location) named by the BuildingCoder extensions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	/// <summary>Filters narrow the collector in place and return it, as in Revit. Like Revit, a
	/// collector over the whole document refuses to yield elements before a filter is applied.</summary>
	public class FilteredElementCollector : IEnumerable<Element>
	{
		private readonly Func<IEnumerable<Element>> source;
		private readonly List<Func<Element, bool>> filters = new List<Func<Element, bool>>();
		private readonly bool needsFilter;

		public FilteredElementCollector(Document document) {
			source = () => document.Elements;
			needsFilter = true;
		}

		/// <summary>The elements drawn in the view: every element but types, views, materials, families and systems.</summary>
		public FilteredElementCollector(Document document, ElementId viewId) {
			if (!(document.GetElement(viewId) is View)) throw new ArgumentException("The id is not a view of the document.", nameof(viewId));
			// The view id is only checked to be a view here; it doesn't pick the elements, so
			// every element of the document outside the excluded kinds comes back, whereas Revit
			// yields only the elements visible in that view.
			source = () => document.Elements.Where(e => !(e is ElementType || e is View || e is Material || e is Family || e is MEPSystem));
		}

		public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) {
			if (elementIds == null || elementIds.Count == 0) throw new ArgumentException("The input set of ids is empty.", nameof(elementIds));
			List<ElementId> ids = elementIds.ToList();
			source = () => ids.Select(document.GetElement).Where(e => e != null);
		}

		public FilteredElementCollector OfClass(Type type) { filters.Add(type.IsInstanceOfType); return this; }
		public FilteredElementCollector OfCategory(BuiltInCategory category) { filters.Add(e => e.categoryId == category); return this; }
		public FilteredElementCollector WherePasses(ElementFilter filter) { filters.Add(filter.PassesFilter); return this; }

		public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();
		public IList<Element> ToElements() => this.ToList();

		public IEnumerator<Element> GetEnumerator() {
			if (needsFilter && filters.Count == 0) throw new InvalidOperationException("The collector does not have a filter applied.");
			return source().Where(e => filters.All(f => f(e))).ToList().GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public abstract class ElementFilter
	{
		public abstract bool PassesFilter(Element element);
	}

	public class ElementMulticategoryFilter : ElementFilter
	{
		private readonly List<BuiltInCategory> categories;
		public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { this.categories = categories.ToList(); }
		public override bool PassesFilter(Element element) => categories.Contains(element.categoryId);
	}

	public class LogicalAndFilter : ElementFilter
	{
		private readonly List<ElementFilter> filters;
		public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) { filters = new List<ElementFilter> { filter1, filter2 }; }
		public LogicalAndFilter(IList<ElementFilter> filters) { this.filters = filters.ToList(); }
		public override bool PassesFilter(Element element) => filters.All(f => f.PassesFilter(element));
	}

	public class ElementParameterFilter : ElementFilter
	{
		private readonly FilterRule rule;
		public ElementParameterFilter(FilterRule rule) { this.rule = rule; }
		public override bool PassesFilter(Element element) => rule.Passes(element);
	}

	public abstract class FilterRule
	{
		internal abstract bool Passes(Element element);
	}

	/// <summary>Passes elements that carry a shared parameter of that name.</summary>
	public class SharedParameterApplicableRule : FilterRule
	{
		public SharedParameterApplicableRule(string parameterName) { ParameterName = parameterName; }
		public string ParameterName { get; }
		internal override bool Passes(Element element) => element.Parameters.Any(p => p.IsShared && p.Definition.Name == ParameterName);
	}

	public static class ParameterFilterRuleFactory
	{
		public static FilterRule CreateSharedParameterApplicableRule(string parameterName) => new SharedParameterApplicableRule(parameterName);
	}

	public class XYZ
	{
		public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
		public double X { get; }
		public double Y { get; }
		public double Z { get; }
		public double DotProduct(XYZ v) => X * v.X + Y * v.Y + Z * v.Z;
		public XYZ CrossProduct(XYZ v) => new XYZ(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
		public double DistanceTo(XYZ p) => (this - p).GetLength();
		public double GetLength() => Math.Sqrt(DotProduct(this));
		public XYZ Normalize() => this * (1 / GetLength());
		public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static XYZ operator *(XYZ a, double s) => new XYZ(a.X * s, a.Y * s, a.Z * s);
		public static XYZ operator *(double s, XYZ a) => a * s;
	}

	public class UV
	{
		public UV(double u, double v) { U = u; V = v; }
		public double U { get; }
		public double V { get; }
	}

	public abstract class Curve
	{
		public abstract XYZ GetEndPoint(int index);
	}

	public class Line : Curve
	{
		private readonly XYZ[] ends;
		private Line(XYZ end0, XYZ end1) { ends = new[] { end0, end1 }; }
		/// <summary>
		/// There is no length check here: endpoints that coincide still give a line, while Revit
		/// throws when the endpoints are closer than the application's short curve tolerance.
		/// </summary>
		public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line(endpoint1, endpoint2);
		public override XYZ GetEndPoint(int index) => ends[index];
	}

	public class Plane
	{
		private Plane(XYZ origin, XYZ basisX, XYZ basisY) {
			Origin = origin;
			// Both basis vectors are scaled to unit length here and never checked for being
			// perpendicular; Revit throws for a basis vector that is not of unit length, or for
			// two that are not orthogonal.
			XVec = basisX.Normalize();
			YVec = basisY.Normalize();
			Normal = XVec.CrossProduct(YVec).Normalize();
		}
		public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY) => new Plane(origin, basisX, basisY);
		public XYZ Origin { get; }
		public XYZ XVec { get; }
		public XYZ YVec { get; }
		public XYZ Normal { get; }
	}

	/// <summary>Stand-in: an edge given by its tessellation points.</summary>
	public class Edge
	{
		private readonly List<XYZ> points;
		public Edge(params XYZ[] points) { this.points = points.ToList(); }
		public IList<XYZ> Tessellate() => points.ToList();
	}

	public class EdgeArray : IEnumerable<Edge>
	{
		private readonly List<Edge> items = new List<Edge>();
		public void Append(Edge item) { items.Add(item); }
		public int Size => items.Count;
		public IEnumerator<Edge> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public abstract class Location { }

	public class LocationCurve : Location
	{
		public LocationCurve(Curve curve) { Curve = curve; }
		public Curve Curve { get; }
	}
}
