/*
 * Builds the lists of MethodItem entries that describe calculation and plumbing methods, filtered
 * by system type, where a null type includes both the pipe and the duct entries. Every list method
 * first replaces the shared static calcMethodList with a new list, lets its helpers append one
 * item per method, and returns that list, so a list returned earlier is not changed by a later
 * call. The hard-coded lists pass literal ids, resource keys and parameter settings to one helper.
 * The spreadsheet list reads method ids from the method descriptions and builds each item from a
 * matching simple or extended thickness table, translating the table values and merging values
 * from follow-up tables.
 */
using Autodesk.Revit.DB;
using MelteTia.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelteTia.Data.Product;

// A part of MethodManager class that creates lists of methods
namespace MelteTia
{
    internal sealed partial class MethodManager 
    {
        // The final sorted list of calculation methods (created while reading the file)
        private static List<MethodItem> calcMethodList;

        /// <summary>
        /// With p null the items come out in block order: four pipe items, then three duct items,
        /// then ten more pipe items, 17 in all; Pipes gives 14 and Ducts gives 3.
        /// </summary>
        internal static List<MethodItem> ListOfCalculationMethodsForPIDsys(SystemType? p)
        {
            // The helper appends to this field, so it must be reset first; otherwise the returned
            // list would also hold the items of the previous call.
            calcMethodList = new List<MethodItem>();

            if (p == null || p == SystemType.Pipes)
            {
                // сопротивление по местным потерям
                // ξ΄
                create_calculation_methods_lists("localHeadLoss", 1, "localResistance", "localResistanceGeometryAndValue", "localResistanceGeometry", "sysType,fluidType,dimNumber", "SysType,FluidType,Dn", "parameterDefaultA", "parameterEnumA");

                // Lm гиравлический сопротивление по длине
                // Re
                create_calculation_methods_lists("Reynolds", 1, "Reynolds", "ReynoldsSource", "ReynoldsDifAcc", "sysType,fluidType,dimNumber", "SysType,FluidType,Dn", "parameterDefaultA", "parameterEnumA");

                // LambdaDarcy
                create_calculation_methods_lists("frictionFactorLambdaDarcy", 1, "frictionFactorLambdaDarcy", "frictionFactorLambdaDarcySource", "frictionFactorLambdaDarcyDifAcc", "sysType,fluidType,dimNumber", "SysType,FluidType,Dn", "parameterDefaultA", "parameterEnumA");

                // frictionFactor
                create_calculation_methods_lists("frictionFactor", 1, "frictionFactor", "frictionFactorSource", "frictionFactorDifAcc", "sysType,fluidType,dimNumber", "SysType,FluidType,Dn", "parameterDefaultA", "parameterEnumA");
            }

            // Duct items pass flag 0, so they start unselected. The first call passes the optional
            // second parameter set, which gives its item two parameters; the other two pass
            // "angle" as their only label.
            if (p == null || p == SystemType.Ducts)
            {
                // Потери напора по длине - для воздуховодов через таблицы сопоставления
                // headlossGradient
                create_calculation_methods_lists("headLossDuct", 0, "headLossDuctFA_ductType_height_width", "headLossDuctD_ductType_diameter", "headLossDuctBROad_ductType_height_width", "SpecHeadLoss", "SysType,FluidType,Dn", "reduction", "bendCfg", "angle", "parameterFormatC", "parameterDefaultC", "parameterEnumC");

                // сопротивление по местным потерям
                // ξΔp
                create_calculation_methods_lists("localHeadLossDuct", 0, "localHeadLossDuct", "localHeadLossDuct_difAcc", "localHeadLossDuct_geomP", "angle", "parameterFormatC", "parameterDefaultC", "parameterEnumC");

                // ξΔp
                create_calculation_methods_lists("staticPreasureDrop_duct", 0, "staticPreasureDrop_duct", "staticPreasureDrop_difAcc", "staticPreasureDrop_geomP", "angle", "parameterFormatC", "parameterDefaultC", "parameterEnumC");
            }

            // This second pipe block runs after the duct block, so with p null its items follow
            // the duct items.
            if (p == null || p == SystemType.Pipes)
            {
                // headlossGradient
                create_calculation_methods_lists("headLoss", 1, "headLoss", "headLossSource", "specHeadloss", "sysType,fluidType,dimNumber", "SysType,FluidType,Dn", "headLoss", "headLossSource");

                // ChezyCoefficient, коэффициент Шези
                create_calculation_methods_lists("ChezyCoefficientCCheggVer", 1, "ChezyCoefficientCCheggVer", "ChezyCoefficientCCheggVerSource", "ChezyCoefficientCCheggVerDifAcc", "sysType,fluidType,dimNumber", "SysType,FluidType,Dn", "headLoss", "headLossSource");

                // These calls pass string.Empty as the label, and it still goes through
                // Localization.TR; their titles are not empty, so no fallback title is built.
                create_calculation_methods_lists("calculationMethod7", 1, "calculationMethod7Name", "calculationMethod7Title", "calculationMethod7Summary", string.Empty, "sysNumber", "parameterDefaultA", "parameterEnumA");
                create_calculation_methods_lists("calculationMethod8", 1, "calculationMethod8Name", "calculationMethod8Title", "calculationMethod8Summary", string.Empty, "sysNumber", "parameterDefaultA", "parameterEnumA");
                create_calculation_methods_lists("calculationMethod9", 1, "calculationMethod9Name", "calculationMethod9Title", "calculationMethod9Summary", string.Empty, "sysNumber", "parameterDefaultA", "parameterEnumA");
                create_calculation_methods_lists("calculationMethod10", 1, "calculationMethod10Name", "calculationMethod10Title", "calculationMethod10Summary", string.Empty, "sysNumber", "parameterDefaultA", "parameterEnumA");
                create_calculation_methods_lists("calculationMethod11", 1, "calculationMethod11Name", "calculationMethod11Title", "calculationMethod11Summary", "parameterLabelB", "SysType,FluidType,Dn", "parameterDefaultB", "parameterEnumB");
                create_calculation_methods_lists("calculationMethod12", 1, "calculationMethod12Name", "calculationMethod12Title", "calculationMethod12Summary", "sysType,fluidType,dimNumber", "SysType,FluidType,Dn", "parameterDefaultB", "parameterEnumB");
                create_calculation_methods_lists("calculationMethod13", 1, "calculationMethod13Name", "calculationMethod13Title", "calculationMethod13Summary", "sysType,fluidType,dimNumber", "SysType,FluidType,Dn", "parameterDefaultB", "parameterEnumB");
                create_calculation_methods_lists("calculationMethod14", 1, "calculationMethod14Name", "calculationMethod14Title", "calculationMethod14Summary", "sysType,fluidType,dimNumber", "SysType,FluidType,Dn", "parameterDefaultB", "parameterEnumB");
            }

            return calcMethodList;
        }

