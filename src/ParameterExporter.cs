/*
 * Turns Revit element parameters into text. ReadParameterValue formats one value by its storage
 * type, and the name-based readers, the describer and the tab-separated line builder all build on
 * it. BuildParameterTable splits those lines into a DataTable sorted by name, with a numeric value
 * column. SetParameterMap must run before GetMappedParameterValue or GetFirstNonEmptyValue, since
 * both read the static maps it fills, and those maps are shared by every caller.
 */
using Autodesk.Revit.DB;
using BuildingCoder;
using MelteTia.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

internal sealed partial class ParameterExporter
{
	/// <summary>
	/// Maps a key to an ordered list of parameter names to try; assigned only in SetParameterMap.
	/// </summary>
	private static Dictionary<string, List<string>> parameterMap;

	/// <summary>
	/// Derived from parameterMap by the DelegateCache selectors; GetMappedParameterValue uses its
	/// value as the key into parameterMap.
	/// </summary>
	private static Dictionary<string, string> keyMap;

	public ParameterExporter()
	{
	}

	/// <summary>
	/// Doubles give the unit-formatted value string, yes/no integers give "Yes" or "No", other
	/// integers give their decimal digits, and strings give the raw value, so the result can be
	/// null for a string parameter.
	/// </summary>
	internal static object ReadParameterValue(Parameter parameter, Document document)
	{
		object value = string.Empty;
		switch (parameter.StorageType)
		{
			case StorageType.Double:
				{
					value = parameter.AsValueString();
					break;
				}
			case StorageType.ElementId:
				{
					ElementId elementId = parameter.AsElementId();
					int integerValue = elementId.IntegerValue;
					// A negative id is returned as the number itself without an element lookup,
					// e.g. -1 becomes "-1".
					if (integerValue < 0)
					{
						value = integerValue.ToString();
						break;
					}
					else
					{
						value = (document.GetElement(elementId)).Name;
						break;
					}
				}
			case StorageType.Integer:
				{
					// Yes/No parameters are stored as integers; any non-zero value reads as "Yes",
					// so 2 also gives "Yes".
					if (SpecTypeId.Boolean.YesNo == parameter.Definition.GetDataType())
					{
						bool isTrue = parameter.AsInteger() != 0;
						if (isTrue)
						{
							value = "Yes";
						}
						else
						{
							value = "No";
						}
					}
					else
					{
						value = parameter.AsInteger().ToString();
					}
					break;
				}
			case StorageType.String:
				{
					value = parameter.AsString();
					break;
				}
			default:
				{
					value = "Undefined Parameter";
					break;
				}
		}
		return value;
	}

	internal static string DescribeParameter(Parameter parameter, Document document)
	{
		string name = parameter.Definition.Name + ": ";
		object value = ParameterExporter.ReadParameterValue(parameter, document);
		// value is never null here, but AsString may return null, so the null check still applies.
		object numt = (value == null ? string.Empty : value.ToString());
		string typeId = parameter.Definition.GetDataType().TypeId;
		// Example: a String parameter named Mark holding A1 gives "Mark: A1 (String) [" followed
		// by the data type id.
		string[] numt1 = new string[] { name, numt.ToString(), " (", parameter.StorageType.ToString(), ") [", typeId };
		return string.Concat(numt1);
	}

	internal static string ReadParameterByName(Element element, string name)
	{
		// A missing parameter and a null value both yield an empty string, so callers cannot tell
		// the two apart.
		Parameter parameter = element.GetParameter2(name);
		string str;
		if (parameter == null)
		{
			str = string.Empty;
		}
		else
		{
			object value = ParameterExporter.ReadParameterValue(parameter, element.Document);
			if (value == null)
			{
				str = string.Empty;
			}
			else
			{
				str = value.ToString();
			}
		}
		return str;
	}

	/// <summary>
	/// Same as ReadParameterByName, except that the parameter is found by built-in id instead of by
	/// name.
	/// </summary>
	internal static string ReadBuiltInParameter(Element element, BuiltInParameter builtInParameter)
	{
		Parameter parameter = element.get_Parameter(builtInParameter);
		string str;
		if (parameter == null)
		{
			str = string.Empty;
		}
		else
		{
			object value = ParameterExporter.ReadParameterValue(parameter, element.Document);
			if (value == null)
			{
				str = string.Empty;
			}
			else
			{
				str = value.ToString();
			}
		}
		return str;
	}

