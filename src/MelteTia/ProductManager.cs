/*
 * Evaluates insulation lines held as DataRow objects. From a row's system columns and shapes it
 * picks a calculation method, narrows the region's products down to exactly one, computes a
 * required thickness, picks the smallest catalog thickness at least that large, and writes the
 * result and any message id and text back into the row. SetRegion must run first, because it fills
 * the pipe, duct, material and lambda-sheet dictionaries and RegionConfiguration that the instance
 * lookups read. Static helpers parse preset size strings into maximum or equivalent diameters, map
 * negative calculation results to message ids, and convert separator-joined system paths between
 * localized text and keys.
 */
using MelteTia.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PipeInsulationSize = MelteTia.Data.PipeInsulationSize;
using Region = MelteTia.Data.Region;

namespace MelteTia
{
    /// <summary>
    /// Holds the active region's products and configuration, plus the warning maps and method lists
    /// derived from them. Reading the product dictionaries before SetRegion, or after
    /// ResetCustomRegionDefinitionRemoveData, dereferences null.
    /// </summary>
    internal sealed class ProductManager
    {
        /// <summary>
        /// Exposed only through SoftwareVersion. SetRegion never assigns it; the reset method
        /// clears it.
        /// </summary>
        private string _versionUsed;
        private string _regionName;
        private string _regionDescription;
        private string _regionDataFormat;
        /// <summary>
        /// Pipe products keyed by ProductName. Built with ToDictionary, so two pipe products
        /// sharing a name make SetRegion throw.
        /// </summary>
        private Dictionary<string, Product> _pipeProducts;
        /// <summary>
        /// Duct products keyed by ProductName. The same name may also appear in _pipeProducts,
        /// which is why name lookups here search both maps.
        /// </summary>
        private Dictionary<string, Product> _ductProducts;
        private Dictionary<string, Material> _materials;
        /// <summary>
        /// Lambda sheets keyed by Name. This is null when the region carries no sheets, so
        /// GetThickness and GetThicknessTable then fail on lookup.
        /// </summary>
        private Dictionary<string, LambdaSheet> _ductSheetNames;

        /// <summary>
        /// Deserialized from the Region in SetRegion. It supplies system paths, method ids per
        /// path, thickness configurations and the index-to-method map.
        /// </summary>
        internal RegionConfiguration RegionConfiguration;
        /// <summary>
        /// Maps each product name to its thickness-table id strings, as split from the region's
        /// '|'-joined lists. Duplicates are skipped.
        /// </summary>
        internal Dictionary<string, List<string>> WarnMessagesByConfigStr;
        /// <summary>
        /// Maps each product family to every thickness-table id used by any product of that family.
        /// </summary>
        internal Dictionary<string, List<string>> WarnMessagesByFamilyName;
        /// <summary>
        /// Keyed by a thickness-table id, minus its last character when that character falls in a
        /// range bounded by two StringTable values. Each value is the list of families using that
        /// id.
        /// </summary>
        internal Dictionary<string, List<string>> WarnMessagesByProductName;
        /// <summary>
        /// Collects thickness-table ids per system, Pipes or Ducts, depending on which product
        /// dictionary the product name was found in.
        /// </summary>
        internal Dictionary<Product.SystemType, List<string>> WarnMessagesBySystem;
        /// <summary>
        /// One description per method id, chosen in SetRegion by language fallback. It is only
        /// rebuilt when the region is not in Export mode and carries descriptions.
        /// </summary>
        internal Dictionary<string, MethodItemDescription> MethodsDescriptionsReference;
        internal List<MethodItem> AllMethodItems;
        internal List<MethodItem> AllPipeMethodItems;
        internal List<MethodItem> AllDuctMethodItems;

        /// <summary>
        /// Receives one calculation item per index key from EvaluateProductConfigCalculations.
        /// </summary>
        internal NewValueMergeHandler ValueMergeHandler = new NewValueMergeHandler();

        /// <summary>
        /// Replaced in the constructor. In error paths it is also used as a prefix that is
        /// concatenated in front of message text written into row columns.
        /// </summary>
        private string _defaultFilePath = @"Service\Is_700_Coordination_Calc_Vers.1-1-1-11-31-25.txt";

        internal ProductManager()
        {
            // The prefix comes from the localized "DefaultProductsFile" text, so the value depends
            // on the language active when the manager is created.
            _defaultFilePath = Localization.GetText("DefaultProductsFile", null) + @"Data\Service\Is_700_Coordination_Calc_Vers.1-1-1-11-31-25.txt";
        }

        /// <summary>
        /// Returns a string, despite the object return type. A single Round shape gives the text
        /// before the first 'X' or 'Ø'. Rectangular plus Round gives two values joined by a
        /// StringTable separator. Any other shape set gives the largest perimeter-equivalent
        /// diameter as an integer string.
        /// </summary>
        internal static object GetInsulationDiameter(System.Data.DataRow productRow)
        {
            var preSetValue = productRow["PreSetValue"].ToString();
            var dataRowShapes = GetShapes(productRow);

            // For example, "160Ø" or "160X2" both yield "160", because the upper-cased value is
            // split on either marker and the first piece is kept.
            if (dataRowShapes.Length == 1 && dataRowShapes[0] == Product.Shape.Round)
                return preSetValue.ToUpper().Split(new[] { 'X', 'Ø' })[0];

