/*
 * Draws one depth's GUIElement list on each GUI pass, with GUI.depth set to its Layer. When
 * Activated is false it sets IgnoreMouse, and the static GUIEnabled setter then keeps GUI
 * disabled, halving alpha on disable and restoring the saved colour on enable. Otherwise
 * GUIEnabled passes the value straight to GUI.enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILayer : MonoBehaviour {

    protected static bool lastActive = true;
    public bool Activated = true;

    public static bool GUIEnabled {
        set {
            if (IgnoreMouse) {
                if (value && !lastActive) {
                    GUI.color = new Color (LastColor.r, LastColor.g, LastColor.b, LastColor.a);
                    lastActive = true;
                }
                if (!value && lastActive) {
                    LastColor = GUI.color;
                    lastActive = false;
                    // For example, with an alpha of 1 saved, disabled controls draw at 0.5 until
                    // GUIEnabled is set true again.
                    GUI.color = new Color (1, 1, 1, LastColor.a / 2);
                }
                GUI.enabled = false;
            } else {
                GUI.enabled = value;
                lastActive = GUI.enabled;
            }
        }
    }

    public int Layer;
    public List<GUIElement> Elements = new List<GUIElement> ();
    public static bool IgnoreMouse = false;

    protected static Color LastColor;

    void Start () {

    }

    void OnGUI () {

        // These statics are shared by every layer, so each layer's pass starts again from white
        // and enabled.
        IgnoreMouse = false;
        LastColor = Color.white;
        lastActive = true;

        if (!Activated) {
            IgnoreMouse = true;
            GUI.enabled = false;
            GUI.color = new Color (1, 1, 1, 2);
        } else {
            GUI.enabled = true;
            GUI.color = new Color (1, 1, 1, 1);
        }

        GUI.depth = Layer;
        GUI.skin = DevKitWindow.Instance.Skin;
        // An exception from one element is logged and stops the rest of this layer's elements for
        // this pass.
        try {
            foreach (GUIElement element in Elements) {
                if (element.IsVisible ()) {
                    element.DrawGUI ();
                }
            }
        } catch (System.Exception e) {
            Debug.Log(e.ToString());
        }
    }
}
