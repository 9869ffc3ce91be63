using UnityEngine;
using SavegameEditor;

/// <summary>
/// Asks for the name to save under and, when the backup toggle is on, the name of a backup of the
/// save being replaced. An empty save name is refused; without a backup the callback gets an empty
/// backup name.
/// </summary>
public class SaveAsWindow : PopupWindow
{
    public delegate void SaveCallback(string name, string backupName);

    protected SaveCallback Save;
    protected string Name;
    protected string BackupName;
    protected bool Backup = true;

    public SaveAsWindow(SaveCallback save, string name, string backupName)
        : base(new Vector2(500, 300))
    {
        Title = "savegameEditor.window.saveAs.title";
        Save = save;
        Name = name;
        BackupName = backupName;
    }

    protected override void DrawContent()
    {
        float w = InnerSize.x;
        GUI.Label(new Rect(0, 0, w, 25), Configuration.GetLang("savegameEditor.label.saveName"));
        Name = GUI.TextField(new Rect(0, 25, w, 30), Name);
        Backup = GUI.Toggle(new Rect(0, 70, w, 30), Backup, Configuration.GetLang("savegameEditor.window.saveAs.backup"));
        GUI.enabled = Backup;
        BackupName = GUI.TextField(new Rect(0, 105, w, 30), BackupName);
        GUI.enabled = true;
        if (GUI.Button(new Rect(0, InnerSize.y - 45, w / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.cancel"), SavegameEditor.SavegameEditor.Instance.Icon_Cancel)) && !closing)
        {
            Hide();
        }
        GUI.enabled = Name.Trim() != string.Empty && (!Backup || BackupName.Trim() != string.Empty);
        if (GUI.Button(new Rect(w / 2 + 5, InnerSize.y - 45, w / 2 - 5, 40), new GUIContent(" " + Configuration.GetLang("savegameEditor.button.save"), SavegameEditor.SavegameEditor.Instance.Icon_SaveAs)) && !closing)
        {
            Hide();
            Save(Name.Trim(), Backup ? BackupName.Trim() : string.Empty);
        }
        GUI.enabled = true;
    }
}
