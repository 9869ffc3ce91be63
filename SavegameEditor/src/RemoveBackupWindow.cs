/*
 * A 500 by 220 popup names the backup in its label and offers Cancel and Remove. Either button
 * hides the window first; only Remove runs the callback, passing the same name that was given to
 * the constructor. Clicks that arrive while the window is closing are ignored.
 */
using UnityEngine;
using SavegameEditor;

/// <summary>
/// Asks before the backup called name is deleted; Remove hands the name to the callback.
/// </summary>
public class RemoveBackupWindow : PopupWindow
{
    public delegate void ConfirmCallback(string name);

    protected string Name;
    protected ConfirmCallback Confirm;

    public RemoveBackupWindow(string name, ConfirmCallback confirm)
        : base(new Vector2(500, 220))
    {
        Title = "savegameEditor.window.removeBackup.title";
        Name = name;
        Confirm = confirm;
    }

    protected override void DrawContent()
    {
        // Name fills the {0} placeholder of the localized text. For example, the text "Remove
        // {0}?" with name "b1" shows "Remove b1?".
        GUI.Label(new Rect(0, 0, InnerSize.x, 80), string.Format(Configuration.GetLang("savegameEditor.window.removeBackup.text"), Name));
        if (GUI.Button(new Rect(0, InnerSize.y - 45, InnerSize.x / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.cancel"), SavegameEditor.SavegameEditor.Instance.Icon_Cancel)) && !closing)
        {
            Hide();
        }
        if (GUI.Button(new Rect(InnerSize.x / 2 + 5, InnerSize.y - 45, InnerSize.x / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.remove"), SavegameEditor.SavegameEditor.Instance.Icon_Delete)) && !closing)
        {
            Hide();
            Confirm(Name);
        }
    }
}
