/*
 * Holds one loaded region's catalogue and turns rows of a parts table into insulation thickness
 * results. ApplyRegion fills the pipe and duct product dictionaries, lambda sheets, configuration
 * and derived lookup tables, then publishes the region and configuration to AppState; the row
 * methods read those dictionaries, so a region must be applied before any row is handled. For each
 * row, ApplyProductRow resolves a family and a single product, gets a minimum thickness from a
 * calculation method or a lookup table, and picks the smallest offered thickness at or above it.
 * It writes either that thickness or an error code and message back into the row. The static
 * helpers turn a row's size text into round, rectangular and oval equivalent sizes, check duct
 * limits and map calculation results to numbered errors.
 */
using MelteTia;
using MelteTia.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Region = MelteTia.Data.Region;

internal sealed partial class RegionModel
{
    /// <summary>
    /// Plain text attributes of the region, read and written only through the accessor pair for
    /// each. ApplyRegion sets name, description and version but not the tag, and Reset sets all
    /// four back to null.
    /// </summary>
    private string regionName = null;
    private string regionDescription = null;
    private string regionVersion = null;
    private string regionTag = null;

    /// <summary>
    /// Products of the applied region keyed by ProductName, one dictionary per system. They are
    /// null until ApplyRegion runs, so every row method that indexes them needs a region to have
    /// been applied first; an unknown product name throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, Product> pipeProducts = null,
                                        ductProducts = null;
    /// <summary>
    /// Materials keyed by MaterialName; building this dictionary throws if two materials share a
    /// name.
    /// </summary>
    private Dictionary<string, Material> materials = null;
    /// <summary>
    /// Lambda sheets keyed by Name, or null when the region has none; LookupThickness and
    /// BuildThicknessRows index it by a product's LambdaSheet value.
    /// </summary>
    private Dictionary<string, LambdaSheet> lambdaSheets = null;

    /// <summary>
    /// Configuration built from the applied region; ResolveThicknessKey, FindConfigKey,
    /// GetProductConfiguration and GetCalcMethod all read it, so it must be set before those run.
    /// </summary>
    internal RegionConfiguration RegionConfig = null;

    /// <summary>
    /// Four indexes over the thickness table ids, filled only by ApplyRegion and only outside the
    /// one GUI mode that skips them: base id to families, family to ids, product name to ids, and
    /// system to ids. Each list holds each value at most once.
    /// </summary>
    internal Dictionary<string, List<string>> ThicknessTablesByBase = null;
    internal Dictionary<string, List<string>> ThicknessTablesByFamily = null;
    internal Dictionary<string, List<string>> ThicknessTablesByProduct = null;
    internal Dictionary<Product.SystemType, List<string>> ThicknessTablesBySystem = null;

    /// <summary>
    /// One description per calculation method name, picked by language fallback in ApplyRegion.
    /// </summary>
    internal Dictionary<string, MethodItemDescription> CalcMethodDescriptions = null;

    /// <summary>
    /// Size selector lists for the general case and for each system; which lookup fills them
    /// depends on whether the region carries method descriptions and on its GUI mode.
    /// </summary>
    internal List<ProductSelector> GeneralSizes = null,
                                   PipeSizes = null,
                                   DuctSizes = null;

    /// <summary>
    /// Receives each parsed calculation method under its normalized key through
    /// RegisterCalcMethods.
    /// </summary>
    internal RecentItemStore ConfigRegistry = new RecentItemStore();

    /// <summary>
    /// Text put in front of every error message written to a row; the constructor replaces this
    /// first value with the translated text plus a fixed suffix.
    /// </summary>
    string errorPrefix = StringTable.ra(-1999511400);
    internal RegionModel()
    {
        errorPrefix = Localizer.Translate(StringTable.ra(-1999524452), null) + StringTable.ra(-1999520422);
    }

