/*
 * Packages a compiled mod DLL into a .mod file. The select button (button2_Click) puts a DLL path
 * in textBox2, and Create (button1_Click) then works through these steps. It reads the base mod
 * libraries and a config.xml from ModLibPath, indexes the types of the game assemblies that config
 * lists, and checks the ModInfo.xml embedded in the DLL. It then adds entries to that XML for each
 * mod class deriving from an indexed game type, rewrites log calls in the mod's IL to carry the
 * mod ID, and writes the XML plus a Base64 copy of the DLL, GZip-compressed, into ModsPath.
 * CheckName is the shared matcher for the config's exclusion lists.
 */
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace CreateMod
{
    public partial class CreateModWindow : Form
    {
        // The folder the mod library is read from and the one the .mod is written to; on its own
        // CreateMod uses those beside its working folder, the launcher hands in its own.
        protected string ModLibPath = "./../ModLib/", ModsPath = "../Mods/";

        /// <summary>
        /// Keeps the relative default paths from the field initializers.
        /// </summary>
        public CreateModWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the paths are
        /// replaced. ModsPath is joined to the output file name by plain concatenation, so a path
        /// handed in here needs a trailing separator, as the defaults have.
        /// </summary>
        public CreateModWindow(string modLibPath, string modsPath) : this()
        {
            ModLibPath = modLibPath;
            ModsPath = modsPath;
        }
        /// <summary>
        /// Returns true when name matches any entry of list. An entry ending in "*" matches any
        /// name starting with the text before the star, and any other entry must equal name
        /// exactly. For example, with {"Foo.*"}, "Foo.Bar" matches and "Foo" does not. A lone "*"
        /// matches every name, and an empty list gives false.
        /// </summary>
        public static bool CheckName(string name, List<string> list)
        {
            bool result = false;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].EndsWith("*"))
                {
                    if (name.StartsWith(list[i].Substring(0, list[i].Length - 1)))
                    {
                        result = true;
                        break;
                    }
                }
                else
                {
                    if (name == list[i])
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            dialog.Title = "Select mod .dll";

            // GetFullPath throws on empty or malformed text, so the empty catch just leaves the
            // dialog at its default starting folder.
            try
            {
                if (Directory.Exists(Path.GetFullPath(textBox2.Text)))
                {
                    dialog.InitialDirectory = Path.GetFullPath(textBox2.Text);
                }
            }
            catch (Exception)
            {
            }


            // Each filter is a label and a pattern separated by "|", so only .dll files are
            // listed.
            dialog.Filter = "*.dll|*.dll";
            dialog.FilterIndex = 0;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // button1_Click reads the mod from this text, so a path typed by hand works the
                // same as a chosen one.
                textBox2.Text = dialog.FileName;

            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // These paths resolve against the current working directory, not the executable's
                // folder.
                string BaseModLibPath = Path.GetFullPath(ModLibPath) + "BaseModLib.dll";
                Console.WriteLine(BaseModLibPath);
                // The base library is read twice: here with Cecil for its attribute types, and
                // later by reflection through BaseModLibPath.
                ModuleDefinition BaseModLib = ModuleDefinition.ReadModule(BaseModLibPath);
                ModuleDefinition BaseModToolLib = ModuleDefinition.ReadModule(Path.GetFullPath(ModLibPath) + "BaseModLibTools.dll");

                ModuleDefinition modModule = ModuleDefinition.ReadModule(textBox2.Text);
                Dictionary<string, MethodReference> AttributeInfo = new Dictionary<string, MethodReference>();
                foreach (TypeDefinition typedef in BaseModLib.Types)
                {
                    if (typedef.BaseType != null && typedef.BaseType.Name == "Attribute" && typedef.Namespace == "ModAPI")
                    {
                        AttributeInfo.Add(typedef.Name, typedef.Methods[0]);
                    }
                }
                // In ModAPI.Log, a non-constructor with two parameters whose first is a string
                // becomes logWriteWithId. Any other non-constructor with at least one parameter
                // whose first is a string becomes logWrite. When several methods match, the last
                // one in the type's method order wins.
                MethodReference logWriteWithId = null;
                MethodReference logWrite = null;
                // The root id attribute of config.xml, with "Path" appended, names a value under a
                // per-user registry key. The folder of the path stored there is the base that
                // includeAssembly paths are resolved against. The selectFile element supplies the
                // name used for %fileBase.
                XDocument configFile = XDocument.Parse(File.ReadAllText(Path.GetFullPath(ModLibPath + "config.xml")));
                string directory = Path.GetDirectoryName((string)Registry.GetValue("HKEY_CURRENT_USER\\Software\\Jalrevo\\ModTool\\", configFile.Root.Attribute("id").Value + "Path", ""));
                string fileName = configFile.Root.Element("selectFile").Value;
                foreach (MethodDefinition method in BaseModToolLib.GetType("ModAPI.Log").Methods)
                {
                    if (!method.IsConstructor)
                    {
                        if (method.Parameters.Count == 2)
                        {
                            if (method.Parameters[0].ParameterType.Name == "String")
                            {
                                logWriteWithId = method;
                            }
                        }
                        else
                        {
                            if (method.Parameters.Count >= 1)
                            {
                                if (method.Parameters[0].ParameterType.Name == "String")
                                {
                                    logWrite = method;
                                }
                            }
                        }
                    }
                }
                Dictionary<string, string> TypeLib = new Dictionary<string, string>();
                Dictionary<string, Dictionary<string, TypeDefinition>> typesByAssembly = new Dictionary<string, Dictionary<string, TypeDefinition>>();
                List<string> includedAssemblies = new List<string>();
                foreach (XElement element in configFile.Root.Elements("includeAssembly"))
                {
                    Console.WriteLine(element.Value);
                    string assemblyPath = element.Value;
                    // For example, a selectFile of "Game.exe" turns "%fileBase_Data/x.dll" into
                    // "Game_Data/x.dll".
                    assemblyPath = assemblyPath.Replace("%fileBase", Path.GetFileNameWithoutExtension(fileName));
                    includedAssemblies.Add(assemblyPath);
                }
                // The excludeType, noFamily and excludeNamespace lists all go through CheckName,
                // so their entries may end in "*" for prefix matches.
                List<string> excludedTypes = new List<string>();
                foreach (XElement element in configFile.Root.Elements("excludeType"))
                {
                    excludedTypes.Add(element.Value);
                }
                List<string> excludedClasses = new List<string>();
                foreach (XElement element in configFile.Root.Elements("noFamily"))
                {
                    excludedClasses.Add(element.Value);
                }
                List<string> excludedNamespaces = new List<string>();
                foreach (XElement element in configFile.Root.Elements("excludeNamespace"))
                {
                    excludedNamespaces.Add(element.Value);
                }
                // For each included assembly, every top-level type that passes all three exclusion
                // lists is indexed by full name under that assembly's file name. TypeLib keeps the
                // first file that defined each full name, so a type present in several assemblies
                // maps to the earliest one. Two included assemblies with the same file name make
                // typesByAssembly.Add throw.
                foreach (string assemblyFile in includedAssemblies)
                {
                    ModuleDefinition tempDef = ModuleDefinition.ReadModule(directory + "/" + assemblyFile);
                    string tempFileName = Path.GetFileName(assemblyFile);
                    typesByAssembly.Add(tempFileName, new Dictionary<string, TypeDefinition>());
                    foreach (TypeDefinition definition in tempDef.Types) {
                        if (!CheckName(definition.Namespace, excludedNamespaces) && !CheckName(definition.FullName, excludedTypes) && !CheckName(definition.FullName, excludedClasses))
                        {
                            typesByAssembly[tempFileName].Add(definition.FullName, definition);
                            if (!TypeLib.ContainsKey(definition.FullName))
                            {
                                TypeLib.Add(definition.FullName, Path.GetFileName(assemblyFile));
                            }
                        }
                    }
                }
                // The mod's dependencies (the engine and the game assemblies) load from the game's
                // folder of the included assemblies.
                AppDomain.CurrentDomain.AssemblyResolve += (s, args) =>
                {
                    // The handler only probes the folder of the first included assembly, for a DLL
                    // named after the requested assembly. It returns null otherwise, so the load
                    // fails as usual.
                    string dependency = directory + "/" + Path.GetDirectoryName(includedAssemblies[0]) + "/" + new System.Reflection.AssemblyName(args.Name).Name + ".dll";
                    return File.Exists(dependency) ? System.Reflection.Assembly.LoadFrom(dependency) : null;
                };
                // Calling GetTypes on both loaded assemblies forces their dependencies to resolve
                // through the handler above. A type that can't load raises
                // ReflectionTypeLoadException, which the first catch below handles.
                System.Reflection.Assembly original = System.Reflection.Assembly.LoadFile(BaseModLibPath);
                System.Reflection.Assembly dll = System.Reflection.Assembly.LoadFile(textBox2.Text);
                Console.WriteLine(original.GetTypes().Count());
                Console.WriteLine(dll.GetTypes().Count());
                foreach (Type type in dll.GetTypes())
                {
                    Console.WriteLine(type.FullName);
                }
                // The DLL is read again as a whole assembly so that the embedded resources of all
                // its modules can be scanned.
                AssemblyDefinition assemblyDef = AssemblyDefinition.ReadAssembly(textBox2.Text);
                string modID = "";
                List<string> messageList = new List<string>();
                XDocument modInfo = null;
                string versionNumber = "";
                foreach (ModuleDefinition moduleDef in assemblyDef.Modules)
                {
                    foreach (EmbeddedResource resource in moduleDef.Resources)
                    {
                        // When several resources end in ModInfo.xml, each one is checked, and the
                        // last one decides modInfo, modID and versionNumber.
                        if (resource.Name.EndsWith("ModInfo.xml"))
                        {
                            // Substring(1) drops the first decoded character, so the resource is
                            // expected to start with one character before the XML, such as a UTF-8
                            // byte order mark.
                            string modInfoText = System.Text.Encoding.UTF8.GetString(resource.GetResourceData()).Substring(1);
                            Console.WriteLine(modInfoText);
                            modInfo = XDocument.Parse(modInfoText);
                            // Each check only adds a message, so all problems are shown together
                            // before anything is written.
                            if (modInfo.Root.Attribute("id") != null)
                            {
                                modID = modInfo.Root.Attribute("id").Value;
                            }
                            else
                            {
                                messageList.Add("No mod ID given. The root element in ModInfo.xml is supposed to contain a unique mod identifier in its id attribute.");
                            }
                            if (modInfo.Root.Element("name") == null || modInfo.Root.Element("name").Elements().Count() == 0)
                            {
                                messageList.Add("No name given. Please create a <name> tag, containing at least 1 language. The tag names inside the <name>-tag are iso-3166-2 country codes (e.g. EN,DE..)");
                            }
                            if (modInfo.Root.Element("version") == null)
                            {
                                messageList.Add("No version given. Please create a <version> tag. Please only use 0-99. You can add one letter for small iterations. Max 4 values. For example 0.2.10.1f.");
                            }
                            else
                            {
                                versionNumber = modInfo.Root.Element("version").Value;
                                // The version has up to four dot-separated parts. Each part is a
                                // number from 0 to 99 with an optional trailing lowercase letter.
                                // An uppercase letter is not in letters, so "1F" reaches int.Parse
                                // and is reported as not a number.
                                string[] version = versionNumber.Split('.');
                                string[] baseChars = { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };
                                List<string> letters = baseChars.ToList();
                                int versionValue = 0;
                                if (version.Length > 4)
                                {
                                    messageList.Add("Please only use 4 values for version number. For example: 1.2.3.4a");
                                }
                                else {
                                    int versionNumberCounter = 4;
                                    foreach (string ver in version)
                                    {
                                        int lookupTableIndex = 0;
                                        string convertString = ver;
                                        if (ver.Length > 1)
                                        {
                                            string last = ver.Substring(ver.Length - 1);
                                            if (letters.Contains(last))
                                            {
                                                // The letter index is 1-based, so 0 means no letter
                                                // and a number counts one more than its last letter.
                                                // A letter is only stripped when the part has more
                                                // than one character, so a lone letter reaches
                                                // int.Parse and is reported as not a number.
                                                lookupTableIndex = letters.IndexOf(last)+1;
                                                convertString = ver.Substring(0, ver.Length - 1);
                                            }
                                        }
                                        try
                                        {
                                            int converted = int.Parse(convertString);
                                            if (converted > 99 || converted < 0)
                                            {
                                                messageList.Add("Version number is invalid. Please only use 0-99.");
                                            }
                                            else {
                                                // Each part adds (number * 27 + letter) times a
                                                // weight of 1 + (k - 1) * 99 * 26, where k runs 4,
                                                // 3, 2, 1 from the first part on. This gives weights
                                                // of 7723, 5149, 2575 and 1. For example, "1.2"
                                                // gives 27 * 7723 + 54 * 5149 = 486567. The largest
                                                // total, 2699 * 15448 = 41694152, fits in an int.
                                                // Missing trailing parts add nothing.
                                                versionValue += (converted * (letters.Count + 1) + lookupTableIndex) * (1 + (versionNumberCounter - 1) * 99 * letters.Count);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            messageList.Add("Please only use numbers for version values. You can add 1 letter to the end of every version number.");
                                        }
                                        versionNumberCounter--;
                                    }
                                    // The encoded integer is added as a versionNumber element,
                                    // while the text form stays in the version element and in the
                                    // output file name. A bad part only adds a message, and the
                                    // build stops before writing.
                                    XElement versionElement = new XElement("versionNumber");
                                    versionElement.Value = versionValue.ToString();
                                    modInfo.Root.Add(versionElement);
                                }
                            }
                        }
                    }
                }
                // modInfo stays null when no resource name ends in ModInfo.xml.
                if (modInfo == null)
                {
                    messageList.Add("No ModInfo.xml found. Please embed a ModInfo.xml in the mod.");
                }

                // Any collected message stops the build here, so no output file is created.
                if (messageList.Count > 0)
                {
                    MessageBox.Show(String.Join("\r\n", messageList.ToArray()), "Error!", MessageBoxButtons.OK);
                    return;
                }

                // Only top-level mod classes whose direct base type is indexed in TypeLib get
                // entries. Other classes are still written into the DLL but are not described in
                // the XML.
                foreach (TypeDefinition type in modModule.Types)
                {
                    string assemblyName = "";
                    if (type.BaseType != null && TypeLib.ContainsKey(type.BaseType.FullName))
                    {
                        assemblyName = TypeLib[type.BaseType.FullName];
                    }
                    if (assemblyName != "" && typesByAssembly[assemblyName].ContainsKey(type.BaseType.FullName))
                    {
                        // Each field declared on the mod class adds an addField entry naming the
                        // mod field as Type::name, along with the game type and assembly it
                        // targets.
                        foreach (FieldDefinition fieldDef in type.Fields)
                        {
                            XElement injected = new XElement("addField");
                            injected.Value = fieldDef.DeclaringType.FullName + "::" + fieldDef.Name;
                            injected.SetAttributeValue("assembly", TypeLib[type.BaseType.FullName]);
                            injected.SetAttributeValue("type", type.BaseType.FullName);
                            injected.SetAttributeValue("fieldName", fieldDef.Name);
                            modInfo.Root.Add(injected);
                        }
                        // For each method, a Category attribute's named field id sets the category
                        // (default "general"). A Priority attribute's first constructor argument
                        // sets the priority (default 0).
                        foreach (MethodDefinition methodDef in type.Methods)
                        {
                            if (!methodDef.IsConstructor)
                            {
                                string methodName = methodDef.Name;
                                string categoryID = "general";
                                int priority = 0;
                                foreach (CustomAttribute attrib in methodDef.CustomAttributes)
                                {
                                    if (attrib.AttributeType.Name == "Category")
                                    {
                                        foreach (CustomAttributeNamedArgument atr in attrib.Fields)
                                        {
                                            if (atr.Name == "id")
                                            {
                                                categoryID = (string)atr.Argument.Value;
                                            }
                                        }
                                    }
                                    if (attrib.AttributeType.Name == "Priority")
                                    {
                                        priority = (int)attrib.ConstructorArguments[0].Value;
                                    }
                                }
                                System.Reflection.MethodInfo[] methods = dll.GetType(type.FullName).GetMethods();
                                System.Reflection.MethodInfo neededMethod = null;
                                foreach (System.Reflection.MethodInfo method in methods)
                                {
                                    if (method.DeclaringType.FullName == type.FullName && method.Name == methodDef.Name)
                                    {
                                        neededMethod = method;
                                        break;
                                    }
                                }
                                
                                // Each call whose operand prints the same as logWrite is pointed
                                // at logWriteWithId, imported into the mod module, and an ldstr of
                                // the mod ID is inserted just before it. The string is pushed
                                // last, so it becomes the final argument. The insert shifts the
                                // call to a + 1, where it is seen again, but its operand no longer
                                // matches, so it is not rewritten twice.
                                for (int a = 0; a < methodDef.Body.Instructions.Count; a++)
                                {
                                    ILProcessor processor = methodDef.Body.GetILProcessor();
                                    Instruction instruct = methodDef.Body.Instructions[a];
                                    if (instruct.OpCode == OpCodes.Call && instruct.Operand != null)
                                    {
                                        Console.WriteLine(instruct.Operand.ToString() + "==" + logWrite.ToString());
                                        if (instruct.Operand.ToString() == logWrite.ToString())
                                        {
                                            instruct.Operand = type.Module.Import(logWriteWithId);
                                            Instruction idLdArg = processor.Create(OpCodes.Ldstr, modID);
                                            processor.InsertBefore(instruct, idLdArg);
                                        }
                                    }
                                }
                                for (int a = 0; a < methodDef.Body.Instructions.Count; a++)
                                {
                                    Instruction instruct = methodDef.Body.Instructions[a];
                                    Console.WriteLine(instruct.ToString());
                                }

                                // The entry is injectInto when the game type already has a method
                                // with this name and addInto otherwise. Only names are compared,
                                // so any overload counts as a match.
                                string addTo = type.FullName + "." + methodDef.Name;
                                bool addInto = false;
                                if (!typesByAssembly[assemblyName].ContainsKey(type.BaseType.FullName))
                                {
                                    addInto = true;
                                }
                                else
                                {
                                    bool found = false;
                                    foreach (MethodDefinition methodDef2 in typesByAssembly[assemblyName][type.BaseType.FullName].Methods)
                                    {
                                        if (methodDef2.Name == methodName)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    addInto = !found;
                                }

                                Console.WriteLine("NE");
                                XElement injected = new XElement(addInto ? "addInto" : "injectInto");
                                injected.Value = addTo;
                                // The assembly, type and method attributes tell the consumer of
                                // the .mod file where in the game assembly the method goes.
                                injected.SetAttributeValue("assembly", TypeLib[type.BaseType.FullName]);
                                injected.SetAttributeValue("type", type.BaseType.FullName);
                                injected.SetAttributeValue("method", methodName);
                                injected.SetAttributeValue("priority", priority);
                                injected.SetAttributeValue("category", categoryID);
                                modInfo.Root.Add(injected);
                                Console.WriteLine(methodName + ", CategoryID=" + categoryID);
                            }
                        }
                    }
                    Console.WriteLine(modInfo.ToString());
                }
                // The .mod content is the ModInfo XML text, a CR LF, and then the patched DLL in
                // Base64. The whole string is UTF-8 encoded and GZip-compressed.
                string fileOutput = modInfo.ToString();
                byte[] neededToken = new byte[] { 0x7c, 0xec, 0x85, 0xd7, 0xbe, 0xa7, 0x79, 0x8e };

                foreach (AssemblyNameReference reference in modModule.AssemblyReferences)
                {
                    if (reference.Name == "mscorlib" || reference.Name == "System.Core" || reference.Name == "System")
                    {
                        reference.Version = new Version("2.0.5.0");
                        reference.PublicKeyToken = neededToken;
                    }
                    Console.WriteLine(reference.Version);
                    Console.WriteLine(reference.FullName);
                }
                fileOutput += "\r\n";
                // The patched module goes through a temporary modDLL.dll in the working directory,
                // which is read back and then deleted.
                modModule.Write("modDLL.dll");
                fileOutput += Convert.ToBase64String(File.ReadAllBytes("modDLL.dll"));
                File.Delete("modDLL.dll");
                if (!System.IO.Directory.Exists(ModsPath))
                {
                    System.IO.Directory.CreateDirectory(ModsPath);
                }
                FileStream outputStream = System.IO.File.Create(ModsPath + modID + "." + versionNumber + ".mod");
                GZipStream Compress = new GZipStream(outputStream, CompressionLevel.Optimal);
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(fileOutput);
                Compress.Write(buffer, 0, buffer.Length);
                // Closing the GZip stream writes its remaining compressed data. Because it was not
                // told to leave the stream open, it also closes outputStream.
                Compress.Close();
                outputStream.Close();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                // Type load failures are only written to the console, with the details of each
                // TypeLoadException. No message box is shown for them.
                Console.WriteLine(ex.ToString());
                foreach (Exception exp in ex.LoaderExceptions)
                {
                    TypeLoadException ldException = exp as TypeLoadException;
                    if (ldException != null)
                    {
                        Console.WriteLine(
                            ldException.TypeName + " " +
                            ldException.Source + "" +
                            ldException.Data.ToString() +
                            (ldException.InnerException != null ? ldException.InnerException.ToString() : "") + " " +
                            (ldException.TargetSite != null ? ldException.TargetSite.Name : "") + " " +
                            ldException.Message + " - "+
                            ldException.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as a missing file, a malformed config.xml or a Cecil
                // read or write error, is logged and shown to the user.
                Console.WriteLine(ex.ToString());
                MessageBox.Show(ex.Message, "Error!", MessageBoxButtons.OK);
            }
        }
    }
}
