using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelteTia;
using MelteTia.Data;
using Region = MelteTia.Data.Region;

/// <summary>
/// The region repository: the region files in the add-in's region folder, and for each region
/// its saved configurations, kept as XML files in a folder named after the region file and
/// lying beside it.
/// </summary>
internal sealed class ConfigurationList
{
	internal List<string> GetConfigurationFiles()
	{
		string folder = Path.Combine(AppState.ApplicationPath, StringTable.Get(-1999532737));
		if (!Directory.Exists(folder))
		{
			return new List<string>();
		}
		return Directory.GetFiles(folder, "*.xml").OrderBy(file => file).ToList();
	}

	/// <summary>
	/// Every region file, keyed by the region's label.
	/// </summary>
	internal Dictionary<string, Region> GetRegions()
	{
		return GetConfigurationFiles().Select(Region.Deserialize).ToDictionary(region => region.VerName);
	}

	/// <summary>
	/// The groups of a region are the languages of its product descriptions.
	/// </summary>
	internal static List<string> GetGroupNames(Region region)
	{
		return Description.DistinctLanguages((region.Products ?? new Product[0]).Where(product => product.Descriptions != null).SelectMany(product => product.Descriptions));
	}

	/// <summary>
	/// The saved configurations of the region, and its default configuration unless one of them
	/// has taken its name.
	/// </summary>
	internal List<RegionConfiguration> GetRegionConfigurations(Region region)
	{
		var configurations = new List<RegionConfiguration>();
		string folder = GetFolder(region.Filename);
		if (Directory.Exists(folder))
		{
			foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(file => file))
			{
				RegionConfiguration configuration = RegionConfiguration.Load(file);
				configuration.RegionFile = Path.GetFileNameWithoutExtension(region.Filename);
				configurations.Add(configuration);
			}
		}
		RegionConfiguration defaultConfiguration = RegionConfiguration.FromRegion(region);
		if (!configurations.Any(configuration => configuration.Name == defaultConfiguration.Name))
		{
			// The region's own defaults have no file: the editor keeps them as they are (no edit,
			// save, export or delete) until they are added under a name of their own.
			defaultConfiguration.SetHasPendingChanges(true);
			configurations.Insert(0, defaultConfiguration);
		}
		return configurations;
	}

	/// <summary>
	/// Saves the configuration under its name in its region's folder. Without overwrite, the
	/// file of another configuration of that name is kept and the save fails.
	/// </summary>
	internal void SaveConfiguration(RegionConfiguration configuration, bool overwrite)
	{
		string folder = GetFolder(configuration.RegionFile);
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, configuration.Name + ".xml");
		if (!overwrite && File.Exists(path) && configuration.GetSavePath() != path)
		{
			throw new IOException(path);
		}
		RegionConfiguration.Save(configuration, path);
		configuration.isLoaded = false;
	}

	private static string GetFolder(string regionFile)
	{
		return Path.Combine(AppState.ApplicationPath, StringTable.Get(-1999532737), Path.GetFileNameWithoutExtension(regionFile));
	}
}
