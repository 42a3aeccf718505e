/*
 * Changes the current Revit selection in the active document according to a rule the user picks in
 * a dialog. Execute records the application and document and checks that the project settings name
 * one of five region modes. It then hands the command data to the settings and shows the
 * Elements2Select window. Depending on the chosen rule, ids come from one of the private collector
 * methods or from the DataBase parameter lookup. They are then added to, swapped for, or removed
 * from the existing selection. Exceptions raised after the dialog are reported through the message
 * argument with a Cancelled result.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MelteTia.XlsUtils.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MelteTia
{
    internal sealed class SelectElementsImpl
    {
        UIApplication uiApp;
        Document ActiveDatabase;

        /// <summary>
        /// Static, so it is shared by every instance of this class and is overwritten by each call
        /// to Execute.
        /// </summary>
        static Document doc;

        public SelectElementsImpl()
        {
        }
        public Result Execute(
                                 ExternalCommandData commandData,
                                 ref string message,
                                 ElementSet elements)
        {
            // The culture is set from the Revit application's language before any text is shown to
            // the user.
            CultureService.SetCurrent(commandData.Application.Application.Language.ToString());
            uiApp = commandData.Application;
            ActiveDatabase = commandData.Application.ActiveUIDocument.Document;
            doc = ActiveDatabase;
            UpdateVisibility.Check(ActiveDatabase);
            Selection pickedObjects = this.uiApp.ActiveUIDocument.Selection;
            IList<ElementId> selectedElementIds = null;
            // Falls back to an empty list when Selection is null, so selectedElementIds is never
            // null.
            if (pickedObjects != null)
                selectedElementIds = pickedObjects.GetElementIds().ToList();
            else
                selectedElementIds = new List<ElementId>();
            Insulate.SetLanguage();
            Insulate.Initialize();
            Insulate.InitState();
            // The settings are loaded again for each comparison. Any mode other than these five
            // exact strings stops the command with a warning. The result is still Succeeded, so
            // Revit reports no error.
            if (ProjSettings.Load().RegionGUIMode != "Rooms"
                && ProjSettings.Load().RegionGUIMode != "Apartments"
                && ProjSettings.Load().RegionGUIMode != "Zones"
                && ProjSettings.Load().RegionGUIMode != "Buildings"
                && ProjSettings.Load().RegionGUIMode != "Stages")
            {
                TaskDialog.Show("Внимание!", "Сначала выберите в окне 'Помещения, Квартиры, Зоны, Блоки или Этапы' " +
                    "\n тип регионов для выбора элементов. \n Необходимо нажать на кнопку 'Выбрать' в этом окне");
                return Result.Succeeded;
            }
            // The settings receive a DataBase built from this command's data before the selection
            // window is created.
            ProjSettings.SetData(new DataBase(commandData));
            var selectWin = new Elements2Select();
            // Closing the window with anything but OK ends the command and leaves the selection
            // unchanged.
            if (selectWin.ShowDialog() != DialogResult.OK) return Result.Succeeded;

            try
            {
                // The selection is read again after the dialog closes, so it reflects the state at
                // this moment.
                var selectedElements = commandData.Application.ActiveUIDocument.Selection.GetElementIds().ToList();
                var document = commandData.Application.ActiveUIDocument.Document;
                List<ElementId> elementsToSelect = null;
                // Only three rule types are handled. Any other rule leaves elementsToSelect null,
                // which leads to the warning below.
                if (selectWin.SelectionRuleType() == DataBase.SelectionRule.Regions)
                    elementsToSelect = GetElementsbyBuiltInParameter(document);
                else if (selectWin.SelectionRuleType() == DataBase.SelectionRule.Slabs)
                    elementsToSelect = GetSlabs(document);
                else if (selectWin.SelectionRuleType() == DataBase.SelectionRule.Parameter)
                {
                    var parameterName = selectWin.SelectedParameter();
                    var parameterType = DataBase.GetParameterType(parameterName);
                    // The chosen value is passed through DataBase.GetParameterValue with the
                    // parameter name before the elements are looked up.
                    var parameterValue = selectWin.SelectedParameterValue().ToString();
                    if (parameterValue != null)
                        parameterValue = DataBase.GetParameterValue(parameterName, parameterValue);
                    elementsToSelect = DataBase.GetElementsbyParameters(document, parameterName, parameterType, parameterValue);
                }

                // A null or empty result shows a warning and returns without touching the
                // selection.
                if (elementsToSelect == null || elementsToSelect.Count == 0)
                {
                    TaskDialog.Show("Внимание!", "Нет объектов на активном виде документа для выбранного правила.");
                    return Result.Succeeded;
                }
                // Add appends without checking for ids that are already selected. For Remove, a
                // selection {1,2,3} with rule ids {2,4} becomes {1,3}. Ids that are not selected
                // are ignored.
                if (selectWin.SelectionType() == DataBase.Selection.Add)
                    selectedElements.AddRange(elementsToSelect);
                else if (selectWin.SelectionType() == DataBase.Selection.New)
                    selectedElements = elementsToSelect;
                else if (selectWin.SelectionType() == DataBase.Selection.Remove)
                    foreach (var el in elementsToSelect)
                    {
                        if (selectedElements.Contains(el))
                            selectedElements.Remove(el);
                    }
                // The whole selection is replaced in one call with the merged list.
                commandData.Application.ActiveUIDocument.Selection.SetElementIds(selectedElements.ToArray());
            }
            catch (Exception e)
            {
                // Any exception text goes to Revit through message, and the command reports
                // Cancelled.
                message = e.Message.ToString();
                return Result.Cancelled;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Keeps elements in the DataBase region categories whose string parameter with this id is
        /// not equal to the empty string, compared without case sensitivity. The true argument
        /// inverts the parameter filter. For example, an element with an empty value is dropped and
        /// one with any text is kept.
        /// </summary>
        private List<ElementId> GetSlabs(Document document)
        {
            ParameterValueProvider filterValueProvider = new ParameterValueProvider(new ElementId(-1150430));
            FilterStringRuleEvaluator filterStringEquals = new FilterStringEquals();
            string ruleValue = "";
            ElementParameterFilter categoryFilter = new ElementParameterFilter(new FilterStringRule(filterValueProvider, filterStringEquals, ruleValue, false), true);

            LogicalAndFilter logicalAndFilter = new LogicalAndFilter(new ElementMulticategoryFilter(DataBase.RegionCategories()), categoryFilter);

            return new FilteredElementCollector(document).WherePasses(logicalAndFilter).ToElementIds().ToList();

        }

        /// <summary>
        /// Uses the same parameter test without inversion, so only elements whose value equals the
        /// empty string pass. It then keeps just the elements whose own id equals the id
        /// DataBase.GetId returns for DataBase.ApartmentCategory.
        /// </summary>
        private List<ElementId> GetElementsbyBuiltInParameter(Document document)
        {
            BuiltInParameter builtInParameter = (BuiltInParameter)(-1150430);
            ParameterValueProvider filterValueProvider = new ParameterValueProvider(new ElementId((int)builtInParameter));
            FilterStringRuleEvaluator filterStringEquals = new FilterStringEquals();
            string ruleValue = "";
            ElementParameterFilter categoryFilter = new ElementParameterFilter(new FilterStringRule(filterValueProvider, filterStringEquals, ruleValue, false)
                );

            LogicalAndFilter logicalAndFilter = new LogicalAndFilter(new ElementMulticategoryFilter(DataBase.RegionCategories()), categoryFilter);

            var collector = new FilteredElementCollector(document).WherePasses(logicalAndFilter).ToElements();

            return collector.Where(x => x.Id == DataBase.GetId(DataBase.ApartmentCategory)).Select(x => x.Id).ToList();
        }
        /// <summary>
        /// Collects elements of any category whose parameter with this id begins with a fixed text,
        /// ignoring case. No category filter is applied here.
        /// </summary>
        private List<ElementId> GetElementsbyStageParameter(Document document)
        {
            ParameterValueProvider filterValueProvider = new ParameterValueProvider(new ElementId(-1150430));
            FilterStringRuleEvaluator filterStringBeginsWith = new FilterStringBeginsWith();
            string ruleValue = "Этаж";
            ElementParameterFilter categoryFilter1 = new ElementParameterFilter(new FilterStringRule(filterValueProvider, filterStringBeginsWith, ruleValue, false));

            var collector2 = new FilteredElementCollector(document);
            collector2.WherePasses(categoryFilter1);

            return collector2.ToElementIds().ToList();
        }
    }
}
