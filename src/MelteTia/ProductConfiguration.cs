/*
 * Holds the product chosen for one system path, written by XmlSerializer as the path, shape, prod
 * and t attributes plus a tt list of thickness rows. Private fields back both the public
 * properties and the internal accessors. The shape and the rows reach the XML through proxy
 * properties that convert a nullable enum or a dictionary to a serializable form. The row stack
 * has no serialized member and exists only in memory.
 */
namespace MelteTia
{
    using System.Collections.Generic;
    using MelteTia.Data;
    using System.Xml.Serialization;
    using System.Linq;

    public class ProductConfiguration
    {



        private string _systemPath;

        [XmlAttribute("path")]
        public string SystemPath
        {
            get { return _systemPath; }
            set { _systemPath = value; }
        }


        private Product.Shape? _shape;

        internal Product.Shape? GetShape()
        {
            return _shape;
        }

        internal void SetShape(Product.Shape? shape)
        {
            _shape = shape;
        }

        /// <summary>
        /// A null shape is written as an empty string and read back as null.
        /// </summary>
        [XmlAttribute("shape")]
        public string XmlProxy2
        {
            get
            {
                return GetShape().ToString();
            }
            set
            {
                // Enum.Parse here is case-sensitive and throws on a name that is not a
                // Product.Shape member, so an unknown shape attribute fails the read.
                SetShape(string.IsNullOrEmpty(value) ? (Product.Shape?)null : (Product.Shape)System.Enum.Parse(typeof(Product.Shape), value));
            }
        }


        private string _productName;

        [XmlAttribute("prod")]
        public string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }


        /// <summary>
        /// Stays 0 when the t attribute is absent.
        /// </summary>
        private int _defaultThickness;

        [XmlAttribute("t")]
        public int DefaultThickness
        {
            get { return _defaultThickness; }
            set { _defaultThickness = value; }
        }


        private Dictionary<int, string> _thicknessTable;

        private Stack<Dictionary<int, string>> _thicknessTableStack;


        internal Dictionary<int, string> GetThicknessRows()
        {
            return _thicknessTable;
        }

        internal void SetThicknessRows(Dictionary<int, string> thicknessTable)
        {
            _thicknessTable = thicknessTable;
        }

        internal Stack<Dictionary<int, string>> GetRowStack()
        {
            return _thicknessTableStack;
        }

        internal void SetRowStack(Stack<Dictionary<int, string>> thicknessTableStack)
        {
            _thicknessTableStack = thicknessTableStack;
        }


        /// <summary>
        /// Rows are keyed by integer, and null maps to null both ways. A key repeated in the XML
        /// makes ToDictionary throw.
        /// </summary>
        [XmlArray("tt")]
        [XmlArrayItem("ttrow")]
        public Symeza.KeyValuePairSerializable<int, string>[] XmlProxy1
        {
            get
            {
                Dictionary<int, string> d = GetThicknessRows();
                return d == null ? null : d.Select(kv => kv.ToKeyValuePairSerializable()).ToArray();
            }
            set
            {
                SetThicknessRows(value == null ? null : value.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
            }
        }
    }
}
