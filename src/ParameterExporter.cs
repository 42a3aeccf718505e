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
	private static Dictionary<string, List<string>> parameterMap;

	private static Dictionary<string, string> keyMap;

	public ParameterExporter()
	{
	}

	/// <summary>
	/// Returns a display value: doubles as formatted unit strings, Yes/No for boolean integers, and
	/// element names for ids.
	/// </summary>
	internal static object ReadParameterValue(Parameter a, Document e)
	{
		object f = string.Empty;
		switch (a.StorageType)
		{
			case StorageType.Double:
				{
					f = a.AsValueString();
					break;
				}
			case StorageType.ElementId:
				{
					ElementId elementId = a.AsElementId();
					int integerValue = elementId.IntegerValue;
					// Negative ids, including InvalidElementId (-1) and built-in ids, are shown as
					// the raw number rather than looked up.
					if (integerValue < 0)
					{
						f = integerValue.ToString();
						break;
					}
					else
					{
						// Throws when a non-negative id no longer resolves to an element.
						f = (e.GetElement(elementId)).Name;
						break;
					}
				}
			case StorageType.Integer:
				{
					if (SpecTypeId.Boolean.YesNo == a.Definition.GetDataType())
					{
						bool isTrue = a.AsInteger() != 0;
						if (isTrue)
						{
							f = "Yes";
						}
						else
						{
							f = "No";
						}
					}
					else
					{
						f = a.AsInteger().ToString();
					}
					break;
				}
			case StorageType.String:
				{
					f = a.AsString();
					break;
				}
			default:
				{
					f = "Undefined Parameter";
					break;
				}
		}
		return f;
	}

	internal static string DescribeParameter(Parameter a, Document e)
	{
		string name = a.Definition.Name + ": ";
		object f = ParameterExporter.ReadParameterValue(a, e);
		// f is never null here, but AsString may return null, so the null check still applies.
		object numt = (f == null ? string.Empty : f.ToString());
		string typeId = a.Definition.GetDataType().TypeId;
		string[] numt1 = new string[] { name, numt.ToString(), " (", a.StorageType.ToString(), ") [", typeId };
		return string.Concat(numt1);
	}

	internal static string ReadParameterByName(Element a, string e)
	{
		Parameter parameter = a.GetParameter2(e);
		string str;
		if (parameter == null)
		{
			str = string.Empty;
		}
		else
		{
			object f = ParameterExporter.ReadParameterValue(parameter, a.Document);
			if (f == null)
			{
				str = string.Empty;
			}
			else
			{
				str = f.ToString();
			}
		}
		return str;
	}

	internal static string ReadBuiltInParameter(Element a, BuiltInParameter e)
	{
		Parameter parameter = a.get_Parameter(e);
		string str;
		if (parameter == null)
		{
			str = string.Empty;
		}
		else
		{
			object f = ParameterExporter.ReadParameterValue(parameter, a.Document);
			if (f == null)
			{
				str = string.Empty;
			}
			else
			{
				str = f.ToString();
			}
		}
		return str;
	}

	/// <summary>
	/// Builds one row per parameter that passes the filters. Rows are sorted by Name and then
	/// renumbered, so Index is the position after sorting, for example 0, 1 and 2 for three rows.
	/// </summary>
	internal static DataTable BuildParameterTable(Element a, string e, bool f, List<string> i, List<string> m, string p)
	{
		List<string> id = null;
		DataTable adb = new DataTable();
		adb.Columns.Add("Index", Type.GetType("System.Int32"));
		adb.Columns.Add("Name");
		adb.Columns.Add("GUID");
		adb.Columns.Add("Value");
		adb.Columns.Add("Group");
		adb.Columns.Add("StorageType");
		adb.Columns.Add("Type");
		adb.Columns.Add("ValueDouble", Type.GetType("System.Double"));
		if (e != null)
		{
			adb.TableName = e;
		}
		id = ParameterExporter.CollectParameterLines(f, a, i, m, p);
		for (int j = 0; j < id.Count; j++)
		{
			DataRow datarow = adb.NewRow();
			// Each line holds seven tab-separated fields, matching the columns in order.
			string[] strArrays = id[j].Split(new char[] { '\t' });
			datarow[0] = Convert.ToInt32(j.ToString());
			datarow[1] = strArrays[0];
			datarow[2] = strArrays[1];
			datarow[3] = strArrays[2];
			datarow[4] = strArrays[3];
			datarow[5] = strArrays[4];
			datarow[6] = strArrays[5];
			// ValueDouble holds the raw internal value. It is 0 for string and id parameters.
			datarow[7] = Convert.ToDouble(strArrays[6]);
			adb.Rows.Add(datarow);
		}
		adb = DataTableHelper.SortTable(adb, "Name");
		for (int index = 0; index < adb.Rows.Count; index++)
		{
			adb.Rows[index][0] = index;
		}
		return adb;
	}

	/// <summary>
	/// a keeps only shared parameters; f filters by data type id and i by group name. A null filter
	/// lets every parameter through. m limits the result to the parameter with that exact name.
	/// </summary>
	private static List<string> CollectParameterLines(bool a, Element e, List<string> f, List<string> i, string m)
	{
		StringBuilder as1;
		double asinteger;
		List<string> strs = new List<string>();
		foreach (Parameter parameter in e.Parameters)
		{
			if (parameter == null || !parameter.IsShared && a)
			{
				continue;
			}
			if (f != null)
			{
				string typeId = parameter.Definition.GetDataType().TypeId;
				if (!f.Contains(typeId))
				{
					continue;
				}
			}
			if (i != null)
			{
				string str = parameter.Definition.ParameterGroup.ToString();
				if (!i.Contains(str))
				{
					continue;
				}
			}
			if (m == null || !(parameter.Definition.Name != m))
			{
				as1 = new StringBuilder();
				StringBuilder stringBuilder = as1.AppendFormat("{0}\t", parameter.Definition.Name);
				object[] guid = new object[] { (parameter.IsShared ? parameter.GUID.ToString() : string.Empty) };
				stringBuilder.AppendFormat("{0}\t", guid);
				asinteger = 0;
				switch (parameter.StorageType)
				{
					case StorageType.Double:
						{
							as1.AppendFormat("{0}\t", parameter.AsValueString());
							asinteger = parameter.AsDouble();
							break;
						}
					case StorageType.ElementId:
						{
							// This branch writes two fields without a tab after the name, so
							// ValueDouble lands in the same field as for the other storage types.
							as1.Append("Element ID\t");
							ElementId elementId = new ElementId(parameter.AsElementId().IntegerValue);
							Element element = e.Document.GetElement(elementId);
							as1.Append((element != null ? element.Name : "Empty Parameter"));
							break;
						}
					case StorageType.Integer:
						{
							object value = ParameterExporter.ReadParameterValue(parameter, e.Document);
							string str1 = (value == null ? string.Empty : value.ToString());
							as1.AppendFormat("{0}\t", str1);
							asinteger = parameter.AsInteger();
							break;
						}
					case StorageType.String:
						{
							as1.AppendFormat("{0}\t", parameter.AsString());
							break;
						}
					case StorageType.None:
						{
							as1.AppendFormat("{0}\t", parameter.AsValueString());
							break;
						}
				}
				as1.AppendFormat("{0}\t", parameter.Definition.ParameterGroup);
				as1.AppendFormat("{0}\t", parameter.StorageType);
				as1.AppendFormat("{0}\t", parameter.Definition.GetDataType().TypeId);
				as1.AppendFormat("{0}\t", asinteger);
				strs.Add(as1.ToString());
			}
		}
		return strs;
	}

	internal static void SetParameterMap(Dictionary<string, List<string>> a)
	{
		parameterMap = a;
		// Builds keyMap from parameterMap through the cached selector delegates. It must be called
		// before the lookups below, which assume both maps are set.
		keyMap = parameterMap.Select(DelegateCache.SelectPairFunc ?? (DelegateCache.SelectPairFunc = new Func<KeyValuePair<string, List<string>>, KeyValuePair<string, string>>(DelegateCache.Instance.SelectPair))).ToDictionary(DelegateCache.KeyFunc ?? (DelegateCache.KeyFunc = new Func<KeyValuePair<string, string>, string>(DelegateCache.Instance.SelectKey)), DelegateCache.ValueFunc ?? (DelegateCache.ValueFunc = new Func<KeyValuePair<string, string>, string>(DelegateCache.Instance.SelectValue))).Select(DelegateCache.PairSelector ?? (DelegateCache.PairSelector = new Func<KeyValuePair<string, string>, KeyValuePair<string, string>>(DelegateCache.Instance.MapPair))).ToDictionary(DelegateCache.MappedKeyFunc ?? (DelegateCache.MappedKeyFunc = new Func<KeyValuePair<string, string>, string>(DelegateCache.Instance.SelectMappedKey)), DelegateCache.ValueCache ?? (DelegateCache.ValueCache = new Func<KeyValuePair<string, string>, string>(DelegateCache.Instance.SelectMappedValue)));
	}

	internal static string GetMappedParameterValue(Element a, string e)
	{
		string item = string.Empty;
		if (keyMap.ContainsKey(e))
		{
			item = keyMap[e];
		}
		else
		{
			return string.Empty;
		}
		return ParameterExporter.GetFirstNonEmptyValue(a, item);
	}

	/// <summary>
	/// Tries the parameter names listed for key e in order and returns the first value that is not
	/// blank, or empty when none is found.
	/// </summary>
	internal static string GetFirstNonEmptyValue(Element a, string e)
	{
		if (string.IsNullOrWhiteSpace(e))
		{
			return string.Empty;
		}
		if (parameterMap.ContainsKey(e))
		{
			foreach (string next in parameterMap[e])
			{
				string str = ParameterExporter.ReadParameterByName(a, next);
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
		public static Func<KeyValuePair<string, List<string>>, KeyValuePair<string, string>> SelectPairFunc;

		public static Func<KeyValuePair<string, string>, string> KeyFunc;

		public static Func<KeyValuePair<string, string>, string> ValueFunc;

		public static Func<KeyValuePair<string, string>, KeyValuePair<string, string>> PairSelector;

		public static Func<KeyValuePair<string, string>, string> MappedKeyFunc;

		public static Func<KeyValuePair<string, string>, string> ValueCache;

		public static readonly DelegateCache Instance = new DelegateCache();

		public DelegateCache()
		{
		}
	}
}
