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

    // The registry defaults that the program's start seeds (Module1.InitAppConfigRegistry)
    public static void InitAppConfigRegistry() =>
        typeof(GarleRio.RemuxCommon.CLogTsIdMapper).Assembly.GetType("Module1")
            .GetMethod("InitAppConfigRegistry", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
}
