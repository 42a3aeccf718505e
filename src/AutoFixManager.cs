/*
 * Loads auto-fix rules from an `auto_fix.xml` file and applies them to data rows. The file is read
 * from a given folder or from the folder of the assembly holding `App`. Rules are matched to a row
 * by system type, family and part type. A matched rule writes a value to its column and sets that
 * column's flag bit in `MetaBits` while clearing it in `MetaBits2`. `LoadConfiguration` must run
 * before the instance methods, because they all read or change the shared `Configuration` rule
 * list.
 */
using MelteTia;
using static MelteTia.Data.Product;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

internal sealed class AutoFixManager
{
	/// <summary>
	/// Null until `LoadConfiguration` runs; `AddRule`, `RemoveRule` and `GetMatchingRules` all work
	/// on its `AutoFixRules` list.
	/// </summary>
	internal AutoFixConfiguration Configuration;

	internal void LoadConfiguration(string directory)
	{
		if (directory == null)
		{
			// A null directory means the folder of the assembly containing `App`.
			directory = Path.GetDirectoryName(typeof(App).Assembly.Location);
		}
		string path = Path.Combine(directory, "auto_fix.xml");
		if (File.Exists(path))
		{
			Configuration = AutoFixConfiguration.Deserialize(path);
			return;
		}
		// A missing file gives an empty, non-null rule list, so `AddRule` and matching work on a
		// fresh configuration.
		Configuration = new AutoFixConfiguration();
		Configuration.AutoFixRules = new List<AutoFixRule>();
	}

	internal List<AutoFixRule> GetMatchingRules(DataRow row, string productCode)
	{
		SystemType systemType = RegionModel.GetSystemType(row);
		string systemAbbreviation = row["SystemAbbreviation"].ToString();
		string partType = row["PartType"].ToString();
		row["ProductCode"].ToString();
		string filterValue = productCode;
		List<AutoFixRule> result = null;
		try
		{
			// A null productCode matches by part type, with "*" as a wildcard. A given code (the
			// edited column, from AutoFixForm) instead matches only rules with that FieldName, and
			// part type is ignored.
			// Any exception leaves the result null.
			result = ((filterValue == null) ? (from rule in Configuration.AutoFixRules
			where rule.System == systemType && (rule.Family == systemAbbreviation || rule.Family == "*") && (rule.PartType == partType || rule.PartType == "*")
			select rule).ToList() : (from rule in Configuration.AutoFixRules
			where rule.System == systemType && (rule.Family == systemAbbreviation || rule.Family == "*") && rule.FieldName == filterValue
			select rule).ToList());
		}
		catch (Exception)
		{
		}
		return result;
	}

	/// <summary>
	/// Returns the first rule whose `Symbol` is null, or null if there is none.
	/// </summary>
	internal AutoFixRule FindFirstRule(List<AutoFixRule> rules)
	{
		return (from rule in rules
		where rule.Symbol == null
		select rule).FirstOrDefault();
	}

	internal List<AutoFixRule> SelectActiveRules(List<AutoFixRule> rules)
	{
		return (from rule in rules
		where rule.Symbol != null
		select rule).ToList();
	}

	/// <summary>
	/// Compares `Symbol`, not a name. `ApplyRulesToRow` passes the row's product code here, and a
	/// null name behaves like `FindFirstRule`.
	/// </summary>
	internal AutoFixRule FindRuleByName(List<AutoFixRule> rules, string name)
	{
		return (from rule in rules
		where rule.Symbol == name
		select rule).FirstOrDefault();
	}

	internal List<AutoFixRule> FilterRulesByName(List<AutoFixRule> rules, string fieldName)
	{
		return (from rule in rules
		where rule.FieldName == fieldName
		select rule).ToList();
	}

	internal bool AddRule(AutoFixRule rule)
	{
		Configuration.AutoFixRules.Add(rule);
		return true;
	}

	/// <summary>
	/// Copies the companion column `FieldName + "Original"` back into the rule's column before
	/// removing the rule; for example, `FieldName` "Size" reads "SizeOriginal". The row is restored
	/// even when the rule was not in the list and `Remove` returns false.
	/// </summary>
	internal bool RemoveRule(AutoFixRule rule, DataRow row)
	{
		string fieldName = rule.FieldName;
		fieldName += "Original";
		row[rule.FieldName] = row[fieldName];
		return Configuration.AutoFixRules.Remove(rule);
	}

	/// <summary>
	/// Static: it overwrites the file with the serialized configuration and leaves every instance's
	/// `Configuration` unchanged.
	/// </summary>
	internal static void SaveConfiguration(AutoFixConfiguration configuration, string directory)
	{
		if (directory == null)
		{
			directory = Path.GetDirectoryName(typeof(App).Assembly.Location);
		}
		string text = Path.Combine(directory, "auto_fix.xml");
		string value = Xml.Serialize<AutoFixConfiguration>(configuration);
		StreamWriter streamWriter = new StreamWriter(text);
		streamWriter.Write(value);
		streamWriter.Flush();
		streamWriter.Close();
		AutoFixConfiguration.Deserialize(text);
	}

