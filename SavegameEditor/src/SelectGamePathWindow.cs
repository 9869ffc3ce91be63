using System.IO;
using UnityEngine;
using SavegameEditor;

/// <summary>
/// Asks for the game executable. OK is enabled only for an existing file and keeps the path as
/// GamePath in config.dat; Ignore stops the panel from asking again.
/// </summary>
public class SelectGamePathWindow : PopupWindow
{
    public delegate void SelectedCallback();
    protected SelectedCallback Callback;
    protected string GamePath;

    public SelectGamePathWindow(SelectedCallback callback) : base(new Vector2(500, 220))
    {
        Title = "modapi.selectgamepath.title";
        Callback = callback;
        GamePath = Configuration.Get("GamePath");
    }

    protected override void DrawContent()
    {
        GUI.Label(new Rect(0, 0, InnerSize.x, 60), Configuration.GetLang("modapi.selectgamepath.text"), GUI.skin.GetStyle("textlabel"));
        GamePath = GUI.TextField(new Rect(0, 65, InnerSize.x, 30), GamePath);

        GUI.enabled = File.Exists(GamePath);
        if (GUI.Button(new Rect(InnerSize.x - 100, InnerSize.y - 40, 100, 40), Configuration.GetLang("modapi.button.ok")))
        {
            Configuration.Set("GamePath", GamePath);
            Configuration.Save();
            Callback();
            Hide();
        }
        GUI.enabled = true;

        if (GUI.Button(new Rect(InnerSize.x - 210, InnerSize.y - 40, 100, 40), Configuration.GetLang("modapi.button.ignore")))
        {
            DevKitWindow.ignoredSelectGamePath = true;
            Hide();
        }
    }
}
