/*
 * Loads a list of automatic correction rules from an XML configuration file and applies them to
 * data rows. LoadConfigFromConfigFile must run first, because every lookup and edit reads
 * AutoFixConfiguration.AutoFixRules. For each field that has rules, FixMatch prefers a rule whose
 * Symbol equals the row's product name and otherwise falls back to the first rule with no Symbol.
 * It then writes either a concatenated material value or a value computed from other tables. Each
 * applied field sets its bit in the ROW_FIX_PROPERTIES mask and clears it in the
 * ROW_CALC_PROPERTIES mask, and SaveConfigToConfigFile writes the rule list back as XML.
 */
using Autodesk.Revit.DB;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;
using MelteTia.Data;
using System.IO;
using MelteTia.Db.Command;
using MelteTia.ProductConfigure;

namespace MelteTia
{
    /// <summary>
    /// 自动修变管理类，用来管理自动修改规则生成与读取
    /// </summary>

    internal sealed class AutoFixManager
    {
        /// <summary>
        /// Shared by every lookup and edit and null until LoadConfigFromConfigFile runs; when no
        /// file exists it is given an empty rule list.
        /// </summary>
        internal AutoFixConfiguration AutoFixConfiguration;

        public AutoFixManager()
        {
        }

        /// <summary>
        /// 从文件加载自动修改规则配置
        /// </summary>
        /// <param name="autoFixConfigFile">自动修改规则配置文件名称</param>
        internal void LoadConfigFromConfigFile(string autoFixConfigFile)
        {
            // A null argument means the configuration sits beside the add-in assembly; a non-null
            // value is used as a folder, and the fixed AUTO_FIX_CONFIG file name is appended to
            // it.
            string assemblyPath = autoFixConfigFile;
            if (assemblyPath == null)
            {
                assemblyPath = Path.GetDirectoryName(typeof(App).Assembly.Location);
            }
            var xmlFullName = Path.Combine(assemblyPath, ParaMgr.AUTO_FIX_CONFIG);
            if (File.Exists(xmlFullName))
            {
                this.AutoFixConfiguration = AutoFixConfiguration.Deserialize(xmlFullName);
            }
            else
            {
                // A missing file is not an error: the manager starts with an empty list, so later
                // adds and lookups still have a list to work on.
                this.AutoFixConfiguration = new AutoFixConfiguration();
                this.AutoFixConfiguration.AutoFixRules = new List<AutoFixRule>();
            }


        }
        /// <summary>
        /// 获得匹配行所对应产品的
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        internal List<AutoFixRule> GetAutoFixRules(DataRow dr, string fixPropertyName)
        {
            var st = ProductManager.GetSystemType(dr);
            var symbol = dr[ParaMgr.PRO_NAME].ToString();
            var symbolFamilyName = dr[ParaMgr.PRO_FAMILIY_NAME].ToString();

            var productType = dr[ParaMgr.TYPE1].ToString();
            List<AutoFixRule> afRules = null;
            {
                try
                {

                    // A null fixPropertyName selects the general rules (Symbol null). Any non-null
                    // value, including an empty string, selects every product-specific rule
                    // whatever its text, and FixMatch relies on this by calling once with each.
                    if (fixPropertyName == null)
                    {
                        afRules = this.AutoFixConfiguration.AutoFixRules
                        .Where(cr => cr.Symbol == null)
                        .ToList();
                    }
                    else
                    {
                        afRules = this.AutoFixConfiguration.AutoFixRules
                        .Where(cr => cr.Symbol != null)
                        .ToList();
                    }


                }
                catch (Exception ex)
                {
                    ;
                }
            }
            // Stays null if reading the rule list threw, for example when AutoFixConfiguration was
            // never loaded, so callers receive null rather than an exception.
            return afRules;
        }
        internal AutoFixRule GetAutoFixRule(List<AutoFixRule> afRules)
        {

            // Returns the first general rule in list order, or null if there is none; FixMatch
            // uses it as the fallback when no rule's Symbol matches the product.
            var afr = afRules.Where(cr => cr.Symbol == null).FirstOrDefault();
            return afr;
        }

        internal List<AutoFixRule> GetAutoFixRules(List<AutoFixRule> afRules)
        {

            var afrs = afRules.Where(cr => cr.Symbol != null).ToList();
            return afrs;
        }

