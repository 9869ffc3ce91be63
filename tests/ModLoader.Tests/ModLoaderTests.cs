using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Mono.Cecil;
using Xunit;

namespace ModLoader.Tests
{
    // A mod type with a field for an addField entry.
    class FieldMod
    {
        public int count;
    }

    public class ModLoaderTests
    {
        static readonly string Root = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../../");
        static readonly string Game = Root + "stubs/Game/bin/";

        // Enters a working folder holding ModLib/ and Mods/ with one mod packaged as CreateMod does
        // (gzip of the header XML, a CRLF and the base64 of the mod DLL); the game path points at
        // the game stand-in. Then presses Start game and returns the listed mods with their categories.
        static string StartGame(string header, string modDll)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir + "/ModLib");
            Directory.CreateDirectory(dir + "/Mods");
            foreach (string file in Directory.GetFiles(Root + "bin/ModLib"))
            {
                File.Copy(file, dir + "/ModLib/" + Path.GetFileName(file));
            }
            using (GZipStream gzip = new GZipStream(File.Create(dir + "/Mods/mod.mod"), CompressionMode.Compress))
            {
                byte[] text = Encoding.UTF8.GetBytes(header + "\r\n" + Convert.ToBase64String(File.ReadAllBytes(modDll)));
                gzip.Write(text, 0, text.Length);
            }
            Directory.SetCurrentDirectory(dir);
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Jalrevo\ModTool\", "TheForestPath", Game + "TheForest.exe");
            Form1.ModList.Clear();
            using (Form1 form = new Form1())
            {
                form.Show();
                ((Button)form.Controls["button1"]).PerformClick();
                return string.Join(" ", ((TreeView)form.Controls["treeView1"]).Nodes.Cast<TreeNode>().Select(n => n.Text + ":" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(c => c.Text))));
            }
        }

        [Fact]
        public void StartGameWritesModdedAssembliesThatRunTheMod()
        {
            string listed = StartGame("<mod id=\"Core\"><name><EN>Core</EN></name><version>1.0</version><category id=\"extra\" />" +
                "<injectInto assembly=\"Assembly-CSharp.dll\" type=\"TitleScreen\" method=\"Start\" priority=\"0\" category=\"general\">CoreHooks.Hook_TitleScreen.Start</injectInto></mod>",
                Root + "002_CoreHooks/bin/Debug/net48/CoreHooks.dll");
            Assert.Equal("Core:extra,general", listed);

            // The game stand-in, run on the Modded assemblies with the mod library's tools and the mod.
            string game = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            string managed = game + "TheForest_Data/Managed/";
            Directory.CreateDirectory(managed);
            foreach (string file in new[] { "TheForest.exe", "TheForest.exe.config" }.Concat(Directory.GetFiles(Game + "TheForest_Data/Managed").Select(f => "TheForest_Data/Managed/" + Path.GetFileName(f))))
            {
                File.Copy(Game + file, game + file);
            }
            foreach (string file in Directory.GetFiles("Modded"))
            {
                File.Copy(file, managed + Path.GetFileName(file), true);
            }
            File.Copy("ModLib/BaseModLibTools.dll", managed + "BaseModLibTools.dll");
            File.Copy("Mods/Core.1.0.dll", managed + "CoreHooks.dll");
            Process run = Process.Start(new ProcessStartInfo("mono", game + "TheForest.exe") { UseShellExecute = false, RedirectStandardOutput = true });
            string output = run.StandardOutput.ReadToEnd();
            run.WaitForExit();
            Assert.Contains("TitleScreen: CoreHooks.Core_MainMenu", output);
            Assert.Contains(ModuleDefinition.ReadModule("Modded/Assembly-CSharp.dll").GetType("TitleScreen").Methods, m => m.Name == "Start_Original");
        }

        [Fact]
        public void AddFieldAddsTheFieldAndAnUndeclaredCategoryIsLeftOut()
        {
            StartGame("<mod id=\"Fields\"><version>1</version>" +
                "<addField assembly=\"Assembly-CSharp.dll\" type=\"TitleScreen\" fieldName=\"count\">ModLoader.Tests.FieldMod::count</addField>" +
                "<injectInto assembly=\"Assembly-CSharp.dll\" type=\"TitleScreen\" method=\"Start\" priority=\"0\" category=\"extra\">ModLoader.Tests.FieldMod.Start</injectInto></mod>",
                typeof(FieldMod).Assembly.Location);
            TypeDefinition title = ModuleDefinition.ReadModule("Modded/Assembly-CSharp.dll").GetType("TitleScreen");
            Assert.Equal("System.Int32", title.Fields.Single(f => f.Name == "count").FieldType.FullName);
            Assert.DoesNotContain(title.Methods, m => m.Name == "Start_Original");
        }
    }
}
