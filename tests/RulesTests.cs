/*
 * Checks the game's rules in process, with no scene loaded: the level curve and upgrade steps,
 * spline math, the CSV and locale readers, the save serializer, the laser upgrade, challenges,
 * item slots and the frag timer. GameRun supplies fresh data folders and saves, and WithGameData
 * runs a body against one of them and returns its log. Host.Wait lets timed rules run out without
 * real waiting. Static settings such as the dictionary file, its language and the save format are
 * put back in finally blocks, so no test leaves them changed for the next.
 */
using System;
using System.IO;
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// The rules the jobs rest on, in process and without the scene.
/// </summary>
[TestFixture]
public class RulesTests
{
	/// <summary>
	/// Writes the text to Resources/&lt;path&gt;.txt under the test binary's folder, creating any
	/// missing folders, and returns the full path, so a test can read the same file either by that
	/// path or by its resource name.
	/// </summary>
	static string WriteResource(string path, string text)
	{
		string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
		Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
		return file;
	}

	[Test]
	public void LevelCurve()
	{
		DDPreferences prefs = new DDPreferences();
		// The points still needed grow with the level: 2500 from level 0, 6500 from level 4, 19000
		// from 9 and 24000 from 10.
		Assert.AreEqual(2500, prefs.GetPointsForNextLevel(0));
		Assert.AreEqual(6500, prefs.GetPointsForNextLevel(4));
		Assert.AreEqual(19000, prefs.GetPointsForNextLevel(9));
		Assert.AreEqual(24000, prefs.GetPointsForNextLevel(10));
		Assert.AreEqual(6000, prefs.GetPointsForLevel(2));
		Assert.AreEqual(0, prefs.GetLevelForScore(0));
		// One point short of the 6000 that level 2 needs still counts as level 1.
		Assert.AreEqual(1, prefs.GetLevelForScore(5999));
		Assert.AreEqual(2, prefs.GetLevelForScore(6000));
		// Converting a level's threshold back to a level must give the same level.
		Assert.AreEqual(11, prefs.GetLevelForScore(prefs.GetPointsForLevel(11)));
		// Upgrade steps follow the Fibonacci numbers from 1 and 2.
		Assert.AreEqual(new[] { 1, 2, 3, 5, 8 }, new[] { Upgrades.GetFiboLevel(0), Upgrades.GetFiboLevel(1), Upgrades.GetFiboLevel(2), Upgrades.GetFiboLevel(3), Upgrades.GetFiboLevel(4) });
	}

	[Test]
	public void SplinesRunThroughTheirEnds()
	{
		// With five points the curve runs from the second point at 0, through the third at 0.5, to
		// the fourth at 1, so the first and last points only shape the ends.
		CRSpline spline = new CRSpline(new Vector3(-1, 0, 0), Vector3.zero, new Vector3(1, 1, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0));
		Assert.AreEqual(Vector3.zero, spline.Interp(0f));
		Assert.AreEqual(new Vector3(2, 0, 0), spline.Interp(1f));
		Assert.AreEqual(new Vector3(1, 1, 0), spline.Interp(0.5f));

		QuadBez quad = new QuadBez(Vector3.zero, new Vector3(2, 0, 0), new Vector3(1, 2, 0));
		// Arguments are start, end, then control. At 0.5 the weights are 0.25, 0.5 and 0.25,
		// giving (0.5·2 + 0.25·2, 0.5·2) = (1, 1, 0). The start velocity is 2·(control − start) =
		// (2, 4, 0).
		Assert.AreEqual(new Vector3(1, 1, 0), quad.Interp(0.5f));
		Assert.AreEqual(new Vector3(2, 4, 0), quad.Velocity(0f));
		CubicBez cubic = new CubicBez(Vector3.zero, new Vector3(3, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 1, 0));
		// Here the end point comes second, after the start and before both controls.
		Assert.AreEqual(new Vector3(3, 0, 0), cubic.Interp(1f));
	}