        /// <summary>
        /// Pipe items here pass an empty title, so the helper builds one from name and id, e.g.
        /// "Pressure" becomes "PressureId:(Pressure)". Pipes gives 4 items, Ducts 7, null 11.
        /// </summary>
        internal static List<MethodItem> ListOfPlumbingMethodsForPIDsys(SystemType? p)
        {
            // Reset for the same reason as in the calculation list: the helper appends to this
            // shared field.
            calcMethodList = new List<MethodItem>();

            if (p == null || p == SystemType.Pipes)
            {
                // Харатеристика системы
                create_calculation_methods_lists("systemCharString", 1, "systemCharString", string.Empty, "systemCharStringQ_sysNumber", string.Empty, "sysNumber", "parameterDefaultA", "parameterEnumA");

                // Теплоносители
                create_calculation_methods_lists("SysStatCalculationAutotimeLag", 1, "SysStatCalculationAutotimeLag", string.Empty, "SysStatCalculationLowPitch", string.Empty, "sysNumber", "parameterDefaultA", "parameterEnumA");
                create_calculation_methods_lists("SysHydroCalculationAutotimeLag", 1, "SysHydroCalculationAutotimeLag", string.Empty, "SysHydroCalculationTargetPressureAutotimeLag", string.Empty, "sysNumber", "parameterDefaultA", "parameterEnumA");

                // Давление
                create_calculation_methods_lists("Pressure", 1, "Pressure", string.Empty, "Pressure_setFlow,flowManual,volumeFlow", string.Empty, "sysNumber", "parameterDefaultA", "parameterEnumA");
            }

            if (p == null || p == SystemType.Ducts)
            {
                // Every duct plumbing item uses flag 0 and one parameter set, so it is unselected
                // and has one parameter.
                create_calculation_methods_lists("plumbingMethod1", 0, "plumbingMethod1Name", string.Empty, "plumbingMethod1Summary", "parameterLabelD", "parameterFormatD", "parameterDefaultD", "parameterEnumD");
                create_calculation_methods_lists("plumbingMethod2", 0, "plumbingMethod2Name", string.Empty, "plumbingMethod2Summary", "parameterLabelD", "parameterFormatD", "parameterDefaultD", "parameterEnumD");
                create_calculation_methods_lists("plumbingMethod3", 0, "plumbingMethod3Name", string.Empty, "plumbingMethod3Summary", "parameterLabelD", "parameterFormatD", "parameterDefaultD", "parameterEnumD");
                create_calculation_methods_lists("plumbingMethod4", 0, "plumbingMethod4Name", string.Empty, "plumbingMethod4Summary", "parameterLabelD", "parameterFormatD", "parameterDefaultD", "parameterEnumD");
                // This call gives one parameter, so its item has one parameter, like its
                // neighbours.
                create_calculation_methods_lists("plumbingMethod5", 0, "plumbingMethod5Name", string.Empty, "plumbingMethod5Summary", "parameterLabelD", "parameterFormatD", "parameterDefaultD", "parameterEnumD");
                create_calculation_methods_lists("plumbingMethod6", 0, "plumbingMethod6Name", string.Empty, "plumbingMethod6Summary", "parameterLabelD", "parameterFormatD", "parameterDefaultD", "parameterEnumD");
                create_calculation_methods_lists("plumbingMethod7", 0, "plumbingMethod7Name", string.Empty, "plumbingMethod7Summary", "parameterLabelD", "parameterFormatD", "parameterDefaultD", "parameterEnumD");
            }

            return calcMethodList;
        }

