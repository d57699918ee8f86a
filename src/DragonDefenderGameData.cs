/*
 * The player's saved progress and settings, kept as one lazily loaded singleton and written
 * through GameDataSerializer. The Instance getter sets up the static serializer, loads the file or
 * creates fresh data, then repairs the enum-keyed dictionaries. Save sets the serializer up again
 * before writing. Several collections are built with defaults on first read, and the sound and
 * language properties pass assignments on to other systems.
 */
using UnityEngine;

using System;
using System.Collections.Generic;


[Serializable]
public class DragonDefenderGameData : GameData
{

  // SAVES
  private static string key = "dragondata";
  private static string iv = "dragondataIV";
  private static bool isEncrypted = true;

  private static readonly GameDataFormat format = GameDataFormat.XML;

  // STATICS

  private static DragonDefenderGameData instance;
  /// <summary>
  /// The serializer settings are static and shared, so they are set before Load. Format must be set
  /// first because SaveFile picks its extension from it. CheckConsistency then makes the loaded
  /// dictionaries match the current enums.
  /// </summary>
  public static DragonDefenderGameData Instance 
  {
    get {
      if (instance == null) {
        GameDataSerializer.format = format;
        GameDataSerializer.iv = iv;
        GameDataSerializer.key = key;
        GameDataSerializer.isEncrypted = isEncrypted;

        instance = GameDataSerializer.Load<DragonDefenderGameData>(SaveFile);
        instance.CheckConsistency();
      }
      return instance;
    }
  }

  // GAME DATA

  // upgrades
  public SerializableDictionary<UpgradeType, int> upgradeLevels;
  public SerializableDictionary<ItemType, int> dropChanceLevels;

  private SerializableDictionary<SkinnablePart, List<GuardType>> availableSkins;
  /// <summary>
  /// Built on first read when nothing was loaded: every SkinnablePart starts owning one skin, Sheep
  /// for Baby and Viking for every other part.
  /// </summary>
  public SerializableDictionary<SkinnablePart, List<GuardType>> AvailableSkins
  {
    get {
      if (availableSkins == null) {
        Debug.Log("create availableSkins dictionary");
        availableSkins = new SerializableDictionary<SkinnablePart, List<GuardType>>();

        foreach (SkinnablePart p in Enum.GetValues(typeof(SkinnablePart))) {
          availableSkins.Add(p, new List<GuardType>());

          if (p == SkinnablePart.Baby) {
            availableSkins[p].Add(GuardType.Sheep);
          } else {
            availableSkins[p].Add(GuardType.Viking);
          }

        }
      }

      return availableSkins;
    }
    set { availableSkins = value; }
  }

  private SerializableDictionary<SkinnablePart, GuardType> activeSkins;
  /// <summary>
  /// Uses the same defaults as AvailableSkins but holds the one equipped skin per part; the indexer
  /// assignment adds each key.
  /// </summary>
  public SerializableDictionary<SkinnablePart, GuardType> ActiveSkins
  {
    get {
      if (activeSkins == null) {
        activeSkins = new SerializableDictionary<SkinnablePart, GuardType>();

        foreach (SkinnablePart p in Enum.GetValues(typeof(SkinnablePart))) {
          if (p == SkinnablePart.Baby) {
            activeSkins[p] = GuardType.Sheep;
          } else {
            activeSkins[p] = GuardType.Viking;
          }
        }
      }

      return activeSkins;
    }
    set { activeSkins = value; }
  }

  // score
  public int totalScore = 0;

  private int totalUpgradePoints = 0;
  private int upgradePoints = 0;
  /// <summary>
  /// Only increases are added to totalUpgradePoints, so spending never lowers it. Going from 3 to 5
  /// adds 2; going from 5 to 1 adds nothing.
  /// </summary>
  public int UpgradePoints {
    get { return upgradePoints; }
    set { 
      if (value > upgradePoints) {
        totalUpgradePoints += (value - upgradePoints);
      }
      upgradePoints = value;
    }
  }

  public bool didRateGame = false;
  public bool didFacebookLike = false;
  public DateTime lastRatePopupTime;
  /// <summary>
  /// Checked in order: already rated, under 900 seconds (15 minutes) of play, or a popup already
  /// shown today each give false. An unset lastRatePopupTime is DateTime.MinValue, whose date never
  /// matches today.
  /// </summary>
  public bool NeedsRateGamePopup {
    get {
      if (didRateGame) {
        Debug.Log("already rated");
        return false;
      } else if (timePlayed < 900f) {
        Debug.Log("not played long enough");
        return false;
      } else if (lastRatePopupTime.Date == DateTime.Now.Date) {
        Debug.Log("last popup shown on same day");
        return false;
      } else {
        return true;
      }
    }
  }

  // featured ad
  public DateTime lastFeaturedAdTime;
  /// <summary>
  /// True once 30 minutes have passed since lastFeaturedAdTime. An unset time is DateTime.MinValue,
  /// so the first check returns true.
  /// </summary>
  public bool NeedsFeaturedAd
  {
    get {
      TimeSpan ts = DateTime.Now - lastFeaturedAdTime;

      double minutes = ts.TotalMinutes;
      Debug.Log("time since last ad: " + minutes);
      return minutes >= 30;
    }
  }

  public bool didWatchTutorial = false;

  public float timePlayed = 0; // in seconds
  public float longestSurvival = 0; // in seconds
  public int highscore = 0;
  public int dragonsKilled = 0;

  public int mothersInAMinute = 0;

  public SerializableDictionary<Achievements, bool> achievements;

  // challenges
  public int challengesCompleted = 0;

  // combos
  public int highestCombo = 0;

