/// <summary>
/// One family file: in the update manifest FileName is the address it is downloaded from, and
/// LocalFileName the name it is kept under locally.
/// </summary>
internal sealed class RegionEntry
{
    internal string Name, Version, FileName;

    internal string Url { get { return FileName; } }

    internal string LocalFileName { get { return Name + "~" + Version + ".pcotool"; } }

    internal string GetKey()
    {
        return Name;
    }

    public override string ToString()
    {
        return Name + "," + Version + "," + FileName;
    }
}
