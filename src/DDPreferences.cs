/*
 * Serializable tuning values edited on the Preferences component, plus the curve that turns a
 * total score into a player level. GetPointsForNextLevel gives the cost of one level,
 * GetPointsForLevel adds up those costs, and GetLevelForScore subtracts the same costs from a
 * score, so the three agree.
 */
using UnityEngine;
using System;

[Serializable]
public class DDPreferences {
  public UpdateVersion version;

  public bool resetAchievements;

  public bool isGodMode = true;

  public int upForRateGame = 2;
  public int upForFacebookLike = 2;

  public int maxCombo = 50;
  public float timeInvincibleAfterHit = 2.0f;
  public float killMessageDuration = 2.0f;

  public Vector2 eggSpawnTime;
  public Vector2 eggBreakTime;
  public float eggAngle = 45;

  public float slowMotionFactor = 0.5f;

  public int motherLevelLimit  = 4;

  // overrides
  public bool overrideChallenges;
  public int initialShotSlots = 5;
  public ChallengeType challenge = ChallengeType.ClearDragons;
  public float shotInterval = 2.0f;
  public float shotIntervalIncrement = 0.1f;
  public float initialSinkTime = 90.0f;
  public float sinkTimePercentage = 0.1f;
  public int[] initialLevel = { 1, 4 };

  //score
  public int pointsPerEgg = 10;
  public int pointsPerDragon = 20;
  public int pointsPerMotherPart = 40;
  public int pointsPerMother = 100;

  public int pointsForFirstLevel = 1000;
  public float extraPercentageForNextLevel = 0.10f;

  public int upgradePointsPerLevel = 1;

  // achievements
  public float collectorTime = 10;
  public int collectorNum = 5;
  public int collectorPoints = 250;

  public float extremeHunterTime = 10;

  public int sharpshooterNum = 10;
  public int sharpshooterPoints = 750;

  public int multikillPoints = 150;

  public float bosshunterTime = 5;
  public int bosshunterNum = 3;
  public int bosshunterPoints = 500;

  public float eradicatorTime = 10;
  public int eradicatorNum = 5;
  public int eradicatorPoints = 300;


  /// <summary>
  /// Cost of leaving `level` is 2500, plus 1000 for each of the first four levels passed and 2500
  /// for each level after that: 0 gives 2500, 3 gives 5500, 5 gives 9000 and 9 gives 19000. From 10
  /// on the cost grows by 5000 per level, so 10 gives 24000.
  /// </summary>
  public int GetPointsForNextLevel(int level) {
    int ret = 2500;

    if (level < 10) {
      for (int lev = 0; lev < level; lev++) {
        if (lev < 4) {
          ret += 1000;
        } else if (lev < 10) {
          ret += 2500;
        }
      }
    } else {
      ret = GetPointsForNextLevel(9) + (level - 9) * 5000;
    }

    return ret;
  }

  /// <summary>
  /// Total score needed to reach `level`. For example, level 2 needs 2500 + 3500 = 6000, and level
  /// 0 or below needs 0.
  /// </summary>
  public int GetPointsForLevel(int level) {
    int ret = 0;

    for (int lev = 0; lev < level; lev++) {
      ret += GetPointsForNextLevel(lev);
    }

    return ret;
  }


  public int GetLevelForScore(int score) {
    if (score == 0) return 0;

    int scoreLeft = score;
    int level = 0;

    // A level counts only if the remaining score covers its whole cost. So 2500 gives 1, and 3000
    // also gives 1 because 500 is left and the next level costs 3500. Negative scores give 0.
    while (scoreLeft > 0) {
      scoreLeft -= GetPointsForNextLevel(level);
      if (scoreLeft >= 0) level++;
    }

    return level;
  }
}
