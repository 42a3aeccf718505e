using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Resources;

namespace MelteTia
{
    /// <summary>
    /// Names of the help files and the message shown when none is found (HelpCmdResources.resx).
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal sealed class HelpCmdResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("MelteTia.HelpCmdResources", typeof(HelpCmdResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string File_HelpButton { get { return ResourceManager.GetString("File_HelpButton"); } }

        internal static string File_ext { get { return ResourceManager.GetString("File_ext"); } }

        internal static string File_HELP { get { return ResourceManager.GetString("File_HELP"); } }

        // Resource names may not differ by case alone, so this one carries a suffix.
        internal static string File_Help { get { return ResourceManager.GetString("File_HelpTitleCase"); } }

        internal static string Excep_FileNotFound { get { return ResourceManager.GetString("Excep_FileNotFound"); } }
    }
}
