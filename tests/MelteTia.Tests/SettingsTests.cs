using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using MelteTia;
using MelteTia.Data;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Xunit;

// The region, recipe and configuration settings: SettingsCmd and InsulateCmd started as Revit
// starts them, and the configurations the region repository keeps beside the example region.
public class SettingsTests : IDisposable
{
    /// <summary>
    /// DeleteSubKeyTree is called with false, so a missing subkey raises no error in either the
    /// constructor or Dispose.
    /// </summary>
    private const string BatchKey = @"Software\EvraRen\AutoCammer\Batch Download...";
    private readonly string[] kept;

    public SettingsTests()
    {
        // A value that reads back null is never restored, so whatever a test stored for it stays
        // after Dispose.
        kept = new[] { RegistrySettings.GetRegionName(), RegistrySettings.GetCategoryName(), RegistrySettings.GetGroupName() };
        Registry.CurrentUser.DeleteSubKeyTree(BatchKey, false);
    }

    public void Dispose()
    {
        Registry.CurrentUser.DeleteSubKeyTree(BatchKey, false);
        if (kept[0] != null) RegistrySettings.SetRegionName(kept[0]);
        if (kept[1] != null) RegistrySettings.SetCategoryName(kept[1]);
        if (kept[2] != null) RegistrySettings.SetGroupName(kept[2]);
    }

    private static T Field<T>(object form, string name)
    {
        // GetField returns null for an unknown or public name, and then GetValue throws
        // NullReferenceException.
        return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    // Runs SettingsCmd; while its form is open, act is called on it once.
    private static void RunSettings(Action<Form> act)
    {
        // Execute below is synchronous, so this WinForms timer can only tick while the command
        // pumps messages for its form; until the form is visible, each tick returns and polling
        // goes on every 100 ms.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "RegionParameterForm" && f.Visible);
            if (form == null) return;
            // The timer is stopped before act runs, so a click or close inside act that pumps
            // messages cannot start act a second time.
            timer.Stop();
            act(form);
        };
        timer.Start();
        string message = string.Empty;
        new MelteTia.SettingsCmd().Execute(StandInModel.CommandData(StandInModel.Build(false)), ref message, new ElementSet());
        // If the form never appeared, act never ran, and nothing here fails the test.
        timer.Dispose();
    }

    [Fact]
    public void InsulateGoesFromTheSelectionToTheEditorTableWhereAHiddenTypeNameStopsIt()
    {
        Document document = StandInModel.Build(false);
        var ui = new UIDocument(document);
        // The selection holds pipe 100 and duct 200 from the uninsulated model, so the command
        // starts from a selection rather than from existing insulation.
        ui.Selection.SetElementIds(new[] { new ElementId(100), new ElementId(200) });
        var log = new StringWriter();
        var listener = new TextWriterTraceListener(log);
        Trace.Listeners.Add(listener);
        string message = string.Empty;
        Result result = new MelteTia.InsulateCmd().Execute(new ExternalCommandData(new UIApplication(ui)), ref message, new ElementSet());
        Trace.Listeners.Remove(listener);
        listener.Flush();

        Assert.Equal(Result.Succeeded, result);
        Assert.Equal("Example.xml", RegistrySettings.GetRegionName());
        Assert.Contains("dataType", log.ToString());
        Assert.Contains("EditInsulation", log.ToString());
    }

    [Fact]
    public void SettingsRunStoresTheChoicesThatTheNextStartAndInsulateReadBack()
    {
        RunSettings(form =>
        {
            // SelectedItem is compared to a string, so these combo boxes hold plain string items.
            Assert.Equal("Example Region (v.1.0", Field<ComboBox>(form, "regionComboBox").SelectedItem);
            Field<ComboBox>(form, "recipeComboBox").SelectedItem = "English_USA";
            Field<ComboBox>(form, "resortComboBox").SelectedItem = "Standard";
            // The click stores the three choices; the second run below must show them already
            // selected.
            Field<Button>(form, "runButton").PerformClick();
        });

        Assert.Equal("Example.xml", RegistrySettings.GetRegionName());
        Assert.Equal("English_USA", RegistrySettings.GetGroupName());
        Assert.Equal("Standard", RegistrySettings.GetCategoryName());

        RunSettings(form =>
        {
            Assert.Equal("English_USA", Field<ComboBox>(form, "recipeComboBox").SelectedItem);
            Assert.Equal("Standard", Field<ComboBox>(form, "resortComboBox").SelectedItem);
            form.Close();
        });

        // The cached region model is cleared before the load steps run in this order, so the
        // active configuration and group checked below come from the stored names.
        AppState.SetRegionModel(null);
        InsulationCommand.LoadConfigurationFile();
        InsulationCommand.SelectRegionConfiguration();
        InsulationCommand.EnsureRegionSelected();
        Assert.Equal("Standard", AppState.GetActiveRegionConfig().Name);
        Assert.Equal("English_USA", AppState.GetGroupName());
    }

