using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;
using SavegameEditor;
using Microsoft.Win32;

public class DevKitWindow : MonoBehaviour {

    public delegate void DrawGUI();
    public Texture Background;
    public Texture TopFading;
    public Texture Loader;
    public Panel[] Panels;
    public static string Version = "0.1.7";
    public Panel SelectedPanel = null;
    /// <summary>
    /// Invoked from OnGUI after the tab bar and before the language selector, so whatever it draws
    /// comes between them in call order.
    /// </summary>
    public static DrawGUI OnDrawGUI = null;
    public GUISkin Skin;
    protected bool check = false;
    public static Texture2D FadeBackground = null;
    public static Texture2D GrayBackground = null;
    /// <summary>
    /// Seconds the overlay fader takes to move to 1 when a popup is shown, or to 0 when the queue
    /// runs empty.
    /// </summary>
    protected static float BackgroundFadeTime = 0.25f;

    /// <summary>
    /// Its value is the alpha of the tiled overlay drawn last in OnGUI. Only ShowWindow and
    /// NextWindow set its target here, to 1 or 0.
    /// </summary>
    protected Interpolator BackgroundFader;

    public static DevKitWindow Instance;
    public static PopupWindow CurrentWindow;

    public static bool ModalWindowOpened = false;
    /// <summary>
    /// Holds popups not yet shown. ShowWindow removes a popup from it as that popup becomes
    /// CurrentWindow.
    /// </summary>
    public static List<PopupWindow> WindowQueue = new List<PopupWindow>();

    public static bool ignoredSelectPath = false;
    public static bool ignoredSelectGamePath = false;

    protected DevKitBackground BackgroundElement;
    protected ComboBox LanguageSelector;

    protected string text = string.Empty;
	protected Vector2 scrollPos = Vector2.zero;
    protected int selected = -1;
    public static bool Activated = true;

    /// <summary>
    /// Reset to 1 on every OnGUI pass. Update scales the panel rectangle by its x, and Loader
    /// builds its matrices from it.
    /// </summary>
    public static Vector3 GlobalScale = new Vector3(1, 1, 1);

    /// <summary>
    /// languageIndex is a position in the Languages key order. Start filled the combo box from
    /// Languages.Values, and both enumerate the same unchanged dictionary, so the same position
    /// names the same language.
    /// </summary>
    public void ChangeLanguage (int languageIndex) {
        string language = Configuration.Languages.Keys.ToArray()[languageIndex];
        Configuration.CurrentLanguage = Configuration.Languages[language];
        // Saves the key under "Language" and then asks the editor to rebuild its save list.
        Configuration.Set("Language", language);
        Configuration.Save();
        SavegameEditor.SavegameEditor.Instance.UpdateSaveList();
    }

    /// <summary>
    /// Reading MainModule can throw, for example for a process that has exited or that the caller
    /// may not inspect. The fallback uses the file name the process was started with.
    /// </summary>
    private static string ProcessExecutablePath (Process process) {
        try {
            return Path.GetFullPath (process.MainModule.FileName);
        } catch {
            return Path.GetFullPath (process.StartInfo.FileName);
        }
    }

