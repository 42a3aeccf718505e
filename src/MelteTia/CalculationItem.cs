/*
 * Holds an ordered list of MethodItem calculations parsed from a '|'-separated rule string, and
 * runs them against a row while keeping the highest result code, or the first code below -1.
 * GenerateFromString and GenerateCalculationRule convert between the string form and the list.
 * ToString and GenerateCalcGUI build localized explanatory text, wrapping long descriptions by
 * character count or by measured pixel width. CalcObj runs every method on an object array.
 * CalcObjAhead runs only the methods tied to the extended thickness tables, takes their arguments
 * from a DataRow, and records ignored standard columns and messages on that row.
 */
using Autodesk.Revit.DB;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using System.Data;
using MelteTia.Data;

using System.Windows.Forms;
using System.Text;
using MelteTia.Info;
using MelteTia.ProductConfigure;

namespace MelteTia
{
    /// <summary>
    /// 绝热计算管理类
    /// </summary>
    internal sealed class CalculationItem : CalculationBase
    {
        /// <summary>
        /// Message text that CalcObjAhead sets when a method returns a negative code; null after
        /// construction.
        /// </summary>
        private string calcuationGUIStr;
        public List<MethodItem> CalcList { get; set; }
        private string rule;
        public CalculationItem(string ruleString)
        {
            this.Rule = ruleString;
            this.CalcList = new List<MethodItem>();
            CalcGUIString = null;
        }

        public string Rule { get => rule; set => rule = value; }

        internal string CalcGUIString { get => calcuationGUIStr; set => calcuationGUIStr = value; }

        public static CalculationItem GenerateFromString(string information)
        {
            // The input must not be null, since Trim runs before the blank check; a dash or blank
            // text yields null instead of an empty item.
            if (information.Trim() == "-" || string.IsNullOrWhiteSpace(information))
            {
                return null;
            }
            var item = new CalculationItem(string.Empty);
            // Each '|'-separated segment is parsed on its own, and segments for which MethodItem
            // returns null are skipped, so the item can end up with an empty list.
            foreach (var mi in information.Split('|'))
            {
                var calcMethod = MethodItem.GenerateFromString(mi);
                if (calcMethod != null)
                {
                    item.CalcList.Add(calcMethod);
                }
            }
            return item;
        }

        public string GenerateCalculationRule()
        {
            var sb = new StringBuilder();

            foreach (var m in CalcList)
            {
                sb.Append(m.ConstructMethodString());
                sb.Append('|');
            }
            // Inverse of GenerateFromString. Trim('|') removes the trailing separator, and also
            // any '|' at the start of the first method string or the end of the last.
            return sb.ToString().Trim('|');
        }

        /// <summary>
        /// Nothing is added when MethodItem.GenerateMethodItem returns null.
        /// </summary>
        public void AddMethodItem(string methodSin, params object[] args)
        {
            var mi = MethodItem.GenerateMethodItem(methodSin, args);
            if (mi != null)
            {
                this.CalcList.Add(mi);
            }
        }

