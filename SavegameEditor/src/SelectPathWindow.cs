using System.IO;
using UnityEngine;
using SavegameEditor;

/// <summary>
/// Asks for the game's save folder. OK is offered only for a folder holding the resume save and
/// keeps it as SavePath in config.dat; Ignore stops the editor from asking again.
/// </summary>
public class SelectPathWindow : PopupWindow
{
    protected string Path;

    public SelectPathWindow()
        : base(new Vector2(600, 250))
    {
        Title = "savegameEditor.window.selectPath.title";
        Path = Configuration.Get("SavePath");
    }

    protected override void DrawContent()
    {
        float w = InnerSize.x;
        bool valid = File.Exists(Path + "/PlayerPrefsFile___RESUME__.dat");
        GUI.Label(new Rect(0, 0, w, 50), Configuration.GetLang(valid ? "savegameEditor.window.selectPath.text" : "savegameEditor.window.selectPath.invalid"));
        Path = GUI.TextField(new Rect(0, 55, w, 30), Path);
        if (GUI.Button(new Rect(0, InnerSize.y - 45, w / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.ignore"), SavegameEditor.SavegameEditor.Instance.Icon_Cancel)) && !closing)
        {
            DevKitWindow.ignoredSelectPath = true;
            Hide();
        }
        GUI.enabled = valid;
        if (GUI.Button(new Rect(w / 2 + 5, InnerSize.y - 45, w / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.ok"), SavegameEditor.SavegameEditor.Instance.Icon_Accept)) && !closing)
        {
            Configuration.Set("SavePath", Path);
            Configuration.Save();
            Hide();
        }
        GUI.enabled = true;
    }
}
