/*
 * Tests UpdateManager.CheckForUpdate against an HttpListener-based server that serves a manifest
 * and files from a temporary site folder. Each test writes files into the site and data folders
 * and calls Serve, which writes the manifest and registry settings and starts the server. It then
 * calls RunCheck, which runs the check on its own STA thread and answers every message box. The
 * test inspects the data folders and, through reflection, the manager's private lists. Serve must
 * come before RunCheck, because the check reads the manifest address from the registry key Serve
 * writes; Dispose removes the server, the key and the temporary tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

public class UpdateTests : IDisposable
{
    const string Caption = "Parametric Construction Office Update";
    const string SettingsKey = @"Software\EvraRen\AutoCammer\Update";
    /// <summary>
    /// xUnit builds a new instance for each test, so the GUID gives every test a folder of its own.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "UpdateTests" + Guid.NewGuid().ToString("N"));
    readonly string site, data, families, tables;
    readonly int port;
    HttpListener server;

    public UpdateTests()
    {
        site = Path.Combine(root, "site");
        data = Path.Combine(root, "data");
        families = Path.Combine(data, "Families");
        tables = Path.Combine(data, "SharedParameters");
        Directory.CreateDirectory(site);
        Directory.CreateDirectory(data);
        // Binding to port 0 lets the OS choose a free port; the probe is stopped at once so the
        // server can bind that port later.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
    }

    public void Dispose()
    {
        // server stays null when Serve was given a null version.
        if (server != null) server.Stop();
        // Passing false means no exception is thrown when the key is absent.
        Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
        Directory.Delete(root, true);
    }

    string Url(string name) { return "http://127.0.0.1:" + port + "/" + name; }

    // The add-in's own build, the local build the update check compares with.
    static readonly string LocalBuild = typeof(UpdateManager).Assembly.GetName().Version.ToString();

    // Writes the manifest, points the add-in's update settings at the stand-in server and starts it.
    void Serve(string version, string familyLines, string tableLines, string updaterPath = "")
    {
        // Each line in familyLines and tableLines must end in a newline so the next section header
        // starts its own line; a null version writes an empty Version value.
        File.WriteAllText(Path.Combine(site, "manifest.xml"), "[Header]\nBuildDate=2026-05-01\nVersion=" + version + "\n[S1999532737]\n" + familyLines + "[S1999532843]\n" + tableLines);
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
        {
            key.SetValue("ManifestUrl", Url("manifest.xml"));
            key.SetValue("UpdaterPath", updaterPath);
        }
        // With a null version, nothing listens on the port, so fetching the manifest fails.
        if (version != null) server = UpdateServer.Start(site, port);
    }

    // Runs the check on a UI thread of its own, answering each message box it shows; returns
    // "caption|text" of every box.
    static List<string> RunCheck(UpdateManager manager, string folder, DialogResult answer)
    {
        List<string> shown = new List<string>();
        Exception error = null;
        Thread thread = new Thread(() =>
        {
            // A Forms timer ticks on this thread's message loop, and the modal loop of
            // MessageBox.Show keeps pumping it, so Tick runs while CheckForUpdate is blocked on a
            // box.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Boxes that already have a DialogResult are skipped, so a box that is still
                    // closing when the timer ticks again is not recorded twice.
                    if (box.GetType().DeclaringType != typeof(MessageBox) || box.InvokeRequired || box.DialogResult != DialogResult.None) continue;
                    // This relies on MessageBox showing a Form class nested in MessageBox that has
                    // a private msgbox_text field.
                    shown.Add(box.Text + "|" + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    // Setting DialogResult on the modal form closes it and makes MessageBox.Show
                    // return answer.
                    box.DialogResult = answer;
                }
            };
            timer.Start();
            // An exception on this thread would not reach xUnit, so it is kept and rethrown after
            // Join with its original stack trace.
            try { manager.CheckForUpdate(folder); }
            catch (Exception e) { error = e; }
            timer.Dispose();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        return shown;
    }

    /// <summary>
    /// A misspelt name makes GetField return null, and the call then throws NullReferenceException.
    /// </summary>
    static T Field<T>(UpdateManager manager, string name)
    {
        return (T)typeof(UpdateManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
    }

    [Fact]
    public void FindDownloadsTheListedFilesThatAreMissingAndListsThem()
    {
        File.WriteAllText(Path.Combine(site, "alpha.rfa"), "alpha 2");
        File.WriteAllText(Path.Combine(site, "table.txt"), "table 1");
        Directory.CreateDirectory(families);
        File.WriteAllText(Path.Combine(families, "Beta~3.pcotool"), "local beta");
        // Alpha version 2 is missing locally, so it is fetched as Alpha~2.pcotool. Beta~3 already
        // exists, so beta.rfa, which the site lacks, is never requested. Table version 1 goes
        // under SharedParameters.
        Serve(LocalBuild, "1=Alpha,2," + Url("alpha.rfa") + "\n2=Beta,3," + Url("beta.rfa") + "\n", "1=Table,T,1," + Url("table.txt") + "\n");

        UpdateManager manager = new UpdateManager();
        List<string> shown = RunCheck(manager, data, DialogResult.OK);

        Assert.Equal("alpha 2", File.ReadAllText(Path.Combine(families, "Alpha~2.pcotool")));
        Assert.Equal("local beta", File.ReadAllText(Path.Combine(families, "Beta~3.pcotool")));
        Assert.Equal("table 1", File.ReadAllText(Path.Combine(tables, "Table~1.pcotool")));
        // Fetched families are listed in updated and fetched tables in addon.
        Assert.Equal(new[] { "Alpha~2.pcotool" }, Field<List<string>>(manager, "updated"));
        Assert.Equal(new[] { "Table~1.pcotool" }, Field<List<string>>(manager, "addon"));
        string summary = Assert.Single(shown);
        Assert.StartsWith(Caption + "|", summary);
        Assert.Contains("- Alpha~2.pcotool", summary);
        Assert.Contains("- Table~1.pcotool", summary);
    }

    [Fact]
    public void OlderOrUnknownFamiliesAreKeptAsExtraUnlistedTablesDeletedAndEscapingNamesRefused()
    {
        File.WriteAllText(Path.Combine(site, "x.rfa"), "x");
        File.WriteAllText(Path.Combine(site, "table.txt"), "table 1");
        Directory.CreateDirectory(families);
        Directory.CreateDirectory(tables);
        foreach (string name in new[] { "Beta~1", "Beta~3", "Beta~4", "Gamma~1" }) File.WriteAllText(Path.Combine(families, name + ".pcotool"), name);
        File.WriteAllText(Path.Combine(tables, "Table~0.pcotool"), "old");
        File.WriteAllText(Path.Combine(tables, "notes.txt"), "kept");
        // The entry "../FamiliesX" points outside the Families folder.
        Serve(LocalBuild, "1=Beta,3," + Url("x.rfa") + "\n2=../FamiliesX,1," + Url("x.rfa") + "\n", "1=Table,T,1," + Url("table.txt") + "\n");

        UpdateManager manager = new UpdateManager();
        RunCheck(manager, data, DialogResult.OK);

        // Only Beta~1 and Gamma~1 are reported as extra; Beta~4 is not.
        Assert.Equal(new[] { "Beta~1.pcotool", "Gamma~1.pcotool" }, Field<List<string>>(manager, "_extFiles").Select(Path.GetFileName).OrderBy(n => n));
        // Four files remain, so no local family was deleted or replaced.
        Assert.Equal(4, Directory.GetFiles(families).Length);
        Assert.False(File.Exists(Path.Combine(data, "FamiliesX~1.pcotool")));
        Assert.Empty(Field<List<string>>(manager, "updated"));
        // Ordinal order puts the capital "T" before "n". Table~0 was removed and notes.txt stays.
        Assert.Equal(new[] { "Table~1.pcotool", "notes.txt" }, Directory.GetFiles(tables).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
    }

    [Fact]
    public void ServerDownShowsTheFailureAndLeavesTheLocalFilesAlone()
    {
        Directory.CreateDirectory(tables);
        File.WriteAllText(Path.Combine(tables, "Table~1.pcotool"), "local");
        Serve(null, "", "");

        List<string> shown = RunCheck(new UpdateManager(), data, DialogResult.OK);

        // The one box shown contains the manifest URL that could not be fetched.
        Assert.Contains(Url("manifest.xml"), Assert.Single(shown));
        Assert.True(File.Exists(Path.Combine(tables, "Table~1.pcotool")));
    }

    [Fact]
    public void ANewerBuildOnTheServerOffersTheInstallerAndYesStartsTheUpdater()
    {
        string updater = Path.Combine(root, "UpdaterStub.exe");
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdaterStub.exe"), updater);
        File.WriteAllText(Path.Combine(site, "alpha.rfa"), "alpha 2");
        Serve("99.0.0.0", "1=Alpha,2," + Url("alpha.rfa") + "\n", "", updater);

        List<string> shown = RunCheck(new UpdateManager(), data, DialogResult.Yes);

        Assert.StartsWith(Caption + "|Install new update?", Assert.Single(shown));
        string log = Path.Combine(root, "UpdaterStub.log");
        // The updater runs in another process, so the test polls for its log for up to 300 × 100
        // ms, 30 seconds.
        for (int i = 0; i < 300 && !File.Exists(log); i++) Thread.Sleep(100);
        Assert.Contains("UpdaterStub ran", File.ReadAllText(log));
        // Families is never created, so no family was downloaded once the installer was chosen.
        Assert.False(Directory.Exists(families));
    }
}
