using System.IO;
using System.Text;
using UnityEngine;
using SavegameEditor;

/// <summary>
/// Asks for a name (an empty one is refused) and makes ModProjects/&lt;name&gt;/ with its ModInfo.xml and a
/// project file that builds the mod against ModAPI/ModLib and the game's Managed assemblies, with
/// ModInfo.xml embedded.
/// </summary>
public class CreateModProjectWindow : PopupWindow
{
    protected string ModName = string.Empty;

    public CreateModProjectWindow() : base(new Vector2(450, 220))
    {
        Title = "modapi.createmodproject.title";
    }

    protected override void DrawContent()
    {
        GUI.Label(new Rect(0, 0, InnerSize.x, 60), Configuration.GetLang("modapi.createmodproject.text"), GUI.skin.GetStyle("textlabel"));
        ModName = GUI.TextField(new Rect(0, 65, InnerSize.x, 30), ModName);

        GUI.enabled = ModName != string.Empty;
        if (GUI.Button(new Rect(InnerSize.x - 100, InnerSize.y - 40, 100, 40), Configuration.GetLang("modapi.button.create")))
        {
            Create();
            Hide();
        }
        GUI.enabled = true;

        if (GUI.Button(new Rect(InnerSize.x - 210, InnerSize.y - 40, 100, 40), Configuration.GetLang("modapi.button.cancel")))
        {
            Hide();
        }
    }

    protected void Create()
    {
        string dir = "ModProjects/" + ModName + "/";
        string managed = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(ModAPI.GamePath)), Path.GetFileNameWithoutExtension(ModAPI.GamePath) + "_Data/Managed/");
        Directory.CreateDirectory(dir);

        // CreateMod drops the first character of the embedded ModInfo.xml, so it is written with
        // its byte-order mark.
        File.WriteAllText(dir + "ModInfo.xml", "<mod id=\"" + ModName + "\">\r\n  <name>\r\n    <EN>" + ModName + "</EN>\r\n  </name>\r\n  <version>0.0.1</version>\r\n</mod>\r\n", new UTF8Encoding(true));
        File.WriteAllText(dir + ModName + ".csproj",
            "<Project Sdk=\"Microsoft.NET.Sdk\">\r\n" +
            "  <PropertyGroup>\r\n" +
            "    <TargetFramework>net48</TargetFramework>\r\n" +
            "  </PropertyGroup>\r\n" +
            "  <ItemGroup>\r\n" +
            "    <EmbeddedResource Include=\"ModInfo.xml\" />\r\n" +
            "    <Reference Include=\"../../ModAPI/ModLib/BaseModLib.dll\" />\r\n" +
            "    <Reference Include=\"../../ModAPI/ModLib/BaseModLibTools.dll\" />\r\n" +
            "    <Reference Include=\"" + managed + "*.dll\" Exclude=\"" + managed + "mscorlib.dll\" />\r\n" +
            "  </ItemGroup>\r\n" +
            "</Project>\r\n");
    }
}
