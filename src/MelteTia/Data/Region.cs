/*
 * Defines the data a region file holds and reads it with XmlSerializer. Region is the root: it
 * lists products, materials, lambda sheets and two kinds of thickness tables. It keeps four
 * dictionaries that reach the XML through array proxy properties of key-value pairs, because
 * XmlSerializer cannot write a Dictionary. Region.Deserialize loads a file and records its path.
 * Product and both table classes build text dumps of their contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


namespace MelteTia.Data {
    [Serializable]
    public class Product
    {
        public enum PartType
        {
            None,
            Elbow,
            Cross,
            Tee,
            Transition,
            Section,
            Union,
            Cap,
            TapAdjustable,
            Unknown
        }

        public enum Shape
        {
            None,
            Rectangular,        
            Round,
            Oval,
            Mix,
            Unknown
        }

        public enum SystemType
        {
            None,
            Pipes,
            Ducts
        }

        public enum TranslatedFields
        {
            URL2,
            Comments,
            Description,
        }

        [XmlAttribute("Name")]
        public string ProductName;

        [XmlAttribute("AltProdName")]
        public string AltProductName;

        [XmlAttribute]
        public SystemType System;

        [XmlAttribute("Family")]
        public string ProductFamily;

        public string MaterialName;

        public string LambdaSheet;

        [XmlArrayItem("PT")] //PartType
        public PartType[] PartTypes;

        [XmlArrayItem("SH")]
        public Shape[] Shapes;

        public string Producer;

        public string URL;

        [XmlArrayItem("Desc")]
        public Description[] Descriptions;

        /// <summary>
        /// The element name picks the subclass on reading: PIS yields PipeInsulationSize and DIS
        /// yields DuctInsulationSize. Both sit inside one ProductSizes element, so pipe and duct
        /// sizes may be mixed in one array.
        /// </summary>
        [XmlArray("ProductSizes")]
        [XmlArrayItem("PIS", Type = typeof(PipeInsulationSize))]
        [XmlArrayItem("DIS", Type = typeof(DuctInsulationSize))]
        public ProductSize[] Items;

        [XmlElement("DefaultSize")]
        public ProductSize DefaultItem;

        [XmlElement("DefaultMsg4SizeErr")]
        public string DefaultMsg4SizeErr;

        /// <summary>
        /// Builds a readable dump in three parts: a header line with the scalar fields, part types
        /// and shapes, then descriptions grouped by language, then the sizes.
        /// </summary>
        internal string ToString()
        {
            string str = string.Empty;

            str += ProductName + " ";

            str += "(";

            str += this.System.ToString() + ", ";

            str += ProductFamily + ", ";

            str += MaterialName + ", ";

            str += LambdaSheet + ", ";

            str += Producer + ", ";

            str += URL + ", ";

            // Each value gets a trailing comma and the last comma is trimmed, so Elbow and Tee
            // give "Elbow,Tee". With no part types the text ends in a space, the trim finds no
            // comma, and the segment stays empty.
            if (PartTypes != null)
                foreach (PartType ptype in PartTypes)
                    str += ptype.ToString() + ",";

            str = str.TrimEnd(',');

            str += ", ";

            if (Shapes != null)
                foreach (Shape sh in Shapes)
                    str += sh.ToString() + ",";

            str = str.TrimEnd(',');

            str += ")\n";

            if (Descriptions != null)
            {
                str += "Descriptions:{";

                // For each distinct language, the Description helpers select that language's
                // entries and sort them by priority, and their texts follow the language name in
                // that order.
                foreach (string language in Description.DistinctLanguages(Descriptions))
                {
                    str += "(" + language + ":";

                    List<Description> descriptions = Description.GetDescriptionsByLanguage(Descriptions, language);
                    Description.SortByPriorityOrder(descriptions);

                    foreach (Description d in descriptions)
                        str += d.Text + ", ";

                    str = str.TrimEnd('|');
                }

                str += "}\n";
            }

            str += "Items: [";

            // The default size is printed first with a D: prefix, and every item size follows in
            // array order.
            if (DefaultItem != null)
            {
                str += "D:" + DefaultItem.Size.ToString() + ", ";

                foreach (ProductSize ps in Items)
                    str += ps.Size.ToString() + ", ";

                str = str.TrimEnd('|') + "]\n";
            }
            else
            {
                // Without a default size, the sizes are grouped by inner diameter, which only
                // applies to PipeInsulationSize items. A duct item is listed in the current group,
                // and equal diameters print as one group only when they are adjacent.
                int prev_pipe_inner_diameter = 0;

                if (Items != null)
                {
                    foreach (ProductSize ps in Items)
                    {
                        PipeInsulationSize pis = ps as PipeInsulationSize;
                        // Example: pipe items (diameter 22, size 20) and (22, 30), a duct item of
                        // size 25, then pipe (28, 20) give " D22: 20, 30, 25,  D28: 20, ". A pipe
                        // item with inner diameter 0 opens no group, because the tracker starts at
                        // 0.
                        int id = pis != null ? pis.InnerDiameter : prev_pipe_inner_diameter;
                        if (id != prev_pipe_inner_diameter)
                        {
                            prev_pipe_inner_diameter = id;
                            str = str.TrimEnd('|') + " D" + prev_pipe_inner_diameter.ToString() + ": ";
                        }

                        str += ps.Size.ToString() + ", ";
                    }

                    str = str.TrimEnd('|') + "]\n";
                }
                else
                    str += "]\n";
            }

            return str;
        }
    }


    [Serializable]
    public class ProductSize
    {
        [XmlAttribute("Th")]
        public int Size;
    }


    [Serializable]
    public class Region
    {
        /// <summary>
        /// Keeps "4" when the XML has no CompilerVersion element, because the serializer runs the
        /// field initializer before reading.
        /// </summary>
        public string CompilerVersion = "4";

        public string Name;

        public string Description;

        public string Version;

        internal string VerName { get { return Name + " (v." + Version; } }

        /// <summary>
        /// Not stored in the XML; Deserialize sets it to the path the region was read from.
        /// </summary>
        [XmlIgnore]
        internal string Filename { get; set; }

        public string RegionGUIMode;

        public string RegionDataFormat;

        public string MinimalGUIVersion;

        public string DefaultConfigName;

        public string BomTemplateName;

        public bool AllowMultiselectionOfCalcMethods;

        public Product[] Products;
        
        public Material[] Materials;

        public LambdaSheet[] LambdaSheets;

        public ThicknessTable[] ThicknessSelectionTables;
        
        public ThicknessTableEx[] ThicknessSelectionTablesEx;

        [XmlIgnore]
        internal Dictionary<string, string> ProdFamiliesBySystemPath { get; set; }


        /// <summary>
        /// Each get builds a new array from the current dictionary, and each set replaces the
        /// dictionary with one built from the array; null maps to null both ways. A repeated key in
        /// the XML makes ToDictionary throw, which fails the whole deserialization. The three
        /// proxies below follow the same pattern.
        /// </summary>
        [XmlArray("DefaultFamilies")]
        [XmlArrayItem("System")]
        public Symeza.KeyValuePairSerializable<string, string>[] XmlProxy
        {
            get
            {
                Dictionary<string, string> d = ProdFamiliesBySystemPath;
                return d == null ? null : d.Select(kv => kv.ToKeyValuePairSerializable()).ToArray();
            }
            set
            {
                ProdFamiliesBySystemPath = value == null ? null : value.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }


        [XmlIgnore]
        internal Dictionary<string, string> CalculationMethodBySystemPath { get; set; }


        /// <summary>
        /// Same pattern for CalculationMethodBySystemPath, written as DefaultMethods with System
        /// entries.
        /// </summary>
        [XmlArray("DefaultMethods")]
        [XmlArrayItem("System")]
        public Symeza.KeyValuePairSerializable<string, string>[] XmlProxy2
        {
            get
            {
                Dictionary<string, string> d = CalculationMethodBySystemPath;
                return d == null ? null : d.Select(kv => kv.ToKeyValuePairSerializable()).ToArray();
            }
            set
            {
                CalculationMethodBySystemPath = value == null ? null : value.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }


        [XmlIgnore]
        internal Dictionary<string, string> ThicknessTablesIdsByProduct { get; set; }

        /// <summary>
        /// Same pattern for ThicknessTablesIdsByProduct, written as ThicknessTables with PF
        /// entries.
        /// </summary>
        [XmlArray("ThicknessTables")]
        [XmlArrayItem("PF")]
        public Symeza.KeyValuePairSerializable<string, string>[] XmlProxy3
        {
            get
            {
                Dictionary<string, string> d = ThicknessTablesIdsByProduct;
                return d == null ? null : d.Select(kv => kv.ToKeyValuePairSerializable()).ToArray();
            }
            set
            {
                ThicknessTablesIdsByProduct = value == null ? null : value.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }


        [XmlIgnore]
        internal Dictionary<int, string> NoValueMsgsByMsgId { get; set; }

        /// <summary>
        /// Same pattern with integer keys for NoValueMsgsByMsgId, written as NoValueMessages with
        /// PFM entries.
        /// </summary>
        [XmlArray("NoValueMessages")]
        [XmlArrayItem("PFM")]
        public Symeza.KeyValuePairSerializable<int, string>[] XmlProxy4
        {
            get
            {
                Dictionary<int, string> d = NoValueMsgsByMsgId;
                return d == null ? null : d.Select(kv => kv.ToKeyValuePairSerializable()).ToArray();
            }
            set
            {
                NoValueMsgsByMsgId = value == null ? null : value.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }

        public MethodItemDescription[] CalcMethodsDescriptions;

        public string[][] BIPtemplates;

        /// <summary>
        /// The reader is closed by the using block before Filename is set. A missing file or
        /// malformed XML throws out of this method, and no Region is returned.
        /// </summary>
        internal static Region Deserialize(string path)
        {
            Region region;
            using (var reader = new System.IO.StreamReader(path))
            {
                region = (Region)new XmlSerializer(typeof(Region)).Deserialize(reader);
            }
            region.Filename = path;
            return region;
        }
    }


    /// <summary>
    /// ParDiaSizeArray holds groups of rows of three numbers each, which ToString prints as the
    /// Param2, Param1 and Thickness columns. A non-numeric axis stores an index into its string
    /// list instead of a value.
    /// </summary>
    [Serializable]
    public class ThicknessTable
    {
        public string Id;

        public string xName = "Param1";

        public bool xIsNumeric = true;

        public string yName = String.Empty;

        public bool yIsNumeric = true;

        public double[][][] ParDiaSizeArray;

        public double minX;

        public double maxX;

        public bool useMinMax;

        public string xDefaultValue;

        public string[] xStringValues;

        public string yDefaultValue;

        public string[] yStringValues;


        public override string ToString()
        {
            String str = String.Empty;

            str += Id + ":";

            if (ParDiaSizeArray != null)
            {
                int i, j;
                double val, th;

                string header = string.Format("\n{0}\t{1}\t{2}\n", "Param2", "Param1", "Thickness");
                str += header;
                str += "\n";

                for (i = 0; i < ParDiaSizeArray.Length; i++)
                {
                    // The Param2 column is taken only from the first row of each group, so every
                    // row of group i prints the same value.
                    val = ParDiaSizeArray[i][0][0];

                    for (j = 0; j < ParDiaSizeArray[i].Length; j++)
                    {
                        th = ParDiaSizeArray[i][j][1];
                        double size = ParDiaSizeArray[i][j][2];

                        // On a non-numeric axis that has a string list, the number is truncated to
                        // an int and used as the list index, and the chosen string is quoted. For
                        // example, x index 1.0 with strings a, b, c prints "b". Numbers here use
                        // the current culture.
                        string str_value = (!yIsNumeric && yStringValues != null) ? string.Format("\"{0}\"", yStringValues[(int)val]) : string.Format("{0}", val);
                        string str_th = (!xIsNumeric && xStringValues != null) ? string.Format("\"{0}\"", xStringValues[(int)th]) : string.Format("{0}", th);
                        string str_size = string.Format("{0}", size);

                        str += string.Format("{0}\t{1}\t{2}\n", str_value, str_th, str_size);
                    }
                }
            }

            return str;
        }
    }


    /// <summary>
    /// Each row of ParDiaSizeArrayEx stores parameter values or string-list indexes at positions 0
    /// to 5 and the resulting size at position 6. The per-parameter arrays use the same positions
    /// and start with seven slots.
    /// </summary>
    [Serializable]
    public class ThicknessTableEx
    {
        public string Id;

        public string valName = "A";

        public int resultIndex = -1;

        public string[] parName = new string[7];

        public string[] parDefaultValue = new string[7];

        public double[] parMin = new double[7];

        public double[] parMax = new double[7];

        public int[] parDesc = new int[7];

        public string[][] parStringValues = new string[7][];

        public bool[] parIsNumeric = new bool[7];

        public bool[] parUseMinMax = new bool[7];

        public string[] parDefaultNoValueMsg = new string[7];

        public double[][][] ParDiaSizeArray;

        public double[][] ParDiaSizeArrayEx;

        public bool useMinMax;


        /// <summary>
        /// Maps each column header name to its row position, 0 to 6. Because it is XmlIgnore, it
        /// always comes from this initializer and never from the file.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, int> vArrayIndexMapByColumnHeader = new Dictionary<string, int>
        {
            { Symeza.Proc_Calc_Base.NameInner_, 0 },
            { Symeza.Proc_Calc_Base.NameOuter_, 1 },
            { Symeza.Proc_Calc_Base.NameThickness_, 2 },
            { Symeza.Proc_Calc_Base.NameNotDupPar_, 3 },
            { Symeza.Proc_Calc_Base.NameParam4_, 4 },
            { Symeza.Proc_Calc_Base.NameParam5_, 5 },
            { Symeza.Proc_Calc_Base.NameNotDupVal_, 6 },
        };

        public string parOrderInDialog;

        public string defaultNoValueMessage;


        public override string ToString()
        {
            String str = String.Empty;

            str += Id + ":";

            str += "{" + (String.IsNullOrWhiteSpace(defaultNoValueMessage) ? "null" : defaultNoValueMessage) + "}\n";

            if (ParDiaSizeArrayEx != null)
            {
                int i, j, k;
                double[] array;

                string[] header_columns = new string[]
                {
                    Symeza.Proc_Calc_Base.NameInner_,
                    Symeza.Proc_Calc_Base.NameOuter_,
                    Symeza.Proc_Calc_Base.NameThickness_,
                    Symeza.Proc_Calc_Base.NameNotDupPar_,
                    Symeza.Proc_Calc_Base.NameParam4_,
                    Symeza.Proc_Calc_Base.NameParam5_
                };

                List<string> header_list = new List<string>();
                // Only parameters whose parName is set become columns, in the header and in every
                // row alike. Example: with parName set at 0 and 2 only, the header holds the inner
                // and thickness names plus Size, and the row 22, 0, 20, 0, 0, 0, 40 prints as 22,
                // 20 and 40 separated by tabs.
                for (i = 0; i < header_columns.Length; i++)
                    if (parName[i] != null)
                        header_list.Add(string.Format("{0}", header_columns[i]));

                string output_colum_name = "Size";

                string header = string.Format("{0}\t{1}\n", String.Join("\t", header_list), output_colum_name);
                str += header;

                for (k = 0; k < ParDiaSizeArrayEx.Length; k++)
                {
                    array = ParDiaSizeArrayEx[k];

                    List<string> list = new List<string>();
                    // The loop stops before the last entry. Each row must hold at least seven
                    // numbers, since position 6 is read as the size.
                    for (j = 0; j < array.Length - 1; j++)
                        if (parName[j] != null)
                        {
                            String tmp = RetrieveParameterStringValue(array, j);
                            tmp = string.Format("{0}", tmp);
                            list.Add(tmp);
                        }

                    double size = array[6];
                    string str_size = string.Format("{0}", size);

                    str += string.Format("{0}\t{1}\n", String.Join("\t", list), str_size);
                }
            }

            return str;
        }

        /// <summary>
        /// A parameter counts as numeric when parIsNumeric is set or it has no string list. Then
        /// the value is formatted with the invariant culture, so 0.5 always prints "0.5". Otherwise
        /// the value is truncated to an int and picks that entry of parStringValues[pi], and an
        /// index outside the list throws.
        /// </summary>
        internal String RetrieveParameterStringValue(double[] array, int pi)
        {
            System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;

            return (parIsNumeric[pi] || parStringValues[pi] == null) ? String.Format(inv, "{0}", array[pi]) : String.Format("{0}", parStringValues[pi][(int)array[pi]]);
        }

        /// <summary>
        /// Same rule as the row overload, applied to a single value already taken out of a row.
        /// </summary>
        internal String RetrieveParameterStringValue(double valueOrIndex, int pi)
        {
            System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;

            return (parIsNumeric[pi] || parStringValues[pi] == null) ? String.Format(inv, "{0}", valueOrIndex) : String.Format("{0}", parStringValues[pi][(int)valueOrIndex]);
        }


        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone shares every array and the header
        /// map with this table. Writing an element through one is seen by the other, but assigning
        /// a new array to a field of the clone is not.
        /// </summary>
        internal ThicknessTableEx Clone()
        {
            return (ThicknessTableEx)this.MemberwiseClone();
        }
    }
}
