/*
 * Shows the mod manager panel: a list of the mod packages found in the Mods folder with
 * checkboxes, a detail area with description and key-binding tabs, and a column of buttons that
 * open the library, project, mod-building and game-start windows. Update finds the game
 * executable, watches its managed assembly for changes and rescans Mods on a timer. CheckMod
 * unpacks each new .mod file, parses its XML header into a Mod, and files it in Mods and
 * parsedFiles under the same path key. Checkbox selections are saved to the configuration as a
 * semicolon list. Key bindings are written to ModsConfiguration.xml when the game is started, and
 * Start reads that file into ModConfigs so that CheckMod can apply the bindings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using CreateMod;
using ICSharpCode.SharpZipLib.GZip;
using Microsoft.Win32;
using SavegameEditor;
using UnityEngine;


public class ModAPI : Panel
{
    public GUISkin Skin;
    /// <summary>
    /// Full path to the game executable; it stays empty until CheckPath or the path window sets it,
    /// and DrawGUI enables the library button only while a file exists at this path.
    /// </summary>
    public static string GamePath = string.Empty;
    /// <summary>
    /// Index into SubPanels and the two tab labels: 0 shows the description and 1 the key bindings;
    /// SetVisible resets it to 0.
    /// </summary>
    protected int selectedTab = 0;
    /// <summary>
    /// Panel opacity, driven towards 1 on open, 0 on close and 0.5 by FadeOut; DrawGUI uses its
    /// value as the GUI alpha.
    /// </summary>
    protected Interpolator Opener;
    /// <summary>
    /// Set while hiding, so that DrawGUI can clear visible once Opener reaches 0.
    /// </summary>
    protected bool isClosing;
    /// <summary>
    /// Indexed by selectedTab, which can be 0 or 1, so it needs at least two entries.
    /// </summary>
    public SubPanel[] SubPanels;
    /// <summary>
    /// Seconds left until the next scan of Mods; Update counts it down and re-arms it with each
    /// scan.
    /// </summary>
    protected float parseTime = 0.1f;
    /// <summary>
    /// Maps a mod file path to the file's last write time in ticks at parse time; Update drops
    /// entries whose file vanished or changed, so that those files are parsed again.
    /// </summary>
    protected Dictionary<string, long> parsedFiles = new Dictionary<string, long>();
    /// <summary>
    /// Parsed mods, keyed by the same file path as parsedFiles so that both are removed together.
    /// </summary>
    protected Dictionary<string, Mod> Mods = new Dictionary<string, Mod>();
    public static XDocument ModsConfig = null;
    /// <summary>
    /// Saved per-mod elements from ModsConfiguration.xml keyed by mod id; CheckMod applies them to
    /// newly parsed mods.
    /// </summary>
    public static Dictionary<string, XElement> ModConfigs = new Dictionary<string, XElement>();
    protected Vector2 ScrollPosition = Vector2.zero, ScrollPosition2 = Vector2.zero;
    /// <summary>
    /// Mod whose details are shown on the right; while null, the tab area is not drawn.
    /// </summary>
    protected Mod SelectedMod;
    private void Start()
    {
        // The first scan of Mods happens half a second after start; later scans run every two
        // seconds.
        parseTime = 0.5f;
        SetGUILayer(5);

        Opener = new Interpolator(Transition.CUBIC_EASEOUT);

        try
        {
            // A missing or malformed file, or a duplicate id, throws into the empty catch; after a
            // duplicate, the ids read before it stay in ModConfigs.
            ModsConfig = XDocument.Load("ModsConfiguration.xml");
            foreach (var mod in ModsConfig.Root.Elements("mod"))
            {
                ModConfigs.Add(mod.Attribute("id").Value, mod);
            }
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// Callback for the path window: takes whatever path the configuration holds at that moment.
    /// </summary>
    public void SelectedPath()
    {
        GamePath = SavegameEditor.Configuration.Get("GamePath");
    }

    /// <summary>
    /// Collects candidate executable paths from the configured path, two registry install folders
    /// and the working folder, then keeps the last candidate that exists. The working folder
    /// therefore wins over the install folders, and those win over the configured path; if no
    /// candidate exists, GamePath is left unchanged.
    /// </summary>
    public void CheckPath()
    {
        List<string> candidates = new List<string>();

        string gp = Configuration.Get("GamePath");
        if (gp != string.Empty)
            candidates.Add(gp);

        // dir always ends with a slash, so the test further down always passes and both
        // working-folder candidates are added.
        string dir = Path.GetFullPath(".") + "/";
        // Both registry reads fall back to an empty string when the value is absent, and an empty
        // result adds no candidate.
        string steamdir = (string)Registry.GetValue("HKEY_CURRENT_USER\\Software\\Valve\\Steam\\", "SteamPath", string.Empty);
        string sourcedir = (string)Registry.GetValue("HKEY_CURRENT_USER\\Software\\Valve\\Steam\\", "SourceModInstallPath", string.Empty);
        if (steamdir != string.Empty)
            steamdir += "\\SteamApps\\common\\";

        // Maps the source-mods folder to its sibling common folder, e.g. ...\sourcemods becomes
        // ...\common\.
        if (sourcedir != string.Empty)
            sourcedir = sourcedir.Replace("sourcemods", "common\\");



        if (steamdir != string.Empty)
            candidates.Add(steamdir + "The Forest\\TheForest.exe");
        if (sourcedir != string.Empty)
            candidates.Add(sourcedir + "The Forest\\TheForest.exe");
        if (dir != string.Empty)
        {
            candidates.Add(dir + "The Forest\\TheForest.exe");
            candidates.Add(dir + "TheForest.exe");
        }

        // There is no break, so each existing candidate overwrites the one before it.
        for (int i = 0; i < candidates.Count; i++)
        {
            if (File.Exists(candidates[i]))
            {
                GamePath = candidates[i];
            }
        }
    }

    public void FadeOut()
    {
        // Dims to half opacity over half a second; FadeIn restores full opacity.
        Opener.To(0.5f, 0.5f);
    }

    public void FadeIn()
    {
        Opener.To(1f, 0.5f);
    }

    /// <summary>
    /// Showing sets visible at once and fades in from the current opacity; hiding only starts the
    /// fade, and DrawGUI clears visible once it reaches 0.
    /// </summary>
    public override void SetVisible(bool v)
    {
        if (v)
        {
            isClosing = false;
            visible = true;
            Opener.To(1f, 0.5f);
            selectedTab = 0;
        }
        else
        {
            isClosing = true;
            Opener.To(0f, 0.5f);
        }
    }

    public override void DrawGUI()
    {
        // A missing executable disables the library button below.
        bool gameFound = false;
        if(File.Exists(GamePath))
        {
            gameFound = true;
        }

        // Places the panel at Pos under the window's global scale; every Rect below is in this
        // local space.
        GUI.matrix = Matrix4x4.TRS(new Vector3(Pos.x, Pos.y), Quaternion.identity, DevKitWindow.GlobalScale);
        
        // While another GUI layer owns the mouse, the pointer is pinned to the origin, so hover
        // and clicks land there instead of under the real pointer.
        if(GUILayer.IgnoreMouse)
            Event.current.mousePosition = Vector3.zero;
        if (Opener.value == 0f && isClosing)
        {
            visible = false;
        }
        // Fades everything drawn below with the opener's value.
        GUI.color = new Color(1f, 1f, 1f, Opener.value);
        
        GUIContent[] Texts = new GUIContent[]{
            new GUIContent(Configuration.GetLang("modapi.developerTools")),
            new GUIContent(Configuration.GetLang("modapi.createmodlib")),
            new GUIContent(Configuration.GetLang("modapi.createmodproject")),
            new GUIContent(Configuration.GetLang("modapi.createmod")),
            new GUIContent(Configuration.GetLang("modapi.startgame"))
        };

        // The three plain buttons get 40 extra width to allow for the 20 inset on each side that
        // the button rects use.
        float[] BTextWidth = new float[]{
            GUI.skin.GetStyle("PopupBox").CalcSize(Texts[0]).x,
            GUI.skin.button.CalcSize(Texts[1]).x + 40f,
            GUI.skin.button.CalcSize(Texts[2]).x + 40f,
            GUI.skin.button.CalcSize(Texts[3]).x + 40f,
            GUI.skin.GetStyle("BigButton").CalcSize(Texts[4]).x
        };

        // The right column is as wide as the widest label and at least 200; for example, widths of
        // 180 and 230 give 230.
        float buttonsWidth = 200;
        foreach (float f in BTextWidth)
        {
            if (buttonsWidth < f)
            {
                buttonsWidth = f;
            }
        }
        
        GUI.Box(new Rect(Size.x - buttonsWidth, 0, buttonsWidth, Size.y-70f), Texts[0], GUI.skin.GetStyle("popupBox"));


        // The enabled state only narrows until it is reset before the start button. So the project
        // button also needs ModLib, and the mod button also needs at least one folder in
        // ModProjects.
        GUILayer.GUIEnabled = gameFound;
        if (GUI.Button(new Rect(Size.x - buttonsWidth + 20f, 70f, buttonsWidth - 40f, 40f), Texts[1]))
        {
            new CreateModLibWindow(GamePath, false, string.Empty).Show();
        }


        if (!Directory.Exists("ModAPI/ModLib"))
        {
            GUILayer.GUIEnabled = false;
        }

        if (GUI.Button(new Rect(Size.x - buttonsWidth + 20f, 115f, buttonsWidth - 40f, 40f), Texts[2]))
        {
            new CreateModProjectWindow().Show();
        }

        string[] projectDirs = new string[0];
        try
        {
            // A missing ModProjects folder throws here and leaves projectDirs empty, which disables the
            // button.
            projectDirs = Directory.GetDirectories("ModProjects");
        }
        catch (Exception ex)
        {

        }

        if (projectDirs.Length == 0)
        {
            GUILayer.GUIEnabled = false;
        }

        if (GUI.Button(new Rect(Size.x - buttonsWidth + 20f, 160f, buttonsWidth - 40f, 40f), Texts[3]))
        {
            new CreateModWindow("ModAPI/ModLib/", "Mods/").Show();
        }

        // Starting the game stays available even when no game path is known.
        GUILayer.GUIEnabled = true;

        if (GUI.Button(new Rect(Size.x - buttonsWidth, Size.y - 60f, buttonsWidth, 60f), Texts[4], GUI.skin.GetStyle("BigButton")))
        {
            // Writes every mod's id and key bindings to ModsConfiguration.xml and reloads it into
            // ModConfigs. The selected mods are passed on as a string such as "A{general}
            // B{general} " for the files A and B.
            string mods = string.Empty;
            XDocument config = new XDocument();
            config.Add(new XElement("configuration"));

            int selectedMods = 0;
            foreach (Mod m in Mods.Values)
            {
                if (m.Selected)
                    selectedMods++;
            }

            foreach (Mod m in Mods.Values)
            {
                XElement mod = new XElement("mod");
                mod.SetAttributeValue("id", m.ID);
                config.Root.Add(mod);

                if (m.Buttons != null)
                {
                    foreach (Mod.Button b in m.Buttons.Values)
                    {
                        XElement button = new XElement("button");
                        button.SetAttributeValue("key", b.Key);
                        button.Value = b.ID;
                        mod.Add(button);
                    }
                }

                if (m.Selected && selectedMods > 0)
                {

                    // Each selected mod contributes its file name, then the {general} tag, then a
                    // space.
                    mods += m.FileName + "{general} ";
                }
            }
            // Unselected mods are saved too, so their key bindings are kept.
            config.Save("ModsConfiguration.xml");

            try
            {
                // The reload replaces ModConfigs so that later CheckMod calls see the new
                // bindings; mods that are already parsed keep their current state.
                ModsConfig = XDocument.Load("ModsConfiguration.xml");
                ModConfigs = new Dictionary<string, XElement>();
                foreach (var mod in ModsConfig.Root.Elements("mod"))
                {
                    ModConfigs.Add(mod.Attribute("id").Value, mod);
                }
            }
            catch (Exception ex)
            {

            }

            // Without a built library, the library window is opened with its flag set and the mod
            // list; otherwise the start window opens directly.
            if (!Directory.Exists("ModAPI/ModLib"))
            {
                new CreateModLibWindow(GamePath, true, mods).Show();
            }
            else
            {
                new StartGameWindow(mods).Show();
            }
        }


        GUI.Box(new Rect(0, 0, Size.x - buttonsWidth - 10, Size.y), Configuration.GetLang("modapi.selectedmods"), GUI.skin.GetStyle("PopupBox"));

        GUI.Box(new Rect(20f, 70f, 250, Size.y - 90f), string.Empty, GUI.skin.GetStyle("InnerArea"));

        // Content height is 50 per mod; for example, three mods give 150.
        ScrollPosition = GUI.BeginScrollView(new Rect(22f, 72f, 246, Size.y - 90f - 4f), ScrollPosition, new Rect(0f, 0f, 0f, Mods.Count * 50));

        int y = 0;
        foreach (Mod m in Mods.Values)
        {
            // selected marks the mod shown in the detail area, while m.Selected is its checkbox
            // state.
            bool selected = (SelectedMod == m);
            bool wasSelected = m.Selected;
            // Core is always checked, so it gets no checkbox.
            if (m.ID != "Core")
            {
                m.Selected = GUI.Toggle(new Rect(10f, y * 50f + 10f, 32, 32), m.Selected, string.Empty);
            }

            // A full-row button picks the mod for the detail area; the selected row uses the
            // ListItemOn style.
            if (GUI.Button(new Rect(0f, y * 50f, 246, 50f), string.Empty, GUI.skin.GetStyle("ListItem" + (selected ? "On" : string.Empty))))
            {
                SelectedMod = m;
            }

            if (m.ID != "Core")
            {
                m.Selected = GUI.Toggle(new Rect(10f, y * 50f + 8f, 32, 32), m.Selected, string.Empty);
            }

            // A toggle change saves the whole selection as file names joined by semicolons, e.g.
            // "A;B", which CheckMod splits to restore the checkboxes.
            if (m.Selected != wasSelected)
            {
                List<string> mods = new List<string>();
                foreach (Mod m2 in Mods.Values)
                {
                    if (m2.Selected)
                    {
                        mods.Add(m2.FileName);
                    }
                }
                Configuration.Set("SelectedMods", string.Join(";", mods.ToArray()));
                Configuration.Save();
            }

            // Name and version are localized by LangCode; the label styles get a White prefix on
            // the selected row.
            GUI.Label(new Rect(50f, y * 50f + 6f, 190, 22f), m.GetName(Configuration.GetLang("LangCode")), GUI.skin.GetStyle((selected ? "White" : string.Empty) + "BoldLabel"));
            GUI.Label(new Rect(50f, y * 50f + 28f, 190, 20f), Configuration.GetLang("modapi.version") + " " + m.Version, GUI.skin.GetStyle((selected ? "White" : string.Empty) + "SmallLabel"));

            y++;
        }
        GUI.EndScrollView();


        if (SelectedMod != null)
        {
            float x = 290f;
            float top = 70f;
            float height = 40f;
            Rect selectedTabRect = new Rect();
            GUIStyle Tab = GUI.skin.GetStyle("Tab");
            GUIStyle TabSelected = GUI.skin.GetStyle("TabSelected");
            int i = 0;
            GUIContent[] Tabs = new GUIContent[]{
                new GUIContent(Configuration.GetLang("modapi.tab.mod")),
                new GUIContent(Configuration.GetLang("modapi.tab.options"))
            };


            // Tabs are laid out left to right, 10 apart. The selected tab is not drawn here; its
            // rect is kept in selectedTabRect so that it can be drawn after the box and the sub
            // panel, on top of them.
            foreach (var tabLabel in Tabs)
            {
                Vector2 tabSize = Tab.CalcSize(tabLabel);
                Rect TabRect = new Rect(x, top, tabSize.x, height + 2f);
                if (selectedTab != i)
                {
                    if (GUI.Button(TabRect, tabLabel, Tab))
                    {
                        selectedTab = i;
                        // Clears keyboard focus, so that a text field on the old tab does not keep
                        // it.
                        GUI.FocusControl("NoFocus");
                    }
                }
                else
                {
                    selectedTabRect = TabRect;
                }
                x += tabSize.x + 10f;
                i++;
            }




            x = 290f;
            top = 70f + height;


            GUIContent BoxText = Tabs[selectedTab];
            GUIStyle tabBoxStyle = GUI.skin.GetStyle("TabBox");

            GUI.Box(new Rect(x, top, Size.x - 290f - buttonsWidth - 25f, Size.y - top - 20f), string.Empty, tabBoxStyle);

            // The sub panel sits inside the box's margin and border; its size is the panel size
            // minus those insets and the tab height.
            SubPanels[selectedTab].Pos = new Vector2(x + tabBoxStyle.margin.left + tabBoxStyle.border.left, top + tabBoxStyle.margin.top + tabBoxStyle.border.top);
            SubPanels[selectedTab].Size = Size - new Vector2(tabBoxStyle.margin.left + tabBoxStyle.border.left + tabBoxStyle.margin.right + tabBoxStyle.border.right, height + tabBoxStyle.margin.top + tabBoxStyle.border.top + tabBoxStyle.border.bottom + tabBoxStyle.margin.bottom);
            // Description and key rows use fixed offsets 20 inside the box; contentWidth is the
            // box width less 20 on each side.
            x = 310f;
            top = 130f;
            float contentWidth = Size.x - 290f - buttonsWidth - 25f - 40f;
            float contentHeight = Size.y - top - 20f - 20f;
            
            SubPanels[selectedTab].DrawGUI();

            // The empty body means the selected tab is drawn as a button only for its look;
            // clicking it does nothing.
            if (GUI.Button(selectedTabRect, BoxText, TabSelected))
            {
            }





            if (selectedTab == 0)
            {
                GUI.Label(new Rect(x, top, contentWidth, 30f), Configuration.GetLang("modapi.description"), "BoldLabel");
                GUI.Label(new Rect(x, top + 30f, contentWidth, 100f), SelectedMod.GetDescription(Configuration.GetLang("LangCode")), GUI.skin.GetStyle("textlabel"));
            }

            if (selectedTab == 1)
            {
                // The name column is as wide as the longest localized button name, and rows are 35
                // apart.
                float width = 0f;
                foreach (Mod.Button b in SelectedMod.Buttons.Values)
                {
                    float w = GUI.skin.label.CalcSize(new GUIContent(b.GetName(Configuration.GetLang("LangCode")))).x;
                    if (width < w)
                        width = w;
                }


                ScrollPosition2 = GUI.BeginScrollView(new Rect(x, top, contentWidth, contentHeight), ScrollPosition2, new Rect(0, 0, 1, SelectedMod.Buttons.Count * 35));

                int row = 0;
                foreach (Mod.Button b in SelectedMod.Buttons.Values)
                {
                    GUI.Label(new Rect(0f, row * 35f, width, 30f), new GUIContent(b.GetName(Configuration.GetLang("LangCode"))), GUI.skin.GetStyle("inputLabel"));
                    // An invisible button over the key field catches the click and opens
                    // SelectKeyWindow for that binding; the field itself only displays b.Key.
                    if (GUI.Button(new Rect(contentWidth - 120f, row * 35f, 100f, 30f), string.Empty, GUI.skin.GetStyle("invisible")))
                    {
                        new SelectKeyWindow(b).Show();
                    }

                    GUI.TextField(new Rect(contentWidth - 120f, row * 35f, 100f, 30f), b.Key);
                    row++;
                }
                GUI.EndScrollView();
            }
            
        }
    }

    void Update()
    {

        // Auto-detection runs every frame while no path is known and the path window is closed.
        if (!DevKitWindow.IsOpen(typeof(SelectGamePathWindow)) && GamePath == string.Empty)
        {
            CheckPath();
        }

        // If detection found nothing or the file has gone, the user is asked, and SelectedPath
        // reads the chosen path back from the configuration.
        if (!DevKitWindow.ignoredSelectGamePath && !DevKitWindow.IsOpen(typeof(SelectGamePathWindow)))
        {
            if (GamePath == string.Empty || !File.Exists(GamePath))
            {
                new SelectGamePathWindow(SelectedPath).Show();
            }
        }

        if (!DevKitWindow.ignoredSelectGamePath && !DevKitWindow.IsOpen(typeof(StartGameWindow)) && !DevKitWindow.IsOpen(typeof(AssembliesChangedWindow)))
        {
            // A missing or unparsable LastWriteTime leaves time at 0, which skips the check.
            long time = 0;
            try
            {
                time = long.Parse(SavegameEditor.Configuration.Get("LastWriteTime"));
            }
            catch (Exception ex)
            {

            }

            if (time != 0 && GamePath != string.Empty)
            {
                // Compares the stored ticks with the managed assembly next to the executable; any
                // difference opens AssembliesChangedWindow.
                if (time != File.GetLastWriteTime(Path.GetDirectoryName(GamePath) + "/TheForest_Data/Managed/Assembly-CSharp.dll").Ticks)
                {
                    new AssembliesChangedWindow().Show();
                }
            }
        }

        if (!DevKitWindow.ignoredSelectGamePath)
        {
            if (parseTime > 0f)
            {
                parseTime -= Time.deltaTime;

                if (parseTime <= 0f)
                {
                    // The next scan is set first, so a failing one is tried again.
                    parseTime = 2f;
                    // Files that are already parsed return early in CheckMod, so only new or
                    // changed files are read.
                    string[] files = Directory.GetFiles("Mods/");
                    foreach (var file in files)
                    {
                        // The extension test ignores case, so .MOD files count too.
                        if (file.ToLower().EndsWith(".mod"))
                        {
                            CheckMod(file);
                        }
                    }


                    // Changed entries are collected first because parsedFiles cannot be modified
                    // while it is being enumerated; removing an entry lets the next scan parse
                    // that file again.
                    List<string> modsChanged = new List<string>();
                    foreach (var kp in parsedFiles)
                    {
                        // Keys were produced from the same GetFiles path form, so a plain string
                        // match finds them.
                        if (!files.Contains(kp.Key))
                        {
                            modsChanged.Add(kp.Key);
                        }
                        else if (kp.Value != File.GetLastWriteTime(kp.Key).Ticks)
                        {
                            modsChanged.Add(kp.Key);
                        }
                    }

                    foreach (var m in modsChanged)
                    {
                        parsedFiles.Remove(m);
                        Mods.Remove(m);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Parses one mod file unless its path is already in parsedFiles, then registers the result in
    /// Mods and parsedFiles.
    /// </summary>
    protected void CheckMod(string file)
    {
        if (parsedFiles.ContainsKey(file))
            return;

        // An empty setting gives one empty entry, which matches no file name.
        string[] currentSelectedMods = SavegameEditor.Configuration.Get("SelectedMods").Split(new string[] { ";" }, StringSplitOptions.None);

        byte[] content;
        byte[] fileData = File.ReadAllBytes(file);
        // The file is a gzip stream, which is inflated in 4096-byte chunks until Read returns 0.
        using (GZipInputStream gzi = new GZipInputStream(new MemoryStream(fileData)))
        {
            int size = 4096;
            byte[] data = new byte[4096];
            using (MemoryStream ms = new MemoryStream())
            {
                int count;
                while (true)
                {
                    count = gzi.Read(data, 0, size);
                    if (count > 0)
                    {
                        ms.Write(data, 0, count);
                    }
                    else
                    {
                        break;
                    }
                }
                content = ms.ToArray();
            }
        }

        string decompressedText = Encoding.UTF8.GetString(content);
        // Only the leading XML header is parsed: lines are joined without their \n until one ends
        // with </mod>\r, so the header needs CRLF endings. If no line matches, the whole text is
        // joined.
        string[] lines = decompressedText.Split(new string[] { "\n" }, StringSplitOptions.None);
        string part = string.Empty;
        for (int k = 0; k < lines.Length; k++)
        {
            part += lines[k];
            if (lines[k].EndsWith("</mod>\r"))
            {
                break;
            }
        }
        
        // A read or parse failure throws before parsedFiles is updated, so the file is tried again
        // on the next scan.
        XDocument modXml = XDocument.Parse(part);

        // Selection is decided by file name before SetXML; Core is forced on afterwards, because
        // its id comes from the XML.
        Mod m = new Mod(Path.GetFileNameWithoutExtension(file));
        if (currentSelectedMods.Contains(Path.GetFileNameWithoutExtension(file)))
        {
            m.Selected = true;
        }
        m.SetXML(modXml);
        if (m.ID == "Core")
        {
            m.Selected = true;
        }


        // Saved key bindings are applied when the mod id matches an entry from
        // ModsConfiguration.xml.
        if (ModConfigs != null)
        {
            if (ModConfigs.ContainsKey(m.ID))
            {
                m.SetConfig(ModConfigs[m.ID]);
            }
        }

        // Both dictionaries use the same path key, and the stored write time lets Update spot a
        // changed file.
        Mods.Add(file, m);

        parsedFiles.Add(file, File.GetLastWriteTime(file).Ticks);
    }
}