	[Test]
	public void CsvReaderMatchesHeadersToFieldsAndRejectsBadCells()
	{
		// The header names the fields, an unknown column is skipped and "biggershield" still maps
		// onto BiggerShield. The all-tab line becomes a second row, while the final newline adds
		// none.
		string file = WriteResource("TestAssets/rows", "nameEN\tunknown\tcosts\tupgradeType\tlevel\nShield\tx\t2.5\tbiggershield\t3\n\t\t\t\t\n");
		CsvReader<ShopItem> reader = new CsvReader<ShopItem>(file, "\t", false);
		Assert.AreEqual(2, reader.Table.Count);
		Assert.AreEqual("Shield", reader.Table[0].nameEN);
		Assert.AreEqual(2.5f, reader.Table[0].costs);
		Assert.AreEqual(UpgradeType.BiggerShield, reader.Table[0].upgradeType);
		Assert.AreEqual(3, reader.Table[0].level);
		// Empty cells leave the row's fields unset: a null name and the upgrade type MoreBalls.
		Assert.IsNull(reader.Table[1].nameEN);
		Assert.AreEqual(UpgradeType.MoreBalls, reader.Table[1].upgradeType);

		// With the last flag set, the reader takes a resource name without the .txt extension
		// instead of a file path.
		CsvReader<ShopItem> fromResources = new CsvReader<ShopItem>("TestAssets/rows", "\t", true);
		Assert.AreEqual(2, fromResources.Table.Count);

		// A line with fewer fields than the header leaves the missing ones at their defaults.
		string shortLine = WriteResource("TestAssets/short", "nameEN\tcosts\nAxe\n");
		Assert.AreEqual("Axe", new CsvReader<ShopItem>(shortLine, "\t", false).Table[0].nameEN);

		string bad = WriteResource("TestAssets/bad", "level\n2.0\n");
		// A decimal cell for an int field must throw rather than be rounded.
		Assert.Catch(() => new CsvReader<ShopItem>(bad, "\t", false));
	}

	[Test]
	public void DictionarySectionsKeysAndLines()
	{
		// The file name is static and shared, so it is saved here and reloaded in finally for the
		// tests that follow.
		string original = GameDictionary.File;
		// "//" marks a comment line, "##" starts a language section, "#" starts a key, and "..."
		// splits a key's text into separate lines.
		WriteResource("TestAssets/Locale", "// comment\n##ENGLISH\n#ButtonOk\nOK\n#NoSuchKey\nappended\n#Tutorial\nfirst\n...\nsecond<br>half\n##GERMAN\n#ButtonOk\nJa\n");
		try
		{
			GameDictionary.File = "TestAssets/Locale";
			GameDictionary.Load(GameLanguages.ENGLISH);
			Assert.AreEqual("OK", GameDictionary.GetKey(DictKey.ButtonOk));
			Assert.AreEqual(new[] { "first", "second<br>half" }, GameDictionary.GetLines(DictKey.Tutorial));
			Assert.AreEqual("second<br>half", GameDictionary.GetLine(DictKey.Tutorial, 1));
			// GetText turns each "<br>" into a newline and ends every line with one.
			Assert.AreEqual("first\nsecond\nhalf\n", GameDictionary.GetText(DictKey.Tutorial));
			Assert.AreEqual(string.Empty, GameDictionary.GetKey(DictKey.None));
			Assert.AreEqual("MISSING TRANSLATION for ButtonCancel in ENGLISH", GameDictionary.GetKey(DictKey.ButtonCancel));
			// The check fails because this file leaves keys such as ButtonCancel without a
			// translation.
			Assert.IsFalse(GameDictionary.CheckDictKeys());

			GameDictionary.Load(GameLanguages.GERMAN);
			Assert.AreEqual("Ja", GameDictionary.GetKey(DictKey.ButtonOk));
			// Keys belong to their language section, so German has no Tutorial.
			Assert.IsFalse(GameDictionary.ContainsKey(DictKey.Tutorial));
		}
		finally
		{
			GameDictionary.File = original;
			GameDictionary.Load(GameLanguages.ENGLISH);
		}
	}