        /// <summary>
        /// Appends one item to calcMethodList, which a list method must already have set; before
        /// any list method runs, the field is still null. Only parameterLabel2 decides whether the
        /// item gets one or two parameters; the other second-set values are copied as given, null
        /// when omitted.
        /// </summary>
        private static void create_calculation_methods_lists(string methodId, int flag, string methodName, string methodTitle, string methodSummary, string parameterLabel1, string parameterFormat1, string parameterDefault1, string parameterEnum1, string parameterLabel2 = null, string parameterFormat2 = null, string parameterDefault2 = null, string parameterEnum2 = null)
        {
            // Only an empty string triggers the fallback; a null title stays null, because string
            // == compares values and null is not equal to "".
            if (methodTitle == string.Empty)
            {
                // For id "systemCharString" and the same name this gives
                // "systemCharStringId:(systemCharString)".
                methodTitle = methodName + "Id:(" + methodId + ")";
            }

            MethodItem mi = new MethodItem() { Id = methodId, Name = methodName, ScreenTitle = methodTitle, ScreenDescription = methodSummary };

            if (parameterLabel2 == null)
            {
                // Only labels are translated; enums, formats and defaults are stored exactly as
                // passed.
                parameterLabel1 = Localization.TR(parameterLabel1, null);
                mi.ParameterLabels = new string[] { parameterLabel1 };
                mi.ParameterEnum = new string[] { parameterEnum1 };
                mi.ParameterFormats = new string[] { parameterFormat1 };
                mi.ParameterDefault = new string[] { parameterDefault1 };
            }
            else
            {
                parameterLabel1 = Localization.TR(parameterLabel1, null);
                parameterLabel2 = Localization.TR(parameterLabel2, null);
                mi.ParameterLabels = new string[] { parameterLabel1, parameterLabel2 };
                mi.ParameterEnum = new string[] { parameterEnum1, parameterEnum2 };
                mi.ParameterFormats = new string[] { parameterFormat1, parameterFormat2 };
                mi.ParameterDefault = new string[] { parameterDefault1, parameterDefault2 };
            }

            // flag 1 gives Select true and MethodType 1; flag 0 gives false and 0.
            mi.Select = (flag == 1);
            mi.MethodType = flag;

            calcMethodList.Add(mi);
        }

