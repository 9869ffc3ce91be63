/*
 * Draws an animated popup window for the host window. Show hands the window to
 * DevKitWindow.AddWindow; SetVisible(true) subscribes DrawGUI to DevKitWindow.OnDrawGUI and runs
 * Opening from 0 to 1. Hide runs Opening back to 0, after which DrawGUI calls Close to unsubscribe
 * and raise OnClose. Each draw scales the window with the Opening value, animates size changes
 * through IWidth and IHeight, and calls ShowContent, which clips the overridden DrawContent to
 * InnerSize.
 */
using System;
using UnityEngine;
using SavegameEditor;

public class PopupWindow
{
    public delegate void CloseDelegate(PopupWindow window);
    /// <summary>
    /// Raised by Close just before the window leaves the draw event.
    /// </summary>
    public CloseDelegate OnClose;

    public Vector2 Pos = new Vector2(100, 100);
    public string Title = string.Empty;
    protected bool visible = false;

    /// <summary>
    /// doResize asks the next DrawGUI to start a size animation; closing marks a running hide.
    /// </summary>
    protected bool doResize = false, closing = false;
    /// <summary>
    /// When set, DrawGUI moves Pos to the screen centre on every frame.
    /// </summary>
    protected bool Centered = false;
    protected Interpolator Opening, IWidth, IHeight;
    /// <summary>
    /// _ToSize is the target size set through Width and Height; _Size is the drawn size, which the
    /// interpolators move towards the target.
    /// </summary>
    protected Vector2 _ToSize = Vector2.zero, _Size = Vector2.zero;
    /// <summary>
    /// Durations in seconds: resizeTime applies per 500 units of size change.
    /// </summary>
    protected float resizeTime = 1f, openTime = 0.45f, closeTime = 0.3f;
    /// <summary>
    /// Stays null until the first DrawGUI, which takes the skin's window style; InnerSize reads it,
    /// so it needs that call first.
    /// </summary>
    protected GUIStyle Style;

    public bool isModal = true;

    public PopupWindow()
    {
        BaseCreate();
    }

    /// <summary>
    /// A window given only a size is centred; one also given a position stays where it was placed.
    /// </summary>
    public PopupWindow(Vector2 Size)
    {
        BaseCreate();

        _Size = Size;
        _ToSize = Size;
        Centered = true;
    }

    public PopupWindow(Vector2 Size, Vector2 Pos)
    {
        BaseCreate();

        _Size = Size;
        _ToSize = Size;
        this.Pos = Pos;
    }

    public float Width
    {
        get { return _ToSize.x; }
        // Changes only the target; the drawn size follows once DrawGUI starts the animation.
        set
        {
            _ToSize.x = value;
            doResize = true;
        }
    }

    public float Height
    {
        get { return _ToSize.y; }
        set
        {
            _ToSize.y = value;
            doResize = true;
        }
    }

    public float RealWidth
    {
        get { return _Size.x; }
    }

    public float RealHeight
    {
        get { return _Size.y; }
    }

    /// <summary>
    /// Content area: the window size less borders, margins and the title height, plus overflow. The
    /// setter inverts the same sums, so setting 300x200 makes the window settle where the getter
    /// returns 300x200.
    /// </summary>
    public Vector2 InnerSize
    {
        get
        {
            Vector2 TitleSize = GUI.skin.window.CalcSize(new GUIContent(Configuration.GetLang(Title)));

            float width = RealWidth - Style.border.left - Style.border.right + Style.overflow.left + Style.overflow.right - Style.margin.left - Style.margin.right;
            float height = RealHeight - TitleSize.y - Style.margin.top - Style.margin.bottom;
            return new Vector2(width, height);
        }
        set
        {
            Vector2 TitleSize = GUI.skin.window.CalcSize(new GUIContent(Configuration.GetLang(Title)));

            float width = value.x + Style.border.left + Style.border.right - Style.overflow.left - Style.overflow.right + Style.margin.left + Style.margin.right;
            float height = value.y + TitleSize.y + Style.margin.top + Style.margin.bottom;

            Width = width;
            Height = height;
        }
    }

    protected void BaseCreate()
    {
        Opening = new Interpolator(Transition.QUINT_EASEOUT);
        // Size changes bounce into place.
        IWidth = new Interpolator(Transition.BOUNCE_EASEOUT);
        IHeight = new Interpolator(Transition.BOUNCE_EASEOUT);
    }

    public void Center()
    {
        Centered = true;
    }

    /// <summary>
    /// Does not change visible; it only raises OnClose and stops drawing.
    /// </summary>
    public void Close()
    {
        if (OnClose != null)
            OnClose(this);

        DevKitWindow.OnDrawGUI -= DrawGUI;
    }

    public void Show()
    {
        DevKitWindow.AddWindow(this);
    }

    public void Hide()
    {
        SetVisible(false);
    }

    /// <summary>
    /// Showing restarts the open animation from 0 and subscribes to drawing; hiding animates from 1
    /// to 0 while drawing continues.
    /// </summary>
    public void SetVisible(bool visible)
    {
        this.visible = visible;
        if (this.visible)
        {
            DevKitWindow.OnDrawGUI += DrawGUI;
            closing = false;
            Opening.To(0, 1, openTime);
        }
        else
        {
            closing = true;
            Opening.To(1, 0, closeTime);
        }
    }