	/// <summary>
	/// Each line from CollectParameterLines holds the fields Name, GUID, Value, Group, StorageType,
	/// Type and ValueDouble in that order, separated by tabs; Index comes from the row position.
	/// </summary>
	internal static DataTable BuildParameterTable(Element element, string tableName, bool sharedOnly, List<string> dataTypes, List<string> groups, string name)
	{
		List<string> lines = null;
		DataTable table = new DataTable();
		table.Columns.Add("Index", Type.GetType("System.Int32"));
		table.Columns.Add("Name");
		table.Columns.Add("GUID");
		table.Columns.Add("Value");
		table.Columns.Add("Group");
		table.Columns.Add("StorageType");
		table.Columns.Add("Type");
		table.Columns.Add("ValueDouble", Type.GetType("System.Double"));
		if (tableName != null)
		{
			table.TableName = tableName;
		}
		lines = ParameterExporter.CollectParameterLines(sharedOnly, element, dataTypes, groups, name);
		for (int j = 0; j < lines.Count; j++)
		{
			DataRow datarow = table.NewRow();
			// Every line ends with a tab, so Split gives eight parts and the empty last one is not
			// read; fields are found by position, so a value must not contain a tab.
			string[] strArrays = lines[j].Split(new char[] { '\t' });
			datarow[0] = Convert.ToInt32(j.ToString());
			datarow[1] = strArrays[0];
			datarow[2] = strArrays[1];
			datarow[3] = strArrays[2];
			datarow[4] = strArrays[3];
			datarow[5] = strArrays[4];
			datarow[6] = strArrays[5];
			datarow[7] = Convert.ToDouble(strArrays[6]);
			table.Rows.Add(datarow);
		}
		// Rows are renumbered after sorting so that Index follows the sorted order; e.g. a row
		// added fourth, with index 3, that sorts first gets 0.
		table = DataTableHelper.SortTable(table, "Name");
		for (int index = 0; index < table.Rows.Count; index++)
		{
			table.Rows[index][0] = index;
		}
		return table;
	}

	/// <summary>
	/// sharedOnly keeps only shared parameters; dataTypes filters by data type id and groups by
	/// group name. A null filter lets every parameter through. name limits the result to the
	/// parameter with that exact name.
	/// </summary>
	private static List<string> CollectParameterLines(bool sharedOnly, Element element, List<string> dataTypes, List<string> groups, string name)
	{
		StringBuilder line;
		double asinteger;
		List<string> strs = new List<string>();
		foreach (Parameter parameter in element.Parameters)
		{
			// Null entries are skipped; && binds tighter than ||, so this reads as null or (not
			// shared while sharedOnly is set).
			if (parameter == null || !parameter.IsShared && sharedOnly)
			{
				continue;
			}
			if (dataTypes != null)
			{
				string typeId = parameter.Definition.GetDataType().TypeId;
				if (!dataTypes.Contains(typeId))
				{
					continue;
				}
			}
			if (groups != null)
			{
				string str = parameter.Definition.ParameterGroup.ToString();
				if (!groups.Contains(str))
				{
					continue;
				}
			}
			// Passes when no name is given or the names are equal under an ordinal, case-sensitive
			// comparison.
			if (name == null || !(parameter.Definition.Name != name))
			{
				line = new StringBuilder();
				StringBuilder stringBuilder = line.AppendFormat("{0}\t", parameter.Definition.Name);
				// Non-shared parameters get an empty GUID field, so the later fields keep their
				// positions.
				object[] guid = new object[] { (parameter.IsShared ? parameter.GUID.ToString() : string.Empty) };
				stringBuilder.AppendFormat("{0}\t", guid);
				// Reset for each parameter; only Double and Integer set it, so element-id, string
				// and none-storage rows carry 0 in ValueDouble, and Double stores the raw internal
				// value rather than the formatted one.
				asinteger = 0;
				switch (parameter.StorageType)
				{
					case StorageType.Double:
						{
							line.AppendFormat("{0}\t", parameter.AsValueString());
							asinteger = parameter.AsDouble();
							break;
						}
					case StorageType.ElementId:
						{
							// The value is one field, "Element ID: " and the name, as for the other
							// storage types.
							line.Append("Element ID: ");
							ElementId elementId = new ElementId(parameter.AsElementId().IntegerValue);
							Element referenced = element.Document.GetElement(elementId);
							// When GetElement returns null, the text "Empty Parameter" is written
							// in place of a name.
							line.Append((referenced != null ? referenced.Name : "Empty Parameter") + "\t");
							break;
						}
					case StorageType.Integer:
						{
							// Reuses ReadParameterValue so a yes/no parameter shows Yes or No,
							// while the raw integer goes to ValueDouble, e.g. "Yes" with 1.
							object value = ParameterExporter.ReadParameterValue(parameter, element.Document);
							string str1 = (value == null ? string.Empty : value.ToString());
							line.AppendFormat("{0}\t", str1);
							asinteger = parameter.AsInteger();
							break;
						}
					case StorageType.String:
						{
							line.AppendFormat("{0}\t", parameter.AsString());
							break;
						}
					case StorageType.None:
						{
							line.AppendFormat("{0}\t", parameter.AsValueString());
							break;
						}
				}
				// These four fields are appended for every kept parameter, so every line has the
				// same number of fields.
				line.AppendFormat("{0}\t", parameter.Definition.ParameterGroup);
				line.AppendFormat("{0}\t", parameter.StorageType);
				line.AppendFormat("{0}\t", parameter.Definition.GetDataType().TypeId);
				line.AppendFormat("{0}\t", asinteger);
				strs.Add(line.ToString());
			}
		}
		return strs;
	}

