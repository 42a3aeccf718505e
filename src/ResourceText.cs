using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ResourceText
{
    private static global::System.Resources.ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal ResourceText()
    {
    }

    internal static global::System.Resources.ResourceManager ResourceManager()
    {
        if (resourceMan == null)
        {
            resourceMan = new global::System.Resources.ResourceManager(StringTable.Get(-1999560023), typeof(ResourceText).Assembly);
        }
        return resourceMan;
    }

    internal static CultureInfo GetCulture()
    {
        return resourceCulture;
    }

    internal static void SetCulture(CultureInfo culture)
    {
        resourceCulture = culture;
    }
}
