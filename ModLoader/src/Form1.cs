/*
 * Loads packaged mods at startup and, when the button is clicked, weaves their fields and methods
 * into target assemblies with Mono.Cecil. The constructor unpacks each file ending in .mod from
 * Mods/ into an XML header and a base64 DLL, writes that DLL beside it, and fills the static
 * ModList and the tree view, whose node Tags carry Mod and Mod.Category objects. button1_Click
 * reads ModLib/config.xml and loads the listed assemblies from the Original folder, which is
 * filled from the game folder on the first run. It then adds the mods' fields, replaces target
 * methods with the mods' methods wrapped in a catch block, and writes the results to Modded.
 * CheckName is the wildcard matcher used to filter types and namespaces.
 */
using Microsoft.Win32;
using Mono.Cecil;
using Mono.Cecil.Cil;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ModLoader
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Keyed by mod id and filled only by the constructor; it is static, so a second Form1
        /// instance would add to or overwrite the same entries.
        /// </summary>
        public static Dictionary<string, Mod> ModList = new Dictionary<string, Mod>();
        /// <summary>
        /// All mod loading happens here, before InitializeComponent. No exception is caught, so a
        /// bad gzip stream, malformed XML or bad base64 in any .mod file makes construction throw.
        /// </summary>
        public Form1()
        {
            // Mods/ is resolved against the current working directory, so the program must be
            // started from the folder that holds Mods, ModLib and Original.
            string[] Mods = Directory.GetFiles("Mods/");
            foreach (string mod in Mods)
            {
                if (mod.EndsWith(".mod"))
                {
                    byte[] decompressedBytes = null;
                    byte[] data = File.ReadAllBytes(mod);
                    // Disposing the GZipStream also disposes this MemoryStream, since the
                    // GZipStream is not told to leave it open.
                    MemoryStream memory = new MemoryStream(data);
                    using (GZipStream gzip = new GZipStream(memory, CompressionMode.Decompress))
                    {
                        byte[] buffer = new byte[4096];

                        using (MemoryStream tempMemory = new MemoryStream())
                        {
                            int count = 0;
                            do
                            {
                                // Reads until Read returns 0. Only count bytes are copied each
                                // pass, so a short read never copies stale bytes left in the
                                // buffer from an earlier pass.
                                count = gzip.Read(buffer, 0, 4096);
                                if (count > 0)
                                {
                                    tempMemory.Write(buffer, 0, count);
                                }
                            }
                            while (count > 0);
                            decompressedBytes = tempMemory.ToArray();
                        }
                    }

                    // The .mod format is a UTF-8 XML header ending with a line "</mod>" plus CRLF,
                    // followed by the DLL as base64 text.
                    string modText = Encoding.UTF8.GetString(decompressedBytes);

                    // Splitting on "\n" alone leaves the "\r" of CRLF endings on each line, which
                    // is why the end test below includes "\r".
                    string[] lines = modText.Split(new[] { "\n" }, StringSplitOptions.None);
                    string xml = "";
                    int dllOffset = 0;
                    for (int i = 0; i < lines.Length; i++)
                    {
                        Console.WriteLine(lines[i]);
                        // Lines are joined without separators; the kept "\r" characters are
                        // whitespace to the XML parser.
                        xml += lines[i];
                        // The + 1 counts the "\n" that Split removed, so dllOffset is the offset
                        // where the base64 text starts. Example: lines "<mod id='a'>\r" (13 chars)
                        // and "</mod>\r" (7 chars) give 14 + 8 = 22.
                        dllOffset += lines[i].Length + 1;
                        // The header must end exactly with "</mod>\r". With LF-only endings this
                        // never matches, dllOffset runs past the end of the text and the Substring
                        // call below throws.
                        if (lines[i].EndsWith("</mod>\r"))
                        {
                            break;
                        }
                    }
                    // Throws if the header is not well-formed XML, which aborts loading of all
                    // remaining mods.
                    XDocument xdoc = XDocument.Parse(xml);
                    // The id is filled in after the header has been checked.
                    Mod m = new Mod("");
                    if (xdoc.Root.Attribute("id") == null)
                    {
                        // A header without an id attribute skips the file: the mod is never put
                        // into ModList and its DLL is not written.
                        m.AddError("noID");
                        continue;
                    }
                    m.SetXML(xdoc);
                    // The header must contain a version element; it only becomes part of the DLL
                    // file name.
                    string modVersion = xdoc.Root.Element("version").Value;
                    m.ID = xdoc.Root.Attribute("id").Value;
                    string dllbase = modText.Substring(dllOffset);

                    // Convert.FromBase64String ignores whitespace, so the base64 text may be
                    // broken into CRLF lines.
                    byte[] dll = Convert.FromBase64String(dllbase);
                    // Example: id "speed" and version "1.2" give "Mods/speed.1.2.dll".
                    string path = "Mods/" + m.ID + "." + modVersion + ".dll";
                    string modsFolder = Path.GetFullPath("Mods/");
                    // An id or version containing a relative path such as "../x" would resolve
                    // outside Mods, so that file is skipped instead of written.
                    if (!Path.GetFullPath(path).StartsWith(modsFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        Console.WriteLine("Skipping mod with invalid id or version: " + mod);
                        continue;
                    }
                    // Overwrites any DLL with the same id and version on every start.
                    File.WriteAllBytes(path, dll);
                    // The module stays open on the Mod; button1_Click later reads the mod's types,
                    // fields and method bodies from it.
                    m.Module = ModuleDefinition.ReadModule(path);
                    // A later mod with an id already in the list takes that id's place.
                    ModList[m.ID] = m;
                    Console.WriteLine(dllbase);
                }
            }


            // A detached holder node; the tree is built before treeView1 exists and attached after
            // InitializeComponent creates it.
            TreeNode root = new TreeNode("root");
            foreach (KeyValuePair<string, Mod> m in ModList)
            {
                TreeNode n = new TreeNode(m.Value.ID);
                n.Tag = m.Value;
                // One child per category, with its Category object in Tag so button1_Click can
                // pick it up again.
                foreach (KeyValuePair<string, Mod.Category> c in m.Value.Categories)
                {
                    TreeNode nc = new TreeNode(c.Value.ID);
                    nc.Tag = c.Value;
                    n.Nodes.Add(nc);
                }
                root.Nodes.Add(n);
            }

            // treeView1 is null until this call, so the nodes can only be added after it.
            InitializeComponent();
            foreach (TreeNode n in root.Nodes)
            {
                treeView1.Nodes.Add(n);
            }
        }
        /// <summary>
        /// Returns true when name equals any entry, or starts with an entry's text before a
        /// trailing "*". Example: list ["Game.*", "Foo"] matches "Game.Player" and "Foo" but not
        /// "FooBar"; an entry of "*" alone matches every name and an empty list matches nothing.
        /// </summary>
        public static bool CheckName(string name, List<string> list)
        {
            bool result = false;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].EndsWith("*"))
                {
                    // A wildcard entry that fails the prefix test goes straight to the next entry.
                    if (!name.StartsWith(list[i].Substring(0, list[i].Length - 1)))
                    {
                        continue;
                    }
                    result = true;
                    break;
                }
                if (name == list[i])
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Builds the patched assemblies in one pass: collects the mods from the tree, loads the
        /// config and the target modules, applies each mod's AddFields and InjectIntos in tree
        /// order, and writes every target module to Modded.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Every mod node and all of its category children are taken from the tree, in tree
            // order. Node check states are not read here.
            Dictionary<Mod, List<Mod.Category>> mods = new Dictionary<Mod, List<Mod.Category>>();

            foreach (TreeNode m in treeView1.Nodes)
            {
                // Add would throw on a repeated Mod, but ModList holds one Mod per id, so the tree
                // has none.
                mods.Add((Mod)m.Tag, new List<Mod.Category>());

                foreach (TreeNode n in m.Nodes)
                {
                    mods[(Mod)m.Tag].Add((Mod.Category)n.Tag);
                }
            }

            List<string> injectList = new List<string>();
            Dictionary<string, string> classToDLL = new Dictionary<string, string>();
            Dictionary<string, Dictionary<string, TypeDefinition>> typesByAssembly = new Dictionary<string, Dictionary<string, TypeDefinition>>();
            Console.WriteLine("AA");
            // Method full names from this module are matched against calls in mod code so those
            // calls are retargeted to its definitions.
            ModuleDefinition baseModLibTools = ModuleDefinition.ReadModule("ModLib/BaseModLibTools.dll");
            // System.* types, methods and fields used by mod code are looked up in this copy of
            // mscorlib and imported from it, so the patched modules refer to this corlib instead
            // of the one the mod was compiled against.
            ModuleDefinition mscorlib = ModuleDefinition.ReadModule("ModLib/mscorlib.dll");
            Console.WriteLine("BB");

            XDocument doc = XDocument.Parse(File.ReadAllText("ModLib/config.xml"));
            Console.WriteLine("CC");

            // The registry value name is the config root's id plus "Path"; for id "game" it reads
            // "gamePath". Only the directory part of the stored path is kept, and it is where the
            // included assemblies are copied from.
            string dir = Path.GetDirectoryName((string)Registry.GetValue(@"HKEY_CURRENT_USER\Software\Jalrevo\ModTool\", doc.Root.Attribute("id").Value + "Path", ""));
            Console.WriteLine("DD");

            // The Original folder marks the first run: it is created here and the included
            // assemblies are copied into it only when it did not exist yet.
            bool firstRun = false;
            if (!Directory.Exists("Original"))
            {
                firstRun = true;
                Directory.CreateDirectory("Original");
            }
            Console.WriteLine("EE");

            string selectFile = doc.Root.Element("selectFile").Value;
            string path;
            foreach (XElement ele in doc.Root.Elements("includeAssembly"))
            {
                path = ele.Value;
                // "%fileBase" stands for the file name of selectFile without extension. Example:
                // selectFile "Game.exe" and "%fileBase_Data/Managed/X.dll" give
                // "Game_Data/Managed/X.dll".
                path = path.Replace("%fileBase", Path.GetFileNameWithoutExtension(selectFile));
                injectList.Add(path);
                Console.WriteLine("FF");

                if (firstRun)
                {
                    // The source is the expanded path, but the target name comes from the raw
                    // element value: ".../X.dll" plus ".dll" loses its last extension again, so
                    // the copy is "Original/X.dll".
                    File.Copy(dir + "/" + path, "Original/" + Path.GetFileNameWithoutExtension(ele.Value + ".dll"), true);
                }
            }


            // excludeType, noFamily and excludeNamespace entries are CheckName patterns; a type
            // matching any of them is left out of typesByAssembly and cannot receive fields or
            // injections.
            List<string> excludeType = new List<string>();
            Console.WriteLine("GG");
            foreach (XElement ele in doc.Root.Elements("excludeType"))
            {
                excludeType.Add(ele.Value);
            }

            List<string> noProtected = new List<string>();
            foreach (XElement ele in doc.Root.Elements("noFamily"))
            {
                noProtected.Add(ele.Value);
            }

            List<string> excludeNamespace = new List<string>();
            foreach (XElement ele in doc.Root.Elements("excludeNamespace"))
            {
                excludeNamespace.Add(ele.Value);
            }
            Console.WriteLine("HH");

            // Keyed by assembly file name. These are the modules that all edits go into and that
            // are written to Modded at the end.
            Dictionary<string, ModuleDefinition> newModule = new Dictionary<string, ModuleDefinition>();

            Console.WriteLine("II");

            Console.WriteLine("JJ");

            Dictionary<string, List<MethodReference>> originalMethodCallDictionary = new Dictionary<string, List<MethodReference>>();
            // Made once and never overwritten; it throws if the firstpass assembly is not in
            // Original.
            if (!File.Exists("Original/Assembly-CSharp-firstpass-original.dll"))
            {
                File.Copy("Original/Assembly-CSharp-firstpass.dll", "Original/Assembly-CSharp-firstpass-original.dll");
            }
            
            Console.WriteLine("AAAA");

            Dictionary<string, MethodDefinition> baseModLibToolsMethods = new Dictionary<string, MethodDefinition>();
            // Only top-level types of BaseModLibTools are indexed, keyed by method full name.
            foreach (TypeDefinition typ in baseModLibTools.Types)
            {
                foreach (MethodDefinition met in typ.Methods)
                {
                    baseModLibToolsMethods.Add(met.FullName, met);
                }
            }

            foreach (string p in injectList)
            {
                // The file name is rebuilt the same way as when it was copied, so ".../X.dll" is
                // read back from "Original/X.dll".
                ModuleDefinition oMod = ModuleDefinition.ReadModule("Original/" + Path.GetFileNameWithoutExtension(p) + ".dll");
                string name = Path.GetFileName(p);
                originalMethodCallDictionary.Add(name, new List<MethodReference>());
                typesByAssembly.Add(name, new Dictionary<string, TypeDefinition>());
                // The assembly and module reference let the patched module call the
                // BaseModLibTools methods that mod calls are retargeted to.
                oMod.AssemblyReferences.Add(new AssemblyNameReference("BaseModLibTools", new Version("1.0.0.0")));
                oMod.ModuleReferences.Add(new ModuleReference("BaseModLibTools"));
                Console.WriteLine(name);
                // Add throws if two includeAssembly entries share a file name.
                newModule.Add(name, oMod);
                foreach (TypeDefinition t in oMod.Types)
                {
                    if (!CheckName(t.Namespace, excludeNamespace))
                    {
                        if (!CheckName(t.FullName, excludeType))
                        {
                            if (!CheckName(t.FullName, noProtected))
                            {
                                // When a type full name repeats, the first entry is kept.
                                if (!typesByAssembly[name].ContainsKey(t.FullName))
                                {
                                    typesByAssembly[name].Add(t.FullName, t);
                                }
                                if (!classToDLL.ContainsKey(t.FullName))
                                {
                                    classToDLL.Add(t.FullName, Path.GetFileName(p));
                                }
                            }
                        }
                    }
                }
            }

            foreach (KeyValuePair<Mod, List<Mod.Category>> m in mods)
            {
                // Maps "Assembly::Type.Method" to priority to injections, and is rebuilt for each
                // mod, so priorities are only ordered within one mod.
                Dictionary<string, Dictionary<int, List<InjectInto>>> methodlist = new Dictionary<string, Dictionary<int, List<InjectInto>>>();

                // Ids of the categories found under this mod's tree node; injections are kept only
                // for these categories or "general".
                List<string> categories = new List<string>();
                foreach (Mod.Category c in m.Value)
                {
                    categories.Add(c.ID);
                }

                foreach (AddField field in m.Key.AddFields)
                {
                    // FieldName has the form "Type:field" naming a field in the mod's module;
                    // example "MyMod.State:counter" splits into "MyMod.State" and "counter". That
                    // type must exist in the mod module, and field.Type must be a kept type of
                    // field.Assembly.
                    string[] fieldSplit = field.FieldName.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);

                    Console.WriteLine(fieldSplit[0]);
                    Console.WriteLine(fieldSplit[1]);
                    foreach (FieldDefinition def in m.Key.Module.GetType(fieldSplit[0]).Fields)
                    {
                        Console.WriteLine(def.Name);
                        if (def.Name == fieldSplit[1])
                        {
                            Console.WriteLine(typesByAssembly[field.Assembly][field.Type].Fields.Count);

                            // The field type is imported into the target module; a System.* type
                            // is replaced by the one from the ModLib mscorlib when it is found
                            // there.
                            TypeReference fieldType = newModule[field.Assembly].Import(def.FieldType);
                            if (def.FieldType.FullName.StartsWith("System"))
                            {
                                TypeDefinition extType = mscorlib.GetType(def.FieldType.FullName);
                                if (extType != null)
                                {
                                    fieldType = newModule[field.Assembly].Import(extType);
                                }
                            }

                            // A new field with the same name and attributes is added to the target
                            // type; instruction operands in injected code are later matched to it
                            // by name.
                            typesByAssembly[field.Assembly][field.Type].Fields.Add(new FieldDefinition(fieldSplit[1], def.Attributes, fieldType));

                            Console.WriteLine(typesByAssembly[field.Assembly][field.Type].Fields.Count);
                        }
                    }
                }

                foreach (InjectInto inject in m.Key.InjectIntos)
                {
                    // Injections into assemblies that are not in the config are dropped without
                    // notice.
                    if (typesByAssembly.ContainsKey(inject.Assembly))
                    {
                        if (inject.Category == "general" || categories.Contains(inject.Category))
                        {
                            string currentInjectID = inject.Assembly + "::" + inject.Type + "." + inject.Method;

                            if (!methodlist.ContainsKey(currentInjectID))
                            {
                                methodlist.Add(currentInjectID, new Dictionary<int, List<InjectInto>>());
                            }
                            if (!methodlist[currentInjectID].ContainsKey(inject.Priority))
                            {
                                methodlist[currentInjectID].Add(inject.Priority, new List<InjectInto>());
                            }


                            string tmpInject = inject.Inject;
                            // Inject has the form "Namespace.Type.Method", split at the last dot;
                            // "MyMod.Hooks.OnStart" gives type "MyMod.Hooks" and method "OnStart".
                            // The first method with that name wins, so overloads cannot be chosen.
                            int lastIndex = tmpInject.LastIndexOf(".");
                            string injType = tmpInject.Substring(0, lastIndex);
                            string injMethod = tmpInject.Substring(lastIndex + 1);

                            foreach (MethodDefinition met in m.Key.Module.GetType(injType).Methods)
                            {
                                if (met.Name == injMethod)
                                {
                                    inject.MethodDef = met;
                                    break;
                                }
                            }
                            methodlist[currentInjectID][inject.Priority].Add(inject);
                        }
                    }
                }

                // Priorities run from high to low; {0, 10, 5} gives 10, 5, 0. In each bucket the
                // first injection renames the current method to Name_Original and takes its name,
                // so for Start the priority 10 method calls the original, and the priority 5
                // method calls the renamed priority 10 method.
                foreach (KeyValuePair<string, Dictionary<int, List<InjectInto>>> methInPriority in methodlist)
                {
                    List<int> keys = methInPriority.Value.Keys.ToList();
                    keys.Sort();
                    keys.Reverse();
                    foreach (int number in keys)
                    {
                        Console.WriteLine("KEY:!!!!!!!!!" + number);
                        // These three values are reset for each priority bucket, so the next
                        // bucket starts a new rename of whichever method holds the target name.
                        bool firstInBucket = true;
                        MethodDefinition firstMethod = null;
                        int idNum = 0;
                        foreach (InjectInto inject in methInPriority.Value[number])
                        {
                            // Placeholder references, replaced by imports of Object.ToString,
                            // String.Concat(string, string) and the Exception(string) constructor
                            // when mscorlib has them. They are used by the catch code appended
                            // after each ret.
                            MethodReference objectToString = new MethodReference("ToString", newModule[inject.Assembly].TypeSystem.String);
                            MethodReference stringConcat = new MethodReference("Concat", newModule[inject.Assembly].TypeSystem.String);
                            MethodReference exceptionCtor = new MethodReference("Concat", newModule[inject.Assembly].TypeSystem.String);
                            foreach (MethodDefinition met in mscorlib.GetType("System.Object").Methods)
                            {
                                if (met.Name == "ToString")
                                {
                                    objectToString = newModule[inject.Assembly].Import(met);
                                }
                            }
                            foreach (MethodDefinition met in mscorlib.GetType("System.String").Methods)
                            {
                                if (met.Name == "Concat" && met.Parameters.Count == 2 && met.Parameters[0].ParameterType.Name == "String" && met.Parameters[1].ParameterType.Name == "String")
                                {
                                    stringConcat = newModule[inject.Assembly].Import(met);
                                }
                            }
                            foreach (MethodDefinition met in mscorlib.GetType("System.Exception").Methods)
                            {
                                if (met.IsConstructor && met.Parameters.Count == 1 && met.Parameters[0].ParameterType.Name == "String")
                                {
                                    exceptionCtor = newModule[inject.Assembly].Import(met);
                                }
                            }

                            // Throws if inject.Type was filtered out or is not in that assembly.
                            TypeDefinition type = typesByAssembly[inject.Assembly][inject.Type];
                            Console.WriteLine(type.Fields.Count);

                            MethodDefinition methodToCut = null;
                            // The last method with the target name wins. After an earlier
                            // injection this is the newest method added under that name.
                            foreach (MethodDefinition met in type.Methods)
                            {

                                if (met.Name == inject.Method)
                                {
                                    methodToCut = met;
                                }
                            }
                            if (firstInBucket)
                            {
                                // The renamed method keeps its body; self-calls from the mod
                                // method are redirected to it below.
                                methodToCut.Name += "_Original";
                                firstMethod = methodToCut;
                            }

                            MethodDefinition newMethodToInsert = null;
                            if (idNum == 0)
                            {
                                // The first method of a bucket takes the target name, so existing
                                // callers now reach it. Later ones are named "Method_1",
                                // "Method_2" and so on.
                                newMethodToInsert = new MethodDefinition(inject.Method,
                                                                                 firstMethod.Attributes, firstMethod.ReturnType);
                            }
                            else
                            {
                                newMethodToInsert = new MethodDefinition(inject.Method + "_" + idNum,
                                                                                 firstMethod.Attributes, firstMethod.ReturnType);
                            }

                            // Parameters come from the mod's method, while attributes and return
                            // type come from firstMethod, so the mod method has to match the
                            // target's parameter list for callers of the name to keep working.
                            foreach (ParameterDefinition parameter in inject.MethodDef.Parameters)
                            {
                                newMethodToInsert.Parameters.Add(new ParameterDefinition(parameter.Name, parameter.Attributes, newModule[inject.Assembly].Import(parameter.ParameterType)));
                            }

                            newMethodToInsert.Body = new Mono.Cecil.Cil.MethodBody(newMethodToInsert);
                            // The method is added before its body is filled, so the type lookup
                            // above already sees it for the next injection of this bucket.
                            type.Methods.Add(newMethodToInsert);

                            // Locals are copied in their original order so the mod's IL local
                            // indices stay valid. MODLIB_EX and, unless the method returns void,
                            // MODLIB_RET are appended after them.
                            foreach (VariableDefinition modVariable in inject.MethodDef.Body.Variables)
                            {
                                string typeName = modVariable.VariableType.FullName;
                                bool isArray = false;
                                // Each local keeps its type imported into the target module; a
                                // System.* type is swapped for the ModLib mscorlib one, and a
                                // single-dimension array such as "System.Byte[]" is rebuilt as an
                                // ArrayType of "System.Byte".
                                VariableDefinition newVariable = new VariableDefinition(modVariable.VariableType);
                                newVariable.VariableType = newModule[inject.Assembly].Import(newVariable.VariableType);
                                if (modVariable.VariableType.IsArray)
                                {
                                    isArray = true;
                                }
                                if (typeName.StartsWith("System"))
                                {
                                    TypeDefinition def = mscorlib.GetType(typeName.Replace("[]", ""));
                                    if (def != null)
                                    {
                                        TypeReference variableType = newModule[inject.Assembly].Import(def);
                                        if (isArray)
                                        {
                                            variableType = newModule[inject.Assembly].Import(new ArrayType(def));
                                        }
                                        newVariable.VariableType = variableType;
                                    }
                                    else
                                    {
                                        Console.WriteLine("NOT FOUND " + typeName);
                                    }
                                }
                                // Locals are named by their old index, so local 2 becomes "2".
                                newVariable.Name = modVariable.Index + "";
                                newMethodToInsert.Body.Variables.Add(newVariable);
                            }

                            VariableDefinition varException = new VariableDefinition(newModule[inject.Assembly].Import(mscorlib.GetType("System.Exception")));
                            varException.Name = "MODLIB_EX";
                            newMethodToInsert.Body.Variables.Add(varException);

                            VariableDefinition varRet = null;
                            // MODLIB_RET holds the return value between the converted ret and the
                            // final ldloc, and is only needed when the target method returns a
                            // value.
                            if (methodToCut.ReturnType.FullName != "System.Void")
                            {
                                varRet = new VariableDefinition(methodToCut.ReturnType);
                                varRet.Name = "MODLIB_RET";
                                newMethodToInsert.Body.Variables.Add(varRet);
                            }

                            // The copies point at the mod method's own Instruction objects. Those
                            // objects are moved into the new body below, so the copied try and
                            // handler bounds stay valid.
                            foreach (ExceptionHandler handler in inject.MethodDef.Body.ExceptionHandlers)
                            {
                                ExceptionHandler handlerCopy = new ExceptionHandler(handler.HandlerType);

                                handlerCopy.HandlerStart = handler.HandlerStart;
                                handlerCopy.HandlerEnd = handler.HandlerEnd;
                                handlerCopy.TryStart = handler.TryStart;
                                handlerCopy.TryEnd = handler.TryEnd;
                                handlerCopy.FilterStart = handler.FilterStart;
                                handlerCopy.CatchType = handler.CatchType != null ? newModule[inject.Assembly].Import(handler.CatchType) : null;

                                newMethodToInsert.Body.ExceptionHandlers.Add(handlerCopy);

                                Console.WriteLine(handlerCopy.HandlerStart);
                                Console.WriteLine(handlerCopy.HandlerEnd);
                                Console.WriteLine(handlerCopy.TryStart);
                                Console.WriteLine(handlerCopy.TryEnd);
                                Console.WriteLine(handlerCopy.FilterStart);
                            }

                            // Instructions are taken before the loop edits anything. OrigStart
                            // becomes the try start; OrigEnd and handlerStart are reassigned at
                            // each ret below.
                            Instruction OrigStart = inject.MethodDef.Body.Instructions[0];
                            Instruction OrigEnd = inject.MethodDef.Body.Instructions[inject.MethodDef.Body.Instructions.Count - 1];
                            Instruction handlerStart = OrigEnd;
                            // afterHandler is where every leave goes: it loads MODLIB_RET for a
                            // value return, or is the ret itself for void.
                            Instruction afterHandler = varRet != null ? Instruction.Create(OpCodes.Ldloc_S, varRet) : Instruction.Create(OpCodes.Ret);

                            TypeReference exceptionType = newModule[inject.Assembly].Import(mscorlib.GetType("System.Exception"));

                            // Each instruction of the mod body is edited in place and appended to
                            // the new body, so the mod module's method body is changed as well.
                            foreach (Instruction instruction in inject.MethodDef.Body.Instructions)
                            {
                                bool append = true;
                                // Exact type checks are used, so a FieldDefinition operand is
                                // handled here and not by the FieldReference branch. The operand
                                // becomes the target type's field with the same name; without a
                                // match it is left unchanged.
                                if (instruction.Operand != null && instruction.Operand.GetType() == typeof(FieldDefinition))
                                {
                                    foreach (FieldDefinition targetField in type.Fields)
                                    {
                                        FieldDefinition op = (FieldDefinition)instruction.Operand;
                                        if (targetField.Name == op.Name)
                                        {
                                            instruction.Operand = targetField;
                                            break;
                                        }
                                    }
                                }
                                if (instruction.Operand != null && instruction.Operand.GetType() == typeof(FieldReference))
                                {
                                    foreach (FieldDefinition targetField in type.Fields)
                                    {
                                        FieldReference op = (FieldReference)instruction.Operand;
                                        if (targetField.Name == op.Name)
                                        {
                                            Console.WriteLine(targetField.FullName);
                                            Console.WriteLine(op.FullName);
                                            instruction.Operand = targetField;
                                            break;
                                        }
                                    }
                                }
                                // Only operands whose runtime type is exactly TypeReference are
                                // rewritten; System.* types come from the ModLib mscorlib and all
                                // others are imported.
                                if (instruction.Operand != null && instruction.Operand.GetType() == typeof(TypeReference))
                                {
                                    TypeReference typeRef = (TypeReference)instruction.Operand;
                                    if (typeRef.FullName.StartsWith("System"))
                                    {
                                        TypeDefinition extType = mscorlib.GetType(typeRef.FullName);
                                        if (extType != null)
                                        {
                                            instruction.Operand = newModule[inject.Assembly].Import(extType);
                                        }
                                        else
                                        {
                                            Console.WriteLine("NOT FOUND " + typeRef.FullName);
                                        }
                                    }
                                    else
                                    {
                                        instruction.Operand = newModule[inject.Assembly].Import(typeRef);
                                    }
                                }
                                if (instruction.Operand != null)
                                {
                                    Console.WriteLine(instruction.Operand.GetType().Name);
                                }

                                if (instruction.Operand is MethodReference)
                                {
                                    MethodReference met = (MethodReference)instruction.Operand;


                                    // A call to the target method by declaring type and name, any
                                    // overload, is redirected to firstMethod: the renamed method,
                                    // or the previous injection in this bucket.
                                    if (met.DeclaringType.FullName + "." + met.Name == inject.Type + "." + inject.Method)
                                    {
                                        instruction.Operand = newModule[inject.Assembly].Import(firstMethod);
                                    }
                                    else
                                    {
                                        bool resolved = false;
                                        // A method with the same full name in BaseModLibTools is
                                        // preferred, and it is called through an import into the
                                        // target module.
                                        foreach (KeyValuePair<string, MethodDefinition> kv in baseModLibToolsMethods)
                                        {
                                            if (kv.Key == met.FullName)
                                            {
                                                instruction.Operand = newModule[inject.Assembly].Import(kv.Value);
                                                resolved = true;
                                                break;
                                            }
                                        }
                                        if (!resolved)
                                        {
                                            // A method already in the target module is used as is,
                                            // matched by full name, which needs no import.
                                            if (newModule[inject.Assembly].GetType(met.DeclaringType.FullName) != null)
                                            {
                                                foreach (MethodDefinition candidate in newModule[inject.Assembly].GetType(met.DeclaringType.FullName).Methods)
                                                {
                                                    if (candidate.FullName == met.FullName)
                                                    {
                                                        Console.WriteLine(candidate.FullName + " == xx");
                                                        instruction.Operand = candidate;
                                                        resolved = true;
                                                    }
                                                }
                                            }
                                        }

                                        // This only swaps the local met for the mscorlib
                                        // definition, so it matters only when nothing above
                                        // resolved the call.
                                        if (met.DeclaringType.FullName.StartsWith("System"))
                                        {
                                            TypeDefinition extType = mscorlib.GetType(met.DeclaringType.FullName);
                                            if (extType != null)
                                            {
                                                foreach (MethodDefinition candidate in extType.Methods)
                                                {
                                                    if (candidate.FullName == met.FullName)
                                                    {
                                                        met = candidate;
                                                    }
                                                }
                                            }
                                        }

                                        if (!resolved)
                                        {
                                            instruction.Operand = newModule[inject.Assembly].Import(met);
                                        }
                                    }
                                }


                                // Each ret becomes the store of MODLIB_RET (a nop for void), so
                                // branches and handler ends that point at it stay in the body, and
                                // is followed by appended code. The stloc_S of MODLIB_EX in that
                                // code becomes the handler start, so after the loop handlerStart and
                                // OrigEnd hold the last such block.
                                if (instruction.OpCode == OpCodes.Ret)
                                {
                                    instruction.OpCode = varRet != null ? OpCodes.Stloc_S : OpCodes.Nop;
                                    instruction.Operand = varRet;
                                    newMethodToInsert.Body.GetILProcessor().Append(instruction);
                                    // Leaves the try block for afterHandler, which returns
                                    // MODLIB_RET or returns directly.
                                    newMethodToInsert.Body.GetILProcessor().Append(newMethodToInsert.Body.GetILProcessor().Create(OpCodes.Leave_S, afterHandler));

                                    OrigEnd = newMethodToInsert.Body.GetILProcessor().Create(OpCodes.Stloc_S, varException);
                                    handlerStart = OrigEnd;
                                    newMethodToInsert.Body.GetILProcessor().Append(OrigEnd);

                                    // The caught exception is rethrown wrapped with a mod-tagged
                                    // message; for mod id "speed" the message reads "[speed]
                                    // InjectedMethodThrownException: " followed by the caught
                                    // exception's ToString text.
                                    newMethodToInsert.Body.GetILProcessor().Append(
                                        newMethodToInsert.Body.GetILProcessor().Create(OpCodes.Ldstr, "[" + m.Key.ID + "] InjectedMethodThrownException: "));
                                    newMethodToInsert.Body.GetILProcessor().Append(
                                        newMethodToInsert.Body.GetILProcessor().Create(OpCodes.Ldloc_S, varException));
                                    newMethodToInsert.Body.GetILProcessor().Append(
                                        newMethodToInsert.Body.GetILProcessor().Create(OpCodes.Callvirt, objectToString));
                                    newMethodToInsert.Body.GetILProcessor().Append(
                                        newMethodToInsert.Body.GetILProcessor().Create(OpCodes.Call, stringConcat));
                                    newMethodToInsert.Body.GetILProcessor().Append(
                                        newMethodToInsert.Body.GetILProcessor().Create(OpCodes.Newobj, exceptionCtor));
                                    newMethodToInsert.Body.GetILProcessor().Append(
                                        newMethodToInsert.Body.GetILProcessor().Create(OpCodes.Throw));

                                    // The converted ret was already appended above and must not be
                                    // added twice.
                                    append = false;
                                }


                                if (append)
                                {
                                    newMethodToInsert.Body.GetILProcessor().Append(instruction);
                                }
                            }

                            // afterHandler goes after the last handler block, so the handler ends
                            // where the leave instructions jump to.
                            newMethodToInsert.Body.GetILProcessor().Append(afterHandler);
                            if (varRet != null)
                            {
                                newMethodToInsert.Body.GetILProcessor().Append(Instruction.Create(OpCodes.Ret));
                            }

                            // One catch of System.Exception spans from the mod method's first
                            // instruction to the last handler block, which ends where the leaves
                            // go: the return appended after it.
                            ExceptionHandler catchHandler = new ExceptionHandler(ExceptionHandlerType.Catch);
                            catchHandler.TryStart = OrigStart;
                            catchHandler.TryEnd = OrigEnd;
                            catchHandler.HandlerStart = handlerStart;
                            catchHandler.HandlerEnd = afterHandler;
                            catchHandler.CatchType = exceptionType;

                            newMethodToInsert.Body.ExceptionHandlers.Add(catchHandler);

                            // The next injection in this bucket redirects its self-calls to this
                            // method and copies its attributes and return type.
                            firstMethod = newMethodToInsert;
                            firstInBucket = false;
                            // Gives the next method of this bucket the suffix "_1", "_2" and so
                            // on.
                            idNum++;
                        }
                    }
                }
            }

            // Each module is written to Modded under its file name after any old copy is deleted.
            // A failed write is printed and shown in a message box, and the remaining modules are
            // still written.
            foreach (KeyValuePair<string, ModuleDefinition> mod in newModule)
            {
                if (!Directory.Exists("Modded"))
                {
                    Directory.CreateDirectory("Modded");
                }
                if (File.Exists("Modded/" + mod.Key))
                {
                    // The old output is deleted before Write creates the file again under the same
                    // name.
                    File.Delete("Modded/" + mod.Key);
                }
                try
                {
                    // Written to the Modded folder under the assembly's file name; it is not
                    // copied back into the game folder here.
                    mod.Value.Write("Modded/" + mod.Key);
                }
                catch (Exception excep)
                {
                    Console.WriteLine(excep.ToString());
                    MessageBox.Show(mod.Key + ": " + excep.Message);
                }
            }
        }
    }
}
