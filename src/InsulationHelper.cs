/*
 * Works with pipe and duct elements in a Revit document. It collects element ids of pipes, family
 * instances, ducts and flex ducts, from the whole document or a given set. It then sorts them into
 * pipe-like and duct-like groups by class or by category id. It adds, replaces or deletes the
 * insulation hosted on those elements, and duplicates insulation types and materials, stamping
 * fixed model parameters on them. `BuildInsulationTable` chains collection, both filters and
 * `ValueResolver` into one distinct table. Methods taking `outerTransaction` open their own
 * transaction when it is null; the insulation create and delete methods open none, so callers must
 * already have one open.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using System;
using System.Collections.Generic;
using System.Data;

internal sealed class InsulationHelper
{
	/// <summary>
	/// Four separate collectors are used because filters on one collector combine with AND. Family
	/// instances of every category are included here and narrowed later by `FilterInsulatableIds`
	/// and `FilterDuctIds`.
	/// </summary>
	internal static List<ElementId> CollectInsulatableElementIds(Document document)
	{
		List<ElementId> list = new List<ElementId>();
		FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
		filteredElementCollector.OfCategory(BuiltInCategory.OST_PipeCurves);
		filteredElementCollector.OfClass(typeof(Pipe));
		list.AddRange(filteredElementCollector.ToElementIds());
		FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document);
		filteredElementCollector2.OfClass(typeof(FamilyInstance));
		list.AddRange(filteredElementCollector2.ToElementIds());
		FilteredElementCollector filteredElementCollector3 = new FilteredElementCollector(document);
		filteredElementCollector3.OfClass(typeof(Duct));
		list.AddRange(filteredElementCollector3.ToElementIds());
		FilteredElementCollector filteredElementCollector4 = new FilteredElementCollector(document);
		filteredElementCollector4.OfClass(typeof(FlexDuct));
		list.AddRange(filteredElementCollector4.ToElementIds());
		return list;
	}

	/// <summary>
	/// Same four queries, restricted to the supplied ids.
	/// </summary>
	internal static List<ElementId> CollectInsulatableElementIdsIn(Document document, ICollection<ElementId> elementIds)
	{
		List<ElementId> list = new List<ElementId>();
		FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document, elementIds);
		filteredElementCollector.OfCategory(BuiltInCategory.OST_PipeCurves);
		filteredElementCollector.OfClass(typeof(Pipe));
		list.AddRange(filteredElementCollector.ToElementIds());
		FilteredElementCollector filteredElementCollector2 = new FilteredElementCollector(document, elementIds);
		filteredElementCollector2.OfClass(typeof(FamilyInstance));
		list.AddRange(filteredElementCollector2.ToElementIds());
		FilteredElementCollector filteredElementCollector3 = new FilteredElementCollector(document, elementIds);
		filteredElementCollector3.OfClass(typeof(Duct));
		list.AddRange(filteredElementCollector3.ToElementIds());
		FilteredElementCollector filteredElementCollector4 = new FilteredElementCollector(document, elementIds);
		filteredElementCollector4.OfClass(typeof(FlexDuct));
		list.AddRange(filteredElementCollector4.ToElementIds());
		return list;
	}

	internal static List<ElementId> FilterInsulatableIds(Document document, List<ElementId> elementIds)
	{
		List<ElementId> list = new List<ElementId>();
		foreach (ElementId item in elementIds)
		{
			if (IsInsulatablePipeElement(document.GetElement(item)))
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// True for a `Pipe`, or for an element whose category id equals either of two fixed values.
	/// </summary>
	internal static bool IsInsulatablePipeElement(Element element)
	{
		if (element is Pipe || CategoryIds.GetValue(element.Category.Id) == -2008044 || CategoryIds.GetValue(element.Category.Id) == -2008049)
		{
			return true;
		}
		return false;
	}

	internal static List<ElementId> FilterDuctIds(Document document, List<ElementId> elementIds)
	{
		List<ElementId> list = new List<ElementId>();
		foreach (ElementId item in elementIds)
		{
			if (IsDuctElement(document.GetElement(item)))
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// True for a `Duct`, or for an element whose category id equals one of three fixed values. A
	/// `FlexDuct` is not a `Duct`, so flex ducts pass only through the category check.
	/// </summary>
	internal static bool IsDuctElement(Element element)
	{
		if (element is Duct || CategoryIds.GetValue(element.Category.Id) == -2008000 || CategoryIds.GetValue(element.Category.Id) == -2008010 || CategoryIds.GetValue(element.Category.Id) == -2008020)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Existing insulation is returned untouched unless `replaceExisting` is true, in which case it
	/// is deleted first. A null `insulationType` then returns null, so null plus replace simply
	/// removes insulation. Thickness is given in millimetres and converted to feet, the document's
	/// internal length unit.
	/// </summary>
	internal static PipeInsulation ApplyPipeInsulation(Element element, PipeInsulationType insulationType, int thickness, bool replaceExisting)
	{
		PipeInsulation pipeInsulation = FindPipeInsulation(element);
		if (pipeInsulation != null)
		{
			if (replaceExisting)
			{
				element.Document.Delete(pipeInsulation.Id);
			}
			else
			{
				return pipeInsulation;
			}
		}
		if (insulationType == null)
		{
			return null;
		}
		double num = RoundingHelper.MillimetersToFeet(thickness);
		pipeInsulation = PipeInsulation.Create(element.Document, element.Id, insulationType.Id, num);
		return pipeInsulation;
	}

	/// <summary>
	/// Duct counterpart of `ApplyPipeInsulation`, with the same replace and null-type rules.
	/// </summary>
	internal static DuctInsulation ApplyDuctInsulation(Element element, DuctInsulationType insulationType, int thickness, bool replaceExisting)
	{
		DuctInsulation ductInsulation = FindDuctInsulation(element);
		if (ductInsulation != null)
		{
			if (replaceExisting)
			{
				element.Document.Delete(ductInsulation.Id);
			}
			else
			{
				return ductInsulation;
			}
		}
		if (insulationType == null)
		{
			return null;
		}
		double num = RoundingHelper.MillimetersToFeet(thickness);
		ductInsulation = DuctInsulation.Create(element.Document, element.Id, insulationType.Id, num);
		return ductInsulation;
	}

	/// <summary>
	/// A null name becomes the source name plus " (copy)". With no outer transaction a local one is
	/// started and committed. If an exception skips the commit, disposing the local transaction
	/// rolls back its changes.
	/// </summary>
	internal static PipeInsulationType DuplicatePipeInsulationType(Document document, PipeInsulationType insulationType, string name, Transaction outerTransaction)
	{
		name = name ?? (insulationType.Name + " (copy)");
		// Null when the caller supplies a transaction, hence the null-conditional `Dispose` in
		// `finally`.
		Transaction transaction = ((outerTransaction == null) ? new Transaction(document) : null);
		PipeInsulationType pipeInsulationType;
		try
		{
			if (outerTransaction == null)
			{
				transaction.Start("Duplicate pipe insulation");
			}
			pipeInsulationType = (insulationType.Duplicate(name) as PipeInsulationType);
			ApplyProductParameters(pipeInsulationType, name);
			if (outerTransaction == null)
			{
				transaction.Commit();
			}
		}
		finally
		{
			((IDisposable)transaction)?.Dispose();
		}
		return pipeInsulationType;
	}

	internal static DuctInsulationType DuplicateDuctInsulationType(Document document, DuctInsulationType insulationType, string name, Transaction outerTransaction)
	{
		name = name ?? (insulationType.Name + " (copy)");
		Transaction transaction = ((outerTransaction == null) ? new Transaction(document) : null);
		DuctInsulationType ductInsulationType;
		try
		{
			if (outerTransaction == null)
			{
				transaction.Start("Duplicate pipe insulation");
			}
			ductInsulationType = (insulationType.Duplicate(name) as DuctInsulationType);
			ApplyProductParameters(ductInsulationType, name);
			if (outerTransaction == null)
			{
				transaction.Commit();
			}
		}
		finally
		{
			((IDisposable)transaction)?.Dispose();
		}
		return ductInsulationType;
	}

	/// <summary>
	/// Missing or read-only parameters are skipped by `SetParameterValue`, so a type lacking some
	/// of them is still written partially.
	/// </summary>
	private static void ApplyProductParameters(ElementType elementType, string name)
	{
		Dictionary<BuiltInParameter, string> dictionary = BuildProductParameters(name);
		foreach (BuiltInParameter key in dictionary.Keys)
		{
			SetParameterValue(elementType, key, dictionary[key]);
		}
	}

	/// <summary>
	/// The model value is the name cut before the first occurrence of the translated space plus
	/// "VM". If the translation is a space, "213 A VM 25" gives "213 A". The first of the four
	/// prefixes that matches adds type comments and a URL; any other name gets only the three base
	/// entries.
	/// </summary>
	private static Dictionary<BuiltInParameter, string> BuildProductParameters(string name)
	{
		string text = name;
		if (name.Contains(Localizer.Translate(" ", null) + "VM"))
		{
			int length = name.IndexOf(Localizer.Translate(" ", null) + "VM");
			text = name.Substring(0, length).Trim();
		}
		Dictionary<BuiltInParameter, string> dictionary = new Dictionary<BuiltInParameter, string>
		{
			{
				BuiltInParameter.ALL_MODEL_DESCRIPTION,
				"220715"
			},
			{
				BuiltInParameter.ALL_MODEL_MANUFACTURER,
				"Thermal Insulation for Plumbing Piping Systems"
			},
			{
				BuiltInParameter.ALL_MODEL_MODEL,
				text
			}
		};
		if (text.StartsWith("213"))
		{
			dictionary.Add(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, "48.1");
			dictionary.Add(BuiltInParameter.ALL_MODEL_URL, StringTable.Get(-1999504434));
		}
		else if (text.StartsWith("703"))
		{
			dictionary.Add(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, "48.1");
			dictionary.Add(BuiltInParameter.ALL_MODEL_URL, StringTable.Get(-1999510026));
		}
		else if (text.StartsWith("236"))
		{
			dictionary.Add(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, "48.30");
			dictionary.Add(BuiltInParameter.ALL_MODEL_URL, StringTable.Get(-1999510517));
		}
		else if (text.StartsWith("240"))
		{
			dictionary.Add(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, "48.30");
			dictionary.Add(BuiltInParameter.ALL_MODEL_URL, StringTable.Get(-1999509902));
		}
		return dictionary;
	}

	internal static void SetParameterValue(Element element, BuiltInParameter parameterId, string value)
	{
		// Null when the element has no such parameter; a read-only parameter is left unchanged.
		Parameter parameter = element.get_Parameter(parameterId);
		if (parameter != null && !parameter.IsReadOnly)
		{
			parameter.Set(value);
		}
	}

	internal static void DeletePipeInsulation(Element element)
	{
		PipeInsulation pipeInsulation = FindPipeInsulation(element);
		if (pipeInsulation != null)
		{
			element.Document.Delete(pipeInsulation.Id);
		}
	}

	internal static void DeleteDuctInsulation(Element element)
	{
		DuctInsulation ductInsulation = FindDuctInsulation(element);
		if (ductInsulation != null)
		{
			element.Document.Delete(ductInsulation.Id);
		}
	}

	/// <summary>
	/// Scans every `PipeInsulation` in the document and keeps the last one hosted by the element,
	/// so if several match, the one latest in collector order wins. A null element gives null.
	/// </summary>
	internal static PipeInsulation FindPipeInsulation(Element element)
	{
		if (element == null)
		{
			return null;
		}
		PipeInsulation result = null;
		foreach (PipeInsulation item in new FilteredElementCollector(element.Document).OfClass(typeof(PipeInsulation)))
		{
			if (item.HostElementId == element.Id)
			{
				result = item;
			}
		}
		return result;
	}

	internal static DuctInsulation FindDuctInsulation(Element element)
	{
		if (element == null)
		{
			return null;
		}
		DuctInsulation result = null;
		foreach (DuctInsulation item in new FilteredElementCollector(element.Document).OfClass(typeof(DuctInsulation)))
		{
			if (item.HostElementId == element.Id)
			{
				result = item;
			}
		}
		return result;
	}

	internal static Material CreateInsulationMaterial(Document document, string name, Color color, Transaction outerTransaction)
	{
		if (color == null)
		{
			// Default color used when the caller passes none.
			color = new Color(196, 156, 119);
		}
		Transaction transaction = ((outerTransaction == null) ? new Transaction(document) : null);
		Material material;
		try
		{
			if (outerTransaction == null)
			{
				transaction.Start("Make insulation material");
			}
			ElementId elementId = Material.Create(document, name);
			Material material2 = (Material)document.GetElement(elementId);
			material2.Color = color;
			// Shaded views then use `Color` instead of the render appearance.
			material2.UseRenderAppearanceForShading = false;
			SetParameterValue(material2, BuiltInParameter.ALL_MODEL_DESCRIPTION, "220715");
			SetParameterValue(material2, BuiltInParameter.ALL_MODEL_MANUFACTURER, "Thermal Insulation for Plumbing Piping Systems");
			SetParameterValue(material2, BuiltInParameter.ALL_MODEL_MODEL, name);
			if (outerTransaction == null)
			{
				transaction.Commit();
			}
			material = material2;
		}
		finally
		{
			((IDisposable)transaction)?.Dispose();
		}
		return material;
	}

	/// <summary>
	/// Unlike the other helpers it takes no outer transaction and always starts and commits its
	/// own. The duplicate is given the source's appearance asset id, so both share one appearance.
	/// </summary>
	internal static Material DuplicateMaterial(Material source, string name)
	{
		if (source == null)
		{
			return null;
		}
		Material result;
		using (Transaction transaction = new Transaction(source.Document))
		{
			transaction.Start("Make insulation material");
			name = name ?? (source.Name + " (copy)");
			Material material = source.Duplicate(name);
			material.AppearanceAssetId = source.AppearanceAssetId;
			transaction.Commit();
			result = material;
		}
		return result;
	}

	/// <summary>
	/// Pipe-like ids come first, then duct-like ids. The five column names, each with a null value,
	/// go to `ValueResolver.BuildSystemTable`. `ToTable` with `distinct: true` and an empty column
	/// list keeps all columns and drops rows that are identical in every column.
	/// </summary>
	internal static DataTable BuildInsulationTable(Document document)
	{
		List<ElementId> items = CollectInsulatableElementIds(document);
		List<ElementId> list = FilterInsulatableIds(document, items);
		List<ElementId> list2 = FilterDuctIds(document, items);
		List<ElementId> list3 = new List<ElementId>();
		list3.AddRange(list);
		list3.AddRange(list2);
		Dictionary<string, string> dictionary = new Dictionary<string, string>
		{
			{
				StringTable.Get(-1999535666),
				null
			},
			{
				StringTable.Get(-1999535274),
				null
			},
			{
				StringTable.Get(-1999536117),
				null
			},
			{
				StringTable.Get(-1999536084),
				null
			},
			{
				StringTable.Get(-1999536098),
				null
			}
		};
		DataTable dataTable = ValueResolver.BuildSystemTable(document, list3, dictionary, null);
		return dataTable.DefaultView.ToTable(distinct: true, new string[0]);
	}
}
