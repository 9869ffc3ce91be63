/*
 * Two base implementations of GUIElement, one a MonoBehaviour and one a plain class, with the same
 * members. Each stores a visibility flag and a layer number, and SetGUILayer registers the element
 * with DevKitWindow before storing the number. DrawGUI does nothing until a subclass overrides it.
 */
using UnityEngine;

/// <summary>
/// Anything a GUILayer draws: DevKitWindow keeps one layer per number and draws its visible
/// elements.
/// </summary>
public interface GUIElement {
	void DrawGUI();
	bool IsVisible();
	void SetVisible(bool v);
	void SetGUILayer(int layer);
	int GetGUILayer();
}

public class BaseGUIElement : MonoBehaviour, GUIElement {

	public Vector2 Size = new Vector2(), Pos = new Vector2();
	protected int Layer;
	protected bool visible;
	
	public BaseGUIElement() {

	}

	public virtual void DrawGUI()
	{
	}

	public bool IsVisible() {
		return visible;
	}

	public virtual void SetVisible(bool v) {
		visible = v;
	}

	public void SetGUILayer(int layer) {
		DevKitWindow.AddElementToLayer(this, layer);
		this.Layer = layer;
	}

	public int GetGUILayer() {
		return Layer;
	}
}

public class BaseGUIElementWithoutMono : GUIElement {

	public Vector2 Size = new Vector2(), Pos = new Vector2();
	protected int Layer;
	protected bool visible;
	
	public BaseGUIElementWithoutMono() {

	}

	public virtual void DrawGUI()
	{
	}

	public bool IsVisible() {
		return visible;
	}

	public virtual void SetVisible(bool v) {
		visible = v;
	}

	public void SetGUILayer(int layer) {
		DevKitWindow.AddElementToLayer(this, layer);
		this.Layer = layer;
	}

	public int GetGUILayer() {
		return Layer;
	}
}
