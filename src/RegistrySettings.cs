/*
 * Reads and writes per-user string settings under one root path in HKEY_CURRENT_USER, split into a
 * "RegionFile" subkey for file paths, a "Batch Download..." subkey for the dialog's choices and an
 * "Update" subkey for update sources. Getters open the subkey read-only and return a default when
 * the subkey or the value is missing; setters create the subkey when it does not exist. The key
 * handles are not closed here.
 */
using Microsoft.Win32;
using System;
using System.Linq;

internal sealed class RegistrySettings
{
	public RegistrySettings()
	{
	}

	private static string GetRootKeyPath()
	{
		// The trailing backslash lets subkey names be appended directly.
		return "Software\\EvraRen\\AutoCammer\\";
	}

	internal static string GetBasePath()
	{
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "RegionFile"));
		if (registryKey == null)
		{
			// With no subkey, the default file name from ReportLauncher is returned; the same
			// default is used when only the value is missing.
			return ReportLauncher.GetDefaultFileName();
		}
		object value = registryKey.GetValue("RegionFile", ReportLauncher.GetDefaultFileName());
		return value.ToString();
	}

	internal static void SetBasePath(string value)
	{
		Registry.CurrentUser.CreateSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "RegionFile")).SetValue("RegionFile", value);
	}

	internal static string GetFallbackPath()
	{
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "RegionFile"));
		if (registryKey == null)
		{
			return RegistrySettings.GetBasePath();
		}
		// Falls back in order: the OpenLoadFile value, then the RegionFile path from GetBasePath,
		// then the launcher default; GetBasePath runs for the default even when OpenLoadFile
		// exists.
		object value = registryKey.GetValue("OpenLoadFile", RegistrySettings.GetBasePath());
		return value.ToString();
	}

	internal static void SetFallbackPath(string value)
	{
		Registry.CurrentUser.CreateSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "RegionFile")).SetValue("OpenLoadFile", value);
	}

	internal static string GetFileName()
	{
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "RegionFile"));
		if (registryKey == null)
		{
			return string.Empty;
		}
		object value = registryKey.GetValue("BatchFilename", string.Empty);
		return value.ToString();
	}

	internal static void SetFileName(string value)
	{
		Registry.CurrentUser.CreateSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "RegionFile")).SetValue("BatchFilename", value);
	}

	public static string GetRegionName()
	{
		// Returns null when the subkey is missing but an empty string when only the value is
		// missing; GetSavedRegionKey treats both as unset.
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "Batch Download..."));
		if (registryKey == null)
		{
			return null;
		}
		object value = registryKey.GetValue("BatchRegion", string.Empty);
		return value.ToString();
	}

	public static void SetRegionName(string value)
	{
		Registry.CurrentUser.CreateSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "Batch Download...")).SetValue("BatchRegion", value);
	}

	public static string GetCategoryName()
	{
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "Batch Download..."));
		if (registryKey == null)
		{
			return null;
		}
		object value = registryKey.GetValue("BatchRecipe", string.Empty);
		return value.ToString();
	}

	public static void SetCategoryName(string value)
	{
		Registry.CurrentUser.CreateSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "Batch Download...")).SetValue("BatchRecipe", value);
	}

	public static string GetGroupName()
	{
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "Batch Download..."));
		if (registryKey == null)
		{
			return null;
		}
		object value = registryKey.GetValue("BatchResortCriteria", string.Empty);
		return value.ToString();
	}

	public static void SetGroupName(string value)
	{
		Registry.CurrentUser.CreateSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "Batch Download...")).SetValue("BatchResortCriteria", value);
	}

	internal static string GetUpdateSource(string name, string defaultValue)
	{
		// Points the update check at another server: "ManifestUrl" and "UpdaterPath" under
		// "Update"; the add-in's own addresses are the defaults.
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "Update"));
		if (registryKey == null)
		{
			return defaultValue;
		}
		object value = registryKey.GetValue(name, defaultValue);
		return value.ToString();
	}

	internal static bool GetShowOption()
	{
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "Batch Download..."));
		if (registryKey == null)
		{
			return false;
		}
		// Stored through bool.ToString as "True" or "False", so the text is lowercased before
		// comparing; any other text reads as false.
		object value = registryKey.GetValue("Part3E", "false");
		return value.ToString().ToLower() == "true";
	}

	internal static void SetShowOption(bool value)
	{
		Registry.CurrentUser.CreateSubKey(string.Concat(RegistrySettings.GetRootKeyPath(), "Batch Download...")).SetValue("Part3E", value.ToString());
	}
}
