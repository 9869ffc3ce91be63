/*
 * A dropdown selector drawn with Unity's immediate-mode GUI that supports nested submenus. The
 * caller invokes Show each frame to draw the button for the selected item and to record the
 * button's screen position in LastRect. DrawGUI runs on GUI layer -20; it closes the list on a
 * stray mouse-up and then calls DrawList to draw the items below LastRect. When an item is itself
 * a parent in ItemParents, its children open in another list to its right, recursively, following
 * the dot-separated Expanded path. Several fields are shared between these calls: the Opening
 * animation, the closing flag, Expanded, one scroll offset per depth, and the IgnoreMouseUp frame
 * mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SavegameEditor;

public class ComboBox : BaseGUIElementWithoutMono {
	/// <summary>
	/// Receives the Items index of the chosen leaf item.
	/// </summary>
	public delegate void OnSelectDelegate(int index);

	
	/// <summary>
	/// Any style left null is fetched from GUI.skin by name on the first call to Show.
	/// </summary>
	public GUIStyle ComboBoxStyle, ComboBoxActiveStyle, ItemStyle, ItemSelectedStyle, LastItemStyle, LastItemSelectedStyle,
					ExpandableItemStyle, ExpandableItemSelectedStyle, ExpandableLastItemStyle, ExpandableLastItemSelectedStyle,
					ListVerticalScrollbarStyle, InvisibleStyle, ComboBoxShadowStyle;
	/// <summary>
	/// When MinWidth is above zero, list width is the larger of MinWidth and the widest item.
	/// Otherwise the list takes the button's width.
	/// </summary>
	public float MinWidth;
	public GUIStyle RectStyle;
	/// <summary>
	/// Show indexes Items with this value directly, so it must stay within range.
	/// </summary>
	public int SelectedItem;
	/// <summary>
	/// Holds item ids from the root down, joined by dots. For example, "3.7" means item 3 is open
	/// and so is its child 7. Empty means no submenu is open.
	/// </summary>
	public string Expanded = string.Empty;

	public List<GUIContent> Items = new List<GUIContent>();
	/// <summary>
	/// Maps a child's index to its parent's index; items with no entry are top-level. Any item that
	/// appears here as a value is drawn as expandable and cannot be selected.
	/// </summary>
	public Dictionary<int, int> ItemParents = new Dictionary<int, int>();

	/// <summary>
	/// Holds one scroll offset per nested depth; it is cleared each time the list opens.
	/// </summary>
	protected List<Vector2> ScrollPositions = new List<Vector2>();
	protected int currentHover = -1;
	/// <summary>
	/// DrawGUI sets this to true, and DrawList clears it while the mouse is over any list. If it is
	/// still true afterwards, the hover timer is dropped.
	/// </summary>
	protected bool resetHover = true;
    public float MaxHeight = 300f;
	/// <summary>
	/// The button rectangle with its corner in screen coordinates, used to anchor the list directly
	/// below the button.
	/// </summary>
	protected Rect LastRect;
	/// <summary>
	/// 0 means normal. A positive value is a frame number whose mouse-up must not close the list.
	/// -1 means a press landed on the list or button, so the next mouse-up is ignored.
	/// </summary>
	protected int IgnoreMouseUp = 0;
	public Vector2 Offset = Vector2.zero;
	/// <summary>
	/// Runs from 0 to 1 and scales the list height; opening takes 0.5 s and closing 0.25 s.
	/// </summary>
	protected Interpolator Opening;
	protected bool closing;

	public OnSelectDelegate OnSelect;

	/// <summary>
	/// Seconds the mouse has rested on currentHover; after 1 s that item's path is expanded.
	/// </summary>
	protected float hover;

	public ComboBox() : base() {
		Opening = new Interpolator(Transition.CUBIC_EASEOUT);
		this.SetVisible(false);
		this.SetGUILayer(-20);
	}

	/// <summary>
	/// Returns the new item's index. For example, AddItem(a) returns 0, then AddItem(b, 0) returns
	/// 1 and records ItemParents {1: 0}.
	/// </summary>
	public int AddItem(GUIContent content, int parent = -1) {
		if (Items == null)
			Items = new List<GUIContent>();

		if (parent > -1)
			ItemParents.Add(Items.Count, parent);

		Items.Add(content);

		return Items.Count - 1;
	}

	public Rect Show(Rect r) {
		if (Items == null)
			Items = new List<GUIContent>();

		// A single blank item ensures that index 0 is valid for the selected item.
		if (Items.Count == 0)
			Items.Add(new GUIContent(string.Empty));

		if (ComboBoxStyle == null)
			ComboBoxStyle = GUI.skin.GetStyle("ComboBox");

		if (ComboBoxActiveStyle == null)
			ComboBoxActiveStyle = GUI.skin.GetStyle("ComboBoxActive");

		if (ItemStyle == null)
			ItemStyle = GUI.skin.GetStyle("ComboBoxItem");

		if (ItemSelectedStyle == null)
			ItemSelectedStyle = GUI.skin.GetStyle("ComboBoxItemActive");

		if (LastItemStyle == null)
			LastItemStyle = GUI.skin.GetStyle("ComboBoxLastItem");

		if (LastItemSelectedStyle == null)
			LastItemSelectedStyle = GUI.skin.GetStyle("ComboBoxLastItemActive");

		if (ExpandableItemStyle == null)
			ExpandableItemStyle = GUI.skin.GetStyle("ComboBoxExpandableItem");

		if (ExpandableItemSelectedStyle == null)
			ExpandableItemSelectedStyle = GUI.skin.GetStyle("ComboBoxExpandableItemActive");

		if (ExpandableLastItemStyle == null)
			ExpandableLastItemStyle = GUI.skin.GetStyle("ComboBoxExpandableLastItem");

		if (ExpandableLastItemSelectedStyle == null)
			ExpandableLastItemSelectedStyle = GUI.skin.GetStyle("ComboBoxExpandableLastItemActive");

		if (ListVerticalScrollbarStyle == null)
			ListVerticalScrollbarStyle = GUI.skin.GetStyle("ListVerticalScrollbar");

		if (RectStyle == null)
			RectStyle = GUI.skin.GetStyle("ComboBoxRect");

		if (InvisibleStyle == null)
			InvisibleStyle = GUI.skin.GetStyle("Invisible");

		if (ComboBoxShadowStyle == null)
			ComboBoxShadowStyle = GUI.skin.GetStyle("ComboBoxShadow");

		// The button height comes from the selected item's content, so the returned r may be
		// shorter or taller than the one passed in.
		Vector2 size = ComboBoxStyle.CalcSize(Items[SelectedItem]);
		r.height = size.y;
		GUIContent shownContent = new GUIContent(Items[SelectedItem]);
		// A text beginning with '#' is treated as a key, and Configuration.GetLang is called with
		// the rest of the text.
		if (shownContent.text.StartsWith("#"))
			shownContent.text = Configuration.GetLang(shownContent.text.Substring(1));
		if (GUI.Button(r, shownContent, IsVisible() ? ComboBoxActiveStyle : ComboBoxStyle)) {
			// A click while hidden or closing reopens the list; otherwise the click starts closing
			// it.
			if (!IsVisible() || closing) {
				SetVisible(true);
				ScrollPositions = new List<Vector2>();
				Opening.To(0, 1, 0.5f);
				closing = false;
			} else {
				Opening.To(1, 0, 0.25f);
				closing = true;
				Expanded = string.Empty;
				currentHover = -1;
			}
			// Marks this frame so that DrawGUI's mouse-up check in the same frame does not close
			// the list again.
			IgnoreMouseUp = Time.frameCount;
		}
		LastRect = r;
		// Maps the corner through GUI.matrix and Offset, rounded up, so that DrawList, called
		// later from DrawGUI, lines up with the button.
		Vector3 p = GUI.matrix.MultiplyPoint3x4(new Vector3(LastRect.x + Offset.x, LastRect.y + Offset.y));
		LastRect.x = Mathf.CeilToInt(p.x);
		LastRect.y = Mathf.CeilToInt(p.y);

		return r;
	}

	/// <summary>
	/// Draws the children of parent (-1 means top-level) at StartPos, using ScrollPositions[depth]
	/// for scrolling. It recurses once for the expanded child.
	/// </summary>
	public void DrawList(Vector2 StartPos, int parent = -1, int depth = 0) {
		while (ScrollPositions.Count < depth + 1)
			ScrollPositions.Add(Vector2.zero);

		Dictionary<int, GUIContent> items = new Dictionary<int, GUIContent>();
		for (int i = 0; i < Items.Count; i++) {
			if (ItemParents.ContainsKey(i)) {
				if(ItemParents[i] == parent) items.Add(i, Items[i]);
			} else {
				if(parent == -1) items.Add(i, Items[i]);
			}
		}

		Vector2 mousePos = Input.mousePosition;
		// Mouse input has its origin at the bottom-left, so y is flipped using the camera's pixel
		// height and then mapped through the inverse GUI matrix.
		mousePos.y = Camera.main.pixelHeight - mousePos.y;
		mousePos = GUI.matrix.inverse.MultiplyPoint3x4(mousePos);

		// Every row gets the height of a sample string. For example, 10 items at 20 px give
		// maxHeight 200, below MaxHeight 300, so no scrollbar appears.
		Vector2 itemSize = ItemStyle.CalcSize(new GUIContent("aaa"));

		float maxHeight = items.Count * itemSize.y;
		float height = MaxHeight;

		string[] ExpandedSteps = Expanded.Split(new[] { '.' });

		List<int> ParentsInside = new List<int>();
		float width = LastRect.width;
		float maxWidth = 0f;
		foreach (int id in items.Keys) {
			Vector2 size = ItemStyle.CalcSize(items[id]);
			if(size.x > maxWidth) maxWidth = size.x;
			if (ItemParents.ContainsValue(id))
				ParentsInside.Add(id);
		}
		if(MinWidth > 0) width = (MinWidth > maxWidth ? MinWidth : maxWidth);

		// r is the animated rectangle and rHidden the fully open one. With a camera height of 800
		// and StartPos.y of 600, the 300 px list would pass 790, so height is clipped to 190.
		Rect r = new Rect(StartPos.x, StartPos.y, width, (height < maxHeight ? height : maxHeight) * Opening.value);
		Rect rHidden = new Rect(StartPos.x, StartPos.y, width, height < maxHeight ? height : maxHeight);
		if (rHidden.height + StartPos.y > Camera.main.pixelHeight - 10) {
			height = Camera.main.pixelHeight - 10 - StartPos.y;
			r = new Rect(StartPos.x, StartPos.y, width, (height < maxHeight ? height : maxHeight) * Opening.value);
		}
		if (r.Contains(mousePos) || LastRect.Contains(mousePos)) {
			if (Input.GetMouseButtonDown(0))
				IgnoreMouseUp = -1;
		}

		bool hasScroll = maxHeight > height;

		if (IgnoreMouseUp > 0 && Time.frameCount > IgnoreMouseUp) IgnoreMouseUp = 0;

		// Without scrolling, the last item's bottom overflow is added so that its border is not
		// cut off.
		if (!hasScroll) {
			maxHeight += LastItemStyle.overflow.bottom;
			r.height = maxHeight * Opening.value;
		}


		float scrollWidth = 0f;
		// When the level contains expandable items, the scrollbar goes on the left and the rows
		// shift right. Otherwise it goes on the right: outside the list when MinWidth is set, or
		// inside with a narrower rectangle when it is not.
		if (hasScroll) {
			GUI.Box(new Rect(r.x, r.y, r.width, r.height), string.Empty, RectStyle);
			scrollWidth = GUI.skin.verticalScrollbar.fixedWidth;
			if (ParentsInside.Count > 0)
			{
				GUI.Box(new Rect(r.x, r.y + r.height, r.width + scrollWidth, 5), string.Empty, ComboBoxShadowStyle);
				if (!Opening.running || r.height >= 2)
                    ScrollPositions[depth] = new Vector2(ScrollPositions[depth].x, GUI.VerticalScrollbar(new Rect(StartPos.x, StartPos.y, scrollWidth, r.height), ScrollPositions[depth].y, r.height, 0, maxHeight, ListVerticalScrollbarStyle)); 
				r.x += scrollWidth;
			}
			else {
				GUI.Box(new Rect(r.x, r.y + r.height, r.width, 5), string.Empty, ComboBoxShadowStyle);
				if (!Opening.running || r.height >= 2)
				{
					if(MinWidth > 0)
                        ScrollPositions[depth] = new Vector2(ScrollPositions[depth].x, GUI.VerticalScrollbar(new Rect(StartPos.x + width, StartPos.y, scrollWidth, r.height), ScrollPositions[depth].y, r.height, 0, maxHeight, ListVerticalScrollbarStyle));
					else
					{
						ScrollPositions[depth] = new Vector2(ScrollPositions[depth].x, GUI.VerticalScrollbar(new Rect(StartPos.x + width - scrollWidth, StartPos.y, scrollWidth, r.height), ScrollPositions[depth].y, r.height, 0, maxHeight, ListVerticalScrollbarStyle));
						r.width -= scrollWidth;
					}
				}
			}
		}

		Vector2 nextListStart = Vector2.zero;
		int nextParentId = -1;

		// The view's own scrollbars use the invisible style, and the offset is driven by the
		// explicit VerticalScrollbar drawn above.
		ScrollPositions[depth] = GUI.BeginScrollView(r, ScrollPositions[depth], new Rect(0, 0, 1, maxHeight), InvisibleStyle, InvisibleStyle);

		int row = 0;
		foreach (KeyValuePair<int, GUIContent> pair in items) {
			int key = pair.Key;
			GUIContent content = new GUIContent(pair.Value.text);
			if (pair.Value.image != null) content.image = pair.Value.image;
			string txt = items[key].text;
			if (txt.StartsWith("#")) txt = Configuration.GetLang(txt.Substring(1));
			content.text = txt;
			GUIStyle style = ItemStyle;

			// The "Last" styles apply only to the final row, and only when the list does not
			// scroll.
			if (ParentsInside.Contains(key)) {
				if (SelectedItem == key || ExpandedSteps.Contains(key + string.Empty)) {
					if (!hasScroll && row == items.Count - 1)
						style = ExpandableLastItemSelectedStyle;
					else
						style = ExpandableItemSelectedStyle;
				} else if (!hasScroll && row == items.Count - 1)
					style = ExpandableLastItemStyle;
				else
					style = ExpandableItemStyle;
			} else if (SelectedItem == key) {
				if (!hasScroll && row == items.Count - 1)
					style = LastItemSelectedStyle;
				else
					style = ItemSelectedStyle;
			} else if (!hasScroll && row == items.Count - 1)
				style = LastItemStyle;
			else
				style = ItemStyle;

			// Builds the full path by walking up the parents. Item 7 under top-level item 3 gives
			// "3.7".
			int ancestor = key;
			string path = ancestor + string.Empty;
			while (true) {
				if (!ItemParents.ContainsKey(ancestor)) break;
				ancestor = ItemParents[ancestor];
				path = ancestor + "." + path;
			}

			Rect itemRect = new Rect(0, (row) * itemSize.y, width, itemSize.y);
			// While closing, clicks are ignored. A leaf click selects the item, closes the list
			// and calls OnSelect; a parent click expands its path. The event is consumed either
			// way.
			if (GUI.Button(itemRect, content, style) && !closing) {
				if (!ParentsInside.Contains(key)) {
					closing = true;
					Opening.To(1, 0, 0.25f);
					SelectedItem = key;
					Expanded = string.Empty;
					currentHover = -1;
					if (OnSelect != null) OnSelect(key);
				} else {
					Expanded = path;
				}
				Event.current.Use();
			}

			// The hover test needs the row in screen space, so the scroll offset is subtracted and
			// the list origin added.
			Rect paintRect = itemRect;
			paintRect.y -= ScrollPositions[depth].y;
			paintRect.x += r.x;
			paintRect.y += r.y;
			if (!ExpandedSteps.Contains(key + string.Empty)) {
				if (paintRect.Contains(mousePos)) {
					// The timer restarts whenever the hovered item changes, so only one continuous
					// second on the same item expands it.
					if (currentHover != key)
						hover = 0f;
					hover += Time.deltaTime;
					currentHover = key;
					if (hover > 1f) {
						Expanded = path;
						currentHover = -1;
					}
				}
			}

			if (ExpandedSteps.Contains(key + string.Empty)) {
				nextParentId = key;
				// The child list starts at this level's right edge, level with the expanded row,
				// after scrolling is applied.
				nextListStart = new Vector2(r.x + r.width, r.y - ScrollPositions[depth].y + (row) * itemSize.y);
			}

			row++;
		}


		GUI.EndScrollView();

		// Recursion happens only while the expanded row lies within the visible part of the list.
		if (nextParentId > -1 && nextListStart.y < r.y + r.height - itemSize.y / 2 && nextListStart.y >= r.y) {
			 DrawList(nextListStart, nextParentId, depth + 1);
		}

		if (r.Contains(mousePos)) {
			resetHover = false;
			// Moves the event's mouse position away so that controls drawn later in this event do
			// not react under the list.
			Event.current.mousePosition = Vector2.zero;
		}
	}

	public override void DrawGUI() {
		base.DrawGUI();

		resetHover = true;

		// The list is hidden only once the close animation has reached exactly 0.
		if (closing && Opening.value == 0f)
			SetVisible(false);

		if (Input.GetMouseButtonUp(0)) {
			if (IgnoreMouseUp == -1)
				IgnoreMouseUp = Time.frameCount;
			// A release that was not marked for ignoring closes the list and collapses any open
			// submenus.
			if (IgnoreMouseUp != Time.frameCount && !closing) {
				Opening.To(1, 0, 0.25f);
				closing = true;
				Expanded = string.Empty;
				currentHover = -1;
			}
		}

		DrawList(new Vector2(LastRect.x, LastRect.y + LastRect.height));

		if (resetHover) {
			currentHover = -1;
		}
	}
}
