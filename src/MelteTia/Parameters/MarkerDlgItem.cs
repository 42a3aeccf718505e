/*
 * Plain mutable record of a name, a description and two string lists, all null until assigned.
 */
using System.Collections.Generic;

namespace MelteTia.Parameters
{
    internal sealed class MarkerDlgItem
    {
        internal string Name;
        internal string Description;
        internal List<string> RootProperties;
        internal List<string> MarkProperties;
    }
}
