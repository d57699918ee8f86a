/*
 * Drives the built game's menus end to end through GameRun. Each test writes a save into a new
 * data folder, plays a command script, and checks both the printed screens and the save the game
 * wrote back. Play starts every script with a click on ButtonPlay, which reaches the menu because
 * the saves come from GameRun.Watched, and ends it with quit. Output is split on the screen
 * marker, so index 0 holds what was printed before the first look, and index n holds the n-th look
 * plus everything printed after it until the next.
 */
using System;
using NUnit.Framework;

/// <summary>
/// The main menu and shop jobs, played through the built program from a save whose tutorial is
/// watched.
/// </summary>
[TestFixture]
public class MenuTests
{
	/// <summary>
	/// Set by every Play call, so a LoadSave after a second Play reads the second run's folder.
	/// </summary>
	string dir;

	/// <summary>
	/// Extra args go to the game's command line, as the Android platform switch does in the rewards
	/// test.
	/// </summary>
	string Play(DragonDefenderGameData save, string commands, params string[] args)
	{
		dir = GameRun.NewDataDir();
		GameRun.WriteSave(dir, save);
		return GameRun.Play(dir, "click ButtonPlay\nwait 2\n" + commands + "\nquit", args);
	}

	/// <summary>Steps through the shop list, one frame a step: right for a positive count, left for a negative one.</summary>
	static string Steps(int count)
	{
		// Steps(-3) gives three left steps; zero gives an empty string.
		return string.Concat(System.Linq.Enumerable.Repeat(count > 0 ? "axis Horizontal 1\n" : "axis Horizontal -1\n", Math.Abs(count)));
	}

	[Test]
	public void ShopTabsFillTheListAndTheAxisMovesThroughIt()
	{
		// Eight steps right reach the last of the eight items, and seven steps left the first again.
		string items = "click ButtonItems\nwait 1\n" + Steps(8) + Steps(-7) + "wait 1\nlook";
		// Screens in order: the first upgrade, the second after one step right, the Items, Skins
		// and Shop tabs, then the Items tab after the steps in items.
		string output = Play(GameRun.Watched(5), "click ButtonUpgrades\nwait 1\nlook\naxis Horizontal 1\nwait 1\nlook\nclick ButtonItems\nwait 1\nlook\nclick ButtonSkins\nwait 1\nlook\nclick ButtonShop\nwait 1\nlook\n" + items);

		string[] screens = output.Split("--- screen");
		// One entry before the first look plus six looks.
		Assert.AreEqual(7, screens.Length);
		StringAssert.Contains("ShopItemDescription/Text: Your shield holds 3 bolts.", screens[1]);
		StringAssert.Contains("Costs/Text: 4", screens[1]);
		StringAssert.Contains("Icon0/UpgradeOff", screens[1]);
		StringAssert.Contains("ShopItemDescription/Text: Combo levels need all their points.", screens[2]);
		StringAssert.Contains("ShopItemDescription/Text: A beaten mother drops a life 10% of the time.", screens[3]);
		StringAssert.Contains("ButtonUpgradeSingle/Text: Buy", screens[4]);
		StringAssert.Contains("ShopItemDescription/Text: A hammer with a pig head.", screens[4]);
		StringAssert.Contains("ShopItemDescription/Text: 400 upgrade points.", screens[5]);
		// Screen 6 shows the Items tab's first item again, as on screen 3; with eight items that
		// holds only if the surplus eighth step right stays on the last one.
		StringAssert.Contains("ShopItemDescription/Text: A beaten mother drops a life 10% of the time.", screens[6]);
	}