    #region STATIC
    /// <summary>
    /// Returns one size label for the row. A row with only a round shape gives the text before the
    /// first 'X' or 'Ø'. A row with both rectangular and round shapes gives the largest rectangular
    /// and the largest round size joined by a separator. Any other row gives the largest
    /// rectangular equivalent diameter as a whole number.
    /// </summary>
    internal static Object FormatSizeLabel(DataRow row)
    {
        // Size text from the row, split further below on '-' into the individual connection sizes.
        var sizeText = row[StringTable.ra(-1999531435)].ToString();
        GetPartType(row);
        var shapes = GetShapes(row);

        if (shapes.Length == 1 && shapes[0] == Product.Shape.Round)
        {
            // Example: "160Ø" upper-cased and split on 'X' or 'Ø' gives "160".
            return sizeText.ToUpper().Split(new char[] { 'X', 'Ø' })[0];
        }

        if (shapes.Contains(Product.Shape.Rectangular) && shapes.Contains(Product.Shape.Round))
        {
            var useEquivalentDiameter = true;

            var split = sizeText.Split(new char[] { '-' });

            var rectSize = 0d;
            var roundSize = 0d;

            foreach (var part in split)
            {
                try
                {
                    // Only parts containing the fixed marker are read as width by height; the rest
                    // are tested as round sizes in the next branch.
                    if (part.ToUpper().Contains(StringTable.ra(-1999532180)))
                    {
                        var dims = part.ToUpper().Split(new char[] { 'X' });
                        var width = Convert.ToDouble(dims[0]);
                        var height = Convert.ToDouble(dims[1]);

                        if (useEquivalentDiameter)
                        {
                            // Equivalent diameter of a rectangle with the same perimeter as a
                            // circle: 300X200 gives 2 * 500 / π = 318.3, rounded to 318.
                            var diameter = Math.Round(2.0 * (width + height) / Math.PI);
                            rectSize = Math.Max(rectSize, diameter);
                        }
                        else
                        {
                            rectSize = Math.Max(rectSize, Math.Max(width, height));
                        }
                    }
                    else if (part.ToUpper().EndsWith(StringTable.ra(-1999560410)))
                    {
                        var diameter = Convert.ToDouble(part.ToUpper().Split(new char[] { 'Ø' })[0]);
                        roundSize = Math.Max(roundSize, diameter);
                    }
                }
                catch (Exception)
                {
                    // A part that does not parse, or has no second dimension, is skipped and
                    // leaves the running maxima unchanged.
                    continue;
                }
            }

            // The size of the shape listed first in the row comes first in the label.
            return shapes[0] != Product.Shape.Round
                    ? rectSize.ToString(CultureInfo.InvariantCulture) + StringTable.ra(-1999515144) + roundSize.ToString(CultureInfo.InvariantCulture)
                    : roundSize.ToString(CultureInfo.InvariantCulture) + StringTable.ra(-1999515144) + rectSize.ToString(CultureInfo.InvariantCulture);
        }

        // Rows that are neither purely round nor mixed round and rectangular are read as
        // rectangular parts only.
        var useEquivalent = true;

        var parts = sizeText.Split(new char[] { '-' });

        var maxSize = 0d;

        foreach (var part in parts)
        {
            try
            {
                var dims = part.ToUpper().Split(new char[] { 'X' });
                var width = Convert.ToDouble(dims[0]);
                var height = Convert.ToDouble(dims[1]);

                if (useEquivalent)
                {
                    var diameter = Math.Round(2.0 * (width + height) / Math.PI);
                    maxSize = Math.Max(maxSize, diameter);
                }
                else
                {
                    maxSize = Math.Max(maxSize, Math.Max(width, height));
                }
            }
            catch (Exception)
            {
                continue;
            }
        }

        // Example: "300X200-400X200" gives 318 and round(1200 / π) = 382, so the label is "382".
        // If no part parses, the label is "0".
        return ((int)Math.Round(maxSize)).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reads the row's size text and shapes and builds one size per shape through BuildSizeString.
    /// </summary>
    internal static Object FormatSizeText(DataRow row)
    {
        var sizeText = row[StringTable.ra(-1999531435)].ToString();
        var shapes = GetShapes(row);
        return BuildSizeString(sizeText, shapes);
    }

    /// <summary>
    /// Splits the size text on AppState.ConnectorSeparator, dropping empty pieces, and lets
    /// AccumulateSize keep the largest rectangular, round and oval size. It then writes one value
    /// per entry in shapes, in order, each followed by the separator, and trims trailing ';'.
    /// CalculateByRange later splits this text on ';' and parses each piece as an integer. An empty
    /// shapes array gives an empty string, and a shape with no matching piece gives 0.
    /// </summary>
    internal static Object BuildSizeString(string sizeText, Product.Shape[] shapes)
    {
        var useEquivalentDiameter = true;
        string[] split = sizeText.Split(new string[] { AppState.ConnectorSeparator }, StringSplitOptions.RemoveEmptyEntries);

        double rectSize = 0;
        double roundSize = 0;
        double ovalSize = 0;

        foreach (var s in split)
        {
            AccumulateSize(useEquivalentDiameter, ref rectSize, ref roundSize, ref ovalSize, s);
        }

        var result = string.Empty;

        for (var i = 0; i < shapes.Length; i++)
        {
            result += shapes[i] == Product.Shape.Round
                ? roundSize.ToString(CultureInfo.InvariantCulture) + StringTable.ra(-1999515144)
                : shapes[i] == Product.Shape.Oval
                    ? ovalSize.ToString(CultureInfo.InvariantCulture) + StringTable.ra(-1999515144)
                    : rectSize.ToString(CultureInfo.InvariantCulture) + StringTable.ra(-1999515144);
        }

        result = result.TrimEnd(new char[] { ';' });

        return result;
    }

    /// <summary>
    /// Removes AppState.RoundDuctSizeSuffix and then AppState.RoundDuctSizePrefix if present,
    /// parses the rest with ParseSizeNumber and raises maxSize if it is larger. Any failure is
    /// swallowed and maxSize is left as it was.
    /// </summary>
    private static void AccumulateRoundSize(ref double maxSize, string text)
    {
        try
        {
            var str = text;
            var suffix = AppState.RoundDuctSizeSuffix;
            var prefix = AppState.RoundDuctSizePrefix;

            if (str.EndsWith(suffix))
            {
                str = str.Substring(0, text.Length - suffix.Length);
            }

            if (str.StartsWith(prefix))
            {
                str = str.Substring(prefix.Length);
            }
            var size = ParseSizeNumber(str);
            maxSize = Math.Max(maxSize, size);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Sorts one size piece by separator: the rectangular separator is tested first, so a piece
    /// containing both separators counts as rectangular. Oval pieces go through the same parser as
    /// rectangles but into ovalSize, and a piece with neither separator is read as round.
    /// </summary>
    private static void AccumulateSize(bool useEquivalentDiameter, ref double rectSize, ref double roundSize, ref double ovalSize, string text)
    {
        try
        {
            if (text.Contains(AppState.RectangularDuctSizeSeparator))
            {
                AccumulateRectSize(useEquivalentDiameter, ref rectSize, text);
            }
            else if (text.Contains(AppState.OvalDuctSizeSeparator))
            {
                AccumulateRectSize(useEquivalentDiameter, ref ovalSize, text);
            }
            else
            {
                AccumulateRoundSize(ref roundSize, text);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Parses "width separator height", after removing the suffix for the shape, and raises maxSize
    /// with either the equivalent diameter or the larger side. Only the first two numbers are used;
    /// a piece with fewer throws and is swallowed, leaving maxSize unchanged.
    /// </summary>
    private static void AccumulateRectSize(bool useEquivalentDiameter, ref double maxSize, string text)
    {
        try
        {
            bool isOval = text.Contains(AppState.OvalDuctSizeSeparator);
            string seperatingSymbol = isOval ? AppState.OvalDuctSizeSeparator : AppState.RectangularDuctSizeSeparator;

            var unit = isOval ? AppState.OvalDuctSizeSuffix : AppState.RectangularDuctSizeSuffix;
            text = string.IsNullOrEmpty(unit) ? text : text.Replace(unit, string.Empty);

            string[] numbers = text.Split(new string[] { seperatingSymbol }, StringSplitOptions.RemoveEmptyEntries);

            double width, height;

            width = ParseSizeNumber(numbers[0]);
            height = ParseSizeNumber(numbers[1]);

            if (useEquivalentDiameter)
            {
                // Rectangle area and perimeter; the oval branch below replaces both with the
                // values for a flat oval.
                double area = width * height;

                double perimeter = 2 * (width + height);

                if (isOval)
                {
                    double minor = Math.Min(width, height);
                    double major = Math.Max(width, height);
                    // A flat oval is a rectangle of the minor side by (major − minor) with a half
                    // circle of diameter minor at each end. For 300 by 200 this gives π·40000/4 +
                    // 200·100 ≈ 51416 for the area and π·200 + 200 ≈ 828.3 for the perimeter.
                    area = ((Math.PI * minor * minor) / 4) + (minor * (major - minor));
                    perimeter = ((Math.PI * minor) + (2 * (major - minor)));
                }

                // Rectangle: 1.3 · A^0.625 / (P/2)^0.25; 300 by 200 gives 1.3 · 60000^0.625 /
                // 500^0.25 ≈ 1259.8 / 4.729 ≈ 266.4, rounded to 266. Oval: 1.55 · A^0.625 /
                // P^0.25; 300 by 200 gives 1.55 · 879.9 / 5.365 ≈ 254.
                var equivalent = isOval
                    ? Math.Round(1.55 * Math.Pow(area, 0.625) /
                    Math.Pow((perimeter), 0.25))
                    : Math.Round(1.3 * Math.Pow(area, 0.625) /
                    Math.Pow((perimeter) / 2, 0.25));

                maxSize = Math.Max(maxSize, equivalent);
            }
            else
            {
                maxSize = Math.Max(maxSize, Math.Max(width, height));
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Checks that a rectangular duct stays within a width-plus-height limit of 2250; any other
    /// shape passes. A failure is reported only through errorCode, which is set to 117, and the
    /// caller builds its own message from that code.
    /// </summary>
    internal static Boolean ValidateSize(DataRow row, ref int errorCode, ErrorMessageBuilder error)
    {
        var valid = true;

        var maxSum = 2250;

        var partType = GetPartType(row);
        var shapes = GetShapes(row);

        if (partType == Product.PartType.Section && shapes.Contains(Product.Shape.Rectangular))
        {
            // For rectangular sections the two dimension columns are parsed with Convert.ToInt16,
            // which throws on text that is not a number or exceeds 32767. Example: 1200 + 1100 =
            // 2300 fails the limit.
            var width = Convert.ToInt16(row[StringTable.ra(-1999560402)].ToString());
            int height = Convert.ToInt16(row[StringTable.ra(-1999560389)].ToString());

            valid = width + height <= maxSum;

            if (!valid)
            {
                errorCode = 117;
                new ErrorMessageBuilder(117);
            }

            return valid;
        }

        var sizeText = row[StringTable.ra(-1999531435)].ToString();

        // For other rectangular parts each width-by-height piece of the size text is summed and
        // the largest sum is compared with the limit; pieces that do not parse are ignored, so a
        // size with no readable piece passes.
        if (shapes.Contains(Product.Shape.Rectangular))
        {
            var split = sizeText.Split(new char[] { '-' });

            var maxSize = 0d;

            foreach (var part in split)
            {
                try
                {
                    if (part.ToUpper().Contains(StringTable.ra(-1999532180)))
                    {
                        var dims = part.ToUpper().Split(new char[] { 'X' });
                        var width = Convert.ToDouble(dims[0]);
                        var height = Convert.ToDouble(dims[1]);
                        maxSize = Math.Max(maxSize, width + height);
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }

            valid = maxSize <= maxSum;
        }
        else
        {
            valid = true;
        }

        if (!valid)
        {
            errorCode = 117;
            new ErrorMessageBuilder(117);
        }

        return valid;
    }

    /// <summary>
    /// Turns a calculation result into an error and returns true, or returns false when the result
    /// is a usable positive thickness. On true, error holds the numbered message that the caller
    /// reads code and title from.
    /// </summary>
    private Boolean TryBuildCalcError(int value, ITextRenderer method, Object[] args, ref ErrorMessageBuilder error)
    {
        var code = 0;
        var humanReadableErrorMessage = string.Empty;

        // True in every GUI mode except one fixed mode; ApplyRegion and ApplyProductRow make the
        // same test.
        var xmlConfigMode = AppState.GetRegion().RegionGUIMode != StringTable.ra(-1999532033);
        // This ordering decides the code. A negative value outside the XML mode maps to 102 before
        // any threshold is checked. After that, the value is compared with AppState.NoValue, then
        // AppState.IncompleteData, -2 and -1 in turn. Only a positive value counts as success and returns false.
        if (value < 0 && !xmlConfigMode)
        {
            humanReadableErrorMessage = Localizer.Translate(StringTable.ra(-1999533920), null);
            code = 102;
            Localizer.Translate(StringTable.ra(-1999534005), null);

            error = new ErrorMessageBuilder(code);
        }
        else if (value <= AppState.NoValue)
        {
            humanReadableErrorMessage = Localizer.Translate(StringTable.ra(-1999506257), null);
            code = 199;

            error = new ErrorMessageBuilder(code);
        }
        else if (value <= AppState.IncompleteData)
        {
            // Message ids registered in the region's NoValueMsgsByMsgId give code 116, using the
            // method's own no-result message when it has one and a generic translated one
            // otherwise.
            if (AppState.GetRegion().NoValueMsgsByMsgId.ContainsKey(value))
            {
                var msg = (method as ConductivityMaterial).GetNoResultMessage();

                humanReadableErrorMessage = !string.IsNullOrWhiteSpace(msg) ? Localizer.Translate(msg, null) : Localizer.Translate(StringTable.ra(-1999534472), null);

                code = 116;

                error = new ErrorMessageBuilder(code, humanReadableErrorMessage);
            }
            else
            {
                // Incomplete data with arguments from the method is explained per parameter by
                // BuildFilterError, which sets both the code and the message builder.
                if (value == AppState.IncompleteData && args != null)
                {
                    BuildFilterError(value, args, ref code, ref error);
                    humanReadableErrorMessage = error.GetTitle();
                }
                else
                {
                    humanReadableErrorMessage = Localizer.Translate(StringTable.ra(-1999534472), null);

                    var msg = (method as ConductivityMaterial).GetNoResultMessage();
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        humanReadableErrorMessage = Localizer.Translate(msg, null);
                    }

                    code = 198;

                    error = new ErrorMessageBuilder(code, humanReadableErrorMessage);
                }
            }
        }
        else if (value < -2)
        {
            // Reached only by values above both AppState thresholds, so this and the next two
            // branches cover what is left of the small negative range and zero.
            humanReadableErrorMessage = Localizer.Translate(StringTable.ra(-1999506257), null);
            code = 199;

            error = new ErrorMessageBuilder(code);
        }
        else if (value < -1)
        {
            humanReadableErrorMessage = Localizer.Translate(StringTable.ra(-1999534472), null);
            code = 196;

            error = new ErrorMessageBuilder(code);

            // For this code the method's own no-result message, when present, replaces the generic
            // one and the code becomes 116.
            var msg = (method as ConductivityMaterial).GetNoResultMessage();
            if (!string.IsNullOrWhiteSpace(msg))
            {
                humanReadableErrorMessage = Localizer.Translate(msg, null);
                code = 116;

                error = new ErrorMessageBuilder(code, humanReadableErrorMessage);
            }
        }
        else if (value <= 0)
        {
            // Results of 0 and −1 that reach this point give code 104.
            humanReadableErrorMessage = Localizer.Translate(StringTable.ra(-1999534031), null);
            code = 104;

            error = new ErrorMessageBuilder(code);
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the chosen thickness with the unit text appended and either the error columns or
    /// cleared error columns. When errorCode is not 0, error must be non-null, since its detail and
    /// hint are read.
    /// </summary>
    private void WriteThicknessResult(DataRow row, string unitPrefix, int errorCode, string message, int thickness, ErrorMessageBuilder error)
    {
        row[StringTable.ra(-1999505853)] = thickness.ToString() + unitPrefix;

        if (errorCode != 0)
        {
            row[StringTable.ra(-1999507344)] = errorPrefix + message;
            row[StringTable.ra(-1999504297)] = errorCode;

            row[StringTable.ra(-1999504297)] = errorCode;
            row[StringTable.ra(-1999510779)] = error.GetDetail();
            row[StringTable.ra(-1999510972)] = string.Empty;
            row[StringTable.ra(-1999510674)] = error.GetHint();
        }
        else
        {
            row[StringTable.ra(-1999504297)] = 0;
            row[StringTable.ra(-1999510779)] = string.Empty;
            row[StringTable.ra(-1999510972)] = string.Empty;
            row[StringTable.ra(-1999510674)] = string.Empty;
        }

        // When the row names parameters in a '|'-separated column, each name is mapped through
        // ColumnMapper.EditorCaptions (an unknown name throws KeyNotFoundException), and the
        // joined captions are formatted into a translated text that overwrites the detail column
        // written above.
        if (!(row[StringTable.ra(-1999535678)] is DBNull) && row[StringTable.ra(-1999535678)].ToString().Trim() != string.Empty)
        {
            var columns = row[StringTable.ra(-1999535678)].ToString().Split(new char[] { '|' });

            var nameMap = ColumnMapper.EditorCaptions();

            var mappedNames = columns.Select(y => nameMap[y]).ToArray();

            var prefix = StringTable.ra(-1999510862) + string.Join(StringTable.ra(-1999560507), mappedNames) + StringTable.ra(-1999510862);

            var formatString = Localizer.Translate(StringTable.ra(-1999560496), null);

            formatString = string.Format(formatString, prefix);

            row[StringTable.ra(-1999510779)] = formatString;
        }
    }

    /// <summary>
    /// The message depends on the argument shape. args[1] selects range (111, with args[2] and
    /// args[3] the bounds, rounded to int), 113, 114, or a general value (112). A missing value gives 112
    /// with null. The localized column name falls back to the raw key.
    /// </summary>
    private static void BuildFilterError(int value, object[] args, ref int errorCode, ref ErrorMessageBuilder error)
    {
        if (value == AppState.IncompleteData)
        {
            var key = args[0] as string;

            // The displayed parameter name is looked up in three steps: the region's own value,
            // then the default parameter names under the mapped key, then the raw key itself.
            var localizedName = AppState.GetColumnMapper().ResolveRegionValue(key);

            if (string.IsNullOrEmpty(localizedName))
            {
                var mappedKey = ColumnMapper.MapParameterKey(key);
                var names = AppState.GetColumnMapper().CreateParameterDefaults();
                if (mappedKey != null && names.ContainsKey(mappedKey))
                {
                    localizedName = names[mappedKey];
                }
            }

            if (string.IsNullOrEmpty(localizedName))
            {
                localizedName = key;
            }

            if (args.Length > 1)
            {
                var filterValue = args[1] as string;
                if (filterValue == StringTable.ra(-1999513493))
                {
                    // Range bounds are converted with Convert.ToInt32, which rounds a fractional
                    // value to the nearest even integer on a tie, so 2.5 becomes 2.
                    var minValue = Convert.ToInt32(args[2]);
                    var maxValue = Convert.ToInt32(args[3]);
                    var range = string.Format(StringTable.ra(-1999533403), minValue, maxValue);
                    errorCode = 111;
                    error = new ErrorMessageBuilder(errorCode, localizedName, minValue, maxValue);
                }
                else if (filterValue == StringTable.ra(-1999513587))
                {
                    errorCode = 113;
                    error = new ErrorMessageBuilder(errorCode, localizedName);
                }
                else if (filterValue == StringTable.ra(-1999513474))
                {
                    errorCode = 114;
                    error = new ErrorMessageBuilder(errorCode, localizedName);
                }
                else
                {
                    errorCode = 112;
                    error = new ErrorMessageBuilder(errorCode, localizedName, filterValue);
                }
            }
            else
            {
                errorCode = 112;
                error = new ErrorMessageBuilder(errorCode, localizedName, null);
            }
        }
        else
        {
            // Values other than AppState.IncompleteData give the general code 197.
            errorCode = 197;
            error = new ErrorMessageBuilder(errorCode);
        }
    }
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Plain accessors over the private text fields; none of them check or copy the value.
    /// </summary>
    internal string GetRegionName()
    {
        return regionName;
    }

    internal void SetRegionName(string value)
    {
        regionName = value;
    }

    internal string GetRegionDescription()
    {
        return regionDescription;
    }

    internal void SetRegionDescription(string value)
    {
        regionDescription = value;
    }

    internal string GetRegionVersion()
    {
        return regionVersion;
    }

    internal void SetRegionVersion(string value)
    {
        regionVersion = value;
    }

    internal string GetRegionTag()
    {
        return regionTag;
    }

    internal void SetRegionTag(string value)
    {
        regionTag = value;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Deserializes the XML into a Region and builds all model state from it through ApplyRegion.
    /// </summary>
    internal void LoadRegionFromXml(string xml)
    {
        var region = Region.Deserialize(xml);
        ApplyRegion(region);
    }

    /// <summary>
    /// Replaces the model's state with the given region. RegionConfig is built before
    /// ReloadConfigurations runs, because registration reads it. AppState.SetRegion is called
    /// before the mode-dependent steps, so later calls to AppState.GetRegion() from this model see
    /// the new region. The configuration is published at the end in every mode.
    /// </summary>
    internal void ApplyRegion(Region region)
    {
        SetRegionName(region.Name);
        SetRegionDescription(region.Description);
        SetRegionVersion(region.Version);
        // Products with any system other than Pipes or Ducts land in neither dictionary, and two
        // products with the same name in one system make ToDictionary throw ArgumentException.
        pipeProducts = region.Products.Where(s => s.System == Product.SystemType.Pipes).ToDictionary(y => y.ProductName);
        ductProducts = region.Products.Where(s => s.System == Product.SystemType.Ducts).ToDictionary(y => y.ProductName);
        materials = region.Materials.ToDictionary(y => y.MaterialName);
        lambdaSheets = region.LambdaSheets == null ? null : region.LambdaSheets.ToDictionary(y => y.Name);
        RegionConfig = RegionConfiguration.FromRegion(region);

        AppState.SetRegion(region);

        if (region.RegionGUIMode != StringTable.ra(-1999532033))
        {
            if (region.CalcMethodsDescriptions != null)
            {
                CalcMethodDescriptions = new Dictionary<string, MethodItemDescription>();

                // The first dictionary maps language to (name to description), the second maps
                // name to (language to description); ToDictionary throws if a name appears twice
                // for one language.
                var dictionary = new Dictionary<string, Dictionary<string, MethodItemDescription>>();
                var dictionary2 = new Dictionary<string, Dictionary<string, MethodItemDescription>>();
                var list = region.CalcMethodsDescriptions.ToList();

                foreach (var text in list
                    .Select(y => y.Lang)
                    .Distinct()
                    .ToList())
                {
                    dictionary.Add(text, list.Where(y => y.Lang == text)
                        .ToDictionary(y => y.Name));
                }

                foreach (var text in list
                    .Select(y => y.Name)
                    .Distinct()
                    .ToList())
                {
                    dictionary2.Add(text, list.Where(y => y.Name == text)
                        .ToDictionary(y => y.Lang));
                }

                // For each method name the description is picked from the current UI language,
                // then from two fixed fallback languages in turn, and finally the first entry for
                // that name. Every name in the second dictionary has at least one entry, so the
                // last step always finds one and no null is stored.
                var text2 = Localizer.Language;
                foreach (var key in dictionary2.Keys)
                {
                    MethodItemDescription methodItemDescription = null;

                    if (dictionary.ContainsKey(text2) && dictionary[text2].ContainsKey(key))
                    {
                        methodItemDescription = dictionary[text2][key];
                    }

                    if (methodItemDescription == null && dictionary.ContainsKey(StringTable.ra(-1999506439)) &&
                        dictionary[StringTable.ra(-1999506439)]
                            .ContainsKey(key))
                    {
                        methodItemDescription = dictionary[StringTable.ra(-1999506439)][key];
                    }

                    if (methodItemDescription == null && dictionary.ContainsKey(StringTable.ra(-1999553169)) &&
                        dictionary[StringTable.ra(-1999553169)].ContainsKey(key))
                    {
                        methodItemDescription = dictionary[StringTable.ra(-1999553169)][key];
                    }

                    if (methodItemDescription == null && dictionary2.ContainsKey(key))
                    {
                        methodItemDescription = dictionary2[key].Values.First();
                    }

                    CalcMethodDescriptions.Add(key, methodItemDescription);
                }

                // With descriptions present all three size lists come from the described lookups;
                // otherwise one GUI mode uses catalogue lookups and the rest use mixed lookups.
                GeneralSizes = SizeRegistry.GetDescribedLookups(null);
                PipeSizes = SizeRegistry.GetDescribedLookups(Product.SystemType.Pipes);
                DuctSizes = SizeRegistry.GetDescribedLookups(Product.SystemType.Ducts);
            }
            else
            {
                GeneralSizes = region.RegionGUIMode == StringTable.ra(-1999534109) ? SizeRegistry.GetCatalogueLookups(null) : SizeRegistry.GetMixedLookups(null);
                PipeSizes = (region.RegionGUIMode == StringTable.ra(-1999534109) ? SizeRegistry.GetCatalogueLookups(Product.SystemType.Pipes) : SizeRegistry.GetMixedLookups(Product.SystemType.Pipes));
                DuctSizes = (region.RegionGUIMode == StringTable.ra(-1999534109) ? SizeRegistry.GetCatalogueLookups(Product.SystemType.Ducts) : SizeRegistry.GetMixedLookups(Product.SystemType.Ducts));
            }

            ThicknessTablesByBase = new Dictionary<string, List<string>>();
            ThicknessTablesByFamily = new Dictionary<string, List<string>>();
            ThicknessTablesByProduct = new Dictionary<string, List<string>>();
            ThicknessTablesBySystem = new Dictionary<Product.SystemType, List<string>>();

            // Each product with thickness table ids is looked up among pipes first and then ducts;
            // a name in neither throws KeyNotFoundException. Its '|'-separated ids are added to
            // all four indexes.
            foreach (string text in region.ThicknessTablesIdsByProduct.Keys)
            {
                var product = pipeProducts.ContainsKey(text) ? pipeProducts[text] : ductProducts[text];
                Product.SystemType systemType = pipeProducts.ContainsKey(text) ? Product.SystemType.Pipes : Product.SystemType.Ducts;
                string productFamily = product.ProductFamily;
                foreach (string text2 in region.ThicknessTablesIdsByProduct[text].Split(new char[] { '|' }).ToList())
                {
                    string key2 = text2;
                    // When the id's last character falls within the fixed character range, that
                    // character is dropped to form the base key, so ids that differ only in that
                    // last character share one base entry. Other ids are their own base. The
                    // comparison uses string.CompareTo, which is culture-sensitive.
                    string text3 = text2.Substring(text2.Length - 1);
                    if (text3.CompareTo(StringTable.ra(-1999506553)) >= 0 && text3.CompareTo(StringTable.ra(-1999560463)) <= 0)
                    {
                        key2 = key2.Remove(key2.Length - 1);
                    }

                    if (!ThicknessTablesByBase.ContainsKey(key2))
                    {
                        ThicknessTablesByBase.Add(key2, new List<string>());
                    }

                    if (!ThicknessTablesByBase[key2].Contains(productFamily))
                    {
                        ThicknessTablesByBase[key2].Add(productFamily);
                    }

                    if (!ThicknessTablesByFamily.ContainsKey(productFamily))
                    {
                        ThicknessTablesByFamily.Add(productFamily, new List<string>());
                    }

                    if (!ThicknessTablesByFamily[productFamily].Contains(text2))
                    {
                        ThicknessTablesByFamily[productFamily].Add(text2);
                    }

                    if (!ThicknessTablesByProduct.ContainsKey(text))
                    {
                        ThicknessTablesByProduct.Add(text, new List<string>());
                    }

                    if (!ThicknessTablesByProduct[text].Contains(text2))
                    {
                        ThicknessTablesByProduct[text].Add(text2);
                    }

                    if (!ThicknessTablesBySystem.ContainsKey(systemType))
                    {
                        ThicknessTablesBySystem.Add(systemType, new List<string>());
                    }

                    if (!ThicknessTablesBySystem[systemType].Contains(text2))
                    {
                        ThicknessTablesBySystem[systemType].Add(text2);
                    }
                }
            }
            // Registers only the current configuration's calculation methods.
            ReloadConfigurations(false);
        }
        AppState.SetRegionConfiguration(RegionConfig);
    }

    /// <summary>
    /// Registers calculation methods either for the current configuration only or, with allRegions,
    /// for every configuration the repository returns for the current region. Configurations are
    /// keyed by Name, so two with the same name make ToDictionary throw.
    /// </summary>
    internal void ReloadConfigurations(Boolean allRegions)
    {
        if (!allRegions)
        {
            RegisterCalcMethods(RegionConfig);
            return;
        }

        var configurations = AppState.GetRegionRepository().GetRegionConfigurations(AppState.GetRegion())
                    .ToDictionary(y => y.Name);

        foreach (var key in configurations.Keys)
        {
            var configuration = configurations[key];

            RegisterCalcMethods(configuration);
        }
    }

    /// <summary>
    /// Parses each calculation method text of the configuration; texts that
    /// ConductivityMaterial.Parse returns null for are skipped. The rest are moved to the front of
    /// ConfigRegistry under the key normalized by NormalizeKeyFamily.
    /// </summary>
    private void RegisterCalcMethods(RegionConfiguration configuration)
    {
        foreach (var key in configuration.GetCalculationMethods().Keys)
        {
            var method = ConductivityMaterial.Parse(configuration.GetCalculationMethods()[key]);

            if (method != null)
            {
                ConfigRegistry.MoveToFront(NormalizeKeyFamily(key, null), method);
            }
        }
    }

    /// <summary>
    /// Clears the text attributes and the product and material dictionaries. Lambda sheets,
    /// RegionConfig, the thickness indexes, the size lists and ConfigRegistry keep their values.
    /// </summary>
    internal void Reset()
    {
        SetRegionName(null);
        SetRegionDescription(null);
        SetRegionVersion(null);
        SetRegionTag(null);

        pipeProducts = null;
        ductProducts = null;
        materials = null;
    }

    /// <summary>
    /// Returns the distinct family names of the path's system, limited to products having the shape
    /// unless the shape is Unknown or None. A path with no system type gives an empty list.
    /// </summary>
    internal List<string> GetProductNames(string systemPath, Product.Shape shape)
    {
        var systemType = GetSystemTypeOfPath(systemPath);
        if (systemType == Product.SystemType.None) return new List<string>();

        var dict = systemType == Product.SystemType.Pipes ? this.pipeProducts : this.ductProducts;

        return shape != Product.Shape.Unknown && shape != Product.Shape.None
            ? dict.Values.Where(s1 => HasShape(s1, shape)).Select(s1 => s1.ProductFamily).Distinct().ToList()
            : dict.Values.Select(s1 => s1.ProductFamily).Distinct().ToList();
    }

    /// <summary>
    /// A pipe product with no shapes listed counts as round only; a duct product must list the
    /// shape to match.
    /// </summary>
    private Boolean HasShape(Product product, Product.Shape shape)
    {
        if (product.System == Product.SystemType.Pipes)
        {
            if (product.Shapes == null || product.Shapes.Length == 0)
            {
                return shape == Product.Shape.Round;
            }

            return product.Shapes.Contains(shape);
        }

        return product.Shapes != null && product.Shapes.Length > 0 && product.Shapes.Contains(shape);
    }

    internal List<string> GetCalcMethodNames(ITextRenderer method)
    {
        return method.GetProductNames();
    }

    /// <summary>
    /// Checks whether the method's items fit the given path and asks the user when some do not.
    /// Returns true when the change must not go ahead: the user declined, or no item fits. Returns
    /// false when every item fits, when the user accepted, when method is null, or when the path
    /// starts with the fixed marker.
    /// </summary>
    internal static Boolean ConfirmProductChange(ITextRenderer method, string systemPath)
    {
        var flag = true;

        if (systemPath != null)
        {
            if (systemPath.StartsWith(StringTable.ra(-1999531488)))
            {
                return !flag;
            }
        }

        if (method != null)
        {
            var productList = new List<ProductSelector>();
            var list2 = new List<ProductSelector>();

            // With no path, an item with no available ids does not fit; with a path, an item whose
            // available ids lack that path does not fit.
            foreach (ProductSelector english in method.GetMethodItems())
            {
                var pn = english.FilterAvailableIds(null);
                if (systemPath == null && pn.Count == 0)
                {
                    list2.Add(english);
                }
                else if (systemPath != null && !pn.Contains(systemPath))
                {
                    list2.Add(english);
                }
                else
                {
                    productList.Add(english);
                }
            }

            if (list2.Count > 0)
            {
                var text = string.Empty;
                if (systemPath != null)
                {
                    text = string.Format(Localizer.Translate(StringTable.ra(-1999560455), null) + StringTable.ra(-1999560531),
                        StringTable.ra(-1999560638) +
                        string.Join(StringTable.ra(-1999560632), list2.Select(y => y.Name)
                            .ToList()) + StringTable.ra(-1999520103), systemPath);
                }
                else
                {
                    text = string.Format(
                        Localizer.Translate(StringTable.ra(-1999560617), null) +
                        StringTable.ra(-1999514757),
                        StringTable.ra(-1999560638) +
                        string.Join(StringTable.ra(-1999560632), list2.Select(y => y.Name)
                            .ToList()) + StringTable.ra(-1999520103));
                }

                // When some items fit, a Yes/No question lists both groups and only a Yes keeps
                // the change; when none fit, an error box is shown and the change is refused.
                if (productList.Count > 0)
                {
                    text += string.Format(
                        Localizer.Translate(StringTable.ra(-1999560697), null) +
                        StringTable.ra(-1999560648),
                        string.Join(StringTable.ra(-1999560632), productList.Select(y => y.Name)
                            .ToList()));

                    text = string.Concat(text, StringTable.ra(-1999514757), Localizer.Translate(StringTable.ra(-1999512033), null));

                    if (MessageBox.Show(text, Localizer.Translate(StringTable.ra(-1999520142), null), MessageBoxButtons.YesNo,
                            MessageBoxIcon.Exclamation) != DialogResult.Yes)
                    {
                        flag = false;
                    }
                }
                else
                {
                    if (systemPath != null)
                    {
                        text += Localizer.Translate(StringTable.ra(-1999559733), null);
                        MessageBox.Show(text, Localizer.Translate(StringTable.ra(-1999520142), null), MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                        flag = false;
                    }
                    else
                    {
                        text += Localizer.Translate(StringTable.ra(-1999559688), null);
                        MessageBox.Show(text, Localizer.Translate(StringTable.ra(-1999520142), null), MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                        flag = false;
                    }
                }
            }
        }

        return !flag;
    }

    /// <summary>
    /// Builds a header line for the family followed by each pipe and then each duct product with
    /// its unwrapped description. Returns null when the family has no product in either system.
    /// </summary>
    internal string BuildProductSummary(string family)
    {
        var s = string.Empty;

        var pipes = from y in pipeProducts.Values where y.ProductFamily == family select y;
        var ducts = from y in ductProducts.Values where y.ProductFamily == family select y;

        if (pipes.Count() == 0 && ducts.Count() == 0)
        {
            return null;
        }

        s = Localizer.Translate(StringTable.ra(-1999527611), null) + StringTable.ra(-1999534442) + family + StringTable.ra(-1999514757);

        if (pipes.Count() > 0)
        {
            foreach (var production in pipes)
            {
                s = AppendProductDescription(s, production, null);
            }
        }

        if (ducts.Count() > 0)
        {
            foreach (var productionduct in ducts)
            {
                s = AppendProductDescription(s, productionduct, null);
            }
        }

        return s;
    }

    /// <summary>
    /// Same text as BuildProductSummary but with descriptions wrapped to 400 pixels when graphics
    /// is given. Blank families and families starting with the fixed marker give null.
    /// </summary>
    internal string BuildProductsText(string family, Graphics graphics)
    {
        if (string.IsNullOrWhiteSpace(family)) return null;

        if (family.StartsWith(StringTable.ra(-1999531488))) return null;

        var s = string.Empty;

        var pp = from y in pipeProducts.Values where y.ProductFamily == family select y;
        var ppd = from y in ductProducts.Values where y.ProductFamily == family select y;

        if (pp.Count() == 0 && ppd.Count() == 0)
        {
            return null;
        }

        s = Localizer.Translate(StringTable.ra(-1999527611), null) + StringTable.ra(-1999534442) + family + StringTable.ra(-1999514757);

        if (pp.Count() > 0)
        {
            foreach (var pC in pp)
            {
                s = AppendProductDescription(s, pC, graphics);
            }
        }

        if (ppd.Count() > 0)
        {
            foreach (var pC in ppd)
            {
                s = AppendProductDescription(s, pC, graphics);
            }
        }

        return s;
    }

    /// <summary>
    /// Returns null for blank text, the text wrapped to 400 pixels in the status font when graphics
    /// is given, and the text unchanged otherwise.
    /// </summary>
    internal string MeasureText(string text, Graphics graphics)
    {
        if (string.IsNullOrWhiteSpace(text)) return null;

        if (graphics != null)
        {
            return WrapText(text, SystemFonts.StatusFont, 400, graphics);
        }

        return text;
    }

    /// <summary>
    /// Appends the product name line and then one fixed description field. Descriptions in the
    /// current UI language are used, or those of a fixed fallback language when there are none.
    /// </summary>
    private static string AppendProductDescription(string text, Product pC, Graphics graphics)
    {
        text = text + StringTable.ra(-1999507986) + pC.ProductName + StringTable.ra(-1999559779);
        try
        {
            var descDict = pC.Descriptions.Where(y => y.Language == Localizer.Language).ToDictionary(y => y.FieldName);
            if (descDict.Count == 0)
            {
                descDict = pC.Descriptions.Where(y => y.Language == StringTable.ra(-1999506439)).ToDictionary(y => y.FieldName);
            }

            // A missing field, a duplicate FieldName or null Descriptions throw and are caught,
            // leaving only the name line appended; a message box is shown only when Descriptions
            // itself is null.
            var des = descDict[StringTable.ra(-1999505195)].Text;

            var description = graphics == null ? des : WrapText(descDict[StringTable.ra(-1999505195)].Text, SystemFonts.StatusFont, 400, graphics);
            text = text + description + StringTable.ra(-1999514757);
        }
        catch (Exception)
        {
            if (pC.Descriptions == null)
            {
                MessageBox.Show(string.Format(StringTable.ra(-1999559767), pC.ProductName));
            }
        }

        return text;
    }

    /// <summary>
    /// Wraps text by measuring, at each match of a fixed pattern, the width from the last break to
    /// that match. When the width passes maxWidth, a new line is inserted at the position just
    /// after the previous match, so the word that overflowed starts the next line. Text with no
    /// match is returned whole.
    /// </summary>
    private static string WrapText(string text, Font font, int maxWidth, Graphics graphics)
    {
        if (string.IsNullOrEmpty(text)) return string.Empty;

        var stringBuilder = new System.Text.StringBuilder();

        var startIndex = 0;
        var lastBreak_Position_InText = 0;

        var regex = new System.Text.RegularExpressions.Regex(StringTable.ra(-1999534428));

        for (;;)
        {
            var match = regex.Match(text, startIndex);

            if (!match.Success) break;

            var wordWidth = graphics.MeasureString(text.Substring(lastBreak_Position_InText, match.Index - lastBreak_Position_InText), font).Width;

            if (wordWidth > maxWidth)
            {
                stringBuilder.Append(text.Substring(lastBreak_Position_InText, startIndex - lastBreak_Position_InText) + Environment.NewLine);
                lastBreak_Position_InText = startIndex;
            }

            // Searching restarts one character after the match; this position is also where the
            // next break would go.
            startIndex = match.Index + 1;
        }

        stringBuilder.Append(text, lastBreak_Position_InText, text.Length - lastBreak_Position_InText);

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes the group name, the product's family and name, and then each description entry as key
    /// and value to the error log.
    /// </summary>
    private static void LogProductDescriptions(Product product, Dictionary<String, Description> descriptions)
    {
        ErrorLogger.WriteLine(StringTable.ra(-1999559837), new object[] { AppState.GetGroupName() });

        ErrorLogger.WriteLine(StringTable.ra(-1999559934), new object[] { product.ProductFamily, product.ProductName });

        foreach (var key in descriptions.Keys)
        {
            ErrorLogger.WriteLine(StringTable.ra(-1999559902), new object[] { key, descriptions[key] });
        }
    }

    /// <summary>
    /// Returns the family's pipe products followed by its duct products, or an empty list.
    /// </summary>
    internal List<Product> GetProductsByFamily(string family)
    {
        var pipes = from y in pipeProducts.Values where y.ProductFamily == family select y;

        var ducts = from y in ductProducts.Values where y.ProductFamily == family select y;

        var p_d = new List<Product>();

        p_d.AddRange(pipes);
        p_d.AddRange(ducts);

        return p_d;
    }

    /// <summary>
    /// Returns the model's own dictionary, not a copy, so changes made by the caller change the
    /// model.
    /// </summary>
    internal Dictionary<string, Product> GetDuctProducts()
    {
        return ductProducts;
    }

    internal Dictionary<string, Product> GetPipeProducts()
    {
        return pipeProducts;
    }

    /// <summary>
    /// Appends the suffix to each size from GetSizeList, keeping its ascending order.
    /// </summary>
    internal List<string> GetSizeLabels(DataRow row, string suffix)
    {
        return GetSizeList(row).Select(y => y + suffix).ToList();
    }

    internal List<string> GetSizeLabelsFor(string productName, string suffix, Product.SystemType systemType, int innerDiameter)
    {
        return GetSizeListFor(productName, systemType, innerDiameter).Select(y => y + suffix).ToList();
    }

    /// <summary>
    /// Fills the thickness result of one row. It resolves the family (the translated default choice
    /// means the family and method from the row's configuration path), then the single matching
    /// product, and writes its name to the row. It then computes a minimum thickness and maps
    /// failures to error codes. Pipes go through the inner-diameter check and the offered pipe
    /// thicknesses. Ducts either take a default thickness after a size check, when there is no
    /// method, or the smallest offered thickness at or above the calculated minimum.
    /// </summary>
    internal void ApplyProductRow(DataRow row, string family, ITextRenderer method)
    {
        var systemType = GetSystemType(row);
        // The unit text is taken from the row's current thickness value and appended to every
        // thickness written back.
        var unitPrefix = ExtractUnitPrefix(row[StringTable.ra(-1999505853)].ToString());

        string configKey = string.Empty;
        var shape = Product.Shape.None;
        var defaultFamily = ResolveThicknessKey(row, ref configKey, ref shape);

        bool xml = AppState.GetRegion().RegionGUIMode != StringTable.ra(-1999532033);
        // In every mode but the one fixed mode, the default method comes from the configuration
        // for configKey; a key without a method throws KeyNotFoundException.
        ITextRenderer defaultMethod = (xml) ? GetCalcMethod(row, configKey) : null;

        var useDefault = family == Localizer.Translate(StringTable.ra(-1999527690), null);
        if (useDefault)
        {
            family = defaultFamily;
            method = defaultMethod;
        }

        var errorCode = 0;
        ErrorSink errorSink = null;
        // On failure this returns the error message rather than a product name, so errorCode has
        // to be checked before the value is used as a dictionary key below.
        var productName = this.ResolveProductName(row, family, ref errorCode, ref errorSink);

        row[StringTable.ra(-1999507547)] = (method != null) ? method.GetText() : string.Empty;

        if (row.Table.Columns.Contains(StringTable.ra(-1999534406)))
        {
            row[StringTable.ra(-1999534406)] = string.Empty;
        }

        if (row.Table.Columns.Contains(StringTable.ra(-1999535678)))
        {
            row[StringTable.ra(-1999535678)] = string.Empty;
        }

        // Product errors fill the family, product, diameter, message, thickness and code columns
        // with the error data and stop before any calculation.
        if (errorCode != 0)
        {
            row[StringTable.ra(-1999554395)] = family;
            row[StringTable.ra(-1999554373)] = productName;
            row[StringTable.ra(-1999507440)] = StringTable.ra(-1999529070);
            row[StringTable.ra(-1999507344)] = productName;
            row[StringTable.ra(-1999505853)] = StringTable.ra(-1999529070) + unitPrefix;
            row[StringTable.ra(-1999504297)] = errorCode;

            row[StringTable.ra(-1999510779)] = errorSink.GetDetail();
            row[StringTable.ra(-1999510972)] = string.Empty;
            row[StringTable.ra(-1999510674)] = errorSink.GetHint();
            return;
        }

        row[StringTable.ra(-1999510972)] = string.Empty;

        // A product configuration is only looked up in the one fixed mode; in the other modes prC
        // stays null.
        var prC = (xml) ? null : this.GetProductConfiguration(configKey, shape, productName);

        row[StringTable.ra(-1999554395)] = family;
        row[StringTable.ra(-1999554373)] = productName;

        if (systemType == Product.SystemType.Pipes)
        {
            var minimumMark = 0;
            var fString = string.Empty;
            ErrorMessageBuilder error = null;
            errorCode = 0;

            var prodPipe = pipeProducts[productName];

            var operandOnCanvas = row[StringTable.ra(-1999528712)].ToString();

            // A marker value in the operand column stops pipe rows with code 100 before any
            // thickness is calculated.
            if (operandOnCanvas == StringTable.ra(-1999531488))
            {
                errorCode = 100;
                fString = Localizer.Translate(StringTable.ra(-1999533735), null);

                row[StringTable.ra(-1999507344)] = errorPrefix + fString;
                row[StringTable.ra(-1999504297)] = errorCode;

                error = new ErrorMessageBuilder(errorCode);

                row[StringTable.ra(-1999510779)] = error.GetDetail();
                row[StringTable.ra(-1999510674)] = error.GetHint();
                return;
            }

            var thicknessProductSize = 0;
            minimumMark = 0;
            object[] argsExport = null;

            if (!xml)
            {
                // In the fixed mode the minimum thickness comes from the product configuration's
                // table through GetMaxSizeValue, not from a method.
                minimumMark = GetMaxSizeValue(
                    row,
                    unitPrefix,
                    useDefault,
                    prC,
                    prodPipe);
            }
            else if (AppState.GetRegion().RegionGUIMode == StringTable.ra(-1999534109)
                     || AppState.GetRegion().RegionGUIMode == StringTable.ra(-1999534259))
            {
                // Region data formats older than the fixed version use the per-size range
                // calculation; newer ones pass the whole row. Version parsing throws on a
                // malformed format string.
                minimumMark = new Version(AppState.GetRegion().RegionDataFormat) < new Version(StringTable.ra(-1999559880))
                    ? CalculateByRange(
                        row,
                        unitPrefix,
                        useDefault,
                        prC,
                        prodPipe,
                        method)
                    : CalculateByRow(
                        row,
                        unitPrefix,
                        useDefault,
                        prC,
                        prodPipe,
                        method,
                        ref argsExport);
            }
            else
            {
                minimumMark = CalculateByRow(
                    row,
                    unitPrefix,
                    useDefault,
                    prC,
                    prodPipe,
                    method,
                    ref argsExport);
            }

            if (TryBuildCalcError(
                minimumMark,
                method,
                argsExport,
                ref error))
            {
                errorCode = error.GetCode();
                fString = error.GetTitle();
                error.GetDetail();
                error.GetHint();
            }
            else
            {
                // Returns the smallest offered inner diameter at or above the row's value, or the
                // negated smallest one when none is large enough.
                var minPosSize = GetMinInnerDiameter(row, unitPrefix, prodPipe);

                #region Error checking

                if (minPosSize <= 0)
                {
                    fString = Localizer.Translate(StringTable.ra(-1999524418), null);
                    errorCode = 101;
                    // The code 101 message gets the smallest inner diameter the product offers,
                    // recovered by negating the returned value.
                    error = new ErrorMessageBuilder(errorCode, -minPosSize);

                    row[StringTable.ra(-1999507440)] = minPosSize.ToString();
                }
                else
                {
                    // The chosen inner diameter has to be written before GetSizeList, which reads
                    // it back to select the pipe thicknesses.
                    row[StringTable.ra(-1999507440)] = minPosSize.ToString();
                    row[StringTable.ra(-1999507344)] = string.Format(StringTable.ra(-1999559992), productName, Localizer.Translate(StringTable.ra(-1999527519), null), minPosSize.ToString());

                    var systemThicknesses = GetSizeList(row);

                    if (AppState.GetRegion().RegionGUIMode != StringTable.ra(-1999534419) &&
                        AppState.GetRegion().RegionGUIMode != StringTable.ra(-1999535859) &&
                        row.Table.Columns.Contains(StringTable.ra(-1999504952)) &&
                        !(row[StringTable.ra(-1999504952)] is DBNull) && Convert.ToBoolean(
                            row[StringTable.ra(-1999504952)]))
                    {
                        // Doubles the required minimum (25 becomes 50) when the row's flag column
                        // exists, is set and true, and the region is in neither of the two
                        // excluded modes.
                        minimumMark += minimumMark;
                    }

                    // Products without an alternative name take the smallest offered thickness at
                    // or above the minimum. Example: offered 30, 50 and 80 with minimum 35 gives
                    // 50; minimum 90 gives code 103 with 80 as the largest; no offered thickness
                    // gives 110.
                    var prodThicknessCode = pipeProducts[productName].AltProductName;
                    if (prodThicknessCode == null)
                    {
                        var a1 = systemThicknesses
                            .Where(t => t >= minimumMark)
                            .OrderBy(t => t).ToList();

                        if (a1.Count > 0)
                        {
                            thicknessProductSize = a1[0];
                        }
                        else if (systemThicknesses.Count > 0)
                        {
                            var maxThickness = systemThicknesses[systemThicknesses.Count - 1];
                            thicknessProductSize = 0;
                            errorCode = 103;

                            error = new ErrorMessageBuilder(errorCode, minimumMark, maxThickness);
                            fString = error.GetTitle();
                        }
                        else
                        {
                            errorCode = 110;
                            var eNmessage = Localizer.Translate(StringTable.ra(-1999559970), null);
                            error = new ErrorMessageBuilder(errorCode, eNmessage);
                            fString = error.GetTitle();
                        }
                    }
                    else
                    {
                        var prodThickness = systemThicknesses
                            .Where(t => t >= minimumMark).OrderBy(t => t)
                            .ToList();

                        // Standard thickness steps used to find thicknesses this product does not
                        // offer.
                        var allProdThiness = new List<int>()
                        {
                            20,
                            25,
                            30,
                            40,
                            50,
                            60,
                            70,
                            80,
                            90,
                            100,
                            110,
                            120,
                            130,
                            140,
                            150,
                            160
                        };

                        // Collects the standard steps missing from the offered list that lie above
                        // the minimum and below the largest offered thickness. If such a step is
                        // thinner than the best offered fit, code 120 is raised. Example: offered
                        // 30, 50 and 80 with minimum 35 gives missing steps 40, 60 and 70; 40 is
                        // below 50, so 120. With minimum 45 the first missing step is 60, so 50 is
                        // chosen.
                        var lThickness = new List<int>();
                        foreach (var lThickness1 in allProdThiness)
                        {
                            if (!systemThicknesses.Contains(lThickness1) && lThickness1 > minimumMark && lThickness1 < systemThicknesses.Last())
                            {
                                lThickness.Add(lThickness1);
                            }
                        }

                        if (prodThickness.Count > 0)
                        {
                            if (lThickness.Count == 0 || lThickness[0] > prodThickness[0])
                            {
                                thicknessProductSize = prodThickness[0];
                            }
                            else
                            {
                                thicknessProductSize = 0;

                                var msg2 = pipeProducts[productName].DefaultMsg4SizeErr;

                                errorCode = 120;
                                error = new ErrorMessageBuilder(errorCode, msg2, prodThicknessCode, minimumMark);
                                fString = error.GetTitle();
                            }
                        }
                        else
                        {
                            thicknessProductSize = 0;
                            var msg2 = pipeProducts[productName].DefaultMsg4SizeErr;

                            errorCode = 120;
                            error = new ErrorMessageBuilder(errorCode, msg2, prodThicknessCode, minimumMark);
                            fString = error.GetTitle();
                        }
                    }
                }
                #endregion
            }

            this.WriteThicknessResult(row, unitPrefix, errorCode, fString, thicknessProductSize, error);
            return;
        }

        // Duct rows have no inner diameter, so the diameter column gets the fixed marker.
        row[StringTable.ra(-1999507440)] = StringTable.ra(-1999531488);
        row[StringTable.ra(-1999507344)] = productName;

        var fallMessage = string.Empty;
        ErrorMessageBuilder ductError = null;
        errorCode = 0;

        {
            var prodDuct = ductProducts[productName];

            if (method == null)
            {
                // Without a calculation method the duct size is only checked against the
                // width-plus-height limit; a failure writes code 117 and the placeholder
                // thickness.
                if (!ValidateSize(
                        row,
                        ref errorCode,
                        ductError))
                {
                    errorCode = 117;
                    ductError = new ErrorMessageBuilder(errorCode);
                    errorCode = ductError.GetCode();
                    fallMessage = ductError.GetTitle();
                    ductError.GetDetail();
                    ductError.GetHint();

                    row[StringTable.ra(-1999507344)] = errorPrefix + fallMessage;
                    row[StringTable.ra(-1999505853)] = StringTable.ra(-1999529070) + unitPrefix;
                    row[StringTable.ra(-1999504297)] = errorCode;

                    return;
                }

                // The default thickness comes from the product configuration when the default
                // family was chosen (looked up when prC is null), and from the product's
                // DefaultItem otherwise.
                var thicknessProductSize = useDefault ? (prC ?? this.GetProductConfiguration(configKey, shape, productName)).DefaultThickness : prodDuct.DefaultItem.Size;

                if (errorCode != 0)
                {
                    row[StringTable.ra(-1999507344)] = errorPrefix + fallMessage;
                    row[StringTable.ra(-1999504297)] = errorCode;
                }
                else
                {
                    row[StringTable.ra(-1999504297)] = 0;
                    row[StringTable.ra(-1999510779)] = string.Empty;
                    row[StringTable.ra(-1999510674)] = string.Empty;
                }

                row[StringTable.ra(-1999505853)] = thicknessProductSize.ToString() + unitPrefix;

                return;
            }

            var minimumSize = 0;

            var thicknessProductSize3 = 0;

            var systemThicknesses22 = GetSizeList(row);

            object[] argsExport = null;
            if (AppState.GetRegion().RegionGUIMode == StringTable.ra(-1999534109)
                || AppState.GetRegion().RegionGUIMode == StringTable.ra(-1999534259))
            {
                minimumSize = new Version(AppState.GetRegion().RegionDataFormat) < new Version(StringTable.ra(-1999559880))
                    ? CalculateByRange(
                        row,
                        unitPrefix,
                        useDefault,
                        prC,
                        prodDuct,
                        method)
                    : CalculateByRow(
                        row,
                        unitPrefix,
                        useDefault,
                        prC,
                        prodDuct,
                        method,
                        ref argsExport);
            }
            else
            {
                minimumSize = CalculateByRow(
                    row,
                    unitPrefix,
                    useDefault,
                    prC,
                    prodDuct,
                    method,
                    ref argsExport);
            }

            if (this.TryBuildCalcError(minimumSize, method, argsExport, ref ductError))
            {
                errorCode = ductError.GetCode();
                fallMessage = ductError.GetTitle();
                ductError.GetDetail();
                ductError.GetHint();
            }
            else
            {
                // The offered duct sizes are in ascending order, so the first one at or above the
                // minimum is the thinnest fit and the last one is the largest for the 103 message.
                var eg34 = systemThicknesses22
                    .Where(t => t >= minimumSize).OrderBy(t => t).ToList();

                if (eg34.Count > 0)
                {
                    thicknessProductSize3 = eg34[0];
                }
                else if (systemThicknesses22.Count > 0)
                {
                    var maxThickness = systemThicknesses22[systemThicknesses22.Count - 1];
                    thicknessProductSize3 = 0;
                    errorCode = 103;
                    ductError = new ErrorMessageBuilder(errorCode, minimumSize, maxThickness);
                    fallMessage = ductError.GetTitle();
                }
                else
                {
                    errorCode = 110;
                    var message = Localizer.Translate(StringTable.ra(-1999559970), null);
                    ductError = new ErrorMessageBuilder(errorCode, message);
                    fallMessage = ductError.GetTitle();
                }
            }

            this.WriteThicknessResult(row, unitPrefix, errorCode, fallMessage,
                thicknessProductSize3, ductError);
        }
    }

    /// <summary>
    /// Strips the unit text from the operand column, reads the fixed marker as 0 and any other text
    /// as an integer, and asks the method for a result for the product and that value.
    /// </summary>
    private int CalculateByOperand(DataRow row, string unitPrefix, bool useDefault, ProductConfiguration pC, Product product, ConductivityMaterial method)
    {
        var columnValue = row[StringTable.ra(-1999528712)].ToString();

        if (!string.IsNullOrWhiteSpace(unitPrefix))
        {
            columnValue = columnValue.Replace(unitPrefix, string.Empty);
        }

        var location = columnValue == StringTable.ra(-1999531488) ? 0 : Convert.ToInt32(columnValue);

        object[] which = null;
        return method.GetCalcResult(new object[] { product.ProductName, location }, ref which);
    }

    /// <summary>
    /// Pipe rows call the method with the two numeric columns, where the marker text means 0. Sized
    /// rows call it once per size, with that size as both arguments, and keep the largest result.
    /// Any other path returns the AppState.NoValue error value.
    /// </summary>
    private int CalculateByRange(DataRow row, string unitPrefix, bool useDefault, ProductConfiguration pC, Product product, ITextRenderer method)
    {
        var column = row[StringTable.ra(-1999535666)].ToString();

        if (column == StringTable.ra(-1999527546))
        {
            string str = row[StringTable.ra(-1999528722)].ToString();
            if (!string.IsNullOrWhiteSpace(unitPrefix))
            {
                str = str.Replace(unitPrefix, string.Empty);
            }

            var location = str == StringTable.ra(-1999531488) ? 0 : Convert.ToInt32(str);

            string text = row[StringTable.ra(-1999528712)].ToString();
            if (!string.IsNullOrWhiteSpace(unitPrefix))
            {
                text = text.Replace(unitPrefix, string.Empty);
            }

            var value = text == StringTable.ra(-1999531488) ? 0 : Convert.ToInt32(text);

            object[] obj10 = null;
            return (method as ConductivityMaterial).GetCalcResult(new object[] { product.ProductName, value, location }, ref obj10);
        }

        if (column != StringTable.ra(-1999527449))
        {
            return AppState.NoValue;
        }

        var text2 = FormatSizeText(row).ToString();

        if (!string.IsNullOrWhiteSpace(unitPrefix))
        {
            text2 = text2.Replace(unitPrefix, string.Empty);
        }

        // Each ';'-separated size from FormatSizeText must parse as an integer; a round size with
        // a fractional part makes Convert.ToInt32 throw.
        var array = text2.Split(new char[] { ';' });
        // Because num starts at 0, results at or below 0 never replace it, so when every size
        // gives a non-positive result the method returns 0.
        var num = 0;
        var num2 = 0;
        while (num2 < array.Length)
        {
            var string3 = array[num2];

            var value2 = Convert.ToInt32(string3);

            object[] obj13 = null;

            var result = (method as ConductivityMaterial).GetCalcResult(new object[] { product.ProductName, value2, value2 }, ref obj13);

            if (num < result)
            {
                num = result;
            }
            num2++;
        }

        return num;
    }

    /// <summary>
    /// Passes the whole row with the product name and unit text; the method may fill args, which
    /// TryBuildCalcError hands to BuildFilterError.
    /// </summary>
    private int CalculateByRow(DataRow row, string unitPrefix, bool useDefault, ProductConfiguration pC, Product product, ITextRenderer method, ref object[] args)
    {
        return (method as ConductivityMaterial).GetCalcResult(row, new object[] { product.ProductName, unitPrefix }, ref args);
    }

    /// <summary>
    /// Parses the row's size column, with the unit text removed, as an integer and looks up the
    /// thickness for it: from the configuration's table when the default family is used, otherwise
    /// from the product's lambda sheet.
    /// </summary>
    private int GetMaxSizeValue(DataRow row, string unitPrefix, bool useDefault, ProductConfiguration pC, Product product)
    {
        string str = row[StringTable.ra(-1999528722)].ToString();

        if (!string.IsNullOrWhiteSpace(unitPrefix))
        {
            str = str.Replace(unitPrefix, string.Empty);
        }

        var value = Convert.ToInt32(str);

        if (!useDefault)
        {
            return this.LookupThickness(product, value, row, null);
        }

        return this.LookupThickness(
            product,
            value,
            row,
            pC);
    }

    /// <summary>
    /// Parses the method text stored for configKey; a missing key throws KeyNotFoundException to
    /// the caller unchanged.
    /// </summary>
    private ITextRenderer GetCalcMethod(DataRow row, string configKey)
    {
        try
        {
            return ConductivityMaterial.Parse(RegionConfig.GetCalculationMethods()[configKey]);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// With no configuration the product's lambda sheet is searched; otherwise the configuration's
    /// thickness rows, where a marker entry means "use the size itself".
    /// </summary>
    private int LookupThickness(Product product, int size, DataRow rpL, ProductConfiguration pC)
    {
        if (pC == null)
        {
            return LookupLambdaThickness(lambdaSheets[product.LambdaSheet], size);
        }

        return LookupTableThickness(pC.GetThicknessRows(), size);
    }

    /// <summary>
    /// Same lookup as LookupThickness, with the same two sources.
    /// </summary>
    private int LookupThicknessForRow(Product product, int size, DataRow rpL, ProductConfiguration pC)
    {
        if (pC == null)
        {
            return LookupLambdaThickness(lambdaSheets[product.LambdaSheet], size);
        }

        return LookupTableThickness(pC.GetThicknessRows(), size);
    }

    /// <summary>
    /// Returns the first stored configuration matching path, shape and product name, or builds one.
    /// The product is taken from pipes when the path starts with the fixed prefix and from ducts
    /// otherwise.
    /// </summary>
    private ProductConfiguration GetProductConfiguration(string systemPath, Product.Shape shape, string productName)
    {
        var prodConfList = RegionConfig.ProdThicknessConfigs.Where(y => y.SystemPath == systemPath && y.GetShape() == shape && y.ProductName == productName)
            .ToList();

        if (prodConfList.Count > 0)
        {
            return prodConfList[0];
        }

        var prod = systemPath.StartsWith(StringTable.ra(-1999527546)) ? pipeProducts[productName] : ductProducts[productName];
        return this.CreateProductConfiguration(prod, systemPath, shape);
    }

    /// <summary>
    /// A pipe configuration gets a default thickness of 0 and thickness rows from its lambda sheet;
    /// a duct configuration gets its DefaultItem size and no rows.
    /// </summary>
    private ProductConfiguration CreateProductConfiguration(Product product, string systemPath, Product.Shape shape)
    {
        var isPipe = product.System == Product.SystemType.Pipes;
        var pC = new ProductConfiguration();
        pC.SetShape(shape);
        pC.SystemPath = systemPath;
        pC.ProductName = product.ProductName;
        pC.DefaultThickness = isPipe ? 0 : product.DefaultItem.Size;

        pC.SetThicknessRows(isPipe ? BuildThicknessRows(product, lambdaSheets) : null);
        return pC;
    }

    /// <summary>
    /// Turns the sheet's [limit, thickness] pairs into a dictionary from limit to thickness text,
    /// storing a thickness of 0 as the fixed marker. A repeated limit makes Add throw
    /// ArgumentException.
    /// </summary>
    internal static Dictionary<int, string> BuildThicknessRows(Product product, Dictionary<string, LambdaSheet> sheets)
    {
        var lambdaSheet = sheets[product.LambdaSheet];
        var result = new Dictionary<int, string>();

        for (var i = 0; i < lambdaSheet.DwSizeArray.Length; i++)
        {
            var value = lambdaSheet.DwSizeArray[i];
            var key = value[0];
            var text = value[1] == 0 ? StringTable.ra(-1999532180) : value[1].ToString();
            result.Add(key, text);
        }
        return result;
    }

    /// <summary>
    /// Builds the row's configuration path from four columns joined by the separator, stores the
    /// matching configuration key and resolved shape in the ref parameters, and returns the default
    /// family for that shape. The '|'-separated family list is read by position: 0 round, 1
    /// rectangular, 2 oval. A list shorter than needed throws IndexOutOfRangeException.
    /// </summary>
    internal string ResolveThicknessKey(DataRow rpL, ref string configKey, ref Product.Shape shape)
    {
        var text = errorPrefix + Localizer.Translate(StringTable.ra(-1999524734), null);

        var columnValue = rpL[StringTable.ra(-1999535274)].ToString();
        var text2 = rpL[StringTable.ra(-1999535666)].ToString() + StringTable.ra(-1999535166) + rpL[StringTable.ra(-1999536117)].ToString() +
                    StringTable.ra(-1999535166) + rpL[StringTable.ra(-1999536098)].ToString() + StringTable.ra(-1999535166) +
                    rpL[StringTable.ra(-1999536084)].ToString();

        configKey = FindConfigKey(text2, columnValue);
        var array = RegionConfig.GetProdFamiliesByPath()[configKey].Split(new char[] { '|' });

        var array2 = GetShapes(rpL);

        // One shape is used as is; several shapes count as Mix and none as None, and both of those
        // are treated as round below.
        var rowShape = (Product.Shape)(array2.Length == 1 ? (int)array2[0] :
            array2.Length > 1 ? (int)Product.Shape.Mix : (int)Product.Shape.None);

        switch (rowShape)
        {
            case Product.Shape.Round:
                shape = rowShape;
                text = array[0];
                break;

            case Product.Shape.Rectangular:
                shape = rowShape;
                text = array[1];
                break;

            case Product.Shape.Oval:
                shape = rowShape;
                text = array[2];
                break;

            case Product.Shape.None:
                shape = Product.Shape.Round;
                text = array[0];
                break;

            case Product.Shape.Mix:
                shape = Product.Shape.Round;
                text = array[0];
                break;
        }

        // A shape with no case keeps the translated error text set at the start, and shape is left
        // unchanged.
        return text;
    }

    /// <summary>
    /// Returns the '|'-separated family list stored under the best matching key for the path.
    /// </summary>
    internal string GetConfigByKey(string path, string space)
    {
        var key = FindConfigKey(path, space);

        return RegionConfig.GetProdFamiliesByPath()[key];
    }

    /// <summary>
    /// Returns the key equal to the normalized path if there is one, otherwise the longest key the
    /// normalized path starts with, otherwise a fixed fallback key. Example: with keys A and A/B,
    /// the path A/B/C selects A/B.
    /// </summary>
    internal string FindConfigKey(string path, string space)
    {
        var text3 = NormalizeKey(path, space);

        var list = new List<string>();

        foreach (var text2 in RegionConfig.GetProdFamiliesByPath().Keys)
        {
            if (text2 == text3)
            {
                return text2;
            }

            if (text3.StartsWith(text2))
            {
                list.Add(text2);
            }
        }

        string text = null;

        foreach (var text4 in list)
        {
            if (text == null || text.Length < text4.Length)
            {
                text = text4;
            }
        }

        if (text == null)
        {
            return StringTable.ra(-1999560062);
        }

        return text;
    }

    /// <summary>
    /// Splits the path on the separator, maps the first segment through Localizer.FindKey and
    /// replaces the second with space or, when space is null, with its parameter name. It then
    /// rejoins the segments and trims trailing spaces and '/' characters.
    /// </summary>
    internal static string NormalizeKey(string path, string space)
    {
        var operatorSeparator = StringTable.ra(-1999535166);

        var text = path.Split(new string[] { operatorSeparator },
            StringSplitOptions.None);

        if (text.Length != 0)
        {
            text[0] = Localizer.FindKey(text[0]);
        }

        if (text.Length > 1)
        {
            text[1] = space == null ? ValueResolver.LookupParameterName(text[1]) : space;
        }

        var result = string.Empty;
        for (var i = 0; i < text.Length; i++)
        {
            result = result + text[i] + operatorSeparator;
        }

        result = result.TrimEnd(new char[] { ' ', '/' });

        return result;
    }

    /// <summary>
    /// Same rebuild as NormalizeKey, but the first segment is translated and the second mapped to
    /// its unit name; used for the keys in ConfigRegistry.
    /// </summary>
    internal static string NormalizeKeyFamily(string path, string space)
    {
        var text = path.Split(new string[] { StringTable.ra(-1999535166) }, StringSplitOptions.None);

        if (text.Length != 0)
        {
            text[0] = Localizer.Translate(text[0], null);
        }

        if (text.Length > 1)
        {
            text[1] = ValueResolver.LookupUnitName(text[1]);
        }

        var result = string.Empty;
        for (var i = 0; i < text.Length; i++)
        {
            result = result + text[i] + StringTable.ra(-1999535166);
        }

        result = result.TrimEnd(new char[] { ' ', '/' });

        return result;
    }

    /// <summary>
    /// Drops the first two path segments and rejoins the rest; a path with fewer than three
    /// segments gives an empty string.
    /// </summary>
    internal static string TrimKeyPrefix(string path)
    {
        var text = path.Split(new string[] { StringTable.ra(-1999535166) }, StringSplitOptions.None);

        var result = string.Empty;
        for (var i = 2; i < text.Length; i++)
        {
            result = result + text[i] + StringTable.ra(-1999535166);
        }

        result = result.TrimEnd(new char[] { ' ', '/' });

        return result;
    }

    /// <summary>
    /// Reads the row's value with a comma turned into a point and parsed in the invariant culture.
    /// Example with offered inner diameters 22, 28 and 35: a value of 30 gives 35, and a value of
    /// 40 gives −22. A product with no items gives 0.
    /// </summary>
    private static int GetMinInnerDiameter(DataRow rpL, string unitPrefix, Product product)
    {
        var source = from y in product.Items.Cast<PipeInsulationSize>()
                     select y.InnerDiameter;

        var list = source.Distinct().ToList();

        var columnValue = rpL[StringTable.ra(-1999528712)].ToString();

        if (!string.IsNullOrWhiteSpace(unitPrefix))
        {
            columnValue = columnValue.Replace(unitPrefix, string.Empty);
        }

        columnValue = columnValue.Replace(',', '.');
        double num = Convert.ToDouble(columnValue, CultureInfo.InvariantCulture);
        var list2 = list.Where(f => f >= num)
            .OrderBy(f => f).ToList();

        var num2 = list.OrderBy(f => f)
            .FirstOrDefault();

        if (list2.Count == 0)
        {
            return -num2;
        }

        return list2.Min();
    }

    /// <summary>
    /// Pipe rows use the inner diameter already written to the row to select their thicknesses;
    /// ducts use all their sizes; other system types give an empty list.
    /// </summary>
    internal List<int> GetSizeList(DataRow row)
    {
        var productName = row[StringTable.ra(-1999554373)].ToString();
        var partType = GetSystemType(row);
        switch (partType)
        {
            case Product.SystemType.Pipes:
            {
                // The diameter column must hold an integer here; the marker or a decimal text
                // makes Convert.ToInt32 throw.
                var value = Convert.ToInt32(row[StringTable.ra(-1999507440)].ToString());

                return this.GetSizeListFor(productName, partType, value);
            }

            case Product.SystemType.Ducts:
                return this.GetSizeListFor(productName, partType, 0);
        }

        return new List<int>();
    }

    /// <summary>
    /// Duct sizes come from all items; pipe sizes only from items whose inner diameter equals
    /// innerDiameter exactly. Both are sorted ascending and duplicates are kept. An unknown product
    /// name throws KeyNotFoundException.
    /// </summary>
    internal List<int> GetSizeListFor(string productName, Product.SystemType systemType, int innerDiameter)
    {
        Product product = null;

        if (systemType == Product.SystemType.Ducts)
        {
            product = ductProducts[productName];
            if (product.Items != null)
                return (from y in product.Items orderby y.Size select y.Size).ToList();

            return new List<int>();
        }

        if (systemType != Product.SystemType.Pipes) return new List<int>();

        product = pipeProducts[productName];

        if (product.Items != null)
        {
            var list = (from y in product.Items.Cast<PipeInsulationSize>()
                        where y.InnerDiameter == innerDiameter
                        select y).ToList();

            if (list.Count == 0) return new List<int>();

            return (from y in list orderby y.Size select y.Size).ToList();
        }

        return new List<int>();
    }

    /// <summary>
    /// Walks the sheet's [limit, thickness] rows in order and stops at the first row where the
    /// previous limit ≤ size &lt; limit, using that row's thickness, or the size itself when it is
    /// 0. Example with rows [50,30], [100,40], [200,0]: size 70 gives 40; size 250 matches no band
    /// and gives the last row's 0, so 250. An empty sheet gives 0.
    /// </summary>
    private static int LookupLambdaThickness(LambdaSheet item, int size)
    {
        var doubleTypeD = 0;
        var num2 = 0;

        for (var i = 0; i < item.DwSizeArray.Length; i++)
        {
            var currDN = item.DwSizeArray[i][0];
            var currD = item.DwSizeArray[i][1];
            doubleTypeD = currD == 0 ? size : currD;

            if (size >= num2 && size < currDN) break;

            num2 = currDN;
        }

        return doubleTypeD;
    }

    /// <summary>
    /// Same banded search as LookupLambdaThickness over the dictionary's limits sorted ascending,
    /// with the marker text standing for "use the size itself".
    /// </summary>
    private static int LookupTableThickness(Dictionary<int, string> dwSizeDict, int size)
    {
        var num = 0;
        var num2 = 0;

        var list = new List<int>(dwSizeDict.Keys);

        list.Sort();

        for (var i = 0; i < list.Count; i++)
        {
            var num3 = list[i];
            var s = dwSizeDict[num3];

            num = s == StringTable.ra(-1999532180) ? size : Convert.ToInt32(s);

            if (size >= num2 && size < num3) break;

            num2 = num3;
        }

        return num;
    }

    /// <summary>
    /// Returns the tail of the trimmed text that follows the number. Example: for "40 U", where U
    /// is the translated unit text, removing U leaves "40", whose length of 2 gives " U". Callers
    /// later remove this tail with Replace.
    /// </summary>
    internal static string ExtractUnitPrefix(string s)
    {
        var s2 = s.Trim().Replace(Localizer.Translate(StringTable.ra(-1999523046), null), string.Empty).Trim();
        return s.Trim()
            .Substring(s2.Length);
    }

    internal static double ParseSizeNumber(string s)
    {
        var s2 = s.Trim().Replace(Localizer.Translate(StringTable.ra(-1999523046), null), string.Empty).Trim();

        return Convert.ToDouble(s2);
    }

    /// <summary>
    /// Removes the unit text, splits on separator and returns the largest field parsed as Int16; 0
    /// when every field is 0 or below. Example: "20;50;30" with ';' gives 50. A field that is not a
    /// number throws.
    /// </summary>
    internal static int CountMaxField(string unitPrefix, string values, char separator)
    {
        if (!string.IsNullOrWhiteSpace(unitPrefix))
        {
            values = values.Replace(unitPrefix, string.Empty);
        }

        var array = values.Split(new[] { separator });

        var num = 0;
        if (array != null && array.Length != 0)
        {
            for (var i = 0; i < array.Length; i++)
            {
                int num2 = Convert.ToInt16(array[i].Trim());

                if (num2 > num)
                {
                    num = num2;
                }
            }
        }

        return num;
    }

    /// <summary>
    /// Finds the one product of the family that fits the row's system, part type and shapes. On
    /// failure it sets errorCode and errorSink and returns errorPrefix plus the message. Checks run
    /// in order: marker family 105, unknown part type 106, no product of the family 107, no product
    /// for the part type 108, no product for a shape 109, more than one product 110.
    /// </summary>
    internal string ResolveProductName(DataRow row, string family, ref int errorCode, ref ErrorSink errorSink)
    {
        var systemType = GetSystemType(row);
        var shapes = GetShapes(row);
        var partType = GetPartType(row);
        string fString = string.Empty;
        ErrorMessageBuilder fL = null;

        if (family == StringTable.ra(-1999531488))
        {
            errorCode = 105;
            fL = new ErrorMessageBuilder(errorCode);
            errorSink = new ErrorSink(fL);
            fString = fL.GetTitle();
            return errorPrefix + fString;
        }

        if (partType == Product.PartType.Unknown)
        {
            errorCode = 106;
            fL = new ErrorMessageBuilder(errorCode);
            errorSink = new ErrorSink(fL);
            fString = fL.GetTitle();
            return errorPrefix + fString;
        }

        // Any system type other than Pipes is searched among the duct products.
        var products = (systemType == Product.SystemType.Pipes
            ? this.pipeProducts
            : this.ductProducts).Values.Where(y => y.ProductFamily == family).ToList();

        if (products.Count == 0)
        {
            errorCode = 107;
            fL = new ErrorMessageBuilder(errorCode, family, RegionConfig.Name, RegionConfig.RegionVerName);
            errorSink = new ErrorSink(fL);
            fString = fL.GetTitle();
            return errorPrefix + fString;
        }

        if (partType != Product.PartType.None)
        {
            // Products without a part type list match every part type; in the same way, products
            // without shapes match every shape below.
            products = products.Where(y => y.PartTypes == null || y.PartTypes.Contains(partType)).ToList();

            if (products.Count == 0)
            {
                errorCode = 108;
                fL = new ErrorMessageBuilder(errorCode, Localizer.Translate(StringTable.ra(-1999528628), null), partType.ToString());
                errorSink = new ErrorSink(fL);
                fString = fL.GetTitle();
                return errorPrefix + fString;
            }
        }

        if (products.Count > 0 && shapes.Length != 0)
        {
            // Each of the row's shapes is applied in turn, so a product must support all of them,
            // and the first shape that removes the last product is the one named in error 109.
            foreach (var requiredShape in shapes)
            {
                if (requiredShape != Product.Shape.None)
                {
                    products = products.Where(s => s.Shapes == null || s.Shapes.Contains(requiredShape)).ToList();

                    if (products.Count == 0)
                    {
                        errorCode = 109;
                        fL = new ErrorMessageBuilder(errorCode, Localizer.Translate(StringTable.ra(-1999554107), null), requiredShape.ToString());
                        errorSink = new ErrorSink(fL);
                        fString = fL.GetTitle();
                        return errorPrefix + fString;
                    }
                }
            }
        }

        if (products.Count == 0)
        {
            if (errorCode == 0)
            {
                MessageBox.Show(StringTable.ra(-1999560050) + fString);
            }

            return errorPrefix + fString;
        }

        // Several matches are an error: a message box is shown and code 110 is set unless a code
        // was already set.
        if (products.Count > 1)
        {
            if (errorCode == 0)
            {
                MessageBox.Show(StringTable.ra(-1999560050) + fString);

                errorCode = 110;
            }

            fString = Localizer.Translate(StringTable.ra(-1999524140), null);
            fL = new ErrorMessageBuilder(errorCode, family, RegionConfig.RegionVerName);
            errorSink = new ErrorSink(fL);
            fString = fL.GetTitle();
            return errorPrefix + fString;
        }

        return products[0].ProductName;
    }
    #endregion
}
