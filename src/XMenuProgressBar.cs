/*
 * Shows a progress value by stretching a child sprite along x, and passes caption text and
 * dictionary key through to a child label. Awake must run before any property is used, because
 * every property reads the references Awake looks up.
 */
using UnityEngine;

public class XMenuProgressBar : MonoBehaviour
{
    XSprite bar;
    XMenuLabel label;

    private float progress;

    public float Progress
    {
        get { return progress; }
        set
        {
            if (progress != value)
            {
                progress = value;
                // The progress value becomes the bar's x scale directly, so 0.5 draws the bar at
                // half its unscaled width; y and z are kept.
                Vector3 scale = bar.transform.localScale;
                scale.x = progress;
                bar.transform.localScale = scale;
            }
        }
    }

    public string Text
    {
        get { return label.Text; }
        set
        {
            if (Text != value)
                label.Text = value;
        }
    }

    public DictKey DictKey
    {
        get { return label.DictKey; }
        set
        {
            if (value != label.DictKey)
                label.DictKey = value;
        }
    }

    void Awake()
    {
        bar = transform.FindChild("Graphics/Progress/ProgressGraphic").GetComponent<XSprite>();
        label = transform.GetComponentInChildren<XMenuLabel>();
    }

    void Update()
    {
    }
}
