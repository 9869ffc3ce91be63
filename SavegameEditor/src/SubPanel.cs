using UnityEngine;
using SavegameEditor;

/// <summary>
/// A panel drawn inside another panel's tab box. Its text fields keep what is typed while they have
/// focus and show the stored value otherwise.
/// </summary>
public class SubPanel : Panel
{
    protected string editText = string.Empty;

    /// <summary>
    /// Clears what the panel shows of the previous savegame.
    /// </summary>
    public virtual void Reset()
    {
    }

    /// <summary>
    /// Text typed into a focused field; focusChanged starts it from the current value. Text that
    /// parses is applied at once.
    /// </summary>
    protected string EditField(Rect r, string value, bool focusChanged, bool focused)
    {
        if (!focused)
            return GUI.TextField(r, value);
        if (focusChanged)
            editText = value;
        editText = GUI.TextField(r, editText);
        return editText;
    }

    public void DataValueTextField(Rect r, Savegame.DataValue value, bool focusChanged, bool focused)
    {
        string text = value.isFloat ? value.FloatValue.ToString() : value.IntValue.ToString();
        string edited = EditField(r, text, focusChanged, focused);
        if (edited == text)
            return;
        float f;
        int i;
        if (value.isFloat && float.TryParse(edited, out f))
            value.FloatValue = f;
        if (value.isInt && int.TryParse(edited, out i))
            value.IntValue = i;
    }

    public void FloatTextField(Rect r, ref float value, bool focusChanged, bool focused)
    {
        string text = value.ToString();
        string edited = EditField(r, text, focusChanged, focused);
        float f;
        if (edited != text && float.TryParse(edited, out f))
            value = f;
    }
}
