/*
 * Reads an INI-style file once into nested dictionaries and serves every read from memory. Each
 * write, and each delete that removes a key, rewrites the whole file from those dictionaries.
 * Lines before the first header, and lines with no '=' or a leading '=', are dropped on load.
 * Since Save writes only the dictionaries, such lines and the comment lines do not survive the
 * first change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// A settings file of [section] headers and key=value lines. Section and key names compare without
/// case, lines starting with ';' are comments, and a missing file reads as empty. Every change
/// writes the whole file again.
/// </summary>
internal sealed class IniFile
{
    private readonly string path;
    /// <summary>
    /// Headers that differ only in case, such as "[Main]" and "[MAIN]", share one inner dictionary,
    /// and the key keeps the spelling seen first.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

    internal IniFile(string path)
    {
        this.path = path;
        if (!File.Exists(path)) return;

        Dictionary<string, string> section = null;
        foreach (string text in File.ReadAllLines(path))
        {
            string line = text.Trim();
            // The split point is found before the header test. For "Size = 10" it is 5, which
            // gives key "Size" and value "10". An '=' at position 0 makes the line be skipped.
            int equals = line.IndexOf('=');
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                // A repeated header reopens the same dictionary, so its keys merge with the
                // earlier block and later values win.
                section = GetSection(line.Substring(1, line.Length - 2).Trim());
            }
            else if (section != null && equals > 0 && !line.StartsWith(";"))
            {
                // The split is at the first '=', so "a=b=c" gives key "a" and value "b=c". A
                // duplicate key keeps the last value read.
                section[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }
    }

    internal string ReadValue(string section, string key, string defaultValue)
    {
        Dictionary<string, string> values;
        string value;
        // A missing section or key returns defaultValue unchanged, even when that is null.
        if (sections.TryGetValue(section, out values) && values.TryGetValue(key, out value)) return value;
        return defaultValue;
    }

    internal string[] GetKeys(string section)
    {
        Dictionary<string, string> values;
        // Returns a copied array, so callers may change the file while they loop over it. An
        // unknown section gives an empty array, not null.
        return sections.TryGetValue(section, out values) ? values.Keys.ToArray() : new string[0];
    }

    internal void WriteValue(string section, string key, string value)
    {
        // The section is created when missing. Every call rewrites the whole file.
        GetSection(section)[key] = value;
        Save();
    }

    internal void DeleteKey(string section, string key)
    {
        Dictionary<string, string> values;
        // The file is rewritten only when a key was actually removed. A section left empty stays
        // and is written as a bare header.
        if (sections.TryGetValue(section, out values) && values.Remove(key)) Save();
    }

    private Dictionary<string, string> GetSection(string name)
    {
        Dictionary<string, string> values;
        if (!sections.TryGetValue(name, out values))
        {
            values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            sections.Add(name, values);
        }
        return values;
    }

    private void Save()
    {
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, Dictionary<string, string>> section in sections)
        {
            text.AppendLine("[" + section.Key + "]");
            foreach (KeyValuePair<string, string> value in section.Value) text.AppendLine(value.Key + "=" + value.Value);
        }
        // Replaces the file's whole content.
        File.WriteAllText(path, text.ToString());
    }
}
