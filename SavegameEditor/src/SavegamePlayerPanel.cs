/*
 * Edits the player's stats and world time in the loaded savegame as a column of sliders. DrawGUI
 * gathers eight DataValues from the StatsData, ItemsData, AtmosphereData and PrefsData tables into
 * one dictionary and draws a row for each entry. Each row has a slider, then a number field or,
 * for TimeOfDay, a clock label. TimeOfDay also draws the SunMeter texture behind its slider, and
 * SunRotation gets a reset button below its row.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using SavegameEditor;


public class SavegamePlayerPanel : SubPanel {
	public Texture SunMeter;

	protected string lastFocus = string.Empty;

	public SavegamePlayerPanel() : base() {}

	void Start() {}

	public override void DrawGUI() {
		base.DrawGUI();

		Savegame currentSavegame = SavegamePlane.CurrentSavegame;

		try {
			if(currentSavegame != null && currentSavegame.isLoaded) {
				float x = Pos.x;
				float y = Pos.y;
				float w = Size.x;

				// These translations only size the label column; the rows below take their labels
				// from the keys of values.
				string[] labels = {
					Configuration.GetLang("savegameEditor.label.health"),
					Configuration.GetLang("savegameEditor.label.stamina"),
					Configuration.GetLang("savegameEditor.label.energy"),
					Configuration.GetLang("savegameEditor.label.armor"),
					Configuration.GetLang("savegameEditor.label.batteryCharge"),
					Configuration.GetLang("savegameEditor.label.dayCounter"),
					Configuration.GetLang("savegameEditor.label.timeOfDay"),
					Configuration.GetLang("savegameEditor.label.logs"),
					Configuration.GetLang("savegameEditor.label.hasArm"),
					Configuration.GetLang("savegameEditor.label.hasFish"),
					Configuration.GetLang("savegameEditor.label.hasHead"),
					Configuration.GetLang("savegameEditor.label.hasLeg"),
					Configuration.GetLang("savegameEditor.label.hasLizardBody"),
					Configuration.GetLang("savegameEditor.label.hasRabbit"),
					Configuration.GetLang("savegameEditor.label.hasRabbitBody"),
					Configuration.GetLang("savegameEditor.label.hasRock"),
					Configuration.GetLang("savegameEditor.label.hasStick"),
					Configuration.GetLang("savegameEditor.label.rabbitIsAlive")
				};

				int fieldIndex = 0;
				
				string currentFocus = GUI.GetNameOfFocusedControl();
				bool hasFocusChanged = false;
				if(currentFocus != lastFocus) {
					hasFocusChanged = true;
				}

				float textWidth = 150;

				for(int i = 0; i < labels.Length; i++) {
					float tw = GUI.skin.label.CalcSize(new GUIContent(labels[i])).x + 5;
					
					if(tw > textWidth) {
						textWidth = tw;
					}
				}

                // The slider area is followed on the right by a column ResetWidth wide that holds
                // the number field or the clock.
                float textBarMaxSizeItem = w - (textWidth + 10);

                float ResetWidth = GUI.skin.button.CalcSize(new GUIContent(Configuration.GetLang("savegameEditor.button.resetToDefault"))).x;
                ResetWidth += 10;

                Dictionary<string, Savegame.DataValue> values = new Dictionary<string, Savegame.DataValue>();
				values.Add("Health", currentSavegame.StatsData["Health"]);
				values.Add("Energy", currentSavegame.StatsData["Energy"]);
				values.Add("Stamina", currentSavegame.StatsData["Stamina"]);
				values.Add("Fullness", currentSavegame.StatsData["Fullness"]);
				values.Add("Armor", currentSavegame.StatsData["Armor"]);
				values.Add("BatteryCharge", currentSavegame.ItemsData["BatteryCharge"]);
				values.Add("TimeOfDay", currentSavegame.AtmosphereData["TimeOfDay"]);
				values.Add("SunRotation", currentSavegame.PrefsData["SunRotation"]);

				GUIStyle labelStyle = GUI.skin.GetStyle("InputLabel");

				foreach(KeyValuePair<string, Savegame.DataValue> pair in values) {
					float thisTextBarHeight = 20;

					if(pair.Key == "TimeOfDay") {
						// Row height follows the texture's aspect ratio at the slider's width,
						// e.g. a 400 × 100 meter drawn 300 wide is 75 high.
						thisTextBarHeight = (textBarMaxSizeItem - ResetWidth) / SunMeter.width * SunMeter.height;
						GUI.DrawTexture(new Rect(x + textWidth + 10, y + 2, textBarMaxSizeItem - ResetWidth, thisTextBarHeight), SunMeter);
					}

					GUI.Label(new Rect(x, y, textWidth, 30), Configuration.GetLang("savegameEditor.label." + pair.Key), labelStyle);
					if(pair.Value.isFloat) {
						if(pair.Key == "TimeOfDay") {
							float val = pair.Value.FloatValue;
							// Values above 180 are shown as negatives so the slider can run from
							// -179.9 to 180; e.g. 270 becomes -90 and is stored back as 270 after
							// the slider.
							if(val > 180) {
								val = -360 + val;
							}

							val = GUI.HorizontalSlider(new Rect(x + textWidth + 10, y + 2, textBarMaxSizeItem - ResetWidth, thisTextBarHeight), val, -179.9f, 180,GUI.skin.GetStyle("invisible"), GUI.skin.GetStyle("SunThumb"));
							
							if(val < 0) {
								val = 360 + val;
							}

							pair.Value.FloatValue = val;
						} else {
							// The slider's maximum is the larger of the value and MaxFloatValue,
							// so drawing alone never pulls a stored value above the maximum back
							// down.
							pair.Value.FloatValue = GUI.HorizontalSlider(new Rect(x + textWidth + 10, y + 4, textBarMaxSizeItem - ResetWidth, 30), pair.Value.FloatValue, 0, pair.Value.FloatValue > pair.Value.MaxFloatValue ? pair.Value.FloatValue : pair.Value.MaxFloatValue);
						}

						if(pair.Key == "SunRotation") {
							if(GUI.Button(new Rect(x + textWidth + 10 + textBarMaxSizeItem - ResetWidth + 10, y + 35, ResetWidth - 10, 30),
								Configuration.GetLang("savegameEditor.button.resetToDefault"))) {
                            	pair.Value.FloatValue = 0.13f;
                        	}

							// The extra 55 px leaves room for the reset button drawn 35 px below
							// the row.
							thisTextBarHeight += 55;
						}
						
					}
					if(pair.Value.isInt) {
						// Int values follow the same maximum rule and are rounded to the nearest
						// whole number.
						pair.Value.IntValue = Mathf.RoundToInt(GUI.HorizontalSlider(new Rect(x + textWidth + 10, y + 4, textBarMaxSizeItem - ResetWidth, 30), pair.Value.IntValue, 0, pair.Value.IntValue > pair.Value.MaxValue ? pair.Value.IntValue : pair.Value.MaxValue));
					}
						
					GUI.SetNextControlName("field" + fieldIndex); 

					if(pair.Key == "TimeOfDay") {
						float speed = 4f;
						// Clock text: the value times 4 gives minutes, and the hours are shifted
						// by 12. E.g. 90 gives 360 minutes, so 6 h 0 min, shown as "18:00"; 0
						// shows as "12:00".
						float timeofday = (pair.Value.FloatValue * speed);
						int hours = Mathf.FloorToInt((timeofday) / 60.0f);
						int minutes = (int)((timeofday) - hours*60);

						string hrs = ((hours + 12) % 24) + "";
						string min = minutes + "";
						
						if(hrs.Length == 1) { hrs = "0" + hrs; }
						if(min.Length == 1) { min = "0" + min; }

						GUI.Label(new Rect(x + textWidth + 10 + (textBarMaxSizeItem - ResetWidth) + 10, y, ResetWidth, thisTextBarHeight), 
							hrs + ":" + min, GUI.skin.GetStyle("timeLabel"));

						thisTextBarHeight -= 5;
					} else {
						DataValueTextField(new Rect(x + textWidth + 10 + (textBarMaxSizeItem - ResetWidth) + 10, y, ResetWidth - 10, 30), pair.Value, hasFocusChanged, (currentFocus == "field" + fieldIndex));
					}
					
					// fieldIndex advances on every row, so each row's field keeps the same name
					// from pass to pass.
					fieldIndex++;
					
					// Rows are spaced by their own height plus 15 px, so the taller sun and
					// SunRotation rows push later rows down.
					y += thisTextBarHeight + 15;
				}
			}
		} catch(Exception e) { Debug.Log(e.ToString()); }
	}
}
