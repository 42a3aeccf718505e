/*
 * XML-serializable records for products and materials, with static helpers on Description that
 * filter, deduplicate and sort sets of language-tagged, keyed texts. Every helper returns a new
 * empty list for a null input, so callers need no null check. Material's text dump uses
 * DistinctFieldNames and FilterByFieldName to group its descriptions by field name.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace MelteTia.Data
{
  [Serializable]
  public class Description
  {
    /// <summary>
    /// Serializes as an element with Lang and Key attributes, and Text becomes the element's
    /// content.
    /// </summary>
    [XmlAttribute( "Lang" )]
    public string Language;

    [XmlAttribute( "Key" )]
    public string FieldName;

    [XmlText]
    public string Text;


    internal static List<string> DistinctLanguages( IEnumerable<Description> descriptions )
    {
      var result = new List<string>();

      if( descriptions == null )
        return result;

      return descriptions.Select( m => m.Language ).Distinct().ToList();
    }
    internal static List<string> DistinctFieldNames( IEnumerable<Description> descriptions )
    {
      var result = new List<string>();

      if( descriptions == null )
        return result;

      return descriptions.Select( m => m.FieldName ).Distinct().ToList();
    }
    /// <summary>
    /// Compares with string ==, so matching is ordinal and case-sensitive.
    /// </summary>
    internal static List<Description> FilterByFieldName( IEnumerable<Description> descriptions, string fieldName )
    {
      var result = new List<Description>();

      if( descriptions == null )
        return result;

      return descriptions.Where( m => m.FieldName == fieldName ).ToList();
    }
    internal static List<Description> GetDescriptionsByLanguage( IEnumerable<Description> descriptions, string language )
    {
      var result = new List<Description>();

      if( descriptions == null )
        return result;

      return descriptions.Where( m => m.Language == language ).ToList();
    }
    // Orders by the product's translated fields (URL2, Comments, Description); other field
    // names go last, in their own order.
    internal static void SortByPriorityOrder( List<Description> descriptions )
    {
      var order = Enum.GetNames( typeof( Product.TranslatedFields ) ).ToList();
      // Each description's sort key is its field name's position among the enum names, or Count
      // when the name is absent. OrderBy is stable, so descriptions with equal keys keep their
      // input order.
      var sorted = descriptions.OrderBy( m => order.IndexOf( m.FieldName ) < 0 ? order.Count : order.IndexOf( m.FieldName ) ).ToList();
      // The list is refilled in place rather than replaced, so the caller's reference sees the new
      // order.
      descriptions.Clear();
      descriptions.AddRange( sorted );
    }
  }

  [Serializable]
  public class DuctInsulationSize : ProductSize
  {
  }

  [Serializable]
  public class LambdaSheet
  {
    public string Name;
    public double Lambda;

    public int FloorCH;
    public int HotAirInside;
    public int HotAirOutside;

    /// <summary>
    /// Each non-null inner array is read as a pair at indexes 0 and 1, so it needs at least two
    /// entries. Null inner arrays are skipped.
    /// </summary>
    public int[][] DwSizeArray;

    internal string ToString()
    {
      string result = string.Empty;

      result += Name + " | ";
      result += $"{ Lambda}" + " | ";
      result += $"{ FloorCH}" + " | ";
      result += $"{ HotAirInside}" + " | ";
      result += $"{ HotAirOutside}" + " | ";
      result = result.TrimEnd( '|' ) + " | ";

      if( DwSizeArray != null )
      {
        result += " DwSizes:";
        result += " | ";

        for( int i = 0; i < DwSizeArray.Length; i++ )
        {
          int[] DwPar = DwSizeArray[i];
          if( DwPar != null )
          {
            int dw1 = DwPar[ 0 ];
            int dw2 = DwPar[ 1 ];
            result += string.Format($" dw1:{ dw1} dw2:{ dw2} |");
          }
        }
      }
      return result;
    }
  }


  [Serializable]
  public class Material
  {
    #region Definitions

    public enum TranslatedFields
    {
      URL2, Description
    }

    public string MaterialName;

    public string Producer;

    public string URL;

    public string ColorStr;

    public Description[] Descriptions = null;
    #endregion

    internal string ToString()
    {
      string result = string.Empty;

      result += MaterialName + " | ";
      result += Producer + " | ";
      result += URL + " | ";
      result += ColorStr + " | ";

      result = result.TrimEnd( '|' ) + " | ";

      if( Descriptions != null )
      {
        result += " Descriptions:";
        result += " | ";

        // For each distinct key, the matching descriptions' texts are appended with pipe
        // separators, and the last pipe is trimmed.
        var fieldNames = Description.DistinctFieldNames( Descriptions );

        foreach( var fieldName in fieldNames )
        {
          result += "   / Lang: " + fieldName + " / ";

          var descriptions = Description.FilterByFieldName( Descriptions, fieldName );

          foreach( var description in descriptions )
          {
            result += description.Text + " | ";
          }

          result = result.TrimEnd( '|' );
        }

        result += " | ";
      }

      return result;
    }
  }

  public class MethodItemDescription
  {
    /// <summary>
    /// Group, System, Lang, Id and Name serialize as XML attributes; the remaining fields serialize
    /// as child elements.
    /// </summary>
    [XmlAttribute("Gr")]
    public string Group;

    [XmlAttribute]
    public Product.SystemType System;

    [XmlAttribute( "Lang" )]
    public string Lang;

    [XmlAttribute( "Id" )]
    public string Id;

    [XmlAttribute( "Name" )]
    public string Name;

    public string Title;

    public string Summary;

    public string Description;

    public string Label;

    public string[] ParameterLabels;

    public string[] ParameterFormats;

    public override string ToString()
    {
      var Seperator = ", ";
      // ParameterLabels must be non-null, since String.Join throws ArgumentNullException for a
      // null array.
      string pNames = String.Join( Seperator, ParameterLabels );
      // The format indexes reorder the arguments, so the output runs Group, System, Id/Lang, Name,
      // quoted Summary, then the joined labels.
      return string.Format("{0}, {5}, {1}/{2}, {3}, \"{4}\", {6}",
        Group, Id, Lang, Name, Summary, System, pNames );
    }
  }

  [Serializable]
  public class PipeInsulationSize : ProductSize
  {
    public override string ToString()
    {
      return $"Size: { Size} Dizameter: { InnerDiameter}";
    }

    /// <summary>
    /// Serialized as the XML attribute Di; ToString reports it alongside Size.
    /// </summary>
    [XmlAttribute("Di")]
    public int InnerDiameter;
  }
}
