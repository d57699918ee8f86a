/*
 * Maps between ItemType and UpgradeType and holds the game's static upgrade state. Purchased
 * upgrade levels and drop chance levels are read once from DragonDefenderGameData and cached. The
 * values that depend on level are looked up in ItemDB rows by current level. Random drops walk the
 * cumulative drop chances. Timed power-ups such as the hunter, invincibility and laser shot set a
 * static flag and clear it from a Timer's Elapsed handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class ItemTypeExtensions
{
    public static UpgradeType ToUpgradeType (this ItemType val)
    {
        // Maps by name, so an ItemType with no same-named UpgradeType makes Enum.Parse throw.
        return (UpgradeType) Enum.Parse(typeof(UpgradeType), val.ToString());
    }
}

public static class UpgradeTypeExtensions
{
    /// <summary>
    /// Only the eight listed upgrades have an item. Every other upgrade maps to ItemType.None.
    /// </summary>
    public static ItemType ToItemType (this UpgradeType val)
    {
        switch(val)
        {
            case UpgradeType.MultiBonus:
                return ItemType.MultiBonus;
            case UpgradeType.ClearScreen:
                return ItemType.ClearScreen;
            case UpgradeType.Invincible:
                return ItemType.Invincible;
            case UpgradeType.LaserShot:
                return ItemType.LaserShot;
            case UpgradeType.MilfHunter:
                return ItemType.MilfHunter;
            case UpgradeType.MotherReset:
                return ItemType.MotherReset;
            case UpgradeType.SlowMotion:
                return ItemType.SlowMotion;
            case UpgradeType.MotherDrop:
                return ItemType.MotherDrop;
            default:
                return ItemType.None;
        }
    }
}

public static class Upgrades
{
	public static ItemType alwaysDropItem = ItemType.None;
	public static bool alwaysDrop;
	
	public static bool isPunchthroughActive = false;
	private static Timer punchThroughTimer;
	public static bool isMilfHunterActive = false;
	private static Timer milfHunterTimer;
	/// <summary>
	/// Starts true, so a first ActivateInvincible call does not crossfade the music.
	/// </summary>
	public static bool isInvincible = true;
	
	private static Timer invincibleTimer;
	
	public static bool hasLasershot = false;
	private static Timer lasershotTimer;
	
    //holds the level of the bought upgrade
	private static Dictionary<UpgradeType, int> upgradeLevels;
	public static Dictionary<UpgradeType, int> UpgradeLevels
	{
		get{
			if(upgradeLevels == null)
			{
				LoadUpgradeLevels();
			}
			return upgradeLevels;
		}
	}
	
	
    //holds the level of the drop chance upgrade	
	private static Dictionary<ItemType, int> dropChanceLevels;
	public static Dictionary<ItemType, int> DropChanceLevels
	{
		get{
			if(dropChanceLevels == null)
			{
				LoadDropChanceLevels();
			}
			return dropChanceLevels;
		}
	}
	
    //total drop chance of all items
	public static float TotalDropChance
	{
		// Sums the chances of every item except MotherDrop, whose chance comes from
		// MotherDropChance instead.
		get{
			float total = 0;
			
			foreach(ItemType type in DropChanceLevels.Keys)
			{    
                if(type != ItemType.MotherDrop)         //mother bonus is a special
				total += GetDropChance(type);
			}
			
			return total;
		}
	}
    
    public static float MotherDropChance
    {
        get
        {
            // Reads the MotherDrop upgrade row at its current level, so that level must exist in
            // ItemDB.
            return ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.MotherDrop][UpgradeLevels[UpgradeType.MotherDrop]].value;
        }
    }
	
	public static int NumSheepSlots
	{
		// Three base slots plus one per level, so level 2 gives 5.
		get { return 3 + UpgradeLevels[UpgradeType.MoreSheepsSlots]; }
	}
	
	public static int NumShotSlots
	{
		get{ return Preferences.Prefs.initialShotSlots + UpgradeLevels[UpgradeType.MoreBalls];}
	}
	
	public static float QuickShotFactor
	{
		// Adds a quarter per level: level 2 gives 1.5.
		get { return 1f + 0.25f*UpgradeLevels[UpgradeType.QuickShot]; }
	}
	
	private static void LoadUpgradeLevels()
	{
		upgradeLevels = DragonDefenderGameData.Instance.upgradeLevels;
	}
	
	private static void LoadDropChanceLevels()
	{
		dropChanceLevels = DragonDefenderGameData.Instance.dropChanceLevels;
	}
	
    //get the chance percentage for a specific item based on its current level
	public static float GetDropChance(ItemType type)
	{
		// The level is read before the None check, so DropChanceLevels must contain a None key or
		// this throws.
		int level = DropChanceLevels[type];
		if(type == ItemType.None) return 0;
		
		return ItemDB.Items[ItemUpgradeType.Chance][(UpgradeType)Enum.Parse(typeof(UpgradeType), type.ToString())][level].value;
			
	}

    
	
	/// <summary>
	/// Rolls once in [0, 1] and walks the items by index, adding each one's chance. For example,
	/// with chances 0.1 for item 1 and 0.2 for item 2, a roll of 0.25 passes 0.1 and then stops at
	/// 0.3, giving item 2. Any chance left below 1 means no drop. MotherDrop adds nothing, so it
	/// can never be picked. Indexes are cast to ItemType, so the item values must run from 0 to
	/// Count - 1.
	/// </summary>
	public static ItemType GetRandomItem()
	{
        float rand = UnityEngine.Random.value;
        float cumulativeChance = 0;
        for(int i =0; i<DropChanceLevels.Count; i++)
        {
            if(i != (int)ItemType.MotherDrop)       //mother bonus is a special
            {
                cumulativeChance += GetDropChance((ItemType)i);
            }
            if(rand < cumulativeChance)
            {
                return (ItemType)i;
            }
        }
        
        return ItemType.None; 
	}
	
	public static ItemType GetRandomMotherDrop()
	{
		if (alwaysDropItem != ItemType.None)
		{
			return alwaysDropItem;
		}
		
		// Scaling the roll to the total chance means an item is normally picked, unlike
		// GetRandomItem, which can give None.
		float rand = UnityEngine.Random.Range(0f, TotalDropChance);
        float cumulativeChance = 0;
        for(int i =0; i<DropChanceLevels.Count; i++)
        {
            if(i != (int)ItemType.MotherDrop)       //mother bonus is a special
            {
                cumulativeChance += GetDropChance((ItemType)i);
            }
            if(rand < cumulativeChance)
            {
                return (ItemType)i;
            }
        }
        
        return ItemType.None; 
		
	}
	
	public static void ActivateMilfHunter(DragonHead head)
	{
		// Closing a running timer means a second activation restarts the full duration instead of
		// adding to it.
		if (milfHunterTimer != null)
		{
			milfHunterTimer.Close(false);
		}
		
	    if(head.DragonSharedMaterial != null)
        {
            // The shared material fades to 20% alpha while the effect runs, and the Elapsed
            // handler restores it.
            head.DragonSharedMaterial.color = new Color(1f, 1f, 1f, .2f);
        }
		isMilfHunterActive = true;
		
		milfHunterTimer = Timer.Create();
		milfHunterTimer.Interval = ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.MilfHunter][UpgradeLevels[UpgradeType.MilfHunter]].value;
		
		milfHunterTimer.Elapsed += delegate {
		    isMilfHunterActive = false;
		    milfHunterTimer = null;
            if(head.DragonSharedMaterial != null)
            {
                head.DragonSharedMaterial.color = new Color(1f, 1f, 1f, 1f);
            }
            Debug.Log("deactivate milfHunter");
			};
		
		
		
		milfHunterTimer.Run();
	}
	
	public static void ActivateInvincible()
	{
		if (invincibleTimer == null)
		{
            invincibleTimer = Timer.Create();
            invincibleTimer.Interval = ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.Invincible][UpgradeLevels[UpgradeType.Invincible]].value;
            invincibleTimer.Elapsed += delegate {
			    isInvincible = false;
			    invincibleTimer.Close(false);
			    invincibleTimer = null;
			    SoundManager.Instance.CrossfadeMusic(MusicID.Invincible, MusicID.Ingame, .5f);
			};
			
			invincibleTimer.Run();
		}
		else
		{
			// A repeat activation while the timer runs adds 5 to the interval instead of starting
			// a new timer.
			invincibleTimer.Interval += 5f;
		}
		
		// The music changes only on the switch into invincibility, so stacked activations do not
		// crossfade again.
		if (!isInvincible)
		{
			SoundManager.Instance.CrossfadeMusic(MusicID.Ingame, MusicID.Invincible, .5f);
			isInvincible = true;
		}
	}
	
	public static void ActivateMotherReset(DragonHead mother)
	{
		mother.MotherReset(ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.MotherReset][UpgradeLevels[UpgradeType.MotherReset]].value);
	}
	
	public static void ActivateLaserShot()
	{
		hasLasershot = true;
		if (lasershotTimer == null)
		{
			lasershotTimer = Timer.Create();
			lasershotTimer.Interval = ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.LaserShot][UpgradeLevels[UpgradeType.LaserShot]].value;
			
			lasershotTimer.Elapsed += delegate { 
				Debug.Log("disable lasershot"); 
				hasLasershot = false;  
				lasershotTimer = null;
			};
			
			lasershotTimer.Run();
		}
		else
		{
			// Each repeat activation adds a full level-based duration to the running timer.
			lasershotTimer.Interval += ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.LaserShot][UpgradeLevels[UpgradeType.LaserShot]].value;
		}
	}
	
	/// <summary>
	/// The effect plays at once, and the clear follows 0.5 later on a new timer, one per call.
	/// </summary>
	public static void ActivateClearScreen(DragonHead head, Element element)
	{
		head.guard.clearScreenEffect.Play();
		
		Timer timer = Timer.Create("ClearScreenTimer");
		timer.Interval = 0.5f;
		timer.Elapsed += delegate { head.ClearScreen(element);  };
		timer.Run ();
	}
	
	
   /// <summary>
   /// Assumes levels run from 0 without gaps, so a count of 4 rows gives a maximum of 3. Types with
   /// no upgrade rows give 0.
   /// </summary>
   public static int GetMaxUpgradeLevel(UpgradeType type)
   {
        if(ItemDB.Items[ItemUpgradeType.Upgrade].ContainsKey(type))
        {
            return ItemDB.Items[ItemUpgradeType.Upgrade][type].Count-1;
        }
        return 0;
   }
   
   public static int GetMaxChanceLevel(ItemType type)
   {
        // Throws if the item has no same-named UpgradeType.
        UpgradeType utype = type.ToUpgradeType();
        if(ItemDB.Items[ItemUpgradeType.Chance].ContainsKey(utype))
        {
            return ItemDB.Items[ItemUpgradeType.Chance][utype].Count-1;
        }
        return 0;
   }
	
   
   /// <summary>
   /// Gives 1, 2, 3, 5, 8 for levels 0 to 4, so level 3 is 2 + 3 = 5. The number of recursive calls
   /// grows exponentially with the level. The level must not be negative, or the recursion never
   /// reaches a base case.
   /// </summary>
   public static int GetFiboLevel(int level)
   {
        if(level == 0)
            return 1;
        if(level == 1)
            return 2;
            
        return GetFiboLevel(level-1) + GetFiboLevel(level - 2);
   }
}
