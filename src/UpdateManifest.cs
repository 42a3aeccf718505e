using System.Collections.Generic;

/// <summary>
/// The update server's list of the current build, family files and shared-parameter tables, read
/// from a settings file: section "Header" holds BuildDate and Version, and the two entry sections
/// are the ones IniEntryRegistrar writes (numbered keys, comma-separated fields).
/// </summary>
internal sealed class UpdateManifest
{
    internal UpdateManifest(IniFile file)
    {
        Header = new ManifestHeader();
        Header.BuildDate = file.ReadValue("Header", "BuildDate", string.Empty);
        Header.Version = file.ReadValue("Header", "Version", string.Empty);
        Families = IniEntryRegistrar.LoadRegions(file, false);
        Tables = IniEntryRegistrar.LoadDictionaries(file, false);
    }

    internal ManifestHeader Header;
    internal Dictionary<string, RegionEntry> Families;
    internal Dictionary<string, CustomDictionaryEntry> Tables;

    internal sealed class ManifestHeader
    {
        internal string BuildDate;
        internal string Version;
    }
}
