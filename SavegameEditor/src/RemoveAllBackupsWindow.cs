/*
 * A 500 by 220 popup fills Name into the localized text's format placeholder and offers two
 * buttons. Remove hides the window and then calls the callback, while Cancel only hides it; clicks
 * that arrive while the window is closing are ignored.
 */
using UnityEngine;
using SavegameEditor;

/// <summary>
/// Asks before every backup of the savegame called name is deleted.
/// </summary>
public class RemoveAllBackupsWindow : PopupWindow
{
    public delegate void ConfirmCallback();

    protected string Name;
    protected ConfirmCallback Confirm;

    public RemoveAllBackupsWindow(string name, ConfirmCallback confirm)
        : base(new Vector2(500, 220))
    {
        Title = "savegameEditor.window.removeAllBackups.title";
        Name = name;
        Confirm = confirm;
    }

    protected override void DrawContent()
    {
        // string.Format inserts Name where the text has {0}. For example, the text "Delete all of
        // {0}?" with name "s1" shows "Delete all of s1?".
        GUI.Label(new Rect(0, 0, InnerSize.x, 80), string.Format(Configuration.GetLang("savegameEditor.window.removeAllBackups.text"), Name));
        if (GUI.Button(new Rect(0, InnerSize.y - 45, InnerSize.x / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.cancel"), SavegameEditor.SavegameEditor.Instance.Icon_Cancel)) && !closing)
        {
            Hide();
        }
        if (GUI.Button(new Rect(InnerSize.x / 2 + 5, InnerSize.y - 45, InnerSize.x / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.remove"), SavegameEditor.SavegameEditor.Instance.Icon_Delete)) && !closing)
        {
            Hide();
            // The callback takes no argument, so the caller has to know already which savegame's
            // backups it removes.
            Confirm();
        }
    }
}
