using UnityEngine;
using SavegameEditor;

/// <summary>
/// Waits for a key; the next key pressed becomes the button's key.
/// </summary>
public class SelectKeyWindow : PopupWindow
{
    protected Mod.Button Button;

    public SelectKeyWindow(Mod.Button button) : base(new Vector2(400, 160))
    {
        Title = "modapi.selectkey.title";
        Button = button;
    }

    protected override void DrawContent()
    {
        GUI.Label(new Rect(0, 0, InnerSize.x, InnerSize.y), Configuration.GetLang("modapi.selectkey.text"), GUI.skin.GetStyle("textlabel"));

        if (!closing && Event.current.type == EventType.KeyDown && Event.current.keyCode != KeyCode.None)
        {
            Button.Key = Event.current.keyCode.ToString();
            Hide();
        }
    }
}
