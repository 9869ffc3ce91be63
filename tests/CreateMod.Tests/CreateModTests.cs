/*
 * Drives the CreateMod window end to end and checks the .mod file it writes. Enter gives each test
 * a fresh temporary folder with ModLib copied in, makes its work folder current and sets the
 * per-user registry value for the game path. Create then fills the window's text box and clicks
 * its button. The .mod file is gzip-compressed text: an XML mod element, a CRLF, then the
 * rewritten assembly in base64.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using Mono.Cecil;
using Xunit;

namespace CreateMod.Tests
{
    public class CreateModTests
    {
        /// <summary>
        /// Goes five levels up from an output folder such as
        /// tests/CreateMod.Tests/bin/Debug/net48/, which reaches the folder holding CoreHooks/,
        /// stubs/ and bin/.
        /// </summary>
        static readonly string Root = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../../");
        static readonly string CoreHooks = Root + "CoreHooks/bin/Debug/net48/CoreHooks.dll";

        // CreateMod works in a folder whose parent holds ModLib/ and receives Mods/; the game path
        // points at the game stand-in.
        static string Enter()
        {
            // A new random folder per call, so no Mods folder is left over from an earlier test.
            string parent = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(parent + "/ModLib");
            Directory.CreateDirectory(parent + "/work");
            foreach (string file in Directory.GetFiles(Root + "bin/ModLib"))
            {
                File.Copy(file, parent + "/ModLib/" + Path.GetFileName(file));
            }
            // The current directory and the registry value are shared by the whole process and
            // user, so Enter must run before each Create.
            Directory.SetCurrentDirectory(parent + "/work");
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Jalrevo\ModTool\", "TheForestPath", Root + "stubs/Game/bin/TheForest.exe");
            return parent;
        }

        static void Create(string modDll)
        {
            using (CreateModWindow window = new CreateModWindow())
            {
                // Shown first because PerformClick raises Click only when the button can be
                // selected, and that needs the form to be visible.
                window.Show();
                window.Controls["textBox2"].Text = modDll;
                ((Button)window.Controls["button1"]).PerformClick();
            }
        }

        // CoreHooks.dll with its ModInfo.xml's version element replaced (the first character, a
        // byte-order mark, stays as CreateMod expects).
        static string WithVersion(string parent, string version)
        {
            AssemblyDefinition mod = AssemblyDefinition.ReadAssembly(CoreHooks);
            EmbeddedResource info = (EmbeddedResource)mod.MainModule.Resources.Single(r => r.Name.EndsWith("ModInfo.xml"));
            string xml = Encoding.UTF8.GetString(info.GetResourceData());
            mod.MainModule.Resources.Remove(info);
            // The argument replaces the whole element: an empty string removes the version, and
            // "<version>0.2b</version>" sets 0.2b. If the text lacks "<version>1.0</version>"
            // exactly, nothing changes.
            mod.MainModule.Resources.Add(new EmbeddedResource(info.Name, info.Attributes, Encoding.UTF8.GetBytes(xml.Replace("<version>1.0</version>", version))));
            // Every call writes the same Mod.dll, so each result must go to Create before the next
            // call overwrites it.
            mod.Write(parent + "/Mod.dll");
            return parent + "/Mod.dll";
        }

        static XElement ModInfo(string file)
        {
            using (StreamReader reader = new StreamReader(new GZipStream(File.OpenRead(file), CompressionMode.Decompress)))
            {
                string text = reader.ReadToEnd();
                // Six is the length of "</mod>", so the cut keeps the closing tag and drops the
                // CRLF and the base64 after it. If "</mod>\r\n" is missing, IndexOf gives -1,
                // Parse gets only five characters, and it throws.
                return XDocument.Parse(text.Substring(0, text.IndexOf("</mod>\r\n") + 6)).Root;
            }
        }

        [Fact]
        public void CreateWritesTheModFileWithItsInjectEntryAndTheRewrittenDll()
        {
            string parent = Enter();
            Create(CoreHooks);

            string text;
            using (StreamReader reader = new StreamReader(new GZipStream(File.OpenRead(parent + "/Mods/Core.1.0.mod"), CompressionMode.Decompress)))
            {
                text = reader.ReadToEnd();
            }
            int split = text.IndexOf("</mod>\r\n") + 6;
            XElement mod = XDocument.Parse(text.Substring(0, split)).Root;
            // "1.0": 1 * 27 * 7723
            Assert.Equal("208521", mod.Element("versionNumber").Value);
            XElement inject = mod.Element("injectInto");
            Assert.Equal("CoreHooks.Hook_TitleScreen.Start", inject.Value);
            Assert.Equal("Assembly-CSharp.dll TitleScreen Start 0 general", string.Join(" ", new[] { "assembly", "type", "method", "priority", "category" }.Select(a => inject.Attribute(a).Value)));
            ModuleDefinition dll = ModuleDefinition.ReadModule(new MemoryStream(Convert.FromBase64String(text.Substring(split + 2))));
            Assert.Equal(new Version("2.0.5.0"), dll.AssemblyReferences.Single(r => r.Name == "mscorlib").Version);
        }

        [Fact]
        public void ModInfoWithoutVersionShowsTheMessageAndWritesNothing()
        {
            string parent = Enter();
            string noVersion = WithVersion(parent, "");

            string shown = null;
            // A Windows Forms timer ticks through this thread's message loop, so it can fire only
            // while Create pumps messages, as a shown dialog does. Each tick closes any form
            // titled "Error!".
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // ToList copies the matches first, since closing a form removes it from OpenForms
                // and would break an enumeration still running over it.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Text == "Error!").ToList())
                {
                    shown = form.Text;
                    form.Close();
                }
            };
            timer.Start();
            Create(noVersion);
            timer.Stop();

            Assert.Equal("Error!", shown);
            Assert.False(Directory.Exists(parent + "/Mods"));
        }
    
        [Fact]
        public void VersionLettersCountAfterTheirNumber()
        {
            string parent = Enter();
            Create(WithVersion(parent, "<version>0.2b</version>"));
            // (2 * 27 + 2) * 5149: the letter b adds 2 to the second part
            Assert.Equal("288344", ModInfo(parent + "/Mods/Core.0.2b.mod").Element("versionNumber").Value);
            // The last letters, x among them, stay below the next number
            Create(WithVersion(parent, "<version>0.1z</version>"));
            Create(WithVersion(parent, "<version>0.1x</version>"));
            Assert.Equal("272897", ModInfo(parent + "/Mods/Core.0.1z.mod").Element("versionNumber").Value);
            Assert.Equal("262599", ModInfo(parent + "/Mods/Core.0.1x.mod").Element("versionNumber").Value);
        }
    }
}
