/*
 * A 500 by 230 popup shows a label, a text field and Cancel and Create buttons. The field's text
 * is stored back into BackupName every frame, so typing edits the suggested name in place and the
 * edit survives to the next frame.
 */
using UnityEngine;
using SavegameEditor;

/// <summary>
/// Asks for the name of a backup of the savegame saveName, starting from a suggested name. An
/// empty name is refused.
/// </summary>
public class CreateBackupWindow : PopupWindow
{
    public delegate void ConfirmCallback(string backupName);

    protected ConfirmCallback Confirm;
    protected string SaveName;
    protected string BackupName;

    public CreateBackupWindow(ConfirmCallback confirm, string saveName, string backupName)
        : base(new Vector2(500, 230))
    {
        Title = "savegameEditor.window.createBackup.title";
        Confirm = confirm;
        SaveName = saveName;
        BackupName = backupName;
    }

    protected override void DrawContent()
    {
        float w = InnerSize.x;
        GUI.Label(new Rect(0, 0, w, 25), Configuration.GetLang("savegameEditor.window.createBackup.text"));
        BackupName = GUI.TextField(new Rect(0, 30, w, 30), BackupName);
        if (GUI.Button(new Rect(0, InnerSize.y - 45, w / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.cancel"), SavegameEditor.SavegameEditor.Instance.Icon_Cancel)) && !closing)
        {
            Hide();
        }
        // The create button is disabled while the name is empty or only whitespace. GUI.enabled is
        // set back to true afterwards so that controls drawn later in the same frame are not
        // greyed out.
        GUI.enabled = BackupName.Trim() != string.Empty;
        if (GUI.Button(new Rect(w / 2 + 5, InnerSize.y - 45, w / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.createBackup"), SavegameEditor.SavegameEditor.Instance.Icon_Save)) && !closing)
        {
            Hide();
            // The name is handed over trimmed, so "  save one " arrives as "save one".
            Confirm(BackupName.Trim());
        }
        GUI.enabled = true;
    }
}
