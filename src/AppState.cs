using System.Collections.Generic;
using System.IO;
using MelteTia;
using Region = MelteTia.Data.Region;

/// <summary>
/// Process-wide state of the add-in: its folders, the duct size separators of the document, the
/// result sentinels of the thickness calculation, the per-field flag bits, and the region model,
/// region, configuration, repository, column mapper and group of the current run.
/// </summary>
internal static class AppState
{
	/// <summary>
	/// The bit of each editable field in a row's two flag words.
	/// </summary>
	internal static Dictionary<string, int> FieldFlags = new Dictionary<string, int> { { StringTable.Get(-1999505853), 1 }, { StringTable.Get(-1999528722), 2 }, { StringTable.Get(-1999528712), 4 } };

	private static RegionModel regionModel;
	private static Region region;
	private static RegionConfiguration regionConfiguration;
	private static ConfigurationList regionRepository;
	private static ColumnMapper columnMapper;
	private static string groupName;

	/// <summary>
	/// The add-in folder: help files, region data, templates, icons and the update files are
	/// kept beside MelteTia.dll.
	/// </summary>
	internal static string ApplicationPath
	{
		get { return Path.GetDirectoryName(typeof(App).Assembly.Location); }
	}

	internal static string ConnectorSeparator { get; set; }
	internal static string RoundDuctSizePrefix { get; set; }
	internal static string RoundDuctSizeSuffix { get; set; }
	internal static string RectangularDuctSizeSeparator { get; set; }
	internal static string RectangularDuctSizeSuffix { get; set; }
	internal static string OvalDuctSizeSeparator { get; set; }
	internal static string OvalDuctSizeSuffix { get; set; }

	// Calculation results below zero: no formula, no table row found, data outside the
	// table (the caller names the column), and no value. Region messages use the ids between
	// IncompleteData and NoValue.
	internal const int NoFormula = -1;
	internal const int NotFound = -2;
	internal const int IncompleteData = -4;
	internal const int NoValue = -100;

	internal static RegionModel GetRegionModel()
	{
		// RunCommand clears the model when it ends, so the next run starts with a new one.
		if (regionModel == null)
		{
			regionModel = new RegionModel();
		}
		return regionModel;
	}

	internal static void SetRegionModel(RegionModel model)
	{
		regionModel = model;
	}

	internal static Region GetRegion()
	{
		return region;
	}

	internal static void SetRegion(Region value)
	{
		region = value;
	}

	internal static RegionConfiguration GetActiveRegionConfig()
	{
		return regionConfiguration;
	}

	internal static void SetRegionConfiguration(RegionConfiguration value)
	{
		regionConfiguration = value;
	}

	internal static ConfigurationList GetRegionRepository()
	{
		if (regionRepository == null)
		{
			regionRepository = new ConfigurationList();
		}
		return regionRepository;
	}

	internal static ColumnMapper GetColumnMapper()
	{
		return columnMapper;
	}

	internal static void SetColumnMapper(ColumnMapper value)
	{
		columnMapper = value;
	}

	internal static string GetGroupName()
	{
		return groupName;
	}

	internal static void SetGroupName(string value)
	{
		groupName = value;
	}
}