        /// <summary>
        /// Unlike the hard-coded lists, the items here come from the method descriptions and the
        /// thickness tables in the settings.
        /// </summary>
        internal static List<MethodItem> ListOfCalculationMethodsFromSpreadsheetForPIDsys(SystemType? p)
        {
            calcMethodList = new List<MethodItem>();

            // List<string>.Sort uses the default culture-aware string comparison, so the items are
            // added in that order of id.
            List<string> methodIds = Globals.MethodDescriptions().nameMap.Keys.ToList();
            methodIds.Sort();

            foreach (string methodId in methodIds)
            {
                MethodItemDescription mmid = Globals.MethodDescriptions().nameMap[methodId];

                // With p null every description passes; otherwise only descriptions whose System
                // equals p.
                if (p != null && p != mmid.System)
                {
                    continue;
                }

                // In "SimpleTables" mode every method goes to the simple-table builder without
                // this lookup; in any other mode the simple tables are tried first, then the
                // extended ones. ToDictionary throws if two tables share an Id.
                if (Globals.Settings().RegionGUIMode != "SimpleTables")
                {
                    Dictionary<string, ThicknessTable> tables = Globals.Settings().ThicknessSelectionTables.ToDictionary(t => t.Id);
                    Dictionary<string, ThicknessTableEx> tablesEx = Globals.Settings().ThicknessSelectionTablesEx.ToDictionary(t => t.Id);

                    // CountMatchingKeys is only used as a test here: a count above zero means some
                    // key matches the id.
                    bool inTables = MethodItem.CountMatchingKeys(tables.Keys, methodId) > 0;
                    bool inTablesEx = MethodItem.CountMatchingKeys(tablesEx.Keys, methodId) > 0;

                    if (inTables)
                    {
                        create_calculation_methods_lists_from_spreadsheet_1(methodId);
                    }
                    else if (inTablesEx)
                    {
                        create_calculation_methods_lists_from_spreadsheet_2(methodId);
                    }
                    else
                    {
                        // Thrown when neither table set matches; it ends the loop, so methods
                        // later in the sorted order get no item.
                        throw new Exception("Method name not found in namemap: " + methodId);
                    }
                }
                else
                {
                    create_calculation_methods_lists_from_spreadsheet_1(methodId);
                }
            }

            return calcMethodList;
        }

