/*
 * Draws, with immediate-mode GUI calls on each DrawGUI pass, the settings and backup controls for
 * the currently loaded savegame, writing edits straight back into its preferences. Each pass
 * rebuilds the backup list from the backup folder's file creation times and sorts it newest first,
 * with the loaded savegame pinned on top; only the selected row index is kept between passes.
 * Create, remove and load buttons either open confirmation windows or act directly. Those windows
 * call back into CreateBackup, RemoveBackup, RemoveAllBackups and LoadBackup, which touch files
 * and clear the selection. An exception thrown while drawing is caught and ignored, and the rest
 * of the panel is not drawn in that pass.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using System.IO;

/// <summary>
/// Settings subpanel for the loaded save: its name, two limit flags, and a backup list read from
/// SavePath/Backups_&lt;Name&gt;/ as &lt;backup name&gt;.bkp files.
/// </summary>
public class SavegameSettingsPanel : SubPanel 
{	
	protected Vector2 ScrollPosition = Vector2.zero;
	/// <summary>
	/// Index into the sorted key list of the current pass, or -1 for no selection; because it is
	/// only an index, DrawGUI drops it when it falls past the end of a shorter list.
	/// </summary>
	protected int SelectedBackup = -1;
	
	void Start()
	{		
		
	}
	
	public override void DrawGUI()
	{					
		base.DrawGUI();		
		
		SavegameEditor.Savegame CurrentSavegame = SavegameEditor.SavegamePlane.CurrentSavegame;
		
		try
		{	
			if (CurrentSavegame!=null && CurrentSavegame.isLoaded)
			{						
				// left and top are the drawing position; top advances as each row is
				// added.
				float left = Pos.x;
				float top = Pos.y;
				float PanelWidth = Size.x;
				// The label column is at least 200 px and widens to the widest of the three labels
				// plus 5.
				float actionsWidth = 200f;
				
				
				GUIStyle labelStyle = GUI.skin.GetStyle("InputLabel");
				
				string[] actions = new string[3] { SavegameEditor.Configuration.GetLang("savegameEditor.label.saveName"), SavegameEditor.Configuration.GetLang("savegameEditor.label.ignoreValuesMax"),SavegameEditor.Configuration.GetLang("savegameEditor.label.ignoreStatsMax"), };
				foreach(string action in actions)
				{
					float width = (labelStyle.CalcSize(new GUIContent(action)).x+5	);
					if (width>actionsWidth) actionsWidth = width;			
				}
				
				float inputWidth = PanelWidth - actionsWidth - 10f;
				
				// Save name
				GUI.Label(new Rect(left,top,actionsWidth,20),SavegameEditor.Configuration.GetLang("savegameEditor.label.saveName")	,labelStyle);						
				
				// The main savegame's name is shown as disabled fixed text and the field's return
				// is discarded, so it cannot be renamed; GUIEnabled is restored after either
				// branch.
				if ( CurrentSavegame.IsMain ){ 
					GUILayer.GUIEnabled = false;
					GUI.TextField(new Rect(left+actionsWidth+10f,top,inputWidth,30),SavegameEditor.Configuration.GetLang("savegameEditor.mainSavegame"));	
				}else{
					CurrentSavegame.SavePrefs.SavegameName = GUI.TextField(new Rect(left+actionsWidth+10f,top,inputWidth,30),CurrentSavegame.SavePrefs.SavegameName);	
				}
				GUILayer.GUIEnabled = true;	
				
				top += 35f;
				
				// ignore values	
				GUI.Label(new Rect(left,top,actionsWidth,20),SavegameEditor.Configuration.GetLang("savegameEditor.label.ignoreValuesMax")	,labelStyle);						
				
				CurrentSavegame.SavePrefs.ignoreInventoryMax = GUI.Toggle(new Rect(left+actionsWidth+10f,top,30,30),CurrentSavegame.SavePrefs.ignoreInventoryMax,string.Empty);
				// Each toggle is written to both SavePrefs and the matching PrefsData entry so the
				// two stay equal.
				CurrentSavegame.PrefsData["ignoreInventoryMax"].BoolValue = CurrentSavegame.SavePrefs.ignoreInventoryMax;
				
				top += 35f;
				
				// ignore stats
				GUI.Label(new Rect(left,top,actionsWidth,20),SavegameEditor.Configuration.GetLang("savegameEditor.label.ignoreStatsMax")	,labelStyle);						
				
				CurrentSavegame.SavePrefs.ignoreStatsMax = GUI.Toggle(new Rect(left+actionsWidth+10f,top,30,30),CurrentSavegame.SavePrefs.ignoreStatsMax,string.Empty);
				CurrentSavegame.PrefsData["ignoreStatsMax"].BoolValue = CurrentSavegame.SavePrefs.ignoreStatsMax;				
				
				top += 35f;
				
				// -------------------------- Backups
				
				GUI.Label(new Rect(left,top,PanelWidth,25),SavegameEditor.Configuration.GetLang("savegameEditor.label.backups")	,GUI.skin.GetStyle("boldLabel"));						
				
				top += 35f;
				
				// load button
				GUIContent[] Actions = new GUIContent[3]{
					new GUIContent(" "+SavegameEditor.Configuration.GetLang("savegameEditor.button.loadBackup"), SavegameEditor.SavegameEditor.Instance.Icon_Load),
					new GUIContent(" "+SavegameEditor.Configuration.GetLang("savegameEditor.button.loadMain"), SavegameEditor.SavegameEditor.Instance.Icon_Load),
					new GUIContent(" "+SavegameEditor.Configuration.GetLang("savegameEditor.button.removeBackup"), SavegameEditor.SavegameEditor.Instance.Icon_Delete),
				}; 
				// Side buttons are at least 150 px wide and grow to the widest of the three action
				// labels plus 10; the list takes the remaining width.
				float itemWidth = 150f;
				foreach(var action in Actions){
					float width = GUI.skin.button.CalcSize(action).x + 10f;
					if (width>itemWidth) itemWidth = width;			
				}
				
				float ListWidth = PanelWidth - itemWidth - 10;
				
				// Maps a sort key to the name shown in the row.
				Dictionary<string,string> backups = new Dictionary<string, string>();
				
				string path = SavegameEditor.Configuration.Get("SavePath") + "/Backups_" + CurrentSavegame.Name + "/";
				
				// always add current savegame
				if (CurrentSavegame.BackupName!=string.Empty) {
					
					string name = CurrentSavegame.SavePrefs.SavegameName;
					// "__RESUME__" is shown as the localized main savegame label.
					if ( name=="__RESUME__" ) name = SavegameEditor.Configuration.GetLang("savegameEditor.mainSavegame");
					
					// The fixed key "9##" marks the loaded savegame's row; its leading '9' sorts
					// above timestamp keys that begin with a lower digit, so the descending sort
					// lists it first.
					backups.Add("9##", name);
				}
				
				
				if (System.IO.Directory.Exists(path))
				{					
					string[] Files = System.IO.Directory.GetFiles(path);			
					foreach(string file in Files)
					{										
						// Only .bkp files are listed; other files in the folder are ignored here.
						if (System.IO.Path.GetExtension(file) == ".bkp")
						{						
							// Keys are creation times to 1/10000 s, so they sort chronologically
							// as strings, followed by the name, so files with the same time each
							// keep their own key.
							backups.Add( System.IO.File.GetCreationTime(file).ToString("yyyyMMddHHmmssffff") + System.IO.Path.GetFileNameWithoutExtension(file) ,System.IO.Path.GetFileNameWithoutExtension(file) );
						}
					}
				}
				
				GUIContent CreateActionIcon = new GUIContent(" "+SavegameEditor.Configuration.GetLang("savegameEditor.button.createBackup"), SavegameEditor.SavegameEditor.Instance.Icon_Save);
				Vector2 CreateActionSize = GUI.skin.button.CalcSize(CreateActionIcon);
				CreateActionSize.x+=10f;						
				
				GUIContent RemoveallActionActionIcon = new GUIContent(" "+SavegameEditor.Configuration.GetLang("savegameEditor.button.removeAllBackups"), SavegameEditor.SavegameEditor.Instance.Icon_Delete);
				Vector2 RemoveallActionSize = GUI.skin.button.CalcSize(RemoveallActionActionIcon);
				RemoveallActionSize.x+=10f;
				
				
				// create
				if (GUI.Button(new Rect(left,top-3f,CreateActionSize.x,40),CreateActionIcon))
				{		
					DateTime now = System.DateTime.Now;
					// The window suggests the current time to the minute as the name, in
					// yyyyMMddHHmm form; confirming calls CreateBackup with the chosen name.
					new CreateBackupWindow( new CreateBackupWindow.ConfirmCallback(CreateBackup), CurrentSavegame.Name,now.ToString("yyyyMMddHHmm")   ).Show();
				}
				
				
				// This comes after the Create button, so only Remove all and the later controls
				// are disabled when the list is empty; the loaded-savegame row alone counts as one
				// entry and leaves Remove all enabled.
				if (backups.Count==0)		GUILayer.GUIEnabled = false;								
				
				// Remove all
				if 	(GUI.Button(new Rect(left+CreateActionSize.x+10f,top-3f,RemoveallActionSize.x,40),RemoveallActionActionIcon))
				{									
					string name = CurrentSavegame.SavePrefs.SavegameName;
					if ( name=="__RESUME__" ) name = SavegameEditor.Configuration.GetLang("savegameEditor.mainSavegame");
					
					new RemoveAllBackupsWindow(name,new RemoveAllBackupsWindow.ConfirmCallback(RemoveAllBackups)).Show();
				}
				
				
				top += 45f;

				// The list fills the panel's remaining height below the buttons.
				Rect ListPos = new Rect(left,top,ListWidth,Size.y - (top - Pos.y));
				GUI.Box(ListPos,string.Empty,GUI.skin.GetStyle("InnerArea"));																
				
				// Rows are 40 px high, so the content height is 40 times the row count; the
				// content width of 1 never exceeds the view, so only vertical scrolling occurs.
				float ScrollHeight = backups.Count * 40;		
				
				Rect ViewPos = new Rect(ListPos.x + 2, ListPos.y + 2, ListPos.width - 4, ListPos.height - 4);
				ScrollPosition = GUI.BeginScrollView(ViewPos, ScrollPosition, new Rect(0, 0, 1, ScrollHeight));																
				
				List<string> backupKeys = backups.Keys.ToList();
				backupKeys.Sort();
				// Descending order puts the newest creation time first, since the keys begin with
				// yyyyMMddHHmmssffff digits.
				backupKeys.Reverse();
				
				// Drops a selection that now points past the end, for example after backups were
				// deleted.
				if (SelectedBackup>=backupKeys.Count) SelectedBackup = -1;
				
				for(int i=0;i<backupKeys.Count;i++)
				{					
					// Clicking a row selects it and clicking the selected row again clears it; a
					// selected row uses the "ListItemOn" style.
					if (GUI.Button(new Rect(0,i*40,ViewPos.width,40 ),backups[backupKeys[i]],GUI.skin.GetStyle("ListItem"+(SelectedBackup==i ? "On" : string.Empty))))
					{																		
						if (SelectedBackup==i)
						{
							SelectedBackup = -1;
						}
						else
						{
							SelectedBackup = i;
						}						
					}
					
					if (backupKeys[i]=="9##")
					{
						GUI.Label(new Rect(ViewPos.width-150,i*40+10,150,20),SavegameEditor.Configuration.GetLang("savegameEditor.loadedSavegame"));						
					}
					else
					{
						// The shown time is read again from the file named by the display name,
						// which is the file name without its extension.
						DateTime FileTime = System.IO.File.GetCreationTime(path + "/" + backups[backupKeys[i]] +".bkp");
					
						GUI.Label(new Rect(ViewPos.width-150,i*40+10,150,20),FileTime.ToString("yyyy/MM/dd HH:mm:ss"));
					}
				}
				
				GUI.EndScrollView();
				
				// With no selection the else branch still draws its buttons, but disabled, so
				// backupKeys[SelectedBackup] is read only on a click and never at -1.
				if (SelectedBackup==-1) GUILayer.GUIEnabled = false;				
					
				// The loaded-savegame row offers only the load-main button, which loads with an
				// empty name; every other row offers load and remove.
				if (SelectedBackup>=0 && backupKeys[SelectedBackup]=="9##")
				{										
					if (GUI.Button(new Rect(left+ListWidth+10,top,itemWidth,40),Actions[1]))
					{						
						// With unsaved changes a confirmation window calls this panel's LoadBackup
						// with the name given here; otherwise loading happens at once and the
						// selection is cleared.
						if (CurrentSavegame.IsChanged())
						{
							new ConfirmLoadWindow( null,new ConfirmLoadWindow.ConfirmCallback(this.LoadBackup), -1,string.Empty ).Show();
						}
						else
						{
							SavegameEditor.SavegameEditor.Instance.LoadBackup(string.Empty);
							SelectedBackup = -1;
						}
					}
				}
				else
				{										
					if (GUI.Button(new Rect(left+ListWidth+10,top,itemWidth,40),Actions[0]))
					{						
						if (CurrentSavegame.IsChanged())
						{
							new ConfirmLoadWindow( null,new ConfirmLoadWindow.ConfirmCallback(this.LoadBackup), -1,backups[backupKeys[SelectedBackup]] ).Show();
						}
						else
						{
							SavegameEditor.SavegameEditor.Instance.LoadBackup(backups[backupKeys[SelectedBackup]]);
							SelectedBackup = -1;
						}
					}
					
					// The remove button sits 50 px below the load button.
					top+=50f;
					
					if (GUI.Button(new Rect(left+ListWidth+10,top,itemWidth,40),Actions[2]))
					{												
						string name =  backups[backupKeys[SelectedBackup]] ;
						new RemoveBackupWindow( name,new RemoveBackupWindow.ConfirmCallback(RemoveBackup) ).Show();
					}
				}
				
				// Re-enables the GUI after it was disabled for an empty list or for no selection.
				GUILayer.GUIEnabled = true;					
			}
		}catch(Exception){
		}
	}
	
	
	/// <summary>
	/// Callback for ConfirmLoadWindow: loads by name, with an empty name for the main savegame, and
	/// clears the selection.
	/// </summary>
	public void LoadBackup(string name)
	{
		SavegameEditor.SavegameEditor.Instance.LoadBackup(name);
		SelectedBackup = -1;
	}
	
	
	/// <summary>
	/// Copies the save's PlayerPrefsFile_&lt;Name&gt;.dat from SavePath into the backup folder as
	/// &lt;BackupName&gt;.bkp, replacing any file of that name; failures are logged.
	/// </summary>
	public void CreateBackup(string BackupName)
	{		
		SavegameEditor.Savegame CurrentSavegame = SavegameEditor.SavegamePlane.CurrentSavegame;
		
		try{
			if (CurrentSavegame!=null && CurrentSavegame.isLoaded)
			{						
				string path = SavegameEditor.Configuration.Get("SavePath") + "/Backups_" + CurrentSavegame.Name + "/";
				string fullname = path + BackupName + ".bkp";
				
				
				// copy
				if (File.Exists(fullname)) File.Delete(fullname);				
				// The folder is created on the first backup because File.Copy needs the target
				// directory to exist.
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);			
				}
				File.Copy(
					SavegameEditor.Configuration.Get("SavePath") + "/PlayerPrefsFile_"+CurrentSavegame.Name + ".dat",
					fullname,
					true);						
			}
		}catch(Exception e){
			Debug.Log(e.ToString());
		}
	}
	
	/// <summary>
	/// Deletes every file in the backup folder, including files without the .bkp extension, but
	/// keeps the folder; errors are ignored.
	/// </summary>
	public void RemoveAllBackups()
	{
		SavegameEditor.Savegame CurrentSavegame = SavegameEditor.SavegamePlane.CurrentSavegame;
		
		try{
			if (CurrentSavegame!=null && CurrentSavegame.isLoaded)
			{						
				string path = SavegameEditor.Configuration.Get("SavePath") + "/Backups_" + CurrentSavegame.Name + "/";
				
				// remove
				if (Directory.Exists(path))
				{
					string[] Files = Directory.GetFiles(path);
					for(int i=0;i<Files.Length;i++)
					{
						File.Delete(Files[i]);
					}
				}
				
				SelectedBackup = -1;				
			}
		}catch(Exception){
		}
	}
	
	
	
	/// <summary>
	/// Deletes &lt;Name&gt;.bkp if present; Name is the displayed name, which is the file name
	/// without its extension.
	/// </summary>
	public void RemoveBackup(string Name)
	{
		SavegameEditor.Savegame CurrentSavegame = SavegameEditor.SavegamePlane.CurrentSavegame;
		
		try{
			if (CurrentSavegame!=null && CurrentSavegame.isLoaded)
			{						
				string path = SavegameEditor.Configuration.Get("SavePath") + "/Backups_" + CurrentSavegame.Name + "/";
				string fullname = path + Name  + ".bkp";
								
				// remove
				if (File.Exists(fullname))  File.Delete(fullname);				
				
				SelectedBackup = -1;				
			}
		}catch(Exception){
		}
	}
	
	
	/// <summary>
	/// Reset only clears the backup selection.
	/// </summary>
	public override void Reset()
	{		
		SelectedBackup = -1;					
	}	
}
