/*
 * Extension methods on Revit API types: a parameter lookup by name, a short name for a built-in
 * category, a vertex polygon from an edge loop, a model-element filter, curve and column-mark
 * accessors, a point-on-segment test and plane projections. ProjectInto builds on ProjectOnto,
 * which builds on SignedDistanceTo. The other methods stand alone and share no state.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.DirectContext3D;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
#endregion

namespace BuildingCoder
{
  public static class JtElementParameterExtensionMethods
  {
    /// <summary>
    /// The element's parameter of that name, or null when it has none.
    /// </summary>
    public static Parameter GetParameter2(
      this Element e,
      string name )
    {
      return e.LookupParameter( name );
    }
  }

  public static class JtBuiltInCategoryExtensionMethods
  {
    /// <summary>
    /// Lowercases the enum name, then drops its first four characters and its last one, so
    /// OST_Walls becomes wall. A name shorter than five characters makes Substring throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string Description(
      this BuiltInCategory bic)
    {
      string s = bic.ToString().ToLower();

      s = s.Substring( 4 );

      s = s.Substring( 0, 
        s.Length - 1 );

      return s;
    }
  }

  public static class JtEdgeArrayExtensionMethods
  {
    /// <summary>
    /// Each edge's tessellated points are appended after dropping the list's last point, which
    /// repeats the new edge's first point. The final point, which closes the loop, is then dropped
    /// too, so a triangle A-B, B-C, C-A yields A,B,C. An empty array makes the final RemoveAt
    /// throw.
    /// </summary>
    public static List<XYZ> GetPolygon(
      this EdgeArray ea )
    {
      int n = ea.Size;

      var pts = new List<XYZ>( n );

      foreach( Edge edge in ea )
      {
        var coords = edge.Tessellate();

        n = pts.Count;

        if( 0 < n )
        {
          // Remove duplicated start/end vertices.

          pts.RemoveAt( n - 1 );
        }
        pts.AddRange( coords );
      }

      // Remove duplicated start/end vertices.

      n = pts.Count;
      pts.RemoveAt( n - 1 );
      return pts;
    }
  }

  public static class JtElementExtensionMethods
  {
    public static bool IsPhysicalElement(
      this Element e )
    {
      return e.Category is Category
        && !e.ViewSpecific
        && (BuiltInCategory) e.Category.Id.IntegerValue
        != BuiltInCategory.OST_HVAC_Zones
        && e.Category.CategoryType
        == CategoryType.Model
        && e.Category.CanAddSubcategory;
    }

    public static Curve GetCurve(
      this Element e )
    {
      // The element must be curve-driven: for any other Location the as-cast yields null and
      // reading Curve throws.
      return (e.Location as LocationCurve).Curve;
    }
  }

  public static class JtFamilyInstanceExtensionMethods
  {
    public static string GetColumnLocationMark(
      this FamilyInstance f )
    {
      Parameter p
        = f.get_Parameter(
          BuiltInParameter
            .STRUCTURAL_COLUMN_LOCATION_MARK );

      return p == null
        ? string.Empty
        : p.AsString();
    }
  }

  public static class JtLineExtensionMethods
  {
    public static bool Contains(
      this Line line,
      XYZ p,
      double tolerance = 1E-9 )
    {
      XYZ p0 = line.GetEndPoint( 0 );

      XYZ p1 = line.GetEndPoint( 1 );

      double a = p0.DistanceTo( p1 );

      double b = p0.DistanceTo( p );

      double c = p.DistanceTo( p1 );

      // Uses the triangle inequality: b + c equals a only when p lies on the segment, so the
      // excess, scaled by the length a, must stay below tolerance. For the segment
      // (0,0,0)-(2,0,0), the point (1,0,0) gives 0 and true, while (3,0,0) gives (3+1-2)*2 = 4 and
      // false.
      return (b + c -
        a) * a < tolerance;
    }
  }

  public static class JtPlaneExtensionMethods
  {
    /// <summary>
    /// Return the signed distance
    /// from the plane to the point 
    /// p.
    /// </summary>
    public static double SignedDistanceTo(
      this Plane plane,
      XYZ p )
    {
      XYZ v = p - plane.Origin;
      return plane.Normal.DotProduct( v );
    }

    /// <summary>
    /// Return the XYZ point
    /// projected onto this plane.
    /// </summary>
    public static XYZ ProjectOnto(
      this Plane plane,
      XYZ p )
    {
      double d = plane.SignedDistanceTo( p );
      // Moves p back along the normal by its signed distance: with the origin at zero, normal Z
      // and p at (1,2,5), d is 5 and the result is (1,2,0).
      return p - d * plane.Normal;
    }

    /// <summary>
    /// Return the UV coordinates
    /// of the point p projected
    /// into the XY reference
    /// frame of this plane.
    /// </summary>
    public static UV ProjectInto(
      this Plane plane,
      XYZ p )
    {
      XYZ q = plane.ProjectOnto( p );
      XYZ v = q - plane.Origin;

      double a = v.DotProduct( plane.XVec );
      double b = v.DotProduct( plane.YVec );

      return new UV( a, b );
    }
  }
}
