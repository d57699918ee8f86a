/*
 * Static values shared by the whole program and changed by other classes: the running score,
 * resource names of data files, control settings and the dragon count.
 */
using UnityEngine;

public class Globals
{
  public static int score = 0;
  public static readonly string uvCoordinatesFile = "Dragon_Atlas";
  public static readonly string unitValuesFile = "unitValues";
  public static readonly string itemsAndUpgradesFile = "itemsAndUpgrades";
  public static readonly string upgradePackagesFile = "upgradePackages";

  public static bool useBreakoutControls = true;
  public static int maxStoredShots = 2;
  public static float swipeRadius = 4.8f;

  public static int numDragons = 10;
}
