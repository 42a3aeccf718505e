/*
 * Builds System.Data tables of Revit pipe, duct and fitting elements, one row per element that has
 * a system classification, a system name and a size. BuildElementTable creates the columns through
 * DataTableHelper and fills each qualifying row with FillElementRow. FillElementRow computes a
 * value for each prefixed column name, and reads the built-in parameter named by every other
 * column. BuildSystemTable writes only five system columns. All parameter reads go through
 * ParameterExporter. The static PipingSystemCache links pipe diameters to piping system types so
 * fittings and accessories can borrow them, so PopulatePipingSystemCache should run over the same
 * elements before a table is built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

internal sealed partial class ValueResolver
{
    /// <summary>
    /// Maps the text of a diameter to the piping system type value of the first pipe seen with that
    /// diameter. It is static, so it keeps its entries across calls and documents until
    /// PopulatePipingSystemCache clears it.
    /// </summary>
    internal static Dictionary<string, object> PipingSystemCache = new Dictionary<string, object>();
    /// <summary>
    /// Read by LookupParameterName to turn a system classification parameter value into the
    /// classification text that GetSystemClassification returns for elements that are not MEP
    /// curves.
    /// </summary>
    internal static Dictionary<string, string> ParameterNameMap = new Dictionary<string, string>();
    internal static Dictionary<string, string> UnitNameMap = new Dictionary<string, string>();

    /// <summary>
    /// Clears the cache, then runs GetPipingSystemType on each element only for its side effect, so
    /// every pipe diameter in the list is recorded before any row is filled. Without this, a
    /// fitting listed before its matching pipe would get the fallback text instead of that pipe's
    /// system type.
    /// </summary>
    internal static void PopulatePipingSystemCache(Document doc, List<ElementId> elementIds)
    {
        PipingSystemCache.Clear();
        foreach (ElementId elementId in elementIds)
        {
            GetPipingSystemType(doc.GetElement(elementId));
        }
    }

    /// <summary>
    /// Maps the system classification parameter value of each piping and duct system type in the
    /// document to that type's SystemClassification enum name.
    /// </summary>
    private static Dictionary<string, string> GetPipingSystemDic(Document doc, bool isDebugMode, bool isEnunstall)
    {
        string lang = doc.Application.Language.ToString();
        Dictionary<string, string> systemTypeToClassification = new Dictionary<string, string>();
        string debugText = null;

        // In debug mode the document file name and the upper-cased application language are logged
        // first. Then one of two format strings is chosen by isEnunstall and reused for every type
        // line.
        if (isDebugMode)
        {
            string fileNameDebug      = StringTable.Get(-1999513802);
            string debugTextPart1     = StringTable.Get(-1999513894);
            string debugTextEUENSTALL = StringTable.Get(-1999513868);
            debugText = isEnunstall ? debugTextEUENSTALL : debugTextPart1;

            ErrorLogger.WriteLine(fileNameDebug, Path.GetFileName(doc.PathName));
            ErrorLogger.WriteLine(debugText, StringTable.Get(-1999513974), lang.ToUpper(), StringTable.Get(-1999513940));
        }

        FilteredElementCollector pipingSystemCollector = new FilteredElementCollector(doc);
        foreach (PipingSystemType pipingSystemType in pipingSystemCollector.OfClass(typeof(PipingSystemType)).ToElements())
        {
            FillSystemTypeClassification(systemTypeToClassification, pipingSystemType, debugText);
        }

        // Duct system types are added after piping types, so a piping type wins when both share a
        // classification value.
        FilteredElementCollector mechanicalSystemCollector = new FilteredElementCollector(doc);
        foreach (MechanicalSystemType ductSystemType in mechanicalSystemCollector.OfClass(typeof(MechanicalSystemType)).ToElements())
        {
            FillSystemTypeClassification(systemTypeToClassification, ductSystemType, debugText);
        }
        return systemTypeToClassification;
    }

    /// <summary>
    /// Adds one mapping per system type and leaves an existing key unchanged, so duplicate values
    /// never throw. When debugText is non-null, every type is logged, including duplicates.
    /// </summary>
    private static void FillSystemTypeClassification(Dictionary<string, string> systemTypeToClassification, MEPSystemType MEPType, string debugText)
    {
        string systemType = GetBuiltInParameterValue(MEPType, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM);
        string systemClassification = MEPType.SystemClassification.ToString();

        if (debugText != null) ErrorLogger.WriteLine(debugText, systemClassification, systemType, MEPType.Name);
        if (!systemTypeToClassification.ContainsKey(systemType)) systemTypeToClassification.Add(systemType, systemClassification);
    }

    /// <summary>
    /// Returns an empty string instead of throwing when the key is absent. A null key makes
    /// ContainsKey throw.
    /// </summary>
    internal static string LookupUnitName(string key)
    {
        string value = string.Empty;
        if (UnitNameMap.ContainsKey(key)) value = UnitNameMap[key];
        return value;
    }

    /// <summary>
    /// Same rule as LookupUnitName. An absent key gives an empty classification, and the table
    /// builders then skip that element.
    /// </summary>
    internal static string LookupParameterName(string key)
    {
        string value = string.Empty;
        if (ParameterNameMap.ContainsKey(key)) value = ParameterNameMap[key];
        return value;
    }

    /// <summary>
    /// Build a table with one row per element that has a system and a size
    /// </summary>
    internal static DataTable BuildElementTable(Document doc, List<ElementId> elementIds, Dictionary<string, string> fieldlist,
        Dictionary<string, Type> columnTypes, string tableName)
    {
        // Column names come from the keys of fieldlist, and its values are not used here.
        // columnTypes is passed through to DataTableHelper.
        DataTable tableElements = DataTableHelper.CreateTable(fieldlist.Keys.ToList().ToArray(), columnTypes);
        // A null tableName keeps whatever name DataTableHelper gave the table.
        if (tableName != null)
        {
            tableElements.TableName = tableName;
        }

        foreach (ElementId elementId in elementIds)
        {
            Element element = doc.GetElement(elementId);

            // An element is kept only when its classification, system classification value, system
            // name and size are all non-blank, and its size text differs from one fixed
            // StringTable entry.
            string classification = GetSystemClassification(element);
            string systemClass    = GetBuiltInParameterValue(element, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM);
            string systemName     = GetBuiltInParameterValue(element, BuiltInParameter.RBS_SYSTEM_NAME_PARAM);
            string size           = GetElementSizeText(element);

            if (    !string.IsNullOrWhiteSpace(classification)
                &&  !string.IsNullOrWhiteSpace(systemClass)
                &&  !string.IsNullOrWhiteSpace(systemName)
                &&  !string.IsNullOrWhiteSpace(size)
                &&  size != StringTable.Get(-1999514046))
            {
                // FillElementRow adds the row itself and returns the same table it received, so
                // this reassignment keeps the same object.
                tableElements = FillElementRow(element, tableElements);
            }
        }
        return tableElements;
    }

    /// <summary>
    /// Write the values of the parameters to a new row of the dataTable
    /// </summary>
    /// <param name="element"></param>
    /// <param name="dataTable"></param>
    /// <returns>dataTable</returns>
    internal static DataTable FillElementRow(Element element, DataTable dataTable)
    {
        // Columns that no branch below assigns keep the new row's default, which is DBNull unless
        // the column defines a default value.
        DataRow row = dataTable.NewRow();

        foreach (DataColumn column in dataTable.Columns)
        {
            string columnName = column.ColumnName;
            // Column names that begin with this StringTable prefix are computed by the branch
            // chain. Every other column name must be a BuiltInParameter member name.
            if (columnName.StartsWith(StringTable.Get(-1999521500)))
            {
                // Each branch matches one fixed column name. Several names share a parameter or
                // helper, such as insulation thickness, piping system type and outer diameter.
                // Some columns only get placeholders this method does not compute: false, 0 or an
                // empty string.
                if      (columnName == StringTable.Get(-1999505137)) row[columnName] = element.Id;
                else if (columnName == StringTable.Get(-1999507968)) row[columnName] = element.Category.Name;
                else if (columnName == StringTable.Get(-1999514037)) row[columnName] = element.GetType().Name;
                else if (columnName == StringTable.Get(-1999531445)) row[columnName] = GetTypeDisplayName(element);
                else if (columnName == StringTable.Get(-1999507849)) row[columnName] = GetHostLevelName(element);
                else if (columnName == StringTable.Get(-1999531435)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_CALCULATED_SIZE);
                else if (columnName == StringTable.Get(-1999507922)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                else if (columnName == StringTable.Get(-1999531517)) row[columnName] = GetDiameter(element);
                else if (columnName == StringTable.Get(-1999528722)) row[columnName] = GetPipingSystemType(element);
                else if (columnName == StringTable.Get(-1999528712)) row[columnName] = GetOuterDiameter(element);
                else if (columnName == StringTable.Get(-1999507344)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE);
                else if (columnName == StringTable.Get(-1999505853)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                else if (columnName == StringTable.Get(-1999507934)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.ALL_MODEL_MARK);
                else if (columnName == StringTable.Get(-1999513985)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_PIPE_SEGMENT_PARAM);
                else if (columnName == StringTable.Get(-1999535274)) row[columnName] = GetSystemClassification(element);
                else if (columnName == StringTable.Get(-1999536117)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM);
                else if (columnName == StringTable.Get(-1999536084)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_SYSTEM_NAME_PARAM);
                else if (columnName == StringTable.Get(-1999536098)) row[columnName] = GetElementSizeText(element);
                else if (columnName == StringTable.Get(-1999514098)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_DUCT_PIPE_SYSTEM_ABBREVIATION_PARAM);
                else if (columnName == StringTable.Get(-1999535666)) row[columnName] = GetCategoryKind(element);
                else if (columnName == StringTable.Get(-1999531333)) row[columnName] = GetPartType(element);
                else if (columnName == StringTable.Get(-1999507952)) row[columnName] = element.GetType().Name;
                else if (columnName == StringTable.Get(-1999507581)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE);
                else if (columnName == StringTable.Get(-1999507562)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                else if (columnName == StringTable.Get(-1999507353)) row[columnName] = GetConnectorShape(element);
                else if (columnName == StringTable.Get(-1999504952)) row[columnName] = false;
                else if (columnName == StringTable.Get(-1999504297)) row[columnName] = 0;
                else if (columnName == StringTable.Get(-1999510713)) row[columnName] = GetPipingSystemType(element);
                else if (columnName == StringTable.Get(-1999510608)) row[columnName] = GetOuterDiameter(element);
                else if (columnName == StringTable.Get(-1999531506)) row[columnName] = 0;
                else if (columnName == StringTable.Get(-1999531499)) row[columnName] = 0;
                else if (columnName == StringTable.Get(-1999507547)) row[columnName] = string.Empty;
                else if (columnName == StringTable.Get(-1999535678)) row[columnName] = string.Empty;
                else if (columnName == StringTable.Get(-1999534406)) row[columnName] = ReadNamedParameter(element, columnName);
                else if (columnName == StringTable.Get(-1999514015)) row[columnName] = GetFlow(element);
                else if (columnName == StringTable.Get(-1999513998)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_PIPE_INVERT_ELEVATION);
                else if (columnName == StringTable.Get(-1999514025)) row[columnName] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_PIPE_TOP_ELEVATION);
                else if (columnName == StringTable.Get(-1999507371)) row[columnName] = GetLengthValue(element);
                else
                {
                    // A prefixed name with no fixed branch is translated by
                    // ColumnMapper.MapRegionKeyThree. When that gives null, the cell is left at
                    // its default instead of being written.
                    object value = GetMappedValue(element, columnName);
                    if (value != null)
                    {
                        row[columnName] = value;
                    }
                }
                // Keeps prefixed names away from the Enum.Parse below, which would throw on them.
                continue;
            }

            // Parses the column name into a BuiltInParameter, ignoring case. A name that is not a
            // member makes Enum.Parse throw ArgumentException, which abandons the row before it is
            // added.
            BuiltInParameter bip = (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), columnName, true);

            row[columnName] = GetBuiltInParameterValue(element, bip);
        }

        // The row joins the table only after every column has been handled.
        dataTable.Rows.Add(row);
        return dataTable;
    }

    private static string GetFlow(Element element)
    {
        return GetBuiltInParameterValue(element, BuiltInParameter.RBS_PIPE_FLOW_PARAM);
    }

    /// <summary>
    /// Returns null when no parameter name maps to the column, which FillElementRow reads as "leave
    /// the cell unset".
    /// </summary>
    private static object GetMappedValue(Element element, string columnName)
    {
        string parameterName = ColumnMapper.MapRegionKeyThree(columnName);
        if (parameterName == null)
        {
            return null;
        }
        return ReadNamedParameter(element, parameterName);
    }

    /// <summary>
    /// Uses the same element filter as BuildElementTable but writes only five fixed columns.
    /// fieldlist must contain those five names, because the DataRow indexer throws
    /// ArgumentException for a missing column. Column types are not given, since null is passed.
    /// </summary>
    internal static DataTable BuildSystemTable(Document doc, List<ElementId> elementIds, Dictionary<string, string> fieldlist,
        string tableName)
    {
        DataTable dataTabel = DataTableHelper.CreateTable(fieldlist.Keys.ToList().ToArray(), null);

        if (tableName != null)
        {
            dataTabel.TableName = tableName;
        }

        foreach (ElementId elementId in elementIds)
        {
            Element element = doc.GetElement(elementId);

            string classification = GetSystemClassification(element);
            string systemClass    = GetBuiltInParameterValue(element, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM);
            string systemName     = GetBuiltInParameterValue(element, BuiltInParameter.RBS_SYSTEM_NAME_PARAM);
            string size           = GetElementSizeText(element);

            if (    !string.IsNullOrWhiteSpace(classification)
                &&  !string.IsNullOrWhiteSpace(systemClass)
                &&  !string.IsNullOrWhiteSpace(systemName)
                &&  !string.IsNullOrWhiteSpace(size)
                &&  size != StringTable.Get(-1999514046))
            {
                // Values are computed again through the same calls used in the filter, so they
                // match the filtered values.
                DataRow row = dataTabel.NewRow();

                row[StringTable.Get(-1999535666)] = GetCategoryKind(element);
                row[StringTable.Get(-1999535274)] = GetSystemClassification(element);
                row[StringTable.Get(-1999536117)] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM);
                row[StringTable.Get(-1999536084)] = GetBuiltInParameterValue(element, BuiltInParameter.RBS_SYSTEM_NAME_PARAM);
                row[StringTable.Get(-1999536098)] = GetElementSizeText(element);

                dataTabel.Rows.Add(row);
            }
        }

        return dataTabel;
    }

    /// <summary>
    /// Pipe check comes first, so an element that passes both checks counts as a pipe. Anything
    /// else gets the general fallback string.
    /// </summary>
    private static string GetCategoryKind(Element element)
    {
        if (InsulationHelper.IsInsulatablePipeElement(element))
        {
            return StringTable.Get(-1999527546);
        }
        if (InsulationHelper.IsDuctElement(element))
        {
            return StringTable.Get(-1999527449);
        }
        return StringTable.Get(-1999531488);
    }

    /// <summary>
    /// MEP curves return the SystemType enum name of their piping or mechanical system, and return
    /// empty when they have neither. Other elements translate their classification parameter value
    /// through ParameterNameMap, which gives empty when the value is not mapped.
    /// </summary>
    private static string GetSystemClassification(Element element)
    {
        string classification = string.Empty;
        if (element is MEPCurve)
        {
            MEPSystem mep = (element as MEPCurve).MEPSystem;
            if (mep is PipingSystem)
            {
                classification = (mep as PipingSystem).SystemType.ToString();
            }
            else if (mep is MechanicalSystem)
            {
                classification = (mep as MechanicalSystem).SystemType.ToString();
            }
        }
        else
        {
            classification = LookupParameterName(GetBuiltInParameterValue(element, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM));
        }
        return classification;
    }

    /// <summary>
    /// A family instance reports the PartType enum name of its MechanicalFitting. Straight pipes
    /// and ducts return one fixed string. A family instance without a mechanical fitting, and any
    /// other element, returns empty.
    /// </summary>
    private static string GetPartType(Element element)
    {
        FamilyInstance familyInstance = element as FamilyInstance;
        if (familyInstance != null)
        {
            MechanicalFitting fitting = familyInstance.MEPModel as MechanicalFitting;
            if (fitting != null)
            {
                return fitting.PartType.ToString();
            }
        }
        else if (element is Pipe || element is Duct)
        {
            return StringTable.Get(-1999515172);
        }
        return string.Empty;
    }

    /// <summary>
    /// A family instance lists the shapes of all its connectors. Ducts, flex ducts and pipes report
    /// the shape of their first End connector. A family instance with no MEP model, and any other
    /// element, falls through to a fixed fallback string.
    /// </summary>
    private static string GetConnectorShape(Element element)
    {
        FamilyInstance familyInstance = element as FamilyInstance;
        if (familyInstance != null)
        {
            if (familyInstance.MEPModel != null)
            {
                return GetConnectorShapes(familyInstance.MEPModel.ConnectorManager);
            }
        }
        else
        {
            Duct duct = element as Duct;
            if (duct != null)
            {
                return GetEndConnectorShape(duct.ConnectorManager);
            }
            FlexDuct flexDuct = element as FlexDuct;
            if (flexDuct != null)
            {
                return GetEndConnectorShape(flexDuct.ConnectorManager);
            }
            Pipe pipe = element as Pipe;
            if (pipe != null)
            {
                return GetEndConnectorShape(pipe.ConnectorManager);
            }
        }
        return StringTable.Get(-1999515154);
    }

    private static string GetConnectorShapes(ConnectorManager connectorManager)
    {
        if (connectorManager == null)
        {
            return StringTable.Get(-1999531488);
        }

        // Collects each distinct connector shape once. For example, connectors Round, Round and
        // Rectangular give two shapes.
        List<ConnectorProfileType> shapes = new List<ConnectorProfileType>();
        foreach (Connector connector in connectorManager.Connectors)
        {
            if (!shapes.Contains(connector.Shape))
            {
                shapes.Add(connector.Shape);
            }
        }

        if (shapes.Count == 0)
        {
            return StringTable.Get(-1999531488);
        }
        // A single shape is returned as its bare enum name, with no separator.
        if (shapes.Count == 1)
        {
            return shapes[0].ToString();
        }

        string text = string.Empty;
        // Sorting by enum value makes the joined text independent of connector order. Each name is
        // followed by a separator, and the final character of the joined text is cut off.
        shapes.Sort();
        foreach (ConnectorProfileType shape in shapes)
        {
            text = text + shape.ToString() + StringTable.Get(-1999515144);
        }
        return text.Substring(0, text.Length - 1);
    }

    private static string GetEndConnectorShape(ConnectorManager connectorManager)
    {
        // If no connector is an End connector, the result is the name of
        // ConnectorProfileType.Invalid.
        ConnectorProfileType shape = ConnectorProfileType.Invalid;
        foreach (Connector connector in connectorManager.Connectors)
        {
            if (connector.ConnectorType == ConnectorType.End)
            {
                shape = connector.Shape;
                break;
            }
        }
        return shape.ToString();
    }

    /// <summary>
    /// Pipe-like elements use the formatted pipe size and ducts the formatted duct size. Any other
    /// element gets a fallback string. Both table builders filter on this text.
    /// </summary>
    internal static string GetElementSizeText(Element element)
    {
        if (InsulationHelper.IsInsulatablePipeElement(element))
        {
            return GetBuiltInParameterValue(element, BuiltInParameter.RBS_PIPE_SIZE_FORMATTED_PARAM);
        }
        if (InsulationHelper.IsDuctElement(element))
        {
            return GetBuiltInParameterValue(element, BuiltInParameter.RBS_DUCT_SIZE_FORMATTED_PARAM);
        }
        return StringTable.Get(-1999531488);
    }

    /// <summary>
    /// Every built-in parameter read in this class goes through here, so
    /// ParameterExporter.ReadBuiltInParameter alone decides the text of each built-in column.
    /// </summary>
    internal static string GetBuiltInParameterValue(Element element, BuiltInParameter parameter)
    {
        return ParameterExporter.ReadBuiltInParameter(element, parameter);
    }

    private static string ReadNamedParameter(Element element, string parameterName)
    {
        return ParameterExporter.ReadParameterByName(element, parameterName);
    }

    /// <summary>
    /// Pipes give their diameter parameter, pipe fittings give their calculated size, and
    /// everything else gives a fallback string. This text is also the key of PipingSystemCache, so
    /// a fitting finds its pipe's system type only when both produce equal text.
    /// </summary>
    private static object GetDiameter(Element element)
    {
        if (element is Pipe)
        {
            return GetBuiltInParameterValue(element, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
        }
        // The category is tested by comparing CategoryIds.GetValue of the category id with the
        // numeric BuiltInCategory value.
        if (CategoryIds.GetValue(element.Category.Id) == (long)BuiltInCategory.OST_PipeFitting)
        {
            return GetBuiltInParameterValue(element, BuiltInParameter.RBS_CALCULATED_SIZE);
        }
        return StringTable.Get(-1999531488);
    }

    /// <summary>
    /// Pipes read their outer diameter parameter. Pipe fittings and accessories try named
    /// parameters and then two dimensions. Everything else gets the fallback string.
    /// </summary>
    private static object GetOuterDiameter(Element element)
    {
        if (element is Pipe)
        {
            return GetBuiltInParameterValue(element, BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
        }

        if (CategoryIds.GetValue(element.Category.Id) == (long)BuiltInCategory.OST_PipeFitting
         || CategoryIds.GetValue(element.Category.Id) == (long)BuiltInCategory.OST_PipeAccessory)
        {
            // Takes the first non-blank value among the parameters named by one StringTable entry.
            string outerDiameter = ParameterExporter.GetFirstNonEmptyValue(element, StringTable.Get(-1999506595));
            if (!string.IsNullOrWhiteSpace(outerDiameter))
            {
                return outerDiameter;
            }

            // Used only when no outer-diameter value was found. Both dimensions must be non-blank,
            // and the larger one is returned as text.
            string firstDimension = ParameterExporter.GetMappedParameterValue(element, StringTable.Get(-1999506813));
            string secondDimension = ParameterExporter.GetMappedParameterValue(element, StringTable.Get(-1999506939));

            if (!string.IsNullOrWhiteSpace(firstDimension) && !string.IsNullOrWhiteSpace(secondDimension))
            {
                return MaxDimensionValue(firstDimension, secondDimension);
            }
        }
        return StringTable.Get(-1999531488);
    }

    /// <summary>
    /// remember the piping system of every pipe diameter; fittings and accessories take it from there
    /// </summary>
    private static object GetPipingSystemType(Element element)
    {
        // A pipe records its system type under its diameter text only if that text is not cached
        // yet, so the first pipe of each diameter wins. Example: a pipe with diameter text "50"
        // and system A, then another "50" with system B. The cache keeps A, the second pipe's own
        // row still shows B, and a fitting with diameter text "50" shows A.
        if (element is Pipe)
        {
            object diameter = GetDiameter(element);
            object value = GetBuiltInParameterValue(element, BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
            string key = diameter.ToString();

            if (!PipingSystemCache.ContainsKey(key))
            {
                PipingSystemCache.Add(key, value);
            }
            return value;
        }
        if (CategoryIds.GetValue(element.Category.Id) == (long)BuiltInCategory.OST_PipeFitting
         || CategoryIds.GetValue(element.Category.Id) == (long)BuiltInCategory.OST_PipeAccessory)
        {
            object diameter = GetDiameter(element);
            // Fittings and accessories start from a fixed fallback string and take the cached
            // value only when a pipe with the same diameter text has already been seen.
            object value = StringTable.Get(-1999529070);
            string keyAsString = diameter.ToString();
            if (PipingSystemCache.ContainsKey(keyAsString))
            {
                value = PipingSystemCache[keyAsString];
            }
            return value;
        }

        // Other elements get the general fallback string and never touch the cache.
        return StringTable.Get(-1999531488);
    }

    /// <summary>
    /// Removes a translated unit text from both values, parses them with the invariant culture, and
    /// returns the original text of the larger value. Example: "63" and "50" return "63". Equal
    /// values return the second argument. Text that still fails to parse is logged with both
    /// inputs, and the exception is rethrown.
    /// </summary>
    internal static string MaxDimensionValue(string firstDimension, string secondDimension)
    {
        try
        {
            double firstValue = double.Parse(firstDimension.Replace(Localizer.Translate(StringTable.Get(-1999523046), null), string.Empty).Trim(), CultureInfo.InvariantCulture);
            double secondValue = double.Parse(secondDimension.Replace(Localizer.Translate(StringTable.Get(-1999523046), null), string.Empty).Trim(), CultureInfo.InvariantCulture);

            if (firstValue > secondValue) return firstDimension;
            return secondDimension;
        }
        catch
        {
            ErrorLogger.WriteLine(StringTable.Get(-1999515264), firstDimension, secondDimension);
            throw;
        }
    }

    /// <summary>
    /// Level name of the element
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    private static string GetHostLevelName(Element element)
    {
        // Elements that are not family instances use the start level parameter. Family instances
        // look up their LevelId and return empty text when it does not resolve to a Level.
        if (!(element is FamilyInstance)) return GetBuiltInParameterValue(element, BuiltInParameter.RBS_START_LEVEL_PARAM);

        Level level = element.Document.GetElement(element.LevelId) as Level;
        return (level == null) ? string.Empty : level.Name;
    }

    /// <summary>
    /// Family instances and MEP curve types give the family name, a fixed separator and the type
    /// name. Any other element falls back to its own Name.
    /// </summary>
    internal static string GetTypeDisplayName(Element element)
    {
        FamilyInstance familyInstance = element as FamilyInstance;
        if (familyInstance != null)
        {
            return familyInstance.Symbol.FamilyName + StringTable.Get(-1999534442) + familyInstance.Symbol.Name;
        }

        MEPCurveType curveType = element.Document.GetElement(element.GetTypeId()) as MEPCurveType;
        if (curveType != null)
        {
            return curveType.FamilyName + StringTable.Get(-1999534442) + curveType.Name;
        }
        return element.Name;
    }
}
