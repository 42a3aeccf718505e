// Stand-in for the add-in's string-hiding helper, which is not part of this source.
// It decodes nothing: every id gives a fixed token made from the id alone ("S" and the digits
// of a negative id, "P" and the digits of a positive one), distinct per id and usable as a
// DataTable column name, an XML name and a file name. Data files and tests speak these tokens.
internal static class StringTable
{
    internal static string Get(int id)
    {
        return (id < 0 ? "S" : "P") + System.Math.Abs((long)id);
    }

    internal static string ra(int id)
    {
        return Get(id);
    }
}