	internal static void SetParameterMap(Dictionary<string, List<string>> map)
	{
		parameterMap = map;
		// Builds keyMap in two passes: SelectPair turns each entry into a string pair that is
		// keyed by SelectKey and SelectValue, then MapPair rewrites each pair and a second
		// ToDictionary keys it by SelectMappedKey and SelectMappedValue. Each delegate is created
		// on first use and then reused from its static field. If two pairs end up with the same
		// key, ToDictionary throws ArgumentException after parameterMap has already been replaced.
		keyMap = parameterMap.Select(DelegateCache.SelectPairFunc ?? (DelegateCache.SelectPairFunc = new Func<KeyValuePair<string, List<string>>, KeyValuePair<string, string>>(DelegateCache.Instance.SelectPair))).ToDictionary(DelegateCache.KeyFunc ?? (DelegateCache.KeyFunc = new Func<KeyValuePair<string, string>, string>(DelegateCache.Instance.SelectKey)), DelegateCache.ValueFunc ?? (DelegateCache.ValueFunc = new Func<KeyValuePair<string, string>, string>(DelegateCache.Instance.SelectValue))).Select(DelegateCache.PairSelector ?? (DelegateCache.PairSelector = new Func<KeyValuePair<string, string>, KeyValuePair<string, string>>(DelegateCache.Instance.MapPair))).ToDictionary(DelegateCache.MappedKeyFunc ?? (DelegateCache.MappedKeyFunc = new Func<KeyValuePair<string, string>, string>(DelegateCache.Instance.SelectMappedKey)), DelegateCache.ValueCache ?? (DelegateCache.ValueCache = new Func<KeyValuePair<string, string>, string>(DelegateCache.Instance.SelectMappedValue)));
	}

	/// <summary>
	/// Two-step lookup: keyMap turns the key into a parameterMap key, then the first non-blank
	/// parameter value is read; an unknown key gives an empty string.
	/// </summary>
	internal static string GetMappedParameterValue(Element element, string key)
	{
		string item = string.Empty;
		if (keyMap.ContainsKey(key))
		{
			item = keyMap[key];
		}
		else
		{
			return string.Empty;
		}
		return ParameterExporter.GetFirstNonEmptyValue(element, item);
	}

	/// <summary>
	/// Tries the parameter names listed for key in order and returns the first value that is not
	/// blank, or empty when none is found.
	/// </summary>
	internal static string GetFirstNonEmptyValue(Element element, string key)
	{
		if (string.IsNullOrWhiteSpace(key))
		{
			return string.Empty;
		}
		if (parameterMap.ContainsKey(key))
		{
			foreach (string next in parameterMap[key])
			{
				// The list order sets the priority; e.g. with the names Mark and Comments, a blank
				// Mark falls through to Comments.
				string str = ParameterExporter.ReadParameterByName(element, next);
				if (!string.IsNullOrWhiteSpace(str))
				{
					return str;
				}
			}
			return string.Empty;
		}
		return string.Empty;
	}

	[Serializable]
	private sealed partial class DelegateCache
	{
		/// <summary>
		/// Each delegate field stays null until SetParameterMap first needs it and is then reused
		/// on later calls.
		/// </summary>
		public static Func<KeyValuePair<string, List<string>>, KeyValuePair<string, string>> SelectPairFunc;

		public static Func<KeyValuePair<string, string>, string> KeyFunc;

		public static Func<KeyValuePair<string, string>, string> ValueFunc;

		public static Func<KeyValuePair<string, string>, KeyValuePair<string, string>> PairSelector;

		public static Func<KeyValuePair<string, string>, string> MappedKeyFunc;

		public static Func<KeyValuePair<string, string>, string> ValueCache;

		/// <summary>
		/// The instance that every cached delegate is bound to.
		/// </summary>
		public static readonly DelegateCache Instance = new DelegateCache();

		public DelegateCache()
		{
		}
	}
}
