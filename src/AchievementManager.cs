/*
 * Computes achievement progress as a fraction where 1 means complete, unlocks achievements and
 * reports their progress to the platform's achievement service. GetProgress reads stored totals
 * and records from DragonDefenderGameData for a few achievements and falls back to
 * GetCurrentProgress, which works from live run values in Scoring and from the purchased levels in
 * Upgrades. GetCurrentProgress also raises the stored combo and mother records when the live value
 * beats them, so calling it during a run keeps those records current for GetProgress.
 * CheckForNewAchievement turns a progress of at least 1 into a stored unlock flag, and
 * ReportProgress sends every achievement as a percentage.
 */
using System;
using UnityEngine;

public static class AchievementManager {
	
	
	/// <summary>
	/// Progress from saved data, so it holds across runs. Time is in seconds: Played2 divides by
	/// 7200, so 3600 seconds played gives 0.5. Only Frag3in1 is clamped to 1 here.
	/// </summary>
	public static float GetProgress(Achievements achievement)
	{
		switch(achievement)
		{
			case Achievements.Played2:
				return DragonDefenderGameData.Instance.timePlayed / (120f * 60f);
			case Achievements.Played5:
				return DragonDefenderGameData.Instance.timePlayed / (300f * 60f);
			case Achievements.Survive10:
				return DragonDefenderGameData.Instance.longestSurvival / 600f;
			case Achievements.Multi50:
				return DragonDefenderGameData.Instance.highestCombo / 50f;
			case Achievements.Frag3in1:
				return Mathf.Min ( 1, DragonDefenderGameData.Instance.mothersInAMinute / 3f );
			default:
				return GetCurrentProgress(achievement);
				
		}
		
	}
	