        // Creation of a method item from a simple table (one or two comboboxes)
        private static void create_calculation_methods_lists_from_spreadsheet_1(string methodId, params object[] args)
        {
            Dictionary<string, ThicknessTable> tables = Globals.Settings().ThicknessSelectionTables.ToDictionary(t => t.Id);
            int flag;

            // A null key means no table matches; that throws, while a missing description further
            // down only skips the item.
            string tableKey = MethodItem.FindMatchingKey(tables.Keys, methodId, false);
            if (tableKey == null)
            {
                throw new Exception("No table for method '" + methodId + "'");
            }

            ThicknessTable tab = tables[tableKey];

            // For a text x axis an empty default falls back to the first string value, and every
            // value is translated with a leading "=" removed, e.g. "=steel" becomes "steel". The
            // results are written back into the table.
            if (!tab.xIsNumeric)
            {
                string defaultValue = tab.xDefaultValue;
                if (string.IsNullOrEmpty(defaultValue))
                {
                    // With an empty default and no string values, this index throws.
                    defaultValue = tab.xStringValues[0];
                }
                string a1 = Localization.TR(defaultValue, null);
                if (a1.StartsWith("="))
                {
                    a1 = a1.Substring(1);
                }
                tab.xDefaultValue = a1;

                for (int j = 0; j < tab.xStringValues.Length; j++)
                {
                    string a2 = Localization.TR(tab.xStringValues[j], null);
                    if (a2.StartsWith("="))
                    {
                        a2 = a2.Substring(1);
                    }
                    tab.xStringValues[j] = a2;
                }
            }

            // The y axis is handled only when it has a default; unlike x there is no fallback to
            // its first value.
            if (!tab.yIsNumeric && tab.yDefaultValue != null)
            {
                string a1 = Localization.TR(tab.yDefaultValue, null);
                if (a1.StartsWith("="))
                {
                    a1 = a1.Substring(1);
                }
                tab.yDefaultValue = a1;

                for (int j = 0; j < tab.yStringValues.Length; j++)
                {
                    string a2 = Localization.TR(tab.yStringValues[j], null);
                    if (a2.StartsWith("="))
                    {
                        a2 = a2.Substring(1);
                    }
                    tab.yStringValues[j] = a2;
                }
            }

            string methodName = tab.xName;
            // xName "frequencyDispersion" gives flag 1, "bessel" gives 2, any other name 0.
            flag = ("frequencyDispersion" == methodName ? 1 : ("bessel" == methodName ? 2 : 0));

            // Find
            Globals.MethodDescriptions().nameMap.TryGetValue(methodId, out MethodItemDescription mmid);

            // Without a description the method gets no item, and the table changes made above stay
            // in place.
            if (mmid == null)
            {
                return;
            }

            // Summary and description are joined with a line break into the screen text.
            MethodItem mi = new MethodItem() { Id = methodId, Name = mmid.Name, ScreenTitle = mmid.Title, ScreenDescription = mmid.Summary + Environment.NewLine + mmid.Description };

            mi.ParameterLabels = mmid.ParameterLabels;
            mi.ParameterFormats = mmid.ParameterFormats;

            // A nonzero flag uses only the y axis as a single parameter; otherwise one label takes
            // x, two labels take x and y, and any other count leaves the enum, default and numeric
            // arrays unassigned.
            if (flag != 0)
            {
                // Choices are joined with "|", e.g. {"a","b"} becomes "a|b".
                mi.ParameterEnum = new string[] { string.Join("|", tab.yStringValues) };
                mi.ParameterDefault = new string[] { tab.yDefaultValue };
                mi.ParameterIsNumeric = new bool[] { tab.yIsNumeric };
            }
            else if (mmid.ParameterLabels.Length == 1)
            {
                mi.ParameterEnum = new string[] { string.Join("|", tab.xStringValues) };
                mi.ParameterDefault = new string[] { tab.xDefaultValue };
                mi.ParameterIsNumeric = new bool[] { tab.xIsNumeric };
            }
            else if (mmid.ParameterLabels.Length == 2)
            {
                mi.ParameterEnum = new string[] { string.Join("|", tab.xStringValues), string.Join("|", tab.yStringValues) };
                mi.ParameterDefault = new string[] { tab.xDefaultValue, tab.yDefaultValue };
                mi.ParameterIsNumeric = new bool[] { tab.xIsNumeric, tab.yIsNumeric };
            }

            // Items with flag 1 or 2 start selected, with MethodType equal to the flag.
            mi.Select = (flag != 0);
            mi.MethodType = flag;

            calcMethodList.Add(mi);
        }

