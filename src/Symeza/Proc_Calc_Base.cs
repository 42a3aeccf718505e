namespace Symeza
{
    /// <summary>
    /// Column headers of the seven parameter slots of a ThicknessTableEx row (inner and outer
    /// diameter, thickness, two free parameters, and the not-duplicated parameter and value).
    /// </summary>
    internal static class Proc_Calc_Base
    {
        internal const string NameInner_ = "Inner";
        internal const string NameOuter_ = "Outer";
        internal const string NameThickness_ = "Thickness";
        internal const string NameNotDupPar_ = "NotDupPar";
        internal const string NameParam4_ = "Param4";
        internal const string NameParam5_ = "Param5";
        internal const string NameNotDupVal_ = "NotDupVal";
    }
}
