/*
 * Draws a row of tabs, a TabBox beneath it and the selected sub panel inside that box, all tinted
 * by Opener's value as the GUI alpha. SetVisible(true) makes the plane visible at once and fades
 * it to full opacity. SetVisible(false) only starts the fade to 0, and DrawGUI clears visible once
 * Opener reaches 0 while closing. FadeOut and FadeIn move between half and full opacity without
 * touching visibility. CurrentSavegame is static, so every instance shares one savegame.
 */
using UnityEngine;

namespace SavegameEditor
{
    /// <summary>
    /// Right-hand side of the savegame editor: one tab per sub panel (player, inventory, buildings,
    /// settings), all showing CurrentSavegame. Fades like the ModAPI panel.
    /// </summary>
    public class SavegamePlane : BaseGUIElement
    {
        public static Savegame CurrentSavegame;

        public SubPanel[] SubPanels;
        /// <summary>
        /// selectedTab indexes SubPanels and starts at the first tab. Neither Reset nor SetVisible
        /// sets it back.
        /// </summary>
        protected int selectedTab = 0;
        protected Interpolator Opener = new Interpolator(Transition.CUBIC_EASEOUT);
        protected bool isClosing;

        public void Reset()
        {
            foreach (SubPanel panel in SubPanels)
                panel.Reset();
        }

        public void FadeOut()
        {
            Opener.To(0.5f, 0.5f);
        }

        public void FadeIn()
        {
            Opener.To(1f, 0.5f);
        }

        public override void SetVisible(bool v)
        {
            if (v)
            {
                isClosing = false;
                visible = true;
                Opener.To(1f, 0.5f);
            }
            else
            {
                isClosing = true;
                Opener.To(0f, 0.5f);
            }
        }

        public override void DrawGUI()
        {
            GUI.matrix = Matrix4x4.TRS(new Vector3(Pos.x, Pos.y), Quaternion.identity, DevKitWindow.GlobalScale);
            if (GUILayer.IgnoreMouse)
                Event.current.mousePosition = Vector3.zero;
            // This check runs before drawing, so the frame that reaches 0 still draws once, fully
            // transparent.
            if (Opener.value == 0f && isClosing)
                visible = false;
            GUI.color = new Color(1f, 1f, 1f, Opener.value);

            float x = 0f;
            float height = 40f;
            Rect selectedTabRect = new Rect();
            GUIStyle Tab = GUI.skin.GetStyle("Tab");
            GUIStyle TabSelected = GUI.skin.GetStyle("TabSelected");
            for (int i = 0; i < SubPanels.Length; i++)
            {
                GUIContent tabLabel = new GUIContent(Configuration.GetLang("savegameEditor.tab." + SubPanels[i].Name));
                // Each tab is as wide as the Tab style measures its localized label, with 10
                // between tabs. For example, labels measuring 80 and 100 put the tabs at x 0 and x
                // 90.
                Vector2 tabSize = Tab.CalcSize(tabLabel);
                // Tabs are 2 taller than the 40-high row, so they overlap the top of the box,
                // which starts at y 40.
                Rect TabRect = new Rect(x, 0f, tabSize.x, height + 2f);
                // As in ModAPI, the active tab is drawn after the box so it covers the box edge.
                if (selectedTab != i)
                {
                    if (GUI.Button(TabRect, tabLabel, Tab))
                    {
                        selectedTab = i;
                        // Focus moves to the name "NoFocus", so a text field of the previous tab
                        // does not keep the focus.
                        GUI.FocusControl("NoFocus");
                    }
                }
                else
                {
                    selectedTabRect = TabRect;
                }
                x += tabSize.x + 10f;
            }

            GUIStyle tabBoxStyle = GUI.skin.GetStyle("TabBox");
            GUI.Box(new Rect(0f, height, Size.x, Size.y - height), string.Empty, tabBoxStyle);

            SubPanel panel = SubPanels[selectedTab];
            // The panel starts 10 inside the box's left and top margin plus border, below the tab
            // row. For example, margin.left 4 and border.left 6 give x 20.
            panel.Pos = new Vector2(tabBoxStyle.margin.left + tabBoxStyle.border.left + 10f, height + tabBoxStyle.margin.top + tabBoxStyle.border.top + 10f);
            // The panel size shrinks by both margins, both borders and 20 (10 on each side), and
            // its height also loses the tab row. With all margins and borders at 0, a 600 by 400
            // plane gives a 580 by 340 panel.
            panel.Size = Size - new Vector2(tabBoxStyle.margin.left + tabBoxStyle.border.left + tabBoxStyle.margin.right + tabBoxStyle.border.right + 20f, height + tabBoxStyle.margin.top + tabBoxStyle.border.top + tabBoxStyle.border.bottom + tabBoxStyle.margin.bottom + 20f);
            panel.DrawGUI();

            // The active tab's click result is ignored, so clicking the tab already shown does
            // nothing.
            GUI.Button(selectedTabRect, new GUIContent(Configuration.GetLang("savegameEditor.tab." + panel.Name)), TabSelected);
        }
    }
}
