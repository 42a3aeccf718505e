/*
 * Checks which help file HelpCmd opens for the host language: the German-named file for German and
 * the generic one otherwise, then Help.html, and finally an exception carrying the resource
 * message when no file exists. Each test moves the real files aside and Dispose puts them back.
 * RunHelp runs the command and waits for a swapped-in file to write its own name to the marker.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelteTia;
using Xunit;

// The help files beside MelteTia.dll are swapped for small executables while a test runs: the
// shell "opens" an executable by running it, so the file chosen tells its name.
public class HelpCmdTests : IDisposable
{
    private static readonly string Folder = AppState.ApplicationPath;
    private static readonly string[] Names = { "HelpButtonGerman.html", "HelpButton.html", "HELP.html", "Help.html" };
    private readonly string marker = Path.Combine(Path.GetTempPath(), "meltetia-help-opened.txt");

    public HelpCmdTests()
    {
        foreach (string name in Names)
            if (File.Exists(Path.Combine(Folder, name))) File.Move(Path.Combine(Folder, name), Path.Combine(Folder, name + ".kept"));
        File.Delete(marker);
    }

    public void Dispose()
    {
        foreach (string name in Names)
        {
            File.Delete(Path.Combine(Folder, name));
            if (File.Exists(Path.Combine(Folder, name + ".kept"))) File.Move(Path.Combine(Folder, name + ".kept"), Path.Combine(Folder, name));
        }
    }

    private void WriteHelpFile(string name)
    {
        string path = Path.Combine(Folder, name);
        // A shell script that writes its own name to the marker; chmod makes it executable, so
        // these tests need a Unix shell.
        File.WriteAllText(path, "#!/bin/sh\necho " + name + " > " + marker + "\n");
        Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
    }

    private string RunHelp(LanguageType language)
    {
        var document = new Document(Path.Combine(Path.GetTempPath(), "model.rvt"), new Application(language));
        string message = string.Empty;
        new HelpCmd().Execute(new ExternalCommandData(new UIApplication(new UIDocument(document))), ref message, new ElementSet());
        // Polls at most 100 times at 50 ms, about five seconds; if the marker never appears,
        // ReadAllText throws.
        for (int i = 0; i < 100 && !File.Exists(marker); i++) Thread.Sleep(50);
        return File.ReadAllText(marker).Trim();
    }

    [Fact]
    public void HelpOpensTheFileOfTheHostLanguageElseTheGenericOne()
    {
        WriteHelpFile("HelpButtonGerman.html");
        WriteHelpFile("HelpButton.html");
        Assert.Equal("HelpButtonGerman.html", RunHelp(LanguageType.German));
        // The marker is removed between runs, so the second wait only sees the French run's write.
        File.Delete(marker);
        Assert.Equal("HelpButton.html", RunHelp(LanguageType.French));
    }

    [Fact]
    public void HelpFallsBackToTheGeneralNamesThenReportsTheMissingFile()
    {
        WriteHelpFile("Help.html");
        // Only Help.html exists, so the German run falls through the language names to it; once it
        // is deleted, Execute itself throws.
        Assert.Equal("Help.html", RunHelp(LanguageType.German));
        File.Delete(Path.Combine(Folder, "Help.html"));
        Exception error = Assert.Throws<Exception>(() => RunHelp(LanguageType.German));
        Assert.Equal(HelpCmdResources.Excep_FileNotFound, error.Message);
    }
}
