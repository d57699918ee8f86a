/*
 * Lazily loads the item and upgrade table from the tab-separated "TextAssets/itemsAndUpgrades"
 * resource the first time either property is read. The first read of either property fills both
 * fields, so a second parse does not happen. Skin rows go into a flat list. Every other row goes
 * into a lookup by item type, then upgrade type, then level, which the shop and upgrade code index
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ItemDB
{
    private static Dictionary<ItemUpgradeType, Dictionary<UpgradeType, Dictionary<int, ShopItem>>> items;
    public static Dictionary<ItemUpgradeType, Dictionary<UpgradeType, Dictionary<int, ShopItem>>> Items
    {
        get
        {
            if(items == null)   ParseItems();
            return items;
        }
    }
    
    private static List<ShopItem> skins;       
    public static List<ShopItem> Skins
    {
        get
        {
            if(skins == null)   ParseItems();
            return skins;
        }
    }
    
    private static void ParseItems()
    {
        items = new Dictionary<ItemUpgradeType, Dictionary<UpgradeType, Dictionary<int, ShopItem>>>();
        skins = new List<ShopItem>();
        
        
        CsvReader<ShopItem> reader = new CsvReader<ShopItem>("TextAssets/itemsAndUpgrades", "\t", true);
        
        foreach(ShopItem item in reader.Table)
        {
            if(item.upgradeType != UpgradeType.Skin)
            {
                if(!items.ContainsKey(item.type))
                {
                    items.Add(item.type, new Dictionary<UpgradeType, Dictionary<int, ShopItem>>());
                }
                
                if(!items[item.type].ContainsKey(item.upgradeType))
                {
                    items[item.type].Add(item.upgradeType, new Dictionary<int, ShopItem>());
                }
                
                Debug.Log(item.type + " " + item.upgradeType);
                // Two rows with the same type, upgradeType and level make Dictionary.Add throw.
                // That leaves the skins list unfilled past that point, and the next property read
                // rebuilds neither field because items is already set.
                items[item.type][item.upgradeType].Add(item.level, item);
            }
            else
            {
                Debug.Log("Add " + item.bodypart + " " + item.style);
                skins.Add(item);
            }
        }
    }
}
