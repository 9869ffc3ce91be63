/*
 * Draws a spinning loading indicator with a label, placed on GUI layer -10 and visible from
 * construction. Rotation drives the spin and Alpha fades the whole indicator in over 0.2 seconds.
 * After Close, Alpha fades it out and the element hides itself. A label starting with '#' is
 * looked up in the language table by the rest of the string.
 */
using System;
using UnityEngine;
using SavegameEditor;

public class Loader : BaseGUIElementWithoutMono {

    public string Label = string.Empty;

    protected Interpolator Rotation;
    protected Interpolator Alpha;
    public Rect LoaderRect = new Rect();

    public Loader (string Label) {
        this.Label = Label;
        Rotation = new Interpolator ();
        Alpha = new Interpolator ();
        Rotation.To (0, 2, 2);
        Alpha.To (0, 1, 0.2f);

        SetGUILayer (-10);
        SetVisible (true);
    }

    protected bool isClosing = false;

    public void Close () {
        Alpha.To (1, 0, 0.2f);
        isClosing = true;
    }

    public override void DrawGUI () {

        string labelText = Label;
        if (labelText.StartsWith ("#")) {
            labelText = Configuration.GetLang (labelText.Substring (1));
        }

        // One unit of Rotation maps to 360 degrees below, so subtracting 1 leaves the drawn angle
        // unchanged and the spin shows no jump.
        if (Rotation.nextValue >= 1) {
            Rotation.To (Rotation.nextValue-1, 2, 2);
        }

        Vector2 TextSize = GUI.skin.GetStyle ("CenteredLabel").CalcSize (new GUIContent (labelText));

        Color PreviousColor = GUI.color;
        Matrix4x4 PreviousMatrix = GUI.matrix;

        GUI.color = new Color (1, 1, 1, Alpha.value);

        Vector2 LoaderSize = new Vector2 (200, 200);

        Vector2 LabelSize = GUI.skin.GetStyle ("CenteredLabel").CalcSize (new GUIContent (labelText));

        // The box is 40 wider than the 200-pixel spinner, or than the label when the label is
        // wider; for example, a 260-wide label gives a 300-wide box.
        float MainSize = LoaderSize.x + 40;

        if(LabelSize.x > LoaderSize.x) {
            MainSize = LabelSize.x + 40;
        }

        Rect EditLoaderRect = LoaderRect;
        EditLoaderRect.y -= LabelSize.y / 2;




        // Each matrix puts the origin at the centre of LoaderRect, so the shapes are drawn around
        // (0,0). Only the second matrix rotates, so only the spinner texture turns.
        GUI.matrix = Matrix4x4.TRS(new Vector3(EditLoaderRect.x+EditLoaderRect.width/2, EditLoaderRect.y + EditLoaderRect.height / 2), Quaternion.identity, DevKitWindow.GlobalScale);
        GUI.Box(new Rect(MainSize / -2, LoaderSize.y / -2 - 20, MainSize, LoaderSize.y+100), string.Empty, GUI.skin.GetStyle("PopupBox"));

        GUI.matrix = Matrix4x4.TRS(new Vector3(EditLoaderRect.x + EditLoaderRect.width / 2, EditLoaderRect.y + EditLoaderRect.height / 2), Quaternion.AngleAxis(Rotation.value * 360, new Vector3(0, 0, 1)), DevKitWindow.GlobalScale);
        GUI.DrawTexture (new Rect (LoaderSize.x / -2, LoaderSize.y / -2, LoaderSize.x, LoaderSize.y), DevKitWindow.Instance.Loader);

        GUI.matrix = Matrix4x4.TRS(new Vector3(EditLoaderRect.x + EditLoaderRect.width / 2, EditLoaderRect.y + EditLoaderRect.height / 2+20), Quaternion.identity, DevKitWindow.GlobalScale);
        GUI.Label (new Rect (TextSize.x / -2, LoaderSize.y / 2 + 10, TextSize.x, 30), labelText, GUI.skin.GetStyle ("CenteredLabel"));
        // Restores colour and matrix so elements drawn after this one are unaffected.
        GUI.color = PreviousColor;
        GUI.matrix = PreviousMatrix;


        // The opening fade also starts at 0, so isClosing is what limits hiding to the end of a
        // Close fade.
        if(Alpha.value == 0 && isClosing) {
            SetVisible(false);
        }
    }
}
