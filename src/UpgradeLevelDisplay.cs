/*
 * Shows up to maxLevel upgrade icons, each lit when its index is below currentLevel. With 5 icons,
 * maxLevel 3 and currentLevel 1, one icon is lit, two are unlit and two are hidden.
 */
using UnityEngine;

public class UpgradeLevelDisplay : MonoBehaviour
{
	#region Editor config
	
	public GameObject[] icons;
	
	#endregion
	
	public void SetLevel(int maxLevel, int currentLevel)
	{
		for (int i = 0; i < icons.Length; i++)
		{
			if (i < maxLevel)
			{
				icons[i].SetActiveRecursively(true);
				GameObject current = icons[i].transform.Find("UpgradeOn").gameObject;
				current.SetActiveRecursively(i < currentLevel);
				current = icons[i].transform.Find("UpgradeOff").gameObject;
				current.SetActiveRecursively(i >= currentLevel);
			}
			else
			{
				icons[i].SetActiveRecursively(false);
			}
		}
	}
}
