/*
 * Runs the launcher executable as its own mono process per session and scripts it through standard
 * input. Each command is followed by an unknown mark command, and output is read up to the reply
 * to it, so every call returns what that command printed. Folder builds a fresh working folder.
 * Launcher finds controls by their drawn text in the screen listing and clicks or types into them.
 * The tests check config.dat, the per-HOME registry file, ModAPI/ModLib, a built mod project and
 * the arguments the game receives. Pack and the last test drive the CreateMod window in-process,
 * which changes the current directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Mono.Cecil;
using Xunit;

/// <summary>
/// Follows the mods panel's jobs in the launcher, started as its own process in a working folder
/// (langs/, Mods/, and the game stand-in when given) and driven by typed commands. Its HOME is that
/// folder, so the registry it writes is its own.
/// </summary>
public class ModsPanelTests
{
    /// <summary>
    /// BaseDirectory may or may not end in a slash; trimming and adding one leaves Bin ending in
    /// exactly one.
    /// </summary>
    static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
    static readonly string Root = Path.GetFullPath(Bin + "../../../../../");
    static readonly string Game = Root + "stubs/Game/bin/";
    static readonly string CoreHooks = Root + "CoreHooks/bin/Debug/net48/CoreHooks.dll";

    class Launcher : IDisposable
    {
        Process Process;
        public string Output = string.Empty;

        public Launcher(string folder)
        {
            // The executable path is quoted in case it holds spaces. Input and output are
            // redirected so that Command can script the launcher.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Bin + "SavegameEditor.exe\"") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            // With HOME pointed at the folder, mono keeps its registry under the folder's .mono/,
            // which the library test reads back.
            info.EnvironmentVariables["HOME"] = folder;
            Process = Process.Start(info);
            // This lets the first frames run before any test reads the screen.
            Command("frames 60");
        }

        // Everything printed up to the stand-in's answer to an unknown command.
        public string Command(string line)
        {
            // The launcher does not know the command mark, and its error line marks where this
            // command's output ends.
            Process.StandardInput.WriteLine(line + "\nmark");
            StringBuilder text = new StringBuilder();
            string l;
            // ReadLine returns null once the process exits, which also ends the loop, so reading
            // after quit does not hang.
            while ((l = Process.StandardOutput.ReadLine()) != null && l != "Unknown command: mark")
                text.AppendLine(l);
            // Output accumulates across calls, so a polling loop can find text printed during
            // earlier frames.
            Output += text;
            return text.ToString();
        }

        public string Screen()
        {
            return Command("screen");
        }

        // Number of the control drawn at the given distance from the first one starting with text.
        public int Find(string text, int offset = 0)
        {
            string[] lines = Screen().Split('\n');
            // Each screen line is a number, a space, then the kind and text. The match skips the
            // number and compares from the kind onward.
            int i = Array.FindIndex(lines, l => l.Substring(l.IndexOf(' ') + 1).StartsWith(text));
            Assert.True(i >= 0, text + " not drawn");
            // offset picks a neighbouring line. For example, -3 from Label Other reaches that
            // row's first toggle, and the number at the start of that line is returned.
            return int.Parse(lines[i + offset].Split(' ')[0]);
        }

        public void Click(string text, int offset = 0)
        {
            Command("click " + Find(text, offset));
            // Thirty frames let the click's effect be drawn before the next screen is read.
            Command("frames 30");
        }

        public void Type(string text)
        {
            // This always types into the first text field on screen, whichever window it belongs
            // to.
            Command("type " + Find("TextField") + " " + text);
            Command("frames 5");
        }

        public void Dispose()
        {
            // After quit, the mark reply never comes, so Command returns when the output stream
            // closes.
            Command("quit");
            Process.WaitForExit();
        }
    }

    /// <summary>
    /// With game set, the whole test game build is copied in, placing TheForest.exe at the folder's
    /// top.
    /// </summary>
    static string Folder(bool game)
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        Directory.CreateDirectory(folder + "Mods");
        Directory.CreateDirectory(folder + "langs");
        foreach (string lang in Directory.GetFiles(Bin + "langs"))
            File.Copy(lang, folder + "langs/" + Path.GetFileName(lang));
        if (game)
            Copy(Game, folder);
        return folder;
    }

    static void Copy(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            // Directories are created file by file because GetFiles with AllDirectories lists only
            // files.
            Directory.CreateDirectory(Path.GetDirectoryName(to + file.Substring(from.Length)));
            File.Copy(file, to + file.Substring(from.Length));
        }
    }

    static string Config(string folder)
    {
        return File.ReadAllText(folder + "config.dat");
    }

    [Fact]
    public void GamePathIsAskedForRefusedWhenMissingIgnoredOrKept()
    {
        string folder = Folder(false);
        using (Launcher launcher = new Launcher(folder))
        {
            // Ignore closes the game path window for this run only, since the next launch asks
            // again.
            launcher.Click("Button Ignore");
            launcher.Command("frames 60");
            Assert.DoesNotContain("Window Game path", launcher.Screen());
        }
        using (Launcher launcher = new Launcher(folder))
        {
            // A path to a file that doesn't exist is refused, and the window stays open.
            launcher.Type(folder + "TheForest.exe");
            launcher.Click("Button OK");
            Assert.Contains("Window Game path", launcher.Screen());
            launcher.Type(Game + "TheForest.exe");
            launcher.Click("Button OK");
            Assert.DoesNotContain("Window Game path", launcher.Screen());
        }
        // The accepted path is kept in config.dat as a gamepath= line.
        Assert.Contains("gamepath=" + Game + "TheForest.exe", Config(folder));
    }

    [Fact]
    public void ModLibraryIsCreatedAndRebuiltWhenTheGameChanges()
    {
        string folder = Folder(true);
        using (Launcher launcher = new Launcher(folder))
        {
            // The game in the working folder is found, and without the library no project is made.
            Assert.DoesNotContain("Window Game path", launcher.Screen());
            launcher.Click("Button Create mod project");
            // While the mod library is missing, the project button opens no window.
            Assert.DoesNotContain("Window", launcher.Screen());

            // Creating the library needs a confirming OK before the project window can open.
            launcher.Click("Button Create mod library");
            launcher.Click("Button OK");
            launcher.Click("Button Create mod project");
            Assert.Contains("Window Create mod project", launcher.Screen());
        }
        foreach (string file in new[] { "BaseModLib.dll", "BaseModLibTools.dll", "config.xml", "mscorlib.dll" })
            Assert.True(File.Exists(folder + "ModAPI/ModLib/" + file), file);
        string assembly = folder + "TheForest_Data/Managed/Assembly-CSharp.dll";
        // config.dat records Assembly-CSharp.dll's write time in ticks. A newer write time on a
        // later launch leads to the Rebuild offer below.
        Assert.Contains("lastwritetime=" + File.GetLastWriteTime(assembly).Ticks, Config(folder));
        // The game path is also stored in mono's registry file under HOME, as the TheForestPath
        // value.
        Assert.Contains("name=\"TheForestPath\"\ntype=\"string\">" + folder + "TheForest.exe<", File.ReadAllText(folder + ".mono/registry/CurrentUser/software/jalrevo/modtool/values.xml"));

        // Moving the write time a minute ahead makes the stored ticks stale.
        File.SetLastWriteTime(assembly, DateTime.Now.AddMinutes(1));
        using (Launcher launcher = new Launcher(folder))
        {
            launcher.Click("Button Rebuild");
            launcher.Click("Button OK");
            Assert.DoesNotContain("Window", launcher.Screen());
        }
        // After the rebuild, the stored ticks match the new write time.
        Assert.Contains("lastwritetime=" + File.GetLastWriteTime(assembly).Ticks, Config(folder));
    }

    [Fact]
    public void ModProjectIsMadeAndBuildsAModDll()
    {
        string folder = Folder(true);
        using (Launcher launcher = new Launcher(folder))
        {
            launcher.Click("Button Create mod library");
            launcher.Click("Button OK");
            launcher.Click("Button Create mod project");
            // Create with no name typed leaves the window open.
            launcher.Click("Button Create");
            Assert.Contains("Window Create mod project", launcher.Screen());
            launcher.Type("MyMod");
            launcher.Click("Button Create");
        }
        // The generated project must build with dotnet, exiting with code 0.
        Process build = Process.Start(new ProcessStartInfo("dotnet", "build") { WorkingDirectory = folder + "ModProjects/MyMod", UseShellExecute = false });
        build.WaitForExit();
        Assert.Equal(0, build.ExitCode);

        ModuleDefinition mod = ModuleDefinition.ReadModule(folder + "ModProjects/MyMod/bin/Debug/net48/MyMod.dll");
        // The mod info resource starts with a UTF-8 byte order mark and carries the project name
        // as the mod id.
        string info = Encoding.UTF8.GetString(((EmbeddedResource)mod.Resources.Single(r => r.Name.EndsWith("ModInfo.xml"))).GetResourceData());
        Assert.StartsWith("\uFEFF<mod id=\"MyMod\">", info);
    }

    /// <summary>
    /// Packs a mod DLL with CreateMod, working as it does from a folder whose parent holds ModLib/,
    /// and puts the .mod into the launcher's Mods/.
    /// </summary>
    static void Pack(string dll, string folder)
    {
        string parent = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        Copy(Root + "bin/ModLib/", parent + "ModLib/");
        Directory.CreateDirectory(parent + "work");
        // CreateMod is run from parent/work, so the ModLib/ it reads and the Mods/ it writes are
        // both under parent.
        Directory.SetCurrentDirectory(parent + "work");
        // The game path is set in the current user's registry for CreateMod to read.
        Registry.SetValue(@"HKEY_CURRENT_USER\Software\Jalrevo\ModTool\", "TheForestPath", Game + "TheForest.exe");
        using (CreateMod.CreateModWindow window = new CreateMod.CreateModWindow())
        {
            window.Show();
            window.Controls["textBox2"].Text = dll;
            ((Button)window.Controls["button1"]).PerformClick();
        }
        // New .mod files are copied into the launcher's Mods/ while it runs, so they reach it
        // mid-session.
        Copy(parent + "Mods/", folder + "Mods/");
    }

    [Fact]
    public void ModsAreListedSelectedBoundAndStartTheGame()
    {
        string folder = Folder(true);
        // CoreHooks.dll again, as a mod "Other" with a description, a category given twice and a key
        // binding.
        AssemblyDefinition other = AssemblyDefinition.ReadAssembly(CoreHooks);
        EmbeddedResource info = (EmbeddedResource)other.MainModule.Resources.Single(r => r.Name.EndsWith("ModInfo.xml"));
        other.MainModule.Resources.Remove(info);
        // The mod info resource is swapped for one with the id Other, so the same hook DLL becomes
        // a second mod with its own version, description, category and key binding.
        other.MainModule.Resources.Add(new EmbeddedResource(info.Name, info.Attributes, Encoding.UTF8.GetBytes("\uFEFF<mod id=\"Other\"><name><EN>Other</EN></name><description><EN>An example</EN><DE>Ein Beispiel</DE></description><version>2.0</version><category id=\"Tools\"/><category id=\"Tools\"/><button standard=\"F1\"><id>open</id><name><EN>Open menu</EN></name></button></mod>")));
        // The DLL is written at the folder's top, from where Pack packs it.
        other.Write(folder + "Other.dll");
        // An unreadable .mod file is present when the launcher starts.
        File.WriteAllText(folder + "Mods/Broken.mod", "not a mod");

        using (Launcher launcher = new Launcher(folder))
        {
            // A mod file that can't be read doesn't stop the later scans.
            File.Delete(folder + "Mods/Broken.mod");
            Pack(CoreHooks, folder);
            Pack(folder + "Other.dll", folder);
            // The frames let the launcher pick up both new mods from Mods/.
            launcher.Command("frames 60");
            // Core's row has no toggle; Other's row is toggle, button, toggle, name, version.
            Assert.Contains("Label Core\n", launcher.Screen());
            Assert.Contains("Label Version 2.0", launcher.Screen());
            // Three lines before Other's name is its first toggle, which selects the mod. The
            // choice is saved as Other.2.0 in config.dat.
            launcher.Click("Label Other", -3);
        }
        Assert.Contains("Other.2.0", Config(folder));

        using (Launcher launcher = new Launcher(folder))
        {
            // The saved selection is restored as a checked toggle on the next launch.
            Assert.Contains("Toggle [x]", launcher.Screen());
            // Two lines before the name is the row's button, which shows Other's description.
            launcher.Click("Label Other", -2);
            Assert.Contains("Label An example", launcher.Screen());
            launcher.Click("Button  english");
            // Opening the language list and picking german switches the description and the later
            // button labels to German.
            launcher.Click("Button  german");
            Assert.Contains("Label Ein Beispiel", launcher.Screen());

            launcher.Click("Button Tasten");
            // The line after the binding's name is its key field. The key pressed next, F5,
            // becomes the binding.
            launcher.Click("Label Open menu", 1);
            launcher.Command("key F5");
            launcher.Command("frames 30");
            Assert.Contains("TextField F5", launcher.Screen());

            // Without a mod library it is made first, then the game starts.
            launcher.Click("Button Spiel starten");
            launcher.Click("Button OK");
            // This polls up to 100 times, 50 ms apart, until the game's title output shows up in
            // the accumulated Output.
            for (int i = 0; i < 100 && !launcher.Output.Contains("TitleScreen: TitleScreen"); i++)
            {
                launcher.Command("frames 1");
                Thread.Sleep(50);
            }
            // Both mods reach the game as id.version{category} arguments, including Core, which
            // has no toggle.
            Assert.Contains("Argument: Other.2.0{general}", launcher.Output);
            Assert.Contains("Argument: Core.1.0{general}", launcher.Output);
        }

        using (Launcher launcher = new Launcher(folder))
        {
            launcher.Click("Label Other", -2);
            launcher.Click("Button Tasten");
            // The F5 binding is still there after the restart.
            Assert.Contains("TextField F5", launcher.Screen());
        }
    }

    [Fact]
    public void CreateModPackagesIntoTheLaunchersModsThroughTheWindowItOpens()
    {
        string folder = Folder(true);
        Directory.CreateDirectory(folder + "ModProjects/MyMod");
        Directory.SetCurrentDirectory(folder);
        // The launcher scene is built in this process, so the CreateMod window it opens can be
        // found through Application.OpenForms.
        global::Launcher.Build();
        UnityEngine.Player.Command("frames 60");
        foreach (string text in new[] { "Button Create mod library", "Button OK", "Button Create mod" })
        {
            // Single fails unless exactly one drawn line ends with the button's text, and that
            // line's leading number is the control to click.
            string button = UnityEngine.Player.Command("screen").Split('\n').Single(l => l.EndsWith(" " + text));
            UnityEngine.Player.Command("click " + button.Split(' ')[0]);
            UnityEngine.Player.Command("frames 30");
        }

        Form window = Application.OpenForms.OfType<CreateMod.CreateModWindow>().Single();
        // The text is set and the button clicked on the thread that owns the window, queued with
        // BeginInvoke.
        window.BeginInvoke((MethodInvoker)(() =>
        {
            window.Controls["textBox2"].Text = CoreHooks;
            ((Button)window.Controls["button1"]).PerformClick();
        }));
        // The frames let the packed mod appear in Mods/ and let the launcher list it with its
        // version.
        UnityEngine.Player.Command("frames 60");
        Assert.True(File.Exists(folder + "Mods/Core.1.0.mod"));
        Assert.Contains("Label Version 1.0", UnityEngine.Player.Command("screen"));
        window.Close();
    }
}
