using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelteTia;
using MelteTia.Data;
using Xunit;

// Region configurations kept by the region repository beside the shipped example region.
public class SettingsTests
{
    public SettingsTests()
    {
        AppState.SetRegionModel(null);
        RegistrySettings.SetRegionName("Example.xml");
        InsulationCommand.LoadConfigurationFile();
    }

    [Fact]
    public void ASavedConfigurationReadsBackByNameWithItsThicknessDefaults()
    {
        Region region = AppState.GetRegionConfiguration();
        RegionConfiguration copy = QueryHelpers.RegionsByName(AppState.GetRegionRepository().GetRegionConfigurations(region))["Standard"];
        copy.Name = "Copy";
        var defaults = new ProductConfiguration { SystemPath = "S1999527449S1999535166SupplyAir", ProductName = "Duct Board", DefaultThickness = 50 };
        defaults.SetShape(Product.Shape.Rectangular);
        defaults.SetThicknessRows(new Dictionary<int, string> { { 1, "50" } });
        copy.ProdThicknessConfigs.Add(defaults);
        copy.isLoaded = true;
        try
        {
            AppState.GetRegionRepository().aeh(copy, false);
            Assert.False(copy.isLoaded);

            Dictionary<string, RegionConfiguration> byName = QueryHelpers.RegionsByName(AppState.GetRegionRepository().GetRegionConfigurations(region));
            Assert.Equal(new[] { "Copy", "Economy", "Standard" }, byName.Keys.OrderBy(k => k));
            ProductConfiguration read = QueryHelpers.ProductConfigsFiltered(byName["Copy"], defaults.SystemPath, Product.Shape.Rectangular, "Duct Board").Single();
            Assert.Equal(50, read.DefaultThickness);
            Assert.Equal("50", read.GetThicknessRows()[1]);
            Assert.Equal(copy.GetSavePath(), byName["Copy"].GetSavePath());

            var other = RegionConfiguration.ckp(copy.GetSavePath());
            other.RegionFile = copy.RegionFile;
            other.SetSavePath(null);
            Assert.Throws<IOException>(() => AppState.GetRegionRepository().aeh(other, false));
            AppState.GetRegionRepository().aeh(other, true);
        }
        finally
        {
            File.Delete(copy.GetSavePath());
        }
    }
}