        // Creation of a method item from an extended table (several comboboxes, possibly several tables)
        private static void create_calculation_methods_lists_from_spreadsheet_2(string methodId, params object[] args)
        {
            int flag;
            Dictionary<string, ThicknessTableEx> tables = Globals.Settings().ThicknessSelectionTablesEx.ToDictionary(t => t.Id);

            string tableKey = MethodItem.FindMatchingKey(tables.Keys, methodId, false);
            if (tableKey == null)
            {
                throw new Exception("No table for method '" + methodId + "'");
            }

            ThicknessTableEx tab = tables[tableKey];

            // Translates and strips "=" in place for the six named columns; a column whose parName
            // is null is left untouched.
            setupFormulaOnATable("column1", tab);
            setupFormulaOnATable("column2", tab);
            setupFormulaOnATable("column3", tab);
            setupFormulaOnATable("column4", tab);
            setupFormulaOnATable("column5", tab);
            setupFormulaOnATable("column6", tab);

            // The parameter name of column1 decides the flag, in the same way as xName does for
            // simple tables.
            int nameIndex = tab.vArrayIndexMapByColumnHeader["column1"];
            string methodName = tab.parName[nameIndex];
            flag = ("frequencyDispersion" == methodName ? 1 : ("bessel" == methodName ? 2 : 0));

            // Find
            Globals.MethodDescriptions().nameMap.TryGetValue(methodId, out MethodItemDescription mmid);

            if (mmid == null)
            {
                return;
            }

            MethodItem mi = new MethodItem() { Id = methodId, Name = mmid.Name, ScreenTitle = mmid.Title, ScreenDescription = mmid.Summary + Environment.NewLine + mmid.Description };

            // parOrderInDialog lists column headers separated by "/", e.g. "column2/column1" gives
            // ["column2","column1"]. Labels and formats are copied only in this branch.
            if (!string.IsNullOrWhiteSpace(tab.parOrderInDialog))
            {
                string[] parameterOrder = tab.parOrderInDialog.Split(new char[] { '/' });
                string[] parameterNames = parameterOrder.Select(x => parameterDialogName(tab, x)).ToArray();
                mi.ParameterOrder = parameterOrder;
                mi.ParameterDialogNames = parameterNames;
                mi.ParameterLabels = mmid.ParameterLabels;
                mi.ParameterFormats = mmid.ParameterFormats;
            }

            // n comes from the description's label count; with n zero no enum, default or numeric
            // array is assigned here.
            int n = mmid.ParameterLabels.Length;

            if (n > 0)
            {
                List<string> cb_items = new List<string>();
                List<string> parameterDefaultValue = new List<string>();
                List<bool> parameterIsNumeric = new List<bool>();

                // The merge step reads mi.ParameterOrder for each of the n slots, so it relies on
                // the order set above.
                create_calculation_methods_lists_from_spreadsheet(tab, mi, n, cb_items, parameterDefaultValue, parameterIsNumeric);

                // Follow-up tables are found by appending letters to the id, and the loop stops at
                // the first missing one: with tables "m", "mB" and "mC" but no "mD", three tables
                // are merged. These follow-up tables do not go through setupFormulaOnATable here,
                // so their values are merged untranslated.
                if (tables.ContainsKey(methodId + "B"))
                {
                    string tableCharSet = "BCDEFGHIJKLMNOPQRSTUVWXYZ";   // Разрешить до 25 таблиц на метод, пока что достаточно

                    // j starts at 0, so the first letter read here is "B", the table found by the
                    // check above.
                    for (int j = 0; j < tableCharSet.Length; j++)
                    {
                        char tableId = tableCharSet[j];
                        string methodIdExtended = methodId + tableId;
                        if (!tables.ContainsKey(methodIdExtended))
                        {
                            break;
                        }
                        create_calculation_methods_lists_from_spreadsheet(tables[methodIdExtended], mi, n, cb_items, parameterDefaultValue, parameterIsNumeric);
                    }
                }

                // The lists now hold one merged "|"-joined string per parameter slot.
                mi.ParameterEnum = cb_items.ToArray();
                mi.ParameterDefault = parameterDefaultValue.ToArray();
                mi.ParameterIsNumeric = parameterIsNumeric.ToArray();
            }

            mi.Select = (flag != 0);
            mi.MethodType = flag;

            calcMethodList.Add(mi);
        }

