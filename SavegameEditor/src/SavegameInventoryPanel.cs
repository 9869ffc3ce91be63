/*
 * Shows the loaded savegame's inventory values as a filterable grid of editors. Each DrawGUI pass
 * walks Constants.ValueTabs and keeps the keys of checked tabs whose translated label contains the
 * search text. It then draws the category toggles with counters, the search box when there is
 * room, and a scrolling grid with a number field or toggle for each kept key. CheckedCategories
 * and searchString carry the filter from pass to pass, and Reset clears both.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using SavegameEditor;

public class SavegameInventoryPanel : SubPanel {
    /// <summary>
    /// One flag per entry of Constants.ValueTabs, matched by position in that dictionary's
    /// enumeration order.
    /// </summary>
    protected List<bool> CheckedCategories;

    protected Vector2 ScrollPosition = Vector2.zero;

    protected string lastFocus = string.Empty;

    protected string searchString = string.Empty;

    public SavegameInventoryPanel() : base() {}

    void Start() {}

    public override void DrawGUI() {
        base.DrawGUI();

        Savegame currentSavegame = SavegamePlane.CurrentSavegame;

        try {
            if(currentSavegame != null && currentSavegame.isLoaded) {
                List<string> tabs = new List<string>();

                List<string> ShowValues = new List<string>();
                
                if(CheckedCategories == null) { CheckedCategories = new List<bool>(); }
                // Grows the list to the tab count with new entries checked, so after Reset every
                // tab starts checked.
                while(CheckedCategories.Count < Constants.ValueTabs.Count) { CheckedCategories.Add(true); }

                int tabIndex = 0;
                foreach(KeyValuePair<string, List<string>> valuepair in Constants.ValueTabs) {
                    tabs.Add(valuepair.Key);
                    if(CheckedCategories[tabIndex]) {
                        foreach(string vp in valuepair.Value) {
                            // A key listed under several checked tabs is kept only once.
                            if(!ShowValues.Contains(vp)) {
                                // Case-insensitive substring match on the translated label; an
                                // empty search keeps every key of the tab.
                                if(searchString == string.Empty || Configuration.GetLang("savegameEditor.label." + vp).ToLower().Contains(searchString.ToLower())) {
                                    ShowValues.Add(vp);
                                }
                            }
                        }
                    }

                    tabIndex++;
                }



                GUIStyle labelStyle = GUI.skin.GetStyle("InputLabelWhite");

                if(ShowValues != null) {
                    float catWidth = 250;

                    GUIContent catLabelContent = new GUIContent(Configuration.GetLang("savegameEditor.inventory.categories"));
                    GUIContent search = new GUIContent(Configuration.GetLang("savegameEditor.inventory.search"));

                    Vector2 catLabelSize = GUI.skin.GetStyle("BoldLabel").CalcSize(catLabelContent);
                    Vector2 searchLabelSize = GUI.skin.GetStyle("BoldLabel").CalcSize(search);


                    if(catLabelSize.x > catWidth) { catWidth = catLabelSize.x; }
                    if(searchLabelSize.x > catWidth) { catWidth = searchLabelSize.x; }

                    // The column takes the widest of the heading, the search label and each toggle
                    // label plus 60 px for its counter box, and is never narrower than 250.
                    foreach(string tab in tabs) {
                        Vector2 catSize = GUI.skin.toggle.CalcSize(new GUIContent(Configuration.GetLang("savegameEditor.inventory.category." + tab)));
                        catSize.x += 60;
                        
                        if(catSize.x > catWidth) { catWidth = catSize.x; }
                    }
                    
                    if(catWidth < 250) { catWidth = 250; }

                    GUI.Label(new Rect(Pos.x, Pos.y, 200, 30), catLabelContent, GUI.skin.GetStyle("BoldLabel"));

                    float catYPos = Pos.y + catLabelSize.y + 5;
                    float catHeight = 50;

                    float extraHeight = 84;
                    const float extraMinHeight = 35;

                    // When the toggles would not fit above the 84 px kept for search, they share
                    // the remaining height. E.g. Size.y 600, a 25 px heading and 10 tabs give 25 +
                    // 500 > 516, so each row gets (600 − 25 − 84) / 10 ≈ 49.
                    if(catYPos - Pos.y + (tabs.Count * catHeight) > Size.y - extraHeight) {
                        catHeight = (Size.y - (catYPos - Pos.y) - extraHeight) / (tabs.Count);
                    }

                    // Below 35 px the search area is dropped, and the rows are then held at 35 px.
                    if(catHeight < extraMinHeight) {
                        extraHeight = 0;
                    }

                    if(catHeight < extraMinHeight) { catHeight = extraMinHeight; }
                    
                    tabIndex = 0;
                    foreach(string tab in tabs) {
                        CheckedCategories[tabIndex] = GUI.Toggle(new Rect(Pos.x, catYPos + (catHeight / 2) - 15, catWidth, (catHeight / 5) * 3),
                            CheckedCategories[tabIndex], Configuration.GetLang("savegameEditor.inventory.category." + tab));

                        // The counter shows the tab's total key count, not how many of them pass
                        // the search.
                        GUI.Box(new Rect(Pos.x + catWidth - 50, catYPos + (catHeight / 2) - 15, 50, (catHeight / 5) * 3),
                            Constants.ValueTabs[tab].Count + "", GUI.skin.GetStyle("Counter"));
                        
                        GUI.Box(new Rect(Pos.x, catYPos + catHeight - 1, catWidth, 3), "", GUI.skin.GetStyle("Line"));

                        catYPos += catHeight;

                        tabIndex++;
                    }



                    if(extraHeight > 0) {
                        catYPos += 15;
                        GUI.Label(new Rect(Pos.x, catYPos, catWidth, 30), search, GUI.skin.GetStyle("BoldLabel"));

                        catYPos += searchLabelSize.y + 10;
                        searchString = GUI.TextField(new Rect(Pos.x, catYPos, catWidth, 40), searchString);
                    }

                    // Leaves a 10 px gap between the category column and the form.
                    catWidth += 10;

                    float columnX = 20;
                    float rowY = 15;
                    float columnWidth = 270;
                    float rowHeight = 35;

                    float textWidth = 130;
                    float textBarMaxSizeItem = 50;

                    bool hasMinMax = false;

                    float formWidth = Size.x - catWidth - 20;

                    for(int i = 0; i < ShowValues.Count; i++) {
                        float w = labelStyle.CalcSize(new GUIContent(Configuration.GetLang("savegameEditor.label." + ShowValues[i]))).x + 5;
                        if(w > textWidth) {
                            textWidth = w;
                        }

                        // Every shown key must exist in InventoryData, or the indexer throws and
                        // the catch logs it.
                        Savegame.DataValue val = currentSavegame.InventoryData[ShowValues[i]];

                        if(val.useMinMax) { hasMinMax = true; }
                    }

                    // A column fits the label, the 50 px field and a 10 px gap, plus 80 px for the
                    // "(Max: …)" note when any shown value uses a maximum.
                    if(!hasMinMax) {
                        columnWidth = textWidth + textBarMaxSizeItem + 10;
                    } else {
                        columnWidth = textWidth + textBarMaxSizeItem + 10 + 80;
                    }

                    Rect formRect = new Rect(Pos.x + catWidth, Pos.y,
                        formWidth, Size.y);

                    // Content height is rows × 35 + 20, with rows = ceil(count / columns). For
                    // example, 25 values, a 700 px form and columnWidth 200 give 3 columns, 9 rows and 335
                    // px.
                    float MaxHeight = (Mathf.Ceil(((float)ShowValues.Count) / Mathf.Floor(formRect.width / columnWidth))) * rowHeight + 20;
                    GUI.Box(formRect, "", GUI.skin.GetStyle("InnerArea"));

                    ScrollPosition = GUI.BeginScrollView(formRect, ScrollPosition,
                        new Rect(0, 0, 1, MaxHeight + 10));


                    string currentFocus = GUI.GetNameOfFocusedControl();
                    bool hasFocusChanged = false;
                    // True only on the pass where focus moved, which the fields receive through
                    // hasFocusChanged.
                    if(currentFocus != lastFocus) {
                        hasFocusChanged = true;
                    }

                    for(int i = 0; i < ShowValues.Count; i++) {
						Savegame.DataValue val = currentSavegame.InventoryData[ShowValues[i]];

                        GUI.Label(new Rect(columnX, rowY, textWidth, 20), Configuration.GetLang("savegameEditor.label." + ShowValues[i]), labelStyle);
                        // Names follow the value's key, so a typed value stays with its item when a
                        // filter or the search changes.
                        GUI.SetNextControlName("field" + ShowValues[i]); 
                        // Only int and boolean values get an editor; any other value shows just
                        // its label.
                        if(val.isInt) {
                            DataValueTextField(new Rect(columnX + textWidth, rowY, textBarMaxSizeItem, 30), val, hasFocusChanged, (currentFocus == "field" + ShowValues[i]));
                        }
                        if(val.isBoolean) {
                            val.BoolValue = GUI.Toggle(new Rect(columnX + textWidth, rowY, textBarMaxSizeItem, 30), val.BoolValue, "");
                        }
                        if(hasMinMax && val.useMinMax) {
                            GUI.Label(new Rect(columnX + textWidth + textBarMaxSizeItem + 5, rowY, 80, 20), "(Max: " + val.MaxValue + ")", labelStyle);
                        }
                        
                        // Moves right while one more column still fits within the form width minus
                        // 10, otherwise wraps to the next 35 px row. E.g. width 700 and
                        // columnWidth 200 start columns at 20, 220 and 420, then wrap because 420
                        // + 400 ≥ 690.
                        if(columnX + columnWidth * 2 < formRect.width - 10) {
                            columnX += columnWidth;
                        } else {
                            columnX = 20;
                            rowY += rowHeight;
                        }
                    }

                    lastFocus = currentFocus;

                    GUI.EndScrollView();
                }

            }

        } catch(Exception e) { Debug.Log(e.ToString()); }
    }

    /// <summary>
    /// Clearing the list lets the next draw refill it with checked flags, and the search is
    /// emptied.
    /// </summary>
    public override void Reset() {
        CheckedCategories = new List<bool>();
        searchString = string.Empty;
    }
}
