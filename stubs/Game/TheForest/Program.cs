// Stand-in of the game: prints its arguments, puts the title screen of its Managed folder's
// Assembly-CSharp.dll on a title object, runs one frame and prints that object's components.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

class Program
{
    static void Main(string[] args)
    {
        foreach (string arg in args)
            Console.WriteLine("Argument: " + arg);
        string managed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TheForest_Data", "Managed");
        Assembly game = Assembly.LoadFrom(Path.Combine(managed, "Assembly-CSharp.dll"));
        GameObject title = new GameObject("TitleScreen");
        title.AddComponent(game.GetType("TitleScreen"));
        Player.Command("frames 1");
        foreach (Component c in title.GetComponents<Component>())
            Console.WriteLine(title.name + ": " + c.GetType().FullName);
    }
}