    void Start () {

        // Writes the full path of the current working directory to a per-user registry value named
        // Path on every start.
        Registry.SetValue("HKEY_CURRENT_USER\\Software\\Jalrevo", "Path", Path.GetFullPath("."));

        Instance = this;

        // Everything below depends on a loaded configuration. On failure, LanguageSelector, the
        // fader and both textures stay null.
        if (Configuration.Load () == ResultCode.OK) {
            LanguageSelector = new ComboBox ();
            LanguageSelector.Items = new List<GUIContent> ();
            foreach (Configuration.Language language in Configuration.Languages.Values) {
                if (language == Configuration.CurrentLanguage) {
                    // Count is read before the Add, so this is the index the language is about to
                    // take; for example, the third language gets 2.
                    LanguageSelector.SelectedItem = LanguageSelector.Items.Count;
                }
                LanguageSelector.Items.Add (new GUIContent(" " + language.Name, language.Icon));
            }
            LanguageSelector.OnSelect = ChangeLanguage;

            BackgroundFader = new Interpolator (Transition.SINE_EASEOUT);

            GrayBackground = new Texture2D(1, 1);
            GrayBackground.SetPixel(0, 0, new Color(0.5f, 0.5f, 0.5f, 0.5f));
            GrayBackground.Apply();

            // Fills a 5×5 tile with translucent grey. The lines below then overwrite a dark
            // diagonal from (0,0) to (4,4) and a lighter one at x = (y+1) mod 5, which wraps to
            // (0,4), so the stripes run on across tile edges when OnGUI repeats the tile.
            FadeBackground = new Texture2D(5, 5, TextureFormat.ARGB32, false);
            for (int x = 0; x < FadeBackground.width; x++) {
                for (int y = 0; y < FadeBackground.height; y++) {
                    FadeBackground.SetPixel(x, y, new Color(0.4f, 0.4f, 0.4f, 0.5f));
                }
            }
            Color darkStripe = new Color(0, 0, 0, 0.7f);
            Color lightStripe = new Color(0.2f, 0.2f, 0.2f, 0.7f);
            FadeBackground.SetPixel(4, 4, darkStripe);
            FadeBackground.SetPixel(3, 3, darkStripe);
            FadeBackground.SetPixel(2, 2, darkStripe);
            FadeBackground.SetPixel(1, 1, darkStripe);
            FadeBackground.SetPixel(0, 0, darkStripe);
            FadeBackground.SetPixel(0, 4, lightStripe);
            FadeBackground.SetPixel(4, 3, lightStripe);
            FadeBackground.SetPixel(3, 2, lightStripe);
            FadeBackground.SetPixel(2, 1, lightStripe);
            FadeBackground.SetPixel(1, 0, lightStripe);
            FadeBackground.Apply();

            // The background is its own GameObject, parented under this one and put on GUI layer
            // 100 through SetGUILayer.
            GameObject BackgroundGUIObject = new GameObject ("Background");
            BackgroundGUIObject.transform.parent = this.transform;
            BackgroundGUIObject.AddComponent<DevKitBackground> ();
            BackgroundElement = BackgroundGUIObject.GetComponent<DevKitBackground> ();
            BackgroundElement.Background = Background;
            BackgroundElement.SetGUILayer (100);
            BackgroundElement.SetVisible (true);
        }
    }

    public static Dictionary<int, GUILayer> Layers = new Dictionary<int, GUILayer> ();
    /// <summary>
    /// Creates the GUILayer on first request, so each depth has at most one layer object in Layers.
    /// Unlike AddElementToLayer, it registers no element.
    /// </summary>
    public static GUILayer GetLayer (int layer) {
        if (!Layers.ContainsKey (layer)) {
            GameObject LayerObject = new GameObject ("Layer " + layer);
            LayerObject.AddComponent<GUILayer> ();
            GUILayer LayerElement = LayerObject.GetComponent<GUILayer> ();
            LayerElement.Layer = layer;
            Layers.Add (layer, LayerElement);
        }
        return Layers[layer];
    }

    /// <summary>
    /// Attached to each popup's OnClose by AddWindow. It clears CurrentWindow before showing the
    /// next popup, then unsubscribes itself so it runs once per popup.
    /// </summary>
    public static void NextWindow (PopupWindow window) {
        CurrentWindow = null;
        if (WindowQueue.Count > 0) {
            // ShowWindow removes this popup from the queue, so the queue shrinks by one each time
            // a popup closes.
            ShowWindow (WindowQueue[0]);
        } else {
            Instance.BackgroundFader.To (0, BackgroundFadeTime);
        }
        window.OnClose -= NextWindow;
    }