    [Fact]
    public void ASavedConfigurationReadsBackByNameWithItsThicknessDefaults()
    {
        AppState.SetRegionModel(null);
        InsulationCommand.LoadConfigurationFile();
        Region region = AppState.GetRegion();
        RegionConfiguration copy = QueryHelpers.ConfigurationsByName(AppState.GetRegionRepository().GetRegionConfigurations(region))["Standard"];
        copy.Name = "Copy";
        var defaults = new ProductConfiguration { SystemPath = "S1999527449S1999535166SupplyAir", ProductName = "Duct Board", DefaultThickness = 50 };
        defaults.SetShape(Product.Shape.Rectangular);
        defaults.SetThicknessRows(new Dictionary<int, string> { { 1, "50" } });
        copy.ProdThicknessConfigs.Add(defaults);
        // isLoaded is set true only so the assertion after SaveConfiguration can show that saving
        // clears it.
        copy.isLoaded = true;
        try
        {
            AppState.GetRegionRepository().SaveConfiguration(copy, false);
            Assert.False(copy.isLoaded);

            Dictionary<string, RegionConfiguration> byName = QueryHelpers.ConfigurationsByName(AppState.GetRegionRepository().GetRegionConfigurations(region));
            // Sorting makes the check independent of the order the repository returns
            // configurations in.
            Assert.Equal(new[] { "Copy", "Economy", "Standard" }, byName.Keys.OrderBy(k => k));
            ProductConfiguration read = QueryHelpers.ProductConfigsFiltered(byName["Copy"], defaults.SystemPath, Product.Shape.Rectangular, "Duct Board").Single();
            Assert.Equal(50, read.DefaultThickness);
            Assert.Equal("50", read.GetThicknessRows()[1]);
            Assert.Equal(copy.GetSavePath(), byName["Copy"].GetSavePath());

            // The configuration is reloaded from the file just written and its save path is
            // cleared: with false the save throws IOException, and with true the same save goes
            // through.
            var other = RegionConfiguration.Load(copy.GetSavePath());
            other.RegionFile = copy.RegionFile;
            other.SetSavePath(null);
            Assert.Throws<IOException>(() => AppState.GetRegionRepository().SaveConfiguration(other, false));
            AppState.GetRegionRepository().SaveConfiguration(other, true);
        }
        finally
        {
            // The saved file is deleted even after a failed assertion, so Copy does not show up in
            // the configuration list of later tests.
            File.Delete(copy.GetSavePath());
        }
    }

    [Fact]
    public void ARegionWithoutSavedConfigurationsOffersItsDefaultsLocked()
    {
        string folder = Path.Combine(AppState.ApplicationPath, StringTable.Get(-1999532737));
        string bare = Path.Combine(folder, "Bare.xml");
        // The copy shares the example region's content under a new file name, so the repository
        // holds no saved configurations for it and offers only the unsaved Standard default, with
        // pending changes and no save path.
        File.Copy(Path.Combine(folder, "Example.xml"), bare, true);
        try
        {
            RegionConfiguration defaults = AppState.GetRegionRepository().GetRegionConfigurations(Region.Deserialize(bare)).Single();
            Assert.Equal("Standard", defaults.Name);
            Assert.True(defaults.GetHasPendingChanges());
            Assert.Null(defaults.GetSavePath());
        }
        finally
        {
            File.Delete(bare);
        }
    }
}