        public override string ToString()
        {

            // No methods gives "-", the same marker GenerateFromString reads as empty.
            if (CalcList == null || CalcList.Count == 0)
            {
                return @"-";
            }
            var head = "请根据系统显示的错误提示修改保证绝热工程量统计设置正确";
            var divideLine = "----两种情况可能会出现设置错误：需要满足以下两种情况修改后才能正常统计绝热工程量--------";
            // RegionGUIMode values not listed here keep the default Chinese head and divider.
            switch (Util.GetConfigureInfo().RegionGUIMode)
            {
                case "Chinese":
                    head = @"若是设置有误统计出现漏统时，效果如下：";
                    divideLine = "----两种情况可能会出现设置错误：需要满足以下两种情况修改后才能正常统计绝热工程量--------";
                    break;
                case "English":
                    head = "if the statistics are incorrected when setting not correct,the issue is：";
                    divideLine = "----It usually cause this issue:not meet either of the following situations--------";
                    break;
                case "Japanese":
                    head = "設置ミスがある場合、統計漏れがあり、効果があります。";
                    divideLine = "----この問題を引き起こす可能性があるエラー設定ができました。----";
                    break;

            }

            var sb = new StringBuilder();
            sb.Append(head);
            foreach (var rule in CalcList)
            {

                sb.Append(rule.ConstructMethodString());
                sb.Append("，" + divideLine);
            }

            // Each method is followed by a full-width comma and the divider. After trimming, every
            // full-width comma, including any inside method strings, becomes a full-width period.
            return sb.ToString().TrimEnd(' ', '，').Replace("，", "。"); ;
        }
        /// <summary>
        /// 配置到显示界面上
        /// </summary>
        /// <returns></returns>
        public string GenerateCalcGUI(System.Drawing.Graphics g = null)
        {

            // Unlike ToString, the Chinese case keeps the default divider. The head appears only
            // before the first method, and the divider plus a full-width comma comes before each
            // later one.
            if (CalcList == null || CalcList.Count == 0)
            {
                return @"-";
            }
            var head = "请根据系统显示的错误提示修改保证绝热工程量统计设置正确";
            var errorMark = "----两种情况可能会出现设置错误：需要满足以下两种情况修改后才能正常统计绝热工程量--------";
            switch (Util.GetConfigureInfo().RegionGUIMode)
            {
                case "Chinese":
                    head = @"若是设置有误统计出现漏统时，效果如下：";
                    break;
                case "English":
                    head = "if the statistics are incorrected when setting not correct,the issue is：";
                    errorMark = "----It usually cause this issue:not meet either of the following situations--------";
                    break;
                case "Japanese":
                    head = "設置ミスがある場合、統計漏れがあり、効果があります。";
                    errorMark = "----この問題を引き起こす可能性があるエラー設定ができました。----";
                    break;

            }
            // A head or divider that begins with '#' is replaced by the Chinese default text.
            if (head.StartsWith("#"))
            {
                head = "请根据系统显示的错误提示修改保证绝热工程量统计设置正确";
            }
            if (errorMark.StartsWith("#"))
            {
                errorMark = "----两种情况可能会出现设置错误：需要满足以下两种情况修改后才能正常统计绝热工程量--------";
            }
            var sb = new StringBuilder();
            var isFirst = true;
            foreach (var rule in CalcList)
            {
                if (isFirst)
                {
                    sb.Append(head);
                }
                else
                {
                    sb.Append(errorMark + "，");
                }

                sb.Append(rule.ConstructMethodString());
                sb.ToString();
                sb.AppendLine(" 结果如下：");

                // Only English mode adds the method's CalDescription after a blank line.
                if (Util.GetConfigureInfo().RegionGUIMode == "English")
                {
                    sb.AppendLine();
                    sb.AppendLine(rule.CalDescription);
                }
                // Leading line breaks and spaces are removed so the wrapped text starts right
                // after the line that ends with " 结果如下：".
                var temp = rule.LatentIssuesSituations.TrimStart('\r', '\n', ' ');
                // Without a Graphics object the text is wrapped at 120 characters; with one it is
                // wrapped at 500 pixels, measured in the system status-bar font.
                if (g == null)
                {
                    AppendString(sb, temp, 120);
                }
                else
                {
                    sb.AppendLine(AppendString(temp, System.Drawing.SystemFonts.StatusFont, 500, g));
                }

                sb.ToString();
                sb.AppendLine();
                // Each method's block ends with a blank line, its results and another blank line,
                // so blocks stay visually separate.
                sb.AppendLine(rule.MethodResults());
                sb.AppendLine();
                sb.ToString();
                isFirst = false;
            }

            return sb.ToString(); ;
        }