    /// <summary>
    /// Moves an element to the given depth. It does nothing if the element already reports that
    /// layer. Otherwise it removes the element from its old layer, drops that layer once it is
    /// empty, and adds the element to the target layer, creating the layer if needed.
    /// </summary>
    public static void AddElementToLayer (GUIElement element, int layer) {
        if (element.GetGUILayer () == layer)
            return;

        //remove if exists
        int oldLayer = element.GetGUILayer ();
        if (Layers.ContainsKey (oldLayer)) {
            Layers[oldLayer].Elements.Remove (element);
            if (Layers[oldLayer].Elements.Count == 0) {
                // Destroy takes effect at the end of the frame, but the map entry goes at once, so
                // a later request for this depth builds a new layer object.
                Destroy (Layers[oldLayer].gameObject);
                Layers.Remove (oldLayer);
            }
        }
        //add
        GUILayer LayerComponent = null;
        if (!Layers.ContainsKey (layer)) {
            GameObject LayerObject = new GameObject ("Layer " + layer);
            LayerObject.AddComponent<GUILayer> ();
            LayerComponent = LayerObject.GetComponent<GUILayer> ();
            LayerComponent.Layer = layer;
            Layers.Add (layer, LayerComponent);
        } else {
            LayerComponent = Layers[layer];
        }
        LayerComponent.Elements.Add (element);
    }

    /// <summary>
    /// Shows the popup at once only when no popup is current and it is the only queued entry.
    /// Otherwise NextWindow shows it when the earlier ones close; for example, adding B while A is
    /// showing leaves [B] queued until A closes.
    /// </summary>
    public static void AddWindow (PopupWindow window) {
        window.OnClose += NextWindow;
        WindowQueue.Add (window);

        if (CurrentWindow == null) {
            if (WindowQueue.Count == 1) {
                ShowWindow (window);
            }
        }
    }

    /// <summary>
    /// Does nothing while the queue is empty, which is why AddWindow enqueues before calling it. It
    /// does not check that window is actually in the queue.
    /// </summary>
    public static void ShowWindow (PopupWindow window) {
        if (WindowQueue.Count > 0) {
            window.SetVisible (true);
            WindowQueue.Remove (window);
            ModalWindowOpened = true;
            CurrentWindow = window;
            Instance.BackgroundFader.To (1, BackgroundFadeTime);
        }
    }

