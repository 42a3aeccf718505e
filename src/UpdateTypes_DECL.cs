using System;
using System.Collections.Generic;
using System.Windows.Forms;

internal static class PageDownloader
{
	internal static string Download(string url, bool flag) { throw new NotImplementedException("FILL"); }
}

internal sealed class IniFile
{
	internal IniFile(string path) { throw new NotImplementedException("FILL"); }
}

internal sealed class UpdateManifest
{
	internal UpdateManifest(IniFile file) { throw new NotImplementedException("FILL"); }
	internal ManifestHeader Header;
	internal Dictionary<string, RegionEntry> Families;
	internal Dictionary<string, CustomDictionaryEntry> Tables;
	internal sealed class ManifestHeader { internal string BuildDate; internal string Version; }
}

internal static class VersionHelper
{
	internal static Version ParseVersion(string text) { throw new NotImplementedException("FILL"); }
}

internal sealed class UpdaterDialog : Form
{
	internal UpdaterDialog(string reportName, string updaterPath) { throw new NotImplementedException("FILL"); }
}

internal sealed class RegionEntry
{
	internal string Name, Version, FileName, Url;
	internal string cex { get { throw new NotImplementedException("FILL"); } }
}

internal sealed class CustomDictionaryEntry
{
	internal string Name, Code, Version, FileName, Url;
	internal string cfc { get { throw new NotImplementedException("FILL"); } }
}

internal sealed class ReportExporter
{
	internal Form ParentForm;
	internal void OnPromptToSendEmailEx(string outputPath, string directory, bool rawPrint, bool sendLog, bool appendLog) { throw new NotImplementedException("FILL"); }
}
