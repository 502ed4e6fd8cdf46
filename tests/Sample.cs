using System;
using System.IO;

static class Sample
{
    // The shipped sample configuration, config/RemuxConfig.xml at the repo root
    public static string ConfigPath()
    {
        var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "config", "RemuxConfig.xml")))
            dir = dir.Parent;
        return Path.Combine(dir.FullName, "config", "RemuxConfig.xml");
    }
}