  private bool isMusicActive = true;
  /// <summary>
  /// Assigning also pushes the value to SoundManager, so the setter needs SoundManager.Instance to
  /// be reachable.
  /// </summary>
  public bool IsMusicActive {
    get { return isMusicActive; }
    set { 
      isMusicActive = value;
      SoundManager.Instance.IsMusicActive = value;
    }
  }

  private bool isSoundActive = true;
  public bool IsSoundActive {
    get { return isSoundActive; }
    set { 
      isSoundActive = value;
      // Keeps the menu controller's sound flag in step with the stored value.
      XMenuController.isSoundOn = isSoundActive;
      SoundManager.Instance.IsSoundActive = value;
    }
  }

  private SerializableDictionary<ItemUpgradeType, SerializableDictionary<UpgradeType, int>> unlockedUpgrades;
  /// <summary>
  /// On first read, every ItemUpgradeType gets an inner dictionary with every UpgradeType set to 0.
  /// </summary>
  public SerializableDictionary<ItemUpgradeType, SerializableDictionary<UpgradeType, int>> UnlockedUpgrades
  {
    get {

      if (unlockedUpgrades == null) {

        unlockedUpgrades = new SerializableDictionary<ItemUpgradeType, SerializableDictionary<UpgradeType, int>>();

        foreach (ItemUpgradeType type in Enum.GetValues(typeof(ItemUpgradeType))) {
          unlockedUpgrades.Add(type, new SerializableDictionary<UpgradeType, int>());

          foreach (UpgradeType uType in Enum.GetValues(typeof(UpgradeType))) {
            unlockedUpgrades[type].Add(uType, 0);
          }
        }
      }

      return unlockedUpgrades;
    }
    set { unlockedUpgrades = value; }
  }

  /// <summary>
  /// Nothing is stored here; reads and writes go straight to GameDictionary.
  /// </summary>
  public GameLanguages Language
  {
    get { return GameDictionary.Language; }
    set { GameDictionary.Language = value; }
  }

  /// <summary>
  /// Worked out from totalScore with the DDPreferences level curve on every read and never stored.
  /// </summary>
  public int PlayerLevel {
    get {
      return Preferences.Prefs.GetLevelForScore(totalScore);
    }
  }
 
  public void UnlockUpgrade(ShopItem item)
  {
    Debug.Log("unlock " + item.Name);
    // Stores the level of the shop's current item under this item's type and upgrade type,
    // replacing any earlier value.
    UnlockedUpgrades[item.type][item.upgradeType] = (Shop.GetCurrentItem(item) as ShopItem).level;
    Debug.Log(UnlockedUpgrades[item.type][item.upgradeType]);
  }

  /// <summary>
  /// Load builds fresh data through this constructor, so a new save starts with every enum key
  /// present: upgrade and drop-chance levels at 0 and all achievements false.
  /// </summary>
  public DragonDefenderGameData() 
  {
    // init with standard values and then override from save if possible

    upgradeLevels = new SerializableDictionary<UpgradeType, int>();
    foreach (UpgradeType t in Enum.GetValues(typeof(UpgradeType))) {
      upgradeLevels.Add(t, 0);
    }

    dropChanceLevels = new SerializableDictionary<ItemType, int>();
    foreach (ItemType t in Enum.GetValues(typeof(ItemType))) {
      dropChanceLevels.Add(t, 0);
    }

    achievements = new SerializableDictionary<Achievements, bool>();
    foreach(Achievements t in Enum.GetValues(typeof(Achievements))){
      achievements.Add(t, false);
    }
  }

  public bool[] usedSpecialSkills = new bool[5];
  public DDUserPrefs userPrefs = new DDUserPrefs();


  /// <summary>
  /// isEncrypted is not set here; it keeps the value the Instance getter assigned.
  /// </summary>
  public override void Save()
  {
    GameDataSerializer.format = format;
    GameDataSerializer.iv = iv;
    GameDataSerializer.key = key;

    base.Save<DragonDefenderGameData>();
  }

  /// <summary>
  /// Only the upgrade and drop-chance dictionaries are repaired; other dictionaries keep what was
  /// loaded.
  /// </summary>
  private void CheckConsistency()
  {
    CheckDictionaryConsistency<UpgradeType, int>(upgradeLevels);
    CheckDictionaryConsistency<ItemType, int>(dropChanceLevels);
  }

  /// <summary>
  /// Enum keys missing from the dictionary are added with default(TV), which is 0 for int, and keys
  /// no longer in the enum are removed. Both passes collect keys into lists first, because changing
  /// a dictionary while enumerating its keys throws.
  /// </summary>
  private void CheckDictionaryConsistency<TK, TV>(Dictionary<TK, TV> dict)
  {
    List<TK> tmp = new List<TK>();
    foreach (TK t in Enum.GetValues(typeof(TK))) {
      if (!dict.ContainsKey(t)) {
        tmp.Add(t);
      }
    }

    foreach (TK t in tmp) {
      dict.Add(t, default(TV));
    }

    // remove keys that no longer exist in the enum
    tmp.Clear();
    foreach (TK t in Enum.GetValues(typeof(TK))) {
      tmp.Add(t);
    }

    List<TK> remove = new List<TK>();
    foreach (TK t in dict.Keys) {
      if (!tmp.Contains(t)) {
        remove.Add(t);
      }
    }

    foreach (TK t in remove) {
      dict.Remove(t);
    }
  }

  /// <summary>
  /// Replaces the cached instance with fresh defaults without writing the file; references taken
  /// earlier still point to the old object.
  /// </summary>
  public void Reset()
  {
    instance = new DragonDefenderGameData();
  }
}
