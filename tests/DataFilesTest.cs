/*
 * Checks the shipped data in one NUnit test, in a fixed order. It covers the raw form of every
 * file under Resources/TextAssets, then the upgrade and chance tracks and skins in ItemDB with
 * their menu sprites. It then checks the UV rectangles read for faces, babies, bolts, messages,
 * boss parts and dragons, the background sets, and the dictionary in each GameLanguages value. All
 * checks sit in one method, so the first failed assert hides the ones after it. GameDictionary is
 * static state: the method loads each language in turn and ends on English.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    /// <summary>Loads each data file through the game's own readers; every lookup the game makes must find its entry.</summary>
    [TestFixture]
    public class DataFilesTest
    {
        /// <summary>
        /// The three elements that get their own bolt, egg, head, torso and dragon frames below;
        /// Element.Standard is checked only for the dead dragon frame.
        /// </summary>
        static readonly Element[] Elements = { Element.Fire, Element.Ice, Element.Magic };

        /// <summary>
        /// Passes only for a rectangle of positive size inside the unit square, edges included: x
        /// 0.8 with width 0.2 ends at exactly 1 and passes, while width 0.25 reaches 1.05 and
        /// fails.
        /// </summary>
        static void CheckRect(Rect r, string what)
        {
            Assert.IsTrue(r.x >= 0 && r.y >= 0 && r.width > 0 && r.height > 0 && r.x + r.width <= 1 && r.y + r.height <= 1,
                what + " has UVs outside 0..1 or an empty size");
        }

        /// <summary>
        /// True only when both strings, one per language, are non-null and non-empty.
        /// </summary>
        static bool Filled(string a, string b) { return !string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b); }

        [Test]
        public void DataFilesLoadAndEveryLookupFindsItsEntry()
        {
            // Form: UTF-8 without BOM, LF only, one final newline, no blank lines.
            foreach (string file in Directory.GetFiles(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "TextAssets"), "*", SearchOption.AllDirectories))
            {
                // The bytes are read raw because File.ReadAllText would detect and drop a leading
                // BOM, leaving nothing for the check below to see.
                byte[] bytes = File.ReadAllBytes(file);
                string text = System.Text.Encoding.UTF8.GetString(bytes);
                Assert.IsFalse(bytes.Length > 2 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF, file + " starts with a BOM");
                // A doubled newline marks a blank line anywhere, a trailing one included, so
                // together with the next check each file ends in exactly one newline.
                Assert.IsFalse(text.Contains("\r") || text.Contains("\n\n"), file + " has CR or blank lines");
                Assert.IsTrue(text.EndsWith("\n"), file + " lacks its final newline");
            }

            // itemsAndUpgrades, Upgrade track: level 0 for every non-Skin type, contiguous levels.
            Dictionary<UpgradeType, Dictionary<int, ShopItem>> upgrades = ItemDB.Items[ItemUpgradeType.Upgrade];
            // Shop tabs seen on level-0 rows; the upgrade track has to feed both the Upgrade and
            // the Item tab.
            HashSet<ShopItemType> tabs = new HashSet<ShopItemType>();
            // Counts rows carrying an unlock text across all types; exactly three are expected
            // after the loop.
            int gated = 0;
            foreach (UpgradeType t in Enum.GetValues(typeof(UpgradeType)))
            {
                if (t == UpgradeType.Skin) continue;
                Assert.IsTrue(upgrades.ContainsKey(t) && upgrades[t].ContainsKey(0), "no level 0 for " + t);
                Assert.IsTrue(MenuAsset.Uvs.ContainsKey(t.ToString()), "no menu asset " + t);
                // Levels must run from 0 to max with no gaps: max comes from the count and every
                // key in that range is then required, so keys 0, 1 and 3 give a count of 3, max 2,
                // and fail on the missing level 2.
                int max = upgrades[t].Count - 1;
                // At most six rows, levels 0 to 5.
                Assert.IsTrue(max <= 5, t + " has more levels than the level display shows");
                tabs.Add(upgrades[t][0].shopItemType);
                for (int level = 0; level <= max; level++)
                {
                    Assert.IsTrue(upgrades[t].ContainsKey(level), t + " misses level " + level);
                    ShopItem row = upgrades[t][level];
                    Assert.IsTrue(Filled(row.textEN, row.textDE) && Filled(row.nameEN, row.nameDE), t + " " + level + " lacks text or name");
                    // Level 0 is what the player starts with, so only bought levels need a button
                    // text and a price above 0.
                    if (level > 0)
                        Assert.IsTrue(Filled(row.buttonTextEN, row.buttonTextDE) && row.costs > 0, t + " " + level + " lacks a button text or price");
                    if (row.unlockTextEN != null || row.unlockTextDE != null)
                    {
                        gated++;
                        // The kinds of lock the shop knows: shot slots, an item slot, or the player level.
                        string kind = row.unlockTextEN.Contains("<slots>") ? "<slots>" : row.unlockTextEN.Contains("<itemslots>") ? "<itemslots>" : "<level>";
                        // The tag tests cannot mix up, since "<itemslots>" does not contain
                        // "<slots>" (the character before "slots" is "m"); a text with neither tag
                        // counts as a level lock, and the German text must carry the same tag.
                        Assert.IsTrue(level > 0 && row.unlockTextDE.Contains(kind), t + " " + level + " gate");
                        // An item-slot lock needs no upgrade points; every other lock needs a
                        // player level above 0.
                        Assert.IsTrue(kind == "<itemslots>" ? row.neededUpgradePoints == 0 : row.neededPlayerLevel > 0, t + " " + level + " gate");
                    }
                }
            }
            Assert.AreEqual(3, gated, "gated levels");
            Assert.IsTrue(tabs.Contains(ShopItemType.Upgrade) && tabs.Contains(ShopItemType.Item), "both shop tabs need entries");
            // Level-0 values are compared exactly as floats: MorePoints starts at 1 and
            // FasterMulti at 0.
            Assert.AreEqual(1f, upgrades[UpgradeType.MorePoints][0].value);
            Assert.AreEqual(0f, upgrades[UpgradeType.FasterMulti][0].value);
            // Scene bounds: 5 shot slots with 3 at start, 4 shield graphics, 3 item slots, 6 babies.
            Assert.IsTrue(Upgrades.GetMaxUpgradeLevel(UpgradeType.MoreBalls) <= 2, "MoreBalls");
            Assert.IsTrue(Upgrades.GetMaxUpgradeLevel(UpgradeType.BiggerShield) <= 3, "BiggerShield");
            Assert.IsTrue(Upgrades.GetMaxUpgradeLevel(UpgradeType.ItemSlots) <= 3, "ItemSlots");
            Assert.IsTrue(Upgrades.GetMaxUpgradeLevel(UpgradeType.MoreSheepsSlots) <= 3, "MoreSheepsSlots");

            // Chance track and item sprites for every item type.
            foreach (ItemType it in Enum.GetValues(typeof(ItemType)))
            {
                // None has no sprite or chance rows; every other item needs chance levels 0 to 2
                // under the upgrade type that ToUpgradeType maps it to.
                if (it == ItemType.None) continue;
                Assert.IsTrue(MenuAsset.Uvs.ContainsKey(it.ToString()), "no menu asset " + it);
                for (int level = 0; level <= 2; level++)
                    Assert.IsTrue(ItemDB.Items[ItemUpgradeType.Chance][it.ToUpgradeType()].ContainsKey(level), "no chance row " + it + " " + level);
            }

            // Skins: a menu asset each; helmets need faces, babies need all sizes.
            Assert.IsTrue(ItemDB.Skins.Count > 0, "no skins");
            // Both lists start with Viking and Sheep so their faces and sizes are checked even if
            // no skin row names them; a style listed twice is just checked twice.
            List<GuardType> helmets = new List<GuardType> { GuardType.Viking };
            List<GuardType> babies = new List<GuardType> { GuardType.Sheep };
            foreach (ShopItem s in ItemDB.Skins)
            {
                // The sprite name is built from part and style, so Helmet with Elk gives
                // SkinHelmetElk; it must be both a MenuAssetName member and a key in the UV table.
                string asset = "Skin" + s.bodypart + s.style;
                Assert.AreEqual(ShopItemType.Skin, s.shopItemType, asset);
                Assert.IsTrue(Enum.IsDefined(typeof(MenuAssetName), asset) && MenuAsset.Uvs.ContainsKey(asset), "no menu asset " + asset);
                Assert.IsTrue(Filled(s.textEN, s.textDE) && Filled(s.nameEN, s.nameDE), asset + " lacks text or name");
                if (s.bodypart == SkinnablePart.Helmet) helmets.Add(s.style);
                if (s.bodypart == SkinnablePart.Baby) babies.Add(s.style);
            }
            // Each helmet style needs a face in all three phases.
            foreach (GuardType h in helmets)
                foreach (GuardPhase p in new[] { GuardPhase.Standard, GuardPhase.Attack, GuardPhase.Block })
                    CheckRect(Guard.GetCharUvs(h, BodyType.Face, p), "face " + h + " " + p);
            // Every BabySize of each baby style, looked up under the skin key that ToBabySkin
            // gives.
            foreach (GuardType b in babies)
                foreach (BabySize size in Enum.GetValues(typeof(BabySize)))
                    CheckRect(DragonBaby.Uvs[b.ToBabySkin()][size], "baby " + b + " " + size);
            CheckRect(Guard.GetUvs(GuardUvType.Hammer, Element.Fire), "hammer");

            // Menu atlases, kill messages, packages.
            foreach (string key in new[] { "ItemslotRund", "Offerwall" })
                Assert.IsTrue(MenuAsset.Uvs.ContainsKey(key), "no menu asset " + key);
            foreach (string key in new[] { "Sharpshooter", "Collector", "Multikill", "Eradicator", "Bosshunter" })
                CheckRect(GameMessage.UVs[key], "message " + key);
            // Each package needs a shop entry with a positive value and a menu sprite named after
            // its enum member.
            foreach (UpgradePackage package in Enum.GetValues(typeof(UpgradePackage)))
                Assert.IsTrue(Shop.ShopItems.ContainsKey(package) && Shop.ShopItems[package].value > 0 && MenuAsset.Uvs.ContainsKey(package.ToString()), "package " + package);

            // Boss, dragon and bolt atlases.
            typeof(DragonHead).GetMethod("ParseUVs", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // bossAtlasUVs is filled by the reflective call to DragonHead's private static
            // ParseUVs just above, made with no instance and no arguments.
            foreach (Element e in Elements)
            {
                CheckRect(Guard.GetUvs(GuardUvType.Bolt, e), "bolt " + e);
                // Egg frames 1 and 2 are checked for every UpdateVersion, head frames 0 to 2 and
                // torso parts 0 to 3 only for Standard.
                foreach (UpdateVersion v in Enum.GetValues(typeof(UpdateVersion)))
                    for (int s = 1; s <= 2; s++) CheckRect(DragonHead.bossAtlasUVs[v][BossAtlasType.Egg][e][s], "egg " + v + " " + e + " " + s);
                foreach (int s in new[] { 0, 1, 2 }) CheckRect(DragonHead.bossAtlasUVs[UpdateVersion.Standard][BossAtlasType.Head][e][s], "head " + e + " " + s);
                for (int s = 0; s <= 3; s++) CheckRect(DragonHead.bossAtlasUVs[UpdateVersion.Standard][BossAtlasType.Torso][e][s], "part " + e + " " + s);
            }
            foreach (EnemyType t in new[] { EnemyType.Light, EnemyType.Medium, EnemyType.Heavy })
            {
                CheckRect(Dragon.GetUvCoordinates(t, Element.Standard, AnimationType.Dead), "dead " + t);
                foreach (Element e in Elements)
                    foreach (AnimationType a in new[] { AnimationType.HeadClosed, AnimationType.HeadOpen, AnimationType.Torso })
                    {
                        Rect r = Dragon.GetUvCoordinates(t, e, a);
                        // A torso rectangle is tripled in width before the check, so three frames
                        // side by side must fit: x 0.4 with width 0.2 spans to 1.0 and passes,
                        // width 0.21 reaches 1.03 and fails.
                        CheckRect(a == AnimationType.Torso ? new Rect(r.x, r.y, r.width * 3, r.height) : r, "dragon " + t + " " + e + " " + a);
                    }
            }

            // Background sets: at least one, no empty set.
            string[] sets = (Resources.Load("TextAssets/Background_Atlas") as TextAsset).text.TrimEnd('\n').Split('\n');
            // The final newline is trimmed before splitting, or the split would leave an empty
            // last entry that fails here; a line of only commas trims to nothing and also fails.
            Assert.IsTrue(sets.Length > 0 && Array.TrueForAll(sets, s => s.Trim(',').Length > 0), "background sets");

            // Dictionary: every key in both languages, 12 tutorial lines, the placeholders the code replaces.
            Assert.IsTrue(GameDictionary.CheckDictKeys(), "dictionary misses keys");
            // Each entry is a DictKey name followed by the placeholders its text must keep, split
            // on spaces in the loop.
            string[] placeholders = {
                "ShopPurchaseConfirmationText <name> <points>", "LabelReachedLevel <level>",
                "KillDragonsNumColorTimeChallenge <element> <numToKill>", "KillDragonsNumColorTimeCompleted <numToKill> <time> <element>",
                "KillMotherTimeCompleted <time>", "RecoilShotsChallenge <numShots>", "ReachComboChallenge <comboLevel>",
                "KillMotherPartsChallenge <parts>", "HitEggsColorChallenge <element> <numEggs>", "HitEggsNumChallenge <numEggs>",
                "ClearDragonsChallenge <numDragons>", "ClearDragonsCompleted <numDragons> <time>" };
            foreach (GameLanguages lang in Enum.GetValues(typeof(GameLanguages)))
            {
                // Load switches the static dictionary, so GetLines and GetKey below read this
                // language.
                GameDictionary.Load(lang);
                Assert.AreEqual(12, GameDictionary.GetLines(DictKey.Tutorial).Length, "tutorial lines in " + lang);
                foreach (string line in placeholders)
                {
                    string[] parts = line.Split(' ');
                    // Enum.Parse throws if the first word is not a DictKey member, which fails the
                    // test too.
                    string text = GameDictionary.GetKey((DictKey)Enum.Parse(typeof(DictKey), parts[0]));
                    for (int i = 1; i < parts.Length; i++)
                        Assert.IsTrue(text.Contains(parts[i]), parts[0] + " lacks " + parts[i] + " in " + lang);
                }
            }
            // Leaves the shared dictionary on English for whatever runs next in this process.
            GameDictionary.Load(GameLanguages.ENGLISH);
        }
    }
}
