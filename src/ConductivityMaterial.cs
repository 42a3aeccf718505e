using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using MelteTia;

/// <summary>
/// A calculation method as the editors show it in their combo boxes.
/// </summary>
internal interface ITextRenderer
{
	string GetText();
	string GenerateCalcGUI(Graphics g);
	List<string> GetProductNames();
	IEnumerable<ProductSelector> GetMethodItems();
}

/// <summary>
/// A calculation method: one or more table lookups of the region whose highest thickness counts.
/// Its text is the specifications of the lookups separated by '|'.
/// </summary>
internal sealed class ConductivityMaterial : ITextRenderer
{
	private readonly List<ProductSelector> items = new List<ProductSelector>();
	private string noResultMessage;

	/// <summary>
	/// A blank text or the empty-entry marker means no method and gives null. A lookup whose id
	/// the region does not know is left out.
	/// </summary>
	internal static ConductivityMaterial Parse(string text)
	{
		if (string.IsNullOrWhiteSpace(text) || text == StringTable.ra(-1999531488))
		{
			return null;
		}
		ConductivityMaterial material = new ConductivityMaterial();
		foreach (string specification in text.Split('|'))
		{
			ProductSelector item = ProductSelector.ParseSpecification(specification);
			if (item != null)
			{
				material.items.Add(item);
			}
		}
		return material;
	}

	public string GetText()
	{
		return string.Join("|", items.Select(item => item.ToSpecification()));
	}

	/// <summary>
	/// The caption shown in the combo boxes, which also tell their items apart by it.
	/// </summary>
	public override string ToString()
	{
		return string.Join(", ", items.Select(item => item.GetProductId()));
	}

	public string GenerateCalcGUI(Graphics g)
	{
		StringBuilder text = new StringBuilder();
		foreach (ProductSelector item in items)
		{
			text.AppendLine(item.GetProductId());
			if (!string.IsNullOrEmpty(item.Note))
			{
				text.AppendLine(item.Note);
			}
			if (!string.IsNullOrEmpty(item.GetRemark()))
			{
				text.AppendLine(item.GetRemark());
			}
		}
		return g == null ? text.ToString() : AppState.GetRegionModel().MeasureText(text.ToString(), g);
	}

	/// <summary>
	/// The product families whose tables the lookups use.
	/// </summary>
	public List<string> GetProductNames()
	{
		List<string> names = null;
		foreach (ProductSelector item in items)
		{
			names = item.FilterAvailableIds(names);
		}
		return names ?? new List<string>();
	}

	public IEnumerable<ProductSelector> GetMethodItems()
	{
		return items;
	}

	/// <summary>
	/// args holds the product name and the row's two sizes.
	/// </summary>
	internal int GetCalcResult(object[] args, ref object[] errorArgs)
	{
		return Calculate(args, null, ref errorArgs);
	}

	/// <summary>
	/// The message key for the last result that has no value, or null.
	/// </summary>
	internal string GetNoResultMessage()
	{
		return noResultMessage;
	}

	/// <summary>
	/// args holds the product name and the unit text. Only lookups of extended tables read their
	/// parameters from the row; the others need the sizes of GetCalcResult and are left out.
	/// </summary>
	internal int GetCalcResult(DataRow row, object[] args, ref object[] errorArgs)
	{
		return Calculate(args, row, ref errorArgs);
	}

	/// <summary>
	/// Each lookup takes the product's table. A result below -1 is an error and ends the
	/// calculation; otherwise the highest result wins.
	/// </summary>
	private int Calculate(object[] args, DataRow row, ref object[] errorArgs)
	{
		int result = AppState.NoValue;
		noResultMessage = null;
		foreach (ProductSelector item in items)
		{
			item.Table = null;
			item.TableEx = null;
			item.Calculator = null;
			item.LoadTable((string)args[0]);
			if (row != null && item.TableEx == null)
			{
				continue;
			}
			int value = item.CalculateIndex(row == null ? args : GetRowArguments(item, row, (string)args[1]), ref errorArgs);
			if (value < -1)
			{
				string message;
				noResultMessage = AppState.GetRegion().NoValueMsgsByMsgId.TryGetValue(value, out message) ? message : item.TableEx?.defaultNoValueMessage;
				return value;
			}
			result = Math.Max(result, value);
		}
		return result;
	}

	/// <summary>
	/// One value per table column: the lookup's own choices, then the row's columns of the same
	/// name without the unit.
	/// </summary>
	private static object[] GetRowArguments(ProductSelector item, DataRow row, string unit)
	{
		string[] names = item.TableEx.parName;
		object[] arguments = new object[names.Length];
		for (int i = 0; item.ColumnHeaders != null && i < item.ColumnHeaders.Length; i++)
		{
			arguments[item.TableEx.vArrayIndexMapByColumnHeader[item.ColumnHeaders[i]]] = item.Values[i];
		}
		for (int i = 0; i < names.Length; i++)
		{
			if (arguments[i] == null && names[i] != null && row.Table.Columns.Contains(names[i]))
			{
				string value = row[names[i]].ToString();
				arguments[i] = (string.IsNullOrEmpty(unit) ? value : value.Replace(unit, string.Empty)).Trim();
			}
		}
		return arguments;
	}
}