    /// <summary>
    /// Matches the exact type, so a subclass of t does not count. It checks the current popup and
    /// every queued one.
    /// </summary>
    public static bool IsOpen (Type t) {
        if (CurrentWindow != null && CurrentWindow.GetType () == t) {
            return true;
        }
        foreach (PopupWindow window in WindowQueue) {
            if (window.GetType () == t) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Draws in a fixed order on each pass: tabs, OnDrawGUI, language selector, footer, and last
    /// the overlay so it covers the rest. When Activated is false, the disabled state is set around
    /// the tab bar and around the language selector, and lifted before OnDrawGUI and the footer.
    /// </summary>
    void OnGUI () {

        if (!Activated) {
            GUI.enabled = false;
            GUI.color = new Color(1, 1, 1, 2);
        }

        // Tabs and fading strips start 30 pixels above the screen, so 75 of their 105 pixels of
        // height are visible.
        float BackgroundOffset = -30;
        // On the first pass, the first panel becomes selected and visible, with a 20-pixel side
        // margin, 100 pixels above it and 60 below. Panels must hold at least one entry.
        if (SelectedPanel == null) {
            SelectedPanel = Panels[0];
            SelectedPanel.Size = new Vector2(Camera.main.pixelWidth - 40, Camera.main.pixelHeight - 160);
            SelectedPanel.Pos = new Vector2(20, 100);
            SelectedPanel.SetVisible(true);
        }

        GUI.skin = this.Skin;

        Vector2 size = new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight);

        GlobalScale = new Vector3(1, 1, 1);
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, GlobalScale); 

        float scale = (size.y / Background.height);

        GUI.depth = 1;
        GUI.DrawTexture(new Rect(0, BackgroundOffset, 20, 105), TopFading);

        float xPos = 20;
        int TabFadingWidth = 10;
        // Tabs are laid out left to right from x=20, each as wide as its label plus a 10-pixel
        // fading strip. For example, labels 120 and 90 wide put the second tab at 150 and the
        // trailing strip at 250.
        foreach (Panel panel in Panels) {
            GUIStyle TabStyle = GUI.skin.GetStyle("TopTab");
            Texture icon = panel.TabIcon;
            if (SelectedPanel == panel) {
                TabStyle = GUI.skin.GetStyle("TopTabSelected");
                if (panel.TabIconSelected != null) {
                    icon = panel.TabIconSelected;
                }
            }

            string tabname = "  " + Configuration.GetLang("toptab." + panel.Name);
            GUIContent tabLabel = null;
            if (icon != null) {
                tabLabel = new GUIContent(tabname, icon);
            } else {
                tabLabel = new GUIContent(tabname);
            }
            Vector2 tabSize = TabStyle.CalcSize(tabLabel);
            // A click hides the previous panel before showing the new one. Clicking the tab that
            // is already selected hides and re-shows the same panel.
            if(GUI.Button(new Rect(xPos, BackgroundOffset, tabSize.x, 105), tabLabel, TabStyle)) {
                if(SelectedPanel != null) {
                    SelectedPanel.SetVisible(false);
                }
                SelectedPanel = panel;
                SelectedPanel.SetVisible(true);
            }
            GUI.DrawTexture(new Rect(xPos + tabSize.x, BackgroundOffset, TabFadingWidth, 105), TopFading);
            xPos += tabSize.x + TabFadingWidth;
        }
        // Fills the top strip from the end of the last tab to the right edge.
        GUI.DrawTexture(new Rect(xPos, BackgroundOffset, size.x-xPos, 105), TopFading);
        if (!Activated) {
            GUI.enabled = true;
            GUI.color = new Color(1, 1, 1, 1);
        }

        if (OnDrawGUI != null) {
            OnDrawGUI.Invoke();
        }

        GUI.skin = Skin;

        if (!Activated) {
            GUI.enabled = false;
            GUI.color = new Color(1, 1, 1, 2);
        }

        // Anchored 200 pixels from the right edge and 190 wide, leaving a 10-pixel margin.
        Rect LanguageRect = new Rect(size.x - 200, 20, 190, 40);
        LanguageSelector.Show(LanguageRect);

        if (!Activated) {
            GUI.enabled = true;
            GUI.color = new Color(1, 1, 1, 1);
        }

        //Full screen box from bottom to... bottom
        GUI.Box(new Rect(-10, size.y - 40, size.x + 20, 100), string.Empty, GUI.skin.GetStyle("PopupBox"));
        
        Rect FacebookIcon = new Rect(10, size.y - 36, 32, 32);
        Rect TwitterIcon = new Rect(50, size.y - 36, 32, 32);
        Rect YoutubeIcon = new Rect(90, size.y - 36, 32, 32);

		// Input.mousePosition has its origin at the bottom left, while GUI rects use the top left,
		// so y is flipped before hit-testing.
		Vector2 iconPos = Input.mousePosition;
		iconPos.y = Camera.main.pixelHeight - iconPos.y;
        // Each icon uses one quarter-height row of the shared texture, taking the three top rows
        // in turn. The right half of its row is drawn while the mouse is over it, the left half
        // otherwise.
        GUI.DrawTextureWithTexCoords(FacebookIcon, SavegameEditor.SavegameEditor.Instance.SocialIcons, new Rect(FacebookIcon.Contains(iconPos) ? 0.5f : 0, 0.75f, 0.5f, 0.25f));
        GUI.DrawTextureWithTexCoords(TwitterIcon, SavegameEditor.SavegameEditor.Instance.SocialIcons, new Rect(TwitterIcon.Contains(iconPos) ? 0.5f : 0, 0.5f, 0.5f, 0.25f));
        GUI.DrawTextureWithTexCoords(YoutubeIcon, SavegameEditor.SavegameEditor.Instance.SocialIcons, new Rect(YoutubeIcon.Contains(iconPos) ? 0.5f : 0, 0.25f, 0.5f, 0.25f));

        GUIStyle CopyrightStyle = GUI.skin.GetStyle("Copyright");
        GUIContent CopyrightContent = new GUIContent(Configuration.GetLang("window.copyright"));
        Vector2 CopyrightSize = CopyrightStyle.CalcSize(CopyrightContent);
        GUIContent VersionContent = new GUIContent(Configuration.GetLang("window.version") + Version);
        Vector2 VersionSize = CopyrightStyle.CalcSize(VersionContent);
        GUI.Label(new Rect(130, size.y - 30, CopyrightSize.x, CopyrightSize.y), CopyrightContent, CopyrightStyle);
        GUI.Label(new Rect(size.x - 10 - VersionSize.x, size.y - 30, VersionSize.x, VersionSize.y), VersionContent, CopyrightStyle);

        // Drawn last so it covers everything else in this pass. Texture coordinates up to the tile
        // counts repeat the 5-pixel tile; for example, a 1202×703 screen needs 241×141 tiles
        // covering 1205×705.
        if (BackgroundFader.value > 0) {
            GUI.color = new Color(1, 1, 1, BackgroundFader.value);
            int tilesAcross = (int) Mathf.Ceil(size.x / FadeBackground.width);
            int tilesDown = (int) Mathf.Ceil(size.y / FadeBackground.height);
            GUI.DrawTextureWithTexCoords(new Rect(0, 0, tilesAcross*FadeBackground.width, tilesDown*FadeBackground.height), FadeBackground, new Rect(0, 0, tilesAcross, tilesDown));
        }
    }
    
