/*
 * Draws an immediate-mode list box: items sit in a scrollable box, a per-item renderer reports
 * clicks, and the key of the selected item is returned. Scroll offsets persist across GUI passes
 * in a static map keyed by the caller's controlID and created on first use, so each list shown
 * needs its own ID. The shorter overloads all lead to the full one, supplying the default button
 * renderer and skin styles, or turning a plain list into index keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class ExGUI {
    public delegate bool _ListItemRenderer (int index, Rect ItemRect, GUIContent Content);

    protected static Dictionary<int, List<Vector2>> ScrollPositions;
    /// <summary>
    /// Set by List before each item so that ListItemRenderer, which gets no style parameter, draws
    /// the row as selected or not.
    /// </summary>
    protected static GUIStyle currentRendererStyle;

    public static void ClearControls () {
        ScrollPositions = new Dictionary<int, List<Vector2>> ();
    }

    public static void CheckControls () {
        if (ScrollPositions == null) {
            ClearControls ();
        }
    }

    public static bool ListItemRenderer (int index, Rect itemRect, GUIContent Content) {
        return GUI.Button (itemRect, Content, currentRendererStyle);
    }

    public static int List (int controlID, Rect Dimensions, Dictionary<int, GUIContent> Items, int selected, _ListItemRenderer Renderer, GUIStyle outer, GUIStyle element, GUIStyle elementActive) {
        CheckControls ();
        GUI.Box (Dimensions, string.Empty, outer);

        Rect ScrollView = new Rect (Dimensions.x + 2, Dimensions.y + 2, Dimensions.width - 4, Dimensions.height - 4);

        // Row height is measured once from a sample string, so every row gets the same height
        // whatever its content.
        Vector2 ItemSize = element.CalcSize (new GUIContent ("test"));

        if (!ScrollPositions.ContainsKey (controlID)) {
            ScrollPositions.Add (controlID, new List<Vector2> ());
        }
        // Only element 0 of this list is used, as the scroll offset.
        if (ScrollPositions[controlID].Count < 1) {
            ScrollPositions[controlID].Add (Vector2.zero);
        }
        float height = Items.Count * ItemSize.y;
        // The content is 1 wide and as tall as all rows together; for example, 12 rows of 22
        // pixels give 264.
        ScrollPositions[controlID][0] = GUI.BeginScrollView (ScrollView, ScrollPositions[controlID][0], new Rect (0, 0, 1, height));

        float XOffset = 0;
        // When the rows overflow the inner height, rows are narrowed by the scrollbar's fixed
        // width so they stay clear of it.
        if (height > Dimensions.height - 4) {
            //gets width of the vertical scrollbar
            XOffset = GUI.skin.verticalScrollbar.fixedWidth;
        }
        int row = 0;
        foreach (KeyValuePair<int, GUIContent> pair in Items) {
            if (selected == pair.Key) {
                currentRendererStyle = elementActive;
            } else {
                currentRendererStyle = element;
            }
            // A click changes the returned key, but the style already chosen for that row in this
            // pass stays. If several rows report true, the last one wins.
            if (Renderer (pair.Key, new Rect (0, row * ItemSize.y, Dimensions.width - 4 - XOffset, ItemSize.y), pair.Value)) {
                selected = pair.Key;
            }
            row++;
        }

        GUI.EndScrollView ();
        return selected;
    }

    public static int List (int controlID, Rect Dimensions, Dictionary<int, GUIContent> Items, int selected, GUIStyle outer, GUIStyle element, GUIStyle elementActive) {
        return List (controlID, Dimensions, Items, selected, ListItemRenderer, outer, element, elementActive);
    }

    public static int List (int controlID, Rect Dimensions, Dictionary<int, GUIContent> Items, int selected) {
        return List (controlID, Dimensions, Items, selected, GUI.skin.GetStyle("InlayBox"), GUI.skin.GetStyle("dropdownItem"), GUI.skin.GetStyle("dropdownItemActive"));
    }

    /// <summary>
    /// Entries are keyed by position, so selected and the return value are indices, and -1 matches
    /// no row.
    /// </summary>
    public static int List (int controlID, Rect Dimension, List<GUIContent> Items, int selected) {
        Dictionary<int, GUIContent> Newitems = new Dictionary<int, GUIContent>();
        for (int i = 0; i < Items.Count; i++) {
            Newitems.Add (i, Items[i]);
        }
        return List (controlID, Dimension, Newitems, selected);
    }
}