        /// <summary>
        /// 获得匹配行所对应产品的特定自动修改规则
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        internal AutoFixRule GetAutoFixRule(List<AutoFixRule> afRules, string fixPropertyName)
        {
            AutoFixRule afr = null;
            // Matches on FieldName alone, ignoring Symbol; the first match in list order wins, or
            // null.
            afr = afRules.Where(cr => cr.FieldName == fixPropertyName).FirstOrDefault();

            return afr;
        }
        internal List<AutoFixRule> GetAutoFixRules(List<AutoFixRule> afRules, string fixPropertyName)
        {
            var afrs = afRules.Where(cr => cr.FieldName == fixPropertyName).ToList();
            return afrs;
        }

        internal bool AddAutoFixRule(AutoFixRule afr)
        {
            // Appends without a duplicate check, so two rules for the same field and Symbol can
            // coexist, and FixMatch then uses whichever comes first.
            AutoFixConfiguration.AutoFixRules.Add(afr);
            return true;
        }

        #region 修改自动修改规则
        internal bool ModifyAutoFixRule(AutoFixRule afr, DataRow dr)
        {

            // Restores the field from its companion column (field name plus the INGORE suffix),
            // which FixMatch compares against when counting changes, then removes the rule;
            // returns false if the rule was not in the list.
            var p = afr.FieldName;
            var cp = p + ParaMgr.INGORE;
            dr[p] = dr[cp];

            return AutoFixConfiguration.AutoFixRules.Remove(afr);
        }

        #endregion

        /// <summary>
        /// 将配置修改项保存到配置文件
        /// </summary>
        /// <param name="cf">测试项配置</param>
        /// <param name="autoFixConfigFile">测试项配置文件名称</param>
        internal static void SaveConfigToConfigFile(AutoFixConfiguration cf, string autoFixConfigFile)
        {
            // Resolves the folder the same way as LoadConfigFromConfigFile, so both target the
            // same file for the same argument.
            string assemblyPath = autoFixConfigFile;
            if (assemblyPath == null)
            {
                assemblyPath = Path.GetDirectoryName(typeof(App).Assembly.Location);
            }
            var xmlFullName = Path.Combine(assemblyPath, ParaMgr.AUTO_FIX_CONFIG);
            var xmlFullNameClone = Path.Combine(assemblyPath, ParaMgr.AUTO_FIX_CONFIG_CLONE);
            var xmlContent = cf.Serializere<AutoFixConfiguration>();
            // StreamWriter replaces any existing file, and it is closed before Deserialize reopens
            // the same path, so the full content is on disk when it is read back.
            StreamWriter xmlsw = new StreamWriter(xmlFullName);
            xmlsw.Write(xmlContent);
            xmlsw.Flush();
            xmlsw.Close();

            AutoFixConfiguration.Deserialize(xmlFullName);
        }