	[Test]
	public void SerializerRoundTripsAndFallsBackToFreshData()
	{
		string dir = GameRun.NewDataDir();
		DragonDefenderGameData data = new DragonDefenderGameData();
		data.UpgradePoints = 9;
		data.highscore = 1234;
		data.upgradeLevels[UpgradeType.BiggerShield] = 2;
		data.didWatchTutorial = true;
		GameRun.WriteSave(dir, data);
		// The written save never contains the word "highscore", yet the loaded data still has
		// 1234.
		StringAssert.DoesNotContain("highscore", File.ReadAllText(GameRun.SavePath(dir)));
		DragonDefenderGameData loaded = GameRun.LoadSave(dir);
		Assert.AreEqual(9, loaded.UpgradePoints);
		Assert.AreEqual(1234, loaded.highscore);
		Assert.AreEqual(2, loaded.upgradeLevels[UpgradeType.BiggerShield]);
		Assert.IsTrue(loaded.didWatchTutorial);

		// A save that cannot be read, like a missing one, loads as fresh data with a zero
		// highscore.
		File.WriteAllText(GameRun.SavePath(dir), "not a save");
		Assert.AreEqual(0, GameRun.LoadSave(dir).highscore);
		Assert.AreEqual(0, GameRun.LoadSave(GameRun.NewDataDir()).highscore);

		// The format is static and shared, so it is set back to XML in finally.
		GameDataSerializer.format = GameDataFormat.Binary;
		try
		{
			string binary = System.IO.Path.Combine(dir, "save.gd");
			GameDataSerializer.Save<DragonDefenderGameData>(binary, data);
			DragonDefenderGameData back = GameDataSerializer.Load<DragonDefenderGameData>(binary);
			Assert.AreEqual(1234, back.highscore);
			Assert.AreEqual(2, back.upgradeLevels[UpgradeType.BiggerShield]);
		}
		finally
		{
			GameDataSerializer.format = GameDataFormat.XML;
		}
	}

	[Test]
	public void LaserShotFindsTheDragonAheadLastsItsSecondsAndAReuseAddsThemAgain()
	{
		// Level 0 of the upgrade gives 5 seconds.
		string log = GameRun.WithGameData(GameRun.NewDataDir(), () =>
		{
			Upgrades.ActivateLaserShot();

			// The beam looks past anything that is not a dragon, however far the dragon is.
			GameObject beamObject = new GameObject("beam");
			LaserBeam beam = beamObject.AddComponent<LaserBeam>();
			GameObject shieldObject = new GameObject("shield");
			shieldObject.active = false;
			beam.shield = shieldObject.AddComponent<AltShield>();
			beam.beams = new[] { new GameObject("fire"), new GameObject("ice"), new GameObject("magic"), new GameObject("standard") };
			GameObject wall = new GameObject("wall");
			wall.transform.position = new Vector3(0f, 3f, 0f);
			wall.AddComponent<BoxCollider>();
			GameObject dragonObject = new GameObject("dragon");
			dragonObject.layer = LayerMask.NameToLayer("Dragons");
			dragonObject.transform.position = new Vector3(0f, 40f, 0f);
			dragonObject.AddComponent<BoxCollider>();
			dragonObject.AddComponent<Dragon>().values.element = Element.Ice;
			// The wall at y = 3 blocks the straight path, but only the dragon at y = 40 on the
			// Dragons layer counts as a target, and its Ice element is reported.
			beamObject.SendMessage("Update");
			Assert.IsTrue(beam.HasTarget);
			Assert.AreEqual(Element.Ice, beam.TargetElement);
			// There is no scene to unload, so every object made here is destroyed at once.
			foreach (GameObject go in new[] { beamObject, shieldObject, wall, dragonObject }) UnityEngine.Object.DestroyImmediate(go);
			foreach (GameObject go in beam.beams) UnityEngine.Object.DestroyImmediate(go);
			// Timeline: 5 s from the first activation, minus 3, leaves 2; a second activation adds
			// 5, giving 7; after 6.5 s, 0.5 is left and the shot is still on; one more second ends
			// it and logs "disable lasershot".
			Host.Wait(3f);
			Upgrades.ActivateLaserShot();
			Host.Wait(6.5f);
			Assert.IsTrue(Upgrades.hasLasershot);
			Host.Wait(1f);
			Assert.IsFalse(Upgrades.hasLasershot);
		});
		StringAssert.Contains("disable lasershot", log);
	}

