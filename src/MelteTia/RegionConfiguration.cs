/*
 * Holds one region's insulation settings and moves them to and from XML. FromRegion builds a fresh
 * configuration from a region's data, Save and Load write and read it and record the file path,
 * and the XmlProxy properties turn the two dictionaries into arrays the serializer can handle.
 * SettingsCmd is a Revit command that sets up the document and culture, loads and selects the
 * region configuration, and then opens the parameter form on a table built from the current
 * document.
 */
using Autodesk.Revit.UI;
using Symeza;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MelteTia
{
    public class RegionConfiguration
    {
        string name;
        string regionName;
        string regionVerName;
        bool invalid;
        string errors;
        string regionFile;
        /// <summary>
        /// Like hasPendingChanges, this is reached only through Get/Set methods, which
        /// XmlSerializer does not write, so neither value is stored in the file; Save and Load set
        /// the path.
        /// </summary>
        string configFile;
        [System.Xml.Serialization.XmlIgnore]
        internal bool isLoaded;
        bool hasPendingChanges;
        List<ProductConfiguration> prodThicknessConfigs;
        /// <summary>
        /// Both dictionaries are keyed by system path; XmlSerializer cannot handle Dictionary, so
        /// XmlProxy1 and XmlProxy2 carry them in the XML instead.
        /// </summary>
        Dictionary<string, string> prodFamiliesBySystem;
        Dictionary<string, string> calcMethodsBySystem;

        public RegionConfiguration()
        {

        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        public string RegionName
        {
            get { return this.regionName; }
            set { this.regionName = value; }
        }
        public string RegionVerName
        {
            get { return this.regionVerName; }
            set { this.regionVerName = value; }
        }
        public bool Invalid
        {
            get { return this.invalid; }
            set { this.invalid = value; }
        }
        public string Errors
        {
            get { return this.errors; }
            set { this.errors = value; }
        }

        /// <summary>
        /// Not stored in the file; FromRegion sets it to the region file's base name, so a
        /// configuration read by Load has it null until something sets it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string RegionFile
        {
            get { return this.regionFile; }
            set { this.regionFile = value; }
        }

        internal string GetSavePath()
        {
            return this.configFile;
        }
        internal void SetSavePath(string path)
        {
            this.configFile = path;
        }
        internal bool GetHasPendingChanges()
        {
            return this.hasPendingChanges;
        }
        internal void SetHasPendingChanges(bool value)
        {
            this.hasPendingChanges = value;
        }

        /// <summary>
        /// Written as a DefaultProdThickness element with one DPT child per entry.
        /// </summary>
        [System.Xml.Serialization.XmlArray("DefaultProdThickness")]
        [System.Xml.Serialization.XmlArrayItem("DPT")]
        public List<ProductConfiguration> ProdThicknessConfigs
        {
            get { return this.prodThicknessConfigs; }
            set { this.prodThicknessConfigs = value; }
        }

        internal Dictionary<string, string> GetProdFamiliesByPath()
        {
            return this.prodFamiliesBySystem;
        }
        internal void SetProdFamiliesByPath(Dictionary<string, string> value)
        {
            this.prodFamiliesBySystem = value;
        }

        /// <summary>
        /// Serialization view of the families dictionary: the getter copies each pair into a
        /// serializable struct, and the setter builds a new dictionary, where a repeated key makes
        /// ToDictionary throw during Load. Null maps to null in both directions.
        /// </summary>
        [System.Xml.Serialization.XmlArray("DefaultProdFamilies")]
        [System.Xml.Serialization.XmlArrayItem("DPF")]
        public KeyValuePairSerializable<string, string>[] XmlProxy1
        {
            get
            {
                var families = GetProdFamiliesByPath();
                if (families == null) return null;
                return families.Select(x => new KeyValuePairSerializable<string, string>(x)).ToArray();
            }
            set
            {
                SetProdFamiliesByPath((value != null) ? value.ToDictionary(x => x.Key, x => x.Value) : null);
            }
        }

        internal Dictionary<string, string> GetCalculationMethods()
        {
            return this.calcMethodsBySystem;
        }
        internal void SetCalculationMethods(Dictionary<string, string> value)
        {
            this.calcMethodsBySystem = value;
        }

        /// <summary>
        /// Same conversion as XmlProxy1 for the calculation methods, stored under DefaultMethods
        /// with one System item per pair.
        /// </summary>
        [System.Xml.Serialization.XmlArray("DefaultMethods")]
        [System.Xml.Serialization.XmlArrayItem("System")]
        public KeyValuePairSerializable<string, string>[] XmlProxy2
        {
            get
            {
                var methods = GetCalculationMethods();
                if (methods == null) return null;
                return methods.Select(x => new KeyValuePairSerializable<string, string>(x)).ToArray();
            }
            set
            {
                SetCalculationMethods((value != null) ? value.ToDictionary(x => x.Key, x => x.Value) : null);
            }
        }

        /// <summary>
        /// Name comes from the region's default config name through Localizer, and RegionFile drops
        /// folder and extension, so a Filename of regions\North.xml gives North.
        /// </summary>
        internal static RegionConfiguration FromRegion(MelteTia.Data.Region region)
        {
            RegionConfiguration rc = new RegionConfiguration
            {
                Name = Localizer.Translate(region.DefaultConfigName, null),
                RegionVerName = region.VerName,
                RegionName = region.Name,
                RegionFile = System.IO.Path.GetFileNameWithoutExtension(region.Filename)
            };
            rc.SetProdFamiliesByPath(region.ProdFamiliesBySystemPath);
            rc.SetCalculationMethods(region.CalculationMethodBySystemPath);

            // Unless the region uses the one GUI mode named in this test, a region without
            // calculation methods gets a default: every system path that has a product family is
            // mapped to the same fixed method string, so families for two paths give two entries
            // holding that string.
            if (region.RegionGUIMode != "הצלבה ידנית" && rc.GetCalculationMethods() == null)
            {
                var dict = new Dictionary<string, string>();
                foreach (var key in rc.GetProdFamiliesByPath().Keys)
                {
                    dict.Add(key, "מחומר בצמוד");
                }
                rc.SetCalculationMethods(dict);
            }
            // Starts with no thickness entries rather than null, so callers can add to it right
            // away.
            rc.ProdThicknessConfigs = new List<ProductConfiguration>();
            return rc;
        }

        /// <summary>
        /// Serializes with the shared Xml helper and overwrites any file at path; the save path is
        /// recorded only after the write, so a write that throws leaves the previous path in place.
        /// </summary>
        internal static void Save(RegionConfiguration c, string path)
        {
            string xml = Xml.Serialize<RegionConfiguration>(c);
            var sw = new System.IO.StreamWriter(path);
            sw.Write(xml);
            sw.Close();
            c.SetSavePath(path);
        }

        /// <summary>
        /// Reads a configuration written by Save and records path as its save location.
        /// </summary>
        internal static RegionConfiguration Load(string path)
        {
            RegionConfiguration c;
            using (var sr = new System.IO.StreamReader(path))
            {
                // The dictionaries come back through the XmlProxy setters, while isLoaded,
                // RegionFile and the pending-changes flag keep their defaults.
                c = (RegionConfiguration)new System.Xml.Serialization.XmlSerializer(typeof(RegionConfiguration)).Deserialize(sr);
            }
            c.SetSavePath(path);
            return c;
        }
    }

    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command; any model change
    /// must start its own.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class SettingsCmd: Autodesk.Revit.UI.IExternalCommand
    {
        public SettingsCmd() { }
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                var doc = commandData.Application.ActiveUIDocument.Document;
                // Document and culture are set first, then the configuration steps run in this
                // order: load the file, choose a region configuration, then make sure one is
                // selected before the form opens.
                ValueResolver.SetDocument(doc);
                LocalizationSetup.SetCulture(commandData.Application.Application.Language.ToString());

                InsulationCommand.LoadConfigurationFile();
                InsulationCommand.SelectRegionConfiguration();
                InsulationCommand.EnsureRegionSelected();

                var form = new RegionParameterForm();
                // The form gets a table built from the active document and is shown modally, so
                // Execute returns only after it closes.
                form.SetParameterTable(InsulationHelper.BuildInsulationTable(doc));
                form.ShowDialog();
            }
            catch (Exception e)
            {
                // An exception is only logged with its message and stack trace; the command still
                // reports Succeeded to Revit, so Revit shows no error to the user.
                ErrorLogger.Log("SettingsCmd.Execute() Error: " + e.Message + ". StackTrace: " + e.StackTrace);
            }
            return Result.Succeeded;
        }
    }
}
