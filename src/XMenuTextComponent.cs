/*
 * Drives a TextMesh caption with an optional shadow copy and a background. Text is either set
 * directly or loaded from GameDictionary through a serialized key name and an optional line index.
 * It is word-wrapped to a set width and mirrored onto the shadow. OnEnable finds the child objects
 * named Text, Shadow and Background, loads the dictionary text and subscribes to language changes,
 * which OnDisable removes. It also sets z depths so the three layers stack. Changing the alignment
 * moves the text onto the background's mesh bounds.
 */
using System;
using UnityEngine;

public class XMenuTextComponent : MonoBehaviour
{
    TextMesh text;
    public TextMesh textShadow;
    public GameObject background;

    [SerializeField]
    [HideInInspector]
    string unwrappedText;

    [HideInInspector]
    [SerializeField]
    string dictKey;

    [SerializeField]
    [HideInInspector]
    int line = -1;

    [HideInInspector]
    [SerializeField]
    int charsPerLine;

    /// <summary>
    /// Set to false by the Text setter when no Text child exists; later Text assignments are then
    /// ignored.
    /// </summary>
    public bool hasText = true;

    public TextMesh TextComponent
    {
        get
        {
            if (text == null)
            {
                Transform t = transform.Find("Text");
                if (t != null)
                    text = t.GetComponent<TextMesh>();
                t = transform.Find("Shadow");
                if (t != null)
                    textShadow = t.GetComponent<TextMesh>();
            }
            return text;
        }
    }

    [UserDefinedProperty]
    public bool HasShadow
    {
        get { return textShadow != null; }
        set
        {
            if (value != this.HasShadow)
            {
                if (value)
                {
                    // An existing Shadow child is reused; a copy of the text object is made only
                    // when none is found.
                    Transform shadow = transform.Find("Shadow");
                    textShadow = shadow != null ? shadow.GetComponent<TextMesh>() : null;
                    if (textShadow == null)
                    {
                        GameObject go = Instantiate(text.gameObject) as GameObject;
                        go.transform.parent = transform;
                        textShadow = go.GetComponent<TextMesh>();
                        // The value is unchanged, so no wrapping happens, but the setter's last
                        // step copies the current text onto the new shadow.
                        Text = Text;
                    }
                }
                else
                {
                    Destroy(textShadow.gameObject);
                    textShadow = null;
                }
            }
        }
    }

    [UserDefinedProperty]
    public string Text
    {
        get { return unwrappedText; }
        set
        {
            // The TextMesh is looked up lazily, because Text can be assigned before OnEnable has
            // found it.
            if (hasText && text == null)
            {
                Transform t = transform.Find("Text");
                if (t != null)
                    text = t.GetComponent<TextMesh>();
                else
                    hasText = false;
            }
            if (hasText && unwrappedText != value)
            {
                unwrappedText = value;
                text.text = WrapText(unwrappedText);
            }

            // The shadow is synced even when the value did not change, so it catches up with text
            // that was set earlier.
            if (textShadow != null && textShadow.text != text.text)
            {
                textShadow.text = text.text;
            }
        }
    }

    [UserDefinedProperty]
    public DictKey DictKey
    {
        get
        {
            if (dictKey == string.Empty || dictKey == null)
            {
                return global::DictKey.None;
            }
            try
            {
                // A stored name that is not an enum member is cleared, so later reads return None
                // without parsing again.
                return (DictKey)Enum.Parse(typeof(DictKey), dictKey);
            }
            catch (ArgumentException)
            {
                dictKey = string.Empty;
                return global::DictKey.None;
            }
        }
        set
        {
            if (this.DictKey != value)
            {
                dictKey = value.ToString();
                SetText();
            }
        }
    }

    [UserDefinedProperty]
    public int Line
    {
        get { return line; }
        set
        {
            // Assigning -1 leaves the stored line unchanged.
            if (line != value && value != -1)
            {
                line = value;
                SetText();
            }
        }
    }

    [UserDefinedProperty]
    public TextAnchor Alignment
    {
        get
        {
            if (text == null)
            {
                if (hasText)
                    Debug.LogWarning("variable text of " + name + " has not been set!");
                return TextAnchor.UpperLeft;
            }
            return text.anchor;
        }
        set
        {
            if (text == null)
            {
                if (hasText)
                    Debug.LogWarning("variable text of " + name + " has not been set!");
                return;
            }
            if (text.anchor != value)
            {
                text.anchor = value;
                // The text is placed again after an anchor change so it sits at the matching edge
                // of the background.
                SetTextPosition();
            }
        }
    }

    [UserDefinedProperty]
    public int CharsPerLine
    {
        get { return charsPerLine; }
        set
        {
            if (charsPerLine != value)
            {
                charsPerLine = value;
                // The text is wrapped again from the unwrapped copy, so shrinking and then
                // widening the width loses no words.
                text.text = WrapText(unwrappedText);
            }
        }
    }

    public void SetText()
    {
        // With key None nothing changes, so text set directly stays.
        if (this.DictKey != global::DictKey.None)
        {
            if (line > -1)
            {
                Text = GameDictionary.GetLine(this.DictKey, line);
            }
            else
            {
                Text = GameDictionary.GetKey(this.DictKey);
            }
        }
    }

