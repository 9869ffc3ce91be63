using System;
using System.IO;
using System.Xml.Linq;
using Microsoft.Win32;
using UnityEngine;
using SavegameEditor;

/// <summary>
/// Installs the mod library into ModAPI/ModLib as soon as it is made: the library files shipped
/// beside the launcher (ModLib/) and the game's mscorlib.dll. It then keeps the write time of the
/// game's Assembly-CSharp.dll as LastWriteTime and the game path in the registry value the tools
/// read. OK opens StartGameWindow when the game is to be started.
/// </summary>
public class CreateModLibWindow : PopupWindow
{
    protected bool StartGame;
    protected string Mods;
    protected string Error = string.Empty;

    public CreateModLibWindow(string gamePath, bool startGame, string mods) : base(new Vector2(450, 200))
    {
        Title = "modapi.createmodlib.title";
        StartGame = startGame;
        Mods = mods;

        try
        {
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModLib");
            string managed = Path.Combine(Path.GetDirectoryName(gamePath), Path.GetFileNameWithoutExtension(gamePath) + "_Data/Managed");

            Directory.CreateDirectory("ModAPI/ModLib");
            foreach (string file in new string[] { "BaseModLib.dll", "BaseModLibTools.dll", "config.xml" })
            {
                File.Copy(Path.Combine(source, file), "ModAPI/ModLib/" + file, true);
            }
            File.Copy(Path.Combine(managed, "mscorlib.dll"), "ModAPI/ModLib/mscorlib.dll", true);

            Configuration.Set("LastWriteTime", string.Empty + File.GetLastWriteTime(Path.Combine(managed, "Assembly-CSharp.dll")).Ticks);
            Configuration.Save();

            string id = XDocument.Load("ModAPI/ModLib/config.xml").Root.Attribute("id").Value;
            Registry.SetValue("HKEY_CURRENT_USER\\Software\\Jalrevo\\ModTool", id + "Path", Path.GetFullPath(gamePath));
        }
        catch (Exception ex)
        {
            Error = ex.Message;
        }
    }

    protected override void DrawContent()
    {
        string text = Error == string.Empty ? Configuration.GetLang("modapi.createmodlib.done") : Configuration.GetLang("modapi.createmodlib.error") + " " + Error;
        GUI.Label(new Rect(0, 0, InnerSize.x, InnerSize.y - 45), text, GUI.skin.GetStyle("textlabel"));

        if (GUI.Button(new Rect(InnerSize.x - 100, InnerSize.y - 40, 100, 40), Configuration.GetLang("modapi.button.ok")))
        {
            if (StartGame && Error == string.Empty)
            {
                new StartGameWindow(Mods).Show();
            }
            Hide();
        }
    }
}
