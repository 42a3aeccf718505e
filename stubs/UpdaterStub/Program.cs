// Stand-in for the updater program on the update server's share, which can't be had: it installs
// nothing, only says that it ran, on the console and in UpdaterStub.log beside itself.
using System;
using System.IO;

public static class UpdaterStub
{
    public static void Main(string[] args)
    {
        string line = "UpdaterStub ran at " + DateTime.Now.ToString("s");
        Console.WriteLine(line);
        File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdaterStub.log"), line + Environment.NewLine);
    }
}