    public virtual void OnEnable()
    {
        // Removing the handler before adding it keeps only one subscription when OnEnable runs
        // more than once.
        GameDictionary.LanguageChanged -= this.HandleGameDictionaryLanguageChanged;
        GameDictionary.LanguageChanged += this.HandleGameDictionaryLanguageChanged;
        Transform t = transform.Find("Shadow");
        if (t != null)
            textShadow = t.GetComponent<TextMesh>();

        // SetText runs before the text lookup below, which is fine because the Text setter finds
        // the TextMesh itself.
        SetText();
        if (text == null)
        {
            t = transform.FindChild("Text");
            if (t != null)
                text = t.GetComponent<TextMesh>();
        }
        if (background == null)
        {
            t = transform.FindChild("Background");
            if (t != null)
                background = t.gameObject;
        }
        AdjustDepthValues();
    }

    public virtual void OnDisable()
    {
        GameDictionary.LanguageChanged -= this.HandleGameDictionaryLanguageChanged;
    }

    void HandleGameDictionaryLanguageChanged(object sender, EventArgs e)
    {
        if (this.DictKey != global::DictKey.None)
        {
            SetText();
        }
    }

    public void ChangeLanguage()
    {
        // Unlike SetText, this always loads the whole entry and ignores line.
        if (this.DictKey != global::DictKey.None)
        {
            Text = GameDictionary.GetKey(this.DictKey);
        }
    }

    /// <summary>
    /// Greedy word wrap: breaks at the last space at most charsPerLine chars past the line
    /// start. Example with 10: "one two three four" gives "one two \nthree four".
    /// </summary>
    string WrapText(string input)
    {
        string output;
        int spaceIndex, lineStart;
        if (charsPerLine == 0)
            return input;
        output = string.Empty;
        // The added space lets the last word end at a space; the final Remove drops the character
        // left over. With width 5, "abcdefghijkl" has no space within reach, so subLength stays 0
        // and the loop makes hard cuts: "abcde\nfghij\nkl".
        input += " ";
        spaceIndex = lineStart = 0;
        int lineEnd = 0;
        while (spaceIndex != -1)
        {
            // lineEnd moves past each space that lies no more than charsPerLine characters after
            // lineStart.
            while ((spaceIndex = input.IndexOf(" ", lineEnd)) <= charsPerLine + lineStart && spaceIndex != -1)
            {
                lineEnd = spaceIndex + 1;
            }

            int subLength = lineEnd - lineStart;
            if (spaceIndex != -1)
            {
                // No space fits on this line, so the word is cut after exactly charsPerLine
                // characters.
                if (subLength == 0)
                {
                    subLength = charsPerLine;
                    lineEnd = lineStart + charsPerLine;
                }
                output += input.Substring(lineStart, subLength) + "\n";
            }
            else
            {
                output += input.Substring(lineStart);
            }
            lineStart = lineEnd;
        }
        if (lineEnd < input.Length)
        {
            output += input.Substring(lineEnd, input.Length - lineEnd);
        }

        return output.Remove(output.Length - 1);
    }

    void SetTextPosition()
    {
        if (background == null)
            return;
        Bounds backgroundBounds;
        // In edit mode, reading MeshFilter.mesh would create a mesh instance, so the shared mesh
        // is read instead.
        if (Application.isEditor && !Application.isPlaying)
        {
            background.GetComponent<MeshFilter>().sharedMesh.RecalculateBounds();
            backgroundBounds = background.GetComponent<MeshFilter>().sharedMesh.bounds;
        }
        else
        {
            background.GetComponent<MeshFilter>().mesh.RecalculateBounds();
            backgroundBounds = background.GetComponent<MeshFilter>().mesh.bounds;
        }
        // Other anchors keep the bounds center. The left and right middle anchors move to the
        // matching edge of the background.
        Vector3 localPos = backgroundBounds.center;

        switch (text.anchor)
        {
            case TextAnchor.MiddleLeft:
                localPos.x -= backgroundBounds.extents.x;
                break;
            case TextAnchor.MiddleRight:
                localPos.x += backgroundBounds.extents.x;
                break;
        }

        // The bounds are in the background's local space and are turned into a world position
        // before being given to the text.
        localPos = background.transform.TransformPoint(localPos);
        text.transform.position = localPos;
        AdjustDepthValues();
    }

    void AdjustDepthValues()
    {
        // Only z is changed. Text at -0.2 and shadow at -0.1 sit at lower z than the background at
        // 0, so they are drawn above it along the default camera view.
        Vector3 pos = Vector3.zero;
        if (text != null)
        {
            pos = text.transform.localPosition;
            pos.z = -0.2f;
            text.transform.localPosition = pos;
        }
        if (textShadow != null)
        {
            pos = textShadow.transform.localPosition;
            pos.z = -0.1f;
            textShadow.transform.localPosition = pos;
        }

        if (background != null)
        {
            pos = background.transform.localPosition;
            pos.z = 0.0f;
            background.transform.localPosition = pos;
        }
    }
}
