/*
 * Revit external commands that run in manual transaction mode. The help command passes Revit's
 * language to the localization setup, then opens the first help file it finds in the add-in
 * folder. The insulate and report commands each create a fresh InsulationCommand and hand it the
 * Revit arguments.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Application = Autodesk.Revit.ApplicationServices.Application;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using MelteTia.Data;

namespace MelteTia
{
    [TransactionAttribute(TransactionMode.Manual)]
    public class HelpCmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Receives the language name of the running Revit application before
            // Localizer.prefer_local_lang is read on the next line.
            LocalizationSetup.PrepareHelp(commandData.Application.Application.Language.ToString());

            Process.Start(GetHelpFilename(Localizer.prefer_local_lang));

            return Result.Succeeded;
        }


        /// <summary>
        /// Tries four names under AppState.ApplicationPath in this order and keeps the first that
        /// exists: File_HelpButton plus the given suffix, File_HelpButton alone, File_HELP, then
        /// File_Help, each with File_ext. If none exists it throws, the exception leaves Execute,
        /// and Process.Start is not reached.
        /// </summary>
        private string GetHelpFilename(string file_HELP)
        {
            string filename = Path.Combine(AppState.ApplicationPath, HelpCmdResources.File_HelpButton + file_HELP + HelpCmdResources.File_ext);

            if (!File.Exists(filename))
                filename = Path.Combine(AppState.ApplicationPath, HelpCmdResources.File_HelpButton + HelpCmdResources.File_ext);

            if (!File.Exists(filename))
                filename = Path.Combine(AppState.ApplicationPath, HelpCmdResources.File_HELP + HelpCmdResources.File_ext);

            if (!File.Exists(filename))
                filename = Path.Combine(AppState.ApplicationPath, HelpCmdResources.File_Help + HelpCmdResources.File_ext);

            if (!File.Exists(filename))
                throw new Exception(HelpCmdResources.Excep_FileNotFound);

            return filename;
        }
    }





    [TransactionAttribute(TransactionMode.Manual)]
    public class InsulateCmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // Succeeded is returned whatever the helper does, unless it throws.
            new InsulationCommand().RunCommandWithoutResult(commandData, ref message, elements);

            return Result.Succeeded;

        }
    }





    [TransactionAttribute(TransactionMode.Manual)]
    public class InsulationReportCmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            return (new InsulationCommand()).ExecuteWithRowAction(commandData, ref message, elements);
        }
    }
}