    /// <summary>
    /// Shifts the content past the padding, margin, border and title, and scales it with the value
    /// from GetValueIn(0.06f), floored at 0.01 so that the scale never reaches zero.
    /// </summary>
    public void ShowContent(int windowid)
    {
        GUI.depth = -100;
        Vector2 TitleSize = GUI.skin.window.CalcSize(new GUIContent(Configuration.GetLang(Title)));
        float animValue = 1f;
        if (Opening.GetValueIn(0.06f) <= 1f)
        {
            GUI.color = new Color(1, 1, 1, Opening.value);

            animValue = Opening.GetValueIn(0.06f);
        }
        else
        {
            GUI.color = new Color(1, 1, 1, 1);
        }

        if (animValue < 0.01f)
            animValue = 0.01f;

        

        GUI.matrix = Matrix4x4.TRS(new Vector3(Pos.x + (Style.padding.left + Style.margin.left + Style.border.left) * (animValue), Pos.y + (TitleSize.y - Style.border.bottom + Style.margin.top + 5) * (animValue))
                                  - (animValue) * new Vector3(_Size.x, _Size.y, 0) / 2,
                                   Quaternion.identity, DevKitWindow.GlobalScale * (animValue));


        // A scroll view with an empty content rect clips DrawContent to InnerSize without
        // scrolling.
        GUI.BeginScrollView(new Rect(0, 0, InnerSize.x, InnerSize.y), Vector2.zero, new Rect(0, 0, 0, 0));
        DrawContent();
        GUI.EndScrollView();
    }

    /// <summary>
    /// Override to draw the window's controls; the base draws nothing.
    /// </summary>
    protected virtual void DrawContent()
    {

    }

    public static bool IsOpen(System.Type type)
    {
        return DevKitWindow.IsOpen(type);
    }

    public void DrawGUI()
    {
        // Close runs once the hide animation reaches 0; the rest of this frame still draws.
        if (Opening.value == 0 && closing)
        {
            Close();
        }

        if (Style == null)
        {
            Style = GUI.skin.window;
        }

        if (doResize)
        {
            // Duration scales with distance: going from 400x300 to 700x700 is a distance of 500,
            // so it takes resizeTime, one second.
            float dist = Vector2.Distance(_Size, _ToSize);
            IWidth.To(_ToSize.x, resizeTime * (dist / 500f));
            IHeight.To(_ToSize.y, resizeTime * (dist / 500f));
            doResize = false;
        }


        // While idle, each interpolator is held at the current size, so the next animation starts
        // from it.
        if (IWidth.running)
            _Size.x = IWidth.value;
        else
            IWidth.Set(_Size.x);

        if (IHeight.running)
            _Size.y = IHeight.value;
        else
            IHeight.Set(_Size.y);

        // The caller's matrix and colour are restored at the end, so other drawing is unaffected.
        Matrix4x4 normalMatrix = GUI.matrix;
        Color normalColor = GUI.color;

        float animValue = 1f;
        if (Centered)
        {
            Pos = new Vector2(Camera.main.pixelWidth / 2f, Camera.main.pixelHeight / 2f);
        }

        if (Opening.value <= 1f)
        {
            GUI.color = new Color(1, 1, 1, Opening.value);
            // Eases the open value into a scale, e.g. 0.5 gives about 0.707, floored at 0.01.
            animValue = Mathf.Sin(Opening.value * Mathf.PI / 2f);
            if (animValue < 0.01f)
                animValue = 0.01f;
            // Subtracting half the scaled size keeps the window centred on Pos while it grows.
            GUI.matrix = Matrix4x4.TRS(new Vector3(Pos.x, Pos.y, 0) - (animValue) * new Vector3(_Size.x, _Size.y, 0) / 2,
                                       Quaternion.identity, DevKitWindow.GlobalScale * (animValue));

            if (isModal)
            {
                GUI.ModalWindow(100, new Rect(0, 0, _Size.x, _Size.y), ShowContent, Configuration.GetLang(Title));
            }
            else
            {
                GUI.Window(-100, new Rect(0, 0, _Size.x, _Size.y), ShowContent, Configuration.GetLang(Title));
            }
        }
        else
        {
            // Above 1 the window is drawn opaque, and animValue stays 1.
            GUI.color = new Color(1, 1, 1, 1);
            GUI.matrix = Matrix4x4.TRS(new Vector3(Pos.x, Pos.y, 0) - (animValue) * new Vector3(_Size.x, _Size.y, 0) / 2,
                                       Quaternion.identity, DevKitWindow.GlobalScale);
            if (isModal)
            {
                GUI.ModalWindow(100, new Rect(0, 0, _Size.x, _Size.y), ShowContent, Configuration.GetLang(Title));
            }
            else
            {
                GUI.Window(-100, new Rect(0, 0, _Size.x, _Size.y), ShowContent, Configuration.GetLang(Title));
            }
        }

        GUI.color = normalColor;
        GUI.matrix = normalMatrix;
    }


}
