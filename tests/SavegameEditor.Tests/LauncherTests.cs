/*
 * Runs the launcher scene in a separate application domain and drives it through text commands,
 * finding controls by how they are drawn in the screen listing. Each test gets a temporary folder
 * holding Mods/ and langs/. Start makes it the current directory and must run before any command.
 * Dispose unloads the domain and deletes the folder. OpenEditor writes test saves with
 * Saves.Write, starts the launcher and waits for the editor. Tests read files back through
 * Written, and Key gives the file name of a named save. Until runs frames so that asynchronous
 * loading and saving can finish before an assertion.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using SavegameEditor;
using Serialization;
using Xunit;

/// <summary>
/// Runs the launcher's scene in its own application domain, so each test starts with fresh statics.
/// </summary>
public class Session : MarshalByRefObject
{
    public Session()
    {
        // Because the scene is built in the constructor, it exists as soon as
        // CreateInstanceAndUnwrap hands back the proxy.
        Launcher.Build();
    }

    // What the command prints, the engine's own output included.
    public string Command(string line)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // The console is restored even when Player.Command throws, and the engine's console text
        // is appended after the command's return value.
        try { return Player.Command(line) + output; }
        finally { Console.SetOut(console); }
    }
}

public class LauncherTests : IDisposable
{
    protected AppDomain Domain;
    protected Session Launcher;
    /// <summary>
    /// A new GUID per test instance gives every test its own folder.
    /// </summary>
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
        // The current directory is process-wide and is set before the scene is built, so the
        // launcher finds config.dat, langs/ and Mods/ in Folder.
        Directory.SetCurrentDirectory(Folder);
        // The new domain reuses this domain's setup so that it loads the same assemblies.
        Domain = AppDomain.CreateDomain("launcher", null, AppDomain.CurrentDomain.SetupInformation);
        // Session derives from MarshalByRefObject, so this is a proxy and every command runs
        // inside the new domain.
        Launcher = (Session)Domain.CreateInstanceAndUnwrap(typeof(Session).Assembly.FullName, typeof(Session).FullName);
        Launcher.Command("frames 60");
    }

    public void Dispose()
    {
        // Tests that never called Start have no domain to unload.
        if (Domain != null)
            AppDomain.Unload(Domain);
        // The current directory is moved off Folder before Folder is deleted with all its
        // contents.
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(Folder, true);
    }

    protected string Screen()
    {
        return Launcher.Command("screen");
    }

    /// <summary>
    /// Number of the first control drawn whose kind and text start as given, e.g. "Button  Save",
    /// after the one starting with after, when given.
    /// </summary>
    protected int Find(string control, string after = "")
    {
        // Each line's leading number is cut off. The index returned is then used as the control
        // number in click, type and slide commands.
        string[] lines = Screen().Split('\n').Select(l => l.Substring(l.IndexOf(' ') + 1)).ToArray();
        // An empty after matches the first line, so from is 0. If after isn't drawn, from is -1
        // and FindIndex throws.
        int from = Array.FindIndex(lines, l => l.StartsWith(after));
        // -1 means the control isn't drawn, which Until and several asserts rely on.
        return Array.FindIndex(lines, from, l => l.StartsWith(control));
    }

    protected void Click(string control, int frames = 20, string after = "")
    {
        // By default, 20 frames run after the click so that its effect is drawn.
        Launcher.Command("click " + Find(control, after));
        Launcher.Command("frames " + frames);
    }

    /// <summary>
    /// Types into the first text field after the control starting with label.
    /// </summary>
    protected void Type(string label, string text)
    {
        Launcher.Command("type " + Find("TextField", label) + " " + text);
        Launcher.Command("frames 5");
    }

    /// <summary>
    /// Runs frames until the control is drawn, or with gone until it is no longer drawn.
    /// </summary>
    protected void Until(string control, bool gone = false)
    {
        // This runs up to 100 rounds of 10 frames plus a 10 ms sleep. The loop stops as soon as
        // the control's presence matches gone.
        for (int i = 0; i < 100 && Find(control) < 0 != gone; i++)
        {
            Launcher.Command("frames 10");
            System.Threading.Thread.Sleep(10);
        }
        // If it times out, the failure message includes the whole screen.
        Assert.True(Find(control) < 0 == gone, control + (gone ? " still" : " not") + " drawn:\n" + Screen());
    }

    [Fact]
    public void TabsLanguageAndPopupQueue()
    {
        Start();
        // Tab labels are drawn with three leading spaces.
        Assert.Contains("Button   Mods", Screen());
        Assert.Contains("Button   Savegame editor", Screen());
        // The three social icons are consecutive controls starting at the first SocialIcons
        // texture.
        int icon = Find("Texture SocialIcons");
        foreach (string site in new[] { "facebook", "twitter", "youtube" })
        {
            Launcher.Command("click " + icon++);
            // Each icon click must print exactly one OpenURL line on the next frame.
            Assert.Equal(new[] { "OpenURL http://www." + site + ".com/JalrevoLP" }, Launcher.Command("frames 1").Split('\n').Where(l => l.StartsWith("OpenURL")));
        }

        Click("Button   Savegame editor");
        // The game path window is open, and the save folder window waits for it.
        Assert.Contains("Box Savegames", Screen());
        Assert.Contains("Window Game path", Screen());
        Assert.DoesNotContain("Window Savegame folder", Screen());
        // Ignoring the game path lets the waiting save folder window show.
        Click("Button Ignore");
        Assert.Contains("Window Savegame folder", Screen());

        // The english button opens the language list, and german is picked from it.
        Click("Button  english", 10);
        Click("Button  german");
        Assert.Contains("Box Spielstände", Screen());
        Assert.Contains("Button   Spielstand-Editor", Screen());

        AppDomain.Unload(Domain);
        // A fresh domain starts with fresh statics, so German labels after the restart show the
        // language was kept on disk.
        Start();
        Assert.Contains("Button   Spielstand-Editor", Screen());
    }

    /// <summary>
    /// The save folder inside Folder, created only by the tests that need it.
    /// </summary>
    protected string Saves_ { get { return Path.Combine(Folder, "saves"); } }

    /// <summary>
    /// A save folder with the main save (health 50) and, when other is given, a second save named so
    /// with health 70; the launcher is started on it and shows the loaded main save.
    /// </summary>
    protected void OpenEditor(string other = null)
    {
        Directory.CreateDirectory(Saves_);
        // The main save's file, written with health 50.
        Saves.Write(Path.Combine(Saves_, "PlayerPrefsFile___RESUME__.dat"), 50);
        if (other != null)
            Saves.Write(Path.Combine(Saves_, "PlayerPrefsFile_" + other + ".dat"), 70);
        // Because savepath is preset in config.dat, the editor goes straight to loading without
        // asking for a folder.
        File.WriteAllText(Path.Combine(Folder, "config.dat"), "savepath=" + Saves_);
        Start();
        // The game path window opens first on every start here and is dismissed.
        Click("Button Ignore");
        Click("Button   Savegame editor");
        Until("Label Health");
    }

    protected LevelSerializer.LevelData Written(string key)
    {
        return Saves.Read(Path.Combine(Saves_, "PlayerPrefsFile_" + key + ".dat"));
    }

    protected void Save()
    {
        Click("Button  Save", 5);
        // A save is complete once the saving label is gone.
        Until("Label Saving savegame...", true);
    }

    [Fact]
    public void SaveFolderIsAskedForAndKept()
    {
        Directory.CreateDirectory(Saves_);
        Saves.Write(Path.Combine(Saves_, "PlayerPrefsFile_Other.dat"), 70);
        Start();
        Click("Button Ignore");
        Click("Button   Savegame editor");
        Type("Window Savegame folder", Saves_);
        Click("Button  OK");
        // The folder holds only a named save and no main save, so OK is refused and the window
        // stays.
        Assert.Contains("Window Savegame folder", Screen());

        Saves.Write(Path.Combine(Saves_, "PlayerPrefsFile___RESUME__.dat"), 50);
        // Once the main save exists and a few frames have run, the same folder is accepted.
        Launcher.Command("frames 5");
        Click("Button  OK");
        Until("Label Health");
        Assert.Contains("savepath=" + Saves_, File.ReadAllText(Path.Combine(Folder, "config.dat")));
        // This opens the save list, where Other is drawn right after the main save.
        Click("Button Main savegame", 10);
        Assert.Matches("Button Main savegame\n\\d+ Button Other\n", Screen());

        // A save that can't be read ends its loading and shows none of its values.
        File.WriteAllText(Path.Combine(Saves_, "PlayerPrefsFile_" + Key("Other") + ".dat"), "not a save");
        Click("Button Other");
        Until("Label Loading savegame...", true);
        Assert.True(Find("Label Health") < 0, Screen());
    }

    [Fact]
    public void PlayerAndInventoryEditsAreSaved()
    {
        OpenEditor();
        Type("Label Health", "55");
        Type("Label Sun rotation", "0.5");
        // A slide of -90 on the time of day is stored as 270 in the save.
        Launcher.Command("slide " + Find("HorizontalSlider", "Label Time of day") + " -90");
        Launcher.Command("frames 5");
        Click("Button Inventory");
        Type("Label Lizard skins", "3");
        // Turning off the Tools filter hides lizard skins, and the search for rock then hides
        // ropes.
        Click("Toggle [x] Tools");
        Assert.Equal(-1, Find("Label Lizard skins"));
        Type("Label Search", "rock");
        Assert.Equal(-1, Find("Label Ropes"));
        Type("Label Rocks", "99");
        // With maximums in force, the 99 typed for rocks is shown as 5 in the field right after
        // the label.
        Assert.Equal(Find("Label Rocks") + 1, Find("TextField [fieldRocks] 5"));

        Click("Button Settings");
        // The toggle drawn after the maximums label lifts the limit, so the second 99 is kept.
        Click("Toggle", 20, "Label Ignore inventory maximums");
        Click("Button Inventory");
        Type("Label Rocks", "99");
        Save();

        LevelSerializer.LevelData level = Written("__RESUME__");
        Assert.Equal(55, level.Get<PlayerStats>("player").Health);
        Assert.Equal(270, level.Get<TheForestAtmosphere>("atmosphere").TimeOfDay);
        Assert.Equal(0.5f, level.Get<TheForestAtmosphere>("atmosphere").RotationSpeed);
        Assert.Equal(99, level.Get<PlayerInventory>("player").Rocks);
        Assert.Equal(3, level.Get<PlayerInventory>("player").LizardSkins);
        Assert.Equal(0, level.Get<PlayerInventory>("player").BombTimed);
    }

    [Fact]
    public void UnsavedChangesAskBeforeAnotherSaveLoads()
    {
        OpenEditor("Other");
        Type("Label Health", "55");
        Type("Label Battery charge", "30");
        Type("Label Sun rotation", "0.5");
        Launcher.Command("slide " + Find("HorizontalSlider", "Label Time of day") + " -90");
        Save();
        // Nothing is unsaved here, so picking Other from the list loads it without asking.
        Click("Button Main savegame", 10);
        Click("Button Other");
        Until("TextField [field0] 70");
        Click("Button Other", 10);
        Click("Button Main savegame");
        Until("TextField [field0] 55");
        // This unsaved health edit makes the next switch ask first.
        Type("Label Health", "60");
        Click("Button Main savegame", 10);
        Click("Button Other");
        Click("Button  Cancel");
        Assert.Equal(-1, Find("Window Unsaved changes"));
        // Cancel keeps the main save loaded with its edit and closes the list.
        Assert.True(Find("TextField [field0] 60") > 0 && Find("Button Main savegame") > 0 && Find("Button Other") < 0, Screen());

        Click("Button Main savegame", 10);
        Click("Button Other");
        // Continue drops the edit and loads Other.
        Click("Button  Continue");
        Until("TextField [field0] 70");
    }

    [Fact]
    public void BuildingEditsReachTheFile()
    {
        OpenEditor();
        Click("Button Buildings");
        // The wall's position is drawn on the line right after its name.
        Assert.Equal(Find("Label Wall") + 1, Find("Label {x:1; y:2; z:3}"));
        // The control just before a building's label selects that building.
        Launcher.Command("click " + (Find("Label Wall") - 1));
        Launcher.Command("frames 10");
        Type("Label Position", "7");
        Type("Label Scale", "2");
        Click("Button Wall", 10);
        Click("Button Storages", 10);
        // Wall's type button opens the type list, and Storages then Log holder turns the wall into
        // a log holder.
        Click("Button Log holder");
        Type("Label Logs", "5");
        Launcher.Command("click " + (Find("Label Stick holder") - 1));
        Launcher.Command("frames 10");
        // The stick holder is selected, and Remove building asks for confirmation.
        Click("Button  Remove building");
        // Another building chosen while the window asks is not the one removed.
        Launcher.Command("click " + (Find("Label Wall") - 1));
        Launcher.Command("frames 10");
        Click("Button  Remove");
        Save();

        LevelSerializer.LevelData level = Written("__RESUME__");
        Transform wall = new GameObject("wall").transform;
        UnitySerializer.DeserializeInto(level.StoredItems.First(d => d.Name == "wall").Data, wall);
        Assert.Equal(7, wall.localPosition.x);
        Assert.Equal(2, wall.localScale.x);
        // The wall's stored class id must now be the BuiltClassIDs entry at index 230.
        Assert.Equal(Constants.BuiltClassIDs[230], level.StoredObjectNames.First(i => i.Name == "wall").ClassId);
        Assert.Equal(5, level.Get<LogHolder>("LogHolder1_0").Logs);
        // This string holds the Active flags of children 1 to 7 in order: five active and two
        // inactive, matching the five logs set above.
        Assert.Equal("1111100", string.Concat(Enumerable.Range(1, 7).Select(i => level.StoredObjectNames.First(o => o.Name == "LogHolder1_" + i).Active ? 1 : 0)));
        // The stick holder is gone, together with its child.
        Assert.DoesNotContain(level.StoredObjectNames, i => i.Name == "sh" || i.Name == "sh_0");
        Assert.Equal(6, level.Get<Craft_Structure>("bp").WoodNeeded);
        Assert.Equal(4, level.Get<Craft_Structure>("bp").WoodAdded);

        // A second wall turned into a log holder gets children of its own, and a later edit of the
        // sun rotation still reaches the file.
        Launcher.Command("click " + (Find("Label Wall") - 1));
        Launcher.Command("frames 10");
        Click("Button Wall", 10);
        Click("Button Storages", 10);
        Click("Button Log holder");
        Save();
        Click("Button Player");
        Type("Label Sun rotation", "0.5");
        Save();
        level = Written("__RESUME__");
        Assert.Equal(Constants.BuiltClassIDs[230], level.StoredObjectNames.First(i => i.Name == "wall2").ClassId);
        // The second holder's children are named LogHolder2_ and parented to wall2.
        Assert.Equal("wall2", level.StoredObjectNames.First(o => o.Name == "LogHolder2_0").ParentName);
        Assert.Equal(0.5f, level.Get<TheForestAtmosphere>("atmosphere").RotationSpeed);
    }

    /// <summary>
    /// The file key of a named save: the MD5 of its name in upper-case hex.
    /// </summary>
    protected static string Key(string name)
    {
        // The name is hashed in the platform's default encoding, and X2 gives two upper-case hex
        // digits per byte, 32 characters in all.
        byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.Default.GetBytes(name));
        return string.Concat(hash.Select(b => b.ToString("X2")));
    }

    protected string[] Backups(string name)
    {
        // A save's backups live in Backups_ plus its key, beside its file. GetFiles throws if that
        // folder doesn't exist.
        return Directory.GetFiles(Path.Combine(Saves_, "Backups_" + Key(name))).Select(Path.GetFileName).ToArray();
    }

    [Fact]
    public void RenameAndBackups()
    {
        OpenEditor("Other");
        Click("Button Main savegame", 10);
        Click("Button Other");
        Until("TextField [field0] 70");
        Click("Button Settings");
        Click("Button  Create backup");
        Type("Window Create backup", "b1");
        Click("Button  Create backup");
        Click("Button Player");
        Type("Label Health", "80");
        Click("Button Settings");
        // Saving under a new name moves the file to the new name's key and takes its backups
        // along.
        Type("Label Name", "Renamed");
        Save();
        Assert.Equal(80, Written(Key("Renamed")).Get<PlayerStats>("player").Health);
        Assert.False(File.Exists(Path.Combine(Saves_, "PlayerPrefsFile_" + Key("Other") + ".dat")));
        Assert.Equal(new[] { "b1.bkp" }, Backups("Renamed"));

        // Loading backup b1 brings back health 70, which the next save writes.
        Click("Button b1");
        Click("Button  Load backup");
        Until("Label Loading savegame...", true);
        Save();
        Assert.Equal(70, Written(Key("Renamed")).Get<PlayerStats>("player").Health);

        // Two backups in a row, which can have the same time, are both listed.
        foreach (string name in new[] { "b2", "b3" })
        {
            Click("Button  Create backup");
            Type("Window Create backup", name);
            Click("Button  Create backup");
        }
        Click("Button b3");
        // Each removal asks for confirmation before it happens.
        Click("Button  Remove backup");
        Click("Button  Remove");
        Click("Button b2");
        Click("Button  Remove backup");
        Click("Button  Remove");
        Assert.Equal(new[] { "b1.bkp" }, Backups("Renamed"));
        Click("Button  Remove all backups");
        Click("Button  Remove");
        Assert.Empty(Backups("Renamed"));

        // A rename to the name of a save with backups fails on moving the backup folder; the
        // other save's file is put back and this one's is kept.
        Saves.Write(Path.Combine(Saves_, "PlayerPrefsFile_" + Key("Taken") + ".dat"), 90);
        // An existing backup folder for Taken is enough to make the move fail.
        Directory.CreateDirectory(Path.Combine(Saves_, "Backups_" + Key("Taken")));
        Type("Label Name", "Taken");
        Save();
        Assert.Equal(90, Written(Key("Taken")).Get<PlayerStats>("player").Health);
        Assert.Equal(70, Written(Key("Renamed")).Get<PlayerStats>("player").Health);
    }

    [Fact]
    public void SaveAsAndDelete()
    {
        OpenEditor();
        Click("Button  Save as");
        Type("Window Save as", "Copy");
        Click("Toggle [x]");
        // The toggle in the Save as window is clicked before this first save as Copy.
        Click("Button  Save", 5);
        Until("Label Saving savegame...", true);
        Assert.Equal(50, Written(Key("Copy")).Get<PlayerStats>("player").Health);
        Until("Button Copy");

        Click("Button Copy", 10);
        Click("Button Main savegame");
        Until("Label Loading savegame...", true);
        Type("Label Health", "65");
        Click("Button  Save as");
        Type("Window Save as", "Copy");
        Click("Button  Save", 5);
        Until("Label Saving savegame...", true);
        Assert.Equal(65, Written(Key("Copy")).Get<PlayerStats>("player").Health);
        // Saving again as the existing Copy leaves exactly one backup of it.
        Assert.Single(Backups("Copy"));
        Click("Button Copy", 10);
        // With the list open, Copy is drawn twice.
        Assert.Equal(2, Screen().Split('\n').Count(l => l.EndsWith("Button Copy")));

        Click("Button  Delete");
        Click("Button  Remove");
        // After the delete, another save is loaded.
        Until("Label Loading savegame...", true);
        Assert.False(File.Exists(Path.Combine(Saves_, "PlayerPrefsFile_" + Key("Copy") + ".dat")));
        Assert.False(Directory.Exists(Path.Combine(Saves_, "Backups_" + Key("Copy"))));
        Click("Button  Delete");
        // A second Delete opens no confirmation window.
        Assert.Equal(-1, Find("Window Delete savegame"));
    }
}