        /// <summary>
        /// For each of the first n entries of ParameterOrder, the first table fills slot i and each
        /// later table merges its values into that slot. New values are added only if not already
        /// present by exact string, the merged list is sorted, and it is reversed when the first
        /// two existing values were descending.
        /// </summary>
        private static void create_calculation_methods_lists_from_spreadsheet(ThicknessTableEx tab, MethodItem mi, int n, List<string> cbItems, List<string> parameterDefaultValue, List<bool> parameterIsNumeric)
        {
            for (int i = 0; i < n; i++)
            {
                string name = mi.ParameterOrder[i];
                int nameIndex = tab.vArrayIndexMapByColumnHeader[name];
                // The slot does not exist yet only while the first table is processed.
                if (cbItems.Count < i + 1)
                {
                    cbItems.Add(string.Join("|", tab.parStringValues[nameIndex]));
                    parameterDefaultValue.Add(tab.parDefaultValue[nameIndex]);
                    parameterIsNumeric.Add(tab.parIsNumeric[nameIndex]);
                }
                else
                {
                    string[] s1 = cbItems[i].Split(new char[] { '|' });
                    string[] s2 = tab.parStringValues[nameIndex];
                    List<string> a1 = new List<string>();
                    a1.AddRange(s1);
                    foreach (var m in s2)
                    {
                        if (!a1.Contains(m))
                        {
                            a1.Add(m);
                        }
                    }
                    // Whether to sort as text or as numbers follows the current table's
                    // parIsNumeric for this column.
                    if (!tab.parIsNumeric[nameIndex])
                    {
                        a1.Sort();
                        // The direction comes from the existing first two values under the same
                        // culture-aware comparison that Sort uses.
                        if (s1.Length > 1 && s1[0].CompareTo(s1[1]) > 0)
                        {
                            a1.Reverse();
                        }
                    }
                    else
                    {
                        // Numbers are parsed with the invariant culture, so "2.5" parses while
                        // "2,5" throws FormatException.
                        List<double> a2 = new List<double>();
                        for (int j = 0; j < a1.Count; j++)
                        {
                            a2.Add(Convert.ToDouble(a1[j], CultureInfo.InvariantCulture));
                        }

                        bool isReverse = false;
                        // Example: existing "3|2" and new {"1"} give [3,2,1], which is descending
                        // because 3 > 2; sorting gives [1,2,3] and reversing gives "3|2|1".
                        if (s1.Length > 1 && a2[0].CompareTo(a2[1]) > 0)
                        {
                            isReverse = true;
                        }

                        // Duplicates are removed only by exact string before parsing, so "1" and
                        // "1.0" both stay as separate values.
                        a2.Sort();
                        if (isReverse)
                        {
                            a2.Reverse();
                        }

                        List<string> a3 = new List<string>();
                        for (int j = 0; j < a1.Count; j++)
                        {
                            // Writing the numbers back normalizes their text, e.g. "2.50" becomes
                            // "2.5".
                            a3.Add(Convert.ToString(a2[j], CultureInfo.InvariantCulture));
                        }
                        a1 = a3;
                    }
                    cbItems[i] = string.Join("|", a1);
                }
            }
        }

        // Setup formula on a table.
        // Translate string values and the default value and strip a leading "=" from them
        private static void setupFormulaOnATable(string columnName, ThicknessTableEx tabx)
        {
            // Looks up the column's index by header and edits that column's values in the table
            // itself.
            int n = tabx.vArrayIndexMapByColumnHeader[columnName];

            // A column with no parameter name is skipped.
            if (tabx.parName[n] == null) return;

            // Numeric columns are left unchanged; text values and the default are translated and a
            // leading "=" is removed, e.g. "=a" becomes "a".
            if (!tabx.parIsNumeric[n])
            {
                for (int j = 0; j < tabx.parStringValues[n].Length; j++)
                {
                    string a1 = Localization.TR(tabx.parStringValues[n][j], null);
                    if (a1.StartsWith("="))
                    {
                        a1 = a1.Substring(1);
                    }
                    tabx.parStringValues[n][j] = a1;
                }

                string a2 = Localization.TR(tabx.parDefaultValue[n], null);
                if (a2.StartsWith("="))
                {
                    a2 = a2.Substring(1);
                }
                tabx.parDefaultValue[n] = a2;
            }
        }

        // Find an item in list of descriptions only by Method ID
        private static MethodItemDescription listItemDescription(string methodId, string descriptionLang)
        {
            // Looks for the requested language first, then "default", then "uiOrDefault"; each
            // pass returns the first match in settings order.
            MethodItemDescription mmd = null;
            foreach (MethodItemDescription m in Globals.Settings().CalcMethodsDescriptions)
            {
                if (m.Lang == descriptionLang && m.Id == methodId) { mmd = m; break; }
            }
            // If not found, can check other language
            if (mmd == null)
            {
                foreach (MethodItemDescription m in Globals.Settings().CalcMethodsDescriptions)
                {
                    if (m.Lang == "default" && m.Id == methodId) { mmd = m; break; }
                }
            }
            // If not found, can check other language
            if (mmd == null)
            {
                foreach (MethodItemDescription m in Globals.Settings().CalcMethodsDescriptions)
                {
                    if (m.Lang == "uiOrDefault" && m.Id == methodId) { mmd = m; break; }
                }
            }
            // Null when no pass finds the id.
            return mmd;
        }
    }
}
