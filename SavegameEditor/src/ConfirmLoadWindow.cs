/*
 * A 500 by 220 popup draws a text label and two half-width buttons along its bottom edge. Each
 * button hides the window before it runs its callback, and a click that arrives while the window
 * is closing is ignored.
 */
using UnityEngine;
using SavegameEditor;

/// <summary>
/// Asks before unsaved changes are dropped. Continue hands over savegameIndex as text when it is 0 or more,
/// else backupName; Cancel calls cancel, when given.
/// </summary>
public class ConfirmLoadWindow : PopupWindow
{
    public delegate void CancelCallback();
    public delegate void ConfirmCallback(string value);

    protected CancelCallback Cancel;
    protected ConfirmCallback Confirm;
    protected int SavegameIndex;
    protected string BackupName;

    public ConfirmLoadWindow(CancelCallback cancel, ConfirmCallback confirm, int savegameIndex, string backupName)
        : base(new Vector2(500, 220))
    {
        Title = "savegameEditor.window.confirmLoad.title";
        Cancel = cancel;
        Confirm = confirm;
        SavegameIndex = savegameIndex;
        BackupName = backupName;
    }

    protected override void DrawContent()
    {
        GUI.Label(new Rect(0, 0, InnerSize.x, 80), Configuration.GetLang("savegameEditor.window.confirmLoad.text"));
        // GUI.Button is evaluated before closing is checked, so the button is still drawn while
        // the window closes; only its click is dropped.
        if (GUI.Button(new Rect(0, InnerSize.y - 45, InnerSize.x / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.cancel"), SavegameEditor.SavegameEditor.Instance.Icon_Cancel)) && !closing)
        {
            Hide();
            // cancel may be null, and then the button only hides the window.
            if (Cancel != null)
                Cancel();
        }
        if (GUI.Button(new Rect(InnerSize.x / 2 + 5, InnerSize.y - 45, InnerSize.x / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.continue"), SavegameEditor.SavegameEditor.Instance.Icon_Continue)) && !closing)
        {
            Hide();
            // For example, savegameIndex 3 hands over "3", while savegameIndex -1 hands over
            // backupName.
            Confirm(SavegameIndex >= 0 ? SavegameIndex.ToString() : BackupName);
        }
    }
}
