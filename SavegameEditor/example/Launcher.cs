/*
 * Main builds the whole scene first and only then calls Player.Run, so every GameObject and
 * component exists before that call. Build creates one GUISkin and hands it to the ModAPI panel,
 * the savegame editor and the DevKitWindow. Every sub panel is made through Sub, and every texture
 * through Blank. The editor gets the SavegamePlane that holds the four savegame sub panels. The
 * DevKitWindow receives mods and editor in its Panels array last, after both are filled in.
 */
using System.Linq;
using UnityEngine;
using SavegameEditor;

/// <summary>
/// The launcher's scene, built as the engine would load it: a camera, the main window with its
/// skin and textures, the mods panel and the savegame editor with their sub panels. The art is
/// blank; textures only carry their names and sizes.
/// </summary>
public class Launcher
{
    static void Main()
    {
        Build();
        Player.Run();
    }

    public static void Build()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();

        ModAPI mods = new GameObject("ModAPI").AddComponent<ModAPI>();
        mods.Name = "modapi";
        mods.Skin = skin;
        mods.SubPanels = new SubPanel[] { Sub<SubPanel>("mod"), Sub<SubPanel>("options") };

        SavegamePlayerPanel player = Sub<SavegamePlayerPanel>("player");
        player.SunMeter = Blank("SunMeter", 512, 128);
        SavegameBuildingsPanel buildings = Sub<SavegameBuildingsPanel>("buildings");
        // This makes one 128 by 128 texture for each entry of Constants.Buildings.Values, in the
        // order they are enumerated, and each texture is named after its entry.
        buildings.BuildingTextures = Constants.Buildings.Values.Select(name => (Texture)Blank(name, 128, 128)).ToArray();
        SavegamePlane plane = new GameObject("SavegamePlane").AddComponent<SavegamePlane>();
        // SavegamePlane draws its tabs in this array order, and its first entry, player, is the
        // tab selected at start.
        plane.SubPanels = new SubPanel[] { player, Sub<SavegameInventoryPanel>("inventory"), buildings, Sub<SavegameSettingsPanel>("settings") };

        SavegameEditor.SavegameEditor editor = new GameObject("SavegameEditor").AddComponent<SavegameEditor.SavegameEditor>();
        editor.Name = "savegameEditor";
        editor.Skin = skin;
        editor.SavegamePlane = plane;
        editor.Icon_Accept = Blank("Accept", 24, 24);
        editor.Icon_Cancel = Blank("Cancel", 24, 24);
        editor.Icon_Continue = Blank("Continue", 24, 24);
        editor.Icon_Save = Blank("Save", 24, 24);
        editor.Icon_SaveAs = Blank("SaveAs", 24, 24);
        editor.Icon_Load = Blank("Load", 24, 24);
        editor.Icon_Delete = Blank("Delete", 24, 24);
        editor.SocialIcons = Blank("SocialIcons", 64, 128);

        DevKitWindow window = new GameObject("DevKitWindow").AddComponent<DevKitWindow>();
        window.Skin = skin;
        window.Background = Blank("Background", 1920, 1080);
        window.TopFading = Blank("TopFading", 1, 105);
        window.Loader = Blank("Loader", 200, 200);
        window.Panels = new Panel[] { mods, editor };
    }

    /// <summary>
    /// The sub panel's Name gets the same text as its GameObject name. SavegamePlane turns that
    /// Name into the tab label key "savegameEditor.tab." + Name.
    /// </summary>
    static T Sub<T>(string name) where T : SubPanel
    {
        T panel = new GameObject(name).AddComponent<T>();
        panel.Name = name;
        return panel;
    }

    static Texture2D Blank(string name, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.name = name;
        return texture;
    }
}