	/// <summary>
	/// Live progress for the current run and the current purchases. Achievements without a case
	/// give 0.
	/// </summary>
	public static float GetCurrentProgress(Achievements achievement)
	{
		int count = 0;
		
		switch(achievement)
		{
			case Achievements.Played2:
			        return Mathf.Min (1, Scoring.Instance.TotalTimePlayed / (120f * 60f));
			case Achievements.Played5:
				return Mathf.Min (1, Scoring.Instance.TotalTimePlayed / (300f * 60f));
			case Achievements.UpgradeItem:
				
				// An upgrade type counts as an item upgrade when an ItemType value has the same
				// name. Any such type at level 1 or more completes the achievement.
				foreach(UpgradeType type in Upgrades.UpgradeLevels.Keys)
				{
					if(Enum.IsDefined(typeof(ItemType), type.ToString()) && Upgrades.UpgradeLevels[type] > 0)
					{
						return 1;
					}
				}
				
				return 0;
				
			case Achievements.UpgradeAllItems:
				count = 0;
				foreach(UpgradeType type in Upgrades.UpgradeLevels.Keys)
				{
					if(Enum.IsDefined(typeof(ItemType), type.ToString()))
					{
						// MotherDrop is skipped even when its name matches an ItemType, and only
						// levels of at least 1 count.
						if(type == UpgradeType.MotherDrop || Upgrades.UpgradeLevels[type] < 1) continue;
						
						count++;
					}
				}
				
				// For example, if ItemType had 10 values, the divisor would be 8, and 4 upgraded
				// items would give 0.5.
				return (float)count / (Enum.GetValues(typeof(ItemType)).Length - 2);
				
			case Achievements.BuyUpgrade:
				
				foreach(UpgradeType type in Upgrades.UpgradeLevels.Keys)
				{
					if(!Enum.IsDefined(typeof(ItemType), type.ToString()) && Upgrades.UpgradeLevels[type] > 0)
					{
						return 1;
					}
				}
			
				return 0;
				
				
			case Achievements.BuyAllUpgrades:
				count = 0;
				foreach(UpgradeType type in Upgrades.UpgradeLevels.Keys)
				{
					// Counts upgrades with no same-named ItemType, plus MotherDrop, which the item
					// count above leaves out.
					if(!Enum.IsDefined(typeof(ItemType), type.ToString()) || type == UpgradeType.MotherDrop)
					{
						if(Upgrades.UpgradeLevels[type] > 0)
							count++;
					}
				}
				
				// Divisor is all UpgradeType values minus the item-upgrade divisor from
				// UpgradeAllItems. For example, with 14 UpgradeType values and 10 ItemType values
				// it is 14 - 8 = 6.
				int numUpgradeTypes = Enum.GetValues(typeof(UpgradeType)).Length - (Enum.GetValues(typeof(ItemType)).Length - 2);
				
				return (float)count / numUpgradeTypes;
                
            case Achievements.Kill500:
                return DragonDefenderGameData.Instance.dragonsKilled / 500f;
				
			case Achievements.Frag3in1:
				// Keeps the stored record at the best mothersKilled value seen, which is what
				// GetProgress reads.
				if(Scoring.Instance.mothersKilled > DragonDefenderGameData.Instance.mothersInAMinute)
				{
					DragonDefenderGameData.Instance.mothersInAMinute = Scoring.Instance.mothersKilled;
				}
				return Scoring.Instance.mothersKilled / 3f;
				
			case Achievements.Survive10:
				
				return Mathf.Min( 1, Scoring.Instance.TimeInLevel / 600f );
				
			case Achievements.AllSpecialKills:
				count = 0;
				foreach(bool used in DragonDefenderGameData.Instance.usedSpecialSkills)
				{
					if(used) count++;
				}
				
				// An empty usedSpecialSkills array makes this float 0/0, which is NaN.
				return (float)count / DragonDefenderGameData.Instance.usedSpecialSkills.Length;
			case Achievements.Multi50:
				// Raises the stored highest combo so the record survives after the run ends.
				if(Scoring.Instance.ComboLevel > DragonDefenderGameData.Instance.highestCombo)
				{
					DragonDefenderGameData.Instance.highestCombo = Scoring.Instance.ComboLevel;
				}			
				return Scoring.Instance.ComboLevel / 50f;
			case Achievements.Challenges50:			            
			        return DragonDefenderGameData.Instance.challengesCompleted / 50f;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// The stored flag wins. Otherwise the achievement counts as held as soon as live progress
	/// reaches 1, even before it has been flagged.
	/// </summary>
	public static bool HasAchievement(Achievements achievement)
	{
		if(DragonDefenderGameData.Instance.achievements[achievement])
			return true;
		
		return GetCurrentProgress(achievement) >= 1;
	}
	
	/// <summary>
	/// Returns true only on the call that moves an achievement from locked to unlocked. That call
	/// also sets the stored flag, so later calls return false.
	/// </summary>
	public static bool CheckForNewAchievement(Achievements achievement)
	{
		// With the resetAchievements preference on, the flag is cleared before every check, so
		// each check can report the achievement as newly unlocked.
		if(Preferences.Prefs.resetAchievements)
		{
			DragonDefenderGameData.Instance.achievements[achievement] = false;
		}
		
		if(!DragonDefenderGameData.Instance.achievements[achievement] && HasAchievement(achievement))
		{
			DragonDefenderGameData.Instance.achievements[achievement] = true;
			Debug.Log("unlocked achievement: " + achievement);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Sends every value of Achievements as a 0 to 100 percentage. On Android a report is sent only
	/// when SceneManager.openFeint exists. On iPhone the enum name is used as the achievement id.
	/// Other platforms send nothing.
	/// </summary>
	public static void ReportProgress()
	{
		foreach(Achievements ach in Enum.GetValues(typeof(Achievements)))
		{
			if(Application.platform == RuntimePlatform.Android && SceneManager.openFeint != null)
			{
				SceneManager.openFeint.UpdateAchievement((int)ach, GetProgress(ach)*100);
			}
			else if(Application.platform ==  RuntimePlatform.IPhonePlayer)
			{
				Social.ReportProgress(ach.ToString(), GetProgress(ach)*100, ReportProgressCallback);
			}
		}
    
	}
    
	/// <summary>
	/// The result of each report is ignored.
	/// </summary>
	private static void ReportProgressCallback(bool success)
	{
	}
    
}
