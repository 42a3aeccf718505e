/*
 * Builds product selectors from template entries and resolves their thickness lookups. CreateById
 * copies a registered template and fills its Values from a parameter list, composing a product id
 * and a remark as it goes. ParseSpecification and ToSpecification convert between a selector and a
 * ';'-separated text form. LoadTable attaches either a simple ThicknessTable or an extended
 * ThicknessTableEx and points Calculator at a matching lookup method. CalculateIndex then runs
 * that method to get a rounded table value, or an AppState status code with an error message
 * array. Copies share the template's arrays (except Values) and table objects by reference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MelteTia.Data;

internal sealed partial class ProductSelector
{
	/// <summary>
	/// Set from the template in CreateById, then replaced by the composed id; read and written only
	/// through GetProductId and SetProductId.
	/// </summary>
	private string productId;
	public string SelectionId;
	public string Label;
	public string Note;
	private string remark;
	public string Prefix;
	/// <summary>
	/// Its length caps how many parameters the compose methods read; ToSpecification writes
	/// parameters only when its first entry is non-empty.
	/// </summary>
	public string[] ParameterNames;
	public bool UseAlternateLookup;
	/// <summary>
	/// Takes the values 0, 1 or 2 in the code here. It picks which parameter CalculateIndex passes
	/// as the lookup value for a simple table, whether FilterAvailableIds checks x or y strings,
	/// and whether SolveFromT1 matches width exactly (0) or by interval.
	/// </summary>
	public int IndexMode;
	/// <summary>
	/// Each entry's ToString() is a list of allowed values joined by the three characters quote,
	/// comma, quote. Index j lines up with Values[j], Formats[j] and NumericFlags[j].
	/// </summary>
	public object[] ColumnValues;
	public string[] Formats;
	/// <summary>
	/// Per-instance copy made in CreateById, because the compose methods overwrite its entries with
	/// the resolved values.
	/// </summary>
	public string[] Values;
	public string[] ColumnHeaders;
	public string[] Tags;
	/// <summary>
	/// Decides per parameter whether a value is used as-is or as a position in the ColumnValues
	/// list; it overrides the parse test done on the list's first entry.
	/// </summary>
	public bool[] NumericFlags;
	/// <summary>
	/// Set by LoadTable to one of the lookup methods; while it is null, CalculateIndex returns
	/// AppState.NoFormula.
	/// </summary>
	internal LookupDelegate Calculator;
	/// <summary>
	/// Set by LoadTable for simple tables; read by LookupIndexByValue and LookupIndexByDiameter.
	/// </summary>
	internal ThicknessTable Table;
	/// <summary>
	/// Set by LoadTable for extended tables; read by the solve, filter and check methods and by
	/// GetParameterNames and BuildTemplatedName.
	/// </summary>
	internal ThicknessTableEx TableEx;
	private CultureInfo invariantCulture = CultureInfo.InvariantCulture;

	/// <summary>
	/// Static, so it applies to every instance. When true, list parameters are handled as positions
	/// into ColumnValues; when false, they are taken literally.
	/// </summary>
	private static bool useListIndexes = true;

	public ProductSelector() { }

	public string GetProductId()
	{
		return productId;
	}

	internal void SetProductId(string value)
	{
		productId = value;
	}

	public string GetRemark()
	{
		return remark;
	}

	internal void SetRemark(string value)
	{
		remark = value;
	}

	/// <summary>
	/// Copies the template registered under productName in GeneralSizes and fills the copy with
	/// productParameters. ToDictionary throws if two templates share a SelectionId. An unknown name
	/// shows a message box and returns null, which ParseSpecification passes on to its caller.
	/// </summary>
	internal static ProductSelector CreateById(string productName, object[] productParameters)
	{
		ProductSelector mfrParameter;
		Dictionary<string, ProductSelector> dictMfrParameters = AppState.GetRegionModel().GeneralSizes.ToDictionary(o => o.SelectionId, o => o);
		if (!dictMfrParameters.TryGetValue(productName, out mfrParameter))
		{
			mfrParameter = null;
		}
		if (mfrParameter == null)
		{
			MessageBox.Show(StringTable.ra(-1999513156) + productName);
			return null;
		}

		// Array fields other than Values are assigned by reference. The copy therefore shares
		// Formats, ParameterNames, ColumnValues, NumericFlags, ColumnHeaders and both table
		// objects with the template.
		ProductSelector mfrParameterWithParameterValues = new ProductSelector { SelectionId = mfrParameter.SelectionId, Prefix = mfrParameter.Prefix, Label = mfrParameter.Label };
		mfrParameterWithParameterValues.SetProductId(mfrParameter.GetProductId());
		mfrParameterWithParameterValues.Note = mfrParameter.Note;
		mfrParameterWithParameterValues.SetRemark(mfrParameter.GetRemark());
		mfrParameterWithParameterValues.UseAlternateLookup = mfrParameter.UseAlternateLookup;
		mfrParameterWithParameterValues.IndexMode = mfrParameter.IndexMode;
		mfrParameterWithParameterValues.Table = mfrParameter.Table;
		mfrParameterWithParameterValues.TableEx = mfrParameter.TableEx;
		mfrParameterWithParameterValues.Calculator = mfrParameter.Calculator;
		mfrParameterWithParameterValues.Formats = mfrParameter.Formats;
		mfrParameterWithParameterValues.ParameterNames = mfrParameter.ParameterNames;
		mfrParameterWithParameterValues.ColumnValues = mfrParameter.ColumnValues;
		mfrParameterWithParameterValues.NumericFlags = mfrParameter.NumericFlags;
		mfrParameterWithParameterValues.ColumnHeaders = mfrParameter.ColumnHeaders;

		// Values gets its own array because ComposeProductId and ComposeRemark write resolved
		// values into it; sharing the template's array would overwrite the template. If the
		// template has no values, the copy's Values stays null.
		if (mfrParameter.Values != null && mfrParameter.Values.Length != 0)
		{
			mfrParameterWithParameterValues.Values = new string[mfrParameter.Values.Length];
			for (int i = 0; i < mfrParameter.Values.Length; i++)
			{
				mfrParameterWithParameterValues.Values[i] = mfrParameter.Values[i];
			}
		}

		// ComposeProductId fills Values first. ComposeRemark then resolves the same entries in the
		// same way, so it writes identical values.
		mfrParameterWithParameterValues.SetProductId(ComposeProductId(mfrParameterWithParameterValues, productParameters));
		mfrParameterWithParameterValues.SetRemark(ComposeRemark(mfrParameterWithParameterValues, productParameters));

		return mfrParameterWithParameterValues;
	}

	/// <summary>
	/// Returns Prefix followed by an opening string, each parameter formatted with Formats[j] and
	/// followed by a separator, and then a closing string. Nothing is added when there are no
	/// parameters, Formats is null, or the first format equals a fixed marker string; the result is
	/// then just Prefix.
	/// </summary>
	private static string ComposeProductId(ProductSelector mfrParameter, object[] productParameters)
	{
		string result = mfrParameter.Prefix;
		if (productParameters.Length != 0 && mfrParameter.Formats != null && mfrParameter.Formats[0] != StringTable.ra(-1999513239))
		{
			if (!useListIndexes)
			{
				string tmpStr = StringTable.ra(-1999513228);
				for (int j = 0; j < productParameters.Length; j++)
				{
					// In literal mode each parameter is cast to string and stored unchanged; a
					// non-string parameter throws InvalidCastException.
					mfrParameter.Values[j] = (string)productParameters[j];
					tmpStr += string.Format(mfrParameter.Formats[j], mfrParameter.Values[j]);
					tmpStr += StringTable.ra(-1999520435);
				}
				// Strips any trailing spaces and commas left after the last value, before the
				// closing string is added.
				tmpStr = tmpStr.TrimEnd(' ', ',');
				tmpStr += StringTable.ra(-1999503695);
				result += tmpStr;
			}
			else
			{
				string tmpStr = StringTable.ra(-1999513228);
				for (int j = 0; j < productParameters.Length; j++)
				{
					// Stops at the first null parameter, or once j reaches the number of parameter
					// names, so extra parameters are ignored.
					if (productParameters[j] == null || j >= mfrParameter.ParameterNames.Length)
					{
						break;
					}

					// Splits on the sequence quote, comma, quote: the list text A","B","C gives
					// the entries A, B and C.
					string[] db_par_valuesAsArray = mfrParameter.ColumnValues[j].ToString().Split(new string[] { "\",\"" }, StringSplitOptions.None);
					bool isNumericalProperty = false;

					double num;
					if (double.TryParse(db_par_valuesAsArray[0], out num))
					{
						isNumericalProperty = true;
					}

					// Whatever TryParse found, after this step isNumericalProperty equals
					// NumericFlags[j].
					if (isNumericalProperty != mfrParameter.NumericFlags[j])
					{
						isNumericalProperty = mfrParameter.NumericFlags[j];
					}

					if (isNumericalProperty)
					{
						mfrParameter.Values[j] = (string)productParameters[j];
					}
					else
					{
						// For list properties the parameter is a position in the list, not the
						// value itself. For example "2" with "A","B","C" gives "C". A position outside
						// the list throws.
						int index = Convert.ToInt16((string)productParameters[j]);
						mfrParameter.Values[j] = db_par_valuesAsArray[index];
					}
					// string.Format receives one argument, so Formats[j] may only use the
					// placeholder {0}; a higher index throws FormatException.
					tmpStr += string.Format(mfrParameter.Formats[j], mfrParameter.Values[j]);
					tmpStr += StringTable.ra(-1999520435);
				}
				tmpStr = tmpStr.TrimEnd(' ', ',');
				tmpStr += StringTable.ra(-1999503695);
				result += tmpStr;
			}
		}
		return result;
	}

	/// <summary>
	/// Resolves parameters exactly as ComposeProductId does. Each value is rendered as a formatted
	/// parameter name followed by the value and a separator, with no prefix or closing string.
	/// Returns an empty string when nothing is composed.
	/// </summary>
	private static string ComposeRemark(ProductSelector mfrParameter, object[] productParameters)
	{
		string result = string.Empty;
		if (productParameters.Length != 0 && mfrParameter.Formats != null && mfrParameter.Formats[0] != StringTable.ra(-1999513239))
		{
			if (!useListIndexes)
			{
				string tmpStr = string.Empty;
				for (int j = 0; j < productParameters.Length; j++)
				{
					mfrParameter.Values[j] = (string)productParameters[j];
					// A format of the form name=pattern keeps only the part after '=': for
					// example, W={0} mm gives {0} mm once trimmed. Otherwise formatParts[0] is
					// used, which is the whole format when there is no '=', but only the text
					// before the first '=' when there are two or more.
					string[] formatParts = mfrParameter.Formats[j].Split('=');
					string format = formatParts.Length == 2 ? formatParts[1] : formatParts[0];
					tmpStr += string.Format(StringTable.ra(-1999513219), mfrParameter.ParameterNames[j]);
					tmpStr += string.Format(format.Trim(), mfrParameter.Values[j]);
					tmpStr += StringTable.ra(-1999520435);
				}
				tmpStr = tmpStr.TrimEnd(' ', ',');
				result += tmpStr;
			}
			else
			{
				string tmpStr = string.Empty;
				for (int j = 0; j < productParameters.Length; j++)
				{
					if (productParameters[j] == null || j >= mfrParameter.ParameterNames.Length)
					{
						break;
					}

					string[] db_par_valuesAsArray = mfrParameter.ColumnValues[j].ToString().Split(new string[] { "\",\"" }, StringSplitOptions.None);
					bool isNumericalProperty = false;

					double num;
					if (double.TryParse(db_par_valuesAsArray[0], out num))
					{
						isNumericalProperty = true;
					}

					if (isNumericalProperty != mfrParameter.NumericFlags[j])
					{
						isNumericalProperty = mfrParameter.NumericFlags[j];
					}

					if (isNumericalProperty)
					{
						mfrParameter.Values[j] = (string)productParameters[j];
					}
					else
					{
						// Position into the ColumnValues list, as in ComposeProductId.
						int index = Convert.ToInt16((string)productParameters[j]);
						mfrParameter.Values[j] = db_par_valuesAsArray[index];
					}
					string[] formatParts = mfrParameter.Formats[j].Split('=');
					string format = formatParts.Length == 2 ? formatParts[1] : formatParts[0];
					tmpStr += string.Format(StringTable.ra(-1999513219), mfrParameter.ParameterNames[j]);
					tmpStr += string.Format(format.Trim(), mfrParameter.Values[j]);
					tmpStr += StringTable.ra(-1999520435);
				}
				tmpStr = tmpStr.TrimEnd(' ', ',');
				result += tmpStr;
			}
		}
		return result;
	}

	/// <summary>
	/// Reverses ToSpecification. After trimming, the text before the first ';' is the product name
	/// and the rest, split on ';', becomes the parameter list. For example, P;1200;2 calls
	/// CreateById with P and the parameters 1200 and 2; text without ';' gives no parameters.
	/// </summary>
	internal static ProductSelector ParseSpecification(string specification)
	{
		specification = specification.Trim();
		int symbolIndex = specification.IndexOf(';');
		if (symbolIndex < 0)
		{
			return CreateById(specification, Array.Empty<object>());
		}
		string productName = specification.Substring(0, symbolIndex);
		// The string[] is stored as object[] through array covariance; the compose methods cast
		// each element back to string.
		object[] productParameters = specification.Substring(symbolIndex + 1).Split(';');
		return CreateById(productName, productParameters);
	}

	/// <summary>
	/// Writes SelectionId, then one ';'-separated entry per Values element. Numeric parameters are
	/// written as their value and list parameters as the value's position in ColumnValues[i], so
	/// ParseSpecification can rebuild the selector. For example, SelectionId P with Values 1200 and
	/// B, where the second list is A, B, C and flagged non-numeric, gives P;1200;1.
	/// </summary>
	internal string ToSpecification()
	{
		StringBuilder csvWriteLineBuilder = new StringBuilder();
		csvWriteLineBuilder.Append(SelectionId);
		if (ParameterNames != null && ParameterNames.Length != 0 && ParameterNames[0] != string.Empty)
		{
			csvWriteLineBuilder.Append(';');
			// Iterates Values rather than ParameterNames, so Values must be non-null here and
			// ColumnValues and NumericFlags must be at least as long.
			for (int i = 0; i < Values.Length; i++)
			{
				string parameterValue = Values[i];
				if (!useListIndexes)
				{
					csvWriteLineBuilder.Append(parameterValue);
				}
				else
				{
					string[] allValues = ColumnValues[i].ToString().Split(new string[] { "\",\"" }, StringSplitOptions.None);
					bool isNumericalProperty = false;

					double trash;
					if (double.TryParse(allValues[0], out trash))
					{
						isNumericalProperty = true;
					}

					if (isNumericalProperty != NumericFlags[i])
					{
						isNumericalProperty = NumericFlags[i];
					}

					int index = -1;

					for (int j = 0; j < allValues.Length; j++)
					{
						if (allValues[j] == parameterValue)
						{
							index = j;
							break;
						}
					}

					// if can not find value from list then use first value
					if (index < 0) index = 0;

					// For list parameters, a value missing from the list is written as position 0;
					// numeric parameters ignore the position.
					if (isNumericalProperty)
					{
						csvWriteLineBuilder.Append(parameterValue);
					}
					else
					{
						csvWriteLineBuilder.Append(index);
					}
				}
				csvWriteLineBuilder.Append(';');
			}
		}
		// Trim(';') removes the separator after the last entry, and also any ';' at the start.
		return csvWriteLineBuilder.ToString().Trim(';');
	}

	/// <summary>
	/// Takes the first template entry that matches this selector's context and fills its
	/// placeholders from frontendElementId and from productParameters keyed by the extended table's
	/// parameter names. Returns an empty string when productParameters is null. With no matching
	/// template, the filling starts from an empty string.
	/// </summary>
	internal string BuildTemplatedName(DataRow row, string id, int frontendElementId, object[] productParameters)
	{
		SelectionContext context = new SelectionContext();
		context.BaseName = id;
		if (productParameters == null)
		{
			return string.Empty;
		}
		// TableEx must already be loaded (LoadTable with an extended table); it is dereferenced
		// here and in GetParameterNames.
		context.TableId = TableEx.Id;

		List<string> BIPtemplatesList = AppState.GetRegion().BIPtemplates
			.Where(context.Matches)
			.Select(o => o[1])
			.ToList();
		string sourceBIP = (BIPtemplatesList.Count == 0) ? string.Empty : StringTable.ra(-1999531488) + BIPtemplatesList[0];

		Dictionary<string, object> productParametersDict = new Dictionary<string, object>();
		string[] arrayOfParameters = GetParameterNames();
		// Names and parameters are paired by position, so productParameters must be at least as
		// long as the name array. Null names are skipped, and a repeated name makes Dictionary.Add
		// throw ArgumentException.
		for (int i = 0; i < arrayOfParameters.Length; i++)
		{
			if (arrayOfParameters[i] != null)
			{
				productParametersDict.Add(arrayOfParameters[i], productParameters[i]);
			}
		}
		sourceBIP = TextTemplate.Fill(sourceBIP, frontendElementId, StringTable.ra(-1999535089));
		sourceBIP = TextTemplate.Fill(sourceBIP, frontendElementId, StringTable.ra(-1999535083));

		sourceBIP = TextTemplate.Fill(sourceBIP, productParametersDict, StringTable.ra(-1999534962), StringTable.ra(-1999513330));
		sourceBIP = TextTemplate.Fill(sourceBIP, productParametersDict, StringTable.ra(-1999534974), StringTable.ra(-1999513319));

		// If the first of the two keyed values is present it is filled directly; otherwise a
		// combined value, when present, is split into both keys below.
		if (productParametersDict.ContainsKey(StringTable.ra(-1999513303)) && sourceBIP.Contains(StringTable.ra(-1999534992)))
		{
			sourceBIP = TextTemplate.Fill(sourceBIP, productParametersDict, StringTable.ra(-1999534992), new string[] { StringTable.ra(-1999513303), StringTable.ra(-1999513285) });
			sourceBIP = TextTemplate.Fill(sourceBIP, productParametersDict, StringTable.ra(-1999534992), new string[] { StringTable.ra(-1999513303), StringTable.ra(-1999513398) });
		}
		else if (productParametersDict.ContainsKey(StringTable.ra(-1999513384)) && sourceBIP.Contains(StringTable.ra(-1999534992)))
		{
			// The combined value is split on '/'. Each piece keeps only the characters found in a
			// fixed character set, and pieces left empty are dropped.
			string ImpostThicknesses = productParametersDict[StringTable.ra(-1999513384)].ToString();

			List<string> bipVariables = new List<string>();
			foreach (string split in ImpostThicknesses.Split('/'))
			{
				string thickness = string.Empty;
				for (int i = 0; i < split.Length; i++)
				{
					if (StringTable.ra(-1999513362).Contains(split[i]))
						thickness += split[i].ToString();
				}
				if (!string.IsNullOrEmpty(thickness))
					bipVariables.Add(thickness);
			}
			// With at least two pieces, the first two replace the combined entry under the two
			// separate keys. With fewer, the template is returned without this fill.
			if (bipVariables.Count >= 2)
			{
				productParametersDict.Add(StringTable.ra(-1999513303), bipVariables[0]);
				productParametersDict.Add(StringTable.ra(-1999513285), bipVariables[1]);
				productParametersDict.Remove(StringTable.ra(-1999513384));
				sourceBIP = TextTemplate.Fill(sourceBIP, productParametersDict, StringTable.ra(-1999534992), new string[] { StringTable.ra(-1999513303), StringTable.ra(-1999513285) });
			}
		}

		return sourceBIP;
	}

	/// <summary>
	/// Runs Calculator and returns its integer result. Returns -1 when productParameters is null,
	/// or AppState.NoFormula when there is no calculator. For a simple table, the first argument is
	/// chosen from productParameters by IndexMode (1 gives element 1, 2 gives element 2, otherwise
	/// 0), and the selector's own Values serve as the parameters. For an extended table, the first
	/// argument is 0 and productParameters are passed.
	/// </summary>
	internal int CalculateIndex(object[] productParameters, ref object[] errorMsg)
	{
		// The (int) casts unbox, so the chosen element must be a boxed int or the cast throws
		// InvalidCastException.
		int column = TableEx == null ? IndexMode == 1 ? (int)productParameters[1] : IndexMode == 2 ? (int)productParameters[2] : 0 : 0;
		// errorMsg is cleared first, so a result without a message leaves it null.
		errorMsg = null;
		if (productParameters == null)
		{
			return -1;
		}
		if (Calculator == null)
		{
			return AppState.NoFormula;
		}
		if (TableEx == null)
		{
			return Calculator(column, Values, ref errorMsg);
		}
		return Calculator(column, productParameters, ref errorMsg);
	}

	/// <summary>
	/// Requires TableEx to be loaded.
	/// </summary>
	internal string[] GetParameterNames()
	{
		return TableEx.parName;
	}

	/// <summary>
	/// Attaches the thickness table for item. A simple table is tried first and, if none matches,
	/// an extended one. UseAlternateLookup only changes the calculator used with a simple table:
	/// interval search instead of exact match. When nothing is found, Table, TableEx and Calculator
	/// keep their earlier values, such as those copied in CreateById.
	/// </summary>
	internal void LoadTable(string item)
	{
		if (UseAlternateLookup)
		{
			LoadTableAlternate(item);
			return;
		}
		LoadTableDefault(item);
	}

	private void LoadTableDefault(string item)
	{
		ThicknessTable thickTableById = GetThicknessTablesById(item);

		if (thickTableById != null)
		{
			Table = thickTableById;
			Calculator = LookupIndexByValue;
			return;
		}

		ThicknessTableEx exThickTableById = GetThicknessTablesExById(item);
		if (exThickTableById != null)
		{
			TableEx = exThickTableById;
			Calculator = LookupIndexForAllCombinations;
		}
	}

	private void LoadTableAlternate(string item)
	{
		ThicknessTable thickTableById = GetThicknessTablesById(item);

		if (thickTableById != null)
		{
			Table = thickTableById;
			Calculator = LookupIndexByDiameter;
			return;
		}

		ThicknessTableEx exThickTableById = GetThicknessTablesExById(item);
		if (exThickTableById != null)
		{
			TableEx = exThickTableById;
			Calculator = LookupIndexForAllCombinations;
		}
	}

	/// <summary>
	/// Looks up the '|'-separated table ids listed for item. If SelectionId itself is listed, the
	/// last table with exactly that id is returned. Otherwise each listed id that starts with
	/// SelectionId is tried in list order, and each hit replaces the previous one: for SelectionId
	/// S and ids S1|S2 with both tables present, S2's table is returned. Returns null when nothing
	/// matches.
	/// </summary>
	private ThicknessTable GetThicknessTablesById(string item)
	{
		List<string> tableIds = AppState.GetRegion().ThicknessTablesIdsByProduct[item].Split('|').ToList();
		ThicknessTable found = null;
		if (tableIds.Contains(SelectionId))
		{
			foreach (ThicknessTable table in AppState.GetRegion().ThicknessSelectionTables)
			{
				if (table.Id == SelectionId)
				{
					found = table;
				}
			}
		}
		else
		{
			tableIds = tableIds.Where(o => o.StartsWith(SelectionId)).ToList();
			foreach (string tableId in tableIds)
			{
				foreach (ThicknessTable table in AppState.GetRegion().ThicknessSelectionTables)
				{
					if (table.Id == tableId)
					{
						found = table;
						break;
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Same search as GetThicknessTablesById, run over the extended tables.
	/// </summary>
	private ThicknessTableEx GetThicknessTablesExById(string item)
	{
		List<string> tableIds = AppState.GetRegion().ThicknessTablesIdsByProduct[item].Split('|').ToList();
		ThicknessTableEx found = null;
		if (tableIds.Contains(SelectionId))
		{
			foreach (ThicknessTableEx table in AppState.GetRegion().ThicknessSelectionTablesEx)
			{
				if (table.Id == SelectionId)
				{
					found = table;
				}
			}
		}
		else
		{
			tableIds = tableIds.Where(o => o.StartsWith(SelectionId)).ToList();
			foreach (string tableId in tableIds)
			{
				foreach (ThicknessTableEx table in AppState.GetRegion().ThicknessSelectionTablesEx)
				{
					if (table.Id == tableId)
					{
						found = table;
						break;
					}
				}
			}
		}
		return found;
	}

	/// <summary>
	/// Collects the table keys listed for SelectionId whose variant tables accept the current
	/// Values, and merges them into pList without duplicates. A non-null pList is extended in place
	/// and returned; a null pList is replaced by the new list.
	/// </summary>
	internal List<string> FilterAvailableIds(List<string> pList)
	{
		List<string> tmpPChanges = AppState.GetRegionModel().ThicknessTablesByBase[SelectionId];

		bool bIsConditionTrue;
		List<string> possibleChanges = new List<string>();
		// ToDictionary throws ArgumentException if two tables share an Id.
		Dictionary<string, ThicknessTableEx> dictionary = AppState.GetRegion().ThicknessSelectionTablesEx.ToDictionary(o => o.Id, o => o);
		Dictionary<string, ThicknessTable> dictionaryT = AppState.GetRegion().ThicknessSelectionTables.ToDictionary(o => o.Id, o => o);

		foreach (string tablekey in tmpPChanges)
		{
			bIsConditionTrue = true;

			// CountMatches returns 2 only when SelectionId itself is absent but a suffixed variant
			// exists; only in that case are the variants checked.
			if (CountMatches(dictionary.Keys, SelectionId) > 1)
			{
				foreach (string key in AppState.GetRegionModel().ThicknessTablesByFamily[tablekey])
				{
					// Variant keys are longer keys that begin with SelectionId. Each parameter
					// value must appear among the allowed strings of the column whose header
					// matches ColumnHeaders[i].
					if (key.StartsWith(SelectionId) && key.Length != SelectionId.Length)
					{
						ThicknessTableEx selectedThickTableEx = dictionary[key];

						for (int i = 0; i < ParameterNames.Length; i++)
						{
							string value = Values[i];
							string header = ColumnHeaders[i];
							int tmpVindex = selectedThickTableEx.vArrayIndexMapByColumnHeader[header];
							if (!selectedThickTableEx.parStringValues[tmpVindex].Contains(value))
							{
								bIsConditionTrue = false;
								break;
							}
						}
						if (!bIsConditionTrue)
						{
							break;
						}
					}
				}
				if (bIsConditionTrue)
				{
					possibleChanges.Add(tablekey);
				}
			}
			else if (CountMatches(dictionaryT.Keys, SelectionId) > 1)
			{
				foreach (string key in AppState.GetRegionModel().ThicknessTablesByFamily[tablekey])
				{
					if (key.StartsWith(SelectionId) && key.Length != SelectionId.Length)
					{
						ThicknessTable selectedThickTable = dictionaryT[key];

						// Only Values[0] is checked: against the x strings when IndexMode is 0,
						// otherwise against the y strings. A match moves on to the next key.
						if (ParameterNames.Length != 0)
						{
							string value = Values[0];
							if ((IndexMode == 0 ? selectedThickTable.xStringValues : selectedThickTable.yStringValues).Contains(value))
							{
								continue;
							}
							bIsConditionTrue = false;
							break;
						}
						if (ParameterNames.Length > 1)
						{
							string value = Values[1];
							if (!selectedThickTable.yStringValues.Contains(value))
							{
								bIsConditionTrue = false;
								break;
							}
						}
					}
				}
				if (bIsConditionTrue)
				{
					possibleChanges.Add(tablekey);
				}
			}
			else
			{
				// When no variant tables exist, the key is kept without any check.
				possibleChanges.Add(tablekey);
			}
		}

		if (pList == null)
		{
			pList = possibleChanges;
		}
		else
		{
			foreach (string tablekey in possibleChanges)
			{
				if (!pList.Contains(tablekey))
				{
					pList.Add(tablekey);
				}
			}
		}
		return pList;
	}

	/// <summary>
	/// Not a true count: returns 1 when key is present, 2 when only a suffixed variant found by
	/// FindMatchingKey is present, and 0 when neither is. Callers test for a value above 1 to mean
	/// that only variants exist.
	/// </summary>
	internal static int CountMatches(ICollection<string> keys, string key)
	{
		if (!keys.Contains(key))
		{
			if (FindMatchingKey(keys, key, true) == null)
			{
				return 0;
			}
			return 2;
		}
		return 1;
	}

	/// <summary>
	/// Returns key itself when suffixOnly is false and key is present. Otherwise returns the first
	/// key formed by appending one character of a fixed suffix string, tried in string order, or
	/// null if none is present.
	/// </summary>
	internal static string FindMatchingKey(ICollection<string> keys, string key, bool suffixOnly)
	{
		if (!suffixOnly && keys.Contains(key))
		{
			return key;
		}
		string suffixes = StringTable.ra(-1999513347);
		for (int i = 0; i < suffixes.Length; i++)
		{
			string candidate = string.Concat(key, suffixes[i].ToString());
			if (keys.Contains(candidate))
			{
				return candidate;
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the column of ParDiaSizeArray whose key [col][0][0] equals parameters[0] (compared as
	/// invariant text), then the row interval that holds temp. Returns that row's [2] value
	/// rounded, or temp rounded when [2] is 0. A table with a single column skips the key match.
	/// Returns AppState.NotFound when no interval fits; errorMsg is not set.
	/// </summary>
	internal int LookupIndexByDiameter(double temp, object[] parameters, ref object[] errorMsg)
	{
		// A positive maxX switches useMinMax on in the Table object itself. This persists for
		// later calls and for every selector holding the same Table.
		if (!Table.useMinMax && Table.maxX > 0.0)
		{
			Table.useMinMax = true;
		}

		int doorThickness = 33;
		double[][][] data = Table.ParDiaSizeArray;

		bool wasWidthOnlyProduct = data.Length == 1;
		double tmpWidth = wasWidthOnlyProduct ? 0 : Convert.ToDouble(parameters[0].ToString(), CultureInfo.InvariantCulture);

		string tmpWidthString = tmpWidth.ToString(CultureInfo.InvariantCulture);

		bool isPossibileSolution = false;

		for (int productWidthCounter = 0; productWidthCounter < data.Length; productWidthCounter++)
		{
			double productColumnValue = data[productWidthCounter][0][0];
			string productColumnString = productColumnValue.ToString(CultureInfo.InvariantCulture);

			if (!(wasWidthOnlyProduct || productColumnString.CompareTo(tmpWidthString) == 0))
			{
				continue;
			}

			double[][] productColumnDimensions = data[productWidthCounter];
			double code = 0;

			// The order is taken from the bounds of the first two rows, so all rows must be sorted
			// the same way.
			bool increasingLengthOrder = productColumnDimensions.Length == 1 || productColumnDimensions[0][1] < productColumnDimensions[1][1];
			// Bounds get a 0.01 tolerance. With useMinMax they come from minX and maxX instead of
			// from the rows.
			double thicknessTableMinimum = increasingLengthOrder ? productColumnDimensions[0][1] - 0.01 : productColumnDimensions[productColumnDimensions.Length - 1][1] - 0.01;
			double thicknessTableMaximum = increasingLengthOrder ? productColumnDimensions[productColumnDimensions.Length - 1][1] + 0.01 : productColumnDimensions[0][1] + 0.01;

			if (Table.useMinMax)
			{
				thicknessTableMinimum = Table.minX - 0.01;
				thicknessTableMaximum = Table.maxX + 0.01;
			}

			double tblLowerBound = increasingLengthOrder ? thicknessTableMinimum : thicknessTableMaximum;
			double tblUpperBound = tblLowerBound;
			double len = 0;

			// Row i covers the range from the previous bound, exclusive, up to its own bound,
			// inclusive. Example: increasing bounds 10, 20, 30 with results 1, 2, 3 and temp 15.
			// The minimum is 9.99; row 0 tests (9.99, 10] and fails, the lower bound becomes 10,
			// row 1 tests (10, 20] and matches, so 2 is returned.
			for (int productLengthCounter = 0; productLengthCounter < productColumnDimensions.Length; productLengthCounter++)
			{
				tblUpperBound = productColumnDimensions[productLengthCounter][1];
				len = productColumnDimensions[productLengthCounter][2];
				code = len == 0 ? temp : len;

				if (increasingLengthOrder && (temp > tblLowerBound) && (temp <= tblUpperBound))
				{
					isPossibileSolution = true;
					break;
				}

				if (!increasingLengthOrder && (temp < tblLowerBound) && (temp >= tblUpperBound))
				{
					isPossibileSolution = true;
					break;
				}

				tblLowerBound = tblUpperBound;
			}

			if (isPossibileSolution)
			{
				doorThickness = Convert.ToInt32(Math.Round(code));
				break;
			}

			// Past the last row but within the table maximum, which can happen when minX and maxX
			// widen the range, the last row's result is used.
			if (increasingLengthOrder && temp > tblUpperBound && temp <= thicknessTableMaximum)
			{
				isPossibileSolution = true;
				doorThickness = Convert.ToInt32(Math.Round(code));
				break;
			}

			if (!increasingLengthOrder && temp < tblUpperBound && temp >= thicknessTableMinimum)
			{
				isPossibileSolution = true;
				doorThickness = Convert.ToInt32(Math.Round(code));
			}
			// Only the first column whose key matches is examined; the loop ends here whether or
			// not a result was found.
			break;
		}

		if (isPossibileSolution)
		{
			return doorThickness;
		}
		return AppState.NotFound;
	}

	/// <summary>
	/// Exact-match lookup. parameters[0] is the value x, and parameters[1] selects the column
	/// unless the table has only one. The result is the [2] value of the row whose [1] equals x
	/// exactly, or x itself when [2] is 0.
	/// </summary>
	internal int LookupIndexByValue(double temp, object[] parameters, ref object[] errorMsg)
	{
		// Works on a copy so that the caller's array (Values, when called from CalculateIndex) is
		// not changed by the index substitution below.
		object[] tmpParameters = new object[parameters.Length];
		for (int i = 0; i < tmpParameters.Length; i++)
		{
			tmpParameters[i] = parameters[i];
		}

		// For a table with text x values, when the first parameter is not already an integer, each
		// parameter equal to an x string is replaced by that string's position. For example, with
		// x strings A, B, C, the parameter B becomes 1.
		if (!Table.xIsNumeric && Table.xStringValues != null
			&& !int.TryParse(tmpParameters[0].ToString(), out _))
		{
			for (int i = 0; i < tmpParameters.Length; i++)
			{
				int j = -1;
				while (++j < Table.xStringValues.Length)
				{
					if (Table.xStringValues[j].Equals(tmpParameters[i].ToString()))
					{
						tmpParameters[i] = j.ToString();
						break;
					}
				}
			}
		}
		int thickness = 33;
		// Commas become dots so that a value such as 2,5 parses as 2.5 under the invariant
		// culture.
		double x = Convert.ToDouble(tmpParameters[0].ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
		double[][][] data = Table.ParDiaSizeArray;
		double colSelector = data.Length == 1 ? 0 : Convert.ToDouble(tmpParameters[1].ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
		string selectIndex = colSelector.ToString(CultureInfo.InvariantCulture);

		bool isPossible = false;
		for (int i1 = 0; i1 < data.Length; i1++)
		{
			double thicknessColumn = data[i1][0][0];
			if (thicknessColumn.ToString(CultureInfo.InvariantCulture).CompareTo(selectIndex) != 0)
				continue;
			double[][] dataCol = data[i1];

			double len = 0;
			for (int i = 0; i < dataCol.Length; i++)
			{
				double xValue = dataCol[i][1];
				double yValue = dataCol[i][2];
				len = yValue == 0 ? x : yValue;
				// Uses exact double equality. len is set on each row before the test, so after the
				// break it belongs to the matching row: rows (100, 5) and (200, 0) with x 200 give
				// 200.
				if (x == xValue)
				{
					isPossible = true;
					break;
				}
			}

			if (isPossible == false)
			{
				break;
			}
			else
			{
				thickness = Convert.ToInt32(Math.Round(len));
				break;
			}
		}

		if (isPossible)
		{
			return thickness;
		}
		else
		{
			return AppState.NotFound;
		}
	}

	/// <summary>
	/// Narrows the extended table's rows one parameter at a time. Returns the result column of the
	/// first row after sorting with SortIndexes.Compare; the (int) cast truncates instead of
	/// rounding. A value outside its bounds, a disallowed text value, or a filter that leaves no
	/// rows returns AppState.IncompleteData, with outErrorMsg describing the parameter.
	/// </summary>
	private int SolveFromT2(double temp, object[] parameters, ref object[] outErrorMsg)
	{
		int thickness = 33;
		SortIndexes sortIndexes = new SortIndexes();
		double[][] data = TableEx.ParDiaSizeArrayEx;
		int iWidthIndex = TableEx.vArrayIndexMapByColumnHeader[StringTable.ra(-1999532180)];
		sortIndexes.ValueColumn = TableEx.vArrayIndexMapByColumnHeader[StringTable.ra(-1999532322)];
		// With no result column, the value column's own entry is the result.
		sortIndexes.ResultColumn = TableEx.resultIndex > -1 ? TableEx.resultIndex : sortIndexes.ValueColumn;

		int errIndxInt = -1;
		if (!CheckParInHeader2(parameters, ref errIndxInt))
		{
			string tmpStr = TableEx.parName[errIndxInt];
			outErrorMsg = new object[] { tmpStr };
			return AppState.IncompleteData;
		}

		List<double[]> available = new List<double[]>();
		available.AddRange(data);
		for (int i = 0; i < parameters.Length; i++)
		{
			if (TableEx.parName[i] == null)
			{
				continue;
			}

			// The result column, or the value column when there is no result column, is the output
			// and is not filtered.
			if (TableEx.resultIndex > -1 && i == TableEx.resultIndex)
			{
				continue;
			}

			if (TableEx.resultIndex == -1 && i == sortIndexes.ValueColumn)
			{
				continue;
			}

			if (parameters[i] == null)
			{
				string descr = string.Format(StringTable.ra(-1999513448), TableEx.parName[i]);
				throw new ArgumentNullException(TableEx.parName[i], descr);
			}

			bool isNumeric = TableEx.parIsNumeric[i];
			bool useMinMax = TableEx.parUseMinMax[i];
			string par = parameters[i] as string;
			// The width and value columns are always range-checked and filtered by threshold,
			// whatever parUseMinMax says.
			if (i == iWidthIndex)
			{
				useMinMax = true;
			}
			if (i == sortIndexes.ValueColumn)
			{
				useMinMax = true;
			}

			List<double[]> filteredArray;
			if (isNumeric & useMinMax)
			{
				double value = Convert.ToDouble(par, invariantCulture);
				// Bounds come from the rows still available, so each filter narrows the range used
				// for the next parameter.
				GetBounds(i, available, out _, out double min, out double max);
				if (value < min || value > max)
				{
					string sCol = TableEx.parName[i];
					outErrorMsg = new object[] { sCol, StringTable.ra(-1999513493), min, max };
					return AppState.IncompleteData;
				}

				// parDesc 1 keeps rows at or below the value; otherwise rows at or above it are
				// kept. For example, rows 10, 20, 30 with value 20 keep 10 and 20, or 20 and 30.
				if (!(TableEx.parDesc[i] == 1))
				{
					filteredArray = ReturnFilteredArray(value, available.ToArray(), i, ref outErrorMsg, false, true);
				}
				else
				{
					filteredArray = ReturnFilteredArray(value, available.ToArray(), i, ref outErrorMsg, true, true);
				}
			}
			else
			{
				// Text parameters, and numeric parameters without a range, match by exact string
				// form.
				filteredArray = FilterArrayForParStringValues(par, available.ToArray(), i, ref outErrorMsg);
			}

			if (filteredArray.Count == 0)
			{
				return AppState.IncompleteData;
			}

			available.Clear();
			available.AddRange(filteredArray);
		}

		if (available.Count == 0)
		{
			thickness = AppState.NotFound;
		}
		else
		{
			available.Sort(sortIndexes.Compare);
			thickness = (int)available[0][sortIndexes.ResultColumn];
		}
		return thickness;
	}

	/// <summary>
	/// Keeps rows whose value in column parIndex passes a threshold against iTemp: noMinMax keeps
	/// smaller values, otherwise larger ones are kept, and stepByStep includes equality. For values
	/// 10, 20, 30 and iTemp 20: (true, true) keeps 10 and 20; (true, false) keeps 10; (false, true)
	/// keeps 20 and 30; (false, false) keeps 30.
	/// </summary>
	private List<double[]> ReturnFilteredArray(double iTemp, double[][] copyCat, int parIndex, ref object[] errMsg, bool noMinMax = false, bool stepByStep = false)
	{
		// tmpMin ends as the smaller of parMax and the lowest row value, and tmpMax as the larger
		// of parMin and the highest row value; both are used only in the error message.
		double tmpMin = TableEx.parMax[parIndex];
		double tmpMax = TableEx.parMin[parIndex];
		List<double[]> filteredArray = new List<double[]>();
		for (int productCombinationCounter = 0; productCombinationCounter < copyCat.Length; productCombinationCounter++)
		{
			double[] tmpProduct = copyCat[productCombinationCounter];

			double tmpVal = Convert.ToDouble(TableEx.RetrieveParameterStringValue(tmpProduct, parIndex), invariantCulture);
			if (tmpVal < tmpMin)
			{
				tmpMin = tmpVal;
			}
			if (tmpVal > tmpMax)
			{
				tmpMax = tmpVal;
			}

			if (noMinMax && !stepByStep && tmpVal >= iTemp)
			{
				continue;
			}

			if (noMinMax && stepByStep && tmpVal > iTemp)
			{
				continue;
			}

			if (!noMinMax && !stepByStep && tmpVal <= iTemp)
			{
				continue;
			}

			if (!noMinMax && stepByStep && tmpVal < iTemp)
			{
				continue;
			}

			filteredArray.Add(tmpProduct);
		}
		// An empty result sets a four-part message: the parameter name, a direction text chosen by
		// noMinMax, and the two limits.
		if (filteredArray.Count == 0)
		{
			string t = TableEx.parName[parIndex];
			errMsg = new object[4];
			errMsg[0] = t;
			errMsg[1] = noMinMax ? StringTable.ra(-1999513587) : StringTable.ra(-1999513474);

			errMsg[2] = tmpMin;
			errMsg[3] = tmpMax;
		}
		return filteredArray;
	}

	/// <summary>
	/// Keeps rows whose text value in column parIndex equals iThickness (CompareTo returns 0). When
	/// none match, errMsg holds only the parameter name.
	/// </summary>
	private List<double[]> FilterArrayForParStringValues(string iThickness, double[][] copyCat, int parIndex, ref object[] errMsg)
	{
		List<double[]> arrayToReturn = new List<double[]>();
		for (int productCombination_i = 0; productCombination_i < copyCat.Length; productCombination_i++)
		{
			// retrieve a string value and not number !
			double[] tmpProduct = copyCat[productCombination_i];
			string tmpVal = TableEx.RetrieveParameterStringValue(tmpProduct, parIndex);
			if (iThickness.CompareTo(tmpVal) != 0)
			{
				continue;
			}
			arrayToReturn.Add(tmpProduct);
		}
		if (arrayToReturn.Count == 0)
		{
			string @string = TableEx.parName[parIndex];
			errMsg = new object[1];
			errMsg[0] = @string;
		}
		return arrayToReturn;
	}

	/// <summary>
	/// Handles extended tables without a result column. Rows matching every non-width parameter are
	/// reduced to (width, length) pairs, then width is matched either exactly (IndexMode 0) or by
	/// interval against temp. Returns the rounded length, AppState.IncompleteData with outErrorMsg,
	/// or AppState.NotFound.
	/// </summary>
	private int SolveFromT1(double temp, object[] parameters2, ref object[] outErrorMsg)
	{
		int thickness = 33;

		double[][] data = TableEx.ParDiaSizeArrayEx;
		bool foundPossible = false;
		int iWidthIndex = TableEx.vArrayIndexMapByColumnHeader[StringTable.ra(-1999532180)];
		int iLengthIndex = TableEx.vArrayIndexMapByColumnHeader[StringTable.ra(-1999532322)];
		if (TableEx.resultIndex > -1)
		{
			iLengthIndex = TableEx.resultIndex;
		}

		CultureInfo ci = CultureInfo.InvariantCulture;

		// When no value is given and IndexMode is not 0, the width parameter itself supplies temp.
		if (temp == 0 && IndexMode != 0)
		{
			temp = Convert.ToDouble(parameters2[iWidthIndex], ci);
		}

		int errIndxInt = -1;
		object parValue = null;
		// Validation also fills null parameters with their defaults, changing parameters2, the
		// combination array passed in.
		if (!CheckParInHeader(parameters2, ref errIndxInt, ref parValue))
		{
			string tmpStr = TableEx.parName[errIndxInt];
			outErrorMsg = new object[2];
			outErrorMsg[0] = tmpStr;
			outErrorMsg[1] = parValue;
			return AppState.IncompleteData;
		}

		List<double[]> parFilteredByWidthAndPar = FilterArrayForProductParameters(parameters2, data, iWidthIndex, iLengthIndex);
		if ((parFilteredByWidthAndPar.Count > 0) && (IndexMode == 0))
		{
			double[][] productFiltratedByWidthAndPar = parFilteredByWidthAndPar.ToArray();
			double tmpLen = 0;
			for (int allProductsCounter = 0; allProductsCounter < productFiltratedByWidthAndPar.Length; allProductsCounter++)
			{
				double dblWidth = productFiltratedByWidthAndPar[allProductsCounter][0];
				string widthString = TableEx.RetrieveParameterStringValue(dblWidth, iWidthIndex);
				object iWidth = parameters2[iWidthIndex];
				tmpLen = productFiltratedByWidthAndPar[allProductsCounter][1];

				// The exact match compares the parameter object with the width's text form, so it
				// succeeds only for a string parameter equal to that text.
				if (iWidth.Equals(widthString))
				{
					foundPossible = true;
					break;
				}
			}
			if (foundPossible)
			{
				thickness = Convert.ToInt32(Math.Round(tmpLen));
			}
			if (foundPossible)
			{
				return thickness;
			}
			return AppState.NotFound;
		}

		if (parFilteredByWidthAndPar.Count > 0)
		{
			// A single pair with width 0 applies to any width, and its length is returned
			// directly.
			if (parFilteredByWidthAndPar.Count == 1 && parFilteredByWidthAndPar[0][0] == 0)
			{
				thickness = Convert.ToInt32(Math.Round(parFilteredByWidthAndPar[0][1]));
				return thickness;
			}

			double[][] productArray = parFilteredByWidthAndPar.ToArray();

			double dblLength2 = 0;
			// Bounds come from the pairs' width entry; parMin and parMax of the width parameter
			// override them when positive.
			GetBounds(iWidthIndex, productArray, out bool increasingLengthOrder, out double min, out double max);

			double tblLowerBound = increasingLengthOrder ? min : max;
			double tblUpperBound = tblLowerBound;

			// An out-of-range temp yields a three-part message: the parameter name, a direction
			// text and the rounded limit.
			if (temp < min)
			{
				string sCol = TableEx.parName[iWidthIndex];
				outErrorMsg = new object[3];
				outErrorMsg[0] = sCol;
				outErrorMsg[1] = StringTable.ra(-1999513587);
				outErrorMsg[2] = Math.Round(min);
				thickness = AppState.IncompleteData;
			}
			else if (temp > max)
			{
				string sCol = TableEx.parName[iWidthIndex];
				outErrorMsg = new object[3];
				outErrorMsg[0] = sCol;
				outErrorMsg[1] = StringTable.ra(-1999513474);
				outErrorMsg[2] = Math.Round(max);
				thickness = AppState.IncompleteData;
			}
			else
			{
				// Same interval walk as LookupIndexByDiameter, except that a width of 0 matches at
				// once. Example: increasing pairs (500, 40), (800, 50), (1000, 60), no parMin or
				// parMax, and temp 700. The minimum is 499.99; (499.99, 500] fails, (500, 800]
				// matches, and 50 is returned.
				for (int testi = 0; testi < productArray.Length; testi++)
				{
					double[] tmpPar = productArray[testi];
					tblUpperBound = tmpPar[0];
					dblLength2 = tmpPar[1];

					if (tblUpperBound == 0)
					{
						foundPossible = true;
						break;
					}

					if (increasingLengthOrder && (tblLowerBound < temp) && (temp <= tblUpperBound))
					{
						foundPossible = true;
						break;
					}

					if (!increasingLengthOrder && (tblLowerBound > temp) && (temp >= tblUpperBound))
					{
						foundPossible = true;
						break;
					}

					tblLowerBound = tblUpperBound;
				}

				if (foundPossible)
				{
					thickness = Convert.ToInt32(Math.Round(dblLength2));
				}
				else if (increasingLengthOrder && temp > tblUpperBound && temp <= max)
				{
					foundPossible = true;
					thickness = Convert.ToInt32(Math.Round(dblLength2));
				}
				else if (!increasingLengthOrder && temp < tblUpperBound && temp >= min)
				{
					foundPossible = true;
					thickness = Convert.ToInt32(Math.Round(dblLength2));
				}
			}
		}

		if (foundPossible)
		{
			return thickness;
		}
		else if (thickness == AppState.IncompleteData)
		{
			return thickness;
		}
		else
		{
			return AppState.NotFound;
		}
	}

	/// <summary>
	/// Takes the order from column 0 of the first two rows and the range from the first and last
	/// rows, with a 0.01 tolerance. A positive parMin or parMax replaces the matching end. For
	/// example, widths 500 to 1000 with parMin 0 and parMax 1200 give 499.99 and 1200.01. Needs at
	/// least one row.
	/// </summary>
	private void GetBounds(int parIndex, double[][] productArray, out bool increasingOrder, out double min, out double max)
	{
		int count = productArray.Length;
		increasingOrder = count == 1 || productArray[0][0] < productArray[1][0];
		min = increasingOrder ? productArray[0][0] - 0.01 : productArray[productArray.Length - 1][0] - 0.01;
		max = increasingOrder ? productArray[productArray.Length - 1][0] + 0.01 : productArray[0][0] + 0.01;
		if (TableEx.parMin[parIndex] > 0)
		{
			min = TableEx.parMin[parIndex] - 0.01;
		}
		if (TableEx.parMax[parIndex] > 0)
		{
			max = TableEx.parMax[parIndex] + 0.01;
		}
	}

	/// <summary>
	/// Same as the array overload, but reads column parIndex of full table rows.
	/// </summary>
	private void GetBounds(int parIndex, List<double[]> products, out bool increasingOrder, out double min, out double max)
	{
		int count = products.Count;
		increasingOrder = count == 1 || products[0][parIndex] < products[1][parIndex];
		min = increasingOrder ? products[0][parIndex] - 0.01 : products[count - 1][parIndex] - 0.01;
		max = increasingOrder ? products[count - 1][parIndex] + 0.01 : products[0][parIndex] + 0.01;
		if (TableEx.parMin[parIndex] > 0)
		{
			min = TableEx.parMin[parIndex] - 0.01;
		}
		if (TableEx.parMax[parIndex] > 0)
		{
			max = TableEx.parMax[parIndex] + 0.01;
		}
	}

	/// <summary>
	/// Selects the product rows that match the given parameters and collects
	/// the values of the given two columns for each of them.
	/// </summary>
	/// <param name="parameters2">Selected parameter values</param>
	/// <param name="productsArray">Product rows of the table</param>
	/// <param name="iWidthIndex">Index of the first column to collect</param>
	/// <param name="iLengthIndex">Index of the second column to collect</param>
	/// <returns>The filtered array</returns>
	private List<double[]> FilterArrayForProductParameters(object[] parameters2, double[][] productsArray, int iWidthIndex, int iLengthIndex)
	{
		List<double[]> parFilteredArray = new List<double[]>();
		for (int i = 0; i < productsArray.Length; i++)
		{
			double[] par = productsArray[i];
			if (CheckAgainstParameter(parameters2, par))
			{
				// Each pair holds the first column at index 0 and the second at index 1, which
				// SolveFromT1 relies on.
				double[] tmpArry = new double[] { par[iWidthIndex], par[iLengthIndex] };
				parFilteredArray.Add(tmpArry);
			}
		}
		return parFilteredArray;
	}

	/// <summary>
	/// Expands ';'-joined parameters into combinations and solves each one, with SolveFromT1 when
	/// the table has no result column and SolveFromT2 otherwise. Returns the largest result; with
	/// results 40 and 50, 50 is returned. A result below -1 is returned at once and ends the loop,
	/// and outErrorMsg keeps whatever the last solve set.
	/// </summary>
	internal int LookupIndexForAllCombinations(double t, object[] parameters, ref object[] outErrorMsg)
	{
		List<object[]> combinationsOfTables = ComboMachineRecursively(parameters);

		// Starts from AppState.NoValue; a result replaces it only when larger.
		int thickness = AppState.NoValue;
		foreach (object[] iSet in combinationsOfTables)
		{
			int simpleArray = TableEx.resultIndex == -1 ? SolveFromT1(t, iSet, ref outErrorMsg) : SolveFromT2(t, iSet, ref outErrorMsg);
			if (simpleArray < -1)
			{
				thickness = simpleArray;
				break;
			}

			if (simpleArray > thickness)
			{
				thickness = simpleArray;
			}
		}

		return thickness;
	}

	/// <summary>
	/// Pairs ';'-separated parameters by position instead of crossing them. The first such
	/// parameter sets the count N, and every other one must have exactly N pieces. For example,
	/// [a;b, x, 1;2] gives [a, x, 1] and [b, x, 2], while [a;b, 1;2;3] throws. Without any ';', the
	/// input array itself is the only combination.
	/// </summary>
	private List<object[]> ComboMachineRecursively(object[] parameters)
	{
		List<object[]> tmpList = new List<object[]>();
		int index = FindCharInObjArray(parameters, ';', -1);
		if (index < 0)
		{
			tmpList.Add(parameters);
		}
		else
		{
			// first one has this coma
			string[] indexValues = parameters[index].ToString().Split(';');
			for (int ik = 0; ik < indexValues.Length; ik++)
			{
				// A shallow Clone is enough because only element references are replaced.
				object[] tmpObjArray = (object[])parameters.Clone();
				tmpObjArray[index] = indexValues[ik];
				tmpList.Add(tmpObjArray);
			}

			for (int i = 0; i < tmpList.Count; i++)
			{
				index = FindCharInObjArray(tmpList[i], ';', -1);
				while (index > -1)
				{
					// Pieces are read from the original parameters, because the combination arrays
					// already hold single pieces at the earlier positions.
					indexValues = parameters[index].ToString().Split(';');
					if (indexValues.Length != tmpList.Count)
					{
						throw new Exception(StringTable.ra(-1999513565));
					}

					tmpList[i][index] = indexValues[i];
					index = FindCharInObjArray(tmpList[i], ';', index);
				}
			}
		}
		return tmpList;
	}

	/// <summary>
	/// Returns the first index after start whose non-null element's text contains c, or -1 if there
	/// is none; a start of -1 searches from 0.
	/// </summary>
	private int FindCharInObjArray(object[] iArray, char c, int start)
	{
		for (int i = 0; i < iArray.Length; i++)
		{
			if (i <= start) continue;
			object part = iArray[i];
			if (part != null && part.ToString().Contains(c))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Checks the parameters before the width column against each column's allowed text values,
	/// skipping unnamed and result columns. A null parameter is replaced in place by the column
	/// default, and an exception is thrown when there is no default. Returns false, with errl set
	/// to the first rejected index.
	/// </summary>
	private bool CheckParInHeader(object[] selectedPropertyValues, ref int errl)
	{
		_ = TableEx.ParDiaSizeArrayEx;
		int index = TableEx.vArrayIndexMapByColumnHeader[StringTable.ra(-1999532180)];

		string val = null;
		// ignore resulting thicknessvalue  
		for (int i = 0; i < index; i++)
		{
			string pName = TableEx.parName[i];
			if (pName == null)
			{
				continue;
			}

			if (TableEx.resultIndex > -1)
			{
				if (i == TableEx.resultIndex)
				{
					continue;
				}
			}

			if (selectedPropertyValues[i] == null)
			{
				string descr = string.Format(StringTable.ra(-1999513448), TableEx.parName[i]);

				selectedPropertyValues[i] = TableEx.parDefaultValue[i];
				if (selectedPropertyValues[i] == null)
				{
					throw new Exception(descr);
				}
			}

			val = selectedPropertyValues[i].ToString();

			bool notOkValue = !TableEx.parStringValues[i].Contains(val);

			if (notOkValue)// parameter value not found in allowed parametervalues
			{
				errl = i;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same check as the two-argument overload, but also returns the rejected value's text in
	/// parValue; used by SolveFromT1.
	/// </summary>
	private bool CheckParInHeader(object[] parameters, ref int errl, ref object parValue)
	{
		_ = TableEx.ParDiaSizeArrayEx;
		int index = TableEx.vArrayIndexMapByColumnHeader[StringTable.ra(-1999532180)];
		// ignore resulting thicknessvalue  
		for (int i = 0; i < index; i++)
		{
			string pName = TableEx.parName[i];
			if (pName == null)
			{
				continue;
			}

			if (TableEx.resultIndex > -1)
			{
				if (i == TableEx.resultIndex)
				{
					continue;
				}
			}

			if (parameters[i] == null)
			{
				string descr = string.Format(StringTable.ra(-1999513448), TableEx.parName[i]);
				parameters[i] = TableEx.parDefaultValue[i];
				if (parameters[i] == null)
				{
					throw new Exception(descr);
				}
			}

			string val = parameters[i].ToString();

			bool notOkValue = !TableEx.parStringValues[i].Contains(val);

			if (notOkValue)// parameter value not found in allowed parametervalues
			{
				errl = i;
				parValue = val;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Checks every named text parameter, skipping the result column (or the value column when
	/// there is none) and numeric columns, which SolveFromT2 range-checks itself. Unlike
	/// CheckParInHeader, a null parameter throws at once instead of taking a default.
	/// </summary>
	private bool CheckParInHeader2(object[] parameters, ref int errl)
	{
		_ = TableEx.ParDiaSizeArrayEx;
		_ = TableEx.vArrayIndexMapByColumnHeader[StringTable.ra(-1999532180)];

		int length = TableEx.vArrayIndexMapByColumnHeader[StringTable.ra(-1999532322)];

		for (int i = 0; i < parameters.Length; i++)
		{
			string pName = TableEx.parName[i];
			if (pName == null)
			{
				continue;
			}

			if (TableEx.resultIndex > -1)
			{
				if (i == TableEx.resultIndex)
				{
					continue;
				}
			}

			if (TableEx.resultIndex == -1)
			{
				if (i == length)
				{
					continue;
				}
			}

			if (TableEx.parIsNumeric[i])
			{
				continue;
			}

			if (parameters[i] == null)
			{
				string descr = string.Format(StringTable.ra(-1999513448), TableEx.parName[i]);
				throw new Exception(descr);
			}

			string val = parameters[i].ToString();
			bool notOkValue = !TableEx.parStringValues[i].Contains(val);

			if (notOkValue)// parameter value not found in allowed parametervalues
			{
				errl = i;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns true when every parameter, except the width and those whose name equals a fixed skip
	/// name, equals the row's text value for its column. A null parameter with a name throws; one
	/// without a name is ignored.
	/// </summary>
	private bool CheckAgainstParameter(object[] parameters, double[] ar)
	{
		int iWidthIndex = TableEx.vArrayIndexMapByColumnHeader[StringTable.ra(-1999532180)];

		for (int i = 0; i < parameters.Length; i++)
		{
			bool canSkip = TableEx.parName[i] == StringTable.ra(-1999535656);
			bool isWidth = i == iWidthIndex;
			if (canSkip || isWidth)
			{
				continue;
			}

			if (parameters[i] == null)
			{
				if (TableEx.parName[i] != null)
				{
					string error = string.Format(StringTable.ra(-1999513448), TableEx.parName[i]);
					throw new Exception(error);
				}
				continue;
			}

			string val = TableEx.RetrieveParameterStringValue(ar, i);

			// Parameters must be strings here; CompareTo returning 0 means the texts are equal.
			if ((parameters[i] as string).CompareTo(val) != 0)
			{
				return false;
			}
		}
		return true;
	}

	private sealed partial class SelectionContext
	{
		/// <summary>
		/// Filled in BuildTemplatedName and passed to the template filter through its Matches
		/// method.
		/// </summary>
		public string BaseName;
		public string TableId;
	}

	private sealed partial class SortIndexes
	{
		/// <summary>
		/// Column read from the first sorted row in SolveFromT2.
		/// </summary>
		public int ResultColumn;
		/// <summary>
		/// Column that is always range-checked and, without a result column, also supplies the
		/// result.
		/// </summary>
		public int ValueColumn;
	}

	/// <summary>
	/// Signature shared by LookupIndexByValue, LookupIndexByDiameter and
	/// LookupIndexForAllCombinations; value is the first argument that CalculateIndex supplies.
	/// </summary>
	internal delegate int LookupDelegate(double value, object[] parameters, ref object[] errorMsg);
}
