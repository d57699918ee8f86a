/*
 * Logs the textDE of one nested ItemDB entry at startup.
 */
using UnityEngine;

public class ItemDBTest : MonoBehaviour
{
    void Start()
    {
        UnityEngine.Debug.Log(ItemDB.Items[ItemUpgradeType.Chance][UpgradeType.LaserShot][2].textDE);
    }
}
