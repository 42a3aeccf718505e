/*
 * Lists the pipes and ducts of the active Revit document that can carry insulation, works out
 * insulation quantities for them and creates insulation elements in a single transaction.
 * RunCommand loads shared state first: language, template catalog, region, product manager and the
 * document's duct size formatting. It then passes the current selection to one of two listing
 * actions, each of which shows a modal form. Its finally block clears the static document, the
 * catalog and the product manager. The static members (CreateInsulations, CreateSummary,
 * GetElementParameters) therefore rely on _static_doc, which holds a document only while a
 * RunCommand call is running. The insulation listing path is CollectSelection, IsValid,
 * FilterRecords, UpdateResults and then Submit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Mechanical;

using p = Symeza.ParameterHelpers;
using System.Data;
using Autodesk.Revit.DB.Plumbing;
using System.IO;
using MelteTia.Data;

namespace MelteTia
{
    sealed partial class Insulate
    {
        /// <summary>
        /// Per-instance context set at the start of RunCommand. CollectSelection, IsValid, Submit
        /// and the other instance methods that read _doc need RunCommand to have run first.
        /// </summary>
        UIApplication _uiApp;
        Document _doc;

        /// <summary>
        /// Static copy of _doc for members that have no instance. It is assigned at the start of
        /// RunCommand and set to null in its finally block, so it holds a document only while a
        /// command is running, for example while one of its modal forms is open.
        /// </summary>
        static Document _static_doc;
        /// <summary>
        /// Name-keyed caches of insulation types. CreateDuctInsulation and CreatePipeInsulation
        /// fill them lazily and add every type they duplicate. CreateInsulations resets both to
        /// null after each batch, whether it commits or rolls back, so the next batch reads the
        /// types again from the document.
        /// </summary>
        static Dictionary<string, DuctInsulationType> _static_ductInsulationTypes;
        static Dictionary<string, PipeInsulationType> _static_pipeInsulationTypes;

        public Insulate()
        {
        }

        /// <summary>
        /// Runs the product listing flow. RunCommand catches and reports its own exceptions, so
        /// this returns Succeeded even when an error dialog was shown or nothing was listed.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            RunCommand(commandData, ref message, elements, CreateProductListing);
            return Result.Succeeded;
        }

        /// <summary>
        /// Same as Execute, but hands the collected ids to CreateInsulationListing, which
        /// calculates insulation quantities instead of listing products.
        /// </summary>
        internal Result RunAutoAlgorithm(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            RunCommand(commandData, ref message, elements, CreateInsulationListing);
            return Result.Succeeded;
        }

        /// <summary>
        /// The main method of the class.
        /// </summary>
        /// <param name="commandData">ExternalCommandData</param>
        /// <param name="message">Message</param>
        /// <param name="elements">ElementSet</param>
        /// <param name="action">Action to be performed after collecting the selected elements</param>
        internal void RunCommand(ExternalCommandData commandData, ref string message, ElementSet elements, Action<List<ElementId>, bool> action)
        {
            // Any exception from the setup steps or from the action is shown through
            // ExceptionHandler and not rethrown. The finally block still clears the shared state.
            try
            {
                // Set system varibales
                LanguageHelper.SetLanguage(commandData.Application.Application.Language.ToString());
                // Store context info locally
                _uiApp = commandData.Application;
                // ActiveUIDocument must exist, so the command needs an open project document.
                _doc = commandData.Application.ActiveUIDocument.Document;
                // Set before any form opens, so that static helpers called while a form is shown
                // can reach the document.
                _static_doc = _doc;                

                // Read and set settings
                FileAccessHelper.Set_Settings(_doc);

                // Store the current selection in advance
                Selection selection = _uiApp.ActiveUIDocument.Selection;
                // The selection is captured before any dialog runs. A null Selection is treated as
                // an empty list, which makes CollectSelection fall back to every host element.
                List<ElementId> selectedIds = selection == null ? new List<ElementId>() : selection.GetElementIds().ToList();

                // Set module specific settings
                InitTemplate();
                // Order matters: InitTemplate loads the catalog that InitRegion then assigns a
                // region to. InitTemplate and InitLanguage throw when no template or no language
                // is available, and the catch below reports it.
                InitRegion();
                InitLanguage();
                // The product manager lives only for this run; the finally block sets it back to
                // null.
                AppState.SetProductManager(new InsulationProductManager(commandData));

                // Read the duct size formatting of the document
                DuctSettings ductSettings = DuctSettings.GetDuctSettings(_doc);
                // Size separators, prefixes and suffixes are copied into AppState because
                // DuctWidthManager, GetRectangularWidth and GetRoundWidth parse duct size strings
                // with them. They must be set before the action runs.
                AppState.ConnectorSeparator = ductSettings.ConnectorSeparator;
                AppState.RectangularSeparator = ductSettings.RectangularDuctSizeSeparator;
                AppState.RectangularSuffix = ductSettings.RectangularDuctSizeSuffix;
                AppState.OvalSeparator = ductSettings.OvalDuctSizeSeparator;
                AppState.OvalSuffix = ductSettings.OvalDuctSizeSuffix;
                AppState.RoundSuffix = ductSettings.RoundDuctSizeSuffix;
                AppState.RoundPrefix = ductSettings.RoundDuctSizePrefix;

                // Set shared parameter file
                Symeza.ParameterHelpers.SetupSharedParametersForVersion(new Dictionary<String, List<string>>()
                    { 
                        { StringTable.Get(279882312), new List<string>() { StringTable.Get(279882346), StringTable.Get(279882379) } },
                        { StringTable.Get(279882454), new List<string>() { StringTable.Get(279882474), StringTable.Get(279882509) } },
                        { StringTable.Get(279882572), new List<string>() { StringTable.Get(279882592), StringTable.Get(279882627) } }
                    });

                // Colect the types
                Dictionary<string, PipeInsulationType> pipeInsulationTypes = GetPipeInsulationTypes(_doc);
                // These dictionaries are used here only to check that at least one type of each
                // kind exists. Creation later reads the types again into the static caches.
                Dictionary<string, DuctInsulationType> ductInsulationTypes = GetDuctInsulationTypes(_doc);

                // Check if there any types
                if (!pipeInsulationTypes.Any())
                {
                    // Pipe types are checked first, so a document with neither kind shows only the
                    // pipe message. Returning here still runs the finally block.
                    MessageBox.Show(StringTable.Get(279882690) + StringTable.Get(279880756), StringTable.Get(279898053), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (!ductInsulationTypes.Any())
                {
                    MessageBox.Show(StringTable.Get(279880778) + StringTable.Get(279880756), StringTable.Get(279898053), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // showSelect is passed as false, so CollectSelection takes host elements from the
                // whole document rather than from the active view.
                action(selectedIds, false);
            }
            catch (Exception e)
            {
                // The report joins a localized prefix, the exception message, a separator and the
                // stack trace.
                ExceptionHandler.ShowException(StringTable.Get(279880892) + e.Message + StringTable.Get(279898014) + e.StackTrace);
            }
            finally
            {
                // Runs after success, early return or exception. It removes the document, the
                // catalog contents and the product manager, so nothing from this run carries into
                // the next.
                _static_doc = null;
                AppState.GetCatalog().Clear();
                AppState.SetProductManager(null);
            }
        }

        internal void CreateInsulationListing(List<ElementId> selectedIDs, bool showSelect)
        {
            // Recorded before CollectSelection, which can replace selectedIDs by reference with
            // every element id. Only this flag then tells which of the two empty-result messages
            // to show.
            bool wasSelectionMade = selectedIDs.Count > 0;
            List<ElementId> collectedIDs = CollectSelection(ref selectedIDs, showSelect);
            // A null result means CollectSelection has already told the user that nothing was
            // found.
            if (collectedIDs == null) return;

            // Filter elements, there are some cases, when for example pipe fittings and bends are not suporting insulation
            List<ElementId> validCollectedIds = collectedIDs.Where(x => IsValid(x)).ToList();

            // The list is empty when no collected element passed IsValid. The message differs
            // depending on whether the user had selected elements before starting.
            if (validCollectedIds == null || validCollectedIds.Count == 0)
            {
                if (wasSelectionMade)
                {
                    TaskDialog.Show(StringTable.Get(279880867), Localization.GetText(StringTable.Get(279880925), null));
                }
                else
                {
                    TaskDialog.Show(StringTable.Get(279880867), Localization.GetText(StringTable.Get(279880931), null));
                }
                return;
            }

            // The keys define which parameters become table columns. The same dictionary is passed
            // to Submit as the column headers.
            Dictionary<string, string> collectionParameters = AppState.GetProductManager().GetInsulationParameters();
            // Column type overrides for the collected table. Most of these keys are columns that
            // UpdateResults, MultiplyByCount or the summaries later read or write as numbers, so
            // their type must accept those values.
            Dictionary<string, Type> dataTableColTypes = new Dictionary<string, Type>()
            {
                { StringTable.Get(279881014), Type.GetType(StringTable.Get(279880997)) },
                { StringTable.Get(279882064), Type.GetType(StringTable.Get(279880997)) },
                { StringTable.Get(279882090), Type.GetType(StringTable.Get(279880997)) },
                { StringTable.Get(279882141), Type.GetType(StringTable.Get(279880997)) },
                { StringTable.Get(279882163), Type.GetType(StringTable.Get(279881046)) },
                { StringTable.Get(279882178), Type.GetType(StringTable.Get(279881046)) },
                { StringTable.Get(279882196), Type.GetType(StringTable.Get(279880997)) },
                { StringTable.Get(279881082), Type.GetType(StringTable.Get(279880997)) },
                { StringTable.Get(279882144), Type.GetType(StringTable.Get(279880997)) }
            };
            // Recollect values
            DataTable dtElements = FileAccessHelper.CollectDataAsDataTable(_doc, validCollectedIds, collectionParameters, dataTableColTypes, StringTable.Get(279881070));
            // Merging happens before UpdateResults, so quantities are calculated once for each
            // merged row rather than for each element.
            DataTable dtResult = FilterRecords(dtElements);

            // UpdateResults changes dtResult in place; the form receives the updated rows.
            UpdateResults(dtResult);
            
            // Display the results
            Submit(dtResult, collectionParameters, null);
        }

        /// <summary>
        /// Merges the records that share the same values
        /// </summary>
        /// <param name="tbl">DataTable</param>
        /// <returns>DataTable</returns>
        private DataTable FilterRecords(DataTable tbl)
        {
            // Rows that are equal on all thirteen key columns fall into one group. Anonymous types
            // compare their members with Equals, so two DBNull cells count as equal. Because
            // length is part of the key, only pieces of the same length are merged.
            var filteredTbl = tbl.AsEnumerable()
                .GroupBy(row => new {
                    SystemType = row[StringTable.Get(279894118)],
                    Category = row[StringTable.Get(279894814)],
                    Family = row[StringTable.Get(279894565)],
                    FamilyType = row[StringTable.Get(279894614)],
                    Product = row[StringTable.Get(279894648)],
                    Level = row[StringTable.Get(279888925)],
                    Size = row[StringTable.Get(279888907)],
                    Length = row[StringTable.Get(279882064)],
                    SystemName = row[StringTable.Get(279889324)],
                    ElementKind = row[StringTable.Get(279890925)],
                    Angle = row[StringTable.Get(279882062)],
                    InsulationType = row[StringTable.Get(279882109)],
                    Thickness = row[StringTable.Get(279883562)],
                })
                .Select(group => MergeRecords(group, tbl));

            // CopyToDataTable throws InvalidOperationException on an empty sequence. This step
            // therefore needs tbl to hold at least one row.
            return filteredTbl.CopyToDataTable();
        }

        /// <summary>
        /// Builds the summary of pipe and duct insulations
        /// </summary>
        /// <param name="table">DataTable with calculated records</param>
        /// <returns>DataTable</returns>
        internal static DataTable CreateSummary(DataTable table)
        {
            // Builds the product, band and material summaries for pipes and then for ducts. Only
            // the two product tables get a name of their own.
            DataTable pipeProducts = CreateProductSummary(StringTable.Get(279902374), table);
            DataTable pipeBands = CreateBandSummary(StringTable.Get(279902374), table);
            DataTable pipeMaterials = CreateMaterialSummary(StringTable.Get(279902374), table);
            pipeProducts.TableName = StringTable.Get(279881107);

            DataTable ductProducts = CreateProductSummary(StringTable.Get(279902393), table);
            DataTable ductBands = CreateBandSummary(StringTable.Get(279902393), table);
            DataTable ductMaterials = CreateMaterialSummary(StringTable.Get(279902393), table);
            ductProducts.TableName = StringTable.Get(279881145);

            // All six tables come from CreateSummaryTable, so their columns line up by name. Merge
            // with preserveChanges false brings each table's rows into the copy of the pipe
            // products.
            DataTable merged = pipeProducts.Copy();
            merged.Merge(pipeBands, false);
            merged.Merge(pipeMaterials, false);
            merged.Merge(ductProducts, false);
            merged.Merge(ductBands, false);
            merged.Merge(ductMaterials, false);

            // Select applies a filter and sort order to the merged rows. The row count guard keeps
            // CopyToDataTable away from a table with no rows. The result is renamed so callers can
            // identify the summary table.
            DataTable summary = merged.Rows.Count == 0 ? merged : merged.Select(StringTable.Get(279881135), StringTable.Get(279881176)).CopyToDataTable();
            summary.TableName = StringTable.Get(279881215);
            return summary;
        }

        /// <summary>
        /// Shows the calculated rows without a select column. templateRow is passed through
        /// unchanged, and is null from CreateInsulationListing. ShowDialog with the Revit main
        /// window as owner blocks until the form closes, so RunCommand's finally block runs only
        /// afterwards.
        /// </summary>
        private void Submit(DataTable table, Dictionary<string, string> columnHeaders, Dictionary<string, string> templateRow)
        {
            bool showSelectColumn = false;

            WindowWrapper owner = new WindowWrapper(Process.GetCurrentProcess().MainWindowHandle);
            InsulationListForm form = new InsulationListForm(showSelectColumn);
            form.SetDocumentPath(_doc.PathName);
            form.SetColumnHeaders(columnHeaders);
            form.SetTemplate(templateRow);
            form.SetData(table);
            form.SetProjectName(ElementHelper.GetProjectName(_doc));
            form.SetAutoSizeColumnsMode(DataGridViewAutoSizeColumnsMode.AllCells);
            form.Width = 1200;
            form.Height = 600;
            form.ShowDialog(owner);
        }

        /// <summary>
        /// Selects one system type's rows and copies them into a new table before MultiplyByCount
        /// scales them. CopyToDataTable creates new rows, so the caller's table keeps its unscaled
        /// quantities. When nothing matches, an empty table with the summary schema is returned.
        /// </summary>
        private static DataTable CreateProductSummary(string systemType, DataTable table)
        {
            DataTable summary = null;
            string filter = CreateFilter(systemType, string.Empty);
            DataRow[] rows = table.Select(filter);
            DataTable filtered = rows.Length == 0 ? null : rows.CopyToDataTable();
            DataTable summaryTemplate = CreateSummaryTable();
            MultiplyByCount(filtered);

            if (filtered == null)
            {
                return summaryTemplate.Copy();
            }

            // Pipes are grouped by product, type, thickness, nominal size and an element kind
            // reduced to two labels. Rows whose kind equals one specific value keep it, and every
            // other kind shares the second label. Ducts are not split by kind.
            if (systemType == StringTable.Get(279902374))
            {
                DataTable grouped = filtered.AsEnumerable()
                    .GroupBy(row => new
                    {
                        Product = row[StringTable.Get(279894648)],
                        InsulationType = row[StringTable.Get(279882109)],
                        Thickness = row[StringTable.Get(279882090)],
                        NominalSize = row[StringTable.Get(279882141)],
                        ElementKind = row[StringTable.Get(279890925)].ToString() == StringTable.Get(279882123) ? StringTable.Get(279882123) : StringTable.Get(279882119)
                    })
                    .Select(group => CreateSummaryRow(group, systemType, summaryTemplate))
                    .CopyToDataTable();
                // The filter and sort expression applied to the merged summary is also applied to
                // each group table before it is returned.
                summary = grouped.Rows.Count == 0 ? grouped : grouped.Select(StringTable.Get(279881135), StringTable.Get(279881176)).CopyToDataTable();
            }
            else if (systemType == StringTable.Get(279902393))
            {
                DataTable grouped = filtered.AsEnumerable()
                    .GroupBy(row => new
                    {
                        Product = row[StringTable.Get(279894648)],
                        InsulationType = row[StringTable.Get(279882109)],
                        Thickness = row[StringTable.Get(279882090)],
                        NominalSize = row[StringTable.Get(279882141)]
                    })
                    .Select(group => CreateSummaryRow(group, systemType, summaryTemplate))
                    .CopyToDataTable();
                summary = grouped.Rows.Count == 0 ? grouped : grouped.Select(StringTable.Get(279881135), StringTable.Get(279881176)).CopyToDataTable();
            }
            else
            {
                // Any system type other than the two known ones gets an empty table with the
                // summary schema.
                return summaryTemplate.Copy();
            }

            return summary;
        }

        /// <summary>
        /// Band summary: after scaling by count, only rows with a non-zero band count take part,
        /// and they are grouped by product alone. The band column must hold integer text, otherwise
        /// Convert.ToInt32 throws.
        /// </summary>
        private static DataTable CreateBandSummary(string systemType, DataTable table)
        {
            string filter = CreateFilter(systemType, string.Empty);
            DataRow[] rows = table.Select(filter);
            DataTable filtered = rows.Length == 0 ? null : rows.CopyToDataTable();
            DataTable summaryTemplate = CreateSummaryTable();
            MultiplyByCount(filtered);

            if (filtered == null)
            {
                return summaryTemplate.Copy();
            }

            DataRow[] groupedRows = filtered.AsEnumerable()
                .Where(row => Convert.ToInt32(row[StringTable.Get(279882196)].ToString()) != 0)
                .GroupBy(row => new { Product = row[StringTable.Get(279894648)] })
                .Select(group => CreateBandSummaryRow(group, summaryTemplate))
                .ToArray();

            // No groups remain when every row had zero bands. An empty schema table is returned
            // instead of calling CopyToDataTable on nothing.
            if (groupedRows.Count() == 0)
            {
                return summaryTemplate.Copy();
            }

            DataTable grouped = groupedRows.CopyToDataTable();
            if (grouped.Rows.Count != 0)
            {
                return grouped.Select(StringTable.Get(279881135), StringTable.Get(279881176)).CopyToDataTable();
            }
            return grouped;
        }

        /// <summary>
        /// Material summary: every scaled row of the system type is grouped by product only,
        /// whatever its thickness or size. No matching rows gives an empty schema table.
        /// </summary>
        private static DataTable CreateMaterialSummary(string systemType, DataTable table)
        {
            string filter = CreateFilter(systemType, string.Empty);
            DataRow[] rows = table.Select(filter);
            DataTable filtered = rows.Length == 0 ? null : rows.CopyToDataTable();
            DataTable summaryTemplate = CreateSummaryTable();
            MultiplyByCount(filtered);

            DataTable grouped = filtered == null
                ? summaryTemplate.Copy()
                : filtered.AsEnumerable()
                    .GroupBy(row => new { Product = row[StringTable.Get(279894648)] })
                    .Select(group => CreateMaterialSummaryRow(group, summaryTemplate))
                    .CopyToDataTable();

            if (grouped.Rows.Count != 0)
            {
                return grouped.Select(StringTable.Get(279881135), StringTable.Get(279881176)).CopyToDataTable();
            }
            return grouped;
        }

        /// <summary>
        /// Multiplies the quantities of every record by its count
        /// </summary>
        /// <param name="table">DataTable, may be null</param>
        private static void MultiplyByCount(DataTable table)
        {
            // Callers pass null when no rows matched their filter, so the null check lets them
            // call this before testing for null themselves.
            if (table == null)
            {
                return;
            }

            // Quantities are scaled by the row's count. Length is truncated to a whole number on
            // this read.
            for (int r = 0; r < table.Rows.Count; r++)
            {
                DataRow row = table.Rows[r];
                // Every value goes through ToString before conversion. A DBNull cell becomes an
                // empty string and makes Convert throw. Example: count 3, area 0.5 and length
                // 1250.7 give area 1.5 and length 3750 (1250 × 3), because the length is truncated
                // first. Bands 2 become 6.
                int count = Convert.ToInt32(row[StringTable.Get(279882144)].ToString());
                double area = Convert.ToDouble(row[StringTable.Get(279882163)].ToString());
                int length = (int)Convert.ToDouble(row[StringTable.Get(279882064)].ToString());
                double pieceArea = Convert.ToDouble(row[StringTable.Get(279882178)].ToString());
                int bands = Convert.ToInt32(row[StringTable.Get(279882196)].ToString());

                row[StringTable.Get(279882163)] = area * count;
                row[StringTable.Get(279882064)] = length * count;
                row[StringTable.Get(279882178)] = pieceArea * count;
                row[StringTable.Get(279882196)] = bands * count;
            }
        }

        /// <summary>
        /// The column names are the header keys, and each type is looked up under the same key.
        /// GetSummaryColumnHeaders and GetSummaryColumnTypes must therefore keep the same keys.
        /// </summary>
        private static DataTable CreateSummaryTable()
        {
            Dictionary<string, string> columnHeaders = GetSummaryColumnHeaders();
            Dictionary<string, Type> columnTypes = GetSummaryColumnTypes();
            return DataTableHelper.CreateTable(columnHeaders.Keys.ToList().ToArray(), columnTypes);
        }

        /// <summary>
        /// Maps summary column names to display headers. Four of the headers join a localized
        /// label, literal separator text and a localized unit.
        /// </summary>
        internal static Dictionary<string, string> GetSummaryColumnHeaders()
        {
            return new Dictionary<string, string>()
            {
                { StringTable.Get(279882270), Localization.GetText(StringTable.Get(279881267), null) },
                { StringTable.Get(279882249), Localization.GetText(StringTable.Get(279891763), null) },
                { StringTable.Get(279882299), Localization.GetText(StringTable.Get(279881253), null) + StringTable.Get(279881281) + Localization.GetText(StringTable.Get(279898875), null) + StringTable.Get(279881339) },
                { StringTable.Get(279882240), Localization.GetText(StringTable.Get(279881331), null) + StringTable.Get(279881281) + Localization.GetText(StringTable.Get(279898875), null) + StringTable.Get(279881339) },
                { StringTable.Get(279882222), Localization.GetText(StringTable.Get(279881319), null) + StringTable.Get(279881281) + Localization.GetText(StringTable.Get(279881364), null) + StringTable.Get(279881339) },
                { StringTable.Get(279893878), Localization.GetText(StringTable.Get(279881349), null) + StringTable.Get(279881281) + Localization.GetText(StringTable.Get(279881396), null) + StringTable.Get(279881339) },
                { StringTable.Get(279882214), Localization.GetText(StringTable.Get(279881378), null) },
                { StringTable.Get(279881431), Localization.GetText(StringTable.Get(279881422), null) }
            };
        }

        /// <summary>
        /// The types must fit the values that the summary row builders write into each column: two
        /// text columns, then integer and double quantity columns, an integer column and a final
        /// text column.
        /// </summary>
        internal static Dictionary<string, Type> GetSummaryColumnTypes()
        {
            return new Dictionary<string, Type>()
            {
                { StringTable.Get(279882270), typeof(string) },
                { StringTable.Get(279882249), typeof(string) },
                { StringTable.Get(279882299), typeof(int) },
                { StringTable.Get(279882240), typeof(int) },
                { StringTable.Get(279882222), typeof(double) },
                { StringTable.Get(279893878), typeof(double) },
                { StringTable.Get(279882214), typeof(int) },
                { StringTable.Get(279881431), typeof(string) }
            };
        }

        /// <summary>
        /// Builds a DataTable.Select expression from a format string holding the system type. If
        /// values is given, each comma-separated part is formatted and the parts are joined into an
        /// extra clause. Every call in this file passes string.Empty, so only the system type
        /// condition is used.
        /// </summary>
        private static string CreateFilter(string systemType, string values)
        {
            string filter = string.Format(StringTable.Get(279881462), systemType);
            if (!string.IsNullOrEmpty(values))
            {
                string valueFormat = StringTable.Get(279881500);
                string[] valueParts = values.Split(new char[] { ',' });
                for (int i = 0; i < valueParts.Length; i++)
                {
                    valueParts[i] = string.Format(valueFormat, valueParts[i]);
                }
                filter = filter + StringTable.Get(279881476) + string.Join(StringTable.Get(279881523), valueParts) + StringTable.Get(279881516);
            }
            return filter;
        }

        /// <summary>
        /// Calculates the insulation quantities of every collected record
        /// </summary>
        /// <param name="dtCollResult">DataTable with collected records</param>
        internal void UpdateResults(DataTable dtCollResult)
        {
            // For each row, this works out the material width around the element, the area, the
            // length in whole-metre pieces and the band count, and writes them back into the same
            // row.
            for (int r = 0; r < dtCollResult.Rows.Count; r++)
            {
                DataRow row = dtCollResult.Rows[r];

                // Only pipe and duct rows get a material width. Any other system type keeps
                // materiaQty at 0, which makes the area, piece length and band values 0.
                Data.Product.SystemType prodSystemType = ProductManager.GetSystemType(row);

                string typeCode = row[StringTable.Get(279882109)].ToString();
                string thickness = row[StringTable.Get(279883562)].ToString();
                string length = row[StringTable.Get(279882064)].ToString();

                ProductManager.GetProductProductNumber(row);
                ProductManager.GetProductCategory(row);

                // Setting data
                double materiaQty = 0;

                // Pipes take their width from the nominal size encoded in the type code. Ducts
                // take it from the size text of their connectors.
                if (prodSystemType == Data.Product.SystemType.Pipes)
                {
                    materiaQty = PipeLengthManager(row, typeCode, materiaQty);
                }
                else if (prodSystemType == Data.Product.SystemType.Ducts)
                {
                    materiaQty = DuctWidthManager(row, typeCode, materiaQty);
                }

                // Calculation
                double _length = Convert.ToDouble(length);
                double _materiaQty = materiaQty;
                // Example: length 2300 and width 339.3 give ceiling(2.3) = 3 pieces. _mtrLngth is
                // then 1017.9, stored as 1.02. The area is 2.3 × 339.3 / 1000 = 0.78039, stored as
                // 0.7804. The bands are round(0.78039 × 9) = 7. A length of 0 gives 0 pieces and a
                // stored piece length of 0.
                int _mpEqualToOneMetrePiece = (int)Math.Ceiling(_length / 1000);
                double _mtrLngth = _mpEqualToOneMetrePiece * _materiaQty;

                // Bands are counted only for type codes that contain one of three markers. Every
                // other type gets 0 bands.
                bool isRoundAluminium = typeCode.Contains(StringTable.Get(279881508)) || typeCode.Contains(StringTable.Get(279881553)) || typeCode.Contains(StringTable.Get(279881538));
                double areaM2PerOneM = ((_length / 1000) * _materiaQty) / 1000;
                int lengthOfBlendInMetres = 9;
                int areaM2PerOneM_LengthOfBlendInMetres = (int)Math.Round(areaM2PerOneM * lengthOfBlendInMetres);

                // Removes the non-numeric part reported by GetNonNumericPart so that
                // Convert.ToInt16 sees only the number. A decimal or out-of-range thickness
                // throws, and RunCommand's catch reports it.
                string unit = ProductManager.GetNonNumericPart(thickness).Trim();
                if (!string.IsNullOrEmpty(unit)) { thickness = thickness.Replace(unit, string.Empty).Trim(); }

                row[StringTable.Get(279882090)] = Convert.ToInt16(thickness);
                row[StringTable.Get(279881082)] = (int)Math.Round(materiaQty);
                row[StringTable.Get(279882163)] = Math.Round(areaM2PerOneM, 4);
                row[StringTable.Get(279882178)] = _mpEqualToOneMetrePiece != 0 ? Math.Round(_mtrLngth / 1000, 2) : 0;
                row[StringTable.Get(279882196)] = isRoundAluminium && (areaM2PerOneM_LengthOfBlendInMetres != 0) ? areaM2PerOneM_LengthOfBlendInMetres : 0;
            }
        }

        /// <summary>
        /// Returns materialLength unchanged (0 from UpdateResults) unless the type code contains
        /// the size marker. The text after the first '=' is taken as the nominal size, and the
        /// pipe's nominal size column is overwritten with it. Both the size and the thickness must
        /// parse as integers once their units are stripped.
        /// </summary>
        private static double PipeLengthManager(DataRow row, string combodinedCode, double materialLength)
        {
            if (combodinedCode.Contains(StringTable.Get(279888521)))
            {
                string[] codeSplitted = combodinedCode.Split(new char[] { '=' });
                string item = codeSplitted[1];
                string _item = ProductManager.GetNonNumericPart(item).Trim();
                if (!string.IsNullOrEmpty(_item)) { item = item.Replace(_item, string.Empty).Trim(); }

                int nominalPipeStr = Convert.ToInt32(item);
                row[StringTable.Get(279882141)] = nominalPipeStr;
                string thicknessStr = row[StringTable.Get(279883562)].ToString();
                _item = ProductManager.GetNonNumericPart(thicknessStr).Trim();
                if (!string.IsNullOrEmpty(_item)) { thicknessStr = thicknessStr.Replace(_item, string.Empty).Trim(); }

                int _thicknessStr = Convert.ToInt32(thicknessStr);
                // oD includes both wall thicknesses. For example, nominal 50 and thickness 20 give
                // 90 × π = 282.7, then × 1.2 = 339.3.
                int oD = nominalPipeStr + (_thicknessStr * 2);
                // The same 1.2 factor is applied to round ducts in GetRoundWidth.
                double YEARSOF = 1.2;
                materialLength = oD * Math.PI;
                materialLength = materialLength * YEARSOF;
            }

            return materialLength;
        }

        /// <summary>
        /// Splits the duct size text into one part per connector with the document's connector
        /// separator. Each part adds to the largest circumference found for its shape. The result
        /// is the largest of the three maxima and the incoming value. Example with thickness 50: a
        /// part "400x200" (if x is the rectangular separator) gives 1840, a round part of 300 gives
        /// 1507.96, and the method returns 1840.
        /// </summary>
        private double DuctWidthManager(DataRow row, string combodinedCode, double materialLength)
        {
            string thicknessStr = row[StringTable.Get(279883562)].ToString();
            string _item = ProductManager.GetNonNumericPart(thicknessStr).Trim();

            if (!string.IsNullOrEmpty(_item)) { thicknessStr = thicknessStr.Replace(_item, string.Empty).Trim(); }

            // Thickness must be an integer once its unit is removed. A parse failure here is not
            // caught in this method and ends the whole listing.
            int _thicknessStr = Convert.ToInt32(thicknessStr);

            string dimensions = row[StringTable.Get(279888907)].ToString();
            string[] dimensionsArry = new string[] { AppState.ConnectorSeparator };
            // RemoveEmptyEntries drops empty parts, such as those between two separators in a row.
            string[] dSplit = dimensions.Split(dimensionsArry, StringSplitOptions.RemoveEmptyEntries);

            double widthCircle4Rect = 0;
            double widthCircle4RoundAlum = 0;
            double widthCircle4Oval = 0;

            // Get circumferences
            for (int i = 0; i < dSplit.Length; i++)
            {
                string componentSize = dSplit[i];
                GetDuctWidthByCalc(ref widthCircle4Rect, ref widthCircle4RoundAlum, ref widthCircle4Oval, componentSize, _thicknessStr);
            }

            materialLength = Math.Max(materialLength, widthCircle4RoundAlum); // Round duct formula
            materialLength = Math.Max(materialLength, widthCircle4Rect); // Rect duct formula
            materialLength = Math.Max(materialLength, widthCircle4Oval); // Oval duct formula
            return materialLength;
        }

        /// <summary>
        /// Parts containing the rectangular separator are checked first, so a part that also
        /// contains the oval separator still goes to GetRectangularWidth. That method decides
        /// between oval and rectangle itself. Parse errors are swallowed, and the part then adds
        /// nothing to the maxima.
        /// </summary>
        private void GetDuctWidthByCalc(ref double widthRect, ref double widthRound, ref double widthOval, string componentSize, int thickness)
        {
            try
            {
                if (componentSize.Contains(AppState.RectangularSeparator))
                {
                    GetRectangularWidth(ref widthRect, componentSize, thickness);
                }
                else if (componentSize.Contains(AppState.OvalSeparator))
                {
                    GetRectangularWidth(ref widthOval, componentSize, thickness);
                }
                else
                {
                    GetRoundWidth(ref widthRound, componentSize, thickness);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes the round suffix and prefix, adds both insulation layers to the diameter and
        /// multiplies the circumference by 1.2. Example: size 300 and thickness 50 give 400 × π ×
        /// 1.2 = 1507.96. An empty prefix or suffix matches and removes nothing. A size that fails
        /// to parse leaves width unchanged.
        /// </summary>
        private void GetRoundWidth(ref double width, string componentSize, int thickness)
        {
            try
            {
                string size = componentSize;
                string suffix = AppState.RoundSuffix;
                string prefix = AppState.RoundPrefix;
                if (size.EndsWith(suffix))
                {
                    size = size.Substring(0, componentSize.Length - suffix.Length);
                }
                if (size.StartsWith(prefix))
                {
                    size = size.Substring(prefix.Length);
                }

                double diameter = ProductManager.ParseDouble(size) + 2 * thickness;
                double factor = 1.2;
                double circumference = diameter * Math.PI * factor;
                width = Math.Max(width, circumference);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works for both rectangular and oval parts; isOval decides which separator, suffix and
        /// formula apply. A part without two sides throws IndexOutOfRangeException, which is caught
        /// and leaves width unchanged.
        /// </summary>
        private void GetRectangularWidth(ref double width, string componentSize, int thickness)
        {
            try
            {
                bool isOval = componentSize.Contains(AppState.OvalSeparator);
                string separator = isOval ? AppState.OvalSeparator : AppState.RectangularSeparator;
                string suffix = isOval ? AppState.OvalSuffix : AppState.RectangularSuffix;
                // Replace removes every occurrence of the suffix, not only a trailing one.
                componentSize = string.IsNullOrEmpty(suffix) ? componentSize : componentSize.Replace(suffix, string.Empty);
                string[] sides = componentSize.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);

                double sideA = ProductManager.ParseDouble(sides[0]);
                double sideB = ProductManager.ParseDouble(sides[1]);
                // Perimeter of the outer rectangle: the sides grow by 2 × thickness each, which
                // gives 2(a + b) + 8t. Example: 400 × 200 with thickness 50 gives 1600, and × 1.15
                // gives 1840.
                double circumference = 2d * (sideA + sideB) + 8 * thickness;
                if (isOval)
                {
                    double minorRadius = Math.Min(sideA, sideB) / 2d + thickness;
                    double majorRadius = Math.Max(sideA, sideB) / 2d + thickness;
                    // Ellipse perimeter approximation 2π√((r1² + r2²) / 2) using radii that
                    // include the insulation. Example: 400 × 200 with thickness 50 gives radii 150
                    // and 250, so 2π × 206.155 = 1295.31, and × 1.15 gives 1489.61.
                    circumference = 2 * Math.PI * Math.Sqrt((minorRadius * minorRadius + majorRadius * majorRadius) / 2d);
                }

                double factor = 1.15;
                circumference = Math.Round(circumference * factor, 4);
                width = Math.Max(width, circumference);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same flow as Execute, without a result value.
        /// </summary>
        internal void RunProductListing(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            RunCommand(commandData, ref message, elements, CreateProductListing);
        }

        /// <summary>
        /// Prefers the template file named in the document settings if it exists under the base
        /// folder. Otherwise it takes the first configured template and throws when there is none.
        /// The chosen file name is stored back, so the next run uses the same template.
        /// </summary>
        internal static void InitTemplate()
        {
            string templateName = DocumentSettings.GetTemplateName();
            string templatePath = null;
            if (!string.IsNullOrEmpty(templateName))
            {
                templatePath = Path.Combine(AppState.BaseFolder, StringTable.Get(279893353), templateName);
                if (!File.Exists(templatePath))
                {
                    templatePath = null;
                }
            }

            if (string.IsNullOrEmpty(templatePath))
            {
                List<string> templates = AppState.GetConfigurationLoader().GetTemplateFiles();
                if (templates.Count == 0)
                {
                    throw new Exception(StringTable.Get(279881598));
                }
                templatePath = templates[0];
            }

            AppState.GetCatalog().Load(templatePath);
            DocumentSettings.SetTemplateName(Path.GetFileName(templatePath));
        }

        /// <summary>
        /// Applies the region only when the document settings name one that exists in the
        /// configuration. Otherwise AppState keeps whatever region it already held. ToDictionary
        /// throws if two configured regions share a name.
        /// </summary>
        internal static void InitRegion()
        {
            string regionName = DocumentSettings.GetRegionName();
            if (!string.IsNullOrEmpty(regionName))
            {
                Dictionary<string, RegionConfiguration> regions = AppState.GetConfigurationLoader().GetRegions(AppState.GetConfiguration()).ToDictionary(x => x.Name);
                if (regions.ContainsKey(regionName))
                {
                    AppState.SetRegion(regions[regionName]);
                    AppState.GetCatalog().Region = AppState.GetRegion();
                }
            }
        }

        /// <summary>
        /// Uses the document's stored language. If none is stored, it tries the default language,
        /// then a fixed fallback, then the first configured language, and throws when none is
        /// configured. Only a language chosen this way is written back to the document settings.
        /// </summary>
        internal static void InitLanguage()
        {
            AppState.SetLanguage(DocumentSettings.GetLanguage());
            if (string.IsNullOrEmpty(AppState.GetLanguage()))
            {
                List<string> languages = ConfigurationHelper.GetLanguages(AppState.GetConfiguration());
                if (languages.Contains(Localization.DefaultLanguage))
                {
                    AppState.SetLanguage(Localization.DefaultLanguage);
                }
                else if (languages.Contains(StringTable.Get(279882228)))
                {
                    AppState.SetLanguage(StringTable.Get(279882228));
                }
                else if (languages.Count > 0)
                {
                    AppState.SetLanguage(languages[0]);
                }
                else
                {
                    throw new Exception(StringTable.Get(279881608));
                }
                DocumentSettings.SetLanguage(AppState.GetLanguage());
            }
        }

        /// <summary>
        /// Unlike CreateInsulationListing, this does no IsValid filtering. It lists every collected
        /// host and insulation element after PrepareListing has adjusted the table.
        /// </summary>
        private void CreateProductListing(List<ElementId> selectedIDs, bool showSelect)
        {
            List<ElementId> collectedIDs = CollectSelection(ref selectedIDs, showSelect);
            if (collectedIDs == null) return;

            Dictionary<string, string> collectionParameters = AppState.GetProductManager().GetCollectionParameters();
            Dictionary<string, Type> dataTableColTypes = new Dictionary<string, Type>()
            {
                { StringTable.Get(279881685), Type.GetType(StringTable.Get(279881236)) },
                { StringTable.Get(279881014), Type.GetType(StringTable.Get(279880997)) },
                { StringTable.Get(279888990), Type.GetType(StringTable.Get(279880997)) },
                { StringTable.Get(279888971), Type.GetType(StringTable.Get(279880997)) }
            };
            DataTable dtElements = FileAccessHelper.CollectDataAsDataTable(_doc, collectedIDs, collectionParameters, dataTableColTypes, StringTable.Get(279881070));
            InsulationProductManager.PrepareListing(dtElements);
            ShowResults(collectedIDs, dtElements, collectionParameters);
        }

        /// <summary>
        /// With showSelect set, the candidates are limited to elements visible in the active view;
        /// otherwise every host element in the document counts. An empty selection is replaced by
        /// all candidates. Hosts and insulation elements found in the selection come first; if none
        /// are found, the method retries with all candidates. selectedIds is updated by reference
        /// so the caller sees the list that was actually used. It returns null after showing a
        /// message when nothing is found.
        /// </summary>
        private List<ElementId> CollectSelection(ref List<ElementId> selectedIds, bool showSelect)
        {
            List<ElementId> allIds = null;
            if (showSelect)
            {
                FilteredElementCollector collector = new FilteredElementCollector(_doc, _doc.ActiveView.Id);
                allIds = ElementHelper.GetHostElements(_doc, collector.ToElementIds());
            }
            else
            {
                allIds = ElementHelper.GetHostElements(_doc);
            }

            List<ElementId> hostIds = ElementHelper.GetHostElements(_doc, allIds);
            // The host elements are cached before any data is collected, presumably for later
            // lookups by CollectDataAsDataTable.
            FileAccessHelper.CacheElements(_doc, hostIds);

            if (selectedIds.Count == 0)
            {
                selectedIds = allIds;
            }

            List<ElementId> collectedIds = new List<ElementId>();
            List<ElementId> selectedHosts = ElementHelper.GetHostElements(_doc, selectedIds);
            List<ElementId> selectedInsulations = ElementHelper.GetInsulationElements(_doc, selectedIds);
            collectedIds.AddRange(selectedHosts);
            collectedIds.AddRange(selectedInsulations);
            if (collectedIds.Count != 0)
            {
                return collectedIds;
            }

            // Nothing usable was selected, fall back to all elements
            selectedIds = allIds;
            List<ElementId> allHosts = ElementHelper.GetHostElements(_doc, selectedIds);
            List<ElementId> allInsulations = ElementHelper.GetInsulationElements(_doc, selectedIds);
            collectedIds.AddRange(allHosts);
            collectedIds.AddRange(allInsulations);
            if (collectedIds.Count != 0)
            {
                return collectedIds;
            }

            MessageBox.Show(StringTable.Get(279881666));
            return null;
        }

        /// <summary>
        /// Adds the select column and then picks a form from the configured GUI mode. The list form
        /// is used for one mode and for four others. The table form is used for one further mode.
        /// Any other mode shows no form. The method returns true in every case.
        /// </summary>
        private bool ShowResults(List<ElementId> elementIds, DataTable table, Dictionary<string, string> columnHeaders)
        {
            if (table != null)
            {
                AddSelectColumn(table, columnHeaders);
            }

            WindowWrapper owner = new WindowWrapper(Process.GetCurrentProcess().MainWindowHandle);
            string guiMode = AppState.GetConfiguration().RegionGUIMode;
            // The first comparison decides alone. The later four count only when the mode is not
            // the table-form mode.
            bool useListForm = guiMode == StringTable.Get(279895693)
                || (guiMode != StringTable.Get(279893673)
                    && (guiMode == StringTable.Get(279895835)
                        || guiMode == StringTable.Get(279896059)
                        || guiMode == StringTable.Get(279896009)
                        || guiMode == StringTable.Get(279894363)));

            if (useListForm)
            {
                ProductListForm form = new ProductListForm();
                form.SetColumnHeaders(columnHeaders);
                form.SetData(table);
                form.SetProjectName(ElementHelper.GetProjectName(_doc));
                form.SetAutoSizeColumnsMode(DataGridViewAutoSizeColumnsMode.AllCells);
                form.Width = 1200;
                form.Height = 600;
                form.ShowDialog(owner);
            }
            else if (guiMode == StringTable.Get(279893673))
            {
                ProductTableForm form = new ProductTableForm();
                form.SetColumnHeaders(columnHeaders);
                form.SetData(table);
                form.SetProjectName(ElementHelper.GetProjectName(_doc));
                form.SetAutoSizeColumnsMode(DataGridViewAutoSizeColumnsMode.AllCells);
                form.Width = 1200;
                form.Height = 600;
                form.ShowDialog(owner);
            }
            return true;
        }

        /// <summary>
        /// The select column is inserted at position 0 and its header added only when missing, so a
        /// repeated call changes nothing. columnHeaders is the caller's own dictionary, so the
        /// added header stays in it.
        /// </summary>
        private static void AddSelectColumn(DataTable table, Dictionary<string, string> columnHeaders)
        {
            if (table != null && !table.Columns.Contains(StringTable.Get(279881243)))
            {
                table.Columns.Add(StringTable.Get(279881243), Type.GetType(StringTable.Get(279881236))).SetOrdinal(0);
            }
            if (columnHeaders != null && !columnHeaders.ContainsKey(StringTable.Get(279881243)))
            {
                columnHeaders.Add(StringTable.Get(279881243), StringTable.Get(279881275));
            }
        }

        /// <summary>
        /// Creates the insulations of the given records in one transaction
        /// </summary>
        /// <param name="rows">Records to insulate</param>
        /// <param name="overwrite">Also insulate elements that are already insulated</param>
        /// <param name="doc">Document, the document of the running command when null</param>
        /// <param name="owner">Owner of the progress window</param>
        internal static void CreateInsulations(DataRow[] rows, bool overwrite, Document doc, System.Windows.Forms.Form owner)
        {
            // Falls back to the command's document, which is non-null only while RunCommand is
            // running.
            if (doc == null)
            {
                doc = _static_doc;
            }

            string insulatedPrefix = Localization.GetText(StringTable.Get(279879702), null);
            int count = rows.Length;
            string progressMessage = Localization.GetText(StringTable.Get(279879687), null);
            // The placeholder in the localized progress text is replaced with the number of rows.
            progressMessage = progressMessage.Replace(StringTable.Get(279879717), count.ToString());

            // All rows are handled in one transaction, so an exception undoes every insulation and
            // duplicated type created in this batch. The progress bar advances for every row,
            // including skipped ones.
            using (ProgressDialog progress = new ProgressDialog(Localization.GetText(StringTable.Get(279879775), null), progressMessage, count, owner))
            using (Transaction transaction = new Transaction(doc, StringTable.Get(279904234)))
            {
                try
                {
                    transaction.Start();
                    foreach (DataRow row in rows)
                    {
                        progress.Step();
                        string systemType = row[StringTable.Get(279894118)].ToString();
                        string elementId = row[StringTable.Get(279879806)].ToString();
                        string typeName = row[StringTable.Get(279882109)].ToString();

                        // Rows whose type name starts with a localized marker get no insulation.
                        // Rows already marked as insulated are skipped unless overwrite is set.
                        if (typeName.StartsWith(Localization.GetText(StringTable.Get(279901376), null)))
                        {
                            continue;
                        }
                        if (row[StringTable.Get(279879784)].ToString().StartsWith(insulatedPrefix) && !overwrite)
                        {
                            continue;
                        }

                        // The localized unit text is removed so that the creators can read the
                        // thickness with int.Parse. A decimal thickness makes int.Parse throw and
                        // rolls back the batch.
                        string thickness = row[StringTable.Get(279883562)].ToString().Replace(Localization.GetText(StringTable.Get(279898875), null), string.Empty).Trim();
                        ElementId hostId = new ElementId(int.Parse(elementId));
                        Element insulation = null;
                        if (systemType == StringTable.Get(279902374))
                        {
                            // Rows of any other system type create nothing and leave insulation as
                            // null.
                            insulation = CreatePipeInsulation(doc, hostId, typeName, thickness, transaction);
                        }
                        else if (systemType == StringTable.Get(279902393))
                        {
                            insulation = CreateDuctInsulation(doc, hostId, typeName, thickness, transaction);
                        }

                        // In one GUI mode, a non-empty value from an extra column is also written
                        // to a parameter of the new insulation, within the same transaction.
                        if (AppState.GetConfiguration().RegionGUIMode == StringTable.Get(279896059))
                        {
                            string value = row[StringTable.Get(279896050)].ToString();
                            if (!string.IsNullOrEmpty(value))
                            {
                                BuiltInCategory[] categories = new BuiltInCategory[] { BuiltInCategory.OST_DuctInsulations, BuiltInCategory.OST_PipeInsulations };
                                AppState.GetProductManager().SetParameterValue(insulation, StringTable.Get(279879833), value, categories, transaction);
                            }
                        }
                    }

                    // The caches are cleared on commit and on rollback alike. After a rollback
                    // they would otherwise keep types that the undone transaction had duplicated.
                    _static_pipeInsulationTypes = null;
                    _static_ductInsulationTypes = null;
                    transaction.Commit();
                }
                catch (Exception)
                {
                    _static_pipeInsulationTypes = null;
                    _static_ductInsulationTypes = null;
                    transaction.RollBack();
                    // The original exception is rethrown to the caller after the rollback.
                    throw;
                }
            }
        }

        /// <summary>
        /// Reuses the duct insulation type that has this name if there is one. Otherwise it
        /// duplicates a source type: one of two preferred names, else the first type found. It then
        /// fills in the descriptions, finds or creates the material, assigns it and caches the new
        /// type. It returns null when the document has no duct insulation types at all.
        /// </summary>
        private static DuctInsulation CreateDuctInsulation(Document doc, ElementId hostId, string typeName, string thicknessStr, Transaction transaction)
        {
            if (_static_ductInsulationTypes == null)
            {
                _static_ductInsulationTypes = GetDuctInsulationTypes(doc);
            }

            DuctInsulationType insulationType = null;
            if (_static_ductInsulationTypes.ContainsKey(typeName))
            {
                insulationType = _static_ductInsulationTypes[typeName];
            }
            else
            {
                DuctInsulationType sourceType = null;
                if (_static_ductInsulationTypes.ContainsKey(StringTable.Get(279879827)))
                {
                    sourceType = _static_ductInsulationTypes[StringTable.Get(279879827)];
                }
                else if (_static_ductInsulationTypes.ContainsKey(StringTable.Get(279879809)))
                {
                    sourceType = _static_ductInsulationTypes[StringTable.Get(279879809)];
                }
                else if (_static_ductInsulationTypes.Count > 0)
                {
                    sourceType = _static_ductInsulationTypes.Values.First();
                }

                if (sourceType == null)
                {
                    return null;
                }

                insulationType = ElementHelper.DuplicateType(doc, sourceType, typeName, transaction);
                string productName = typeName;
                SetTypeDescriptions(insulationType, productName);

                Dictionary<string, Autodesk.Revit.DB.Material> materials = GetMaterials(doc);
                Autodesk.Revit.DB.Material material = null;
                // Duct products are looked up in the catalog by the full type name. A name missing
                // from the catalog throws KeyNotFoundException, which rolls back the batch in
                // CreateInsulations.
                string materialName = AppState.GetCatalog().GetDuctProducts()[productName].MaterialName;
                if (materials.ContainsKey(materialName))
                {
                    material = materials[materialName];
                }
                else
                {
                    Color color = GetMaterialColor(materialName);
                    material = ElementHelper.CreateMaterial(doc, materialName, color, transaction);
                }

                string producer = AppState.GetCatalog().GetDuctProducts()[productName].Producer;
                SetMaterialDescriptions(material, producer);
                // The material has been found or created above, so its id exists before it is
                // written to the type.
                insulationType.get_Parameter((BuiltInParameter)(-1002107)).Set(material.Id);
                _static_ductInsulationTypes.Add(typeName, insulationType);
            }

            Element host = doc.GetElement(hostId);
            // The thickness must be an integer string. The new element is built by
            // ElementHelper.CreateInsulation on the host looked up by id.
            int thickness = int.Parse(thicknessStr);
            return ElementHelper.CreateInsulation(host, insulationType, thickness, true);
        }

        /// <summary>
        /// The runtime type of insulationType decides whether the pipe or the duct catalog is used.
        /// The first three parameters take description text when the key is present. The last two
        /// have no key and always receive the product name and the producer.
        /// </summary>
        private static void SetTypeDescriptions(ElementType insulationType, string productName)
        {
            Data.Product product = insulationType is PipeInsulationType
                ? AppState.GetCatalog().GetPipeProducts()[productName]
                : AppState.GetCatalog().GetDuctProducts()[productName];
            Dictionary<string, Data.Description> descriptions = GetDescriptions(product.Descriptions);

            SetParameter(insulationType, descriptions, (BuiltInParameter)(-1010103), StringTable.Get(279879848), null);
            SetParameter(insulationType, descriptions, (BuiltInParameter)(-1010105), StringTable.Get(279879898), null);
            SetParameter(insulationType, descriptions, (BuiltInParameter)(-1010104), StringTable.Get(279879883), product.URL);
            SetParameter(insulationType, descriptions, (BuiltInParameter)(-1010109), null, productName);
            SetParameter(insulationType, descriptions, (BuiltInParameter)(-1010108), null, product.Producer);
        }

        /// <summary>
        /// Descriptions come from the configured material entry whose name matches the material.
        /// That name must exist in the configuration, and duplicate configured names make
        /// ToDictionary throw.
        /// </summary>
        private static void SetMaterialDescriptions(Autodesk.Revit.DB.Material material, string producer)
        {
            string materialName = material.Name;
            Dictionary<string, Data.Description> descriptions = GetDescriptions(AppState.GetConfiguration().Materials.ToDictionary(x => x.MaterialName)[materialName].Descriptions);

            SetParameter(material, descriptions, (BuiltInParameter)(-1010103), StringTable.Get(279879848), null);
            SetParameter(material, descriptions, (BuiltInParameter)(-1010104), StringTable.Get(279879883), null);
            SetParameter(material, descriptions, (BuiltInParameter)(-1010108), null, producer);
        }

        /// <summary>
        /// A null default becomes an empty string. A matching description overrides the default, so
        /// the parameter is always set to some string.
        /// </summary>
        private static void SetParameter(Element element, Dictionary<string, Data.Description> descriptions, BuiltInParameter parameter, string descriptionKey, string defaultValue)
        {
            string value = defaultValue == null ? string.Empty : defaultValue;
            if (descriptionKey != null && descriptions.ContainsKey(descriptionKey))
            {
                value = descriptions[descriptionKey].Text;
            }
            element.get_Parameter(parameter).Set(value);
        }

        /// <summary>
        /// The configured colour string is split on spaces. When the first token, ignoring case, is
        /// the expected marker, the next three tokens become red, green and blue bytes. Any other
        /// form returns null, and that null is what CreateMaterial receives. A component above 255
        /// makes Convert.ToByte throw.
        /// </summary>
        private static Color GetMaterialColor(string materialName)
        {
            Color color = null;
            string[] colorParts = AppState.GetConfiguration().Materials.ToDictionary(x => x.MaterialName)[materialName].ColorStr.Split(new char[] { ' ' });
            if (colorParts[0].ToUpper().Equals(StringTable.Get(279879876)))
            {
                byte red = Convert.ToByte(colorParts[1]);
                byte green = Convert.ToByte(colorParts[2]);
                byte blue = Convert.ToByte(colorParts[3]);
                color = new Color(red, green, blue);
            }
            return color;
        }

        /// <summary>
        /// Works like CreateDuctInsulation, except that the catalog product name is the part of the
        /// type name before a localized text joined with the size marker. If that text is missing
        /// or at index 0, the whole name is used.
        /// </summary>
        private static PipeInsulation CreatePipeInsulation(Document doc, ElementId hostId, string typeName, string thicknessStr, Transaction transaction)
        {
            if (_static_pipeInsulationTypes == null)
            {
                _static_pipeInsulationTypes = GetPipeInsulationTypes(doc);
            }

            PipeInsulationType insulationType = null;
            if (_static_pipeInsulationTypes.ContainsKey(typeName))
            {
                insulationType = _static_pipeInsulationTypes[typeName];
            }
            else
            {
                PipeInsulationType sourceType = null;
                if (_static_pipeInsulationTypes.ContainsKey(StringTable.Get(279879827)))
                {
                    sourceType = _static_pipeInsulationTypes[StringTable.Get(279879827)];
                }
                else if (_static_pipeInsulationTypes.ContainsKey(StringTable.Get(279879809)))
                {
                    sourceType = _static_pipeInsulationTypes[StringTable.Get(279879809)];
                }
                else if (_static_pipeInsulationTypes.Count > 0)
                {
                    sourceType = _static_pipeInsulationTypes.Values.First();
                }

                if (sourceType == null)
                {
                    return null;
                }

                insulationType = ElementHelper.DuplicateType(doc, sourceType, typeName, transaction);
                // sizeIndex > 0 rather than >= 0: a match at the very start would leave an empty
                // product name, so the full name is kept instead.
                int sizeIndex = typeName.IndexOf(string.Concat(Localization.GetText(StringTable.Get(279902407), null), StringTable.Get(279888521)));
                string productName = sizeIndex > 0 ? typeName.Substring(0, sizeIndex).Trim() : typeName;
                SetTypeDescriptions(insulationType, productName);

                string materialName = AppState.GetCatalog().GetPipeProducts()[productName].MaterialName;
                Autodesk.Revit.DB.Material material = null;
                Dictionary<string, Autodesk.Revit.DB.Material> materials = GetMaterials(doc);
                if (materials.ContainsKey(materialName))
                {
                    material = materials[materialName];
                }
                else
                {
                    Color color = GetMaterialColor(materialName);
                    material = ElementHelper.CreateMaterial(doc, materialName, color, transaction);
                }

                string producer = AppState.GetCatalog().GetPipeProducts()[productName].Producer;
                SetMaterialDescriptions(material, producer);
                insulationType.get_Parameter((BuiltInParameter)(-1002107)).Set(material.Id);
                _static_pipeInsulationTypes.Add(typeName, insulationType);
            }

            Element host = doc.GetElement(hostId);
            int thickness = int.Parse(thicknessStr);
            return ElementHelper.CreateInsulation(host, insulationType, thickness, true);
        }

        /// <summary>
        /// Returns the descriptions in the current language, keyed by field name. If there are
        /// none, it uses those of a fixed fallback language, and an empty dictionary if that has
        /// none either. Duplicate field names within one language make ToDictionary throw.
        /// </summary>
        private static Dictionary<string, Data.Description> GetDescriptions(Data.Description[] descriptions)
        {
            Dictionary<string, Data.Description> result = descriptions.Where(x => x.Language == AppState.GetLanguage()).ToDictionary(x => x.FieldName);
            if (result.Count == 0)
            {
                result = descriptions.Where(x => x.Language == StringTable.Get(279882228)).ToDictionary(x => x.FieldName);
            }
            return result;
        }

        /// <summary>
        /// Indexing rather than Add means a later type with the same name replaces an earlier one
        /// instead of throwing. GetDuctInsulationTypes and GetMaterials use the same approach.
        /// </summary>
        private static Dictionary<string, PipeInsulationType> GetPipeInsulationTypes(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc).OfClass(typeof(PipeInsulationType));
            Dictionary<string, PipeInsulationType> insulationTypes = new Dictionary<string, PipeInsulationType>();
            foreach (PipeInsulationType insulationType in collector)
            {
                insulationTypes[insulationType.Name] = insulationType;
            }
            return insulationTypes;
        }

        private static Dictionary<string, DuctInsulationType> GetDuctInsulationTypes(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc).OfClass(typeof(DuctInsulationType));
            Dictionary<string, DuctInsulationType> insulationTypes = new Dictionary<string, DuctInsulationType>();
            foreach (DuctInsulationType insulationType in collector)
            {
                insulationTypes[insulationType.Name] = insulationType;
            }
            return insulationTypes;
        }

        private static Dictionary<string, Autodesk.Revit.DB.Material> GetMaterials(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.Material));
            Dictionary<string, Autodesk.Revit.DB.Material> materials = new Dictionary<string, Autodesk.Revit.DB.Material>();
            foreach (Autodesk.Revit.DB.Material material in collector)
            {
                materials[material.Name] = material;
            }
            return materials;
        }

        /// <summary>
        /// Reads the element whose id is in the row's id column through _static_doc. It can
        /// therefore run only while RunCommand is active. The parameter types and the group filter
        /// are given as the names of enum values cast from fixed numbers.
        /// </summary>
        internal static DataTable GetElementParameters(DataRow row, string language)
        {
            List<string> parameterTypes = new List<string>();
            parameterTypes.Add(((ParameterType)143).ToString());
            parameterTypes.Add(((ParameterType)224).ToString());
            parameterTypes.Add(((ParameterType)116).ToString());

            List<string> parameterGroups = new List<string>();
            parameterGroups.Add(((BuiltInParameterGroup)(-5000101)).ToString());

            ElementId elementId = new ElementId(Convert.ToInt32(row[StringTable.Get(279879806)].ToString()));
            return Symeza.ParameterHelpers.GetParameterTable(_static_doc.GetElement(elementId), StringTable.Get(279879934), false, parameterTypes, parameterGroups, language);
        }

        /// <summary>
        /// Like GetElementParameters, this resolves the row's element through _static_doc and needs
        /// a running command.
        /// </summary>
        internal static string GetElementParameterValue(DataRow row, string parameterName)
        {
            ElementId elementId = new ElementId(Convert.ToInt32(row[StringTable.Get(279879806)].ToString()));
            return Symeza.ParameterHelpers.GetParameterValue(_static_doc.GetElement(elementId), parameterName);
        }

        private bool IsValid(ElementId id)
        {
            // Only an empty string marks an element as invalid, so a null return from
            // GetParameterValue counts as valid.
            return FileAccessHelper.GetParameterValue(_doc.GetElement(id), (BuiltInParameter)(-1150430)) != string.Empty;
        }
    }
}
