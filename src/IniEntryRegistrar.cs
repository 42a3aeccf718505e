/*
 * Records region files and custom dictionary files in an INI file, one section per kind, with each
 * entry stored as a comma-separated line under a numeric key. Adding an entry first reads the
 * section into a dictionary keyed by the entry's GetKey, deleting the old keys as it reads. It
 * then replaces or inserts the new entry and writes every entry back under keys numbered from 1.
 * Each add opens the INI file anew from the stored path, so nothing is cached between calls.
 */
using MelteTia.Data;
using Symeza;
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class IniEntryRegistrar {
    public IniEntryRegistrar(string iniPath) {
        this.iniPath = iniPath;
    }
    internal void AddRegion(Region region, string filePath) {
        // The stored FileName is basePath, then a table string, then only the file-name part of
        // filePath, so the directory of filePath is dropped.
        RegionEntry entry = new RegionEntry {
            Name = region.Name,
            Version = region.Version,
            FileName = basePath + StringTable.Get(-1999507326) + System.IO.Path.GetFileName(filePath)
        };
        IniFile iniFile = new IniFile(iniPath);
        Dictionary<string, RegionEntry> dictionary = IniEntryRegistrar.LoadRegions(iniFile, true);
        // An entry whose key is already present replaces the old one rather than adding a second
        // line.
        if(dictionary.ContainsKey(entry.GetKey())) {
            dictionary[entry.GetKey()] = entry;
        } else {
            dictionary.Add(entry.GetKey(), entry);
        }
        // The load above deleted the old keys, so this rewrite renumbers densely. For example,
        // keys 1 and 5 plus one new entry come back as 1, 2 and 3.
        IniEntryRegistrar.SaveDictionaries(iniFile, dictionary);
    }
    internal void AddDictionary(CustomDictionary customDictionary, string filePath) {
        CustomDictionaryEntry entry = new CustomDictionaryEntry {
            Name = customDictionary.Name,
            Code = customDictionary.Code,
            Version = customDictionary.Version
        };
        entry.FileName = basePath + StringTable.Get(-1999507315) + System.IO.Path.GetFileName(filePath);
        IniFile iniFile = new IniFile(iniPath);
        Dictionary<string, CustomDictionaryEntry> dictionary = IniEntryRegistrar.LoadDictionaries(iniFile, true);
        if(dictionary.ContainsKey(entry.GetKey())) {
            dictionary[entry.GetKey()] = entry;
        } else {
            dictionary.Add(entry.GetKey(), entry);
        }
        IniEntryRegistrar.SaveDictionaries(iniFile, dictionary);
    }
    /// <summary>
    /// Numbers keys from 1 in the dictionary's enumeration order. Keys beyond the count are not
    /// removed here, so callers delete the old ones first, as the add methods do by loading with
    /// remove set.
    /// </summary>
    internal static void SaveDictionaries(IniFile iniFile, Dictionary<string, RegionEntry> entries) {
        int num = 1;
        foreach(RegionEntry entry in entries.Values) {
            iniFile.WriteValue(StringTable.Get(-1999532737), (num++).ToString(), entry.ToString());
        }
    }
    internal static void SaveDictionaries(IniFile iniFile, Dictionary<string, CustomDictionaryEntry> entries) {
        int num = 1;
        foreach(CustomDictionaryEntry entry in entries.Values) {
            iniFile.WriteValue(StringTable.Get(-1999532843), (num++).ToString(), entry.ToString());
        }
    }
    /// <summary>
    /// Each value must split on commas into at least three fields (name, version, file name), or
    /// indexing throws IndexOutOfRangeException. A comma inside a field shifts the fields. Two
    /// lines with the same GetKey make Dictionary.Add throw ArgumentException. Keys are deleted
    /// only after every line has parsed, so a failure leaves the section as it was.
    /// </summary>
    internal static Dictionary<string, RegionEntry> LoadRegions(IniFile iniFile, bool remove) {
        string section = StringTable.Get(-1999532737);
        string[] keys = iniFile.GetKeys(section);
        Dictionary<string, RegionEntry> dictionary = new Dictionary<string, RegionEntry>();
        foreach(string item in keys) {
            string[] parts = iniFile.ReadValue(section, item, string.Empty).Split(new char[] { ',' });
            RegionEntry entry = new RegionEntry {
                Name = parts[0],
                Version = parts[1],
                FileName = parts[2]
            };
            dictionary.Add(entry.GetKey(), entry);
        }
        if(remove) {
            foreach(string item2 in keys) {
                iniFile.DeleteKey(section, item2);
            }
        }
        return dictionary;
    }
    /// <summary>
    /// Works like LoadRegions but reads four fields: name, code, version and file name.
    /// </summary>
    internal static Dictionary<string, CustomDictionaryEntry> LoadDictionaries(IniFile iniFile, bool remove) {
        string section = StringTable.Get(-1999532843);
        string[] keys = iniFile.GetKeys(section);
        Dictionary<string, CustomDictionaryEntry> dictionary = new Dictionary<string, CustomDictionaryEntry>();
        foreach(string item in keys) {
            string[] parts = iniFile.ReadValue(section, item, string.Empty).Split(new char[] { ',' });
            CustomDictionaryEntry entry = new CustomDictionaryEntry {
                Name = parts[0],
                Code = parts[1],
                Version = parts[2],
                FileName = parts[3]
            };
            dictionary.Add(entry.GetKey(), entry);
        }
        if(remove) {
            foreach(string item2 in keys) {
                iniFile.DeleteKey(section, item2);
            }
        }
        return dictionary;
    }
    private string iniPath = string.Empty;
    /// <summary>
    /// The prefix for the FileName values written by both add methods.
    /// </summary>
    private string basePath = StringTable.Get(-1999507246);
}