	/// <summary>
	/// Handles clicks on the footer icons that OnGUI only draws, rebuilding the same rectangles and
	/// flipped mouse position. It also keeps the selected panel fitted to the screen and does a
	/// one-time window setup.
	/// </summary>
	void Update () {
		Vector2 iconPos = Input.mousePosition;
		iconPos.y = Camera.main.pixelHeight - iconPos.y;
		
	    Rect FacebookIcon = new Rect(10, Camera.main.pixelHeight - 36, 32, 32);
	    Rect TwitterIcon = new Rect(50, Camera.main.pixelHeight - 36, 32, 32);
	    Rect YoutubeIcon = new Rect(90, Camera.main.pixelHeight - 36, 32, 32);
		
		if(Input.GetMouseButtonDown(0)) {
			if(FacebookIcon.Contains(iconPos)) {
				Application.OpenURL("http://www.facebook.com/JalrevoLP");
			}
			if(TwitterIcon.Contains(iconPos)) {
				Application.OpenURL("http://www.twitter.com/JalrevoLP");
			}
			if(YoutubeIcon.Contains(iconPos)) {
				Application.OpenURL("http://www.youtube.com/JalrevoLP");
			}
		}

        phase += Time.deltaTime;
        if (SelectedPanel != null) {
            // Runs every frame so the panel follows window resizes. Since OnGUI fixes GlobalScale
            // at 1, the division and multiplication leave the 20/100 margins unchanged.
            SelectedPanel.Size = new Vector2(Camera.main.pixelWidth - 40, Camera.main.pixelHeight - 160) / GlobalScale.x;
            SelectedPanel.Pos = new Vector2(20, 100) * GlobalScale.x;
        }

        // Runs once, on the first Update. It passes 1200 and 700 to ClearSplashScreen and sets the
        // minimum window size to 1200×600.
        if (!initializedWindow) {
            WindowController.ClearSplashScreen (1200, 700);
            WindowController.MinimumWindowSize = new Vector2 (1200, 600);
            initializedWindow = true;
        }
    }

    protected float phase;

    protected PopupWindow pendingWindow = null;
    protected bool initializedWindow;

}
