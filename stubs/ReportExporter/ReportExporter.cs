// Stand-in for the external report/e-mail component that the add-in's ReportLauncher.ExportReport
// hands a report to; the real one can't be had. Instead of offering to e-mail the report it writes
// what it was given to report.txt in the given folder.
using System.IO;
using System.Windows.Forms;

public sealed class ReportExporter
{
    public Form ParentForm { get; set; }

    public void OnPromptToSendEmailEx(string outputPath, string directory, bool rawPrint, bool sendLog, bool appendLog)
    {
        Directory.CreateDirectory(directory);
        File.WriteAllText(Path.Combine(directory, "report.txt"), string.Format("{0}\nraw print: {1}, send log: {2}, append log: {3}\n", outputPath, rawPrint, sendLog, appendLog));
    }
}
