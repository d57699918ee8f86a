using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Dragon baby are just animated images.
/// It uses the currently active baby skin.
/// </summary>
public class DragonBaby : MonoBehaviour
{
    public BabySkin race;
    public BabySize size;
    public Vector2 blinkInterval;

    /// <summary>
    /// Built once on first access and shared by all babies, keyed by skin, then by size.
    /// </summary>
    static Dictionary<BabySkin, Dictionary<BabySize, Rect>> uvs = null;
    public static Dictionary<BabySkin, Dictionary<BabySize, Rect>> Uvs
    {
        get
        {
            if (uvs == null) ParseUvs();
            return uvs;
        }
    }

    void Start()
    {
        // Start only shows the currently active baby skin; call Init again to show another one.
        Init(DragonDefenderGameData.Instance.ActiveSkins[SkinnablePart.Baby].ToBabySkin());
    }
    /// <summary>
    /// Initing the baby sprite with a specific uv.
    /// </summary>
    public void Init(BabySkin race)
    {
        this.race = race; // used for getting uv coordinates
        // Create animation on fly
        XAnimation blink = new XAnimation(3, 2, Uvs[race][size]);
        blink.randomFrameLength = true;
        blink.SetRandomFrameLength(blinkInterval.x, blinkInterval.y);
        // Playing is skipped while the object is inactive, so an inactive baby keeps its settings
        // but shows no animation yet.
        if (gameObject.active)
            GetComponent<XAnimationPlayer>().Play(blink);
    }

    /// <summary>
    /// Parse the uvs of the baby items
    /// </summary>
    static void ParseUvs()
    {
        CsvReader<BabiesUvRow> reader = new CsvReader<BabiesUvRow>("TextAssets/Babies_Atlas", ",", true);
        uvs = new Dictionary<BabySkin, Dictionary<BabySize, Rect>>();

        foreach (BabiesUvRow row in reader.Table)
        {
            if (!uvs.ContainsKey(row.race))
                uvs.Add(row.race, new Dictionary<BabySize, Rect>());
            // A second row with the same skin and size throws, so each pair must appear once in
            // the atlas.
            uvs[row.race].Add(row.size, row.Uvs);
        }
    }

    public void Die()
    {
        animation.Play();
    }

    /// <summary>
    /// deactivates the baby
    /// </summary>
    public void Remove()
    {
        gameObject.SetActiveRecursively(false);
    }

}
