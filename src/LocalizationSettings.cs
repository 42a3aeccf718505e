/*
 * Holds the language choice for one culture: its key, its English name and a dictionary of text
 * overrides. The constructor resolves the English name from the cultures known to .NET and loads
 * the stored dictionaries from path. It takes overrides from the culture's own entry if present,
 * otherwise from the stored last-used entry, then the stored default entry, then the caller's
 * fallback, then an empty dictionary. The static lookups match culture names by substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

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

using System.Data;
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

internal sealed class LocalizationSettings
{
    string englishName;
    string cultureKey;
    string nativeName;
    Dictionary<string, string> overrides;

    public LocalizationSettings(string culture, string path, Dictionary<string, string> fallback = null)
    {
        this.SetCultureKey(culture);
        this.SetEnglishName(GetCultureEnglishName(culture));

        Dictionary<string, Symeza.CustomDictionary> dictionaries = DictionaryStore.Load(path, false);
        if (dictionaries.ContainsKey(culture))
        {
            this.SetOverrides(dictionaries[culture].Dict);
        }
        else if (dictionaries.ContainsKey("SYMEZA_LAST_USED"))
        {
            this.SetOverrides(dictionaries["SYMEZA_LAST_USED"].Dict);
        }
        else if (dictionaries.ContainsKey("SYMEZA_DEFAULT"))
        {
            this.SetOverrides(dictionaries["SYMEZA_DEFAULT"].Dict);
        }
        else
        {
            // Without a fallback an empty dictionary is set, so this branch leaves overrides
            // non-null for callers of GetOverrides.
            if (fallback != null) this.SetOverrides(fallback);
            else this.SetOverrides(new Dictionary<string, string>());
        }
    }

    internal string GetEnglishName() { return englishName; }
    internal void SetEnglishName(string e) { englishName = e; }

    internal string GetCultureKey() { return cultureKey; }
    internal void SetCultureKey(string e) { cultureKey = e; }

    internal string GetNativeName() { return nativeName; }
    internal void SetNativeName(string e) { nativeName = e; }

    internal Dictionary<string, string> GetOverrides() { return overrides; }
    internal void SetOverrides(Dictionary<string, string> e) { overrides = e; }

    /// <summary>
    /// Matches every culture whose Name contains e, case-sensitively, so "en" also matches "en-US"
    /// and "en-GB", and an empty e matches all of them. One match gives its display name, none
    /// gives e in quotes, and several give the first match's name followed by " (N entries)".
    /// </summary>
    static internal string GetCultureDisplayName(string e)
    {
        var result = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(c => c.Name.Contains(e)).ToList();
        if (result.Count == 1) return result[0].DisplayName;
        else if (result.Count == 0) return "\"" + e + "\"";
        else return result[0].DisplayName + string.Format(" ({0} entries)", result.Count);
    }

    /// <summary>
    /// Uses the same matching as GetCultureDisplayName but returns EnglishName, which does not
    /// depend on the current UI language.
    /// </summary>
    static internal string GetCultureEnglishName(string e)
    {
        var result = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(c => c.Name.Contains(e)).ToList();
        if (result.Count == 1) return result[0].EnglishName;
        else if (result.Count == 0) return "\"" + e + "\"";
        else return result[0].EnglishName + string.Format(" ({0} entries)", result.Count);
    }
}