	[Test]
	public void BuyingAnUpgradeTakesThePointsOrOpensTheNoMoneyPopup()
	{
		// With 5 points the first buy at 4 leaves 1; the second buy then finds too few points and
		// opens the popup.
		string output = Play(GameRun.Watched(5), "click ButtonUpgrades\nwait 1\nclick ButtonUpgradeSingle\nwait 1\nlook\nclick ButtonConfirm\nwait 1\nlook\nclick ButtonUpgradeSingle\nwait 1\nlook\nclick ButtonFree\nwait 1\nlook");

		string[] screens = output.Split("--- screen");
		StringAssert.Contains("Label/Text: Buy More Slots for 4 points?", screens[1]);
		StringAssert.Contains("LabelCoins/Text: 1", screens[2]);
		StringAssert.Contains("Icon0/UpgradeOn", screens[2]);
		StringAssert.Contains("Label/Text: You do not have enough points.", screens[3]);
		// The popup's Free! button, in front of the menu's own, opens the offer wall, not the points packages.
		StringAssert.Contains("Offer wall would show here", screens[3]);
		// This line would show the points packages being opened.
		StringAssert.DoesNotContain("init InApp", screens[3]);
		StringAssert.Contains("Label/Text: You do not have enough points.", screens[4]);
		DragonDefenderGameData save = GameRun.LoadSave(dir);
		// One level bought, and 5 minus 4 points left.
		Assert.AreEqual(1, save.upgradeLevels[UpgradeType.MoreBalls]);
		Assert.AreEqual(1, save.UpgradePoints);
	}

	[Test]
	public void UnlockingAGatedLevelPaysItsPointsOrOpensTheNoMoneyPopup()
	{
		// The lock lies over the buy button: a tap there opens the unlock popup.
		string Unlock = "click ButtonUpgrades\nwait 1\n" + Steps(5) + "wait 1\nlook\nclick ButtonUpgradeSingle\nwait 1\nlook\nclick ButtonConfirm\nwait 1\nlook";
		DragonDefenderGameData data = GameRun.Watched(5);
		// With BiggerShield at 2 the next level, 3, is the gated one: unlocking it takes its 3
		// points from 5, leaving 2.
		data.upgradeLevels[UpgradeType.BiggerShield] = 2;
		string output = Play(data, Unlock);

		string[] screens = output.Split("--- screen");
		StringAssert.Contains("ButtonLock3/Text", screens[1]);
		StringAssert.Contains("Label/Text: Reach level 5 or pay 3 points to unlock.", screens[2]);
		StringAssert.Contains("LabelCoins/Text: 2", screens[3]);
		DragonDefenderGameData save = GameRun.LoadSave(dir);
		Assert.AreEqual(2, save.UpgradePoints);
		// The unlock is stored as level 3 while the bought level stays 2, so unlocking does not
		// buy the level.
		Assert.AreEqual(3, save.UnlockedUpgrades[ItemUpgradeType.Upgrade][UpgradeType.BiggerShield]);
		Assert.AreEqual(2, save.upgradeLevels[UpgradeType.BiggerShield]);

		// The same save object is written again with 2 points, below the price of 3, into a new
		// folder.
		data.UpgradePoints = 2;
		output = Play(data, Unlock);
		StringAssert.Contains("Label/Text: You do not have enough points.", output.Split("--- screen")[3]);
		Assert.AreEqual(0, GameRun.LoadSave(dir).UnlockedUpgrades[ItemUpgradeType.Upgrade][UpgradeType.BiggerShield]);

		// Clear Screen waits for five shot slots: confirming jumps back to the first item. Item
		// stacks wait for an item slot: confirming pays nothing and the lock stays until one is bought.
		// The lock leaves the tab buttons their taps.
		string Right7 = Steps(7) + "wait 1\nlook\n";
		const string TapAndConfirm = "click ButtonUpgradeSingle\nwait 1\nlook\nclick ButtonConfirm\nwait 1\nlook\n";
		// Screens 1 to 3 hold the Items tab's eighth item, its popup and the jump back; 4 to 6 the
		// locked stack level and a confirm that pays nothing; 7 and 8 buy the slot six steps in; 9
		// shows the lock gone and the last pair buys the stack.
		string[] screens2 = Play(GameRun.Watched(5), "click ButtonItems\nwait 1\n" + Right7 + TapAndConfirm + "click ButtonUpgrades\nwait 1\n" + Right7 + TapAndConfirm +
			"click ButtonUpgrades\nwait 1\n" + Steps(6) + TapAndConfirm + Steps(1) + "wait 1\nlook\n" + TapAndConfirm).Split("--- screen");
		StringAssert.Contains("ButtonLock3/Text: Unlock", screens2[1]);
		StringAssert.Contains("Label/Text: Buy More Slots up to level 2 to unlock.", screens2[2]);
		StringAssert.Contains("ShopItemDescription/Text: A beaten mother drops a life 10% of the time.", screens2[3]);
		StringAssert.Contains("ButtonLock3/Text: Unlock", screens2[4]);
		StringAssert.Contains("Label/Text: Stacks need an item slot: buy one first.", screens2[5]);
		StringAssert.Contains("LabelCoins/Text: 5", screens2[6]);
		StringAssert.Contains("ButtonLock3/Text: Unlock", screens2[6]);
		StringAssert.Contains("LabelCoins/Text: 3", screens2[8]);
		StringAssert.DoesNotContain("ButtonLock3", screens2[9]);
		// 5 points less 2 for the slot (screen 8 shows 3) and 3 for the stack leave 0.
		save = GameRun.LoadSave(dir);
		Assert.AreEqual(1, save.upgradeLevels[UpgradeType.ItemSlots]);
		Assert.AreEqual(1, save.upgradeLevels[UpgradeType.ItemStacks]);
		Assert.AreEqual(0, save.UpgradePoints);
	}