            // Segments are separated by '-'. A segment containing 'X' is treated as width by
            // height; a segment ending in 'Ø' is treated as a diameter. Each category keeps its
            // own maximum.
            if (dataRowShapes.Contains(Product.Shape.Rectangular) && dataRowShapes.Contains(Product.Shape.Round))
            {
                bool usePerimeterCalculation = true;
                string[] preSetValueArray = preSetValue.Split(new[] { '-' });
                double rectOrOvalToCheck = 0;
                double roundToCheck = 0;

                foreach (string sett in preSetValueArray)
                {
                    try
                    {
                        if (sett.ToUpper().Contains("X"))
                        {
                            string[] width_height_strings = sett.ToUpper().Split('X');
                            double width = Convert.ToDouble(width_height_strings[0]);
                            double height = Convert.ToDouble(width_height_strings[1]);
                            if (usePerimeterCalculation)
                            {
                                // Equivalent diameter from perimeter: 2·(w+h)/π, rounded. For
                                // 300X200 this is 1000/3.1416 = 318.3, which rounds to 318.
                                double perimEquivDia = Math.Round((2 * (width + height) / Math.PI));
                                rectOrOvalToCheck = Math.Max(rectOrOvalToCheck, perimEquivDia);
                            }
                            else
                                rectOrOvalToCheck = Math.Max(rectOrOvalToCheck, Math.Max(width, height));
                        }
                        else if (sett.ToUpper().EndsWith("Ø"))
                        {
                            double diameter = Convert.ToDouble(sett.ToUpper().Split('Ø')[0]);
                            roundToCheck = Math.Max(roundToCheck, diameter);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                // The output order follows the first declared shape. Rectangular first gives
                // "rect<sep>round"; otherwise round comes first.
                if (dataRowShapes[0] != Product.Shape.Round)
                    return rectOrOvalToCheck.ToString(CultureInfo.InvariantCulture) + StringTable.Get(279873506) + roundToCheck.ToString(CultureInfo.InvariantCulture);
                return roundToCheck.ToString(CultureInfo.InvariantCulture) + StringTable.Get(279873506) + rectOrOvalToCheck.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // Every '-' segment is expected to be WxH. A segment without 'X' throws on index
                // [1] and is ignored.
                bool usePerimeterCalculation = true;
                string[] preSetValueArray = preSetValue.Split(new[] { '-' });
                double maxToCheck = 0;

                foreach (string sett in preSetValueArray)
                {
                    try
                    {
                        string[] width_height_strings = sett.ToUpper().Split('X');
                        double width = Convert.ToDouble(width_height_strings[0]);
                        double height = Convert.ToDouble(width_height_strings[1]);
                        if (usePerimeterCalculation)
                        {
                            double perimEquivDia = Math.Round((2 * (width + height) / Math.PI));
                            maxToCheck = Math.Max(maxToCheck, perimEquivDia);
                        }
                        else
                            maxToCheck = Math.Max(maxToCheck, Math.Max(width, height));
                    }
                    catch (Exception)
                    {

                    }
                }
                // With no parseable segment, maxToCheck stays 0 and "0" is returned.
                return ((int)Math.Round(maxToCheck)).ToString(CultureInfo.InvariantCulture);
            }
        }

        internal static object GetInsulationMax(System.Data.DataRow productRow)
        {
            var preSetValue = productRow["PreSetValue"].ToString();
            var dataRowShapes = GetShapes(productRow);

            return GetInsulationMax(preSetValue, dataRowShapes);
        }

        /// <summary>
        /// Splits preSetValue on UIController.ItemsSeparator, dropping empty pieces, and
        /// accumulates separate maxima for rectangular, round and oval sizes. It then emits one
        /// value per entry in productRowShapes, in that order, each followed by the StringTable
        /// separator.
        /// </summary>
        internal static object GetInsulationMax(string preSetValue, Product.Shape[] productRowShapes)
        {
            bool usePerimeterCalculation = true;
            string[] itemsSeparators = new string[] { UIController.ItemsSeparator };
            // RemoveEmptyEntries means an empty preSetValue gives no segments, and every emitted
            // value is then 0.
            string[] preSetValueArray = preSetValue.Split(itemsSeparators, StringSplitOptions.RemoveEmptyEntries);
            double width_height = 0;
            double round = 0;
            double oval = 0;
            string dims;
            // Each segment is routed by its separators to one of three accumulators. Failures
            // inside leave the accumulators unchanged.
            foreach (string sett in preSetValueArray)
                GetInsulationMax(usePerimeterCalculation, ref width_height, ref round, ref oval, sett);

            dims = string.Empty;
            // For shapes [Rectangular, Round] with segments giving 266 and 160, dims becomes
            // "266<sep>160<sep>". A repeated shape repeats its value, and unrecognized shapes use
            // the rectangular maximum.
            for (int i = 0; i < productRowShapes.Length; i++)
            {
                if (productRowShapes[i] == Product.Shape.Round)
                    dims += round.ToString(CultureInfo.InvariantCulture) + StringTable.Get(279873506);
                else if (productRowShapes[i] == Product.Shape.Oval)
                    dims += oval.ToString(CultureInfo.InvariantCulture) + StringTable.Get(279873506);
                else
                    dims += width_height.ToString(CultureInfo.InvariantCulture) + StringTable.Get(279873506);
            }
            // Only trailing ';' characters are stripped. CalculateThickness later splits this
            // result on ';' and parses each piece as an integer.
            dims = dims.TrimEnd(';');
            return dims;
        }

        /// <summary>
        /// Handles a plain round size. It removes a trailing LessEqualThan marker and a leading
        /// GreaterEqualThan marker, parses the remaining number with its unit text removed, and
        /// raises width_height if the number is larger.
        /// </summary>
        private static void GetInsulationMax(ref double width_height, string size)
        {
            try
            {
                string preSetValue = size;
                string maxText = UIController.LessEqualThan;
                string otherText = UIController.GreaterEqualThan;
                // The Substring length uses size rather than preSetValue. Both are equal at this
                // point, because preSetValue has not yet been changed.
                if (preSetValue.EndsWith(maxText))
                    preSetValue = preSetValue.Substring(0, size.Length - maxText.Length);
                if (preSetValue.StartsWith(otherText))
                    preSetValue = preSetValue.Substring(otherText.Length);
                double currentValue = ParseValue(preSetValue);
                width_height = Math.Max(width_height, currentValue);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Routing order matters: MultipleX is tested first, so a segment containing both
        /// separators is accumulated as rectangular. Only segments without either separator are
        /// treated as round.
        /// </summary>
        private static void GetInsulationMax(bool usePerimeterCalculation, ref double width_height, ref double round, ref double oval, string size)
        {
            try
            {
                if (size.Contains(UIController.MultipleX))
                    GetInsulationMax(usePerimeterCalculation, ref width_height, size);
                else if (size.Contains(UIController.MultipleASPECT))
                    GetInsulationMax(usePerimeterCalculation, ref oval, size);
                else
                    GetInsulationMax(ref round, size);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Converts one WxH or oval segment into an equivalent round diameter and raises
        /// roundOrOval if the result is larger. isOval is re-derived here from the segment text,
        /// not taken from the caller's routing.
        /// </summary>
        private static void GetInsulationMax(bool usePerimeterCalculation, ref double roundOrOval, string preSetValue)
        {
            try
            {
                bool isOval = preSetValue.Contains(UIController.MultipleASPECT);
                string separator = isOval ? UIController.MultipleASPECT : UIController.MultipleX;
                string offset = isOval ? UIController.GreaterEqualThanASPECT : UIController.GreaterEqualThanX;

                // Strips the GreaterEqualThan marker that matches the separator, so a segment like
                // "≥300X200" parses as two plain numbers. An empty marker would make Replace
                // throw, which is why it is checked first.
                preSetValue = string.IsNullOrEmpty(offset) ? preSetValue : preSetValue.Replace(offset, string.Empty);

                string[] width_height_strings = preSetValue.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                // A segment with only one number after the split throws on index [1]. The catch
                // below then leaves roundOrOval unchanged.
                double width = ParseValue(width_height_strings[0]);
                double height = ParseValue(width_height_strings[1]);

                if (usePerimeterCalculation)
                {
                    // Rectangular case: area w·h and half perimeter w+h feed
                    // 1.3·A^0.625/(w+h)^0.25. For 300×200 that is 1.3·60000^0.625/500^0.25 =
                    // 1.3·969/4.73, which rounds to 266.
                    double sectionArea = width * height;
                    double perimeter = 2 * (width + height);
                    // An oval is modeled as a rectangle with two semicircular ends. For 400×200:
                    // area = π·200²/4 + 200·200 = 71416, perimeter = π·200 + 2·200 = 1028.3, and
                    // 1.55·71416^0.625/1028.3^0.25 = 1.55·1080/5.66, which rounds to 296.
                    if (isOval)
                    {
                        double minSize = Math.Min(width, height);
                        double maxSize = Math.Max(width, height);
                        sectionArea = (Math.PI * (minSize * minSize) / 4) + minSize * (maxSize - minSize);
                        perimeter = Math.PI * minSize + 2 * (maxSize - minSize);
                    }
                    double equivDia = isOval ?
                        Math.Round(1.55 * Math.Pow(sectionArea, 5 / 8.0) / Math.Pow(perimeter, 1 / 4.0)) :
                        Math.Round(1.3 * Math.Pow(sectionArea, 5 / 8.0) / Math.Pow(perimeter / 2, 1 / 4.0));

                    roundOrOval = Math.Max(roundOrOval, equivDia);
                }
                else
                    roundOrOval = Math.Max(roundOrOval, Math.Max(width, height));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Checks rectangular duct sizes against a fixed 2250 mm limit on width plus height. It
        /// returns false and sets msgId and resultMessage to 117 on failure. On success msgId is
        /// left as the caller passed it, and resultMessage is null.
        /// </summary>
        internal static bool CheckFitInRevit(System.Data.DataRow productRow, ref int msgId, ref ResultMessage resultMessage)
        {
            bool isValid = true;
            resultMessage = null;

            int revitMaxDuctSizeDefaultMM = 2250;

            Product.PartType productPartType = GetPartType(productRow);
            Product.Shape[] productDataRowShapes = GetShapes(productRow);
            // Rectangular section parts use the SectionWidth and SectionHeight columns instead of
            // PreSetValue. Convert.ToInt16 throws on non-integer text or values above 32767. For
            // 1200 and 1000 the sum of 2200 passes; for 1200 and 1100 the sum of 2300 fails.
            if (productPartType == Product.PartType.Section && productDataRowShapes.Contains(Product.Shape.Rectangular))
            {
                Int16 ductSectionWidth = Convert.ToInt16(productRow["SectionWidth"].ToString());
                int ductSectionHeight = Convert.ToInt16(productRow["SectionHeight"].ToString());
                isValid = ductSectionWidth + ductSectionHeight <= revitMaxDuctSizeDefaultMM;
                if (!isValid)
                {
                    msgId = 117;
                    resultMessage = new ResultMessage(117);
                }
                return isValid;
            }

            var preSetValue = productRow["PreSetValue"].ToString();
            // Other rectangular parts take the largest w+h over the '-' separated WxH segments.
            // Segments that fail to parse are skipped, so an unparseable preset counts as 0 and
            // passes.
            if (productDataRowShapes.Contains(Product.Shape.Rectangular))
            {
                string[] preSetValueArray = preSetValue.Split(new[] { '-' });

                double maxValue = 0;
                foreach (string size in preSetValueArray)
                {
                    try
                    {
                        if (size.ToUpper().Contains("X"))
                        {
                            string[] width_height_strings = size.ToUpper().Split('X');
                            double width = Convert.ToDouble(width_height_strings[0]);
                            double height = Convert.ToDouble(width_height_strings[1]);
                            maxValue = Math.Max(maxValue, width + height);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                isValid = maxValue <= revitMaxDuctSizeDefaultMM;
            }
            else
                isValid = true;

            if (!isValid)
            {
                msgId = 117;
                resultMessage = new ResultMessage(117);
            }
            return isValid;
        }

        /// <summary>
        /// Maps a calculation result code to a ResultMessage. It returns true when a message was
        /// produced and false only for a positive result, which callers treat as a usable
        /// thickness. The branches are tested top to bottom, so their order decides which id wins
        /// for overlapping ranges.
        /// </summary>
        private bool SetMessageForCalcResult(int calcResult, ICalculationItem calculationMethod, object[] clbkArgs, ref ResultMessage invalidCalcMessage)
        {
            int msgId_loc = 0;
            bool isNotExport = UIController.GetCurrentRegionConfiguration().RegionGUIMode != "Export";
            // isNotExport is negated here, so this branch applies only in Export mode: any
            // negative result there becomes message 102 before the other ranges are considered.
            if (calcResult < 0 && !isNotExport)
            {
                msgId_loc = 102;
                invalidCalcMessage = new ResultMessage(msgId_loc);
            }
            else if (calcResult <= UIController.NORESULT)
            {
                // Any result at or below UIController.NORESULT gives 199 before the ≤ -4 branch is
                // reached.
                msgId_loc = 199;
                invalidCalcMessage = new ResultMessage(msgId_loc);
            }
            else if (calcResult <= -4)
            {
                // For results ≤ -4 listed in the region's NoValueMsgsByMsgId, message 116 is used.
                // Its text comes from the method's own no-result key when present, otherwise from
                // a shared default key. calculationMethod must be a CalculationItem in this and
                // the other key-reading branches.
                if (UIController.GetCurrentRegionConfiguration().NoValueMsgsByMsgId.ContainsKey(calcResult))
                {
                    string msgStr;
                    string methodMsgKey = (calculationMethod as CalculationItem).GetNoResultMessageKey();
                    if (!string.IsNullOrWhiteSpace(methodMsgKey))
                        msgStr = Localization.GetText(methodMsgKey, null);
                    else
                        msgStr = Localization.GetText(StringTable.Get(279894068), null);
                    msgId_loc = 116;
                    invalidCalcMessage = new ResultMessage(msgId_loc, msgStr);
                }
                else if (calcResult == UIController.OWNERAGAIN && clbkArgs != null)
                {
                    // The owner message needs the callback arguments. When the calculation
                    // returned none, the result falls through to the generic 198 message.
                    SetOwnerMessage(calcResult, clbkArgs, ref msgId_loc, ref invalidCalcMessage);
                }
                else
                {
                    string msgStr = Localization.GetText(StringTable.Get(279894068), null);
                    string methodMsgKey = (calculationMethod as CalculationItem).GetNoResultMessageKey();
                    if (!string.IsNullOrWhiteSpace(methodMsgKey))
                        msgStr = Localization.GetText(methodMsgKey, null);
                    msgId_loc = 198;
                    invalidCalcMessage = new ResultMessage(msgId_loc, msgStr);
                }
            }
            else if (calcResult < -2)
            {
                // Only -3 reaches this branch, since ≤ -4 was handled above.
                msgId_loc = 199;
                invalidCalcMessage = new ResultMessage(msgId_loc);
            }
            else if (calcResult < -1)
            {
                // Only -2 reaches this branch: the default id is 196, replaced by 116 with the
                // method's text when the method defines a no-result key.
                msgId_loc = 196;
                invalidCalcMessage = new ResultMessage(msgId_loc);
                string methodMsgKey = (calculationMethod as CalculationItem).GetNoResultMessageKey();
                if (!string.IsNullOrWhiteSpace(methodMsgKey))
                {
                    string msgStr = Localization.GetText(methodMsgKey, null);
                    msgId_loc = 116;
                    invalidCalcMessage = new ResultMessage(msgId_loc, msgStr);
                }
            }
            else if (calcResult <= 0)
            {
                // -1 and 0 both mean no thickness and give 104. Any positive result skips every
                // branch and returns false.
                msgId_loc = 104;
                invalidCalcMessage = new ResultMessage(msgId_loc);
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Writes the evaluation outcome into the row's display columns. invalidCalcMessage must be
        /// non-null whenever msgId is non-zero. A zero msgId clears the message columns.
        /// </summary>
        private void FillRowData(DataRow productRow, string unitSuffix, int msgId, string msg, int bestThickness, ResultMessage invalidCalcMessage)
        {
            // bestThickness is 0 when no catalog size fits, so the row then shows "0" plus the
            // unit suffix next to the error.
            productRow[UIController.UIDataCols.ProdBestThickness] = bestThickness.ToString() + unitSuffix;
            if (msgId != 0)
            {
                productRow[UIController.UIDataCols.ProdClbkMsg] = _defaultFilePath + msg;
                productRow[UIController.UIDataCols.ProdMsgId] = msgId;
                productRow[UIController.UIDataCols.ProdMsgStr] = invalidCalcMessage.GetCompleteMessage();
                productRow[UIController.UIDataCols.ErrIcon] = string.Empty;
                productRow[UIController.UIDataCols.ErrMsg] = invalidCalcMessage.GetShortMessage();
            }
            else
            {
                productRow[UIController.UIDataCols.ProdMsgId] = 0;
                productRow[UIController.UIDataCols.ProdMsgStr] = string.Empty;
                productRow[UIController.UIDataCols.ErrIcon] = string.Empty;
                productRow[UIController.UIDataCols.ErrMsg] = string.Empty;
            }

            // When the user-override column lists field keys separated by '|', ProdMsgStr is
            // replaced by a localized note naming those fields. This happens after, and
            // overwrites, any error text written above.
            if (!(productRow[UIController.UIDataCols.ProdUserOwrDataIndex] is DBNull) &&
                productRow[UIController.UIDataCols.ProdUserOwrDataIndex].ToString().Trim() != string.Empty)
            {
                string[] overwrittenKeys = productRow[UIController.UIDataCols.ProdUserOwrDataIndex].ToString().Split('|');
                Dictionary<string, string> displayNames = TextUtils.GetDisplayNames();
                // Every key must exist in TextUtils.GetDisplayNames, or the indexer throws
                // KeyNotFoundException.
                string[] overwrittenNames = overwrittenKeys.Select(x => displayNames[x]).ToArray();
                string quotedNames = StringTable.Get(279886611) + string.Join(StringTable.Get(279869578), overwrittenNames) + StringTable.Get(279886611);
                string overwriteMsg = Localization.GetText(StringTable.Get(279869575), null);
                overwriteMsg = string.Format(overwriteMsg, quotedNames);
                productRow[UIController.UIDataCols.ProdMsgStr] = overwriteMsg;
            }
        }

        /// <summary>
        /// Builds the message for an OWNERAGAIN result from the callback arguments. clbkArgs[0] is
        /// the owner text, and the optional clbkArgs[1] is a reason that selects message 111, 113,
        /// 114 or 112. From SetMessageForCalcResult this is only called with OWNERAGAIN, so the
        /// trailing 197 fallback is not reached from there.
        /// </summary>
        private static void SetOwnerMessage(int calcResult, object[] clbkArgs, ref int msgId, ref ResultMessage invalidCalcMessage)
        {
            if (calcResult == UIController.OWNERAGAIN)
            {
                // The translation lookup tries the text itself, then its key form from
                // TextUtils.ToKey among all translations, and finally falls back to the
                // untranslated owner text.
                string ownerText = clbkArgs[0] as string;
                string translatedText = UIController.GetTranslations().Translate(ownerText);
                if (string.IsNullOrEmpty(translatedText))
                {
                    string ownerKey = TextUtils.ToKey(ownerText);
                    Dictionary<string, string> translations = UIController.GetTranslations().GetAll();
                    if (translations.ContainsKey(ownerKey))
                        translatedText = translations[ownerKey];
                }
                if (string.IsNullOrEmpty(translatedText))
                    translatedText = ownerText;

                if (clbkArgs.Length > 1)
                {
                    string reason = clbkArgs[1] as string;
                    if (reason == StringTable.Get(279871834))
                    {
                        // For this reason the callback must also supply the minimum and maximum as
                        // boxed ints at indexes 2 and 3. The direct cast throws for any other
                        // type.
                        int minValue = (int)clbkArgs[2];
                        int maxValue = (int)clbkArgs[3];
                        string range = string.Format(StringTable.Get(279892955), minValue, maxValue);
                        msgId = 111;
                        invalidCalcMessage = new ResultMessage(msgId, translatedText, range);
                        return;
                    }
                    if (reason == StringTable.Get(279871856))
                    {
                        msgId = 113;
                        invalidCalcMessage = new ResultMessage(msgId, translatedText);
                        return;
                    }
                    if (reason == StringTable.Get(279871823))
                    {
                        msgId = 114;
                        invalidCalcMessage = new ResultMessage(msgId, translatedText);
                        return;
                    }
                    // An unrecognized reason string is passed through verbatim as the message's
                    // third argument.
                    msgId = 112;
                    invalidCalcMessage = new ResultMessage(msgId, translatedText, reason);
                    return;
                }
                msgId = 112;
                invalidCalcMessage = new ResultMessage(msgId, translatedText, null);
                return;
            }
            msgId = 197;
            invalidCalcMessage = new ResultMessage(msgId);
        }

        internal string RegionName
        {
            get { return _regionName; }
            set { _regionName = value; }
        }

        internal string RegionDescription
        {
            get { return _regionDescription; }
            set { _regionDescription = value; }
        }

        internal string RegionDataFormat
        {
            get { return _regionDataFormat; }
            set { _regionDataFormat = value; }
        }

        /// <summary>
        /// Backed by _versionUsed. SetRegion does not assign it, so it keeps whatever a caller set
        /// until the reset clears it.
        /// </summary>
        internal string SoftwareVersion
        {
            get { return _versionUsed; }
            set { _versionUsed = value; }
        }

        /// <summary>
        /// Deserializes the serialized region text and applies it through SetRegion. Any
        /// deserialization failure propagates before the current state is touched.
        /// </summary>
        internal void UpdateCalcMethods(string regionData)
        {
            Region region = Region.Deserialize(regionData);
            SetRegion(region);
        }

        /// <summary>
        /// Replaces all region-derived state: the product, material and sheet dictionaries,
        /// RegionConfiguration, UI settings, and, outside Export mode, the method descriptions,
        /// method lists and warning maps. It finishes by registering calculation items. In Export
        /// mode the description, method and warning members keep the values from the previous
        /// region.
        /// </summary>
        internal void SetRegion(Region region)
        {
            RegionName = region.Name;
            RegionDescription = region.Description;
            RegionDataFormat = region.Version;
            // Products whose System is neither Pipes nor Ducts go into neither dictionary.
            // ToDictionary throws if a name repeats within one system.
            _pipeProducts = region.Products.Where(x => x.System == Product.SystemType.Pipes).ToDictionary(x => x.ProductName);
            _ductProducts = region.Products.Where(x => x.System == Product.SystemType.Ducts).ToDictionary(x => x.ProductName);
            _materials = region.Materials.ToDictionary(x => x.MaterialName);
            // A region without lambda sheets leaves this null. Pipe configurations built later by
            // CreateProductConfiguration then fail.
            _ductSheetNames = region.LambdaSheets != null ? region.LambdaSheets.ToDictionary(x => x.Name) : null;

            RegionConfiguration = RegionConfiguration.Deserialize(region);

            // UIController receives the raw region first and the derived RegionConfiguration at
            // the very end, so settings read in between come from the region itself.
            UIController.SetSettings(region);
            if (region.RegionGUIMode != "Export")
            {
                // Descriptions are indexed two ways: language to (id to description), and id to
                // (language to description). ToDictionary throws if one language lists the same id
                // twice.
                if (region.CalcMethodsDescriptions != null)
                {
                    MethodsDescriptionsReference = new Dictionary<string, MethodItemDescription>();
                    var descriptions = new Dictionary<string, Dictionary<string, MethodItemDescription>>();
                    var descriptionsById = new Dictionary<string, Dictionary<string, MethodItemDescription>>();
                    var langMethodItemDescriptions = region.CalcMethodsDescriptions.ToList();
                    foreach (string lang in langMethodItemDescriptions.Select(x => x.Lang).Distinct().ToList())
                    {
                        descriptions.Add(lang, langMethodItemDescriptions.Where(x => x.Lang == lang).ToDictionary(y => y.Id));
                    }
                    foreach (string id in langMethodItemDescriptions.Select(x => x.Id).Distinct().ToList())
                    {
                        descriptionsById.Add(id, langMethodItemDescriptions.Where(x => x.Id == id).ToDictionary(y => y.Lang));
                    }
                    string language = Localization.Current.GetLanguageCode();

                    string firstFallbackLanguage = StringTable.Get(279882228);
                    string secondFallbackLanguage = StringTable.Get(279864414);
                    // Per id, the choice is the current UI language, then two StringTable fallback
                    // languages, then the first language found for that id. Every id therefore
                    // gets a description, because descriptionsById holds at least one entry for
                    // it.
                    foreach (string id in descriptionsById.Keys)
                    {
                        MethodItemDescription mauxreference = null;
                        if (descriptions.ContainsKey(language) && descriptions[language].ContainsKey(id))
                            mauxreference = descriptions[language][id];
                        if (mauxreference == null && descriptions.ContainsKey(firstFallbackLanguage) && descriptions[firstFallbackLanguage].ContainsKey(id))
                            mauxreference = descriptions[firstFallbackLanguage][id];
                        if (mauxreference == null && descriptions.ContainsKey(secondFallbackLanguage) && descriptions[secondFallbackLanguage].ContainsKey(id))
                            mauxreference = descriptions[secondFallbackLanguage][id];
                        if (mauxreference == null && descriptionsById.ContainsKey(id))
                            mauxreference = descriptionsById[id].Values.First();
                        MethodsDescriptionsReference.Add(id, mauxreference);
                    }
                    // The three lists are requested for all systems (null), pipes only, and ducts
                    // only.
                    AllMethodItems = MethodManager.GetTCalculationItemList(null);
                    AllPipeMethodItems = MethodManager.GetTCalculationItemList(Product.SystemType.Pipes);
                    AllDuctMethodItems = MethodManager.GetTCalculationItemList(Product.SystemType.Ducts);
                }
                else
                {
                    // Without descriptions, the "Catalog" GUI mode uses catalog item lists and
                    // every other non-Export mode uses mixed lists.
                    AllMethodItems = (region.RegionGUIMode == "Catalog") ? MethodManager.GetCatalogCalculationItemList(null) : MethodManager.GetMixedCalculationItemList(null);
                    AllPipeMethodItems = (region.RegionGUIMode == "Catalog") ? MethodManager.GetCatalogCalculationItemList(Product.SystemType.Pipes) : MethodManager.GetMixedCalculationItemList(Product.SystemType.Pipes);
                    AllDuctMethodItems = (region.RegionGUIMode == "Catalog") ? MethodManager.GetCatalogCalculationItemList(Product.SystemType.Ducts) : MethodManager.GetMixedCalculationItemList(Product.SystemType.Ducts);
                }

                // The four warning maps are rebuilt from scratch on every non-Export SetRegion, so
                // entries from an earlier region do not survive.
                WarnMessagesByConfigStr = new Dictionary<string, List<string>>();
                WarnMessagesByFamilyName = new Dictionary<string, List<string>>();
                WarnMessagesByProductName = new Dictionary<string, List<string>>();
                WarnMessagesBySystem = new Dictionary<Product.SystemType, List<string>>();
                // Each product name must exist in the pipe or the duct dictionary, otherwise the
                // duct lookup throws KeyNotFoundException. A name present in both is treated as a
                // pipe.
                foreach (string productName in region.ThicknessTablesIdsByProduct.Keys)
                {
                    Product symbolcatProduct = _pipeProducts.ContainsKey(productName) ? _pipeProducts[productName] : _ductProducts[productName];
                    Product.SystemType productSyste = _pipeProducts.ContainsKey(productName) ? Product.SystemType.Pipes : Product.SystemType.Ducts;

                    string productFamily = symbolcatProduct.ProductFamily;
                    // Ids are '|' separated. Every id must be non-empty, because its last
                    // character is read below.
                    foreach (string thickness_ in region.ThicknessTablesIdsByProduct[productName].Split('|').ToList())
                    {
                        string index = thickness_;
                        string lastchar = thickness_.Substring(thickness_.Length - 1);
                        // When the last character lies between the two StringTable bounds by
                        // string comparison, it is dropped for the product-name map key only. The
                        // other maps store the id unchanged.
                        if (lastchar.CompareTo(StringTable.Get(279882222)) >= 0 && lastchar.CompareTo(StringTable.Get(279869606)) <= 0)
                            index = index.Remove(index.Length - 1);

                        if (!WarnMessagesByProductName.ContainsKey(index))
                            WarnMessagesByProductName.Add(index, new List<string>());
                        if (!WarnMessagesByProductName[index].Contains(productFamily))
                            WarnMessagesByProductName[index].Add(productFamily);

                        if (!WarnMessagesByFamilyName.ContainsKey(productFamily))
                            WarnMessagesByFamilyName.Add(productFamily, new List<string>());
                        if (!WarnMessagesByFamilyName[productFamily].Contains(thickness_))
                            WarnMessagesByFamilyName[productFamily].Add(thickness_);

                        if (!WarnMessagesByConfigStr.ContainsKey(productName))
                            WarnMessagesByConfigStr.Add(productName, new List<string>());
                        if (!WarnMessagesByConfigStr[productName].Contains(thickness_))
                            WarnMessagesByConfigStr[productName].Add(thickness_);

                        if (!WarnMessagesBySystem.ContainsKey(productSyste))
                            WarnMessagesBySystem.Add(productSyste, new List<string>());
                        if (!WarnMessagesBySystem[productSyste].Contains(thickness_))
                            WarnMessagesBySystem[productSyste].Add(thickness_);
                    }
                }
                // Registers calculation items for the region's own configuration only; aggregated
                // configurations are handled by a separate call with true.
                EvaluateProductConfigCalculations(false);
            }
            UIController.SetSettings(RegionConfiguration);
        }

        /// <summary>
        /// With false, only the current RegionConfiguration is registered. With true, every
        /// aggregated setting of the current region configuration is registered in turn;
        /// ToDictionary throws if two of them share a Name.
        /// </summary>
        internal void EvaluateProductConfigCalculations(bool agreegedConfigsOnly)
        {
            if (!agreegedConfigsOnly)
            {
                EvaluateProductConfigCalculations(RegionConfiguration);
                return;
            }
            Dictionary<string, RegionConfiguration> configsDictionary = UIController.GetSettingsManager()
                .GetAggregatedSettings(UIController.GetCurrentRegionConfiguration()).ToDictionary(x => x.Name);
            foreach (string key in configsDictionary.Keys)
            {
                RegionConfiguration config = configsDictionary[key];
                EvaluateProductConfigCalculations(config);
            }
        }

        /// <summary>
        /// Resolves each index key's method reference through CalculationItem.GetMethods and hands
        /// the result to ValueMergeHandler. Keys whose reference resolves to null are skipped.
        /// </summary>
        private void EvaluateProductConfigCalculations(RegionConfiguration regionConfiguration)
        {
            foreach (string key in regionConfiguration.GetIndexCalculationsReference().Keys)
            {
                ICalculationItem calcItem = CalculationItem.GetMethods(regionConfiguration.GetIndexCalculationsReference()[key]);
                if (calcItem != null)
                    ValueMergeHandler.SetCalculationItem(key, calcItem);
            }
        }

        /// <summary>
        /// Clears names, the version and the product and material dictionaries.
        /// RegionConfiguration, _ductSheetNames, the warning maps and the method lists are left in
        /// place. Product lookups throw until SetRegion runs again.
        /// </summary>
        internal void ResetCustomRegionDefinitionRemoveData()
        {
            RegionName = null;
            RegionDescription = null;
            RegionDataFormat = null;
            SoftwareVersion = null;
            _pipeProducts = null;
            _ductProducts = null;
            _materials = null;
        }

        /// <summary>
        /// Returns the distinct product families of the system named by the first node of newType
        /// that apply to the given shape. An unparsed system, equal to the enum default, gives an
        /// empty list.
        /// </summary>
        internal List<string> DeterminatesMethodsBySystemAndShapeSelected(string newType, Product.Shape shape)
        {
            Product.SystemType system = GetSystemType(newType);
            if (system == default(Product.SystemType))
            {
                return new List<string>();
            }
            Dictionary<string, Product> refProds = (system == Product.SystemType.Pipes) ? _pipeProducts : _ductProducts;

            List<string> selectedMethodById;
            // Unknown or the default shape disables shape filtering, so every family of the system
            // is returned.
            if ((shape == Product.Shape.Unknown) || (shape == default(Product.Shape)))
                selectedMethodById = refProds.Values.Where(x => true).Select(y => y.ProductFamily).Distinct().ToList();
            else
                selectedMethodById = refProds.Values.Where(x => PSC_Applies(x, shape)).Select(y => y.ProductFamily).Distinct().ToList();

            return selectedMethodById;
        }

        /// <summary>
        /// Products without declared shapes are treated differently by system: pipes then fit only
        /// Round, and ducts then fit no shape at all.
        /// </summary>
        private bool PSC_Applies(Product product, Product.Shape shape)
        {
            if (product.System == Product.SystemType.Pipes)
            {
                if (product.Shapes == null || product.Shapes.Length == 0)
                {
                    return shape == MelteTia.Data.Product.Shape.Round;
                }
                else
                    return product.Shapes.Contains(shape);
            }
            else
            {
                if (product.Shapes == null || product.Shapes.Length == 0)
                {
                    return false;
                }
                else
                    return product.Shapes.Contains(shape);
            }
        }

        internal List<string> DeterminatesProductsNamesBySystemAndShapeSelected(ICalculationItem calculationMethod)
        {
            return calculationMethod.GetProductNames();
        }

        /// <summary>
        /// Partitions the method's items by whether they carry the given warning and may show a
        /// modal dialog. It returns true when the caller should reject the choice. An item with
        /// matching or any warnings goes to pipeMethodItems; the rest go to productMethodItems. It
        /// returns false without checks when the string starts with DefaultThickeness or the method
        /// is null.
        /// </summary>
        internal static bool CheckCalcMethodForProduct(ICalculationItem calculationMethod, string stateCalcMethodInvalidStr)
        {
            bool allOk = true;
            if (stateCalcMethodInvalidStr == null || !stateCalcMethodInvalidStr.StartsWith(UIController.DefaultThickeness))
            {
                if (calculationMethod != null)
                {
                    List<MethodItem> pipeMethodItems = new List<MethodItem>();
                    List<MethodItem> productMethodItems = new List<MethodItem>();
                    foreach (MethodItem item in calculationMethod.GetMethodItems())
                    {
                        List<string> warnMessagesInCalculationMethod = item.GetWarnMessagesInCalculationMethod(null);
                        // With no warning string, an item counts as clean only if it has no
                        // warnings at all. With a string, it counts as clean if that particular
                        // warning is absent.
                        if (stateCalcMethodInvalidStr == null && warnMessagesInCalculationMethod.Count == 0)
                            productMethodItems.Add(item);
                        else if (stateCalcMethodInvalidStr != null && !warnMessagesInCalculationMethod.Contains(stateCalcMethodInvalidStr))
                            productMethodItems.Add(item);
                        else
                            pipeMethodItems.Add(item);
                    }
                    // The dialogs appear only when at least one clean item exists. If every item
                    // carries the warning, nothing is shown and false is returned.
                    if (productMethodItems.Count > 0)
                    {
                        string errMsg = string.Empty;
                        if (stateCalcMethodInvalidStr != null)
                            errMsg = string.Format(Localization.GetText(StringTable.Get(279869662), null) + StringTable.Get(279869666),
                                "Product " + string.Join(", ", productMethodItems.Select(x => x.GetDisplayName()).ToList()) + StringTable.Get(279898014), stateCalcMethodInvalidStr);
                        else
                            errMsg = string.Format(Localization.GetText(StringTable.Get(279869752), null) + "\n",
                                "Product " + string.Join(", ", productMethodItems.Select(x => x.Id).ToList()) + StringTable.Get(279898014));
                        if (pipeMethodItems.Count > 0)
                        {
                            errMsg += string.Format(Localization.GetText(StringTable.Get(279869768), null) + StringTable.Get(279869855), string.Join(", ", pipeMethodItems.Select(x => x.GetDisplayName()).ToList()));
                            errMsg += "\n" + Localization.GetText(StringTable.Get(279873037), null);
                            // With mixed items the user decides: Yes keeps the choice, and any
                            // other answer marks it rejected.
                            if (MessageBox.Show(errMsg, Localization.GetText(StringTable.Get(279898053), null), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                                allOk = false;
                        }
                        else if (stateCalcMethodInvalidStr != null)
                        {
                            // The remaining cases show an error box with only OK and always reject
                            // the choice.
                            errMsg += Localization.GetText(StringTable.Get(279869836), null);
                            MessageBox.Show(errMsg, Localization.GetText(StringTable.Get(279898053), null), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            allOk = false;
                        }
                        else
                        {
                            errMsg += Localization.GetText(StringTable.Get(279869919), null);
                            MessageBox.Show(errMsg, Localization.GetText(StringTable.Get(279898053), null), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            allOk = false;
                        }
                    }
                }
            }
            // allOk is inverted here, so true means "not ok".
            return !allOk;
        }

        /// <summary>
        /// Only the first non-empty node of the separator-joined path is used. It is turned from
        /// localized text into a key and parsed as a SystemType. An empty or separator-only string
        /// throws on pathNodes[0].
        /// </summary>
        internal static Product.SystemType GetSystemType(string productSystemStr)
        {
            string[] pathNodes = productSystemStr.Split(new string[] { StringTable.Get(279894634) }, StringSplitOptions.RemoveEmptyEntries);
            return UtilsEnums.Parse<Product.SystemType>(Localization.GetKey(pathNodes[0]));
        }

        /// <summary>
        /// Returns null when no product has this name. Otherwise it returns a header plus one entry
        /// per matching product with its ErrMsg description, without wrapping. Because both
        /// dictionaries are keyed by name, at most two products match.
        /// </summary>
        internal string GetProductFamilyByName(string productRow)
        {
            var mProducts = _pipeProducts.Values.Where(x => x.ProductName == productRow);
            var dbProducts = _ductProducts.Values.Where(x => x.ProductName == productRow);
            if (mProducts.Count() == 0 && dbProducts.Count() == 0)
                return null;
            else
            {
                string estr = Localization.GetText(StringTable.Get(279902491), null) + "Special error for Line in File for : " + productRow + "\n";
                if (mProducts.Count() > 0)
                {
                    foreach (var product in mProducts)
                        estr = AppendProductToErrorMessage(estr, product, null);
                }
                if (dbProducts.Count() > 0)
                {
                    foreach (var product in dbProducts)
                        estr = AppendProductToErrorMessage(estr, product, null);
                }
                return estr;
            }
        }

        /// <summary>
        /// Same result as GetProductFamilyByName, but it returns null for blank names or names
        /// starting with DefaultThickeness, and wraps each description to 400 pixels when graphics
        /// is non-null.
        /// </summary>
        internal string GetAllErrorForProduct(string productRow, Graphics graphics)
        {
            if (string.IsNullOrWhiteSpace(productRow))
                return null;
            if (productRow.StartsWith(UIController.DefaultThickeness))
                return null;

            var mProducts = _pipeProducts.Values.Where(x => x.ProductName == productRow);
            var dbProducts = _ductProducts.Values.Where(x => x.ProductName == productRow);
            if (mProducts.Count() == 0 && dbProducts.Count() == 0)
                return null;
            else
            {
                string estr = Localization.GetText(StringTable.Get(279902491), null) + "Special error for Line in File for : " + productRow + "\n";
                if (mProducts.Count() > 0)
                {
                    foreach (var product in mProducts)
                        estr = AppendProductToErrorMessage(estr, product, graphics);
                }
                if (dbProducts.Count() > 0)
                {
                    foreach (var product in dbProducts)
                        estr = AppendProductToErrorMessage(estr, product, graphics);
                }
                return estr;
            }
        }

        /// <summary>
        /// Returns the text itself, wrapped to 400 pixels in the status font when a Graphics is
        /// available, or null for blank input.
        /// </summary>
        internal string GetErrorMessageFromProductName(string productRow, Graphics graphics)
        {
            if (string.IsNullOrWhiteSpace(productRow))
                return null;
            if (graphics != null)
                return TryTransformText(productRow, System.Drawing.SystemFonts.StatusFont, 400, graphics);
            return productRow;
        }

        /// <summary>
        /// Appends "\n-&gt; " plus the product name and a StringTable separator, then that
        /// product's ErrMsg text in the current language. If the current language has no
        /// descriptions, the text from a StringTable fallback language is used.
        /// </summary>
        private static string AppendProductToErrorMessage(string estr, Product mProduct, Graphics graphics)
        {
            estr += "\n-> " + mProduct.ProductName + StringTable.Get(279869938);
            try
            {
                // ToDictionary throws if a language lists the same FieldName twice. That failure,
                // a missing ErrMsg entry, or null Descriptions all land in the catch, leaving only
                // the name line appended.
                Dictionary<string, Description> mDescriptions = mProduct.Descriptions.Where(x => (x.Language == UIController.GetCurrentLanguage())).ToDictionary(x => x.FieldName);
                if (mDescriptions.Count == 0)
                    mDescriptions = mProduct.Descriptions.Where(x => (x.Language == StringTable.Get(279882228))).ToDictionary(x => x.FieldName);

                string errStr = mDescriptions["ErrMsg"].Text;
                string errStrSized = (graphics == null) ? errStr : TryTransformText(mDescriptions["ErrMsg"].Text, System.Drawing.SystemFonts.StatusFont, 400, graphics);
                estr += errStrSized + "\n";
            }
            catch (Exception)
            {
                // Only the null-Descriptions case notifies the user; the other failures are
                // silent.
                if (mProduct.Descriptions == null)
                {
                    MessageBox.Show(string.Format("Product definition file for product {0} has incorrect. Please, check text file.", mProduct.ProductName));
                }
            }
            return estr;
        }

        /// <summary>
        /// Greedy word wrap. It walks whitespace positions and measures the text from the last
        /// break up to each whitespace. When that exceeds header_width, it breaks before the word
        /// just measured.
        /// </summary>
        private static string TryTransformText(string messageText, Font fontUsed, int header_width, Graphics graphics)
        {
            if (string.IsNullOrEmpty(messageText))
                return string.Empty;

            StringBuilder outMsg = new StringBuilder();
            int start_index = 0;
            int last_found_space_index = 0;
            // Any whitespace character, including tabs and existing newlines, counts as a break
            // opportunity.
            Regex re = new Regex(@"\s");
            while (true)
            {
                Match m = re.Match(messageText, start_index);
                if (!m.Success)
                    break;
                // start_index still points just past the previous whitespace here. The flushed
                // line therefore ends with that whitespace character before the inserted newline.
                if (graphics.MeasureString(messageText.Substring(last_found_space_index, m.Index - last_found_space_index), fontUsed).Width > header_width)
                {
                    outMsg.Append(messageText.Substring(last_found_space_index, start_index - last_found_space_index) + Environment.NewLine);
                    last_found_space_index = start_index;
                }

                start_index = m.Index + 1;
            }
            // The tail after the last break is appended without being measured, so the final line
            // can exceed header_width.
            outMsg.Append(messageText.Substring(last_found_space_index, messageText.Length - last_found_space_index));
            return outMsg.ToString();
        }

        /// <summary>
        /// Collects up to one pipe and one duct product with this name, pipes first. The
        /// dictionaries hold at most one entry per name each.
        /// </summary>
        internal List<Product> GetProductsByName(string productName)
        {
            var mProducts = _pipeProducts.Values.Where(x => x.ProductName == productName);
            var dbProducts = _ductProducts.Values.Where(x => x.ProductName == productName);
            List<Product> products_ = new List<Product>();
            products_.AddRange(mProducts);
            products_.AddRange(dbProducts);
            return products_;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes by the caller change this manager's
        /// state.
        /// </summary>
        internal Dictionary<string, Product> GetDuctProducts()
        {
            return _ductProducts;
        }

        internal Dictionary<string, Product> GetPipeProducts()
        {
            return _pipeProducts;
        }

        /// <summary>
        /// Thicknesses come back in ascending size order from GetThicknesses, each with the suffix
        /// appended, for example 30 with " U" gives "30 U".
        /// </summary>
        internal List<string> GetThicknessStrings(DataRow productRow, string suffix)
        {
            return GetThicknesses(productRow).Select(x => x.ToString() + suffix).ToList();
        }

        internal List<string> GetThicknessStrings(string productName, string suffix, Product.SystemType productType, int innerDiameter)
        {
            return GetThicknesses(productName, productType, innerDiameter).Select(x => x.ToString() + suffix).ToList();
        }

        /// <summary>
        /// Fills one row's result columns. It resolves the method and product, computes a required
        /// thickness, and picks the smallest catalog thickness that is at least as large. Pipes
        /// additionally need an inner diameter, and ducts without a method fall back to a default
        /// thickness. The order of column writes matters, because GetThicknesses reads back columns
        /// written earlier in this method.
        /// </summary>
        internal void EvaluateLine(DataRow productRow, string productFamily, ICalculationItem calculationMethod)
        {
            Product.SystemType systemType = GetSystemType(productRow);
            // The unit suffix is taken from whatever ProdBestThickness currently holds, so the
            // previous result's unit carries over to the new one.
            string unitSuffix = GetUnitSuffix(productRow[UIController.UIDataCols.ProdBestThickness].ToString());
            string systemPath = string.Empty;
            Product.Shape shape = Product.Shape.None;
            // GetCalcMethodId also fills systemPath and shape, which drive both the default method
            // lookup and GetProductConfiguration.
            string calcMethodId = GetCalcMethodId(productRow, ref systemPath, ref shape);
            bool isNotExport = UIController.GetCurrentRegionConfiguration().RegionGUIMode != "Export";
            // Outside Export mode the path's default method is looked up eagerly; this throws if
            // systemPath has no entry in the region's index map.
            ICalculationItem defaultCalculationMethod = isNotExport ? GetCalcMethodByLineProperties(productRow, systemPath) : null;
            // When the row's family is the localized default label, the family becomes the method
            // id for the path, and the supplied method is replaced by the path's default.
            bool isDefaultUsed = productFamily == Localization.GetText(StringTable.Get(279902646), null);
            if (isDefaultUsed)
            {
                productFamily = calcMethodId;
                calculationMethod = defaultCalculationMethod;
            }

            int msgId = 0;
            MessageHolder productMessage = null;
            string productName = GetProductName(productRow, productFamily, ref msgId, ref productMessage);
            productRow[UIController.UIDataCols.MethodUsed] = calculationMethod != null ? calculationMethod.GetMethodName() : string.Empty;
            if (productRow.Table.Columns.Contains(StringTable.Get(279896050)))
                productRow[StringTable.Get(279896050)] = string.Empty;
            if (productRow.Table.Columns.Contains(UIController.UIDataCols.ProdUserOwrDataIndex))
                productRow[UIController.UIDataCols.ProdUserOwrDataIndex] = string.Empty;

            // Product resolution failed: productName holds the prefixed error text. The row is
            // marked with the StringTable placeholder and the resolution message, and no thickness
            // is computed.
            if (msgId != 0)
            {
                productRow[StringTable.Get(279863576)] = productFamily;
                productRow[StringTable.Get(279863562)] = productName;
                productRow[StringTable.Get(279882141)] = StringTable.Get(279888594);
                productRow[UIController.UIDataCols.ProdClbkMsg] = productName;
                productRow[UIController.UIDataCols.ProdBestThickness] = StringTable.Get(279888594) + unitSuffix;
                productRow[UIController.UIDataCols.ProdMsgId] = msgId;
                productRow[UIController.UIDataCols.ProdMsgStr] = productMessage.GetCompleteMessage();
                productRow[UIController.UIDataCols.ErrIcon] = string.Empty;
                productRow[UIController.UIDataCols.ErrMsg] = productMessage.GetShortMessage();
                return;
            }

            productRow[UIController.UIDataCols.ErrIcon] = string.Empty;
            // Only Export mode needs a configuration at this point. Elsewhere it stays null and
            // CalculateThickness ignores it.
            ProductConfiguration productConfiguration = isNotExport ? null : GetProductConfiguration(systemPath, shape, productName);
            productRow[StringTable.Get(279863576)] = productFamily;
            // Must precede GetThicknesses, which reads the product name back from this same
            // column.
            productRow[StringTable.Get(279863562)] = productName;

            if (systemType == Product.SystemType.Pipes)
            {
                string msgStr = string.Empty;
                ResultMessage invalidCalcMessage = null;
                msgId = 0;
                Product pipeProduct = _pipeProducts[productName];
                string diameterStr = productRow[StringTable.Get(279889324)].ToString();
                // An unset diameter column stops the evaluation with message 100, and the
                // best-thickness column is left untouched.
                if (diameterStr == UIController.DefaultThickeness)
                {
                    msgId = 100;
                    msgStr = Localization.GetText(StringTable.Get(279892207), null);
                    productRow[UIController.UIDataCols.ProdClbkMsg] = _defaultFilePath + msgStr;
                    productRow[UIController.UIDataCols.ProdMsgId] = msgId;
                    invalidCalcMessage = new ResultMessage(msgId);
                    productRow[UIController.UIDataCols.ProdMsgStr] = invalidCalcMessage.GetCompleteMessage();
                    productRow[UIController.UIDataCols.ErrMsg] = invalidCalcMessage.GetShortMessage();
                    return;
                }

                int bestThicknessMm = 0;
                int calcThickness = 0;
                object[] clbkArgs = null;
                // Export mode reads a banded thickness from a lambda sheet or table instead of
                // running a calculation method.
                if (!isNotExport)
                {
                    calcThickness = GetLambdaSheetThickness(productRow, unitSuffix, isDefaultUsed, productConfiguration, pipeProduct);
                }
                else if (UIController.GetCurrentRegionConfiguration().RegionGUIMode == "Catalog" ||
                    UIController.GetCurrentRegionConfiguration().RegionGUIMode == StringTable.Get(279895835))
                {
                    // Older region data formats use the legacy calculation, which never returns
                    // callback arguments. The owner-specific 111–114 messages therefore cannot
                    // appear for them.
                    if (new Version(UIController.GetCurrentRegionConfiguration().RegionDataFormat) < new Version(StringTable.Get(279870111)))
                        calcThickness = CalculateThickness(productRow, unitSuffix, isDefaultUsed, productConfiguration, pipeProduct, calculationMethod);
                    else
                        calcThickness = CalculateThickness(productRow, unitSuffix, isDefaultUsed, productConfiguration, pipeProduct, calculationMethod, ref clbkArgs);
                }
                else
                {
                    calcThickness = CalculateThickness(productRow, unitSuffix, isDefaultUsed, productConfiguration, pipeProduct, calculationMethod, ref clbkArgs);
                }

                // A negative, zero or export-negative result turns into a message. bestThicknessMm
                // then stays 0 and no catalog lookup happens.
                if (SetMessageForCalcResult(calcThickness, calculationMethod, clbkArgs, ref invalidCalcMessage))
                {
                    msgId = invalidCalcMessage.GetMessageId();
                    msgStr = invalidCalcMessage.GetMessage();
                }
                else
                {
                    // A non-positive return is the negated largest available inner diameter, so
                    // -35 means nothing larger than 35 exists and 35 is reported in message 101.
                    int innerDiameter = FindInnerDiameter(productRow, unitSuffix, pipeProduct);
                    if (innerDiameter <= 0)
                    {
                        msgStr = Localization.GetText(StringTable.Get(279901422), null);
                        msgId = 101;
                        invalidCalcMessage = new ResultMessage(msgId, -innerDiameter);
                        productRow[StringTable.Get(279882141)] = innerDiameter.ToString();
                    }
                    else
                    {
                        // Must be written before GetThicknesses, which parses this column as the
                        // inner diameter used to filter pipe sizes.
                        productRow[StringTable.Get(279882141)] = innerDiameter.ToString();
                        productRow[UIController.UIDataCols.ProdClbkMsg] = string.Format(StringTable.Get(279870095), productName,
                            Localization.GetText(StringTable.Get(279902407), null), innerDiameter.ToString());
                        List<int> productThicknesses = GetThicknesses(productRow);
                        // Outside two StringTable modes, a row flagged invalid in the reset cycle
                        // doubles the required thickness. For example, 27 becomes 54.
                        if (UIController.GetCurrentRegionConfiguration().RegionGUIMode != StringTable.Get(279896059) &&
                            UIController.GetCurrentRegionConfiguration().RegionGUIMode != StringTable.Get(279894363) &&
                            productRow.Table.Columns.Contains(UIController.UIDataCols.InvalidInsulationInResetCycle) &&
                            !(productRow[UIController.UIDataCols.InvalidInsulationInResetCycle] is DBNull) &&
                            Convert.ToBoolean(productRow[UIController.UIDataCols.InvalidInsulationInResetCycle]))
                        {
                            calcThickness = calcThickness + calcThickness;
                        }

                        // With catalog sizes [20, 30, 40, 50], a required 27 picks 30. A required
                        // 60 matches nothing and reports 103 with 60 and the largest size, 50.
                        List<int> productSizes = productThicknesses.Where(size => size >= calcThickness).OrderBy(x => x).ToList();
                        if (productSizes.Count > 0)
                        {
                            bestThicknessMm = productSizes[0];
                        }
                        else if (productThicknesses.Count > 0)
                        {
                            // The list is sorted ascending by GetThicknesses, so its last element
                            // is the largest catalog thickness.
                            int maxThickness = productThicknesses[productThicknesses.Count - 1];
                            bestThicknessMm = 0;
                            msgId = 103;
                            invalidCalcMessage = new ResultMessage(msgId, calcThickness, maxThickness);
                            msgStr = invalidCalcMessage.GetMessage();
                        }
                        else
                        {
                            // Message 110 here means the product has no sizes for this inner
                            // diameter at all.
                            msgId = 110;
                            string noItemsText = Localization.GetText(StringTable.Get(279870129), null);
                            invalidCalcMessage = new ResultMessage(msgId, noItemsText);
                            msgStr = invalidCalcMessage.GetMessage();
                        }
                    }
                }
                FillRowData(productRow, unitSuffix, msgId, msgStr, bestThicknessMm, invalidCalcMessage);
                return;
            }

            // Ducts have no inner diameter, so the column gets the DefaultThickeness marker
            // instead.
            productRow[StringTable.Get(279882141)] = UIController.DefaultThickeness;
            productRow[UIController.UIDataCols.ProdClbkMsg] = productName;
            string ductMsgStr = string.Empty;
            ResultMessage ductMessage = null;
            msgId = 0;
            Product ductProduct = _ductProducts[productName];
            // A duct without any calculation method only checks the size limit and then uses a
            // default thickness.
            if (calculationMethod == null)
            {
                // On a size-limit failure only the callback text, a placeholder thickness and the
                // id are written; ProdMsgStr and ErrMsg keep their previous values.
                if (!CheckFitInRevit(productRow, ref msgId, ref ductMessage))
                {
                    msgId = ductMessage.GetMessageId();
                    ductMsgStr = ductMessage.GetMessage();
                    productRow[UIController.UIDataCols.ProdClbkMsg] = _defaultFilePath + ductMsgStr;
                    productRow[UIController.UIDataCols.ProdBestThickness] = StringTable.Get(279888594) + unitSuffix;
                    productRow[UIController.UIDataCols.ProdMsgId] = msgId;
                    return;
                }
                // Outside Export mode the configuration was not looked up above, so it is looked up here.
                int thickness = isDefaultUsed ? (productConfiguration ?? GetProductConfiguration(systemPath, shape, productName)).DefaultThickness : ductProduct.DefaultItem.Size;
                if (msgId != 0)
                {
                    productRow[UIController.UIDataCols.ProdClbkMsg] = _defaultFilePath + ductMsgStr;
                    productRow[UIController.UIDataCols.ProdMsgId] = msgId;
                }
                else
                {
                    productRow[UIController.UIDataCols.ProdMsgId] = 0;
                    productRow[UIController.UIDataCols.ProdMsgStr] = string.Empty;
                    productRow[UIController.UIDataCols.ErrMsg] = string.Empty;
                }
                productRow[UIController.UIDataCols.ProdBestThickness] = thickness.ToString() + unitSuffix;
                return;
            }

            int ductBestThickness = 0;
            // Duct sizes are fetched before the calculation; they depend only on the product name
            // column written above.
            List<int> ductThicknesses = GetThicknesses(productRow);
            int ductCalcThickness = 0;
            object[] ductClbkArgs = null;
            if (UIController.GetCurrentRegionConfiguration().RegionGUIMode == "Catalog" ||
                UIController.GetCurrentRegionConfiguration().RegionGUIMode == StringTable.Get(279895835))
            {
                if (new Version(UIController.GetCurrentRegionConfiguration().RegionDataFormat) < new Version(StringTable.Get(279870111)))
                    ductCalcThickness = CalculateThickness(productRow, unitSuffix, isDefaultUsed, productConfiguration, ductProduct, calculationMethod);
                else
                    ductCalcThickness = CalculateThickness(productRow, unitSuffix, isDefaultUsed, productConfiguration, ductProduct, calculationMethod, ref ductClbkArgs);
            }
            else
            {
                ductCalcThickness = CalculateThickness(productRow, unitSuffix, isDefaultUsed, productConfiguration, ductProduct, calculationMethod, ref ductClbkArgs);
            }

            // Same selection as for pipes, but without inner-diameter filtering or the reset-cycle
            // doubling.
            if (SetMessageForCalcResult(ductCalcThickness, calculationMethod, ductClbkArgs, ref ductMessage))
            {
                msgId = ductMessage.GetMessageId();
                ductMsgStr = ductMessage.GetMessage();
            }
            else
            {
                List<int> ductSizes = ductThicknesses.Where(size => size >= ductCalcThickness).OrderBy(x => x).ToList();
                if (ductSizes.Count > 0)
                {
                    ductBestThickness = ductSizes[0];
                }
                else if (ductThicknesses.Count > 0)
                {
                    int maxThickness = ductThicknesses[ductThicknesses.Count - 1];
                    ductBestThickness = 0;
                    msgId = 103;
                    ductMessage = new ResultMessage(msgId, ductCalcThickness, maxThickness);
                    ductMsgStr = ductMessage.GetMessage();
                }
                else
                {
                    msgId = 110;
                    string noItemsText = Localization.GetText(StringTable.Get(279870129), null);
                    ductMessage = new ResultMessage(msgId, noItemsText);
                    ductMsgStr = ductMessage.GetMessage();
                }
            }
            FillRowData(productRow, unitSuffix, msgId, ductMsgStr, ductBestThickness, ductMessage);
        }

        /// <summary>
        /// Legacy calculation driven by the system column. One StringTable system passes both row
        /// sizes to the method. Another runs the method once per maximum from GetInsulationMax and
        /// keeps the largest result. Any other system yields NORESULT. Callback arguments stay
        /// local, so the caller's remain null.
        /// </summary>
        private int CalculateThickness(DataRow productRow, string unitSuffix, bool isDefaultUsed, ProductConfiguration productConfiguration, Product product, ICalculationItem calculationMethod)
        {
            string systemStr = productRow[UIController.UIDataCols.ProdSystem].ToString();
            if (systemStr == StringTable.Get(279902374))
            {
                string secondSizeStr = productRow[StringTable.Get(279889342)].ToString();
                if (!string.IsNullOrWhiteSpace(unitSuffix))
                {
                    secondSizeStr = secondSizeStr.Replace(unitSuffix, string.Empty);
                }
                // The DefaultThickeness marker counts as size 0. Any other text must be an integer
                // after the unit suffix is removed, or Convert.ToInt32 throws.
                int secondSize = secondSizeStr == UIController.DefaultThickeness ? 0 : Convert.ToInt32(secondSizeStr);
                string firstSizeStr = productRow[StringTable.Get(279889324)].ToString();
                if (!string.IsNullOrWhiteSpace(unitSuffix))
                {
                    firstSizeStr = firstSizeStr.Replace(unitSuffix, string.Empty);
                }
                int firstSize = firstSizeStr == UIController.DefaultThickeness ? 0 : Convert.ToInt32(firstSizeStr);
                object[] clbkArgs = null;
                return (calculationMethod as CalculationItem).GetCalcResult(new object[] { product.ProductName, firstSize, secondSize }, ref clbkArgs);
            }
            if (systemStr == StringTable.Get(279902393))
            {
                string maxSizes = GetInsulationMax(productRow).ToString();
                if (!string.IsNullOrWhiteSpace(unitSuffix))
                {
                    maxSizes = maxSizes.Replace(unitSuffix, string.Empty);
                }
                // For maxima "318;250" the method is called with (318, 318) and (250, 250), and
                // the larger thickness wins. An empty maxima string makes Convert.ToInt32 throw.
                string[] sizes = maxSizes.Split(';');
                int maxThickness = 0;
                foreach (string sizeStr in sizes)
                {
                    int size = Convert.ToInt32(sizeStr);
                    object[] clbkArgs = null;
                    int thickness = (calculationMethod as CalculationItem).GetCalcResult(new object[] { product.ProductName, size, size }, ref clbkArgs);
                    if (maxThickness < thickness)
                        maxThickness = thickness;
                }
                return maxThickness;
            }
            return UIController.NORESULT;
        }

        /// <summary>
        /// Current calculation path: the method reads the row itself, receives the product name and
        /// unit suffix, and may return callback arguments for owner messages.
        /// </summary>
        private int CalculateThickness(DataRow productRow, string unitSuffix, bool isDefaultUsed, ProductConfiguration productConfiguration, Product product, ICalculationItem calculationMethod, ref object[] clbkArgs)
        {
            return (calculationMethod as CalculationItem).CalculateForRow(productRow, new object[] { product.ProductName, unitSuffix }, ref clbkArgs);
        }

        /// <summary>
        /// Parses the size column, with its unit suffix removed, as an integer. It reads the
        /// thickness from the product's lambda sheet, or from the configuration's table when the
        /// row uses the default family.
        /// </summary>
        private int GetLambdaSheetThickness(DataRow productRow, string unitSuffix, bool isDefaultUsed, ProductConfiguration productConfiguration, Product product)
        {
            string sizeStr = productRow[StringTable.Get(279889342)].ToString();
            if (!string.IsNullOrWhiteSpace(unitSuffix))
            {
                sizeStr = sizeStr.Replace(unitSuffix, string.Empty);
            }
            int size = Convert.ToInt32(sizeStr);
            if (!isDefaultUsed)
                return GetThickness(product, size, productRow, null);
            return GetThickness(product, size, productRow, productConfiguration);
        }

        /// <summary>
        /// Throws KeyNotFoundException when systemPath is not in the region's index map.
        /// FindSystemPath's fallback path must therefore be present there too.
        /// </summary>
        private ICalculationItem GetCalcMethodByLineProperties(DataRow productRow, string systemPath)
        {
            return CalculationItem.GetMethods(RegionConfiguration.GetIndexCalculationsReference()[systemPath]);
        }

        /// <summary>
        /// A null configuration selects the product's own lambda sheet; otherwise the
        /// configuration's thickness table is used. Both lookups apply the same banding rule.
        /// </summary>
        private int GetThickness(Product product, int size, DataRow row, ProductConfiguration prodConfig)
        {
            if (prodConfig == null)
                return GetThicknessFromSheet(_ductSheetNames[product.LambdaSheet], size);
            return GetThicknessFromTable(prodConfig.GetThicknessTable(), size);
        }

        /// <summary>
        /// Returns the first configured entry matching path, shape and product. Otherwise it builds
        /// a fresh configuration, which is not stored back into RegionConfiguration. The product is
        /// read from the pipe map when the path starts with a StringTable prefix, and from the duct
        /// map otherwise.
        /// </summary>
        private ProductConfiguration GetProductConfiguration(string systemPath, Product.Shape shape, string productName)
        {
            List<ProductConfiguration> configurations = RegionConfiguration.ProdThicknessConfigs
                .Where(x => x.SystemPath == systemPath && x.GetShape() == shape && x.ProductName == productName).ToList();
            if (configurations.Count > 0)
                return configurations[0];
            Product product = systemPath.StartsWith(StringTable.Get(279902374)) ? _pipeProducts[productName] : _ductProducts[productName];
            return CreateProductConfiguration(product, systemPath, shape);
        }

        /// <summary>
        /// Pipe configurations get default thickness 0 and a table derived from the product's
        /// lambda sheet. Duct configurations get the product's default item size and no table.
        /// </summary>
        private ProductConfiguration CreateProductConfiguration(Product product, string systemPath, Product.Shape shape)
        {
            bool isPipe = product.System == Product.SystemType.Pipes;
            ProductConfiguration productConfiguration = new ProductConfiguration();
            productConfiguration.SetShape(shape);
            productConfiguration.SystemPath = systemPath;
            productConfiguration.ProductName = product.ProductName;
            productConfiguration.DefaultThickness = isPipe ? 0 : product.DefaultItem.Size;
            productConfiguration.SetThicknessTable(isPipe ? GetThicknessTable(product, _ductSheetNames) : null);
            return productConfiguration;
        }

        /// <summary>
        /// Turns each [upperSize, thickness] row of the product's lambda sheet into a table entry.
        /// A thickness of 0 is stored as "X", which GetThicknessFromTable reads as "use the size
        /// itself". For example, rows {100,20},{200,0} give {100:"20", 200:"X"}. Repeated upper
        /// sizes make Add throw.
        /// </summary>
        internal static Dictionary<int, string> GetThicknessTable(Product product, Dictionary<string, LambdaSheet> lambdaSheets)
        {
            LambdaSheet lambdaSheet = lambdaSheets[product.LambdaSheet];
            Dictionary<int, string> thicknessTable = new Dictionary<int, string>();
            for (int i = 0; i < lambdaSheet.DwSizeArray.Length; i++)
            {
                int[] sizeRow = lambdaSheet.DwSizeArray[i];
                int upperSize = sizeRow[0];
                string thickness = sizeRow[1] == 0 ? "X" : sizeRow[1].ToString();
                thicknessTable.Add(upperSize, thickness);
            }
            return thicknessTable;
        }

        /// <summary>
        /// Builds the row's path from the system column and three more columns, resolves it to a
        /// configured system path, and picks a method id by shape. The '|'-joined ids are ordered
        /// round, rectangular, oval. If the shape matches no case, systemPath is set but shape and
        /// the prefixed default id are left unchanged.
        /// </summary>
        internal string GetCalcMethodId(DataRow productRow, ref string systemPath, ref Product.Shape shape)
        {
            string calcMethodId = _defaultFilePath + Localization.GetText(StringTable.Get(279901602), null);
            string categoryKey = productRow[StringTable.Get(279894814)].ToString();
            string path = productRow[UIController.UIDataCols.ProdSystem].ToString() + StringTable.Get(279894634)
                + productRow[StringTable.Get(279894565)].ToString() + StringTable.Get(279894634)
                + productRow[StringTable.Get(279894614)].ToString() + StringTable.Get(279894634)
                + productRow[StringTable.Get(279894648)].ToString();
            systemPath = FindSystemPath(path, categoryKey);
            // Throws KeyNotFoundException if the resolved path has no methods entry. Fewer than
            // three ids make the rectangular or oval case throw on the index.
            string[] methodIds = RegionConfiguration.GetCalcMethodsBySystemPath()[systemPath].Split('|');
            Product.Shape[] dataRowShapes = GetShapes(productRow);
            // One shape is used as is, and several become Mix. No shapes gives
            // default(Product.Shape), which is then handled by whichever case it matches, if any.
            Product.Shape lineShape = dataRowShapes.Length == 1 ? dataRowShapes[0] :
                dataRowShapes.Length > 1 ? Product.Shape.Mix : default(Product.Shape);
            switch (lineShape)
            {
                case Product.Shape.Round:
                    shape = lineShape;
                    calcMethodId = methodIds[0];
                    break;
                case Product.Shape.Rectangular:
                    shape = lineShape;
                    calcMethodId = methodIds[1];
                    break;
                case Product.Shape.Oval:
                    shape = lineShape;
                    calcMethodId = methodIds[2];
                    break;
                // None and Mix both fall back to the round method and report Round as the shape,
                // so configuration lookups later use Round.
                case Product.Shape.None:
                    shape = Product.Shape.Round;
                    calcMethodId = methodIds[0];
                    break;
                case Product.Shape.Mix:
                    shape = Product.Shape.Round;
                    calcMethodId = methodIds[0];
                    break;
            }
            return calcMethodId;
        }

        /// <summary>
        /// Returns the whole '|'-joined method-id string for the best matching system path.
        /// </summary>
        internal string GetCalcMethodsForPath(string path, string categoryKey)
        {
            string systemPath = FindSystemPath(path, categoryKey);
            return RegionConfiguration.GetCalcMethodsBySystemPath()[systemPath];
        }

        /// <summary>
        /// Picks the configured system path for a row. An exact key match wins immediately;
        /// otherwise the longest configured path that is a plain string prefix of the key wins.
        /// With no match at all it returns a fixed StringTable path.
        /// </summary>
        internal string FindSystemPath(string path, string categoryKey)
        {
            string pathKey = GetSystemPathKey(path, categoryKey);
            List<string> candidates = new List<string>();
            foreach (string existingPath in RegionConfiguration.GetCalcMethodsBySystemPath().Keys)
            {
                if (existingPath == pathKey)
                    return existingPath;
                // StartsWith is a plain text prefix test, not a node-by-node match, so a
                // configured path also matches a key that merely continues its last node's text.
                if (pathKey.StartsWith(existingPath))
                    candidates.Add(existingPath);
            }
            string bestPath = null;
            foreach (string candidate in candidates)
            {
                if (bestPath == null || bestPath.Length < candidate.Length)
                    bestPath = candidate;
            }
            if (bestPath == null)
                return StringTable.Get(279870165);
            return bestPath;
        }

        /// <summary>
        /// Converts a localized path to its key form. The first node goes through
        /// Localization.GetKey. The second node is replaced by categoryKey, or by its
        /// classification key when categoryKey is null. The remaining nodes are kept as they are.
        /// </summary>
        internal static string GetSystemPathKey(string path, string categoryKey)
        {
            string[] pathNodes = path.Split(new string[] { StringTable.Get(279894634) }, StringSplitOptions.None);
            if (pathNodes.Length != 0)
                pathNodes[0] = Localization.GetKey(pathNodes[0]);
            if (pathNodes.Length > 1)
                pathNodes[1] = categoryKey == null ? ClassificationNames.GetKey(pathNodes[1]) : categoryKey;
            string result = string.Empty;
            for (int i = 0; i < pathNodes.Length; i++)
                result = result + pathNodes[i] + StringTable.Get(279894634);
            // Every node, including the last, is followed by the separator. Trailing spaces and
            // '/' characters are then trimmed from the end.
            result = result.TrimEnd(' ', '/');
            return result;
        }

        /// <summary>
        /// Reverse of GetSystemPathKey: the first node becomes localized text and the second a
        /// classification display name. The categoryKey argument plays no part.
        /// </summary>
        internal static string GetLocalizedSystemPath(string pathKey, string categoryKey)
        {
            string[] pathNodes = pathKey.Split(new string[] { StringTable.Get(279894634) }, StringSplitOptions.None);
            if (pathNodes.Length != 0)
                pathNodes[0] = Localization.GetText(pathNodes[0], null);
            if (pathNodes.Length > 1)
                pathNodes[1] = ClassificationNames.GetText(pathNodes[1]);
            string result = string.Empty;
            for (int i = 0; i < pathNodes.Length; i++)
                result = result + pathNodes[i] + StringTable.Get(279894634);
            result = result.TrimEnd(' ', '/');
            return result;
        }

        /// <summary>
        /// Keeps only the nodes after the first two, rejoined with the separator and trimmed the
        /// same way. A path with two or fewer nodes yields an empty string.
        /// </summary>
        internal static string GetSystemSubPath(string path)
        {
            string[] pathNodes = path.Split(new string[] { StringTable.Get(279894634) }, StringSplitOptions.None);
            string result = string.Empty;
            for (int i = 2; i < pathNodes.Length; i++)
                result = result + pathNodes[i] + StringTable.Get(279894634);
            result = result.TrimEnd(' ', '/');
            return result;
        }

        /// <summary>
        /// Returns the smallest inner diameter among the product's items that is at least the row's
        /// diameter. If none fits, it returns the negated largest inner diameter, or 0 when the
        /// product has no items. For inner diameters [22, 28, 35], 26.9 gives 28 and 40 gives -35.
        /// </summary>
        private static int FindInnerDiameter(DataRow productRow, string unitSuffix, Product product)
        {
            // Every item must be a PipeInsulationSize, or Cast throws InvalidCastException.
            List<int> innerDiameters = product.Items.Cast<PipeInsulationSize>().Select(x => x.InnerDiameter).Distinct().ToList();
            string diameterStr = productRow[StringTable.Get(279889324)].ToString();
            if (!string.IsNullOrWhiteSpace(unitSuffix))
            {
                diameterStr = diameterStr.Replace(unitSuffix, string.Empty);
            }
            // A comma decimal mark is normalized so that "26,9" and "26.9" parse alike under the
            // invariant culture.
            diameterStr = diameterStr.Replace(',', '.');
            double diameter = Convert.ToDouble(diameterStr, CultureInfo.InvariantCulture);
            List<int> fittingDiameters = innerDiameters.Where(x => x >= diameter).OrderBy(x => x).ToList();
            int largestDiameter = innerDiameters.OrderBy(x => -x).FirstOrDefault();
            if (fittingDiameters.Count == 0)
                return -largestDiameter;
            return fittingDiameters.Min();
        }

        /// <summary>
        /// Pipe thicknesses depend on the inner diameter column, which must already hold an
        /// integer, as EvaluateLine writes it before calling here. Rows of any other system yield
        /// an empty list.
        /// </summary>
        internal List<int> GetThicknesses(DataRow productRow)
        {
            string productName = productRow[StringTable.Get(279863562)].ToString();
            Product.SystemType productType = GetSystemType(productRow);
            switch (productType)
            {
                case Product.SystemType.Pipes:
                    int innerDiameter = Convert.ToInt32(productRow[StringTable.Get(279882141)].ToString());
                    return GetThicknesses(productName, productType, innerDiameter);
                case Product.SystemType.Ducts:
                    return GetThicknesses(productName, productType, 0);
                default:
                    return new List<int>();
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown product name. Results are ascending and keep
        /// duplicate sizes. Pipe items are filtered by exact inner-diameter equality, so the value
        /// must come from FindInnerDiameter and not from the raw row diameter.
        /// </summary>
        internal List<int> GetThicknesses(string productName, Product.SystemType productType, int innerDiameter)
        {
            Product product = null;
            if (productType == Product.SystemType.Ducts)
            {
                product = _ductProducts[productName];
                if (product.Items != null)
                    return product.Items.OrderBy(x => x.Size).Select(y => y.Size).ToList();
                return new List<int>();
            }
            if (productType == Product.SystemType.Pipes)
            {
                product = _pipeProducts[productName];
                if (product.Items != null)
                {
                    List<PipeInsulationSize> listOfSizes = product.Items.Cast<PipeInsulationSize>()
                        .Where(pinsli => pinsli.InnerDiameter == innerDiameter)
                        .ToList();
                    if (listOfSizes.Count == 0)
                        return new List<int>();
                    return listOfSizes.OrderBy(x => x.Size).Select(y => y.Size).ToList();
                }
                return new List<int>();
            }
            return new List<int>();
        }

        /// <summary>
        /// Finds the band lowerSize ≤ size &lt; upperSize, walking the sheet rows in stored order,
        /// and returns that row's thickness. A thickness of 0 means the size itself. A size past
        /// every bound gets the last row's value, and an empty sheet gives 0. For rows
        /// {100,20},{200,30},{300,0}: 150 gives 30, and both 250 and 400 give themselves.
        /// </summary>
        private static int GetThicknessFromSheet(LambdaSheet lambdaSheet, int size)
        {
            int thickness = 0;
            int lowerSize = 0;
            for (int i = 0; i < lambdaSheet.DwSizeArray.Length; i++)
            {
                int upperSize = lambdaSheet.DwSizeArray[i][0];
                int sheetThickness = lambdaSheet.DwSizeArray[i][1];
                thickness = sheetThickness == 0 ? size : sheetThickness;
                // The first band starts at 0, so a negative size never matches a band and ends up
                // with the last row's thickness.
                if (size >= lowerSize && size < upperSize)
                    break;
                lowerSize = upperSize;
            }
            return thickness;
        }

        /// <summary>
        /// Same banding as GetThicknessFromSheet, but the upper bounds are sorted first, and "X"
        /// rather than 0 means the size itself. Any other non-numeric entry makes Convert.ToInt32
        /// throw. A null table throws.
        /// </summary>
        private static int GetThicknessFromTable(Dictionary<int, string> thicknessTable, int size)
        {
            int thickness = 0;
            int lowerSize = 0;
            List<int> upperSizes = thicknessTable.Keys.ToList();
            upperSizes.Sort();
            for (int i = 0; i < upperSizes.Count; i++)
            {
                int upperSize = upperSizes[i];
                string tableThickness = thicknessTable[upperSize];
                thickness = tableThickness == "X" ? size : Convert.ToInt32(tableThickness);
                if (size >= lowerSize && size < upperSize)
                    break;
                lowerSize = upperSize;
            }
            return thickness;
        }

        /// <summary>
        /// Removes the localized unit text from the trimmed value and returns everything beyond the
        /// remaining number's length. For a trimmed "50 U", where U is that unit text, the number
        /// is "50" and the result is " U", including the space. Without the unit text the result is
        /// empty.
        /// </summary>
        internal static string GetUnitSuffix(string value)
        {
            string number = value.Trim().Replace(Localization.GetText(StringTable.Get(279898875), null), string.Empty).Trim();
            return value.Trim().Substring(number.Length);
        }

        internal static double ParseValue(string value)
        {
            string number = value.Trim().Replace(Localization.GetText(StringTable.Get(279898875), null), string.Empty).Trim();
            return Convert.ToDouble(number);
        }

        /// <summary>
        /// Removes the unit suffix, splits on separator and returns the largest value, never less
        /// than 0. For "20;35;30" with ';' the result is 35. Every item must parse as Int16, so an
        /// empty item or a value above 32767 throws.
        /// </summary>
        internal static int GetMaxValue(string unitSuffix, string values, char separator)
        {
            if (!string.IsNullOrWhiteSpace(unitSuffix))
                values = values.Replace(unitSuffix, string.Empty);
            string[] items = values.Split(separator);
            int maxValue = 0;
            if (items.Length != 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    int value = Convert.ToInt16(items[i].Trim());
                    if (value > maxValue)
                        maxValue = value;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Resolves the row's family to exactly one product name. On failure it sets msgId and
        /// productMessage and returns the prefixed message text. The checks run in order: default
        /// family 105, unknown part type 106, no family products 107, part-type filter 108, shape
        /// filter 109, several remaining 110.
        /// </summary>
        internal string GetProductName(DataRow productRow, string productFamily, ref int msgId, ref MessageHolder productMessage)
        {
            Product.SystemType systemType = GetSystemType(productRow);
            Product.Shape[] dataRowShapes = GetShapes(productRow);
            Product.PartType partType = GetPartType(productRow);
            string msgStr = string.Empty;
            ResultMessage message = null;
            // The DefaultThickeness marker as the family means no family has been chosen for the
            // row.
            if (productFamily == UIController.DefaultThickeness)
            {
                msgId = 105;
                message = new ResultMessage(msgId);
                productMessage = new MessageHolder(message);
                msgStr = message.GetMessage();
                return _defaultFilePath + msgStr;
            }
            if (partType == Product.PartType.Unknown)
            {
                msgId = 106;
                message = new ResultMessage(msgId);
                productMessage = new MessageHolder(message);
                msgStr = message.GetMessage();
                return _defaultFilePath + msgStr;
            }

            // Any system other than Pipes, including an unparsed one, searches the duct products.
            List<Product> products = (systemType == Product.SystemType.Pipes ? _pipeProducts : _ductProducts).Values
                .Where(x => x.ProductFamily == productFamily).ToList();
            if (products.Count == 0)
            {
                msgId = 107;
                message = new ResultMessage(msgId, productFamily, RegionConfiguration.Name, RegionConfiguration.RegionVerName);
                productMessage = new MessageHolder(message);
                msgStr = message.GetMessage();
                return _defaultFilePath + msgStr;
            }
            if (partType != default(Product.PartType))
            {
                // Products without declared part types or shapes match any value, so filtering
                // only removes products that list other values.
                products = products.Where(x => x.PartTypes == null || x.PartTypes.Contains(partType)).ToList();
                if (products.Count == 0)
                {
                    msgId = 108;
                    message = new ResultMessage(msgId, Localization.GetText(StringTable.Get(279889168), null), partType.ToString());
                    productMessage = new MessageHolder(message);
                    msgStr = message.GetMessage();
                    return _defaultFilePath + msgStr;
                }
            }
            if (products.Count > 0 && dataRowShapes.Length != 0)
            {
                foreach (Product.Shape shape in dataRowShapes)
                {
                    // Each row shape narrows the list further, so with several shapes a product
                    // must support all of them. Default shapes are skipped.
                    if (shape != default(Product.Shape))
                    {
                        products = products.Where(x => x.Shapes == null || x.Shapes.Contains(shape)).ToList();
                        if (products.Count == 0)
                        {
                            msgId = 109;
                            message = new ResultMessage(msgId, Localization.GetText(StringTable.Get(279865272), null), shape.ToString());
                            productMessage = new MessageHolder(message);
                            msgStr = message.GetMessage();
                            return _defaultFilePath + msgStr;
                        }
                    }
                }
            }
            if (products.Count == 0)
            {
                if (msgId == 0)
                    MessageBox.Show(StringTable.Get(279870145) + msgStr);
                return _defaultFilePath + msgStr;
            }
            // More than one product left means the family is ambiguous for this row. With msgId
            // still 0, as EvaluateLine passes it, a message box is shown and 110 is reported with
            // the family and region version.
            if (products.Count > 1)
            {
                if (msgId == 0)
                {
                    MessageBox.Show(StringTable.Get(279870145) + msgStr);
                    msgId = 110;
                }
                message = new ResultMessage(msgId, productFamily, RegionConfiguration.RegionVerName);
                productMessage = new MessageHolder(message);
                msgStr = message.GetMessage();
                return _defaultFilePath + msgStr;
            }
            return products[0].ProductName;
        }

        /// <summary>
        /// Parses the part-type column through UtilsEnums.Parse. What unparseable text returns is
        /// decided there; GetProductName treats Unknown as message 106.
        /// </summary>
        internal static Product.PartType GetPartType(DataRow productRow)
        {
            return UtilsEnums.Parse<Product.PartType>(productRow[StringTable.Get(279890925)].ToString());
        }

        internal static Product.PartType ParsePartType(string partType)
        {
            return UtilsEnums.Parse<Product.PartType>(partType);
        }

        /// <summary>
        /// The shape options column holds ';'-separated shape names. Its order matters to
        /// GetInsulationDiameter and GetInsulationMax.
        /// </summary>
        internal static Product.Shape[] GetShapes(DataRow productRow)
        {
            return UtilsEnums.ParseArray<Product.Shape>(productRow[UIController.UIDataCols.ProdShapeOptions].ToString(), ';');
        }

        /// <summary>
        /// The system column holds localized text. It is mapped back to its key before being parsed
        /// as a SystemType.
        /// </summary>
        internal static Product.SystemType GetSystemType(DataRow productRow)
        {
            return UtilsEnums.Parse<Product.SystemType>(Localization.GetKey(productRow[UIController.UIDataCols.ProdSystem].ToString()));
        }
    }
}
