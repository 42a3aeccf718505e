/// <summary>
/// One shared-parameter table: in the update manifest FileName is the address it is downloaded
/// from, and LocalFileName the name it is kept under locally.
/// </summary>
internal sealed class CustomDictionaryEntry
{
    internal string Name, Code, Version, FileName;

    internal string Url { get { return FileName; } }

    internal string LocalFileName { get { return Name + "~" + Version + ".pcotool"; } }

    internal string GetKey()
    {
        return Name;
    }

    public override string ToString()
    {
        return Name + "," + Code + "," + Version + "," + FileName;
    }
}
