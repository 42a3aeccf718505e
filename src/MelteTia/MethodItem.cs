/*
 * Models one calculation method: a caption, parameter text, per-parameter metadata and a
 * FormulaHandler bound to a thickness lookup table. Create looks up a template by mClassName in
 * u.MethodData().methodItems, copies it, writes the arguments into parValue and rebuilds the
 * caption and parameter text from them. Parse and ToArgumentString convert between that object and
 * a "name;arg;arg" string. InitializeFormula binds formula to CalculateByExactMatch or
 * CalculateByRange for a ThicknessTable, or to CalculateEx for a ThicknessTableEx, and Calculate
 * calls through it. CalculateEx expands multi-valued arguments, then narrows the ThicknessTableEx
 * rows by filtering or by a height-range walk, and reports failures through argsErrorMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Data;
using System.Globalization;
using MelteTia.Data;

namespace MelteTia {

    sealed partial class MethodItem {

        private string caption;
        /// <summary>
        /// Key for the template lookup in Create; also compared with table Ids, either exactly or
        /// as a prefix, in FindThicknessTable, FindThicknessTableEx and GetAllowedProducts.
        /// </summary>
        public string mClassName;
        public string bipClassName;
        public string bIPtemplate;
        private string strFormula;
        public string strFormulaVar;
        public string[] parName;
        public bool boolUseLookUpTable;
        public int aType;
        /// <summary>
        /// Each entry's ToString() is a '|'-separated option list; a non-numeric parameter's
        /// argument is an index into this list.
        /// </summary>
        public object[] parVar;
        public string[] parCaption;
        /// <summary>
        /// Current parameter values. Create gives each copy its own parValue array, while the other
        /// par* arrays stay shared with the template.
        /// </summary>
        public string[] parValue;
        public string[] parOriginalColumn;
        public string[] parUnit;
        /// <summary>
        /// Decides how an argument is read in BuildCaption, BuildParameterText and
        /// ToArgumentString; it overrides whatever the double.TryParse test on the first option
        /// suggests.
        /// </summary>
        public bool[] parIsNumeric;
        /// <summary>
        /// Set by InitializeFormula, or copied from the template in Create; Calculate returns
        /// u.NoFormula while it is null.
        /// </summary>
        internal FormulaHandler formula;
        internal ThicknessTable parTable;
        /// <summary>
        /// When set, this table is the one GetParameterNames, GetTemplateText and all the
        /// CalculateEx helpers read.
        /// </summary>
        internal ThicknessTableEx parTableEx;
        private CultureInfo cultInvariant = CultureInfo.InvariantCulture;
        /// <summary>
        /// Initialized to true, which selects the branches that map non-numeric arguments through
        /// the parVar options instead of storing the raw argument.
        /// </summary>
        private static bool IncludeMultipleParInFormulaVar = true;

        public string Caption() {
            return caption;
        }

        internal void Caption(string value) {
            caption = value;
        }

        public string Formula() {
            return strFormula;
        }

        internal void Formula(string value) {
            strFormula = value;
        }

        /// <summary>
        /// Returns a copy of the template whose mClassName equals v, with parValue, caption and
        /// formula text filled from args, or null after showing a message box when no template
        /// matches; callers must handle null.
        /// </summary>
        internal static MethodItem Create(string v, object[] args) {

            MethodItem m;
            // The dictionary is rebuilt on each call, and ToDictionary throws if two templates
            // share an mClassName.
            if (!u.MethodData().methodItems.ToDictionary((MethodItem x) => x.mClassName).TryGetValue(v, out m)) {
                m = null;
            }

            if (m == null) {
                MessageBox.Show(dr.bbs(279871489) + v);
                return null;
            }

            MethodItem cs = new MethodItem {
                mClassName = m.mClassName,
                strFormulaVar = m.strFormulaVar,
                bipClassName = m.bipClassName
            };

            cs.Caption(m.Caption());
            cs.bIPtemplate = m.bIPtemplate;
            cs.Formula(m.Formula());
            cs.boolUseLookUpTable = m.boolUseLookUpTable;
            cs.aType = m.aType;
            cs.parTable = m.parTable;
            cs.parTableEx = m.parTableEx;
            cs.formula = m.formula;

            // These arrays are assigned by reference, so changing an element on the copy also
            // changes the template.
            cs.parCaption = m.parCaption;
            cs.parName = m.parName;
            cs.parVar = m.parVar;
            cs.parIsNumeric = m.parIsNumeric;
            cs.parOriginalColumn = m.parOriginalColumn;
            // Only parValue is copied element by element, because BuildCaption and
            // BuildParameterText write into it; a null or empty template array leaves cs.parValue
            // null.
            if (!(m.parValue == null) && !(m.parValue.Length == 0)) {
                cs.parValue = new string[m.parValue.Length];
                for (int i = 0; i < m.parValue.Length; i++) {
                    cs.parValue[i] = m.parValue[i];
                }
            }
            // BuildCaption fills parValue before the caption is set; BuildParameterText then
            // resolves the same arguments again for the formula text.
            cs.Caption(BuildCaption(cs, args));
            cs.Formula(BuildParameterText(cs, args));
            return cs;

        }

        /// <summary>
        /// Starts from strFormulaVar and appends one segment built from the arguments. The segment
        /// is a leading string, then each parCaption used as a format string for its value, each
        /// followed by a separator, then a closing string. Nothing is appended when args is empty,
        /// parCaption is null, or the first caption equals the dr.bbs(279871580) string.
        /// </summary>
        private static string BuildCaption(MethodItem item, object[] args) {
            string text = item.strFormulaVar;
            if (args.Length != 0 && item.parCaption != null && item.parCaption[0] != dr.bbs(279871580)) {
                if (!IncludeMultipleParInFormulaVar) {
                    string text2 = dr.bbs(279871561);
                    for (int num = 0; num < args.Length; num++) {
                        // This branch stores each argument as-is and requires args, parValue and
                        // parCaption to be the same length.
                        item.parValue[num] = (string)args[num];
                        text2 += string.Format(item.parCaption[num], item.parValue[num]);
                        text2 += dr.bbs(279897218);
                    }
                    // Strips trailing spaces and commas from the whole segment before the closing
                    // string is added.
                    text2 = text2.TrimEnd(new char[]{
                        ' ',
                        ','
                    });
                    text2 += dr.bbs(279881516);
                    text += text2;
                } else {
                    string text3 = dr.bbs(279871561);
                    for (int num2 = 0; num2 < args.Length; num2++) {
                        // Stops at the first null argument, or when there are more arguments than
                        // parameter names; later arguments are ignored.
                        if (args[num2] == null || num2 >= item.parName.Length) {
                            break;
                        }

                        string[] array = item.parVar[num2].ToString().Split(new char[]{
                            '|'
                        });
                        bool flag = false;
                        double num3;
                        // The parse test is immediately overridden by parIsNumeric below, so flag
                        // ends up equal to parIsNumeric[num2].
                        if (double.TryParse(array[0], out num3)) {
                            flag = true;
                        }

                        if (flag != item.parIsNumeric[num2]) {
                            flag = item.parIsNumeric[num2];
                        }

                        if (flag) {
                            item.parValue[num2] = (string)args[num2];
                        } else {
                            // A non-numeric parameter's argument must be an integer index into the
                            // options. For example, with parVar "red|green|blue" and argument "1",
                            // parValue becomes "green". Text that is not an Int16 makes
                            // Convert.ToInt16 throw, and an index outside the options throws on
                            // the array access.
                            short num4 = Convert.ToInt16((string)args[num2]);
                            item.parValue[num2] = array[num4];
                        }

                        text3 += string.Format(item.parCaption[num2], item.parValue[num2]);
                        text3 += dr.bbs(279897218);
                    }

                    text3 = text3.TrimEnd(new char[]{
                        ' ',
                        ','
                    });
                    text3 += dr.bbs(279881516);
                    text += text3;
                }
            }

            return text;
        }

        /// <summary>
        /// Builds the parameter text that Create stores as Formula. Each parameter contributes its
        /// parName formatted with dr.bbs(279871552), then its value formatted with the part of its
        /// caption after '=', then a separator; the segment is trimmed of trailing spaces and
        /// commas. The skip conditions are the same as in BuildCaption.
        /// </summary>
        private static string BuildParameterText(MethodItem item, object[] args) {
            string text = string.Empty;
            if (args.Length != 0 && item.parCaption != null && item.parCaption[0] != dr.bbs(279871580)) {
                if (!IncludeMultipleParInFormulaVar) {
                    string text2 = string.Empty;
                    for (int num = 0; num < args.Length; num++) {
                        item.parValue[num] = (string)args[num];
                        string[] array = item.parCaption[num].Split(new char[]{
                            '='
                        });
                        // For example, caption "Width = {0} mm" splits into "Width " and " {0}
                        // mm", and with value "20" this yields "20 mm". A caption with no '=' is
                        // used whole; one with two or more '=' characters also falls back to
                        // array[0].
                        string text3 = array.Length == 2 ? array[1] : array[0];
                        text2 += string.Format(dr.bbs(279871552), item.parName[num]);
                        text2 += string.Format(text3.Trim(), item.parValue[num]);
                        text2 += dr.bbs(279897218);
                    }

                    text2 = text2.TrimEnd(new char[]{
                        ' ',
                        ','
                    });
                    text += text2;
                } else {
                    string text4 = string.Empty;
                    for (int num2 = 0; num2 < args.Length; num2++) {
                        if (args[num2] == null || num2 >= item.parName.Length) {
                            break;
                        }

                        string[] array2 = item.parVar[num2].ToString().Split(new char[]{
                            '|'
                        });
                        bool flag = false;
                        double num3;
                        if (double.TryParse(array2[0], out num3)) {
                            flag = true;
                        }

                        if (flag != item.parIsNumeric[num2]) {
                            flag = item.parIsNumeric[num2];
                        }

                        string[] array3;
                        string text5;
                        if (flag) {
                            item.parValue[num2] = (string)args[num2];
                        } else {
                            // Same index lookup as in BuildCaption, so both methods leave the same
                            // values in parValue.
                            short num4 = Convert.ToInt16((string)args[num2]);
                            item.parValue[num2] = array2[num4];
                        }

                        array3 = item.parCaption[num2].Split(new char[]{
                            '='
                        });
                        text5 = (array3.Length == 2) ? array3[1] : array3[0];
                        text4 += string.Format(dr.bbs(279871552), item.parName[num2]);
                        text4 += string.Format(text5.Trim(), item.parValue[num2]);
                        text4 += dr.bbs(279897218);
                    }

                    text4 = text4.TrimEnd(new char[]{
                        ' ',
                        ','
                    });
                    text += text4;
                }
            }

            return text;
        }

        /// <summary>
        /// Inverse of ToArgumentString. The text before the first ';' is the class name and each
        /// later ';'-separated piece becomes one string argument; for example, "ABC;12;1" calls
        /// Create("ABC", {"12", "1"}). Text without ';' gets no arguments, while "ABC;" gets one
        /// empty-string argument.
        /// </summary>
        internal static MethodItem Parse(string text) {
            text = text.Trim();
            int pos = text.IndexOf(';');
            if (pos < 0) {
                return Create(text, Array.Empty<object>());
            }

            string name = text.Substring(0, pos);
            object[] args = text.Substring(pos + 1).Split(new char[]{
                ';'
            });
            return Create(name, args);
        }

        /// <summary>
        /// Writes mClassName followed by one ';'-prefixed entry per parValue. A numeric parameter
        /// writes its value; a non-numeric one writes the index of its value among the parVar
        /// options, so Parse and Create map it back. For example, parVar "red|green" with value
        /// "green" gives "ABC;1".
        /// </summary>
        internal string ToArgumentString() {
            StringBuilder sb = new StringBuilder();
            sb.Append(mClassName);
            if (parName != null && parName.Length != 0 && parName[0] != string.Empty) {
                sb.Append(';');
                for (int i = 0; i < parValue.Length; i++) {
                    string value = parValue[i];
                    if (!IncludeMultipleParInFormulaVar) {
                        sb.Append(value);
                    } else {
                        string[] options = parVar[i].ToString().Split(new char[]{
                            '|'
                        });
                        bool isNumeric = false;
                        double number;
                        if (double.TryParse(options[0], out number)) {
                            isNumeric = true;
                        }

                        if (isNumeric != parIsNumeric[i]) {
                            isNumeric = parIsNumeric[i];
                        }

                        int index = -1;
                        for (int j = 0; j < options.Length; j++) {
                            if (options[j] == value) {
                                index = j;
                                break;
                            }
                        }

                        // A value not found among the options is written as index 0, so it comes
                        // back from Parse as the first option.
                        if (index < 0) {
                            index = 0;
                        }

                        if (!isNumeric) {
                            sb.Append(index);
                        } else {
                            sb.Append(value);
                        }
                    }

                    sb.Append(';');
                }
            }

            // Trimming ';' drops the final separator, and also any trailing empty values; for
            // example, "ABC;5;;" becomes "ABC;5".
            return sb.ToString().Trim(new char[]{
                ';'
            });
        }

        /// <summary>
        /// Returns empty text when args is null. Otherwise it takes the third field of the first
        /// BIPtemplates entry accepted by IsTemplateFor for this name and parTableEx.Id, prefixed
        /// by a fixed string; with no match it starts from empty text. It then passes the text
        /// through a sequence of s.ReplaceToken calls using the thickness and the argument values.
        /// </summary>
        internal string GetTemplateText(DataRow row, string name, int thickness, object[] args) {
            if (args == null) {
                return string.Empty;
            }

            string tableId = parTableEx.Id;
            List<string> templates = u.TableData().BIPtemplates
                .Where(t => IsTemplateFor(t, name, tableId))
                .Select(t => t[2])
                .ToList<string>();
            string text = templates.Count == 0 ? string.Empty : dr.bbs(279888964) + templates[0];
            Dictionary<string, object> values = new Dictionary<string, object>();
            // Arguments are keyed by parameter name by position, so args must be at least as long
            // as the name list; null names are skipped, and a duplicate name makes Dictionary.Add
            // throw.
            string[] names = GetParameterNames();
            for (int i = 0; i < names.Length; i++) {
                if (names[i] != null) {
                    values.Add(names[i], args[i]);
                }
            }

            text = s.ReplaceToken(text, thickness, dr.bbs(279895641));
            text = s.ReplaceToken(text, thickness, dr.bbs(279895635));
            text = s.ReplaceToken(text, values, dr.bbs(279895518), dr.bbs(279871615));
            text = s.ReplaceToken(text, values, dr.bbs(279895458), dr.bbs(279871596));
            // When the first key is present it is replaced paired with two other keys in turn.
            // When only the combined key is present, its value is split on '/' and each part keeps
            // only the characters found in the dr.bbs(279871711) string. The first two non-empty
            // parts then stand in for the paired keys before the same replacement.
            if (values.ContainsKey(dr.bbs(279871644)) && text.Contains(dr.bbs(279895604))) {
                text = s.ReplaceToken(text, values, dr.bbs(279895604), new string[]{
                    dr.bbs(279871644),
                    dr.bbs(279871626)
                });
                text = s.ReplaceToken(text, values, dr.bbs(279895604), new string[]{
                    dr.bbs(279871644),
                    dr.bbs(279871675)
                });
            } else if (values.ContainsKey(dr.bbs(279871661)) && text.Contains(dr.bbs(279895604))) {
                string combined = values[dr.bbs(279871661)].ToString();
                List<string> numbers = new List<string>();
                foreach (string part in combined.Split(new char[]{
                    '/'
                })) {
                    string digits = string.Empty;
                    for (int k = 0; k < part.Length; k++) {
                        if (dr.bbs(279871711).Contains(part[k])) {
                            digits += part[k].ToString();
                        }
                    }

                    if (!string.IsNullOrEmpty(digits)) {
                        numbers.Add(digits);
                    }
                }

                // With fewer than two usable parts nothing is added or replaced, and the combined
                // key stays in values.
                if (numbers.Count >= 2) {
                    values.Add(dr.bbs(279871644), numbers[0]);
                    values.Add(dr.bbs(279871626), numbers[1]);
                    values.Remove(dr.bbs(279871661));
                    text = s.ReplaceToken(text, values, dr.bbs(279895604), new string[]{
                        dr.bbs(279871644),
                        dr.bbs(279871626)
                    });
                }
            }

            return text;
        }

        /// <summary>
        /// Calls the bound formula. Without a ThicknessTableEx, the height comes from args[1] when
        /// aType is 1, or args[2] when aType is 2; the cast requires a boxed int there. Otherwise
        /// the height is 0. Returns -1 for null args and u.NoFormula when nothing is bound.
        /// </summary>
        internal int Calculate(object[] args, ref object[] argsErrorMsg) {
            int height = parTableEx == null && args != null ? aType == 1 ? (int)args[1] : aType == 2 ? (int)args[2] : 0 : 0;
            argsErrorMsg = null;
            if (args == null) {
                return -1;
            }

            if (formula == null) {
                return u.NoFormula;
            }

            if (parTableEx == null) {
                // The ThicknessTable formulas read parValue, so arguments only reach them through
                // Create; CalculateEx gets args directly.
                return formula(height, parValue, ref argsErrorMsg);
            }

            return formula(height, args, ref argsErrorMsg);
        }

        /// <summary>
        /// Requires a ThicknessTableEx to be bound, otherwise parTableEx is null here.
        /// </summary>
        internal string[] GetParameterNames() {
            return parTableEx.parName;
        }

        /// <summary>
        /// Must run before Calculate. If neither kind of table is found for the class, formula
        /// keeps its previous value.
        /// </summary>
        internal void InitializeFormula(string parTableName) {
            if (boolUseLookUpTable) {
                InitializeRangeFormula(parTableName);
            } else {
                InitializeExactFormula(parTableName);
            }
        }

        /// <summary>
        /// A ThicknessTable is preferred; a ThicknessTableEx is used only when no ThicknessTable
        /// matches.
        /// </summary>
        private void InitializeExactFormula(string strBIPName) {
            ThicknessTable thicknessTable = FindThicknessTable(strBIPName);
            if (thicknessTable != null) {
                parTable = thicknessTable;
                formula = CalculateByExactMatch;
                return;
            }

            ThicknessTableEx thicknessTableEx = FindThicknessTableEx(strBIPName);
            if (thicknessTableEx != null) {
                parTableEx = thicknessTableEx;
                formula = CalculateEx;
                return;
            }
        }

        /// <summary>
        /// Same lookup order as InitializeExactFormula; only the ThicknessTable handler differs,
        /// because CalculateEx does its own range handling.
        /// </summary>
        private void InitializeRangeFormula(string strBIPName) {
            ThicknessTable thicknessTable = FindThicknessTable(strBIPName);
            if (thicknessTable != null) {
                parTable = thicknessTable;
                formula = CalculateByRange;
                return;
            }

            ThicknessTableEx thicknessTableEx = FindThicknessTableEx(strBIPName);
            if (thicknessTableEx != null) {
                parTableEx = thicknessTableEx;
                formula = CalculateEx;
                return;
            }
        }

        /// <summary>
        /// Reads the '|'-separated table ids listed for mParName. If mClassName is one of them, the
        /// table whose Id equals it is returned, and the last one wins if several do. Otherwise
        /// each listed id starting with mClassName is looked up in turn; the break only leaves the
        /// inner loop, so the last such id that has a table wins. For example, ids "AB1|AB2" with
        /// class "AB" give table "AB2" if it exists.
        /// </summary>
        private ThicknessTable FindThicknessTable(string mParName) {
            List<string> list = u.TableData().ThicknessTablesIdsByProduct[mParName].Split(new char[]{
                '|'
            }).ToList<string>();
            ThicknessTable result = null;
            if (list.Contains(mClassName)) {
                foreach (ThicknessTable thicknessTable in u.TableData().ThicknessSelectionTables) {
                    if (thicknessTable.Id == mClassName) {
                        result = thicknessTable;
                    }
                }
            } else {
                list = (from str in list
                        where StartsWithClassName(str)
                        select str).ToList<string>();
                foreach (string text in list) {
                    foreach (ThicknessTable thicknessTable2 in u.TableData().ThicknessSelectionTables) {
                        if (thicknessTable2.Id == text) {
                            result = thicknessTable2;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same selection rules as FindThicknessTable, applied to ThicknessSelectionTablesEx.
        /// </summary>
        private ThicknessTableEx FindThicknessTableEx(string mParName) {
            List<string> list = u.TableData().ThicknessTablesIdsByProduct[mParName].Split(new char[]{
                '|'
            }).ToList<string>();
            ThicknessTableEx result = null;
            if (list.Contains(mClassName)) {
                foreach (ThicknessTableEx thicknessTableEx in u.TableData().ThicknessSelectionTablesEx) {
                    if (thicknessTableEx.Id == mClassName) {
                        result = thicknessTableEx;
                    }
                }
            } else {
                list = (from str in list
                        where StartsWithClassNameEx(str)
                        select str).ToList<string>();
                foreach (string text in list) {
                    foreach (ThicknessTableEx thicknessTableEx2 in u.TableData().ThicknessSelectionTablesEx) {
                        if (thicknessTableEx2.Id == text) {
                            result = thicknessTableEx2;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Filters the keys in methodDict[mClassName] and merges them into allowedClassNames. A key
        /// is dropped when one of its suffixed class names, from methodDictInverted, has a table
        /// that does not list the current parameter values. The list passed in is extended in
        /// place; when it is null, the new list is returned.
        /// </summary>
        internal List<string> GetAllowedProducts(List<string> allowedClassNames) {
            List<string> list = u.MethodData().methodDict[mClassName];
            List<string> list2 = new List<string>();
            Dictionary<string, ThicknessTableEx> dictionary = u.TableData().ThicknessSelectionTablesEx.ToDictionary((ThicknessTableEx x) => x.Id);
            Dictionary<string, ThicknessTable> dictionary2 = u.TableData().ThicknessSelectionTables.ToDictionary((ThicknessTable x) => x.Id);
            foreach (string key in list) {
                bool flag = true;
                // GetMatchKind returns 2 only when mClassName itself is not a table Id but a
                // suffixed variant is; an exact Id skips the value checks and the key is kept.
                if (GetMatchKind(dictionary.Keys, mClassName) > 1) {
                    foreach (string text in u.MethodData().methodDictInverted[key]) {
                        if (text.StartsWith(mClassName) && text.Length != mClassName.Length) {
                            ThicknessTableEx thicknessTableEx = dictionary[text];
                            for (int i = 0; i < parName.Length; i++) {
                                string value = parValue[i];
                                string key2 = parOriginalColumn[i];
                                // Each parameter is checked against the table column named by
                                // parOriginalColumn; one value missing from that column's allowed
                                // strings rejects the key.
                                int num = thicknessTableEx.vArrayIndexMapByColumnHeader[key2];
                                if (!thicknessTableEx.parStringValues[num].Contains(value)) {
                                    flag = false;
                                    break;
                                }
                            }

                            if (!flag) {
                                break;
                            }
                        }
                    }

                    if (flag) {
                        list2.Add(key);
                    }
                } else if (GetMatchKind(dictionary2.Keys, mClassName) > 1) {
                    foreach (string text2 in u.MethodData().methodDictInverted[key]) {
                        if (text2.StartsWith(mClassName) && text2.Length != mClassName.Length) {
                            ThicknessTable thicknessTable = dictionary2[text2];
                            if (parName.Length != 0) {
                                string item2 = parValue[0];
                                // Plain tables check only the first parameter, against the x
                                // values when aType is 0 and the y values otherwise.
                                string[] array = (aType == 0) ? thicknessTable.xStringValues : thicknessTable.yStringValues;
                                if (array.Contains(item2)) {
                                    continue;
                                }

                                flag = false;
                                break;
                            }
                        }
                    }

                    if (flag) {
                        list2.Add(key);
                    }
                } else {
                    list2.Add(key);
                }
            }

            if (allowedClassNames == null) {
                allowedClassNames = list2;
            } else {
                foreach (string item in list2) {
                    if (!allowedClassNames.Contains(item)) {
                        allowedClassNames.Add(item);
                    }
                }
            }

            return allowedClassNames;
        }

        /// <summary>
        /// Returns 1 when pattern is a key, 2 when only a suffixed form found by FindSuffixedKey
        /// is, and 0 when neither is.
        /// </summary>
        internal static int GetMatchKind(ICollection<string> collection, string pattern) {
            if (!collection.Contains(pattern)) {
                if (FindSuffixedKey(collection, pattern, true) == null) {
                    return 0;
                }

                return 2;
            }

            return 1;
        }

        /// <summary>
        /// Tries pattern followed by each single character of the dr.bbs(279871680) string, in
        /// order, and returns the first candidate present in the collection. With bAddAt false, an
        /// exact match on pattern is returned first.
        /// </summary>
        internal static string FindSuffixedKey(ICollection<string> collection, string pattern, bool bAddAt) {
            if (!bAddAt && collection.Contains(pattern)) {
                return pattern;
            }

            string text = dr.bbs(279871680);
            for (int i = 0; i < text.Length; i++) {
                string text2 = pattern + text[i].ToString();
                if (collection.Contains(text2)) {
                    return text2;
                }
            }

            return null;
        }

        /// <summary>
        /// Each group in ParDiaSizeArray is a list of rows [key, x, value], and the group key is
        /// read from its first row. With one group no selector argument is read. Otherwise args[0]
        /// is parsed with the invariant culture and compared to each group key as invariant-culture
        /// text, and only the first matching group is searched.
        /// </summary>
        internal int CalculateByRange(double heightMeter, object[] args, ref object[] argsErrorSample) {
            // Changes the shared table: once maxX is positive, every later call uses minX and maxX
            // as bounds.
            if (!parTable.useMinMax && parTable.maxX > 0.0) {
                parTable.useMinMax = true;
            }

            int num = 33;
            double[][][] parDiaSizeArray = parTable.ParDiaSizeArray;
            bool flag = parDiaSizeArray.Length == 1;
            double num2 = flag ? 0.0 : Convert.ToDouble(args[0].ToString(), CultureInfo.InvariantCulture);
            string b = num2.ToString(CultureInfo.InvariantCulture);
            bool flag2 = false;
            for (int idx = 0; idx < parDiaSizeArray.Length; idx++) {
                double num3 = parDiaSizeArray[idx][0][0];
                string a = num3.ToString(CultureInfo.InvariantCulture);
                if (flag || a.CompareTo(b) == 0) {
                    double[][] array = parDiaSizeArray[idx];
                    double num4 = 0.0;
                    // Rows are treated as ascending when there is a single row or the first x is
                    // below the second. The default bounds lie 0.01 beyond the outer x values.
                    bool flag3 = array.Length == 1 || array[0][1] < array[1][1];
                    double num5 = flag3 ? (array[0][1] - 0.01) : (array[array.Length - 1][1] - 0.01);
                    double num6 = flag3 ? (array[array.Length - 1][1] + 0.01) : (array[0][1] + 0.01);
                    if (parTable.useMinMax) {
                        num5 = parTable.minX - 0.01;
                        num6 = parTable.maxX + 0.01;
                    }

                    double num7 = flag3 ? num5 : num6;
                    double num8 = num7;
                    double num9 = 0.0;
                    // Finds the first row whose interval (previous x, this x] holds the height,
                    // with the intervals flipped for descending rows. For example, x values 10,
                    // 20, 30 with values 5, 6, 7 and height 15: 9.99<15<=10 fails, then 10<15<=20
                    // holds, so the result is 6. A stored value of 0 means the height itself is
                    // returned.
                    for (int i = 0; i < array.Length; i++) {
                        num8 = array[i][1];
                        num9 = array[i][2];
                        num4 = ((num9 == 0.0) ? heightMeter : num9);
                        if (flag3 && heightMeter > num7 && heightMeter <= num8) {
                            flag2 = true;
                            break;
                        }

                        if (!flag3 && heightMeter < num7 && heightMeter >= num8) {
                            flag2 = true;
                            break;
                        }

                        num7 = num8;
                    }

                    if (flag2) {
                        num = Convert.ToInt32(Math.Round(num4));
                        break;
                    }

                    // A height between the last x and the outer bound, such as 30.005 in the
                    // example above, takes the last row's value.
                    if (flag3 && heightMeter > num8 && heightMeter <= num6) {
                        flag2 = true;
                        num = Convert.ToInt32(Math.Round(num4));
                        break;
                    }

                    if (!flag3 && heightMeter < num8 && heightMeter >= num5) {
                        flag2 = true;
                        num = Convert.ToInt32(Math.Round(num4));
                        break;
                    }

                    break;
                }
            }

            if (flag2) {
                return num;
            }

            return u.NotFound;
        }

        /// <summary>
        /// Finds a row whose x equals array[0] exactly in the group selected by array[1], and
        /// returns its rounded value, or the x itself when the stored value is 0. Returns
        /// u.NotFound when no group key or no x matches.
        /// </summary>
        internal int CalculateByExactMatch(double heightMeter, object[] args, ref object[] argsErrorMsg) {
            object[] array = new object[args.Length];
            int num, num9;
            for (int i = 0; i < array.Length; i++) {
                array[i] = args[i];
            }

            // When x values are strings and the first argument is not an integer, every argument
            // equal to one of those strings is replaced by that string's index as text.
            if (!parTable.xIsNumeric && parTable.xStringValues != null && int.TryParse(array[0].ToString(), out num) == false) {
                for (int j = 0; j < array.Length; j++) {
                    int num2 = -1;
                    while (++num2 < parTable.xStringValues.Length) {
                        if (parTable.xStringValues[num2].Equals(array[j].ToString())) {
                            array[j] = num2.ToString();
                            break;
                        }
                    }
                }
            }

            num9 = 33;
            // Replacing ',' with '.' lets "2,5" parse as 2.5 under the invariant culture.
            double num10 = Convert.ToDouble(array[0].ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
            double[][][] parDiaSizeArray = parTable.ParDiaSizeArray;
            // With a single group the selector is 0.0, so that group's key must also format as "0"
            // to match.
            double num11 = (parDiaSizeArray.Length == 1) ? 0.0 : Convert.ToDouble(array[1].ToString().Replace(',', '.'), CultureInfo.InvariantCulture);
            string b = num11.ToString(CultureInfo.InvariantCulture);
            bool flag = false;
            for (int k = 0; k < parDiaSizeArray.Length; k++) {
                double num12 = parDiaSizeArray[k][0][0];
                string a = num12.ToString(CultureInfo.InvariantCulture);
                if (a.CompareTo(b) == 0) {
                    double[][] array2 = parDiaSizeArray[k];
                    double num13 = 0.0;
                    for (int l = 0; l < array2.Length; l++) {
                        double num14 = array2[l][1];
                        double num15 = array2[l][2];
                        num13 = ((num15 == 0.0) ? num10 : num15);
                        if (num10 == num14) {
                            flag = true;
                            break;
                        }
                    }

                    if (!flag) {
                        break;
                    }

                    num9 = Convert.ToInt32(Math.Round(num13));
                    break;
                }
            }

            if (flag) {
                return num9;
            }

            return u.NotFound;
        }

        /// <summary>
        /// Used by CalculateEx when resultIndex is set. Starting from all ParDiaSizeArrayEx rows,
        /// each argument narrows the row list in turn, by numeric range or by exact string. The
        /// surviving rows are sorted with CompareRows and the first row's result column is
        /// returned, cast to int without rounding. Any empty step returns u.IncompleteData, leaving
        /// details in argsErrorMsg.
        /// </summary>
        private int CalculateExByFiltering(double heightMeter, object[] args, ref object[] argsErrorMsg) {
            int num = 33;
            double[][] parDiaSizeArrayEx = parTableEx.ParDiaSizeArrayEx;
            int num2 = parTableEx.vArrayIndexMapByColumnHeader[dr.bbs(279893760)];
            int valueColumn = parTableEx.vArrayIndexMapByColumnHeader[dr.bbs(279897888)];
            int resultColumn = (parTableEx.resultIndex > -1) ? parTableEx.resultIndex : valueColumn;
            int num4 = -1;
            if (!AreStringArgumentsValid(args, ref num4)) {
                string text = parTableEx.parName[num4];
                argsErrorMsg = new object[]{
                    text
                };
                return u.IncompleteData;
            }

            List<double[]> list = new List<double[]>();
            list.AddRange(parDiaSizeArrayEx);
            for (int i = 0; i < args.Length; i++) {
                if (parTableEx.parName[i] != null) {
                    // The result column is never filtered. The value column is skipped only when
                    // resultIndex is -1, which CalculateEx does not send here.
                    if (parTableEx.resultIndex <= -1 || i != parTableEx.resultIndex) {
                        if (parTableEx.resultIndex != -1 || i != valueColumn) {
                            if (args[i] == null) {
                                string message = string.Format(dr.bbs(279871725), parTableEx.parName[i]);
                                throw new ArgumentNullException(parTableEx.parName[i], message);
                            }

                            bool flag = parTableEx.parIsNumeric[i];
                            bool flag2 = parTableEx.parUseMinMax[i];
                            string text3 = args[i] as string;
                            // The height and value columns are range-checked even when
                            // parUseMinMax does not ask for it.
                            if (i == num2) {
                                flag2 = true;
                            }

                            if (i == valueColumn) {
                                flag2 = true;
                            }

                            List<double[]> list2 = new List<double[]>();
                            if (flag && flag2) {
                                double num5 = Convert.ToDouble(text3, cultInvariant);
                                bool flag3;
                                double item, num6;
                                // Bounds come from the first and last rows still in the list for
                                // this column, or from parMin and parMax when those are positive.
                                GetRangeBounds(i, list, out flag3, out item, out num6);
                                if (num5 < item || num5 > num6) {
                                    string text4 = parTableEx.parName[i];
                                    argsErrorMsg = new object[]{
                                        text4,
                                        dr.bbs(279871834),
                                        item,
                                        num6
                                    };
                                    return u.IncompleteData;
                                }

                                // parDesc 1 keeps rows at or below the argument, and any other
                                // value keeps rows at or above it.
                                if (!(parTableEx.parDesc[i] == 1)) {
                                    list2 = this.FilterByValue(num5, list.ToArray(), i, ref argsErrorMsg, false, true);
                                } else {
                                    list2 = this.FilterByValue(num5, list.ToArray(), i, ref argsErrorMsg, true, true);
                                }
                            } else {
                                list2 = this.FilterByString(text3, list.ToArray(), i, ref argsErrorMsg);
                            }

                            if (list2.Count == 0) {
                                return u.IncompleteData;
                            }

                            list.Clear();
                            list.AddRange(list2);
                        }
                    }
                }
            }

            if (list.Count == 0) {
                num = u.NotFound;
            } else {
                list.Sort((x, y) => CompareRows(x, y, resultColumn, valueColumn));
                num = (int)list[0][resultColumn];
            }

            return num;
        }

        /// <summary>
        /// Keeps rows whose value in column iCurParIndex is on one side of value. With inclusive,
        /// keepLower keeps x &lt;= value and otherwise x &gt;= value; without it, the tests become
        /// strict. For example, value 25 over rows 10, 20, 30 with keepLower and inclusive keeps 10
        /// and 20.
        /// </summary>
        private List<double[]> FilterByValue(double value, double[][] formulaDataArray, int iCurParIndex, ref object[] argsErrorMsg, bool keepLower, bool inclusive) {
            List<double[]> list = new List<double[]>();
            // num7 ends at the smaller of parMax and the lowest row value, and num8 at the larger
            // of parMin and the highest; both go into the error message when no row survives.
            double num7 = parTableEx.parMax[iCurParIndex];
            double num8 = parTableEx.parMin[iCurParIndex];
            for (int i = 0; i < formulaDataArray.Length; i++) {
                double[] array = formulaDataArray[i];
                double num9 = Convert.ToDouble(parTableEx.RetrieveParameterStringValue(array, iCurParIndex), cultInvariant);
                if (num9 < num7) {
                    num7 = num9;
                }

                if (num9 > num8) {
                    num8 = num9;
                }

                if (!keepLower || inclusive || !(num9 >= value)) {
                    if (!(keepLower & inclusive) || !(num9 > value)) {
                        if (keepLower || inclusive || !(num9 <= value)) {
                            if (!(!keepLower & inclusive) || !(num9 < value)) {
                                list.Add(array);
                            }
                        }
                    }
                }
            }

            if (list.Count == 0) {
                string text = parTableEx.parName[iCurParIndex];
                argsErrorMsg = new object[]{
                    text,
                    keepLower ? dr.bbs(279871856) : dr.bbs(279871823),
                    num7,
                    num8
                };
            }

            return list;
        }

        /// <summary>
        /// Keeps rows whose stored string equals uniqueValue by CompareTo, which compares using the
        /// current culture; no match sets argsErrorMsg to the parameter name.
        /// </summary>
        private List<double[]> FilterByString(string uniqueValue, double[][] formulaDataArray, int iCurParIndex, ref object[] argsErrorMsg) {
            List<double[]> list = new List<double[]>();
            for (int i = 0; i < formulaDataArray.Length; i++) {
                double[] array = formulaDataArray[i];
                string b = parTableEx.RetrieveParameterStringValue(array, iCurParIndex);
                if (uniqueValue.CompareTo(b) == 0) {
                    list.Add(array);
                }
            }

            if (list.Count == 0) {
                string text = parTableEx.parName[iCurParIndex];
                argsErrorMsg = new object[]{
                    text
                };
            }

            return list;
        }

        /// <summary>
        /// Used by CalculateEx when resultIndex is -1. Rows matching every non-height argument are
        /// reduced to [height, value] pairs. With aType 0 the height argument must equal a row's
        /// height text exactly; otherwise the height is placed in those pairs by the same interval
        /// walk as CalculateByRange. Out-of-range heights return u.IncompleteData, and no match
        /// returns u.NotFound.
        /// </summary>
        private int CalculateExByHeight(double heightMeter, object[] args, ref object[] argsErrorMsg) {
            int num = 33;
            double[][] parDiaSizeArrayEx = parTableEx.ParDiaSizeArrayEx;
            bool flag = false;
            int num2 = parTableEx.vArrayIndexMapByColumnHeader[dr.bbs(279893760)];
            int num3 = parTableEx.vArrayIndexMapByColumnHeader[dr.bbs(279897888)];
            if (parTableEx.resultIndex > -1) {
                num3 = parTableEx.resultIndex;
            }

            CultureInfo culture = CultureInfo.InvariantCulture;
            // With no height passed and aType not 0, the height is read from the height-column
            // argument using the invariant culture.
            if (heightMeter == 0.0 && aType != 0) {
                heightMeter = Convert.ToDouble(args[num2], culture);
            }

            int num4 = -1;
            object obj = null;
            // Fills missing arguments before the height column with their defaults, changing the
            // caller's array, and rejects values that are not among the allowed strings.
            if (!this.AreArgumentsExist(args, ref num4, ref obj)) {
                string text = parTableEx.parName[num4];
                argsErrorMsg = new object[]{
                    text,
                    obj
                };
                return u.IncompleteData;
            }

            List<double[]> list = this.SelectRows(args, parDiaSizeArrayEx, num2, num3);
            if (list.Count > 0 && aType == 0) {
                double[][] array = list.ToArray();
                double num5 = 0.0;
                for (int i = 0; i < array.Length; i++) {
                    double num6 = array[i][0];
                    string text2 = parTableEx.RetrieveParameterStringValue(num6, num2);
                    object obj2 = args[num2];
                    num5 = array[i][1];
                    // Equals compares the argument object with the row's height text, so a string
                    // argument must match that text exactly.
                    if (obj2.Equals(text2)) {
                        flag = true;
                        break;
                    }
                }

                if (flag) {
                    num = Convert.ToInt32(Math.Round(num5));
                }

                if (flag) {
                    return num;
                }

                return u.NotFound;
            }

            if (list.Count > 0) {
                // A single row with height 0 is height-independent, and its value is returned
                // directly.
                if (list.Count == 1 && list[0][0] == 0.0) {
                    num = Convert.ToInt32(Math.Round(list[0][1]));
                    return num;
                }

                double[][] elementValues;
                elementValues = list.ToArray();
                double num7 = 0.0;
                // Bounds use the projected height column 0, but the parMin and parMax overrides of
                // the real height column num2.
                GetRangeBounds(num2, elementValues, out bool flag2, out double num8, out double num9);
                double num10 = flag2 ? num8 : num9;
                double num11 = num10;
                if (heightMeter < num8) {
                    string text3 = parTableEx.parName[num2];
                    argsErrorMsg = new object[]{
                        text3,
                        dr.bbs(279871856),
                        Math.Round(num8)
                    };

                    num = u.IncompleteData;
                } else if (heightMeter > num9) {
                    string text4 = parTableEx.parName[num2];
                    argsErrorMsg = new object[]{
                        text4,
                        dr.bbs(279871823),
                        Math.Round(num9)
                    };

                    num = u.IncompleteData;
                } else {
                    // For example, heights 10 and 20 with values 3 and 4, ascending, and height
                    // 12: 9.99<12<=10 fails, then 10<12<=20 holds, so the result is 4. A row with
                    // height 0 matches at once.
                    for (int j = 0; j < elementValues.Length; j++) {
                        num11 = elementValues[j][0];
                        num7 = elementValues[j][1];
                        if (num11 == 0.0) {
                            flag = true;
                            break;
                        }

                        if (flag2 && num10 < heightMeter && heightMeter <= num11) {
                            flag = true;
                            break;
                        }

                        if (!flag2 && num10 > heightMeter && heightMeter >= num11) {
                            flag = true;
                            break;
                        }

                        num10 = num11;
                    }

                    if (flag) {
                        num = Convert.ToInt32(Math.Round(num7));
                    } else if (flag2 && heightMeter > num11 && heightMeter <= num9) {
                        flag = true;
                        num = Convert.ToInt32(Math.Round(num7));
                    } else if (!flag2 && heightMeter < num11 && heightMeter >= num8) {
                        flag = true;
                        num = Convert.ToInt32(Math.Round(num7));
                    }
                }
            }

            if (flag) {
                return num;
            }

            if (num == u.IncompleteData) {
                return num;
            }

            return u.NotFound;
        }

        /// <summary>
        /// Decides ascending or descending from the first two rows of column 0 and puts the bounds
        /// 0.01 beyond the outer values. A positive parMin or parMax for column num replaces the
        /// matching bound. For example, heights 10 to 30 with parMax 50 give 9.99 and 50.01. The
        /// array must not be empty.
        /// </summary>
        private void GetRangeBounds(int num, double[][] elementValues, out bool flag2, out double num8, out double num9) {
            int length = elementValues.Length;
            flag2 = (length == 1 || elementValues[0][0] < elementValues[1][0]);
            num8 = (flag2 ? (elementValues[0][0] - 0.01) : (elementValues[elementValues.Length - 1][0] - 0.01));
            num9 = (flag2 ? (elementValues[elementValues.Length - 1][0] + 0.01) : (elementValues[0][0] + 0.01));
            if (parTableEx.parMin[num] > 0.0) {
                num8 = parTableEx.parMin[num] - 0.01;
            }

            if (parTableEx.parMax[num] > 0.0) {
                num9 = parTableEx.parMax[num] + 0.01;
            }
        }

        /// <summary>
        /// Same rule as the array overload, but reads column v1 of full rows, so it depends on the
        /// current list order.
        /// </summary>
        private void GetRangeBounds(int v1, List<double[]> formulaData, out bool v5, out double v6, out double v7) {
            int length = formulaData.Count;
            v5 = (length == 1 || formulaData[0][v1] < formulaData[1][v1]);
            v6 = (v5 ? (formulaData[0][v1] - 0.01) : (formulaData[length - 1][v1] - 0.01));
            v7 = (v5 ? (formulaData[length - 1][v1] + 0.01) : (formulaData[0][v1] + 0.01));
            if (parTableEx.parMin[v1] > 0.0) {
                v6 = parTableEx.parMin[v1] - 0.01;
            }

            if (parTableEx.parMax[v1] > 0.0) {
                v7 = parTableEx.parMax[v1] + 0.01;
            }
        }

        /// <summary>
        /// Projects each matching row to [height, value] so CalculateExByHeight can walk the pairs
        /// by position.
        /// </summary>
        private List<double[]> SelectRows(object[] args, double[][] parDiaSizeArrayEx, int num2, int num3) {
            List<double[]> list = new List<double[]>();
            for (int i = 0; i < parDiaSizeArrayEx.Length; i++) {
                double[] rowReference = parDiaSizeArrayEx[i];
                if (this.RowMatchesArguments(args, rowReference)) {
                    double[] item = new double[]{
                        rowReference[num2],
                        rowReference[num3]
                    };
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Runs the chosen calculation once per argument variant from ExpandArguments. A result
        /// below -1 stops the loop and is returned; otherwise the largest result is kept, starting
        /// from u.NoValue. For example, variants giving 4 and 7 return 7 when u.NoValue is lower
        /// than both.
        /// </summary>
        internal int CalculateEx(double heightMeter, object[] args, ref object[] argsErrorMsg) {
            List<object[]> list = this.ExpandArguments(args);
            int num = u.NoValue;
            foreach (object[] array in list) {
                int num2 = (parTableEx.resultIndex == -1) ? CalculateExByHeight(heightMeter, array, ref argsErrorMsg) : CalculateExByFiltering(heightMeter, array, ref argsErrorMsg);
                if (num2 < -1) {
                    num = num2;
                    break;
                }

                if (num2 > num) {
                    num = num2;
                }
            }

            return num;
        }

        /// <summary>
        /// Turns ';'-separated arguments into parallel variants. The first such argument sets the
        /// count N, and every other ';' argument must split into exactly N parts, or this throws.
        /// For example, {"a;b", "x", "1;2"} becomes {"a", "x", "1"} and {"b", "x", "2"}.
        /// </summary>
        private List<object[]> ExpandArguments(object[] args) {
            List<object[]> list = new List<object[]>();
            int num = this.IndexOfArgumentContaining(args, ';', -1);
            if (num < 0) {
                list.Add(args);
            } else {
                string[] array = args[num].ToString().Split(new char[]{
                    ';'
                });
                for (int i = 0; i < array.Length; i++) {
                    // Clone is shallow; each variant is a separate array and only its string
                    // elements are replaced.
                    object[] array2 = (object[])args.Clone();
                    array2[num] = array[i];
                    list.Add(array2);
                }

                for (int j = 0; j < list.Count; j++) {
                    num = this.IndexOfArgumentContaining(list[j], ';', -1);
                    while (num > -1) {
                        // Later arguments are split from the original args, because each clone
                        // still holds the unsplit text at those positions.
                        array = args[num].ToString().Split(new char[]{
                            ';'
                        });
                        if (array.Length != list.Count) {
                            throw new Exception(dr.bbs(279871842));
                        }

                        list[j][num] = array[j];
                        num = this.IndexOfArgumentContaining(list[j], ';', num);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the first index after curParIndex whose value's text contains sep, or -1; null
        /// entries are skipped, and -1 searches from the start.
        /// </summary>
        private int IndexOfArgumentContaining(object[] args, char sep, int curParIndex) {
            for (int i = 0; i < args.Length; i++) {
                if (i > curParIndex) {
                    object obj = args[i];
                    if (obj != null && obj.ToString().Contains(sep)) {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Checks only the parameters before the height column, and skips unnamed parameters and
        /// the result column. A null argument is replaced by its default, which changes args, and a
        /// null default throws. The first value missing from the allowed strings sets
        /// posFirstWrongPar and returns false.
        /// </summary>
        private bool AreArgumentsExist(object[] args, ref int posFirstWrongPar) {
            _ = parTableEx.ParDiaSizeArrayEx;
            int num2 = parTableEx.vArrayIndexMapByColumnHeader[dr.bbs(279893760)];
            for (int i = 0; i < num2; i++) {
                if (parTableEx.parName[i] != null) {
                    if (parTableEx.resultIndex <= -1 || i != parTableEx.resultIndex) {
                        if (args[i] == null) {
                            string message = string.Format(dr.bbs(279871725), parTableEx.parName[i]);
                            args[i] = parTableEx.parDefaultValue[i];
                            if (args[i] == null) {
                                throw new Exception(message);
                            }
                        }

                        string item = args[i].ToString();
                        if (!parTableEx.parStringValues[i].Contains(item)) {
                            posFirstWrongPar = i;
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same checks as the two-parameter overload, and also returns the rejected value text so
        /// CalculateExByHeight can show it.
        /// </summary>
        private bool AreArgumentsExist(object[] args, ref int posFirstWrongPar, ref object argsErrorWrongArg) {
            _ = parTableEx.ParDiaSizeArrayEx;
            int num = parTableEx.vArrayIndexMapByColumnHeader[dr.bbs(279893760)];
            for (int i = 0; i < num; i++) {
                if (parTableEx.parName[i] != null) {
                    if (parTableEx.resultIndex <= -1 || i != parTableEx.resultIndex) {
                        if (args[i] == null) {
                            string message = string.Format(dr.bbs(279871725), parTableEx.parName[i]);
                            args[i] = parTableEx.parDefaultValue[i];
                            if (args[i] == null) {
                                throw new Exception(message);
                            }
                        }

                        string text = args[i].ToString();
                        if (!parTableEx.parStringValues[i].Contains(text)) {
                            posFirstWrongPar = i;
                            argsErrorWrongArg = text;
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks every non-numeric argument, skipping the same columns as CalculateExByFiltering,
        /// against its allowed strings. A null argument throws instead of being defaulted, and the
        /// first failing index is reported through posFirstWrongPar.
        /// </summary>
        private bool AreStringArgumentsValid(object[] args, ref int posFirstWrongPar) {
            _ = parTableEx.ParDiaSizeArrayEx;
            _ = parTableEx.vArrayIndexMapByColumnHeader[dr.bbs(279893760)];
            int num = parTableEx.vArrayIndexMapByColumnHeader[dr.bbs(279897888)];
            for (int i = 0; i < args.Length; i++) {
                if (parTableEx.parName[i] != null) {
                    if (parTableEx.resultIndex <= -1 || i != parTableEx.resultIndex) {
                        if (parTableEx.resultIndex != -1 || i != num) {
                            if (!parTableEx.parIsNumeric[i]) {
                                if (args[i] == null) {
                                    throw new Exception(string.Format(dr.bbs(279871725), parTableEx.parName[i]));
                                }

                                string item = args[i].ToString();
                                if (!parTableEx.parStringValues[i].Contains(item)) {
                                    posFirstWrongPar = i;
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A row matches when each argument's text equals the row's stored string for that column.
        /// The height column and the parameter named by dr.bbs(279894164) are skipped. A null
        /// argument is ignored for unnamed parameters and throws for named ones. Non-null arguments
        /// must be strings, since the 'as string' cast is dereferenced.
        /// </summary>
        private bool RowMatchesArguments(object[] args, double[] rowReference) {
            int num = parTableEx.vArrayIndexMapByColumnHeader[dr.bbs(279893760)];
            for (int i = 0; i < args.Length; i++) {
                if (!(parTableEx.parName[i] == dr.bbs(279894164)) && i != num) {
                    if (args[i] == null) {
                        if (parTableEx.parName[i] != null) {
                            throw new Exception(string.Format(dr.bbs(279871725), parTableEx.parName[i]));
                        }
                    } else {
                        string text = parTableEx.RetrieveParameterStringValue(rowReference, i);
                        if ((args[i] as string).CompareTo(text) != 0) {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// StartsWith(string) compares using the current culture; FindThicknessTable uses this to
        /// pick candidate ids when mClassName is not listed exactly.
        /// </summary>
        private bool StartsWithClassName(string value) {
            return value.StartsWith(mClassName);
        }

        private bool StartsWithClassNameEx(string value) {
            return value.StartsWith(mClassName);
        }

        /// <summary>
        /// Signature shared by CalculateByRange, CalculateByExactMatch and CalculateEx. The result
        /// is a rounded table value or a u.* status code, and on failure argsErrorMsg holds the
        /// parameter name and, when known, the limits or the rejected value.
        /// </summary>
        internal delegate int FormulaHandler(double heightMeter, object[] args, ref object[] argsErrorMsg);
    }
}
