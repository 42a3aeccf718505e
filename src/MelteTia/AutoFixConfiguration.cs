/*
 * Holds the auto-fix rule list, read from an XML file by XmlSerializer, which needs the type and
 * its field to be public.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace MelteTia
{
    /// <summary>
    /// The auto-fix rules kept in auto_fix.xml beside the add-in.
    /// </summary>
    [Serializable]
    public class AutoFixConfiguration
    {
        public List<AutoFixRule> AutoFixRules;

        internal static AutoFixConfiguration Deserialize(string path)
        {
            using (var reader = new StreamReader(path))
            {
                // A missing file or malformed XML throws from here.
                return (AutoFixConfiguration)new XmlSerializer(typeof(AutoFixConfiguration)).Deserialize(reader);
            }
        }
    }
}
