/*
 * Drives the mod loader's main form in-process against a prepared working folder. StartGame packs
 * each test header with a DLL into a gzipped .mod and points the registry's game path at the test
 * game build. It then clicks the start button and reads back the tree of mods and their
 * categories. The tests inspect the assemblies written to Modded/ with Mono.Cecil, and one runs
 * the patched game under mono to see the injected hook fire. FieldMod and InjectMod supply the mod
 * DLL contents, referenced by name in the headers. StartGame changes the process's current
 * directory, so later relative paths resolve in the newest working folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Xunit;

namespace ModLoader.Tests
{
    // A mod type with fields for addField entries.
    class FieldMod
    {
        /// <summary>
        /// addField entries copy these members onto TitleScreen, and the test checks that their
        /// types arrive as System.Int32 and System.Text.StringBuilder.
        /// </summary>
        public int count;
        public StringBuilder text;
    }

    // Mod methods for injectInto entries.
    class InjectMod
    {
        /// <summary>
        /// The try/finally gives the injected TitleScreen.Start an exception handler whose Finally
        /// type the test can check.
        /// </summary>
        void Start()
        {
            try
            {
                Console.WriteLine("try");
            }
            finally
            {
                Console.WriteLine("finally");
            }
        }

        void Again()
        {
        }

        /// <summary>
        /// The StringBuilder parameter has to carry over to the injected method that takes its
        /// place, Start_2.
        /// </summary>
        void WithText(StringBuilder text)
        {
        }
    }

    public class ModLoaderTests
    {
        /// <summary>
        /// This goes five levels up from the test output folder to the folder that holds bin/,
        /// stubs/ and CoreHooks/.
        /// </summary>
        static readonly string Root = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../../");
        static readonly string Game = Root + "stubs/Game/bin/";

        // Enters a working folder holding ModLib/ and Mods/ with a mod per header, packaged as CreateMod
        // does (gzip of the header XML, a CRLF and the base64 of the mod DLL); the game path points at
        // the game stand-in. Then presses Start game and returns the listed mods with their categories.
        static string StartGame(string modDll, params string[] headers)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir + "/ModLib");
            Directory.CreateDirectory(dir + "/Mods");
            // Each call gets its own copy of bin/ModLib, laid out beside Mods/ in the fresh
            // working folder.
            foreach (string file in Directory.GetFiles(Root + "bin/ModLib"))
            {
                File.Copy(file, dir + "/ModLib/" + Path.GetFileName(file));
            }
            for (int i = 0; i < headers.Length; i++)
            {
                using (GZipStream gzip = new GZipStream(File.Create(dir + "/Mods/mod" + i + ".mod"), CompressionMode.Compress))
                {
                    // Every header is packed with the same DLL bytes, one .mod file per header,
                    // numbered by its index.
                    byte[] text = Encoding.UTF8.GetBytes(headers[i] + "\r\n" + Convert.ToBase64String(File.ReadAllBytes(modDll)));
                    gzip.Write(text, 0, text.Length);
                }
            }
            // Relative paths used by the form and by the tests afterwards, such as Modded/,
            // ModLib/ and Mods/, resolve against this folder.
            Directory.SetCurrentDirectory(dir);
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Jalrevo\ModTool\", "TheForestPath", Game + "TheForest.exe");
            // ModList is static, so without this the entries from an earlier call would still be
            // listed.
            Form1.ModList.Clear();
            using (Form1 form = new Form1())
            {
                form.Show();
                ((Button)form.Controls["button1"]).PerformClick();
                // Each top node becomes its id, a colon and its comma-joined child categories, and
                // the nodes are joined by spaces, for example Core:extra,general.
                return string.Join(" ", ((TreeView)form.Controls["treeView1"]).Nodes.Cast<TreeNode>().Select(n => n.Text + ":" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(c => c.Text))));
            }
        }

        [Fact]
        public void StartGameWritesModdedAssembliesThatRunTheMod()
        {
            string listed = StartGame(Root + "CoreHooks/bin/Debug/net48/CoreHooks.dll", "<mod id=\"Core\"><name><EN>Core</EN></name><version>1.0</version><category id=\"extra\" />" +
                "<injectInto assembly=\"Assembly-CSharp.dll\" type=\"TitleScreen\" method=\"Start\" priority=\"0\" category=\"general\">CoreHooks.Hook_TitleScreen.Start</injectInto></mod>");
            // The category the mod declares (extra) and the inject's own category (general) both
            // appear under Core.
            Assert.Equal("Core:extra,general", listed);

            // The game stand-in, run on the Modded assemblies with the mod library's tools and the mod.
            string game = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            string managed = game + "TheForest_Data/Managed/";
            Directory.CreateDirectory(managed);
            foreach (string file in new[] { "TheForest.exe", "TheForest.exe.config" }.Concat(Directory.GetFiles(Game + "TheForest_Data/Managed").Select(f => "TheForest_Data/Managed/" + Path.GetFileName(f))))
            {
                File.Copy(Game + file, game + file);
            }
            // Modded/ holds the patched assemblies, which are copied over the originals with
            // overwrite on.
            foreach (string file in Directory.GetFiles("Modded"))
            {
                File.Copy(file, managed + Path.GetFileName(file), true);
            }
            File.Copy("ModLib/BaseModLibTools.dll", managed + "BaseModLibTools.dll");
            // The packed mod DLL, stored as id.version.dll, is renamed back to CoreHooks.dll
            // beside the game's assemblies.
            File.Copy("Mods/Core.1.0.dll", managed + "CoreHooks.dll");
            // mono runs the patched game, and its standard output must show the hook's message.
            // The original Start must also survive as Start_Original.
            Process run = Process.Start(new ProcessStartInfo("mono", game + "TheForest.exe") { UseShellExecute = false, RedirectStandardOutput = true });
            string output = run.StandardOutput.ReadToEnd();
            run.WaitForExit();
            Assert.Contains("TitleScreen: CoreHooks.Core_MainMenu", output);
            Assert.Contains(ModuleDefinition.ReadModule("Modded/Assembly-CSharp.dll").GetType("TitleScreen").Methods, m => m.Name == "Start_Original");
        }

        [Fact]
        public void AddFieldAddsTheFieldAndAnUndeclaredCategoryIsLeftOut()
        {
            StartGame(typeof(FieldMod).Assembly.Location, "<mod id=\"Fields\"><version>1</version>" +
                "<addField assembly=\"Assembly-CSharp.dll\" type=\"TitleScreen\" fieldName=\"count\">ModLoader.Tests.FieldMod::count</addField>" +
                "<addField assembly=\"Assembly-CSharp.dll\" type=\"TitleScreen\" fieldName=\"text\">ModLoader.Tests.FieldMod::text</addField>" +
                "<injectInto assembly=\"Assembly-CSharp.dll\" type=\"TitleScreen\" method=\"Start\" priority=\"0\" category=\"extra\">ModLoader.Tests.FieldMod.Start</injectInto></mod>");
            TypeDefinition title = ModuleDefinition.ReadModule("Modded/Assembly-CSharp.dll").GetType("TitleScreen");
            Assert.Equal("System.Int32", title.Fields.Single(f => f.Name == "count").FieldType.FullName);
            Assert.Equal("System.Text.StringBuilder", title.Fields.Single(f => f.Name == "text").FieldType.FullName);
            // TitleScreen.Start was not replaced for this inject. Its category, extra, is never
            // declared by the mod, and FieldMod has no Start method.
            Assert.DoesNotContain(title.Methods, m => m.Name == "Start_Original");
        }

        [Fact]
        public void InjectsOfOneTargetAndPriorityGetOwnNamesWithTheModsHandlersAndParameters()
        {
            string inject = "<injectInto assembly=\"Assembly-CSharp.dll\" type=\"TitleScreen\" method=\"Start\" priority=\"0\" category=\"general\">ModLoader.Tests.InjectMod.";
            StartGame(typeof(InjectMod).Assembly.Location, "<mod id=\"Injects\"><version>1</version>" +
                inject + "Start</injectInto>" + inject + "Again</injectInto>" + inject + "WithText</injectInto></mod>");
            TypeDefinition title = ModuleDefinition.ReadModule("Modded/Assembly-CSharp.dll").GetType("TitleScreen");
            // The names follow the type's method order: the renamed original first, then one
            // method per inject, with the later injects suffixed _1 and _2.
            Assert.Equal(new[] { "Start_Original", "Start", "Start_1", "Start_2" }, title.Methods.Where(m => m.Name.StartsWith("Start")).Select(m => m.Name));
            // This Start is the injected copy of InjectMod.Start, so its finally handler must have
            // been carried over.
            Assert.Equal(ExceptionHandlerType.Finally, title.Methods.Single(m => m.Name == "Start").Body.ExceptionHandlers[0].HandlerType);
            Assert.Equal("System.Text.StringBuilder", title.Methods.Single(m => m.Name == "Start_2").Parameters[0].ParameterType.FullName);
        }

        [Fact]
        public void ModsWithoutIdOrWithARepeatedIdOrCategoryAreListedOnce()
        {
            string mod = "<category id=\"Extra\" /><category id=\"Extra\" /></mod>";
            // The header without an id is left out. The two Twice headers become one entry, and
            // the repeated Extra category is listed only once, beside general.
            string listed = StartGame(typeof(FieldMod).Assembly.Location, "<mod><version>1</version></mod>",
                "<mod id=\"Twice\"><version>1</version>" + mod, "<mod id=\"Twice\"><version>2</version>" + mod);
            Assert.Equal("Twice:Extra,general", listed);
        }
    }
}
