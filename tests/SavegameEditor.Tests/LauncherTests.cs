using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the launcher's scene in its own application domain, so each test starts with fresh statics.
/// </summary>
public class Session : MarshalByRefObject
{
    public Session()
    {
        Launcher.Build();
    }

    public string Command(string line)
    {
        return Player.Command(line);
    }
}

public class LauncherTests : IDisposable
{
    protected AppDomain Domain;
    protected Session Launcher;
    protected string Folder = Path.Combine(Path.GetTempPath(), "launcher" + Guid.NewGuid().ToString("N"));

    public LauncherTests()
    {
        Directory.CreateDirectory(Path.Combine(Folder, "Mods"));
        Directory.CreateDirectory(Path.Combine(Folder, "langs"));
        foreach (string lang in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "langs")))
            File.Copy(lang, Path.Combine(Folder, "langs", Path.GetFileName(lang)));
    }

    protected void Start()
    {
        Directory.SetCurrentDirectory(Folder);
        Domain = AppDomain.CreateDomain("launcher", null, AppDomain.CurrentDomain.SetupInformation);
        Launcher = (Session)Domain.CreateInstanceAndUnwrap(typeof(Session).Assembly.FullName, typeof(Session).FullName);
        Launcher.Command("frames 60");
    }

    public void Dispose()
    {
        if (Domain != null)
            AppDomain.Unload(Domain);
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(Folder, true);
    }

    protected string Screen()
    {
        return Launcher.Command("screen");
    }

    /// <summary>
    /// Number of the first control drawn whose kind and text start as given, e.g. "Button  Save".
    /// </summary>
    protected int Find(string control)
    {
        string line = Screen().Split('\n').First(l => l.Substring(l.IndexOf(' ') + 1).StartsWith(control));
        return int.Parse(line.Substring(0, line.IndexOf(' ')));
    }

    protected void Click(string control, int frames = 20)
    {
        Launcher.Command("click " + Find(control));
        Launcher.Command("frames " + frames);
    }

    [Fact]
    public void TabsLanguageAndPopupQueue()
    {
        Start();
        Assert.Contains("Button   Mods", Screen());
        Assert.Contains("Button   Savegame editor", Screen());

        Click("Button   Savegame editor");
        // The game path window is open, and the save folder window waits for it.
        Assert.Contains("Box Savegames", Screen());
        Assert.Contains("Window Game path", Screen());
        Assert.DoesNotContain("Window Savegame folder", Screen());
        Click("Button Ignore");
        Assert.Contains("Window Savegame folder", Screen());

        Click("Button  english", 10);
        Click("Button  german");
        Assert.Contains("Box Spielstände", Screen());
        Assert.Contains("Button   Spielstand-Editor", Screen());
    }
}