	[Test]
	public void SkinsAreBoughtEquippedAndWornInTheNextRound()
	{
		// Two bought skins take 12 points down to 2; the later taps on owned skins have no confirm
		// and only equip.
		string output = Play(GameRun.Watched(12),
			"click ButtonSkins\nwait 1\nclick ButtonUpgradeSingle\nclick ButtonConfirm\nwait 1\n" +
			Steps(3) + "click ButtonUpgradeSingle\nclick ButtonConfirm\nwait 1\nlook\n" +
			Steps(7) + "click ButtonUpgradeSingle\nwait 1\nlook\n" +
			Steps(-7) + "click ButtonUpgradeSingle\nwait 1\nlook\nclick ButtonPlay\nwait 3");

		string[] screens = output.Split("--- screen");
		StringAssert.Contains("ShopItemDescription/Text: A helmet with antlers.", screens[1]);
		StringAssert.Contains("ButtonUpgradeSingle/Text: Equipped", screens[1]);
		StringAssert.Contains("Costs/Text: 0", screens[1]);
		StringAssert.Contains("ButtonUpgradeSingle/Text: Equipped", screens[2]);
		StringAssert.Contains("ButtonUpgradeSingle/Text: Equipped", screens[3]);
		// The last screen also holds everything printed in the round that ButtonPlay started,
		// where the pig hammer prefab is loaded.
		StringAssert.Contains("Prefabs/Guard/HammerHeads/Hammer_Pig", screens[3]);
		DragonDefenderGameData save = GameRun.LoadSave(dir);
		Assert.AreEqual(2, save.UpgradePoints);
		Assert.AreEqual(GuardType.Pig, save.ActiveSkins[SkinnablePart.Hammer]);
		Assert.AreEqual(GuardType.Elk, save.ActiveSkins[SkinnablePart.Helmet]);
		// Viking plus the bought Elk, in any order.
		CollectionAssert.AreEquivalent(new[] { GuardType.Viking, GuardType.Elk }, save.AvailableSkins[SkinnablePart.Helmet]);
	}

	[Test]
	public void PointsPackagesGoToTheStoreWhichAnswersUnpaid()
	{
		// A maxed upgrade seen first switches the buy button off; the Shop tab switches it on again.
		DragonDefenderGameData data = GameRun.Watched(5);
		data.upgradeLevels[UpgradeType.MoreBalls] = 2;
		// The Shop tab's first entry is a points package; the store reports the purchase failed,
		// so no points are added.
		string output = Play(data, "click ButtonUpgrades\nwait 1\nclick ButtonShop\nwait 1\nclick ButtonUpgradeSingle\nwait 1\nlook");

		StringAssert.Contains("purchase of extreme_in_app failed", output);
		StringAssert.Contains("LabelCoins/Text: 5", output.Split("--- screen")[1]);
		Assert.AreEqual(5, GameRun.LoadSave(dir).UpgradePoints);
	}