        /// <summary>
        /// Wraps at spaces. The regex finds each word followed by a space, and before moving past
        /// it the code measures the text from the last break up to that point. Once that width
        /// exceeds targetSize, the text is emitted with a newline, including the word that crossed
        /// the limit, and measuring restarts there. The tail after the last space is appended
        /// without measuring.
        /// </summary>
        private string AppendString(string source, System.Drawing.Font targetFont, int targetSize, System.Drawing.Graphics g)
        {
            var sb = new StringBuilder();
            var lastIndex = 0;
            var lastWriteIndex = 0;
            var eregSpace = new Regex(@"\S* ");
            while (true)
            {
                var m = eregSpace.Match(source, lastIndex);
                if (!m.Success)
                {
                    break;
                }
                //根据像素数进行长度判断
                var cW = g.MeasureString(source.Substring(lastWriteIndex, m.Index - lastWriteIndex), targetFont).Width;
                if (cW > targetSize)
                {
                    sb.Append(source.Substring(lastWriteIndex, lastIndex - lastWriteIndex) + Environment.NewLine);
                    lastWriteIndex = lastIndex;
                }
                lastIndex = m.Index + m.Length;
            }

            sb.Append(source.Substring(lastWriteIndex, source.Length - lastWriteIndex));
            return sb.ToString();
        }

        /// <summary>
        /// Character-count wrap: the text is split on single spaces, and a line is emitted when the
        /// next word plus a space would exceed targetLen. With targetLen 10, "aaaa bbbb cc" gives
        /// "aaaa bbbb" (length 10, then 10+2+1=13) and "cc".
        /// </summary>
        private void AppendString(StringBuilder sb, string temp, int targetLen)
        {
            var parts = temp.Split(' ');
            var self = new StringBuilder();
            foreach (var part in parts)
            {
                if (self.Length + part.Length + 1 > targetLen)
                {
                    sb.AppendLine(self.ToString().Trim());
                    self.Clear();
                    self.Append(part);
                }
                else
                {
                    self.Append(part);
                }
                self.Append(' ');
            }
            if (self.ToString().Trim().Length > 0)
            {
                sb.AppendLine(self.ToString().Trim());
            }


        }

