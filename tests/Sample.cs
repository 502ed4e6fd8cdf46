using System;
using System.IO;
using System.Reflection;
using RemuxControls;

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

    // A play-list edit as the play list of a file input's control hands it on
    public static PlayList.NewPlayListEventArgs PlayListEdit(TsFileInControl ui, Action<PlayList.NewPlayListEventArgs> set)
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        var e = new PlayList.NewPlayListEventArgs();
        set(e);
        PlayList playList = (PlayList)ui.GetType().GetField("playList1", Any).GetValue(ui);
        ((MulticastDelegate)typeof(PlayList).GetField("NewFilePlayListSet", Any).GetValue(playList)).DynamicInvoke(playList, e);
        return e;
    }
}