        /// <summary>
        /// 一键批量修复匹配项
        /// </summary>
        internal int FixMatch(DataRow dr)
        {
            int fixCount = 0;

            // The row's standard material mark, trimmed; concatenation rules append it after the
            // connector.
            var mat = ProductManager.GetStandardMark(dr[ParaMgr.PRO_MATERIAL_NAME].ToString()).Trim();

            var pn = dr[ParaMgr.PRO_NAME].ToString();


            // Both general rules (no Symbol) and product-specific rules (with a Symbol) take part
            // here; the lookup below matches a rule's Symbol against the product name.
            var afRules = this.GetAutoFixRules(dr, null).Concat(this.GetAutoFixRules(dr, string.Empty)).ToList();
            // One pass per distinct field name, so each field is written at most once per call
            // even when several rules name it.
            var fixedPros = afRules.Select(ar => ar.FieldName).Distinct();

            foreach (var fp in fixedPros)
            {

                var fieldRules = afRules.Where(ar => ar.FieldName == fp).ToList();
                // An exact, case-sensitive match between Symbol and the product name takes
                // priority over general rules.
                var fixRule = fieldRules.Where(cr => cr.Symbol == pn).FirstOrDefault();
                if (fixRule == null)
                {
                    fixRule = this.GetAutoFixRule(fieldRules);
                }
                if (fixRule != null)
                {
                    if (fixRule.Type == AutoFixRule.RuleType.Concatenation)
                    {
                        // The Length check keeps String.Replace from receiving an empty search
                        // string, which throws. The code removes the mark and the connector from
                        // the rule value, trims it, and appends the connector and the mark: with
                        // mark M and connector C, the value "aCM" becomes "a" and then "aCM"
                        // again.
                        dr[fp] = (mat.Length > 0 ? fixRule.Value.Replace(mat, string.Empty) : fixRule.Value).Replace(ParaMgr.MATERIAL_CONNECTOR, string.Empty).Trim() + ParaMgr.MATERIAL_CONNECTOR + mat;

                        // Both masks are stored as text and parsed with Convert.ToUInt16, so they
                        // must be numeric and at most 65535. The field's bit from Util.fieldsSum
                        // is set here and cleared in the calc mask: a mask of 1 with field bit 4
                        // becomes 5, and a calc mask of 6 becomes 2.
                        var existedCount = Convert.ToUInt16(dr[ParaMgr.ROW_FIX_PROPERTIES].ToString());
                        dr[ParaMgr.ROW_FIX_PROPERTIES] = existedCount | Util.fieldsSum[fp];

                        var clearI = Convert.ToUInt16(dr[ParaMgr.ROW_CALC_PROPERTIES].ToString());
                        dr[ParaMgr.ROW_CALC_PROPERTIES] = clearI & (~Util.fieldsSum[fp]);
                    }

                    else if (fixRule.Type == AutoFixRule.RuleType.UseProperty)
                    {
                        var val = GetTargetConcatenationValue(dr, fixRule);
                        // A failed lookup returns TABLE_ERROR_DEFAULT, and then the field and both
                        // masks stay as they were.
                        if (val != ParaMgr.TABLE_ERROR_DEFAULT)
                        {
                            dr[fp] = val;
                            var existedCount = Convert.ToUInt16(dr[ParaMgr.ROW_FIX_PROPERTIES].ToString());
                            dr[ParaMgr.ROW_FIX_PROPERTIES] = existedCount | Util.fieldsSum[fp];

                            var clearI = Convert.ToUInt16(dr[ParaMgr.ROW_CALC_PROPERTIES].ToString());
                            dr[ParaMgr.ROW_CALC_PROPERTIES] = clearI & (~Util.fieldsSum[fp]);
                        }


                    }

                    // This counts every field with a selected rule whose value differs from its
                    // companion column, whether or not this call changed it.
                    if (dr[fp].ToString() != dr[fp + ParaMgr.INGORE].ToString())
                    {
                        fixCount++;
                    }
                }
            }


            return fixCount;
        }
        /// <summary>
        /// Reads the first configured property through Insulate.GetDataTable and scales it with the
        /// first multiplier and addition. When a second property is configured, the larger of the
        /// two results is used. Any exception, such as a missing array entry or an empty table,
        /// yields TABLE_ERROR_DEFAULT.
        /// </summary>
        private static string GetTargetConcatenationValue(DataRow dr, AutoFixRule fixRule)
        {
            var failValue = ParaMgr.TABLE_ERROR_DEFAULT;
            try
            {
                var useAddWidthAndHeight = fixRule.Properties.Length > 1;

                var propertyName1 = fixRule.Properties[0].ToString();

                var multiplier1 = fixRule.Multipliers[0].ToString();

                var addition1 = fixRule.Additions[0].ToString();
                var findRow = Insulate.GetDataTable(dr, propertyName1).Rows[0];
                var value1 = findRow.GetFldDblVal(multiplier1, addition1);

                var targetValue = value1;
                //获得目标直径值
                if (useAddWidthAndHeight)
                {
                    var propertyName2 = fixRule.Properties[1].ToString();

                    var multiplier2 = fixRule.Multipliers[1].ToString();

                    var addition2 = fixRule.Additions[1].ToString();
                    var value2 = Insulate.GetDataTable(dr, propertyName2).Rows[0].GetFldDblVal(multiplier2, addition2);

                    // Values 40 and 60 give 60, which is formatted with VALUE_FORMAT and followed
                    // by the material mark taken from the first lookup's row.
                    targetValue = value1 > value2 ? value1 : value2;
                }

                var mat = ProductManager.GetStandardMark(findRow[ParaMgr.PRO_MATERIAL_NAME].ToString()).Trim();
                failValue = targetValue.ToString(ParaMgr.VALUE_FORMAT) + mat;

            }
            catch (Exception ex)
            {
                failValue = ParaMgr.TABLE_ERROR_DEFAULT;
            }
            return failValue;
        }
    }
}