	/// <summary>
	/// Returns the number of fields whose value now differs from their "Original" column, so a rule
	/// that writes the same value adds nothing to the count.
	/// </summary>
	internal int ApplyRulesToRow(DataRow row)
	{
		int num = 0;
		// Unit prefix taken from a column; it is appended after "mm" on written values.
		string text = RegionModel.ExtractUnitPrefix(row[StringTable.Get(-1999531517)].ToString()).Trim();
		string value = row["ProductCode"].ToString();
		List<AutoFixRule> source = GetMatchingRules(row, null);
		// One pass per distinct `FieldName` among the matching rules.
		IEnumerator<string> enumerator = (from rule in source
		select rule.FieldName).Distinct().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				List<AutoFixRule> list = (from rule in source
				where rule.FieldName == current
				select rule).ToList();
				// A value rule made for the row's product code wins; otherwise the first rule
				// without a symbol (a property rule) is used.
				AutoFixRule autoFixRule = FindRuleByName(list, value);
				if (autoFixRule == null)
				{
					autoFixRule = FindFirstRule(list);
				}
				if (autoFixRule != null)
				{
					if (autoFixRule.Type == AutoFixRule.RuleType.UseValue)
					{
						// Every occurrence of the prefix and of " mm" is stripped before " mm" and
						// the prefix are re-added. With prefix "P" and `Value` "25 mmP": "25 mm"
						// becomes "25", which becomes "25 mmP".
						row[current] = (text.Length > 0 ? autoFixRule.Value.Replace(text, string.Empty) : autoFixRule.Value).Replace(" " + "mm", string.Empty).Trim() + " " + "mm" + text;
						// Parsed as `UInt16`, so a non-numeric value or one above 65535 throws
						// here.
						int product_MetaBits = Convert.ToUInt16(row["MetaBits"].ToString());
						row["MetaBits"] = product_MetaBits | AppState.FieldFlags[current];
						int product_MetaBits2 = Convert.ToUInt16(row["MetaBits2"].ToString());
						row["MetaBits2"] = product_MetaBits2 & ~AppState.FieldFlags[current];
					}
					else if (autoFixRule.Type == AutoFixRule.RuleType.UseProperty)
					{
						string text2 = ComputePropertyValue(row, autoFixRule);
						// "0.0 mm" is the value `ComputePropertyValue` returns on failure, so a
						// failed computation leaves the column untouched.
						if (text2 != "0.0 mm")
						{
							row[current] = text2;
							int product_MetaBits3 = Convert.ToUInt16(row["MetaBits"].ToString());
							row["MetaBits"] = product_MetaBits3 | AppState.FieldFlags[current];
							int product_MetaBits4 = Convert.ToUInt16(row["MetaBits2"].ToString());
							row["MetaBits2"] = product_MetaBits4 & ~AppState.FieldFlags[current];
						}
					}
					if (row[current].ToString() != row[current + "Original"].ToString())
					{
						num++;
					}
				}
			}
			return num;
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}

	/// <summary>
	/// Reads the first row of the size parameter table named by `Properties[0]` and computes from
	/// it with `Multipliers[0]` and `Additions[0]`. A second property is handled the same way and
	/// the larger result is kept; later entries are ignored. For example, 12.34 and 20.0 give
	/// "20.0" plus the first table's unit prefix. Any exception, such as an empty table or missing
	/// array entry, returns "0.0 mm".
	/// </summary>
	private static string ComputePropertyValue(DataRow row, AutoFixRule rule)
	{
		string arg = "0.0 mm";
		try
		{
			bool flag = rule.Properties.Length > 1;
			string tableName = rule.Properties[0].ToString();
			string arg2 = rule.Multipliers[0].ToString();
			string arg3 = rule.Additions[0].ToString();
			DataRow dataRow = InsulationCommand.GetSizeParameterTable(row, tableName).Rows[0];
			double num = AutoFixForm.ComputeRawValue(dataRow, arg2, arg3);
			double value = num;
			if (flag)
			{
				string tableName2 = rule.Properties[1].ToString();
				string arg4 = rule.Multipliers[1].ToString();
				string arg5 = rule.Additions[1].ToString();
				DataRow dataRow2 = InsulationCommand.GetSizeParameterTable(row, tableName2).Rows[0];
				double num2 = AutoFixForm.ComputeRawValue(dataRow2, arg4, arg5);
				value = ((num > num2) ? num : num2);
			}
			string str = RegionModel.ExtractUnitPrefix(dataRow["UnitSymbol"].ToString()).Trim();
			// F1 rounds to one decimal, e.g. 19.96 gives "20.0", using the current culture's
			// decimal separator.
			arg = value.ToString("F1") + str;
			return arg;
		}
		catch (Exception)
		{
			return "0.0 mm";
		}
	}
}
