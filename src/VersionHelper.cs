using System;

internal static class VersionHelper
{
    /// <summary>
    /// Text that is no version number (empty, or a placeholder such as "Default") counts as 0.0,
    /// older than any real build.
    /// </summary>
    internal static Version ParseVersion(string text)
    {
        Version version;
        return Version.TryParse(text, out version) ? version : new Version(0, 0);
    }
}
