using UnityEngine;
using SavegameEditor;

/// <summary>
/// Tells that the game's assemblies changed since the mod library was built. Rebuild builds it
/// again.
/// </summary>
public class AssembliesChangedWindow : PopupWindow
{
    public AssembliesChangedWindow() : base(new Vector2(450, 200))
    {
        Title = "modapi.assemblieschanged.title";
    }

    protected override void DrawContent()
    {
        GUI.Label(new Rect(0, 0, InnerSize.x, InnerSize.y - 45), Configuration.GetLang("modapi.assemblieschanged.text"), GUI.skin.GetStyle("textlabel"));

        if (GUI.Button(new Rect(InnerSize.x - 150, InnerSize.y - 40, 150, 40), Configuration.GetLang("modapi.button.rebuild")))
        {
            new CreateModLibWindow(ModAPI.GamePath, false, string.Empty).Show();
            Hide();
        }
    }
}
