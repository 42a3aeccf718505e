using System;
using System.Collections.Generic;
using System.Linq;
using MelteTia.Data;

/// <summary>
/// The lookups (calculation method items) a region offers, for one system or, with null, for
/// both. Each lookup reads one thickness table of the region.
/// </summary>
internal static class SizeRegistry
{
	/// <summary>
	/// The lookups the region describes in CalcMethodsDescriptions, each with the table whose id is
	/// the description's id or that id with a variant suffix; its texts name the lookup.
	/// </summary>
	internal static List<ProductSelector> GetDescribedLookups(Product.SystemType? systemType)
	{
		Region region = AppState.GetRegion();
		List<ProductSelector> list = new List<ProductSelector>();
		foreach (MethodItemDescription description in AppState.GetRegionModel().CalcMethodDescriptions.Values.OrderBy(d => d.Id))
		{
			if (systemType != null && description.System != systemType)
			{
				continue;
			}
			string key = ProductSelector.FindMatchingKey(region.ThicknessSelectionTables.Select(t => t.Id).ToList(), description.Id, false);
			string keyEx = ProductSelector.FindMatchingKey(region.ThicknessSelectionTablesEx.Select(t => t.Id).ToList(), description.Id, false);
			ProductSelector selector = key != null
				? FromTable(region.ThicknessSelectionTables.First(t => t.Id == key))
				: FromTable(region.ThicknessSelectionTablesEx.First(t => t.Id == keyEx));
			selector.SelectionId = description.Id;
			selector.Label = description.Name;
			selector.Prefix = description.Label ?? description.Name;
			selector.Note = description.Description;
			selector.ParameterNames = description.ParameterLabels ?? selector.ParameterNames;
			selector.Formats = description.ParameterFormats ?? selector.Formats;
			list.Add(selector);
		}
		return list;
	}

	/// <summary>
	/// Catalogue lookups: the simple tables the system's products list.
	/// </summary>
	internal static List<ProductSelector> GetCatalogueLookups(Product.SystemType? systemType)
	{
		List<string> ids = GetTableIds(systemType);
		return AppState.GetRegion().ThicknessSelectionTables.Where(t => ids.Contains(t.Id)).Select(FromTable).ToList();
	}

	/// <summary>
	/// Mixed lookups: the simple and the extended tables the system's products list.
	/// </summary>
	internal static List<ProductSelector> GetMixedLookups(Product.SystemType? systemType)
	{
		List<string> ids = GetTableIds(systemType);
		List<ProductSelector> list = GetCatalogueLookups(systemType);
		list.AddRange(AppState.GetRegion().ThicknessSelectionTablesEx.Where(t => ids.Contains(t.Id)).Select(FromTable));
		return list;
	}

	private static List<string> GetTableIds(Product.SystemType? systemType)
	{
		Region region = AppState.GetRegion();
		return region.Products
			.Where(p => (systemType == null || p.System == systemType) && region.ThicknessTablesIdsByProduct.ContainsKey(p.ProductName))
			.SelectMany(p => region.ThicknessTablesIdsByProduct[p.ProductName].Split('|'))
			.Distinct().ToList();
	}

	/// <summary>
	/// A numeric x axis without listed values is the element's size, found by range (IndexMode 1
	/// reads the first size); the y axis, if listed, is the lookup's parameter. Otherwise both
	/// listed axes are parameters and the x value must match a row exactly.
	/// </summary>
	private static ProductSelector FromTable(ThicknessTable table)
	{
		bool bySize = table.xIsNumeric && table.xStringValues == null;
		List<Tuple<string, string[], string, bool>> axes = new List<Tuple<string, string[], string, bool>>();
		if (!bySize)
		{
			axes.Add(Tuple.Create(table.xName, table.xStringValues, table.xDefaultValue, table.xIsNumeric));
		}
		if (table.yStringValues != null)
		{
			axes.Add(Tuple.Create(table.yName, table.yStringValues, table.yDefaultValue, table.yIsNumeric));
		}
		ProductSelector selector = Create(table.Id, axes);
		selector.UseAlternateLookup = bySize;
		selector.IndexMode = bySize ? 1 : 0;
		return selector;
	}

	/// <summary>
	/// The parameters are the table columns in the order of parOrderInDialog ('/'-separated column
	/// headers).
	/// </summary>
	private static ProductSelector FromTable(ThicknessTableEx table)
	{
		string[] headers = string.IsNullOrWhiteSpace(table.parOrderInDialog) ? new string[0] : table.parOrderInDialog.Split('/');
		ProductSelector selector = Create(table.Id, headers.Select(h => table.vArrayIndexMapByColumnHeader[h])
			.Select(i => Tuple.Create(table.parName[i], table.parStringValues[i], table.parDefaultValue[i], table.parIsNumeric[i])).ToList());
		selector.ColumnHeaders = headers;
		return selector;
	}

	/// <summary>
	/// One parameter per axis: its name, its values joined by the quote-comma-quote separator that
	/// ThicknessSelectorControl splits them on, its default (else the first value) and whether it
	/// is numeric.
	/// </summary>
	private static ProductSelector Create(string id, List<Tuple<string, string[], string, bool>> axes)
	{
		return new ProductSelector
		{
			SelectionId = id,
			Label = id,
			Prefix = id,
			ParameterNames = axes.Select(a => a.Item1).ToArray(),
			Tags = axes.Select(a => a.Item1).ToArray(),
			ColumnValues = axes.Select(a => (object)string.Join("\",\"", a.Item2 ?? new string[0])).ToArray(),
			Values = axes.Select(a => a.Item3 ?? (a.Item2 != null && a.Item2.Length > 0 ? a.Item2[0] : string.Empty)).ToArray(),
			NumericFlags = axes.Select(a => a.Item4).ToArray(),
			Formats = axes.Select(a => "{0}").ToArray()
		};
	}
}
