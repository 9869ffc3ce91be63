/*
 * Draws Background scaled to the camera's pixel height with its aspect ratio kept, centred
 * horizontally so that wider images overflow both sides equally.
 */
using UnityEngine;

public class DevKitBackground : BaseGUIElement {

	public Texture Background;

	public DevKitBackground() :
		base() {
	}

	public override void DrawGUI() {
		Vector2 screen = new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight);
		float resizing = screen.y / Background.height;
		GUI.DrawTexture(new Rect(screen.x / 2 - Background.width * resizing / 2, 0, Background.width * resizing, Background.height * resizing), Background);
	}
}
