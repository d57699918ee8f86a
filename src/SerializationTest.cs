/*
 * Lists each upgrade level with OnGUI and, on Exit, raises every level by one, saves the game data
 * and quits.
 */
using UnityEngine;

public class SerializationTest : MonoBehaviour
{

    private DragonDefenderGameData data;
    public GameDataFormat format = GameDataFormat.Binary;

    void Start()
    {
        data = DragonDefenderGameData.Instance;   
    }

    void OnGUI()
    {
        for (int i = 0; i < data.upgradeLevels.Keys.Count; i++)
        {
            // Casts each index to UpgradeType, so the keys are read as enum values 0 to Count - 1.
            UpgradeType type = (UpgradeType)i;
            GUILayout.Label(type + ": " + data.upgradeLevels[type]);
        }

        if (GUILayout.Button("Exit"))
        {
            for (int i = 0; i < data.upgradeLevels.Keys.Count; i++)
            {
                UpgradeType type = (UpgradeType)i;
                // Incremented in memory before Save writes the data out.
                data.upgradeLevels[type]++;
            }
            data.Save();
            Application.Quit();
        }
    }
}
