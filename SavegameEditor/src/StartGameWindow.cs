using System.Diagnostics;
using UnityEngine;
using SavegameEditor;

/// <summary>
/// Starts the game at ModAPI.GamePath with the launch string as its arguments and stays open
/// until the game exits.
/// </summary>
public class StartGameWindow : PopupWindow
{
    protected string Mods;
    protected Process Game;

    public StartGameWindow(string mods) : base(new Vector2(400, 160))
    {
        Title = "modapi.startgame.title";
        Mods = mods;
    }

    protected override void DrawContent()
    {
        if (Game == null)
        {
            Game = Process.Start(new ProcessStartInfo(ModAPI.GamePath, Mods) { UseShellExecute = false });
        }

        GUI.Label(new Rect(0, 0, InnerSize.x, InnerSize.y), Configuration.GetLang("modapi.startgame.text"), GUI.skin.GetStyle("textlabel"));

        if (!closing && Game.HasExited)
        {
            Hide();
        }
    }
}