        /// <summary>
        /// 计算是依次运行，结果直接集中体现在dr上
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public int CalcObj(object[] dr, ref object[] method_errorMsg)
        {
            // Starts at RESULT_CODE_FORBIT and keeps the highest code returned; a code below -1
            // ends the loop and is returned immediately, so later methods do not run.
            int result = Util.RESULT_CODE_FORBIT;

            if (CalcList == null || CalcList.Count == 0)
            {
                return result;
            }
            // dr[0] is read as the row's serial text and given to each method as its Rule; a
            // non-string value becomes null through the as cast.
            var row_SN = dr[0] as string;

            foreach (var calc in CalcList)
            {
                calc.Rule = row_SN;
                var methodResult = calc.ExecuteMethod(dr, ref method_errorMsg);
                if (methodResult < -1)
                {
                    result = methodResult;
                    break;
                }
                else if (methodResult > result)
                {
                    result = methodResult;
                }
            }

            return result;
        }
        /// <summary>
        /// 这个方法存在的意义是
        /// 在一次Excel-import的过程中，
        /// 一些字段的内容计算可以只计算一次，
        /// 而没必要进行循环
        /// 例如
        /// 国标
        /// 美标……
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public int CalcObjAhead(DataRow dr, object[] method_errorMsg, ref object[] errorTag)
        {
            int result = Util.RESULT_CODE_FORBIT;

            if (CalcList == null || CalcList.Count == 0)
            {
                return result;
            }
            var msg = string.Empty;

            //在命令执行之前执行某些变量的赋值处理操作，
            var isChineseMode = Util.GetConfigureInfo().RegionGUIMode == "Chinese";
            // In Chinese mode the source column is first reset from the American-standard column,
            // and later methods append their ignore-check text to it.
            if (isChineseMode)
            {
                dr[ParaMgr.RECORD_M_SOURCE] = dr[ParaMgr.RECORD_AMERICA_STANDARD];
            }
            // ProcessMatchModule fills this with the row's populated standard columns and narrows
            // it with each matching method. It keeps only columns whose field name is not one of
            // that method's arguments, and an emptied result is refilled by the next method.
            Dictionary<string, string> ignoreStandardPropertyNames = new Dictionary<string, string>();
            foreach (var calc in CalcList)
            {
                var tables = Util.GetConfigureInfo().ThicknessSelectionTablesEx.ToDictionary(st => st.Id);
                var tables2 = Util.GetConfigureInfo().ThicknessSelectionTables.ToDictionary(st => st.Id);


                // A method takes part only when SelectWithValue reports a positive value for the
                // extended table ids and not for the basic ones.
                var IsMatchForTableExTable = MethodItem.SelectWithValue(tables.Keys, calc.MethodExpression) > 0;
                var IsMatchForTableTable = MethodItem.SelectWithValue(tables2.Keys, calc.MethodExpression) > 0;

                if (IsMatchForTableExTable && !IsMatchForTableTable)
                {
                    // Arguments come from the DataRow here, not from the raw object array that
                    // CalcObj uses.
                    var method_data = GetDataTable(dr, calc, method_errorMsg);
                    ignoreStandardPropertyNames = ProcessMatchModule(dr, calc, method_errorMsg, ignoreStandardPropertyNames);
                    int error = 0;
                    var aheadErrMsg = string.Empty;
                    // method_errorMsg[0] is the rule parameter text; GetDataTable also reads
                    // element 1 as a source string to strip from material values.
                    var param = method_errorMsg[0].ToString();

                    try
                    {
                        error = calc.ExecuteMethod(method_data, ref errorTag);
                        if (error < 0)
                        {
                            // For a negative code the message is chosen in this order: the
                            // configured message for that code, "Error:" when errorTag is set, the
                            // calculator's default no-value message, or a fixed Chinese reminder.
                            // The last two report RESULT_CODE_DEFAULT_MESSAGE instead of the raw
                            // code.
                            if (Util.GetConfigureInfo().NoValueMsgsByMsgId.ContainsKey(error))
                            {
                                result = error;
                                CalcGUIString = Util.GetConfigureInfo().NoValueMsgsByMsgId[error];
                            }
                            else if (errorTag != null)
                            {
                                result = error;
                                CalcGUIString = "Error:";
                            }
                            else if (!string.IsNullOrWhiteSpace(calc.Calculator.defaultNoValueMessage))
                            {
                                result = Util.RESULT_CODE_DEFAULT_MESSAGE;
                                CalcGUIString = calc.Calculator.defaultNoValueMessage;
                            }
                            else
                            {
                                result = Util.RESULT_CODE_DEFAULT_MESSAGE;
                                CalcGUIString = "绝热数据大于等于0的计算规则缺少提示信息！";
                            }
                        }
                        if (isChineseMode)
                        {
                            aheadErrMsg = calc.BuildIgnoreCheckInfo(dr, param, error, method_data);
                            AppendIgnoreCheckInfo(dr, aheadErrMsg);
                        }
                    }
                    catch (Exception exc)
                    {
                        msg = exc.Message;
                    }

                    // An exception from the method is shown in an Abort/Retry/Ignore box. Abort
                    // throws to stop the whole import; any other choice resets the result to
                    // RESULT_CODE_FORBIT and ends the loop.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        var mgsBox = System.Windows.Forms.MessageBox.Show(msg,
                            Util.GetContextByRegionGUIMode(GUI_STRINGS.MSG_TITLE_CHECK_ERROR),
                             MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
                        if (mgsBox == DialogResult.Abort)
                        {
                            throw new Exception("Stop By Administrator");
                        }
                        result = Util.RESULT_CODE_FORBIT;
                        msg = string.Empty;
                        break;
                    }
                    // As in CalcObj, a code below -1 stops processing; otherwise the highest code
                    // is kept.
                    if (error < -1)
                    {
                        result = error;
                        break;
                    }
                    if (error > result)
                    {
                        result = error;
                    }
                }

            }
            // On such a failure the ignore-check column is not written and keeps its previous
            // value.
            if (result < -1)
            {
                return result;
            }
            if (ignoreStandardPropertyNames != null && ignoreStandardPropertyNames.Count > 0)
            {

                var ignoreResults = ignoreStandardPropertyNames.Values.ToArray();
                // Surviving columns A and B are stored as "A&nbsp;B".
                var spcnHtmlEscape = string.Join(@"&nbsp;", ignoreResults);
                dr[ParaMgr.RECORD_M_IGNORE_CHECK_INFO] = spcnHtmlEscape;
            }
            else
            {
                dr[ParaMgr.RECORD_M_IGNORE_CHECK_INFO] = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Appends with a full-width comma separator when the column already has text; blank info
        /// leaves the column unchanged.
        /// </summary>
        private void AppendIgnoreCheckInfo(DataRow dr, string info)
        {
            if (string.IsNullOrWhiteSpace(info))
            {
                return;
            }
            var existed = dr[ParaMgr.RECORD_M_SOURCE].ToString();
            if (string.IsNullOrWhiteSpace(existed))
            {
                dr[ParaMgr.RECORD_M_SOURCE] = info;
            }
            else
            {
                dr[ParaMgr.RECORD_M_SOURCE] = existed + "，" + info;
            }
        }

        /// <summary>
        /// Builds a method's argument array and returns null for a method without a name. Fixed
        /// values from mParam/mValue go first, at the slots the calculator maps each column header
        /// to. Then each derived argument name that maps to a row column overwrites slot i with the
        /// row value converted by FieldNameMapper. A blank cell leaves the slot as it was, possibly
        /// null.
        /// </summary>
        private object[] GetDataTable(DataRow dr, MethodItem calculation, object[] method_parameters)
        {
            var param = method_parameters[0] as string;
            var source = method_parameters[1] as string;

            calculation.Rule = param;

            if (calculation.MethodName == null)
                return null;

            var methodArgs = calculation.DeriveMethodArgs();
            object[] vArray = new object[methodArgs.Length];
            string[] sources = new string[methodArgs.Length];

            if (calculation.mParam != null)
            {
                for (int i = 0; calculation.mParam != null && i < calculation.mParam.Length; i++)
                {
                    string columnHeader = calculation.mParam[i];
                    int vIndex = calculation.Calculator.vArrayIndexMapByColumnHeader[columnHeader];
                    vArray[vIndex] = calculation.mValue[i];
                    sources[vIndex] = calculation.mSouce[i];

                    var resultIndex = calculation.Calculator.resultIndex;
                }
            }

            for (int i = 0; i < methodArgs.Length; i++)
            {
                if (methodArgs[i] != null)
                {
                    string validFieldName = methodArgs[i];

                    string field = FieldNameMapper.GetFieldName(validFieldName);
                    string xmlSN = dr[ParaMgr.RECORD_AMERICA_STANDARD].ToString();
                    if (field != null)
                    {

                        if (field == ParaMgr.QUEST_PROPERTY_MATERIAL_Value || field == ParaMgr.QUEST_PROPERTY_MATERIAL_STANDARD)
                        {
                            // For material fields, rows whose standard column equals
                            // ENGLISH_STANDARD use the standard system type instead of the column
                            // text; the source string is then removed from either.
                            var matData = xmlSN == ParaMgr.ENGLISH_STANDARD ? ProductManager.GetStandardSystemType(dr).ToString() : dr[field].ToString();
                            if (!string.IsNullOrWhiteSpace(source))
                            {
                                matData = matData.Replace(source, string.Empty);
                            }
                            vArray[i] = matData;
                        }
                        else if (dr.Table.Columns.Contains(field))
                        {

                            var data = dr[field];

                            Type dataType = dr.Table.Columns[field].DataType;
                            object value = data;
                            if (value != null && value.ToString() != string.Empty)
                            {
                                vArray[i] = FieldNameMapper.ConvertValue(field, value.ToString());
                            }
                        }


                    }
                }
            }

            List<object> vs = new List<object>();
            vs.AddRange(vArray);
            return vs.ToArray();
        }

        /// <summary>
        /// Returns null for a method without a name or when RegionGUIMode is not one of the listed
        /// modes. With an empty input it first adds, in place, each standard-prefix column whose
        /// cell holds a value, keyed by its valid field name. A cell counts as holding a value when
        /// it is not blank and its lower-cased text equals neither the NULL marker nor the
        /// table-error default. It returns a new dictionary with only the entries whose key is not
        /// among this method's arguments.
        /// </summary>
        private Dictionary<string, string> ProcessMatchModule(DataRow dr,
            MethodItem calc, object[] method_parameters,
            Dictionary<string, string> ignoreStandardPropertyNames)
        {
            var ignoreStandardPropertyNamesCopy = ignoreStandardPropertyNames;
            if (calc.MethodName == null)
            {
                return null;
            }
            if (Util.GetConfigureInfo().RegionGUIMode != "Chinese" &&
                Util.GetConfigureInfo().RegionGUIMode != ParaMgr.ENGLISH_STANDARD &&
                Util.GetConfigureInfo().RegionGUIMode != "English" &&
                Util.GetConfigureInfo().RegionGUIMode != "TraditionalChinese" &&
                Util.GetConfigureInfo().RegionGUIMode != "Japanese")
            {
                return null;
            }

            var methodArgs = calc.DeriveMethodArgs();

            object[] vArray = new object[methodArgs.Length];
            string[] sources = new string[methodArgs.Length];

            if (calc.mSouce != null)
            {
                for (int i = 0; i < calc.mParam.Length; i++)
                {
                    string columnHeader = calc.mParam[i];
                    int vIndex = calc.Calculator.vArrayIndexMapByColumnHeader[columnHeader];
                    vArray[vIndex] = calc.mValue[i];
                    sources[vIndex] = calc.mSouce[i];
                }
            }
            var things = FieldNameMapper.GetStandardPrefixes();
            if (ignoreStandardPropertyNamesCopy.Count == 0)
            {

                foreach (var prefix in things.Keys)
                {
                    if (dr.Table.Columns.Contains(prefix))
                    {
                        var data = dr[prefix].ToString().Trim();
                        if (!string.IsNullOrWhiteSpace(data) && !data.ToLower().Equals(ParaMgr.NULL) && !data.ToLower().Equals(ParaMgr.TABLE_ERROR_DEFAULT))
                        {
                            var validFieldName = FieldNameMapper.GetValidFieldName(prefix);
                            ignoreStandardPropertyNamesCopy.Add(validFieldName, prefix);
                        }
                    }
                }
            }
            Dictionary<string, string> existInIgnoreStandardPropertyNames = new Dictionary<string, string>();

            foreach (var s in ignoreStandardPropertyNamesCopy.Keys)
            {
                if (!methodArgs.Contains(s))
                {
                    existInIgnoreStandardPropertyNames.Add(s, ignoreStandardPropertyNamesCopy[s]);
                }
            }
            return existInIgnoreStandardPropertyNames;
        }

        /// <summary>
        /// Each method receives the list built so far and returns it, so the strings accumulate in
        /// method order.
        /// </summary>
        public List<string> ShowRuleString()
        {
            var sl = new List<string>();
            foreach (var rule in CalcList)
            {

                sl = rule.ShowRuleString(sl);
            }
            return sl;
        }
    }
}
