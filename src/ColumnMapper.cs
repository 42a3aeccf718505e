/*
 * Maps product-selection tags and region-specific captions onto a fixed set of Revit shared
 * parameters, and writes values into those parameters. Default value tables are built from
 * translated strings and then patched in place for the current region code by
 * ApplyRegionOverrides. ResolveRegionValue tries its own per-region captions first and falls back
 * to those tables. The MapRegionKey helpers and ResolveRegionValue return null outside the five
 * codes PI_SE, PI_IT, PI_DE, PI_UK and PI_NAM. A write runs SetElementParameter →
 * FindSharedParameter → BindSharedParameter (only when the parameter is missing) →
 * SetParameterValue, with definitions read from PI_ParameterBinding.txt in the application folder.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static MelteTia.Data.Product;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

internal sealed partial class ColumnMapper
{
    /// <summary>
    /// The 17 names that LoadSharedParameters binds; each is looked up in the "Others" group of the
    /// shared parameter file. These are also exactly the non-null results of MapRegionKeyTwo and
    /// MapRegionKeyThree, and each name is produced by one key in each of them.
    /// </summary>
    private string[] parameterNames = new string[]
    {
        "MODULE_WIDTH",
        "MODULE_HEIGHT",
        "DUCT_DEPTH",
        "DUCT_WIDTH",
        "DUCT_HEIGHT",
        "MODULE_TEMPERATURE_OUTDOORS",
        "MODULE_TEMPERATURE_INDOORS",
        "LENGTH_OF_CONNECTION_PIPES",
        "LENGTH_OF_CONNECTION_PIPES_TYPE",
        "ELECTER_MODULE",
        "ELECTER_MODULE_TYPE",
        "MODULE_WEIGHT",
        "BUILD_MATERIAL",
        "CASING_INFO",
        "CONDENSATE_INFO",
        "CONTROL_INFO",
        "FAN_INFO"
    };

    /// <summary>
    /// Supplies the UIApplication used by both binding methods, including the active document when
    /// no document is passed.
    /// </summary>
    private Autodesk.Revit.UI.ExternalCommandData commandData;

    /// <summary>
    /// Only stores the command data; nothing touches Revit until a binding method runs.
    /// </summary>
    public ColumnMapper(Autodesk.Revit.UI.ExternalCommandData commandData)
    {
        this.commandData = commandData;
    }

    /// <summary>
    /// Builds the full default table keyed by internal parameter key. The collection initializer
    /// calls Add, so all keys must be distinct or construction throws ArgumentException. Entries
    /// holding null still matter: ApplyRegionOverrides only overwrites keys that are already
    /// present, so a null entry is what lets a region fill that key in. ResolveRegionValue rebuilds
    /// this whole table on each fallback lookup.
    /// </summary>
    internal Dictionary<string, string> CreateParameterDefaults()
    {
        var data = new Dictionary<string, string>
        {
            { StringTable.ra(-1999535666), null },
            { StringTable.ra(-1999535274), null },
            { "DUCT_DEPTH", Localizer.Translate("=UNITCONVERT(CONVERTIOMMTOM(CrossSection[Depth])*1ms,\"m\",\"SYTEM_PARAMETERS[DUCT_DEPTH]\")", null) },
            { "DUCT_WIDTH", Localizer.Translate("=UNITCONVERT(CONVERTIOMMTOM(CrossSection[Width])*1ms,\"m\",\"SYTEM_PARAMETERS[DUCT_WIDTH]\")", null) },
            { "DUCT_HEIGHT", Localizer.Translate("=UNITCONVERT(CONVERTIOMMTOM(CrossSection[Height])*1ms,\"m\",\"SYTEM_PARAMETERS[DUCT_HEIGHT]\")", null) },
            { "MODULE_TEMPERATURE_OUTDOORS", Localizer.Translate("=UNITCONVERT(TBO*1°C,\"°C\",\"SYTEM_PARAMETERS[MODULE_TEMPERATURE_OUTDOORS]\")", null) },
            { "MODULE_TEMPERATURE_INDOORS", Localizer.Translate("=UNITCONVERT(TRO*1°C,\"°C\",\"SYTEM_PARAMETERS[MODULE_TEMPERATURE_INDOORS]\")", null) },
            { "LENGTH_OF_CONNECTION_PIPES", null },
            { "LENGTH_OF_CONNECTION_PIPES_TYPE", null },
            { StringTable.ra(-1999531445), Localizer.Translate("=UNITCONVERT(ElectricPower*1W,\"W\",\"SYTEM_PARAMETERS[ELECTER_MODULE]\")", null) },
            { "ELECTER_MODULE_TYPE", Localizer.Translate("CODE_http://air.systems.xsd3.electricpower[LiteralValue]", null) },
            { "MODULE_WEIGHT", Localizer.Translate("=UNITCONVERT(0.20466*1oz/ft²,\"kg/m²\",\"SYTEM_PARAMETERS[MODULE_WEIGHT]\")", null) },
            { "BUILD_MATERIAL", Localizer.Translate("icoBuilt_Duct_Materials", null) },
            { "CASING_INFO", Localizer.Translate("CONVERTGUIDTOSTR(Product_Info_Casing)", null) },
            { "CONDENSATE_INFO", Localizer.Translate("CONVERTGUIDTOSTR(Product_Info_Condensat)", null) },
            { "CONTROL_INFO", Localizer.Translate("CONVERTGUIDTOSTR(Product_Info_Control)", null) },
            { "FAN_INFO", Localizer.Translate("WIDTH", null) },
            { "OTHER_INFO", null },
            { "icoInfoCasing", null },
            { "icoInfoCondensat", null },
            { "ELECTER_MODULE", null },
            { "MODULE_HEIGHT", null },
            { "MODULE_WIDTH", null },
            { "MODULE_HEAT", null },
            { "HEX_WIDTH_ID", null },
            { "HEX_WIDTH_OD", null },
            { "CIRCUIT_SUM_EHS", null },
            { "HEX_HEIGHT", null },
            { "HEX_LOSS", null },
            { "MODULE_LOSS", null },
            { "ELEC_SUM_ESS", null },
            { "STR_SYSTEMS", null },
            { "ID_CLIMA_SYSTEM", null },
            { "HID_MEAS", null },
            { "MEL_MEAS", null },
            { "COM_MEAS", null },
            { "icoKostnad", null },
            { "COM_ART", null },
            { "icoVikt", Localizer.Translate("=UNITCONVERT(ProductWeight*1kg,\"kg\",\"SYTEM_PARAMETERS[icoVikt]\")", null) },
            { "icoVarmeinkoll", Localizer.Translate("=UNITCONVERT(COILINTERNALHEATGAIN*1W,\"W\",\"SYTEM_PARAMETERS[icoVarmeinkoll]\")", null) },
            { "icoStrom", Localizer.Translate("=UNITCONVERT(ELECTERMODULE*1VA,\"W\",\"SYTEM_PARAMETERS[icoStrom]\")", null) },
            { "icoRadhojd", null },
            { "icoModBredd", null },
            { StringTable.ra(-1999507562), null },
            { StringTable.ra(-1999554395), null },
            { StringTable.ra(-1999554373), null },
            { StringTable.ra(-1999507440), null },
            { StringTable.ra(-1999507922), null },
            { StringTable.ra(-1999504297), null },
            { StringTable.ra(-1999510713), null },
            { StringTable.ra(-1999510608), null },
            { StringTable.ra(-1999510694), null },
            { StringTable.ra(-1999531506), null },
            { StringTable.ra(-1999531499), null },
            { StringTable.ra(-1999507547), null },
            { StringTable.ra(-1999535678), null },
            { StringTable.ra(-1999507533), null },
            { StringTable.ra(-1999510779), null },
            { StringTable.ra(-1999510972), null },
            { StringTable.ra(-1999510662), null },
            { StringTable.ra(-1999510674), null }
        };
        // Region patching happens after construction, so the returned values depend on AppState's
        // region at call time. For example, under PI_SE the null "MODULE_HEIGHT" entry becomes the
        // translation of "=HeightText".
        ColumnMapper.ApplyRegionOverrides(data);
        return data;
    }

    /// <summary>
    /// Smaller variant of the default table with its own key set. It includes WATER_FLOW_HEATING,
    /// which the full table lacks, and leaves "icoVarmeinkoll" null while the heat-gain expression
    /// sits under another key. The distinct-key rule and the region patching apply here as well.
    /// </summary>
    internal Dictionary<string, string> CreateCompactParameterDefaults()
    {
        var data = new Dictionary<string, string>
        {
            { StringTable.ra(-1999535666), null },
            { StringTable.ra(-1999535274), null },
            { "DUCT_DEPTH", Localizer.Translate("=UNITCONVERT(CONVERTIOMMTOM(CrossSection[Depth])*1ms,\"m\",\"SYTEM_PARAMETERS[DUCT_DEPTH]\")", null) },
            { "DUCT_WIDTH", Localizer.Translate("=UNITCONVERT(CONVERTIOMMTOM(CrossSection[Width])*1ms,\"m\",\"SYTEM_PARAMETERS[DUCT_WIDTH]\")", null) },
            { "DUCT_HEIGHT", Localizer.Translate("=UNITCONVERT(CONVERTIOMMTOM(CrossSection[Height])*1ms,\"m\",\"SYTEM_PARAMETERS[DUCT_HEIGHT]\")", null) },
            { "LENGTH_OF_CONNECTION_PIPES", null },
            { StringTable.ra(-1999531445), Localizer.Translate("=UNITCONVERT(ElectricPower*1W,\"W\",\"SYTEM_PARAMETERS[ELECTER_MODULE]\")", null) },
            { "ELECTER_MODULE_TYPE", Localizer.Translate("CODE_http://air.systems.xsd3.electricpower[LiteralValue]", null) },
            { "WATER_FLOW_HEATING", Localizer.Translate("=UNITCONVERT(SECONDARYFLOW*1m³/m,\"m³/m\",\"SYTEM_PARAMETERS[WATER_FLOW_HEATING]\")", null) },
            { "CONDENSATE_INFO", Localizer.Translate("CONVERTGUIDTOSTR(Product_Info_Condensat)", null) },
            { "CONTROL_INFO", Localizer.Translate("CONVERTGUIDTOSTR(Product_Info_Control)", null) },
            { "FAN_INFO", Localizer.Translate("WIDTH", null) },
            { "icoVikt", Localizer.Translate("=UNITCONVERT(ProductWeight*1kg,\"kg\",\"SYTEM_PARAMETERS[icoVikt]\")", null) },
            { "icoVarmeinkoll", null },
            { StringTable.ra(-1999507440), Localizer.Translate(StringTable.ra(-1999554476), null) },
            { StringTable.ra(-1999507453), Localizer.Translate("=UNITCONVERT(COILINTERNALHEATGAIN*1W,\"W\",\"SYTEM_PARAMETERS[icoVarmeinkoll]\")", null) },
            { StringTable.ra(-1999504373), Localizer.Translate(StringTable.ra(-1999554456), null) },
            { StringTable.ra(-1999507398), Localizer.Translate(StringTable.ra(-1999554558), null) },
            { StringTable.ra(-1999506453), Localizer.Translate(StringTable.ra(-1999554540), null) },
            { StringTable.ra(-1999506471), Localizer.Translate(StringTable.ra(-1999554518), null) },
            { StringTable.ra(-1999506491), Localizer.Translate(StringTable.ra(-1999554497), null) }
        };
        // Only keys present in this smaller table can be overwritten; region entries for absent
        // keys are ignored rather than added.
        ColumnMapper.ApplyRegionOverrides(data);
        return data;
    }

    /// <summary>
    /// Writes one value into a named shared parameter on an element, binding the parameter first if
    /// the element lacks it. When outerTransaction is null, the method opens and commits its own
    /// transaction. Otherwise it relies on the caller's transaction already being started and
    /// leaves the commit to the caller.
    /// </summary>
    internal void SetElementParameter(Autodesk.Revit.DB.Element element, string parameterName, object value, Autodesk.Revit.DB.BuiltInCategory[] categories, Autodesk.Revit.DB.Transaction outerTransaction)
    {
        Autodesk.Revit.DB.Document doc = element.Document;
        // With an outer transaction this using statement holds null, which C# allows; disposal is
        // simply skipped.
        using (Autodesk.Revit.DB.Transaction transaction = (outerTransaction != null) ? null : new Transaction(doc))
        {
            if (outerTransaction == null)
            {
                transaction.Start("Createing shared paramater");
            }
            // The lookup runs again after binding because the first null result does not change by
            // itself. If the second search still finds nothing, SetParameterValue receives null
            // and writes nothing.
            Parameter parameter = ColumnMapper.FindSharedParameter(element, parameterName);
            if (parameter == null)
            {
                // BindSharedParameter works inside a SubTransaction, which needs the open
                // transaction from either branch above. A null categories argument makes it use
                // the insulation categories.
                this.BindSharedParameter("Others", parameterName, categories, doc);
                parameter = ColumnMapper.FindSharedParameter(element, parameterName);
            }
            ColumnMapper.SetParameterValue(value, parameter);
            if (outerTransaction == null)
            {
                // Commits only a transaction this method started; an outer transaction stays open
                // for the caller.
                transaction.Commit();
            }
        }
    }

    /// <summary>
    /// Converts a loosely typed value to what the parameter stores and writes it; a null target is
    /// ignored. Conversion failures are caught and leave the parameter unchanged, and the caller is
    /// not told whether the write happened.
    /// </summary>
    private static void SetParameterValue(object value, Autodesk.Revit.DB.Parameter target)
    {
        if (target != null)
        {
            Autodesk.Revit.DB.Parameter parameter = target;
            // Null writes an empty string before any type check, whatever the storage type.
            if (value == null)
            {
                parameter.Set(string.Empty);
                return;
            }
            // Temperature specs are checked before storage type, so these numbers get the 273.15
            // Celsius-to-Kelvin offset instead of the plain Double path. A value of 20 is stored
            // as 293.15.
            if (parameter.Definition.GetDataType() == Autodesk.Revit.DB.SpecTypeId.HvacTemperature)
            {
                try
                {
                    // Invariant culture makes text be read with '.' as the decimal point, whatever
                    // the machine's locale.
                    double num = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    num += 273.15;
                    parameter.Set(num);
                }
                catch (Exception)
                {
                }
                return;
            }
            // Piping temperatures get the same conversion and offset; for example "7" becomes
            // 280.15.
            if (parameter.Definition.GetDataType() == Autodesk.Revit.DB.SpecTypeId.PipingTemperature)
            {
                try
                {
                    double num2 = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    num2 += 273.15;
                    parameter.Set(num2);
                }
                catch (Exception)
                {
                }
                return;
            }
            // A non-string or empty value is skipped, so a string parameter keeps its old text
            // unless a non-empty string arrives. Null was already handled above.
            if (parameter.StorageType == Autodesk.Revit.DB.StorageType.String)
            {
                string text = value as string;
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                parameter.Set(text);
                return;
            }
            else
            {
                // The cast is an unboxing, so only a boxed int succeeds. A boxed long, a double or
                // a numeric string throws, is caught, and nothing is written.
                if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Integer)
                {
                    try
                    {
                        int intValue = (int)value;
                        parameter.Set(intValue);
                        return;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                // Any convertible number or numeric string is accepted here. No unit conversion is
                // applied, so the number must already be in the parameter's internal units.
                if (parameter.StorageType == Autodesk.Revit.DB.StorageType.Double)
                {
                    try
                    {
                        double num3 = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                        parameter.Set(num3);
                        return;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                // An element id is written only when the value already is an ElementId; any other
                // type falls through with no write.
                if (parameter.StorageType == Autodesk.Revit.DB.StorageType.ElementId)
                {
                    Autodesk.Revit.DB.ElementId elementId = value as Autodesk.Revit.DB.ElementId;
                    if (elementId != null)
                    {
                        parameter.Set(elementId);
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// Collects ids of elements that are in the insulation categories and to which the named shared
    /// parameter applies. It then hands the combined filter and a fresh collector to one of two
    /// QueryHelpers lookups.
    /// </summary>
    internal static List<Autodesk.Revit.DB.ElementId> FindElementsWithSharedParameter(Autodesk.Revit.DB.Document document, string value, string parameterName, string key)
    {
        Autodesk.Revit.DB.ElementMulticategoryFilter filter = new Autodesk.Revit.DB.ElementMulticategoryFilter(ColumnMapper.GetInsulationCategories());
        Autodesk.Revit.DB.ElementParameterFilter filter2 = new Autodesk.Revit.DB.ElementParameterFilter(Autodesk.Revit.DB.ParameterFilterRuleFactory.CreateSharedParameterApplicableRule(parameterName));
        Autodesk.Revit.DB.LogicalAndFilter elementFilter = new Autodesk.Revit.DB.LogicalAndFilter(filter, filter2);
        Autodesk.Revit.DB.FilteredElementCollector filteredElementCollector = new Autodesk.Revit.DB.FilteredElementCollector(document);
        // Keys with the "PI_" prefix go to the name-based lookup, which does not receive the key;
        // every other key is passed on to the parameter-based lookup. key must not be null.
        if (key.StartsWith("PI_"))
        {
            return QueryHelpers.FindElementIdsByName(parameterName, elementFilter, filteredElementCollector);
        }
        return QueryHelpers.FindElementIdsByParameters(parameterName, key, elementFilter, filteredElementCollector);
    }

    /// <summary>
    /// Scans the element's parameters for the first shared parameter whose definition name matches
    /// exactly (case-sensitive). A non-shared parameter with the same name is ignored, and null is
    /// returned when nothing matches.
    /// </summary>
    private static Autodesk.Revit.DB.Parameter FindSharedParameter(Autodesk.Revit.DB.Element element, string parameterName)
    {
        ParameterSet parameters = element.Parameters;
        Autodesk.Revit.DB.Parameter parameter = null;
        foreach (Autodesk.Revit.DB.Parameter parameter2 in parameters)
        {
            if (parameter2 != null && parameter2.IsShared && !(parameter2.Definition.Name != parameterName))
            {
                parameter = parameter2;
                break;
            }
        }
        return parameter;
    }

    /// <summary>
    /// Binds every name from GetParameterNames to the insulation categories as an instance
    /// parameter. It does so in one transaction of its own, so it cannot run while another
    /// transaction on the document is open.
    /// </summary>
    internal void LoadSharedParameters(Autodesk.Revit.DB.Document document)
    {
        Autodesk.Revit.UI.UIApplication application = this.commandData.Application;
        // The shared parameter file is fixed to this file in the application folder and assigned
        // to the Revit application itself, so later shared-parameter reads in the session also use
        // it. A missing file stops the method before any document change.
        string fileName = Path.Combine(AppState.ApplicationPath, "PI_ParameterBinding.txt");
        if (!File.Exists(fileName))
        {
            throw new Exception("Can´t found the txt file that contain the shared parametes ! ");
        }
        application.Application.SharedParametersFilename = fileName;
        // A null document falls back to the active document.
        if (document == null)
        {
            document = application.ActiveUIDocument.Document;
        }
        string[] list = this.GetParameterNames();
        Autodesk.Revit.DB.BuiltInCategory[] list2 = ColumnMapper.GetInsulationCategories();
        Autodesk.Revit.DB.DefinitionGroup group = application.Application.OpenSharedParameterFile().Groups.get_Item("Others");
        using (Autodesk.Revit.DB.Transaction transaction = new Transaction(document, "Createing shared paramater"))
        {
            transaction.Start();
            foreach (string name in list)
            {
                Autodesk.Revit.DB.Definition definition = group.Definitions.get_Item(name);
                // Each name gets its own category set holding every insulation category, the same
                // set CreateCategorySet builds when passed null.
                CategorySet categorySet = application.Application.Create.NewCategorySet();
                BuiltInCategory[] array = list2;
                for (int i = 0; i < array.Length; i++)
                {
                    Autodesk.Revit.DB.BuiltInCategory builtInCategory = array[i];
                    Autodesk.Revit.DB.Category item = document.Settings.Categories.get_Item(builtInCategory);
                    categorySet.Insert(item);
                }
                InstanceBinding instanceBinding = application.Application.Create.NewInstanceBinding(categorySet);
                // Insert returns false when the definition is already bound, and ReInsert then
                // replaces that binding with this category set. Both results are logged with the
                // name, so a second false in the log marks a name that stayed unbound.
                bool flag = document.ParameterBindings.Insert(definition, instanceBinding);
                ErrorLogger.WriteLine("CreateSharedParameters:", new object[]
                {
                    name,
                    flag
                });
                if (!flag)
                {
                    flag = document.ParameterBindings.ReInsert(definition, instanceBinding);
                    ErrorLogger.WriteLine("CreateSharedParameters:", new object[]
                    {
                        name,
                        flag
                    });
                }
            }
            // All bindings commit together. An exception on any name leaves the transaction
            // uncommitted, and disposing it rolls the whole batch back.
            transaction.Commit();
        }
    }

    /// <summary>
    /// Binds one definition from the given group of the shared parameter file. It shares the file
    /// and document handling of LoadSharedParameters but uses a SubTransaction, so a transaction
    /// must already be open on the document, as SetElementParameter provides.
    /// </summary>
    internal void BindSharedParameter(string groupName, string parameterName, Autodesk.Revit.DB.BuiltInCategory[] categories, Autodesk.Revit.DB.Document document)
    {
        Autodesk.Revit.UI.UIApplication uiapplication = this.commandData.Application;
        string fileName = Path.Combine(AppState.ApplicationPath, "PI_ParameterBinding.txt");
        if (!File.Exists(fileName))
        {
            throw new Exception("Can´t found the txt file that contain the shared parametes ! ");
        }
        uiapplication.Application.SharedParametersFilename = fileName;
        if (document == null)
        {
            document = uiapplication.ActiveUIDocument.Document;
        }
        // The group and the definition are looked up by exact name; both must exist in the file
        // for the binding below to have a definition.
        Autodesk.Revit.DB.Definition definition = uiapplication.Application.OpenSharedParameterFile().Groups.get_Item(groupName).Definitions.get_Item(parameterName);
        Autodesk.Revit.DB.CategorySet categorySet = ColumnMapper.CreateCategorySet(document, uiapplication, categories);
        using (Autodesk.Revit.DB.SubTransaction subTransaction = new Autodesk.Revit.DB.SubTransaction(document))
        {
            subTransaction.Start();
            Autodesk.Revit.DB.InstanceBinding binding = uiapplication.Application.Create.NewInstanceBinding(categorySet);
            // Follows the same insert-then-reinsert rule as LoadSharedParameters, without logging,
            // and the ReInsert result is not checked.
            if (!document.ParameterBindings.Insert(definition, binding))
            {
                document.ParameterBindings.ReInsert(definition, binding);
            }
            subTransaction.Commit();
        }
    }

    /// <summary>
    /// Turns built-in categories into a CategorySet for a binding; null means the insulation
    /// categories from GetInsulationCategories.
    /// </summary>
    private static Autodesk.Revit.DB.CategorySet CreateCategorySet(Autodesk.Revit.DB.Document document, Autodesk.Revit.UI.UIApplication uiapplication, Autodesk.Revit.DB.BuiltInCategory[] categories)
    {
        if (categories == null)
        {
            categories = ColumnMapper.GetInsulationCategories();
        }
        Autodesk.Revit.DB.CategorySet categorySet = uiapplication.Application.Create.NewCategorySet();
        BuiltInCategory[] array = categories;
        for (int i = 0; i < array.Length; i++)
        {
            Autodesk.Revit.DB.BuiltInCategory builtInCategory = array[i];
            Autodesk.Revit.DB.Category item = document.Settings.Categories.get_Item(builtInCategory);
            categorySet.Insert(item);
        }
        return categorySet;
    }

    /// <summary>
    /// Returns the field itself, not a copy, so a caller writing into the array changes what later
    /// binding runs use.
    /// </summary>
    internal string[] GetParameterNames()
    {
        return this.parameterNames;
    }

    /// <summary>
    /// Maps a product tag to the internal key used by the default tables; 19 tags are known and
    /// anything else gives null. There is no region check here. For 16 of the tags, MapRegionKeyOne
    /// gives the reverse mapping; "OTHER_INFO", "ID_NR" and "WIDTH" have no reverse entry. The tag
    /// "CASING_INFO" maps to "ELECTER_MODULE", while "CASING_INFO" is also the result for "ID_NR".
    /// </summary>
    internal static string MapParameterKey(string key)
    {
        switch (key)
        {
            case "OTHER_INFO":
                return "CONDENSATE_INFO";
            case "ID_NR":
                return "CASING_INFO";
            case "WIDTH":
                return "FAN_INFO";
            case "CASING_INFO":
                return "ELECTER_MODULE";
            case "LOOP_SUM":
                return "MODULE_HEIGHT";
            case "LENGTH":
                return "MODULE_WIDTH";
            case "icoVinkAngle":
                return "MODULE_HEAT";
            case "HEX_NUMBER":
                return "HEX_WIDTH_ID";
            case "ARTICLE_NR":
                return "HEX_WIDTH_OD";
            case "VINK_ANGLE_UP":
                return "CIRCUIT_SUM_EHS";
            case "MEL_NUMBER":
                return "HEX_HEIGHT";
            case "icoPACmodule":
                return "HEX_LOSS";
            case "ID_Article_Nr":
                return "MODULE_LOSS";
            case "VINK_ANGLE":
                return "ELEC_SUM_ESS";
            case "STR_INFO":
                return "STR_SYSTEMS";
            case "ROTATION_ANGLE":
                return "ID_CLIMA_SYSTEM";
            case "SYSTEM_ID":
                return "HID_MEAS";
            case "icoLoopType":
                return "MEL_MEAS";
            case "icoMuntyp1nr":
                return "COM_MEAS";
            default:
                return null;
        }
    }

    /// <summary>
    /// Reverses MapParameterKey, turning an internal key back into a product tag; for example
    /// "HEX_LOSS" → "icoPACmodule". It returns null for unknown keys and for any region outside the
    /// five codes. The dictionary is rebuilt on every call.
    /// </summary>
    internal static string MapRegionKeyOne(string key)
    {
        // MapRegionKeyTwo, MapRegionKeyThree and ResolveRegionValue share this region gate. The
        // five codes pass, and any other value, null included, returns null. GetRegion is called
        // up to five times and its result must not be null.
        if (AppState.GetRegion().RegionGUIMode != "PI_SE" && AppState.GetRegion().RegionGUIMode != "PI_IT" && AppState.GetRegion().RegionGUIMode != "PI_DE" && AppState.GetRegion().RegionGUIMode != "PI_UK" && AppState.GetRegion().RegionGUIMode != "PI_NAM")
        {
            return null;
        }
        Dictionary<string, string> dictionary = new Dictionary<string, string>
        {
            { "ELECTER_MODULE", "CASING_INFO" },
            { "MODULE_HEIGHT", "LOOP_SUM" },
            { "MODULE_WIDTH", "LENGTH" },
            { "MODULE_HEAT", "icoVinkAngle" },
            { "HEX_WIDTH_ID", "HEX_NUMBER" },
            { "HEX_WIDTH_OD", "ARTICLE_NR" },
            { "CIRCUIT_SUM_EHS", "VINK_ANGLE_UP" },
            { "HEX_HEIGHT", "MEL_NUMBER" },
            { "HEX_LOSS", "icoPACmodule" },
            { "MODULE_LOSS", "ID_Article_Nr" },
            { "ELEC_SUM_ESS", "VINK_ANGLE" },
            { "STR_SYSTEMS", "STR_INFO" },
            { "ID_CLIMA_SYSTEM", "ROTATION_ANGLE" },
            { "HID_MEAS", "SYSTEM_ID" },
            { "MEL_MEAS", "icoLoopType" },
            { "COM_MEAS", "icoMuntyp1nr" }
        };
        if (dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }
        return null;
    }

    /// <summary>
    /// Maps a product tag straight to the shared parameter it fills. For every tag MapParameterKey
    /// knows, this gives the same result as MapRegionKeyThree applied to MapParameterKey's output:
    /// "LOOP_SUM" → "MODULE_HEIGHT" → "ELECTER_MODULE_TYPE", the same as here. "MODULE_SYSTEM" has
    /// no MapParameterKey entry but still maps to "MODULE_WEIGHT". BuildSystemInfoMap uses a
    /// non-null result here as its filter.
    /// </summary>
    internal static string MapRegionKeyTwo(string key)
    {
        if (AppState.GetRegion().RegionGUIMode != "PI_SE" && AppState.GetRegion().RegionGUIMode != "PI_IT" && AppState.GetRegion().RegionGUIMode != "PI_DE" && AppState.GetRegion().RegionGUIMode != "PI_UK" && AppState.GetRegion().RegionGUIMode != "PI_NAM")
        {
            return null;
        }
        switch (key)
        {
            case "LOOP_SUM":
                return "ELECTER_MODULE_TYPE";
            case "CASING_INFO":
                return "ELECTER_MODULE";
            case "LENGTH":
                return "MODULE_TEMPERATURE_OUTDOORS";
            case "icoVinkAngle":
                return "MODULE_TEMPERATURE_INDOORS";
            case "HEX_NUMBER":
                return "LENGTH_OF_CONNECTION_PIPES";
            case "ARTICLE_NR":
                return "DUCT_WIDTH";
            case "VINK_ANGLE_UP":
                return "DUCT_HEIGHT";
            case "MEL_NUMBER":
                return "LENGTH_OF_CONNECTION_PIPES_TYPE";
            case "icoPACmodule":
                return "DUCT_DEPTH";
            case "ID_Article_Nr":
                return "MODULE_HEIGHT";
            case "VINK_ANGLE":
                return "MODULE_WIDTH";
            case "MODULE_SYSTEM":
                return "MODULE_WEIGHT";
            case "STR_INFO":
                return "BUILD_MATERIAL";
            case "ROTATION_ANGLE":
                return "CASING_INFO";
            case "SYSTEM_ID":
                return "CONDENSATE_INFO";
            case "icoLoopType":
                return "CONTROL_INFO";
            case "icoMuntyp1nr":
                return "FAN_INFO";
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the same target names as MapRegionKeyTwo, keyed by internal key instead of tag.
    /// "MOUNTING_NOTES" takes the slot that "MODULE_SYSTEM" has in MapRegionKeyTwo, and
    /// "ELECTER_MODULE" maps to itself.
    /// </summary>
    internal static string MapRegionKeyThree(string key)
    {
        if (AppState.GetRegion().RegionGUIMode != "PI_SE" && AppState.GetRegion().RegionGUIMode != "PI_IT" && AppState.GetRegion().RegionGUIMode != "PI_DE" && AppState.GetRegion().RegionGUIMode != "PI_UK" && AppState.GetRegion().RegionGUIMode != "PI_NAM")
        {
            return null;
        }
        switch (key)
        {
            case "MODULE_HEIGHT":
                return "ELECTER_MODULE_TYPE";
            case "ELECTER_MODULE":
                return "ELECTER_MODULE";
            case "MODULE_WIDTH":
                return "MODULE_TEMPERATURE_OUTDOORS";
            case "MODULE_HEAT":
                return "MODULE_TEMPERATURE_INDOORS";
            case "HEX_WIDTH_ID":
                return "LENGTH_OF_CONNECTION_PIPES";
            case "HEX_WIDTH_OD":
                return "DUCT_WIDTH";
            case "CIRCUIT_SUM_EHS":
                return "DUCT_HEIGHT";
            case "HEX_HEIGHT":
                return "LENGTH_OF_CONNECTION_PIPES_TYPE";
            case "HEX_LOSS":
                return "DUCT_DEPTH";
            case "MODULE_LOSS":
                return "MODULE_HEIGHT";
            case "ELEC_SUM_ESS":
                return "MODULE_WIDTH";
            case "MOUNTING_NOTES":
                return "MODULE_WEIGHT";
            case "STR_SYSTEMS":
                return "BUILD_MATERIAL";
            case "ID_CLIMA_SYSTEM":
                return "CASING_INFO";
            case "HID_MEAS":
                return "CONDENSATE_INFO";
            case "MEL_MEAS":
                return "CONTROL_INFO";
            case "COM_MEAS":
                return "FAN_INFO";
            default:
                return null;
        }
    }

    /// <summary>
    /// Finds a caption for a product tag. The current region's table is tried first; if it gives
    /// nothing, the tag goes through MapParameterKey into the region-patched
    /// CreateParameterDefaults table. Under PI_DE, "LENGTH" gives the translation of "=WidthText".
    /// "OTHER_INFO" has no PI_DE entry, so it maps to "CONDENSATE_INFO" and yields that key's
    /// default. Unmapped tags, and keys whose default is null, give null.
    /// </summary>
    internal string ResolveRegionValue(string key)
    {
        if (AppState.GetRegion().RegionGUIMode != "PI_SE" && AppState.GetRegion().RegionGUIMode != "PI_IT" && AppState.GetRegion().RegionGUIMode != "PI_DE" && AppState.GetRegion().RegionGUIMode != "PI_UK" && AppState.GetRegion().RegionGUIMode != "PI_NAM")
        {
            return null;
        }
        string text = null;
        // The region blocks are separate ifs, but they test distinct codes, so at most one assigns
        // text. The PI_SE cases match BuildRegionOverridesDefault reached by tag instead of
        // internal key, except that "MODULE_SYSTEM" is added here and "COM_ART" has no tag.
        if (AppState.GetRegion().RegionGUIMode == "PI_SE")
        {
            switch (key)
            {
                case "LOOP_SUM":
                    text = Localizer.Translate("=HeightText", null);
                    break;
                case "CASING_INFO":
                    text = Localizer.Translate("=ElectricPowerText", null);
                    break;
                case "LENGTH":
                    text = Localizer.Translate("=WidthText", null);
                    break;
                case "ARTICLE_NR":
                    text = Localizer.Translate("=WidthOutText", null);
                    break;
                case "MEL_NUMBER":
                    text = Localizer.Translate("=PreassureLossText", null);
                    break;
                case "icoPACmodule":
                    text = Localizer.Translate("icoPACmodule", null);
                    break;
                case "ID_Article_Nr":
                    text = Localizer.Translate("ID_Article_Nr", null);
                    break;
                case "VINK_ANGLE":
                    text = Localizer.Translate("=ElectricalEssentialSumText", null);
                    break;
                case "MODULE_SYSTEM":
                    text = Localizer.Translate(StringTable.ra(-1999559217), null);
                    break;
                default:
                    text = null;
                    break;
            }
        }
        if (AppState.GetRegion().RegionGUIMode == "PI_DE")
        {
            if (key == "LENGTH")
            {
                text = Localizer.Translate("=WidthText", null);
            }
            else if (key == "STR_INFO")
            {
                text = Localizer.Translate("=PreassureLossECModuleText", null);
            }
            else if (key == "VINK_ANGLE")
            {
                text = Localizer.Translate("=ElectricalEssentialSumText", null);
            }
            else if (key == "ROTATION_ANGLE")
            {
                text = Localizer.Translate("=PreassureLossCoolingModuleText", null);
            }
            else
            {
                text = null;
            }
        }
        if (AppState.GetRegion().RegionGUIMode == "PI_IT")
        {
            if (key == "CASING_INFO")
            {
                text = Localizer.Translate("=ElectricPowerText", null);
            }
            else if (key == "icoPACmodule")
            {
                text = Localizer.Translate("icoPACmodule", null);
            }
            else if (key == "VINK_ANGLE")
            {
                text = Localizer.Translate("=ElectricalEssentialSumText", null);
            }
            else if (key == "icoLoopType")
            {
                text = Localizer.Translate("=ColdWaterHeadlossesMeasuredSectionText", null);
            }
            else if (key == "SYSTEM_ID")
            {
                text = Localizer.Translate("=HotWaterHeadlossesMeasuredSectionText", null);
            }
            else if (key == "icoMuntyp1nr")
            {
                text = Localizer.Translate("=CombinedHeadlossesMeasuredSectionText", null);
            }
            else
            {
                text = null;
            }
        }
        if (AppState.GetRegion().RegionGUIMode == "PI_UK")
        {
            if (key == "LENGTH")
            {
                text = Localizer.Translate("=WidthText", null);
            }
            else if (key == "icoVinkAngle")
            {
                text = Localizer.Translate("=PreassureLossDiagramText", null);
            }
            else if (key == "HEX_NUMBER")
            {
                text = Localizer.Translate("=PreassureLossComModuleText", null);
            }
            else if (key == "icoPACmodule")
            {
                text = Localizer.Translate("icoPACmodule", null);
            }
            else
            {
                text = null;
            }
        }
        if (AppState.GetRegion().RegionGUIMode == "PI_NAM")
        {
            if (key == "VINK_ANGLE_UP")
            {
                text = Localizer.Translate(StringTable.ra(-1999559385), null);
            }
            else if (key == "MODULE_SYSTEM")
            {
                text = Localizer.Translate(StringTable.ra(-1999559217), null);
            }
            else
            {
                text = null;
            }
        }
        // If text is still null, because no region entry matched or the translation produced null,
        // the defaults lookup runs. Each such lookup builds and patches the whole default table
        // again.
        if (text == null)
        {
            string mappedKey = ColumnMapper.MapParameterKey(key);
            if (mappedKey != null)
            {
                Dictionary<string, string> dictionary = this.CreateParameterDefaults();
                if (dictionary.ContainsKey(mappedKey))
                {
                    text = dictionary[mappedKey];
                }
            }
        }
        return text;
    }

    /// <summary>
    /// Patches a default table in place for the region code. PI_SE, PI_DE and PI_IT apply their own
    /// tables, and PI_UK adds the "icoKostnad" override after its table. PI_NAM gets the
    /// "CIRCUIT_SUM_EHS" fallback plus the same extra override, so BuildRegionOverridesFive is not
    /// used on this path. Any other code gets only the fallback.
    /// </summary>
    internal static void ApplyRegionOverrides(Dictionary<string, string> data)
    {
        string text = AppState.GetRegion().RegionGUIMode;
        if (text == "PI_SE")
        {
            ColumnMapper.ApplyRegionTable(data);
        }
        else if (text == "PI_DE")
        {
            ColumnMapper.ApplyRegionTable(data);
        }
        else if (text == "PI_IT")
        {
            ColumnMapper.ApplyRegionTable(data);
        }
        else if (text == "PI_UK")
        {
            ColumnMapper.ApplyRegionTable(data);
            ColumnMapper.ApplyExtraOverride(data);
        }
        else if (text == "PI_NAM")
        {
            ColumnMapper.ApplyFallbackOverride(data);
            ColumnMapper.ApplyExtraOverride(data);
        }
        else
        {
            ColumnMapper.ApplyFallbackOverride(data);
        }
    }

    /// <summary>
    /// Sets "CIRCUIT_SUM_EHS" only when the table already holds that key; no key is added.
    /// </summary>
    private static void ApplyFallbackOverride(Dictionary<string, string> data)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>
        {
            {
                "CIRCUIT_SUM_EHS",
                Localizer.Translate(StringTable.ra(-1999559385), null)
            }
        };
        foreach (string current in dictionary.Keys)
        {
            if (data.ContainsKey(current))
            {
                data[current] = dictionary[current];
            }
        }
    }

    /// <summary>
    /// Uses the same overwrite-only pattern for "icoKostnad".
    /// </summary>
    private static void ApplyExtraOverride(Dictionary<string, string> data)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>
        {
            {
                "icoKostnad",
                Localizer.Translate("=ELECKPEDiagramText", null)
            }
        };
        foreach (string current in dictionary.Keys)
        {
            if (data.ContainsKey(current))
            {
                data[current] = dictionary[current];
            }
        }
    }

    /// <summary>
    /// Chooses the override table for the current region code. An unknown code gets an empty
    /// dictionary, which makes ApplyRegionTable change nothing. Every call translates its strings
    /// again.
    /// </summary>
    internal static Dictionary<string, string> GetRegionOverrides()
    {
        string text = AppState.GetRegion().RegionGUIMode;
        if (text == "PI_SE")
        {
            return ColumnMapper.BuildRegionOverridesDefault();
        }
        if (text == "PI_DE")
        {
            return ColumnMapper.BuildRegionOverridesTwo();
        }
        if (text == "PI_IT")
        {
            return ColumnMapper.BuildRegionOverridesThree();
        }
        if (text == "PI_UK")
        {
            return ColumnMapper.BuildRegionOverridesFour();
        }
        if (text == "PI_NAM")
        {
            return ColumnMapper.BuildRegionOverridesFive();
        }
        return new Dictionary<string, string>();
    }

    /// <summary>
    /// PI_SE overrides keyed by internal key. "COM_ART" is the one key here that
    /// ResolveRegionValue's PI_SE branch cannot reach by tag.
    /// </summary>
    internal static Dictionary<string, string> BuildRegionOverridesDefault()
    {
        return new Dictionary<string, string>
        {
            {
                "ELECTER_MODULE",
                Localizer.Translate("=ElectricPowerText", null)
            },
            {
                "MODULE_HEIGHT",
                Localizer.Translate("=HeightText", null)
            },
            {
                "MODULE_WIDTH",
                Localizer.Translate("=WidthText", null)
            },
            {
                "HEX_WIDTH_OD",
                Localizer.Translate("=WidthOutText", null)
            },
            {
                "HEX_HEIGHT",
                Localizer.Translate("=PreassureLossText", null)
            },
            {
                "HEX_LOSS",
                Localizer.Translate("icoPACmodule", null)
            },
            {
                "MODULE_LOSS",
                Localizer.Translate("ID_Article_Nr", null)
            },
            {
                "ELEC_SUM_ESS",
                Localizer.Translate("=ElectricalEssentialSumText", null)
            },
            {
                "COM_ART",
                Localizer.Translate("=ComART", null)
            }
        };
    }

    /// <summary>
    /// PI_DE overrides; through MapParameterKey they line up with ResolveRegionValue's PI_DE
    /// branch, for example "STR_INFO" → "STR_SYSTEMS" with the same caption.
    /// </summary>
    internal static Dictionary<string, string> BuildRegionOverridesTwo()
    {
        return new Dictionary<string, string>
        {
            {
                "MODULE_WIDTH",
                Localizer.Translate("=WidthText", null)
            },
            {
                "ELEC_SUM_ESS",
                Localizer.Translate("=ElectricalEssentialSumText", null)
            },
            {
                "STR_SYSTEMS",
                Localizer.Translate("=PreassureLossECModuleText", null)
            },
            {
                "ID_CLIMA_SYSTEM",
                Localizer.Translate("=PreassureLossCoolingModuleText", null)
            }
        };
    }

    /// <summary>
    /// PI_IT overrides, matching the PI_IT branch of ResolveRegionValue through MapParameterKey;
    /// for example "SYSTEM_ID" → "HID_MEAS" carries the hot-water caption.
    /// </summary>
    internal static Dictionary<string, string> BuildRegionOverridesThree()
    {
        return new Dictionary<string, string>
        {
            {
                "ELECTER_MODULE",
                Localizer.Translate("=ElectricPowerText", null)
            },
            {
                "HEX_LOSS",
                Localizer.Translate("icoPACmodule", null)
            },
            {
                "ELEC_SUM_ESS",
                Localizer.Translate("=ElectricalEssentialSumText", null)
            },
            {
                "HID_MEAS",
                Localizer.Translate("=HotWaterHeadlossesMeasuredSectionText", null)
            },
            {
                "MEL_MEAS",
                Localizer.Translate("=ColdWaterHeadlossesMeasuredSectionText", null)
            },
            {
                "COM_MEAS",
                Localizer.Translate("=CombinedHeadlossesMeasuredSectionText", null)
            }
        };
    }

    /// <summary>
    /// PI_UK overrides. The width caption comes from a string table entry here, while the other
    /// three entries match ResolveRegionValue's PI_UK branch through MapParameterKey.
    /// </summary>
    internal static Dictionary<string, string> BuildRegionOverridesFour()
    {
        return new Dictionary<string, string>
        {
            {
                "MODULE_WIDTH",
                Localizer.Translate(StringTable.ra(-1999559472), null)
            },
            {
                "HEX_LOSS",
                Localizer.Translate("icoPACmodule", null)
            },
            {
                "MODULE_HEAT",
                Localizer.Translate("=PreassureLossDiagramText", null)
            },
            {
                "HEX_WIDTH_ID",
                Localizer.Translate("=PreassureLossComModuleText", null)
            }
        };
    }

    /// <summary>
    /// PI_NAM override, reached only through GetRegionOverrides. ApplyRegionOverrides uses the
    /// fallback table for PI_NAM instead, which sets the same key from a string table entry.
    /// </summary>
    internal static Dictionary<string, string> BuildRegionOverridesFive()
    {
        return new Dictionary<string, string>
        {
            {
                "CIRCUIT_SUM_EHS",
                Localizer.Translate("=WidthOutText", null)
            }
        };
    }

    /// <summary>
    /// Returns the subset of the region overrides whose keys exist in data, leaving data unchanged;
    /// an unknown region gives an empty result.
    /// </summary>
    private static Dictionary<string, string> FilterRegionOverrides(Dictionary<string, string> data)
    {
        Dictionary<string, string> dictionary = ColumnMapper.GetRegionOverrides();
        Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
        foreach (string key in dictionary.Keys)
        {
            if (data.ContainsKey(key))
            {
                dictionary2.Add(key, dictionary[key]);
            }
        }
        return dictionary2;
    }

    /// <summary>
    /// Copies each region override onto a key that data already holds. Overrides for absent keys
    /// are dropped, so the set of keys in data never changes.
    /// </summary>
    private static void ApplyRegionTable(Dictionary<string, string> data)
    {
        Dictionary<string, string> dictionary = ColumnMapper.GetRegionOverrides();
        foreach (string current in dictionary.Keys)
        {
            if (data.ContainsKey(current))
            {
                data[current] = dictionary[current];
            }
        }
    }

    /// <summary>
    /// Only the five region modes get past this gate. Every other mode leaves the table
    /// unchanged.
    /// </summary>
    internal static void FillDataTableHeaders(DataTable table)
    {
        if (AppState.GetRegion().RegionGUIMode != "PI_SE" && AppState.GetRegion().RegionGUIMode != "PI_IT" && AppState.GetRegion().RegionGUIMode != "PI_UK" && AppState.GetRegion().RegionGUIMode != "PI_DE" && AppState.GetRegion().RegionGUIMode != "PI_NAM")
        {
            return;
        }
        // These 17 keys are every key used by the region override tables plus "icoKostnad", except
        // "COM_ART". The translated captions are computed, but only the key list is passed on.
        Dictionary<string, string> dictionary = new Dictionary<string, string>
        {
            {
                "ELECTER_MODULE",
                Localizer.Translate("=ElectricPowerText", null)
            },
            {
                "MODULE_HEIGHT",
                Localizer.Translate("=HeightText", null)
            },
            {
                "MODULE_WIDTH",
                Localizer.Translate("=WidthText", null)
            },
            {
                "MODULE_HEAT",
                Localizer.Translate("=WAIW", null)
            },
            {
                "HEX_WIDTH_ID",
                Localizer.Translate("=WAIWID", null)
            },
            {
                "HEX_WIDTH_OD",
                Localizer.Translate("=WidthOutText", null)
            },
            {
                "CIRCUIT_SUM_EHS",
                Localizer.Translate("=WidthOutText", null)
            },
            {
                "HEX_HEIGHT",
                Localizer.Translate("=PreassureLossText", null)
            },
            {
                "HEX_LOSS",
                Localizer.Translate(StringTable.ra(-1999559535), null)
            },
            {
                "MODULE_LOSS",
                Localizer.Translate("ID_Article_Nr", null)
            },
            {
                "ELEC_SUM_ESS",
                Localizer.Translate("=ElectricalEssentialSumText", null)
            },
            {
                "icoKostnad",
                Localizer.Translate("=ELECKPEDiagramText", null)
            },
            {
                "STR_SYSTEMS",
                Localizer.Translate("=PreassureLossECModuleText", null)
            },
            {
                "ID_CLIMA_SYSTEM",
                Localizer.Translate("=PreassureLossCoolingModuleText", null)
            },
            {
                "HID_MEAS",
                Localizer.Translate("=HotWaterHeadlossesMeasuredSectionText", null)
            },
            {
                "MEL_MEAS",
                Localizer.Translate("=ColdWaterHeadlossesMeasuredSectionText", null)
            },
            {
                "COM_MEAS",
                Localizer.Translate("=CombinedHeadlossesMeasuredSectionText", null)
            }
        };
        // What RemoveEmptyColumns does with the candidate column names is decided in
        // DataTableHelper.
        DataTableHelper.RemoveEmptyColumns(table, dictionary.Keys.ToList<string>());
    }

    /// <summary>
    /// Picks a format string by product tag and fills it with the value's text, trimmed; a value of
    /// " 12 " is passed as "12". The five tags in the first group share one format, and unknown
    /// tags use the default. value must not be null, and string.Format throws FormatException if
    /// the chosen format uses a placeholder above {0}.
    /// </summary>
    internal static string FormatErrorMessage(string key, object value)
    {
        string format;
        switch (key)
        {
            case "LENGTH":
            case "icoVinkAngle":
            case "ARTICLE_NR":
            case "MEL_NUMBER":
            case "ROTATION_ANGLE":
                format = StringTable.ra(-1999559514);
                break;
            case "ID_Article_Nr":
                format = StringTable.ra(-1999559502);
                break;
            case "icoLoopType":
                format = StringTable.ra(-1999559495);
                break;
            case "SYSTEM_ID":
                format = StringTable.ra(-1999559612);
                break;
            case "icoMuntyp1nr":
                format = StringTable.ra(-1999559599);
                break;
            default:
                format = StringTable.ra(-1999532287);
                break;
        }
        return string.Format(format, value.ToString().Trim());
    }

    /// <summary>
    /// Removes a key-specific fragment from a caption and trims the result; Replace removes every
    /// occurrence, not only a trailing one. Keys not listed return the label untouched, without
    /// trimming. label must not be null for the listed keys.
    /// </summary>
    internal static string StripLabelSuffix(string key, string label)
    {
        switch (key)
        {
            case "MODULE_WIDTH":
            case "MODULE_HEAT":
            case "HEX_WIDTH_ID":
            case "HEX_WIDTH_OD":
            case "HEX_HEIGHT":
            case "DIMENSION_DRAWING":
                return label.Replace(StringTable.ra(-1999559558), string.Empty).Trim();
            case "MODULE_LOSS":
                return label.Replace(StringTable.ra(-1999523185), string.Empty).Trim();
            case "MEL_MEAS":
                return label.Replace(StringTable.ra(-1999523067), string.Empty).Trim();
            case "HID_MEAS":
                return label.Replace(StringTable.ra(-1999559677), string.Empty).Trim();
            case "COM_MEAS":
                return label.Replace(StringTable.ra(-1999559671), string.Empty).Trim();
            default:
                return label;
        }
    }

    /// <summary>
    /// Groups the distinct '|'-separated values of the chosen size list by product tag. Ducts and
    /// pipes select their own lists, and every other SystemType uses GeneralSizes. Products without
    /// ParameterNames are skipped. Tags, ParameterNames and ColumnValues are indexed together, so
    /// Tags and ColumnValues need at least as many entries as ParameterNames.
    /// </summary>
    internal Dictionary<string, List<string>> BuildSystemValueIndex(SystemType systemType)
    {
        Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
        List<ProductSelector> list;
        if (systemType == SystemType.Ducts)
        {
            list = AppState.GetRegionModel().DuctSizes;
        }
        else if (systemType == SystemType.Pipes)
        {
            list = AppState.GetRegionModel().PipeSizes;
        }
        else
        {
            list = AppState.GetRegionModel().GeneralSizes;
        }
        foreach (ProductSelector product in list)
        {
            if (product.ParameterNames != null)
            {
                for (int i = 0; i < product.ParameterNames.Length; i++)
                {
                    string key = product.Tags[i];
                    if (!dictionary.ContainsKey(key))
                    {
                        dictionary.Add(key, new List<string>());
                    }
                    List<string> list2 = dictionary[key];
                    // Each column value must be a string; a null or non-string makes the as-cast
                    // null and Split throws. Values "A|B" and then "B|C" under one tag give [A, B,
                    // C] in first-seen order, and an empty string adds one "" entry.
                    string[] array = (product.ColumnValues[i] as string).Split(new char[]
                    {
                        '|'
                    });
                    for (int j = 0; j < array.Length; j++)
                    {
                        // List.Contains keeps duplicates out at linear cost per check and
                        // preserves insertion order.
                        if (!list2.Contains(array[j]))
                        {
                            list2.Add(array[j]);
                        }
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Groups the same way as BuildSystemValueIndex but keys by tag and parameter name together.
    /// Tag "LENGTH" with name "Width" gives "LENGTH_POSTFIX_Width", so a tag used under two names
    /// keeps two lists. ParameterNames is not checked for null here, so every product in the list
    /// must carry the array.
    /// </summary>
    internal Dictionary<string, List<string>> BuildCombinedKeyIndex(SystemType systemType)
    {
        Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
        List<ProductSelector> list;
        if (systemType == SystemType.Ducts)
        {
            list = AppState.GetRegionModel().DuctSizes;
        }
        else if (systemType == SystemType.Pipes)
        {
            list = AppState.GetRegionModel().PipeSizes;
        }
        else
        {
            list = AppState.GetRegionModel().GeneralSizes;
        }
        foreach (ProductSelector product in list)
        {
            for (int i = 0; i < product.ParameterNames.Length; i++)
            {
                string text = product.ParameterNames[i];
                string key = product.Tags[i] + "_POSTFIX_" + text;
                if (!dictionary.ContainsKey(key))
                {
                    dictionary.Add(key, new List<string>());
                }
                List<string> list2 = dictionary[key];
                string[] array = (product.ColumnValues[i] as string).Split(new char[]
                {
                    '|'
                });
                for (int j = 0; j < array.Length; j++)
                {
                    if (!list2.Contains(array[j]))
                    {
                        list2.Add(array[j]);
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Builds one ValueEntry for each product tag that MapRegionKeyTwo recognises. Each entry holds
    /// a caption, the distinct split column values, and the distinct selection ids of products that
    /// use that tag. Outside the five region codes MapRegionKeyTwo always returns null, so the map
    /// comes back empty.
    /// </summary>
    internal Dictionary<string, ValueEntry> BuildSystemInfoMap(SystemType systemType)
    {
        Dictionary<string, ValueEntry> dictionary = new Dictionary<string, ValueEntry>();
        List<ProductSelector> list;
        if (systemType == SystemType.Ducts)
        {
            list = AppState.GetRegionModel().DuctSizes;
        }
        else if (systemType == SystemType.Pipes)
        {
            list = AppState.GetRegionModel().PipeSizes;
        }
        else
        {
            list = AppState.GetRegionModel().GeneralSizes;
        }
        foreach (ProductSelector product in list)
        {
            string selectionId = product.SelectionId;
            if (product.ParameterNames != null)
            {
                for (int i = 0; i < product.ParameterNames.Length; i++)
                {
                    string text = product.ParameterNames[i];
                    string key = product.Tags[i];
                    // Caption resolution runs for every parameter, but only the first product to
                    // introduce a tag sets its Caption; later products only add values and ids.
                    // When ResolveRegionValue finds nothing, the product's own parameter name
                    // becomes the caption.
                    string text2 = this.ResolveRegionValue(key);
                    string text3 = ColumnMapper.MapRegionKeyTwo(key);
                    if (string.IsNullOrEmpty(text2))
                    {
                        text2 = text;
                    }
                    if (!string.IsNullOrEmpty(text3))
                    {
                        string key2 = key;
                        if (!dictionary.ContainsKey(key2))
                        {
                            ValueEntry value = new ValueEntry
                            {
                                TemplateName = key,
                                Caption = text2,
                                ColumnNames = new List<string>(),
                                RowValues = new List<string>()
                            };
                            dictionary.Add(key2, value);
                        }
                        List<string> columnNames = dictionary[key2].ColumnNames;
                        string[] array = (product.ColumnValues[i] as string).Split(new char[]
                        {
                            '|'
                        });
                        for (int j = 0; j < array.Length; j++)
                        {
                            if (!columnNames.Contains(array[j]))
                            {
                                columnNames.Add(array[j]);
                            }
                        }
                        // Records which selections carry this tag, each id once. A product with
                        // two recognised tags adds its id to both entries, once per entry.
                        List<string> rowValues = dictionary[key2].RowValues;
                        if (!rowValues.Contains(selectionId))
                        {
                            rowValues.Add(selectionId);
                        }
                    }
                }
            }
        }
        return dictionary;
    }
}
