/*
 * Drives a savegame editor panel: it finds save files in the configured folder, lists them in a
 * combo box, loads the chosen one on a background thread and shows it in a separate SavegamePlane,
 * and saves or saves it under a new name on another thread. DrawGUI runs every frame and acts as
 * the scheduler: it counts down short delays, starts the pending load thread, and polls both
 * threads to call SavegameLoaded or SavegameSaved. Shared static state (Savegames,
 * CurrentSavegame) ties the list, the combo box and the plane together. Start must run before
 * drawing does anything, because DrawGUI returns early until ConfigurationInitialized is set.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Serialization;
using System.Threading;
using System.Security.Cryptography;

namespace SavegameEditor
{
    public class SavegameEditor : Panel
    {
        public enum WindowType { NONE, ERROR, CONFIRM_LOAD, CONFIRM_REMOVE, SELECT_PATH, SAVE_AS, CONFIRM_REMOVEBACKUP, CONFIRM_REMOVEALLBACKUPS, CONFIRM_REMOVEBUILDING, CONFIRM_REMOVEBLUEPRINT, SAVE_BACKUP }
        protected WindowType CurrentDialog;
        protected Vector2 SelectScrollPosition = Vector2.zero;
        protected Vector2 SelectScrollPosition2 = Vector2.zero;

        public GUISkin Skin;

        public Texture2D Icon_Accept, Icon_Cancel, Icon_Continue, Icon_Save, Icon_SaveAs, Icon_Load,
            Icon_Delete, SocialIcons;

        protected string Version = "0.03a";

        /// <summary>
        /// Set in Start; the last started instance wins.
        /// </summary>
        public static SavegameEditor Instance;

        public SavegamePlane SavegamePlane;

        protected string ErrorMessage = string.Empty;
        protected float saveAsSize = 0f;
        protected string Notice = string.Empty;
        protected string newSavegame = string.Empty;
        protected string SaveAsName = string.Empty;
        protected bool SaveAsBackup = true;
        protected string SaveAsBackupName = string.Empty;
        protected string RemovingName = string.Empty;
        protected Savegame SelectedSavegame;
        protected Vector2 BuildingSelectPosition = Vector2.zero;
        protected int OpenedExpandable = -1;
        protected int LastExpandable = -1;
        protected Texture2D FadeBackground, GrayBackground, PanelBackground,
            PanelLine;

        protected bool SelectSavegamePopup = false;

        protected int IgnoreMouseUp;

        public const int BLUEPRINTS = 0, BUILDINGS = 1;

        protected string ConfirmData = string.Empty;
        protected string SaveData = string.Empty;

        /// <summary>
        /// Built once by DrawGUI; index 0 is always the main "__RESUME__" entry, which
        /// RemoveSavegame and the first automatic load rely on.
        /// </summary>
        public static List<Savegame> Savegames;

        protected float wait = 5;

        /// <summary>
        /// Filled by SaveAsCallback so SavegameSaved can give the in-memory savegame its former
        /// identity back after writing it under a new name.
        /// </summary>
        protected string OldName = string.Empty, OldDisplayName = string.Empty, BackupName = string.Empty;

        protected GUIStyle BottomStyle, BottomRightStyle;

        protected bool SaveAsMain = false, ShowSaveWarning = false, ConfigurationInitialized = false;
        protected string SavePath;
        protected bool Initialized = false;

        protected Interpolator DialogAlpha, NoticeAlpha;

        protected float NoticeTime = 0.0f;

        protected bool ShowLanguageSelect = false;

        protected float ButtonsX;

        protected bool DoLoad = false, DoSave = false;

        protected bool ShowBuildingSelect = false;

        public delegate void BuildingSelectionMade(int buildingID);

        protected BuildingSelectionMade BuildingSelectionCallback;

        protected int SelectedBuilding = 0;

        /// <summary>
        /// Delay before OpenedExpandable takes the value of LastExpandable; Update counts it down.
        /// </summary>
        protected float ExpandTime = 0.0f;

        public int SelectBuildingType = 0;

        public delegate void ConfirmCallback();

        public delegate void SaveCallback(string name);

        protected ConfirmCallback _ConfirmCallback;

        protected SaveCallback _SaveCallback;

        protected ComboBox SelectSavegameComboBox;

        protected Loader LoaderIndicator;

        /// <summary>
        /// Plane visibility remembered while this panel is hidden, so showing the panel again
        /// restores it.
        /// </summary>
        protected bool LastVisible = false;

        /// <summary>
        /// The savegame currently shown; null until the first load and right after RemoveSavegame.
        /// </summary>
        public static Savegame CurrentSavegame;

        /// <summary>
        /// Created by LoadSavegame or LoadBackup but started by DrawGUI; set back to null by
        /// SavegameLoaded, which marks the end of a load.
        /// </summary>
        protected Thread LoadSaveThread;

        /// <summary>
        /// Seconds left before DrawGUI may start or finish the load, so the loader indicator stays
        /// up for at least about two seconds.
        /// </summary>
        protected float LoadSavegameTime = 0.0f;

        protected Thread SaveSaveThread;

        /// <summary>
        /// Minimum display time of the saving indicator; SavegameSaved is not called before it
        /// reaches zero.
        /// </summary>
        protected float SaveSavegameTime = 0.0f;

        /// <summary>
        /// Measured at the end of DrawGUI and used by the box drawn at the start of the next frame,
        /// so the box height lags by one frame.
        /// </summary>
        protected float leftBoxHeight;

        /// <summary>
        /// When true, LoadSavegame skips the unsaved-changes confirmation.
        /// </summary>
        protected bool IgnoreChanges = false;

        protected bool initializedWindow;

        /// <summary>
        /// Set by SaveAsCallback when the name changes; tells SavegameSaved to add or find the new
        /// list entry.
        /// </summary>
        protected bool SaveAs;

        /// <summary>
        /// Hiding the panel also hides the plane but remembers whether it was visible; showing the
        /// panel restores that state instead of forcing the plane visible.
        /// </summary>
        public override void SetVisible(bool v)
        {
            if (!v)
            {
                LastVisible = SavegamePlane.IsVisible();
                SavegamePlane.SetVisible(false);
            }
            else
            {
                SavegamePlane.SetVisible(LastVisible);
            }
            visible = v;
        }

        /// <summary>
        /// Sets up the singleton, wires combo-box selection to LoadSavegame, assigns GUI layers 5
        /// (plane) and 3 (panel), which SaveSavegame and SavegameSaved toggle, and builds the small
        /// generated textures.
        /// </summary>
        private void Start()
        {
            Instance = this;
            SelectSavegameComboBox = new ComboBox();
            SelectSavegameComboBox.OnSelect += LoadSavegame;

            SavegamePlane.SetGUILayer(5);
            SetGUILayer(3);

            DialogAlpha = new Interpolator();
            NoticeAlpha = new Interpolator();
            
            // Savegame code reads this static field as a shared helper object.
            Savegame.tmpTransform = new GameObject("TempTransform");

            GrayBackground = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            GrayBackground.SetPixel(0, 0, new Color(0.2f, 0.2f, 0.2f, 0.5f));
            GrayBackground.Apply();

            // Grey 5x5 tile with two diagonal stripes; the second stripe includes (0,4), which
            // lies on the same wrapped diagonal (x - y = 1 mod 5), so the pattern continues
            // seamlessly when tiled.
            FadeBackground = new Texture2D(5, 5, TextureFormat.ARGB32, false);

            for (int x = 0; x < FadeBackground.width; x++)
            {
                for (int y = 0; y < FadeBackground.height; y++)
                {
                    FadeBackground.SetPixel(x, y, new Color(0.4f, 0.4f, 0.4f, 0.5f));
                }
            }

            Color f1 = new Color(0.0f, 0.0f, 0.0f, 0.7f), f2 = new Color(0.2f, 0.2f, 0.2f, 0.7f);

            FadeBackground.SetPixel(4, 4, f1);
            FadeBackground.SetPixel(3, 3, f1);
            FadeBackground.SetPixel(2, 2, f1);
            FadeBackground.SetPixel(1, 1, f1);
            FadeBackground.SetPixel(0, 0, f1);

            FadeBackground.SetPixel(0, 4, f2);
            FadeBackground.SetPixel(4, 3, f2);
            FadeBackground.SetPixel(3, 2, f2);
            FadeBackground.SetPixel(2, 1, f2);
            FadeBackground.SetPixel(1, 0, f2);
            
            FadeBackground.Apply();

            PanelBackground = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            PanelBackground.SetPixel(0, 0, new Color(0.2f, 0.2f, 0.2f, 1.0f));
            PanelBackground.Apply();

            // One-pixel-wide vertical shadow strip with mipmaps and linear colour; alpha rises
            // from 0.1 at row 0 to 0.5 at row 4.
            PanelLine = new Texture2D(1, 5, TextureFormat.RGBA32, true, true);
            PanelLine.SetPixel(0, 4, new Color(0, 0, 0, 0.5f));
            PanelLine.SetPixel(0, 3, new Color(0, 0, 0, 0.4f));
            PanelLine.SetPixel(0, 2, new Color(0, 0, 0, 0.3f));
            PanelLine.SetPixel(0, 1, new Color(0, 0, 0, 0.2f));
            PanelLine.SetPixel(0, 0, new Color(0, 0, 0, 0.1f));
            PanelLine.Apply();

            // DrawGUI draws nothing until this is true.
            ConfigurationInitialized = true;
        }
        /// <summary>
        /// Called after the user accepts losing changes. IgnoreChanges stops LoadSavegame from
        /// asking again, and savegameIndex arrives as text from the dialog.
        /// </summary>
        public void ConfirmLoadSavegame(string savegameIndex)
        {
            IgnoreChanges = true;
            LoadSavegame(Int32.Parse(savegameIndex));
            IgnoreChanges = false;
        }
        /// <summary>
        /// Runs when the user declines to lose changes; moves the combo box back to the entry whose
        /// text matches the current savegame's name. The loop does not break, so with duplicate
        /// display names the last match is selected.
        /// </summary>
        public void CancelLoad()
        {
            GUI.FocusControl("NoFocus");
            int i = 0;
            foreach (GUIContent item in SelectSavegameComboBox.Items)
            {
                if (item.text == CurrentSavegame.DisplayName)
                {
                    SelectSavegameComboBox.SelectedItem = i;
                }
                ++i;
            }
        }
        /// <summary>
        /// Either asks for confirmation when the current savegame has unsaved changes, or switches
        /// to the new entry and queues its load. The thread is only created here; DrawGUI starts it
        /// once LoadSavegameTime has run out.
        /// </summary>
        public void LoadSavegame(int savegameIndex)
        {
            GUI.FocusControl("NoFocus");
            if (CurrentSavegame != null)
            {
                // Any backup selection on the outgoing savegame is cleared before switching.
                CurrentSavegame.BackupName = string.Empty;
            }
            if (CurrentSavegame != null && CurrentSavegame.IsChanged() && !IgnoreChanges)
            {
                // The confirm window calls back with the index as text, which ConfirmLoadSavegame
                // parses.
                new ConfirmLoadWindow(CancelLoad, ConfirmLoadSavegame, savegameIndex, string.Empty).Show();
            }
            else
            {
                CurrentSavegame = Savegames[savegameIndex];
                CurrentSavegame.IsSaving = false;
                CurrentSavegame.isLoaded = false;
                // A previous loader or unfinished load is closed or aborted so only one load is
                // ever tracked.
                if (LoaderIndicator != null)
                    LoaderIndicator.Close();
                if (LoadSaveThread != null)
                    LoadSaveThread.Abort();
                LoadSaveThread = new Thread(Savegames[savegameIndex].Load);
                LoaderIndicator = new Loader("#savegameEditor.loaders.loading");
                LoadSavegameTime = 2.0f;
                SavegamePlane.SetVisible(false);
            }
        }
        /// <summary>
        /// Does nothing unless a savegame is fully loaded. PreSave runs on the calling thread
        /// before the background Save, and unlike loading, the thread starts at once. Layers 3 and
        /// 5 stay disabled until SavegameSaved turns them back on.
        /// </summary>
        public void SaveSavegame()
        {
            GUI.FocusControl("NoFocus");
            if (CurrentSavegame != null && CurrentSavegame.isLoaded)
            {
                if (LoaderIndicator != null)
                    LoaderIndicator.Close();
                if (SaveSaveThread != null)
                    SaveSaveThread.Abort();
                CurrentSavegame.PreSave();
                SaveSaveThread = new Thread(CurrentSavegame.Save);
                SaveSaveThread.Start();
                LoaderIndicator = new Loader("#savegameEditor.loaders.saving");
                SaveSavegameTime = 2.0f;
                SavegamePlane.FadeOut();
                DevKitWindow.Layers[5].Activated = false;
                DevKitWindow.Layers[3].Activated = false;
            }
        }
        /// <summary>
        /// Called from DrawGUI once the load finished or its thread stopped. AfterLoad only runs
        /// when the load reported OK, but the plane is shown either way. Clearing LoadSaveThread
        /// stops DrawGUI from calling this again.
        /// </summary>
        public void SavegameLoaded()
        {
            GUI.FocusControl("NoFocus");
            if (LoaderIndicator != null)
                LoaderIndicator.Close();
            if (CurrentSavegame.LoadResultCode == ResultCode.OK)
            {
                CurrentSavegame.AfterLoad();
            }
            SavegamePlane.Reset();
            // The class shares its namespace's name and a field shares the plane type's name, so
            // the global-qualified path is needed to reach the static member on the SavegamePlane
            // type.
            global::SavegameEditor.SavegamePlane.CurrentSavegame = CurrentSavegame;
            SavegamePlane.SetVisible(true);
            LoadSaveThread = null;

            // Re-enables layer 5, which LoadBackup and SaveSavegame disable.
            DevKitWindow.Layers[5].Activated = true;
        }
        /// <summary>
        /// Completes a save: restores the GUI layers and plane, then after a save-as makes sure the
        /// list has an entry for the new name. It switches to that entry while giving the in-memory
        /// object back its old name, then rebuilds the combo box and selects the matching item.
        /// </summary>
        public void SavegameSaved()
        {
            GUI.FocusControl("NoFocus");
            if (LoaderIndicator != null)
                LoaderIndicator.Close();
            DevKitWindow.Layers[3].Activated = true;
            DevKitWindow.Layers[5].Activated = true;
            SavegamePlane.FadeIn();
            if (SaveAs)
            {
                bool isNew = true;
                int replaceIndex = -1;
                int i = 0;
                // Looks for another entry with the name just written; if found, that entry is
                // reused instead of adding a duplicate.
                foreach (Savegame item in Savegames)
                {
                    if (CurrentSavegame != item && CurrentSavegame.Name == item.Name)
                    {
                        replaceIndex = i;
                        isNew = false;
                        break;
                    }
                    i++;
                }
                Debug.Log(OldName);
                Debug.Log(OldDisplayName);
                if (isNew)
                {
                    // The new entry only gets a name and display name; its data is read when
                    // LoadSavegame below loads it.
                    Savegame s = ScriptableObject.CreateInstance<Savegame>();
                    s.Name = CurrentSavegame.Name;
                    if (s.SavePrefs == null)
                        s.SavePrefs = new SavegamePrefs();
                    s.SavePrefs.SavegameName = CurrentSavegame.DisplayName;
                    Savegames.Add(s);
                }
                // The object that was just saved under the new name becomes the old savegame
                // again, so both entries stay in the list.
                CurrentSavegame.Name = OldName;
                CurrentSavegame.SavePrefs.SavegameName = OldDisplayName;
                CurrentSavegame.IsMain = OldName == "__RESUME__";
                CurrentSavegame.IsSaving = false;
                // A new entry was appended at the end, hence Count - 1.
                if (replaceIndex == -1)
                    LoadSavegame(Savegames.Count - 1);
                else
                    LoadSavegame(replaceIndex);
            }
            // After a save-as, CurrentSavegame now points at the newly selected entry, so this
            // clears that one.
            CurrentSavegame.IsSaving = false;
            SaveSaveThread = null;
            SaveAs = false;
            UpdateSaveList();
            int j = 0;
            foreach (GUIContent item in SelectSavegameComboBox.Items)
            {
                if (item.text == CurrentSavegame.DisplayName)
                {
                    SelectSavegameComboBox.SelectedItem = j;
                }
                ++j;
            }
        }
        /// <summary>
        /// Runs every frame. It asks for a save path when the resume file is missing, advances the
        /// load and save timers and threads, builds the savegame list on first use, and draws the
        /// left panel with the combo box and the Save, Save As and Delete buttons. It also
        /// positions the plane to the right of that panel.
        /// </summary>
        public override void DrawGUI()
        {
            bool savePathValid = File.Exists(Configuration.Get("SavePath") + "/PlayerPrefsFile___RESUME__.dat");
            if (!DevKitWindow.ignoredSelectPath && !PopupWindow.IsOpen(typeof(SelectPathWindow)) && !savePathValid)
            {
                new SelectPathWindow().Show();
            }
            // Both countdowns stop at the first frame they reach zero or below; the checks further
            // down only test for <= 0.
            if (SaveSavegameTime > 0.0f)
            {
                SaveSavegameTime -= Time.deltaTime;
            }
            if (LoadSavegameTime > 0.0f)
            {
                LoadSavegameTime -= Time.deltaTime;
            }
            // The load thread is created in LoadSavegame but only started here, after the
            // two-second countdown. Later frames poll isLoaded, or the end of a failed load, until
            // SavegameLoaded clears the thread field.
            if (LoadSaveThread != null && LoadSavegameTime <= 0.0f)
            {
                if (CurrentSavegame.isLoaded || LoadSaveThread.ThreadState == ThreadState.Stopped)
                {
                    SavegameLoaded();
                }
                else
                {
                    if (!LoadSaveThread.IsAlive)
                    {
                        LoadSaveThread.Start();
                    }
                }
            }
            // The save thread was started in SaveSavegame; once it has ended and the minimum
            // display time has passed, the save is finished.
            if (SaveSaveThread != null && !SaveSaveThread.IsAlive && SaveSavegameTime <= 0.0f)
            {
                SavegameSaved();
            }
            // Moves the GUI origin to the panel position and applies the global scale, so the
            // rectangles below are relative to Pos.
            GUI.matrix = Matrix4x4.TRS(new Vector3(Pos.x, Pos.y), Quaternion.identity, DevKitWindow.GlobalScale);
            if (Camera.main == null || !ConfigurationInitialized || !Configuration.GetLang("window.copyright").Contains("Jalrevo"))
            {
                return;
            }
            if (!Initialized)
                InitializeStyles();
            GUI.skin = Skin;
            // The list is built once: the main "__RESUME__" entry first, then one entry per
            // PlayerPrefsFile_<name>.dat in the save folder.
            if (savePathValid && Savegames == null && !PopupWindow.IsOpen(typeof(SelectPathWindow)))
            {
                if (File.Exists(Configuration.Get("SavePath") + "/PlayerPrefsFile___RESUME__.dat"))
                {
                    Savegames = new List<Savegame>();
                    Savegame Main = ScriptableObject.CreateInstance<Savegame>();
                    Main.Name = "__RESUME__";
                    Main.SavePrefs = new SavegamePrefs();
                    Main.IsMain = true;
                    Savegames.Add(Main);
                    string[] Files = Directory.GetFiles(Configuration.Get("SavePath"));
                    for (int i = 0; i < Files.Length; i++)
                    {
                        // Folder prefix and leading separator are stripped so the prefix and
                        // suffix tests see the bare file name.
                        Files[i] = Files[i].Replace(Configuration.Get("SavePath"), string.Empty);
                        if (Files[i].StartsWith("/"))
                            Files[i] = Files[i].Substring(1);
                        if (Files[i].StartsWith("PlayerPrefsFile_") && Files[i].EndsWith(".dat"))
                        {
                            // Takes the text between prefix and ".dat"; e.g.
                            // "PlayerPrefsFile_Abc.dat" is 23 characters, minus 20 for prefix plus
                            // suffix, gives Substring(16, 3) = "Abc".
                            string Name = Files[i].Substring("PlayerPrefsFile_".Length, Files[i].Length - "PlayerPrefsFile_.dat".Length);
                            if (Name != "__RESUME__")
                            {
                                Savegame Normal = ScriptableObject.CreateInstance<Savegame>();
                                Normal.Name = Name;
                                Normal.SavePrefs = new SavegamePrefs();
                                // The file is Base64 text of a serialized SaveEntry, whose Data
                                // field is "NOCOMPRESSION" followed by Base64 of the serialized
                                // level data.
                                string fileText = File.ReadAllText(Configuration.Get("SavePath") + "/PlayerPrefsFile_" + Name + ".dat");
                                byte[] entryBytes = Convert.FromBase64String(fileText);
                                LevelSerializer.SaveEntry saveEntry = (LevelSerializer.SaveEntry)UnitySerializer.Deserialize(entryBytes);
                                string levelDataText = saveEntry.Data.Substring("NOCOMPRESSION".Length);
                                byte[] levelDataBytes = Convert.FromBase64String(levelDataText);
                                LevelSerializer.LevelData levelData = (LevelSerializer.LevelData)UnitySerializer.Deserialize(levelDataBytes);
                                
                                bool hasOld = false;
                                // Editor settings are stored as the name of a stored object:
                                // "SAVEGAME_EDITOR_" followed by Base64 of the serialized prefs.
                                // The loop does not break, so the last match wins.
                                for (int j = 0; j < levelData.StoredObjectNames.Count; j++)
                                {
                                    if (levelData.StoredObjectNames[j].GameObjectName.StartsWith("SAVEGAME_EDITOR_"))
                                    {
                                        string Enc = levelData.StoredObjectNames[j].GameObjectName.Substring("SAVEGAME_EDITOR_".Length);
                                        byte[] prefsBytes = Convert.FromBase64String(Enc);
                                        UnitySerializer.DeserializeInto(prefsBytes, Normal.SavePrefs);
                                        hasOld = true;
                                    }
                                }
                                // A savegame without embedded settings is loaded, named after its
                                // file and saved once, so later reads find the prefix entry; the
                                // loaded data is then released.
                                if (!hasOld)
                                {
                                    Normal.Load();
                                    Normal.SavePrefs.SavegameName = Name;
                                    Normal.Save();
                                    Normal.Destroy();
                                }

                                Savegames.Add(Normal);
                            }
                        }
                    }
                    UpdateSaveList();
                }
            }
            // On the first frame after the list exists, the main entry at index 0 is loaded
            // automatically.
            if (Savegames != null && Savegames.Count > 0 && CurrentSavegame == null)
            {
                LoadSavegame(0);
            }

            GUIContent h1c = new GUIContent(Configuration.GetLang("savegameEditor.savegame.title")),
                h2c = new GUIContent(Configuration.GetLang("savegameEditor.savegame.current")),
                h3c = new GUIContent(Configuration.GetLang("savegameEditor.savegame.options")),
                b1c = new GUIContent(" " + Configuration.GetLang("savegameEditor.button.save"), Icon_Save),
                b2c = new GUIContent(" " + Configuration.GetLang("savegameEditor.button.saveas"), Icon_SaveAs),
                b3c = new GUIContent(" " + Configuration.GetLang("savegameEditor.button.delete"), Icon_Delete);
            GUIStyle BoxStyle = GUI.skin.GetStyle("PopupBox");
            int marginLeftRight = BoxStyle.margin.left + BoxStyle.margin.right;
            // Widths of the title, labels and buttons; the panel is 300 wide or as wide as the
            // widest of them.
            float[] Sizes = new float[]
            {
                BoxStyle.CalcSize(h1c).x,
                GUI.skin.label.CalcSize(h2c).x + marginLeftRight,
                GUI.skin.label.CalcSize(h3c).x + marginLeftRight,
                GUI.skin.button.CalcSize(b1c).x + marginLeftRight,
                GUI.skin.button.CalcSize(b2c).x + marginLeftRight,
                GUI.skin.button.CalcSize(b3c).x + marginLeftRight
            };
            float leftBoxWidth = 300.0f;
            for (int i = 0; i < Sizes.Length; i++)
            {
                if (leftBoxWidth < Sizes[i])
                {
                    leftBoxWidth = Sizes[i];
                }
            }
            SavegamePlane.Pos = new Vector2(Pos.x + leftBoxWidth + 10.0f, Pos.y);
            SavegamePlane.Size = new Vector2(Size.x - leftBoxWidth - 10.0f, Size.y);
            GUI.Box(new Rect(0, 0, leftBoxWidth, leftBoxHeight + 20), h1c, GUI.skin.GetStyle("PopupBox"));
            float LeftBoxX = BoxStyle.margin.left;
            float LeftBoxY = BoxStyle.CalcSize(h1c).y + BoxStyle.margin.top;

            GUI.Label(new Rect(LeftBoxX, LeftBoxY, leftBoxWidth - marginLeftRight, 25), h2c);
            LeftBoxY += 25;
            // The combo box is disabled while there is nothing to choose.
            if (Savegames == null || Savegames.Count == 0)
                GUILayer.GUIEnabled = false;
            Rect SelectSavegameSize = new Rect(LeftBoxX, LeftBoxY, leftBoxWidth - marginLeftRight, 30);
            SelectSavegameSize = SelectSavegameComboBox.Show(SelectSavegameSize);
            LeftBoxY += SelectSavegameSize.height + 10;
            GUILayer.GUIEnabled = true;
            GUI.Label(new Rect(LeftBoxX, LeftBoxY, leftBoxWidth - marginLeftRight, 25), h3c);
            LeftBoxY += 25;
            float buttonHeight = 40;
            // Save and Save As need a loaded savegame that is not being saved.
            if (CurrentSavegame == null || !CurrentSavegame.isLoaded || CurrentSavegame.IsSaving)
                GUILayer.GUIEnabled = false;
            if (GUI.Button(new Rect(LeftBoxX, LeftBoxY, leftBoxWidth - marginLeftRight, buttonHeight), b1c))
            {
                SaveSavegame();
            }
            LeftBoxY += buttonHeight + 5;
            if (GUI.Button(new Rect(LeftBoxX, LeftBoxY, leftBoxWidth - marginLeftRight, buttonHeight), b2c))
            {
                // The default names are a 12-digit year-to-minute timestamp, with "Save" in front
                // for the savegame name.
                new SaveAsWindow(SaveAsCallback, "Save" + DateTime.Now.ToString("yyyyMMddHHmm"), DateTime.Now.ToString("yyyyMMddHHmm")).Show();
            }
            GUILayer.GUIEnabled = true;
            LeftBoxY += buttonHeight + 5;
            // Delete is also disabled for the main resume entry, which must stay at index 0.
            if (CurrentSavegame == null || !CurrentSavegame.isLoaded || CurrentSavegame.IsMain || CurrentSavegame.IsSaving)
                GUILayer.GUIEnabled = false;
            if (GUI.Button(new Rect(LeftBoxX, LeftBoxY, leftBoxWidth - marginLeftRight, buttonHeight), b3c))
            {
                new RemoveSaveWindow(CurrentSavegame.DisplayName, RemoveSavegame).Show();
            }
            GUILayer.GUIEnabled = true;
            LeftBoxY += buttonHeight + 5;
            leftBoxHeight = LeftBoxY;

            // The loader covers the same area as the plane.
            if (LoaderIndicator != null)
            {
                LoaderIndicator.LoaderRect = new Rect(Pos.x + leftBoxWidth + 10.0f, Pos.y, Size.x - leftBoxWidth - 10.0f, Size.y);
            }
        }
        /// <summary>
        /// When the expand delay runs out, the pending expandable opens and its scroll position
        /// goes back to the top.
        /// </summary>
        private void Update()
        {
            if (ExpandTime > 0.0f)
            {
                ExpandTime -= Time.deltaTime;
                if (ExpandTime <= 0.0f)
                {
                    ExpandTime = 0.0f;
                    OpenedExpandable = LastExpandable;
                    SelectScrollPosition2 = Vector2.zero;
                }
            }
        }
        /// <summary>
        /// Handles the Save As dialog. It records the current names, optionally copies the existing
        /// file into a backup folder, and then either saves in place when the display name is
        /// unchanged or switches the object to the new name with SaveAs set. In that case
        /// SavegameSaved restores the old identity afterwards. The BackupName parameter hides the
        /// field of the same name.
        /// </summary>
        public void SaveAsCallback(string SaveName, string BackupName)
        {
            GUI.FocusControl("NoFocus");
            OldName = CurrentSavegame.Name;
            OldDisplayName = CurrentSavegame.DisplayName;
            Debug.Log(OldName);
            Debug.Log(OldDisplayName);
            if (BackupName != string.Empty)
            {
                // The file key is the uppercase hex MD5 of the save name, 32 characters from 16
                // bytes; the resume name is used as is.
                MD5 md5 = MD5.Create();
                byte[] bytes = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(SaveName));
                StringBuilder sb = new StringBuilder(bytes.Length * 2);
                foreach (byte b in bytes)
                    sb.Append(b.ToString("X2"));
                string md5st = sb.ToString();
                if (SaveName == "__RESUME__")
                    md5st = "__RESUME__";
                // A backup is only made when a file for that key already exists; an older backup
                // with the same name is deleted and replaced.
                if(File.Exists(Configuration.Get("SavePath") + "/PlayerPrefsFile_" + md5st + ".dat"))
                {
                    string backupFolder = Configuration.Get("SavePath") + "/Backups_" + md5st + "/";
                    string backupFile = backupFolder + BackupName + ".bkp";
                    if(File.Exists(backupFile))
                    {
                        File.Delete(backupFile);
                    }
                    if(!Directory.Exists(backupFolder))
                    {
                        Directory.CreateDirectory(backupFolder);
                    }
                    File.Copy(Configuration.Get("SavePath") + "/PlayerPrefsFile_" + md5st + ".dat", backupFile, true);
                }
            }
            if (CurrentSavegame.SavePrefs.SavegameName == SaveName)
            {
                SaveSavegame();
            }
            else
            {
                // An empty Name is left for the save to fill; SavegameSaved compares it against
                // the list to find or add the entry.
                CurrentSavegame.Name = string.Empty;
                CurrentSavegame.IsMain = SaveName == "__RESUME__";
                CurrentSavegame.SavePrefs.SavegameName = SaveName;
                SaveAs = true;
                SaveSavegame();
            }
        }
        /// <summary>
        /// Deletes the savegame file and its backup folder, drops the entry from the list and combo
        /// box, then loads the main entry. Clearing CurrentSavegame first means LoadSavegame(0)
        /// does not ask about unsaved changes.
        /// </summary>
        public void RemoveSavegame()
        {
            File.Delete(Configuration.Get("SavePath") + "/PlayerPrefsFile_" + CurrentSavegame.Name + ".dat");
            if (Directory.Exists(Configuration.Get("SavePath") + "/Backups_" + CurrentSavegame.Name))
            {
                Directory.Delete(Configuration.Get("SavePath") + "/Backups_" + CurrentSavegame.Name, true);
            }
            CurrentSavegame.Destroy();
            Savegames.Remove(CurrentSavegame);
            UpdateSaveList();
            CurrentSavegame = null;
            SelectSavegameComboBox.SelectedItem = 0;
            LoadSavegame(0);
        }
        /// <summary>
        /// Runs once on the first drawn frame, because it needs GUI.skin, which exists only during
        /// OnGUI.
        /// </summary>
        private void InitializeStyles()
        {
            BottomStyle = new GUIStyle(GUI.skin.label);
            BottomStyle.alignment = TextAnchor.MiddleLeft;
            BottomStyle.normal.textColor = new Color(0.8f, 0.8f, 0.8f, 1.0f);
            BottomRightStyle = new GUIStyle(BottomStyle);
            BottomRightStyle.alignment = TextAnchor.MiddleRight;
            Initialized = true;
        }
        private void OnApplicationQuit()
        {
            WindowController.Unhook();
        }
        /// <summary>
        /// Reloads the current savegame from a named backup using the same deferred-thread path as
        /// LoadSavegame. CurrentSavegame.LoadBackup is called before the thread is created so that
        /// Load reads the backup. Layer 5 stays off until SavegameLoaded.
        /// </summary>
        public void LoadBackup(string BackupName)
        {
            GUI.FocusControl("NoFocus");
            CurrentSavegame.BackupName = string.Empty;
            CurrentSavegame.isLoaded = false;
            if (LoaderIndicator != null)
                LoaderIndicator.Close();
            if (LoadSaveThread != null)
                LoadSaveThread.Abort();
            CurrentSavegame.LoadBackup(BackupName);
            LoadSaveThread = new Thread(CurrentSavegame.Load);
            LoaderIndicator = new Loader("#savegameEditor.loaders.loading");
            LoadSavegameTime = 2.0f;
            SavegamePlane.SetVisible(false);
            DevKitWindow.Layers[5].Activated = false;
        }
        /// <summary>
        /// Rebuilds the combo items in list order, so item indexes match Savegames indexes, which
        /// LoadSavegame relies on when the combo reports a selection.
        /// </summary>
        public void UpdateSaveList()
        {
            if (Savegames != null)
            {
                SelectSavegameComboBox.Items = new List<GUIContent>();
                foreach (Savegame item in Savegames)
                {
                    SelectSavegameComboBox.Items.Add(new GUIContent(item.DisplayName));
                }
            }
        }
    }
}
