/*
 * Lists the buildings of the loaded savegame and edits the chosen one in place. Start builds a
 * building-ID-to-texture map and fills the ComboBox with category headers and their buildings,
 * recording each building's combo item in BuildingSelectionIDs. On each pass, DrawGUI draws a
 * scrollable list on the left. Clicking a row stores it in SelectedBuilding, which the details
 * pane on the right then edits through the type selector, the transform fields and, for log and
 * stick holders, a count field. Removal goes through a confirmation window that calls
 * ConfirmRemove, and Reset drops the selection.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using SavegameEditor;

public class SavegameBuildingsPanel : SubPanel {
    protected ComboBox BuildingSelect;

    protected Savegame.Building SelectedBuilding;

    /// <summary>
    /// Maps a building ID from Constants.Buildings to the index the ComboBox returned when that
    /// building's item was added; SelectionChange reads it in reverse to turn a chosen item back
    /// into an ID.
    /// </summary>
    protected Dictionary<int, int> BuildingSelectionIDs = new Dictionary<int, int>();

    public Texture[] BuildingTextures;
    /// <summary>
    /// Built in Start from BuildingTextures: a texture is filed under the ID whose building name
    /// equals the texture's name, so an ID with no such texture has no entry here and its lookup in
    /// DrawGUI throws into the catch there.
    /// </summary>
    protected Dictionary<int, Texture> _BuildingTextures;

    protected Vector2 ScrollPosition = Vector2.zero;
    /// <summary>
    /// Scroll offset of the details pane, kept apart from the list's ScrollPosition.
    /// </summary>
    protected Vector2 ScrollPosition2 = Vector2.zero;

    /// <summary>
    /// Name of the control that had keyboard focus on the previous pass; comparing it with the
    /// current name tells the fields that focus has moved.
    /// </summary>
    protected string lastFocus = string.Empty;

    public SavegameBuildingsPanel() : base() {}

    /// <summary>
    /// Sets up the texture map, BuildingSelect and BuildingSelectionIDs, which DrawGUI and
    /// SelectionChange read.
    /// </summary>
    void Start() {
        _BuildingTextures = new Dictionary<int, Texture>();
        foreach(KeyValuePair<int, string> pair in Constants.Buildings) {
            for(int i = 0; i < BuildingTextures.Length; i++) {
                // Matching is by exact, case-sensitive string equality of texture name and
                // building name.
                if(pair.Value == BuildingTextures[i].name) {
                    _BuildingTextures.Add(pair.Key, BuildingTextures[i]);
                }
            }
        }
        
        BuildingSelect = new ComboBox();
        BuildingSelect.OnSelect += SelectionChange;
        BuildingSelect.MinWidth = 100.0f;

        foreach(KeyValuePair<int, string> catpair in Constants.BuildingCategoryNames) {
            // A category header goes in with parent -1, and its returned index becomes the parent
            // of each building item added beneath it.
            int categoryItem = BuildingSelect.AddItem(new GUIContent("#buildingCategory." + catpair.Value), -1);

            foreach(int buildingId in Constants.BuildingCategories[catpair.Key]) { 
                int id = BuildingSelect.AddItem(new GUIContent("#building." + Constants.Buildings[buildingId]), categoryItem);
                // Dictionary.Add throws on a repeated key, so each building ID may appear under
                // only one category.
                BuildingSelectionIDs.Add(buildingId, id);
            }
        }
    }

    /// <summary>
    /// Linear search of BuildingSelectionIDs for the chosen item index; the first match's building
    /// ID is written into the selected building, changing its type in the savegame data. A category
    /// header's index matches no entry and leaves the building unchanged.
    /// </summary>
    public void SelectionChange(int selection) {
        foreach(KeyValuePair<int, int> pair in BuildingSelectionIDs) {
            if(pair.Value == selection) {
                SelectedBuilding.BuildingID = pair.Key;
                break;
            }
        }
    }

    public override void DrawGUI() {
        base.DrawGUI();

        Savegame currentSavegame = SavegamePlane.CurrentSavegame;

        try {
            if(currentSavegame != null && currentSavegame.isLoaded) {
                float rowHeight = 50;
                float width = 200;

                // List content height is one 50 px row per building, e.g. 12 buildings give 600
                // px; a content width of 1 keeps the view from scrolling sideways.
                float maxheight = currentSavegame.Buildings.Count * rowHeight;

                Rect listRect = new Rect(Pos.x, Pos.y, width, Size.y - 1);
                // The details pane starts 10 px right of the 200 px list and takes the rest of the
                // panel width.
                Rect detailsRect = new Rect(Pos.x + width + 10, Pos.y,  Size.x - width - 10, Size.y);

                // Each background box is one pixel larger on every side than the area it frames,
                // with the list's box reaching a little further at the bottom.
                Rect listBackground = new Rect(listRect.x - 1, listRect.y - 1, listRect.width + 2, listRect.height + 4);
                Rect detailsBackground = new Rect(detailsRect.x - 1, detailsRect.y - 1, detailsRect.width + 2, detailsRect.height + 2);

                GUI.Box(listBackground, "", GUI.skin.GetStyle("InnerArea"));

                ScrollPosition = GUI.BeginScrollView(listRect, ScrollPosition,
                    new Rect(0, 0, 1, maxheight));

                for(int i = 0; i < currentSavegame.Buildings.Count; i++) {
                    // The row style gets the "On" suffix for the selected building, compared by
                    // reference.
                    if(GUI.Button(new Rect(0, i * rowHeight, width, rowHeight), "",
                        GUI.skin.GetStyle("listItem" + (SelectedBuilding == currentSavegame.Buildings[i] ? "On" : "")))) {

                        // Clears keyboard focus from any edit field before the selection switches
                        // to another building.
                        GUI.FocusControl("NoFocus");
                        SelectedBuilding = currentSavegame.Buildings[i];
                        // Syncs the ComboBox to the clicked building's type; an ID missing from
                        // BuildingSelectionIDs throws here.
                        BuildingSelect.SelectedItem = BuildingSelectionIDs[SelectedBuilding.BuildingID];
                    }
                    
                    GUI.Label(new Rect(10, i * rowHeight + 4, width - 20, 20), Configuration.GetLang("building." + Constants.Buildings[currentSavegame.Buildings[i].BuildingID]),
                        GUI.skin.GetStyle((SelectedBuilding == currentSavegame.Buildings[i] ? "White" : "") + "BoldLabel"));
                    // Coordinates are cast to int, so they are truncated toward zero, e.g. -3.7
                    // shows as -3.
                    GUI.Label(new Rect(10, i * rowHeight + 28, width - 20, 20), "{x:" + (int)currentSavegame.Buildings[i].Transform.Position.x +
                        "; y:" + (int)currentSavegame.Buildings[i].Transform.Position.y + "; z:" + (int)currentSavegame.Buildings[i].Transform.Position.z + "}",
                        GUI.skin.GetStyle((SelectedBuilding == currentSavegame.Buildings[i] ? "White" : "") + "SmallLabel"));
                }

                GUI.EndScrollView();

                // Details content is a fixed 300 × 100, so this view scrolls only when the pane is
                // smaller than that.
                ScrollPosition2 = GUI.BeginScrollView(detailsRect, ScrollPosition2,
                    new Rect(0, 0, 300, 100));

                if(SelectedBuilding != null) {
                    GUIStyle labelStyle = GUI.skin.GetStyle("InputLabel");

                    // Gives the ComboBox the pane's screen origin, while Show below receives a
                    // rectangle measured inside the scroll view.
                    BuildingSelect.Offset = new Vector2(detailsRect.x + 1, detailsRect.y);
                    Texture BuildingImage = _BuildingTextures[SelectedBuilding.BuildingID];
                    // The image is right-aligned with a 10 px margin; the shadow box is drawn
                    // first so the texture sits on top of it.
                    GUI.Box(new Rect(detailsRect.width - BuildingImage.width - 10, 0, BuildingImage.width, BuildingImage.height), "", GUI.skin.GetStyle("shadow"));
                    GUI.DrawTexture(new Rect(detailsRect.width - BuildingImage.width - 10, 0, BuildingImage.width, BuildingImage.height), _BuildingTextures[SelectedBuilding.BuildingID]);

                    
                    GUIContent buildingnameContent = new GUIContent(Configuration.GetLang("building." + Constants.Buildings[SelectedBuilding.BuildingID]));
                    
                    // Width left for the type selector: pane width minus two 10 px margins, the
                    // image, and 10 px before it. For a 600 px pane and a 200 px image that is
                    // 370.
                    float bwidth = detailsRect.width - 10 - 10 - BuildingImage.width - 10;
                    
                    // Height the translated name needs in the ComboBox style at that width, so a
                    // name that wraps makes the selector taller.
                    float bheight = GUI.skin.GetStyle("ComboBox").CalcHeight(buildingnameContent, bwidth);
                    


                    Rect BuildingSelectPosition = new Rect(10, 0, bwidth - 10, bheight);
                    BuildingSelect.Show(BuildingSelectPosition);

                    Rect deleteSelectPosition = new Rect(bwidth - 30, 10 + (bheight / 2) - 16, 32, 32);

                    Vector2 mousePosition = Input.mousePosition;
                    mousePosition.y = Camera.main.pixelHeight-mousePosition.y;
                    Vector2 omousePos = mousePosition-new Vector2(detailsRect.x, detailsRect.y);

                    GUIContent removeLabelContent = new GUIContent(" " + Configuration.GetLang("savegameEditor.button.removeBuilding"), SavegameEditor.SavegameEditor.Instance.Icon_Delete);
                    float pwidth = GUI.skin.button.CalcSize(removeLabelContent).x;

                    // The remove button sits right-aligned 10 px below the image, sized to fit its
                    // icon and text.
                    if(GUI.Button(new Rect(detailsRect.width - pwidth - 10, BuildingImage.height + 10, pwidth, 40),
                        removeLabelContent)) {

                        GUI.FocusControl("NoFocus");

                        // Deletion waits for the window's confirmation, which calls ConfirmRemove
                        // with the building named in the window selected again.
                        Savegame.Building building = SelectedBuilding;
                        RemoveBuildingWindow removeWindow = new RemoveBuildingWindow(
                            Constants.Buildings[SelectedBuilding.BuildingID],
                            () => { SelectedBuilding = building; ConfirmRemove(); });

                        removeWindow.Show();
                    }

                    string categoryname = Configuration.GetLang("savegameEditor.label.category") +
                        " " + Configuration.GetLang("buildingCategory." + Constants.BuildingCategoryNames[SelectedBuilding.CategoryID]);

                    GUI.Label(new Rect(15, bheight + 5, bwidth, 20), new GUIContent(categoryname), GUI.skin.GetStyle("SmallLabel"));

                    float step = 12;
                    // Fields normally start 29 px below the type selector; when the selector is
                    // narrower than 400 px they are pushed down to image height + 60 so they clear
                    // the image.
                    float px = bheight + 4 + 25;
                    int fieldIndex = 0;
                    string currentFocus = GUI.GetNameOfFocusedControl();
                    bool hasFocusChanged = false;
                    if(currentFocus != lastFocus) {
                        hasFocusChanged = true;
                    }
                    if(step > 12) {
                        step = 12;
                    }
                    if(bwidth < 400 && px < BuildingImage.height + 60) {
                        px = BuildingImage.height + 60;
                    }

                    // Trace: bwidth 370 moves px to image height + 60, so the next test fails and
                    // the fields span the pane up to 10 px from its right edge. With bwidth 400 or
                    // more and a short name, px stays above that mark and xx stays at bwidth,
                    // keeping the fields left of the image.
                    float xx = detailsRect.width - 10;
                    if(px < BuildingImage.height + 60) {
                        xx = bwidth;
                    }

                    float textWidth = 100;

                    string[] labels = {
                        Configuration.GetLang("savegameEditor.label.transformPosition"),
                        Configuration.GetLang("savegameEditor.label.transformRotation"),
                        Configuration.GetLang("savegameEditor.label.transformScale"),
                    };

                    // Holders get a fourth label so the width loop below also fits the count
                    // label.
                    if(SelectedBuilding.BuildingID == Constants.LOG_HOLDER) {
                        labels = new string[] {
                            Configuration.GetLang("savegameEditor.label.transformPosition"),
                            Configuration.GetLang("savegameEditor.label.transformRotation"),
                            Configuration.GetLang("savegameEditor.label.transformScale"),
                            Configuration.GetLang("savegameEditor.label.logCount"),
                        };
                    }

                    if(SelectedBuilding.BuildingID == Constants.STICK_HOLDER) {
                        labels = new string[] {
                            Configuration.GetLang("savegameEditor.label.transformPosition"),
                            Configuration.GetLang("savegameEditor.label.transformRotation"),
                            Configuration.GetLang("savegameEditor.label.transformScale"),
                            Configuration.GetLang("savegameEditor.label.stickCount"),
                        };
                    }

                    // The label column is the widest translated label plus 5 px, but never under
                    // 100 px.
                    for(int i = 0; i < labels.Length; i++) {
                        float w = labelStyle.CalcSize(new GUIContent(labels[i])).x + 5;
                        if(w > textWidth) {
                            textWidth = w;
                        }
                    }
                    
                    // The three-field bar is at most 300 px wide and split into thirds, and each
                    // field is its third minus 30 px for the 20 px axis label and a gap. E.g. xx
                    // 590 and textWidth 100 give 480, capped to 300, so each third is 100 and each
                    // field 70.
                    float textBarWidth = xx - textWidth - 10;
                    if(textBarWidth > 300) {
                        textBarWidth = 300;
                    }

                    float textBarItemWidth = (textBarWidth / 3);
                    float textBarMaxSizeItem = textBarItemWidth - 30;

                    //Transform Position
                    GUI.Label(new Rect(step, px, textWidth, 30), Configuration.GetLang("savegameEditor.label.transformPosition"), labelStyle);
                    GUI.Label(new Rect(step + textWidth + 10, px, 20, 30), "X:", labelStyle);
                    GUI.Label(new Rect(step + textWidth + 10 + textBarItemWidth, px, 20, 30), "Y:", labelStyle);
                    GUI.Label(new Rect(step + textWidth + 10 + (textBarItemWidth * 2), px, 20, 30), "Z:", labelStyle);

                    Rect textBarPosX = new Rect(step + textWidth + 10 + 20, px, textBarMaxSizeItem, 30);
                    Rect textBarPosX2 = new Rect(step + textWidth + (textBarItemWidth) + 10 + 20, px, textBarMaxSizeItem, 30);
                    Rect textBarPosX3 = new Rect(step + textWidth + (textBarItemWidth * 2) + 10 + 20, px, textBarMaxSizeItem, 30);

                    // Controls are named "field0", "field1", … in draw order, so comparing with
                    // currentFocus identifies the focused field. fieldIndex must advance after every named
                    // control, including the read-only rotation fields, or later fields change
                    // names between frames.
                    GUI.SetNextControlName("field" + fieldIndex); 
                    // The position component is passed by ref so FloatTextField writes the edited
                    // number straight into the building's transform, along with whether focus
                    // moved this pass and whether this field holds it.
                    FloatTextField(textBarPosX, ref SelectedBuilding.Transform.Position.x, hasFocusChanged, (currentFocus == "field" + fieldIndex)); fieldIndex++;
                    GUI.SetNextControlName("field" + fieldIndex); 
                    FloatTextField(textBarPosX2, ref SelectedBuilding.Transform.Position.y, hasFocusChanged, (currentFocus == "field" + fieldIndex)); fieldIndex++;
                    GUI.SetNextControlName("field" + fieldIndex); 
                    FloatTextField(textBarPosX3, ref SelectedBuilding.Transform.Position.z, hasFocusChanged, (currentFocus == "field" + fieldIndex)); fieldIndex++;

                    px += 35;

                    //Transform Rotation
                    GUI.Label(new Rect(step, px, textWidth, 30), Configuration.GetLang("savegameEditor.label.transformRotation"), labelStyle);
                    GUI.Label(new Rect(step + textWidth + 10, px, 20, 30), "X:", labelStyle);
                    GUI.Label(new Rect(step + textWidth + 10 + textBarItemWidth, px, 20, 30), "Y:", labelStyle);
                    GUI.Label(new Rect(step + textWidth + 10 + (textBarItemWidth * 2), px, 20, 30), "Z:", labelStyle);

                    textBarPosX = new Rect(step + textWidth + 10 + 20, px, textBarMaxSizeItem, 30);
                    textBarPosX2 = new Rect(step + textWidth + (textBarItemWidth) + 10 + 20, px, textBarMaxSizeItem, 30);
                    textBarPosX3 = new Rect(step + textWidth + (textBarItemWidth * 2) + 10 + 20, px, textBarMaxSizeItem, 30);

                    // Rotation is shown only as the Euler angles of the stored rotation;
                    // GUILayer.GUIEnabled is off for these three fields and turned back on before
                    // the scale row.
                    GUILayer.GUIEnabled = false;
                    GUI.SetNextControlName("field" + fieldIndex); 
                    GUI.TextField(textBarPosX, "" +  SelectedBuilding.Transform.Rotation.eulerAngles.x); fieldIndex++;
                    GUI.SetNextControlName("field" + fieldIndex); 
                    GUI.TextField(textBarPosX2, "" + SelectedBuilding.Transform.Rotation.eulerAngles.y); fieldIndex++;
                    GUI.SetNextControlName("field" + fieldIndex); 
                    GUI.TextField(textBarPosX3, "" + SelectedBuilding.Transform.Rotation.eulerAngles.z); fieldIndex++;
                    GUILayer.GUIEnabled = true;

                    px += 35;

                    //Transform Scale
                    GUI.Label(new Rect(step, px, textWidth, 30), Configuration.GetLang("savegameEditor.label.transformScale"), labelStyle);
                    GUI.Label(new Rect(step + textWidth + 10, px, 20, 30), "X:", labelStyle);
                    GUI.Label(new Rect(step + textWidth + 10 + textBarItemWidth, px, 20, 30), "Y:", labelStyle);
                    GUI.Label(new Rect(step + textWidth + 10 + (textBarItemWidth * 2), px, 20, 30), "Z:", labelStyle);

                    textBarPosX = new Rect(step + textWidth + 10 + 20, px, textBarMaxSizeItem, 30);
                    textBarPosX2 = new Rect(step + textWidth + (textBarItemWidth) + 10 + 20, px, textBarMaxSizeItem, 30);
                    textBarPosX3 = new Rect(step + textWidth + (textBarItemWidth * 2) + 10 + 20, px, textBarMaxSizeItem, 30);

                    GUI.SetNextControlName("field" + fieldIndex); 
                    // Scale uses the same ref editing as position, continuing the field numbering
                    // after the rotation fields.
                    FloatTextField(textBarPosX, ref SelectedBuilding.Transform.Scale.x, hasFocusChanged, (currentFocus == "field" + fieldIndex)); fieldIndex++;
                    GUI.SetNextControlName("field" + fieldIndex); 
                    FloatTextField(textBarPosX2, ref SelectedBuilding.Transform.Scale.y, hasFocusChanged, (currentFocus == "field" + fieldIndex)); fieldIndex++;
                    GUI.SetNextControlName("field" + fieldIndex); 
                    FloatTextField(textBarPosX3, ref SelectedBuilding.Transform.Scale.z, hasFocusChanged, (currentFocus == "field" + fieldIndex)); fieldIndex++;

                    px += 35;

                    if(SelectedBuilding.BuildingID == Constants.LOG_HOLDER) {
                        GUI.Label(new Rect(step, px, textWidth, 30), Configuration.GetLang("savegameEditor.label.logCount"), labelStyle);
                        GUI.SetNextControlName("field" + fieldIndex); 
                        // The count is passed as its DataValue object rather than by ref, in a
                        // fixed 50 px field.
                        DataValueTextField(new Rect(step + textWidth + 10 + 20, px, 50, 30), SelectedBuilding.LogHolder.LogsCount, hasFocusChanged, (currentFocus == "field" + fieldIndex)); fieldIndex++;
                    }

                    if(SelectedBuilding.BuildingID == Constants.STICK_HOLDER) {
                        GUI.Label(new Rect(step, px, textWidth, 30), Configuration.GetLang("savegameEditor.label.stickCount"), labelStyle);
                        GUI.SetNextControlName("field" + fieldIndex); 
                        DataValueTextField(new Rect(step + textWidth + 10 + 20, px, 50, 30), SelectedBuilding.StickHolder.SticksCount, hasFocusChanged, (currentFocus == "field" + fieldIndex)); fieldIndex++;
                    }

                    // Stored only while a building is selected, so hasFocusChanged compares
                    // against the last pass that drew these fields.
                    lastFocus = currentFocus;
                }

                GUI.EndScrollView();

            }

        } catch(Exception e) { Debug.Log(e.ToString()); }
    }

    /// <summary>
    /// Called from the confirmation window's callback once SelectedBuilding has been set again.
    /// Remove runs on the building before it leaves Buildings, and clearing the selection hides the
    /// details pane. A null selection throws and is logged by the catch.
    /// </summary>
    public void ConfirmRemove() {
        Savegame currentSavegame = SavegamePlane.CurrentSavegame;
        try {
            if(currentSavegame != null && currentSavegame.isLoaded) {
                SelectedBuilding.Remove();
                currentSavegame.Buildings.Remove(SelectedBuilding);

                SelectedBuilding = null;
            }
        } catch(Exception e) { Debug.Log(e.ToString()); }
    }

    /// <summary>
    /// Clears only the selection; scroll positions and the ComboBox keep their state.
    /// </summary>
    public override void Reset() {
        SelectedBuilding = null;
    }
}
