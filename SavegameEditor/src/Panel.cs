/*
 * Base panel type that adds tab icons and a name to BaseGUIElement.
 */
using UnityEngine;

public class Panel : BaseGUIElement
{
	public Texture TabIcon;
    public Texture TabIconSelected;
    public string Name;
}
