namespace Symeza
{
    /// <summary>
    /// Column headers of the seven parameter slots of a ThicknessTableEx row (inner and outer
    /// diameter, thickness, two free parameters, and the not-duplicated parameter and value).
    /// The not-duplicated parameter is the column a lookup searches by range and pairs with the
    /// value column, which is the result when the table names no result column (slot 6, printed
    /// as the size by ThicknessTableEx.ToString).
    /// </summary>
    internal static class Proc_Calc_Base
    {
        internal const string NameInner_ = "Inner";
        internal const string NameOuter_ = "Outer";
        internal const string NameThickness_ = "Thickness";
        internal static readonly string NameNotDupPar_ = StringTable.ra(-1999532180);
        internal const string NameParam4_ = "Param4";
        internal const string NameParam5_ = "Param5";
        internal static readonly string NameNotDupVal_ = StringTable.ra(-1999532322);
    }
}
