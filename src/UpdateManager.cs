/*
 * Keeps a local resource folder in step with a downloaded update manifest and offers to install a
 * newer build of the running assembly. updateWith fetches the manifest text, saves it to disk and
 * parses it into an UpdateManifest. CheckForUpdate compares the manifest version with the running
 * assembly's and either shows the updater dialog or synchronises files; RemoveStaleFiles
 * synchronises and then offers to delete leftover family files. Synchronising downloads each
 * family and table entry not yet present, as "Name~Version.pcotool", into the Families or
 * SharedParameters subfolder. The fields updated, addon and _extFiles are filled only by that
 * pass, so ShowUpdateSummary, or a method that calls it, must run before they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Settings;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Lighting;

using System.Data.OleDb;
using System.Data.Odbc;
using System.Security.AccessControl;
using System.Security.Principal;

using Autodesk.Revit.DB.Visual;
using System.Security.Cryptography;
using Autodesk.Revit.UI.Selection;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TextBox;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB.DirectContext3D;
using System.Net.NetworkInformation;

internal sealed class UpdateManager
{
    public UpdateManager() { }

    /// <summary>
    /// Receives every progress line; when it is null the messages are dropped.
    /// </summary>
    static internal Action<string> LogSink;
    /// <summary>
    /// The array fills the {0}, {1} placeholders of t through string.Format.
    /// </summary>
    static void doConsole(string t, object[] o) { doConsole(string.Format(t, o)); }
    static void doConsole(string t) { if (LogSink != null) LogSink(t); }

    /// <summary>
    /// Names of family files downloaded in the last pass, set in updateCollection.
    /// </summary>
    List<string> updated = null;
    /// <summary>
    /// Names of table files downloaded in the last pass, set in updateInfoTable.
    /// </summary>
    List<string> addon = null;
    /// <summary>
    /// Full paths of family files judged extra in the last pass, kept rather than deleted.
    /// </summary>
    List<string> _extFiles = null;
    internal void CheckForUpdate(string resourcePath)
    {
        // GetTempPath ends with a separator, so plain concatenation yields a subfolder of the
        // user's temp folder.
        string temp = System.IO.Path.GetTempPath() + @"BelvezaUpdater\";

        // With true, the manifest file and this folder are removed after parsing.
        UpdateManifest getResult = updateWith(temp, true);
        // A manifest naming no build could not be fetched (PageDownloader has shown why): stop, or every
        // local table would count as extra and be deleted.
        if (string.IsNullOrEmpty(getResult.Header.Version)) return;
        Version localBuild = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        VersionHelper.ParseVersion(getResult.Header.BuildDate);
        Version webBuild = VersionHelper.ParseVersion(getResult.Header.Version);

        if (localBuild.CompareTo(webBuild) < 0)
        {
            if (System.Windows.Forms.MessageBox.Show(Localizer.Translate("Install new update?", null) + "\n\n" + Localizer.Translate("Parametric Construction Update will close Revit to apply the update", null), Localizer.Translate("Parametric Construction Office Update", null), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                //If you modify this, remember to go into ExtapsUpdater class and modify it as well
                ReportLauncher.InitializeReport("Updater", "BelvezaOfficeUpdater", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), null, null);

                // The updater path is looked up under "UpdaterPath" in RegistrySettings, with the
                // literal path passed as the second argument; the dialog is modal, so the method
                // returns only after it closes.
                UpdaterDialog updaterDialog = new UpdaterDialog(ReportLauncher.GetReportName(), RegistrySettings.GetUpdateSource("UpdaterPath", @"\\updates.example\Versions\General\BelvezaOfficeUpdater.exe"));
                updaterDialog.ShowDialog();
                return;
            }
            System.Windows.Forms.MessageBox.Show(Localizer.Translate("Parametric Construction Office is already up-to-date", null), Localizer.Translate("Parametric Construction Office Update", null), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            return;
        }
        // Reached only when the installed build is not older, so the resource files are brought in
        // line with the manifest instead.
        ShowUpdateSummary(getResult, resourcePath);
    }

    /// <summary>
    /// Runs the same sync as CheckForUpdate but keeps the downloaded manifest in directory, then
    /// asks whether the family files left out of the manifest should be deleted.
    /// </summary>
    internal void RemoveStaleFiles(string directory)
    {
        string updatedex = null;
        string ext;

        UpdateManifest getResult = updateWith(directory, false);
        ShowUpdateSummary(getResult, directory);

        // _extFiles is set inside ShowUpdateSummary, so that call must come first.
        if (_extFiles.Count > 0)
        {
            updatedex = Localizer.Translate("Added/Updated Files", null) + ":\n";
            foreach (string s in _extFiles) updatedex = updatedex + "- " + System.IO.Path.GetFileName(s) + "\n";
            updatedex = updatedex + "\n";
            updatedex = updatedex + Localizer.Translate("Delete All Extra Files?", null) + "\n";

            if (System.Windows.Forms.MessageBox.Show(updatedex, Localizer.Translate("Parametric Construction Office Update", null), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                foreach (string s in _extFiles)
                {
                    // Each entry is already a path returned by Directory.GetFiles; when that path
                    // is rooted, Path.Combine returns it unchanged.
                    ext = System.IO.Path.Combine(System.IO.Path.Combine(directory, "Families"), s);
                    if (System.IO.File.Exists(ext)) System.IO.File.Delete(ext);
                }
            }
        }
    }

    /// <summary>
    /// Families are synced without deleting extras, which are kept in _extFiles for the caller,
    /// while the table pass deletes unexpected files itself. The message lists families from
    /// updated and tables from addon, or shows a single line when both lists are empty.
    /// </summary>
    internal void ShowUpdateSummary(UpdateManifest getResult, string directory)
    {
        string famdir = System.IO.Path.Combine(directory, "Families");
        // CreateDirectory does nothing when the folder already exists, so repeated runs reuse it.
        System.IO.Directory.CreateDirectory(famdir);

        _extFiles = updateCollection(getResult.Families, famdir, false);

        string sharedparamfilepath = System.IO.Path.Combine(directory, "SharedParameters");
        System.IO.Directory.CreateDirectory(sharedparamfilepath);
        updateInfoTable(getResult.Tables, sharedparamfilepath);

        string updatedExl = string.Empty;
        if (updated.Count > 0)
        {
            updatedExl = updatedExl + Localizer.Translate("Added/Updated Files", null) + ":\n";
            foreach (string s in updated) updatedExl = updatedExl + "- " + s + "\n";
            updatedExl += "\n";
        }

        if (addon.Count > 0)
        {
            updatedExl = updatedExl + Localizer.Translate("Additional Files", null) + ":\n";
            foreach (string s in addon) updatedExl = updatedExl + "- " + s + "\n";
            updatedExl = updatedExl + "\n";
        }

        if (updated.Count + addon.Count == 0)
        {
            updatedExl = Localizer.Translate("There were no files updated.", null) + "\n\n";
        }

        MessageBox.Show(updatedExl, Localizer.Translate("Parametric Construction Office Update", null), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        doConsole("PCO Updater done");
    }


    /// <summary>
    /// Any earlier manifest file is deleted before writing, so the parse sees only the newly
    /// downloaded text.
    /// </summary>
    static UpdateManifest updateWith(string tempPath, bool isUpdateCheck)
    {
        if (!Directory.Exists(tempPath))
        {
            Directory.CreateDirectory(tempPath);
        }

        doConsole("Downloading XML File...");
        // The manifest address is read from RegistrySettings under "ManifestUrl", with the literal
        // address passed as the second argument.
        string getResult = PageDownloader.Download(RegistrySettings.GetUpdateSource("ManifestUrl", @"https://updates.example/Files/xmlfile/BelvezaToolOFFICEfiles.xml"), true);
        string xmlFile = Path.Combine(tempPath, "PCOOfficeFiles.xml");

        if (File.Exists(xmlFile)) File.Delete(xmlFile);
        File.WriteAllText(xmlFile, getResult);
        UpdateManifest upperData = new UpdateManifest(new IniFile(xmlFile));

        if (isUpdateCheck)
        {
            try
            {
                if (File.Exists(xmlFile)) File.Delete(xmlFile);
                // Directory.Delete without recursion throws if the folder still holds other files;
                // the empty catch ignores that and any other cleanup error, leaving the files in
                // place.
                if (Directory.Exists(tempPath)) Directory.Delete(tempPath);
            }
            catch
            {

            }

            return upperData;
        }

        return upperData;
    }


    /// <summary>
    /// Each entry maps to "Name~Version.pcotool", so Name "Doors" with Version "2.1" gives
    /// "Doors~2.1.pcotool". A file is fetched only if that exact name is absent, so a new version
    /// lands beside the old one instead of overwriting it.
    /// </summary>
    List<string> updateCollection(Dictionary<String, RegionEntry> entries, string directory, bool deleteExtraFiles)
    {
        doConsole(@"Update Files - Folder");
        doConsole(@"PCO Updater");

        updated = new List<string>();

        //Existing Lists
        string key;
        RegionEntry entry;

        string collectionFname;
        bool updateOK;
        List<string> extraFiles;


        foreach (string entryKey in entries.Keys)
        {
            entry = entries[entryKey];
            collectionFname = entry.Name + "~" + entry.Version + ".pcotool";

            string localFile = Path.Combine(directory, collectionFname);
            // A name that resolves outside directory, for example one containing "..\", is logged
            // and skipped.
            if (!IsInsideFolder(directory, localFile))
            {
                doConsole(@"Failed Update - {0}", new object[] { collectionFname });
                continue;
            }
            bool updateRequired = !File.Exists(localFile);

            if (updateRequired)
            {
                updateOK = FileDownload(entry.Url, localFile);

                if (updateOK)
                {
                    updated.Add(collectionFname);
                }
            }
        }

        doConsole("Check For Removal");

        // expectedFiles is compared below with bare names from Path.GetFileName, so it must hold
        // names in that form.
        List<string> expectedFiles = QueryHelpers.LabelEntries(entries);
        List<string> files = Directory.GetFiles(directory, "*.pcotool").ToList();

        extraFiles = new List<string>();

        foreach (string fileName in files)
        {
            key = Path.GetFileName(fileName);
            // A file counts as extra only if it is not expected and updateInfoCollection reports
            // its name unknown or its version lower. deleteExtraFiles then chooses between
            // deleting it now and returning its full path.
            if (!expectedFiles.Contains(key) && updateInfoCollection(key, entries))
            {
                if (deleteExtraFiles)
                {
                    doConsole("Remove File - {0}", new object[] { key });
                    File.Delete(fileName);
                }
                else
                {
                    extraFiles.Add(fileName);
                }
            }
        }

        return extraFiles;
    }


    /// <summary>
    /// The text before the first "~" is looked up among the manifest keys, and an unknown key
    /// returns true. For a known key, the text after "~", extension included, is compared as a
    /// string with the manifest version: "2.0.pcotool" against "2.1" is below zero, so true, while
    /// a file with a higher version returns false and is kept.
    /// </summary>
    bool updateInfoCollection(string fileName, Dictionary<String, RegionEntry> entries)
    {
        string key = fileName.Split(new string[] { "~", }, StringSplitOptions.None)[0];
        if (entries.ContainsKey(key))
        {
            string localFileVersion = entries[key].Version;
            string collectionVersion = fileName.Split(new string[] { "~", }, StringSplitOptions.None)[1];

            if (collectionVersion.CompareTo(localFileVersion) < 0)
            {
                return (true);
            }
        }
        else
        {
            return (true);
        }
        return (false);
    }

    /// <summary>
    /// Runs the same download pass as updateCollection for table entries, but its removal step
    /// deletes every .pcotool file not in expectedFiles, with no version test and no prompt.
    /// </summary>
    void updateInfoTable(Dictionary<String, CustomDictionaryEntry> entries, string directory)
    {
        doConsole(@"Update Files - Folder");
        doConsole(@"PCO Updater");

        addon = new List<string>();

        //Existing Lists
        string key;
        CustomDictionaryEntry entry;

        string tableFileName;
        bool updateOK;

        foreach (string fileName in entries.Keys)
        {
            entry = entries[fileName];
            tableFileName = entry.Name + "~" + entry.Version + ".pcotool";
            string localFile = Path.Combine(directory, tableFileName);
            if (!IsInsideFolder(directory, localFile))
            {
                doConsole(@"Failed Update - {0}", new object[] { tableFileName });
                continue;
            }
            bool updateRequired = !File.Exists(localFile);

            if (updateRequired)
            {
                updateOK = FileDownload(entry.Url, localFile);

                if (updateOK)
                {
                    addon.Add(tableFileName);
                }
            }
        }


        //Check For Removal
        doConsole("Check For Removal");

        List<string> expectedFiles = QueryHelpers.LabelEntries(entries);
        List<string> files = Directory.GetFiles(directory, "*.pcotool").ToList();

        foreach (string fileName in files)
        {
            key = Path.GetFileName(fileName);
            if (!expectedFiles.Contains(key))
            {
                doConsole("Remove File - {0}", new object[] { key });
                File.Delete(Path.Combine(directory, key));
            }
        }
    }

    /// <summary>
    /// Applies the same version test to table entries, with the same rules as updateInfoCollection.
    /// </summary>
    bool updateInfoTable(string fileName, Dictionary<String, CustomDictionaryEntry> dataItems)
    {
        string key = fileName.Split(new string[] { "~", }, StringSplitOptions.None)[0];
        if (dataItems.ContainsKey(key))
        {
            string localFileVersion = dataItems[key].Version;
            string collectionVersion = fileName.Split(new string[] { "~", }, StringSplitOptions.None)[1];

            if (collectionVersion.CompareTo(localFileVersion) < 0)
            {
                return (true);
            }
        }
        else
        {
            return (true);
        }
        return (false);
    }

    /// <summary>
    /// An empty folder means the current directory. The trailing separator is added so "C:\Data"
    /// does not count as a prefix of "C:\Database\x", and the prefix test ignores case.
    /// </summary>
    static bool IsInsideFolder(string folder, string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A new WebClient with no proxy and no default credentials writes the download straight to
    /// path. Any exception is logged with its message and reported as false, so one failed file
    /// does not stop the pass.
    /// </summary>
    bool FileDownload(string url, string path)
    {
        doConsole(@"Received - {0}", new object[] { Path.GetFileName(path) });

        try
        {
            WebClient webClient = new WebClient();
            webClient.Proxy = null;
            webClient.UseDefaultCredentials = false;

            webClient.DownloadFile(url, path);
            doConsole(@"Updated - {0}", new object[] { Path.GetFileName(path) });
            return true;
        }
        catch (Exception e)
        {
            doConsole(@"Failed Update - {0} - {1}", new object[] { Path.GetFileName(path), e.Message });
            return false;
        }
    }
}
