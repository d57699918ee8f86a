/*
 * Defines the shop's data rows and the purchase flow. AShopItem holds localized texts and a cost,
 * ShopItem adds the upgrade, level and skin fields read from ItemDB, and UpgradePackageData
 * describes a point package bought through billing. Buying takes two steps: BuyItem checks the
 * item and stores it as currentItem, and ExecuteBuy applies the stored item and clears it. For
 * packages, BuyItem also starts a billing purchase, and the billing callback credits points and
 * updates the controller registered by RegisterMenuController, which must be set before a purchase
 * completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AShopItem
{
  	public float value;
   	public float costs;
    public string textDE;
    public string textEN;
    public string nameDE;
    public string nameEN;
    public ShopItemType shopItemType; 
    
    /// <summary>
    /// German only when the language is GERMAN. Any other language gets the English text.
    /// </summary>
    public string Text {
        get {
            switch(DragonDefenderGameData.Instance.Language)
            {
                case GameLanguages.ENGLISH:
                    return textEN;
                
                case GameLanguages.GERMAN:
                    return textDE;
                
                default:
                    return textEN;
            }
        }
    }
    
    
    public string Name {
        get {
            switch(DragonDefenderGameData.Instance.Language)
            {
                case GameLanguages.ENGLISH:
                    return nameEN;
                
                case GameLanguages.GERMAN:
                    return nameDE;
                
                default:
                    return nameEN;
            }
        }
    }   
	
}

public class ShopItem : AShopItem {
    
    public UpgradeType upgradeType;
    public ItemUpgradeType type;
    public int level;
    public int neededPlayerLevel;
    public int neededUpgradePoints;         
    public GuardType style;
    public SkinnablePart bodypart;
    
  
    
    public string unlockTextDE;
    public string unlockTextEN;
    public string buttonTextDE;
    public string buttonTextEN;
    public string UnlockText
    {
        get{
            switch(DragonDefenderGameData.Instance.Language)
            {
                case GameLanguages.GERMAN:
                    return unlockTextDE;
                
                case GameLanguages.ENGLISH:
                    return unlockTextEN;
                
                default:
                    return unlockTextEN;
            }
        }            
    }
    
    public string ButtonText
    {
        get{
            switch(DragonDefenderGameData.Instance.Language)
            {
                case GameLanguages.ENGLISH:
                    return buttonTextEN;
                
                case GameLanguages.GERMAN:
                    return buttonTextDE;
                
                default:
                    return buttonTextEN;
            }
        }            
    }
    

    
   
}

public static class Shop
{   
    private static AShopItem currentItem;
    private static MainMenuGUIController controller;
    private static Dictionary<UpgradePackage, UpgradePackageData> shopItems;
    public static Dictionary<UpgradePackage, UpgradePackageData> ShopItems
    {
        get
        {
            if(shopItems == null)
            {
                ParseFile();
            }
            return shopItems;
        }
    }
    
    /// <summary>
    /// Loads the package table from the upgrade packages file under Resources. A package listed
    /// twice makes Dictionary.Add throw.
    /// </summary>
    private static void ParseFile()
    {
        shopItems = new Dictionary<UpgradePackage, UpgradePackageData>();
        
        CsvReader<UpgradePackageData> reader = new CsvReader<UpgradePackageData>("TextAssets/" + Globals.upgradePackagesFile, "\t", true);
        
        foreach(UpgradePackageData p in reader.Table)
        {
            shopItems.Add(p.package, p);
        }
        
    }
  
    public static void RegisterMenuController(MainMenuGUIController controller)
    {
        Shop.controller = controller;
    }
    
    /// <summary>
    /// Stores the item and returns true when it may be bought. Nothing is spent here. A ShopItem is
    /// only checked against UpgradePoints, and ExecuteBuy deducts the cost later.
    /// </summary>
    public static bool BuyItem(AShopItem item)
    {
        if(item is ShopItem)
        {
        
            if(DragonDefenderGameData.Instance.UpgradePoints >= item.costs)
            {
                currentItem = item;
                return true; 
            }
            return false;
        }   
        else if(item is UpgradePackageData)
        {
            // Removing before adding keeps exactly one subscription, so repeated package purchases
            // do not credit points more than once per completion.
            BillingWrapper.Instance.PurchaseCompleted -= HandleBillingWrapperInstancePurchaseCompleted;
            BillingWrapper.Instance.PurchaseCompleted += HandleBillingWrapperInstancePurchaseCompleted;
            currentItem = item;
            UpgradePackageData up = item as UpgradePackageData;
            BillingWrapper.Instance.Purchase(up.package.ToString(), String.Empty);
            return true;
        }
        
        Debug.LogWarning("Unrecognized item " + item.Name);
        
        return false;
    }

    /// <summary>
    /// productId must be an UpgradePackage name, or Enum.Parse throws. The lookup uses the
    /// shopItems field directly, so ShopItems must have been read before a purchase completes.
    /// </summary>
    static void HandleBillingWrapperInstancePurchaseCompleted (object sender, PurchaseStateInfo e)
    {
        if(e.purchaseState == BillingWrapper.PurchaseState.PurchaseStateCompleted)
        {
            Debug.Log ("purchase complete: " + e.productId);
            
            UpgradePackage item = (UpgradePackage) Enum.Parse(typeof(UpgradePackage), e.productId);
            DragonDefenderGameData.Instance.UpgradePoints += (int)shopItems[item].value;
            controller.UpdateInfo();
        }
        else
        {
            Debug.Log ("purchase of " + e.productId + " failed");
        }
        
        // Saving and hiding the loading label happen whether the purchase succeeded or failed.
        DragonDefenderGameData.Instance.Save();
        controller.HideLoadingLabel();
    }
    
    /// <summary>
    /// Executes the buy.
    /// </summary>
    public static void ExecuteBuy()
    {   
        // With no stored item neither branch runs, but currentItem is still cleared and progress
        // is still reported.
        Debug.Log("buy " + currentItem);
        if(currentItem is ShopItem)
        {
            ShopItem item = currentItem as ShopItem;
            
            if(item.type == ItemUpgradeType.Chance)
            {
                Debug.Log("chance");
                // Chance items raise the drop chance level of the ItemType mapped from
                // upgradeType, not the upgrade level.
                Upgrades.DropChanceLevels[item.upgradeType.ToItemType()]++;
            }
            else if(item.shopItemType == ShopItemType.Skin)
            {
                // A bought skin is added to the available styles and worn at once.
                DragonDefenderGameData.Instance.AvailableSkins[item.bodypart].Add(item.style);
                DragonDefenderGameData.Instance.ActiveSkins[item.bodypart] = item.style;
            }
            else
            {
                Debug.Log("upgrade");
                Upgrades.UpgradeLevels[item.upgradeType]++;
            }
            
            
            // The cast truncates, so a cost of 2.9 deducts 2 points.
            DragonDefenderGameData.Instance.UpgradePoints -= (int)item.costs;
            DragonDefenderGameData.Instance.Save();
            
            Google.analytics.logEvent("/Purchase", item.type.ToString(), item.upgradeType.ToString());
        }
        else if(currentItem is UpgradePackageData)
        {
            UpgradePackageData item = currentItem as UpgradePackageData;
            
            DragonDefenderGameData.Instance.UpgradePoints += (int)item.value;
            

        }
      
         
        currentItem = null;
        // Reporting here lets upgrade achievements update right after a purchase.
        AchievementManager.ReportProgress();
    }
    
    /// <summary>
    /// Returns the level the next purchase would reach, one above the current one, so a current
    /// level of 2 gives 3. Non-ShopItem items give 0.
    /// </summary>
    public static int GetCurrentItemLevel(AShopItem item)
    {
        if(item is ShopItem)
        {
            ShopItem i = item as ShopItem;
            if(i.type == ItemUpgradeType.Chance)
            {
                return (Upgrades.DropChanceLevels[i.upgradeType.ToItemType()] + 1);
            }
            else
            {
                
                return (Upgrades.UpgradeLevels[i.upgradeType]  + 1);
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Returns the ItemDB row for the next level, or null once no such level exists, meaning the
    /// item is maxed. For a package it returns the ShopItems entry for the same package.
    /// </summary>
    public static AShopItem GetCurrentItem(AShopItem item)
    {
        if(item is ShopItem)
        {
            ShopItem i = item as ShopItem;
            int nextLevel = GetCurrentItemLevel(item);
            
            if(ItemDB.Items[i.type][i.upgradeType].ContainsKey(nextLevel)) 
                return ItemDB.Items[i.type][i.upgradeType][nextLevel];
            else return null;
        }
        else
        {
            return ShopItems[(item as UpgradePackageData).package];
        }
        
        
    }
    
    
    
    
    
}


public class UpgradePackageData : AShopItem, IComparable<UpgradePackageData>
{
   public UpgradePackage package;
    
    
    /// <summary>
    /// Orders packages by cost, cheapest first.
    /// </summary>
    public int CompareTo(UpgradePackageData obj)
    {
        return costs.CompareTo(obj.costs);
    }
}
