/*
 * Reads Revit element parameters and turns them into display strings, a sortable DataTable, or
 * values found through a name mapping. getParameterValue is the shared converter behind the string
 * helpers and the row builder. getParameterArrayForDataTable emits tab-separated rows that
 * getParameterDataTable splits into columns and sorts by a numeric total. setMapping fills two
 * static fields that both mapped-value lookups read. It must run before either lookup, since both
 * fields start null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BuildingCoder;
using Autodesk.Revit.DB;
using System.Data;
using System.Windows;

namespace Symeza
{
    internal sealed class ParameterHelpers
    {
        /// <summary>
        /// Maps a calculation variable name to candidate parameter names, which
        /// getMappedParameterValue tries in list order; null until setMapping runs.
        /// </summary>
        static Dictionary<string, List<string>> _mapping;
        /// <summary>
        /// Reverse lookup from each list's first parameter name back to its variable name, built by
        /// setMapping.
        /// </summary>
        static Dictionary<string, string> _mappingChosenNames;

        internal static object getParameterValue(Parameter param, Document doc)
        {
            // Stays the empty string for any storage type the switch does not name.
            object value = string.Empty;
            switch (param.StorageType)
            {
                case StorageType.Integer:
                    value = param.AsInteger();
                    // Yes/No parameters are stored as 0 or 1, so 0 becomes "Nein" and any other
                    // value "Ja"; other integer types keep the raw number.
                    switch (param.Definition.ParameterType)
                    {
                        case ParameterType.YesNo:
                            if (param.AsInteger() == 0) { value = "Nein"; }
                            else { value = "Ja"; }
                            break;
                    }
                    break;
                case StorageType.Double:
                    // Returns Revit's formatted display text with units, not the raw internal
                    // double.
                    value = param.AsValueString();
                    break;
                case StorageType.ElementId:
                    ElementId paramId = param.AsElementId();
                    // Negative ids, such as -1 for no element, are not looked up and come back as
                    // their number text, e.g. "-1".
                    if (paramId.IntegerValue >= 0)
                    { value = doc.GetElement(paramId).Name; } else { value = paramId.IntegerValue.ToString(); }
                    break;
                case StorageType.String:
                    // May be null; the string helpers below turn null into an empty string.
                    value = param.AsString();
                    break;
                case StorageType.None:
                    value = "No type.";
                    break;
            }
            return value;
        }

        internal static string getParameterFullProPerty(Parameter param, Document doc)
        {
            string retString = param.Definition.Name + "\t";
            object p = getParameterValue(param, doc);
            string pVal = (p == null) ? string.Empty : p.ToString();
            string pType = param.Definition.ParameterType.ToString();
            // Produces four tab-separated fields, e.g. "Width\t1200 mm\tDouble\tLength".
            return retString + pVal + "\t" + param.StorageType.ToString() + "\t" + pType;
        }

        internal static string getParameterValueAsString(Element el, string paramName)
        {
            // Both overloads return an empty string for a missing parameter and for a null value
            // alike, so callers cannot tell the two apart.
            Parameter p = el.GetParameter2(paramName);
            if (p == null) { return string.Empty; }
            object val = getParameterValue(p, el.Document);
            if (val == null) { return string.Empty; }
            return val.ToString();
        }

        internal static string getParameterValueAsString(Element el, BuiltInParameter paramName)
        {
            Parameter p = el.get_Parameter(paramName);
            if (p == null) { return string.Empty; }
            object val = getParameterValue(p, el.Document);
            if (val == null) { return string.Empty; }
            return val.ToString();
        }

        internal static DataTable getParameterDataTable(Element e,
                                                        string tableName, bool showShared, List<string> filterByType,
                                                        List<string> filterByParGroup, string onlyName)
        {
            // Each row string holds six tab-terminated fields: name, GUID, value, group, type and
            // total.
            var rows = getParameterArrayForDataTable(showShared, e, filterByType,
                                                    filterByParGroup, onlyName);
            DataTable dt = new DataTable();
            dt.Columns.Add("ID_Rev", System.Type.GetType("System.Int32"));
            dt.Columns.Add("ID_Par");
            dt.Columns.Add("Name");
            dt.Columns.Add("GUID");
            dt.Columns.Add("Value");
            dt.Columns.Add("Group");
            dt.Columns.Add("Type");
            // Every row writes seven cells into these eight columns; ID_Par stays empty. No column
            // is named "Sortvalue".
            dt.Columns.Add("Total*", System.Type.GetType("System.Double"));
            if (tableName != null)
                dt.TableName = tableName;
            for (int i = 0; i < rows.Count; i++)
            {
                System.Data.DataRow newRow = dt.NewRow();
                var cols = rows[i].Split('\t');
                // ID column gets a value based on the index
                newRow[0] = Convert.ToInt32(i.ToString()); // ID / Index
                newRow[2] = cols[0]; // ParameterName
                newRow[3] = cols[1]; // ParameterGUID
                newRow[4] = cols[2]; // Value
                newRow[5] = cols[3]; // Group
                newRow[6] = cols[4]; // Type  
                newRow[7] = Convert.ToDouble(cols[5]); // Total
                dt.Rows.Add(newRow);
            }
            // dt is replaced by what SortAsDT returns for the Total* column, and the loop below
            // rewrites column 0 so the indexes follow that row order.
            dt = dt.SortAsDT("Total*");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dt.Rows[i][0] = i;
            }
            return dt;
        }

        private static List<string> getParameterArrayForDataTable(bool showShared, Element e, List<string> filterByType, List<string> filterByParGroup,
                                                       string name)
        {
            List<string> retList = new List<string>();
            foreach (Parameter par in e.Parameters)
            {
                if (par == null) { continue; }
                // When showShared is true only shared parameters pass; when it is false, shared
                // and non-shared parameters both pass.
                if (!par.IsShared && showShared) { continue; }
                // A null filter list disables that filter, and entries are compared with enum
                // names such as "Length" or "PG_GEOMETRY".
                if (filterByType != null)
                {
                    string pType = par.Definition.ParameterType.ToString();
                    if (!filterByType.Contains(pType)) { continue; }
                }
                if (filterByParGroup != null)
                {
                    string pParGroup = par.Definition.ParameterGroup.ToString();
                    if (!filterByParGroup.Contains(pParGroup)) { continue; }
                }
                if (name != null) { if (par.Definition.Name != name) { continue; } }
                StringBuilder b = new StringBuilder();
                b.AppendFormat("{0}\t", par.Definition.Name); // ParameterName
                // The GUID is read only for shared parameters; others get an empty field so the
                // field count stays fixed.
                b.AppendFormat("{0}\t", par.IsShared ? par.GUID.ToString() : string.Empty);
                // The total stays 0 for ElementId, String and None parameters. Doubles contribute
                // the internal-unit value from AsDouble and integers their raw number, so a
                // checked Yes/No gives "int:Ja" with a total of 1.
                double dTotal = 0;
                switch (par.StorageType)
                {
                    case StorageType.Double:
                        b.AppendFormat("{0}\t", par.AsValueString());
                        dTotal = par.AsDouble();
                        break;
                    case StorageType.ElementId:
                        // This case appends "EL:", then the element name and a tab, so the value
                        // is one field as in the "int:" and "string:" cases.
                        b.Append("EL:");
                        // Copies the id by its integer, and an id that resolves to no element is
                        // written as "unknown!".
                        ElementId anotherId = new ElementId(par.AsElementId().IntegerValue);
                        Element anotherEl = e.Document.GetElement(anotherId);
                        b.Append((anotherEl != null) ? anotherEl.Name + "\t" : "unknown!\t");
                        break;
                    case StorageType.Integer:
                        object val = getParameterValue(par, e.Document);
                        string sValue = (val == null) ? string.Empty : val.ToString();
                        b.AppendFormat("int:{0}\t", sValue);
                        dTotal = par.AsInteger();
                        break;
                    case StorageType.String:
                        b.AppendFormat("string:{0}\t", par.AsString());
                        break;
                    case StorageType.None:
                        b.AppendFormat("no type:{0}\t", par.AsValueString());
                        break;

                }
                b.AppendFormat("{0}\t", par.Definition.ParameterGroup);
                b.AppendFormat("{0}\t", par.Definition.ParameterType);
                // dTotal is the last field and the sort key used by getParameterDataTable.
                b.AppendFormat("{0}\t", dTotal);
                retList.Add(b.ToString());
            }
            return retList;
        }

        internal static void setMapping(Dictionary<string, List<string>> mapping)
        {
            _mapping = mapping;
            // Keeps only the first candidate of each list and flips the pair, so {"Width": ["B",
            // "Breite"]} gives {"B": "Width"}. An empty list makes First throw, and two keys
            // sharing a first name make the final ToDictionary throw.
            _mappingChosenNames = _mapping.Select(a => new KeyValuePair<string, string>(a.Key, a.Value.First()))
                                          .ToDictionary(a => a.Key, a => a.Value)
                                          .Select(a => new KeyValuePair<string, string>(a.Value, a.Key))
                                          .ToDictionary(a => a.Key, a => a.Value);
        }

        internal static string getMappedParameterValueByChosenName(Element el, string chosenName)
        {
            string val = string.Empty;
            // Resolves a chosen parameter name back to its variable, then searches all of that
            // variable's candidates. With the mapping above, "B" leads to "Width" and tries "B"
            // then "Breite"; unknown names give an empty string.
            if (_mappingChosenNames.ContainsKey(chosenName))
            { val = _mappingChosenNames[chosenName]; }
            else
            {
                return string.Empty;
            }
            return getMappedParameterValue(el, val);
        }
        internal static string getMappedParameterValue(Element el, string calcVarName)
        {
            // Returns the first candidate whose value is not blank, and integers such as 0 become
            // "0", which counts as a value. Blank names, unknown variables and all-blank
            // candidates give an empty string.
            if (string.IsNullOrWhiteSpace(calcVarName)) { return string.Empty; }
            if (_mapping.ContainsKey(calcVarName))
            {
                foreach (var paramName in _mapping[calcVarName])
                {
                    string paramValue = getParameterValueAsString(el, paramName);
                    if (!string.IsNullOrWhiteSpace(paramValue))
                    {
                        return paramValue;
                    }
                }
                return string.Empty;
            }
            else { return string.Empty; }
        }
    }
}