	[Test]
	public void ChallengeTargetsFollowTheirLevel()
	{
		ChallengeHitEggsNum eggs = new ChallengeHitEggsNum(1);
		Assert.IsFalse(eggs.Check());
		QuestUpdateInfo hit = new QuestUpdateInfo(null, null, null, null, null, new GameObject("egg").AddComponent<DragonEgg>());
		// Level 1 needs three egg hits: the check fails before each of the first three, then
		// passes.
		for (int i = 0; i < 3; i++)
		{
			Assert.IsFalse(eggs.Check());
			eggs.Update(hit);
		}
		Assert.IsTrue(eggs.Check());
		Assert.AreEqual(10f, eggs.TimeLeft, 0.01f);
		eggs.Close();

		// From level 2 every dragon must go, never fewer than none.
		ChallengeClearDragons clear = new ChallengeClearDragons(3);
		StringAssert.Contains("fewer than 1 dragons", clear.GetString());
		clear.Close();

		// The killed part is gone from its head before the kill counts: one part left is the mother beaten.
		DragonHead head = new GameObject("head").AddComponent<DragonHead>();
		DragonPart part = new GameObject("part").AddComponent<DragonPart>();
		part.head = head;
		// The head lists the same part twice, so the first kill leaves two parts and does not
		// count as beating the mother.
		head.parts = new System.Collections.Generic.List<DragonPart> { part, part };
		ChallengeKillMotherTime mother = new ChallengeKillMotherTime(1);
		QuestUpdateInfo kill = new QuestUpdateInfo(null, null, part, null, null, null);
		mother.Update(kill);
		Assert.IsFalse(mother.Check());
		head.parts.RemoveAt(1);
		mother.Update(kill);
		Assert.IsTrue(mother.Check());
		mother.Close();

		// The head's level counts from 1, as "Level N" shows it.
		QuestMotherLevel level3 = new QuestMotherLevel(0);
		head.level = 2;
		level3.Update(new QuestUpdateInfo(null, null, null, head, null, null));
		Assert.IsFalse(level3.Check());
		head.level = 3;
		level3.Update(new QuestUpdateInfo(null, null, null, head, null, null));
		Assert.IsTrue(level3.Check());
		UnityEngine.Object.DestroyImmediate(head.gameObject);
		UnityEngine.Object.DestroyImmediate(part.gameObject);
	}

	[Test]
	public void AnItemStacksOntoOneMatchingSlotOrTakesAFreeOne()
	{
		DragonDefenderGameData data = GameRun.Watched(0);
		data.upgradeLevels[UpgradeType.ItemSlots] = 3;
		data.upgradeLevels[UpgradeType.ItemStacks] = 1;
		string dir = GameRun.NewDataDir();
		GameRun.WriteSave(dir, data);
		GameRun.WithGameData(dir, () =>
		{
			GameObject go = new GameObject("slots");
			ItemSlotsController slots = go.AddComponent<ItemSlotsController>();
			Func<ItemType, Item> item = type => { Item i = new Item(); i.type = type; return i; };
			Item first = item(ItemType.MilfHunter);
			Item second = item(ItemType.MilfHunter);
			slots.items.Add(first);
			slots.items.Add(second);
			// Only the first matching slot takes the stack, which is why the second one stays at
			// 1.
			Assert.AreEqual(0, slots.StoreItem(item(ItemType.MilfHunter)));
			Assert.AreEqual(2, first.count);
			Assert.AreEqual(1, second.count);
			// With ItemSlots at 3, a new type goes to the free third slot at index 2.
			Assert.AreEqual(2, slots.StoreItem(item(ItemType.SlowMotion)));
			// With all three slots holding items, the test expects -1 for this item.
			Assert.AreEqual(-1, slots.StoreItem(new Item()));
			UnityEngine.Object.DestroyImmediate(go);
		});
	}

	[Test]
	public void TheFragTimerClearsTheMothersKilledEveryMinute()
	{
		GameRun.WithGameData(GameRun.NewDataDir(), () =>
		{
			Scoring.Instance.Reset();
			for (int minute = 0; minute < 2; minute++)
			{
				Scoring.Instance.mothersKilled = 2;
				// 61 s passes the minute mark, and the count returns to 0 in both rounds, so the
				// clearing repeats.
				Host.Wait(61f);
				Assert.AreEqual(0, Scoring.Instance.mothersKilled);
			}
		});
	}
}
