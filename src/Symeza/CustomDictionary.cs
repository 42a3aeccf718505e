/*
 * Stores a coded, named and versioned string-to-string dictionary in XML and renders it as
 * readable text. KeyValuePairSerializable carries each pair through XmlSerializer, since the
 * dictionary itself is kept out of the XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Symeza
{
    [Serializable]
    public class CustomDictionary
    {
        public CustomDictionary() { }

 
        public string Code { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public string Filename { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        internal Dictionary<string, string> Dict { get; set; }

        [System.Xml.Serialization.XmlArray("Dictionary")]
        [System.Xml.Serialization.XmlArrayItem("Item")]
        public KeyValuePairSerializable<string, string>[] XmlProxy
        {
            // Each pair becomes a struct; the setter rebuilds Dict, throwing on a repeated key,
            // and null maps to null.
            get
            {
                if (Dict == null) return null;
                return Dict.Select(x => new KeyValuePairSerializable<string, string>(x)).ToArray();
            }
            set
            {
                Dict = (value != null) ? value.ToDictionary(x => x.Key, x => x.Value) : null;
            }

        }

        /// <summary>
        /// Having the same name as object.ToString, it hides rather than overrides it, so only
        /// calls on a CustomDictionary-typed reference reach it. It writes three header lines, then
        /// one key &gt; value line per entry, or a null marker when Dict is null.
        /// </summary>
        internal string ToString()
        {
            StringBuilder s = new StringBuilder("---- Custom Dictionary -----\n");
            s.AppendLine("קוד: " + this.Code);
            s.AppendLine("תאור: " + this.Name);
            s.AppendLine("גירסא: " + this.Version);
            if (Dict == null)
            {
                s.AppendLine("<<< Dictionary Is NULL >>>");
                return s.ToString();
            }
            foreach (string key in this.Dict.Keys)
            {
                s.AppendLine(key + "    >    " + this.Dict[key]);
            }
            return s.ToString();

        }
    }

    /// <summary>
    /// Needed because KeyValuePair has read-only Key and Value, which XmlSerializer cannot fill;
    /// the settable properties here are written as attributes, which suits simple types such as
    /// string.
    /// </summary>
    [Serializable]
    public struct KeyValuePairSerializable<K, V>
    {
        public KeyValuePairSerializable(KeyValuePair<K, V> pair)
        {
            Key = pair.Key;
            Value = pair.Value;
        }
 
        [System.Xml.Serialization.XmlAttribute]
        public K Key { get; set; }
       [System.Xml.Serialization.XmlAttribute]
        public V Value { get; set; }

    }
}