	[Test]
	public void OptionsToggleSoundMusicAndLanguage()
	{
		// ButtonEnglish is clicked while English shows and switches to German, as the German texts
		// on screens 2 and 3 show.
		string output = Play(GameRun.Watched(1), "click ButtonOptions\nwait 1\nlook\nclick ButtonSoundOn\nclick ButtonMusicOn\nclick ButtonEnglish\nwait 1\nlook\nclick ButtonUpgrades\nwait 1\nlook");

		string[] screens = output.Split("--- screen");
		StringAssert.Contains("ButtonSoundOn/Text: Sound: on", screens[1]);
		StringAssert.Contains("ButtonEnglish/Text: English", screens[1]);
		StringAssert.Contains("ButtonSoundOff/Text: Sound: off", screens[2]);
		StringAssert.Contains("ButtonMusicOff/Text: Music: off", screens[2]);
		StringAssert.Contains("ButtonShop/Text: Laden", screens[2]);
		StringAssert.Contains("ShopItemDescription/Text: Dein Schild hält 3 Blitze.", screens[3]);
		DragonDefenderGameData save = GameRun.LoadSave(dir);
		Assert.IsFalse(save.IsSoundActive);
		Assert.IsFalse(save.IsMusicActive);
		// The language comes from what LoadSave recorded, since GameRun restores the test
		// process's own language afterwards.
		Assert.AreEqual(GameLanguages.GERMAN, GameRun.SavedLanguage);
	}

	[Test]
	public void RewardsAndLinksPayOnceAndOpenTheirPages()
	{
		DragonDefenderGameData data = GameRun.Watched(0);
		data.timePlayed = 1000;
		// Rate and like are each clicked twice, yet points only rise from 0 to 4 and both flags
		// are set.
		string output = Play(data, "look\nclick ButtonConfirm\nclick ButtonRateGame\nclick ButtonRateGame\nclick ButtonFacebook\nclick ButtonFacebook\nclick ButtonFree\nclick ButtonMoreGames\nclick ButtonHP\nclick HPBanner\nclick ButtonOptions\nwait 1\nlook", "--platform", "Android");

		string[] screens = output.Split("--- screen");
		// What the menu printed at start, before the first look.
		StringAssert.Contains("Featured app ad would show here", screens[0]);
		StringAssert.Contains("Label/Text: Do you like the game? Please rate it!", screens[1]);
		StringAssert.Contains("Application.OpenURL: https://store.example/app/", screens[1]);
		StringAssert.Contains("Application.OpenURL: https://www.facebook.com/", screens[1]);
		// ButtonFree and ButtonMoreGames both open the offer wall, and ButtonHP and HPBanner open
		// the same page.
		StringAssert.Contains("Offer wall would show here\nOffer wall would show here", screens[1]);
		StringAssert.Contains("Application.OpenURL: http://promo.example/home\nApplication.OpenURL: http://promo.example/home", screens[1]);
		// Options on the Android platform show ButtonOpenFeint.
		StringAssert.Contains("ButtonOpenFeint/Text", screens[2]);
		DragonDefenderGameData save = GameRun.LoadSave(dir);
		Assert.AreEqual(4, save.UpgradePoints);
		Assert.IsTrue(save.didRateGame);
		Assert.IsTrue(save.didFacebookLike);
	}

	[Test]
	public void EscapeOnTheMenuQuits()
	{
		string output = Play(GameRun.Watched(0), "key Escape\nwait 1\nlook");

		StringAssert.Contains("Application.Quit", output);
		// The game quits before the look runs, so no screen is printed.
		StringAssert.DoesNotContain("--- screen", output);
	}
}
