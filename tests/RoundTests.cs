using System.Globalization;
using System.Text.RegularExpressions;
using NUnit.Framework;

/// <summary>
/// The round jobs, played through the built program with a fixed seed. The aiming scripts were
/// recorded from play against that seed: in them "mNNN" moves the pointer to x NNN (y 320) while
/// Fire1 is held, "wN" waits N seconds and "f" fires the newest caught bolt with Fire2.
/// </summary>
[TestFixture]
public class RoundTests
{
	string dir;

	static string Expand(string script)
	{
		string[] steps = script.Split(';');
		for (int i = 0; i < steps.Length; i++)
		{
			string s = steps[i];
			if (s == "f")
			{
				steps[i] = "press Fire2";
			}
			else if (Regex.IsMatch(s, @"^m\d+$"))
			{
				steps[i] = "mouse " + s.Substring(1) + " 320";
			}
			else if (Regex.IsMatch(s, @"^w[\d.]+$"))
			{
				steps[i] = "wait " + s.Substring(1);
			}
		}
		return string.Join("\n", steps);
	}

	/// <summary>Plays the script from the save, or from no save when it is null.</summary>
	string Play(DragonDefenderGameData save, int seed, string script, params string[] args)
	{
		dir = GameRun.NewDataDir();
		if (save != null)
		{
			GameRun.WriteSave(dir, save);
		}
		string[] all = new string[args.Length + 2];
		all[0] = "--seed";
		all[1] = seed.ToString(CultureInfo.InvariantCulture);
		args.CopyTo(all, 2);
		return GameRun.Play(dir, Expand(script) + "\nquit", all);
	}

	/// <summary>From a watched save: the intro's Play, then the menu's Play, then the script.</summary>
	string PlayRound(DragonDefenderGameData save, int seed, string script, params string[] args)
	{
		return Play(save, seed, "click ButtonPlay;w2;click ButtonPlay;" + script, args);
	}

	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Test]
	public void TransitionBuildsTheRoundWithItsSlotsAndHud()
	{
		DragonDefenderGameData data = GameRun.Watched(0);
		data.upgradeLevels[UpgradeType.ItemSlots] = 2;
		string[] screens = PlayRound(data, 1, "w0.3;look;w2.7;look;w5").Split("--- screen");

		// The rollover's first event closes the menu, its second starts the round.
		StringAssert.Contains("ButtonPlay/Text: Play", screens[1]);
		StringAssert.DoesNotContain("ScoreLabel", screens[1]);
		StringAssert.DoesNotContain("ButtonPlay/Text", screens[2]);
		StringAssert.Contains("ScoreLabel/Text: 0", screens[2]);
		StringAssert.Contains("ComboLabel/Text: 1x", screens[2]);
		Assert.AreEqual(2, Count(screens[2], "CounterBackground/Counter: 0"));
		// The mother is on her path and her eggs hatch dragons. (The lives test counts the 3 lives.)
		StringAssert.Contains("init dragon", screens[2]);
	}

	[Test]
	public void PlayKillsDragonsBreaksEggsBeatsMothersAndMissesResetTheCombo()
	{
		string output = PlayRound(GameRun.Watched(0), 1, PlayScript + ";w0.5");
		string[] screens = output.Split("--- screen");

		StringAssert.Contains("init dragon", screens[0]);
		StringAssert.Contains("set combo points: 1", screens[0]);
		StringAssert.Contains("ChallengeLabel/Text: Hit 1 eggs", screens[1]);
		StringAssert.Contains("TextMessage(Clone): Level 2", screens[2]);
		StringAssert.DoesNotContain("ScoreLabel/Text: 0\n", screens[2]);
		// Kills in a row raise the combo level that multiplies the score.
		StringAssert.Contains("HandleComboRaised", screens[1]);
		StringAssert.DoesNotContain("ComboLabel/Text: 1x", screens[2]);
		// The last bolt, fired with the ShootButton, hits a dragon of another element.
		StringAssert.Contains("set combo points: 0", screens[2]);
		Assert.Greater(GameRun.LoadSave(dir).dragonsKilled, 3);
	}

	[Test]
	public void CombosDropItemsThatSlotsHoldAndUseOrThatBurst()
	{
		DragonDefenderGameData data = GameRun.Watched(0);
		data.upgradeLevels[UpgradeType.ItemSlots] = 3;
		data.upgradeLevels[UpgradeType.MoreBalls] = 1;
		string[] screens = PlayRound(data, 2, StoredItemScript).Split("--- screen");

		// Four ice bolts on a four-bolt shield: the item flies to the first slot and is used there.
		StringAssert.Contains("update item slots", screens[0]);
		StringAssert.Contains("CounterBackground/Counter: 1", screens[1]);
		StringAssert.DoesNotContain("Counter: 1", screens[2]);
		StringAssert.Contains("deactivate milfHunter", screens[2]);

		// Three fire bolts with no slot to hold the item: it bursts and the laser runs out.
		string output = PlayRound(GameRun.Watched(0), 3, BurstItemScript);
		StringAssert.Contains("disable lasershot", output);
		StringAssert.DoesNotContain("update item slots", output);
	}

	[Test]
	public void ChallengesShowThenCompleteOrFailAndAnotherFollows()
	{
		string[] screens = PlayRound(GameRun.Watched(0), 3, ChallengesScript + ";w3;look").Split("--- screen");

		StringAssert.DoesNotContain("ChallengeLabel", screens[1]);
		StringAssert.Contains("ChallengeLabel/Text: Beat the mother before time runs out", screens[2]);
		StringAssert.Contains("CompletedLabel/Text: Beat the mother in", screens[3]);
		int score = int.Parse(Regex.Match(screens[3], @"ScoreLabel/Text: (\d+)").Groups[1].Value);
		Assert.GreaterOrEqual(score, 500);
		StringAssert.DoesNotContain("ChallengeLabel", screens[6]);
		StringAssert.Contains("ChallengeLabel/Text", screens[7]);
		Assert.GreaterOrEqual(GameRun.LoadSave(dir).challengesCompleted, 1);

		// With more than three dragons about, the recoil challenge is among those picked. God mode
		// keeps the guard alive until then.
		string recoil = Play(GameRun.Watched(0), 2, "click ButtonPlay;w2;click ButtonProto;w1;gui god mode;w0.1;gui Back To Main Menu;w1;click ButtonPlay;w3;"
			+ string.Concat(System.Linq.Enumerable.Repeat("w3;f;", 11)) + "look");
		StringAssert.Contains("ChallengeLabel/Text: Shoot back 2 bolts", recoil.Split("--- screen")[1]);
	}

	[Test]
	public void LivesRunOutOrTheMotherReachesTheGuardAndTheRoundEnds()
	{
		// One kill ends the start's invincibility; then the shield turns away and bolts get through.
		string[] screens = PlayRound(GameRun.Watched(0), 1, LivesScript + ";w1;look").Split("--- screen");

		MatchCollection losses = Regex.Matches(screens[0], @"time in level ([\d.]+)");
		Assert.AreEqual(3, losses.Count);
		for (int i = 1; i < losses.Count; i++)
		{
			float before = float.Parse(losses[i - 1].Groups[1].Value, CultureInfo.InvariantCulture);
			float after = float.Parse(losses[i].Groups[1].Value, CultureInfo.InvariantCulture);
			Assert.GreaterOrEqual(after - before, 2f, "a hit gives a short invincibility");
		}
		StringAssert.Contains("TextMessage(Clone): Game Over", screens[1]);
		StringAssert.Contains("enable scorescreen", screens[1]);
		StringAssert.Contains("LabelScore/Text", screens[2]);

		// Unhurt, the guard waits until the sinking mother reaches him. (Key s ends the round in the
		// score screen test.)
		string output = PlayRound(GameRun.Watched(0), 1, "w145;look");
		StringAssert.DoesNotContain("time in level", output);
		StringAssert.Contains("DragonHead Stop", output);
		StringAssert.Contains("LabelScore/Text: 0", output.Split("--- screen")[1]);

		// The round ends once, however often something ends it.
		output = PlayRound(GameRun.Watched(0), 1, "w3;key s;w0.5;key s;w1");
		Assert.AreEqual(1, Count(output, "DragonHead Stop"));
	}

	[Test]
	public void PauseStopsTimeAndItsButtonsWork()
	{
		string output = PlayRound(GameRun.Watched(0), 1,
			"w4;click ButtonPause;w1;look;w2;look;click MirroredControlsOn;click ButtonMusicOn;" +
			"click ButtonSoundOn;w1;click ButtonResume;w1;look;click ButtonPause;w1;click MirroredControlsOn;" +
			"click ButtonMenu;w2;look");
		string[] screens = output.Split("--- screen");

		Assert.AreEqual(screens[1].Substring(0, 12), screens[2].Substring(0, 12));
		foreach (string caption in new[] { "ButtonResume/Text: Resume", "ButtonMenu/Text: Menu", "MirroredControlsOn/Text: Mirror controls", "ButtonMusicOn/Text: Music: on", "ButtonSoundOn/Text: Sound: on", "ButtonPause/Text: Pause", "ShootButton/Text: Shoot" })
		{
			StringAssert.Contains(caption, screens[1]);
		}
		// Resumed, the pause menu shrinks out of view.
		StringAssert.DoesNotContain("ButtonResume", screens[3]);
		Assert.AreNotEqual(screens[2].Substring(0, 12), screens[3].Substring(0, 12));
		StringAssert.Contains("turn off music", screens[2]);
		// Mirrored, the pause menu offers the other toggle.
		StringAssert.Contains("error: no active object named MirroredControlsOn", screens[3]);
		StringAssert.Contains("DragonHead CleanUp", screens[3]);
		StringAssert.Contains("ButtonPlay/Text: Play", screens[4]);
		StringAssert.DoesNotContain("ScoreLabel", screens[4]);
		DragonDefenderGameData save = GameRun.LoadSave(dir);
		Assert.IsFalse(save.IsMusicActive);
		Assert.IsFalse(save.IsSoundActive);
		Assert.IsTrue(save.userPrefs.mirroredControls);
	}

	[Test]
	public void ScoreScreenCountsGrantsLevelUpsSavesAndReports()
	{
		// One kill for 20 points, 10 short of level 1.
		DragonDefenderGameData data = GameRun.Watched(0);
		data.totalScore = 2490;
		data.highscore = 5;
		const string End = ";up Fire1;key s;w1;look;press Fire1;w1.5;look;w2;look;w4;look;click ButtonContinue;w2;look";
		string[] screens = PlayRound(data, 1, OneKillScript + End, "--platform", "IPhonePlayer").Split("--- screen");

		StringAssert.Contains("TextMessage(Clone): Game Over", screens[1]);
		StringAssert.Contains("LabelScore/Text: 0", screens[2]);
		int counted = int.Parse(Regex.Match(screens[3], @"LabelScore/Text: (\d+)").Groups[1].Value);
		Assert.That(counted > 0 && counted < 20, "counting: " + counted);
		StringAssert.Contains("LabelScore/Text: 20", screens[4]);
		StringAssert.Contains("LabelLevelUp/Text", screens[4]);
		StringAssert.Contains("LabelUpgradePoints/Text: 1", screens[4]);
		StringAssert.Contains("Social.ReportScore totalScore 2510", screens[3]);
		StringAssert.Contains("Social.ReportScore highscores 20", screens[3]);
		StringAssert.Contains("Social.ReportProgress Kill500", screens[3]);
		StringAssert.Contains("LabelCoins/Text: 1", screens[5]);
		DragonDefenderGameData save = GameRun.LoadSave(dir);
		Assert.AreEqual(20, save.highscore);
		Assert.AreEqual(2510, save.totalScore);
		Assert.AreEqual(1, save.UpgradePoints);

		// Fire1 skips the count.
		const string Skip = ";up Fire1;key s;w1;press Fire1;w1.5;press Fire1;w0.5;look";
		string output = PlayRound(data, 1, OneKillScript + Skip, "--platform", "Android");
		StringAssert.Contains("LabelScore/Text: 20", output.Split("--- screen")[1]);
		StringAssert.Contains("Leaderboard service: submit score 20 to leaderboard", output);
		StringAssert.Contains("Leaderboard service: achievement", output);
	}

	[Test]
	public void TutorialRunsItsStepsAndItsLastTapEndsIt()
	{
		string[] screens = Play(null, 1, TutorialScript + ";w1;look").Split("--- screen");

		// Steps 0 to 11, each shown before its tap; the pause flag blocks the tap after step 5.
		string[] steps = { "Move to turn", "Well done", "A dragon!", "Your shield caught a bolt",
			"You hit a dragon", "You beat the dragon mother", "You beat the dragon mother",
			"Catch bolts of one element", "Tap to play on", "A combo gives you an item", "Tap an item slot",
			"TutorialLabelSheep/Text", "You are ready" };
		for (int i = 0; i < steps.Length; i++)
		{
			StringAssert.Contains(steps[i], screens[i + 1]);
		}
		StringAssert.DoesNotContain("Tutorial", screens[14]);
		Assert.IsTrue(GameRun.LoadSave(dir).didWatchTutorial);

		string output = GameRun.Play(dir, "click ButtonPlay\nwait 2\nlook\nquit");
		StringAssert.DoesNotContain("show step", output);
		StringAssert.Contains("LabelCoins/Text", output);
	}

	// The recorded aiming scripts.
	const string PlayScript =
		"w3;m480;down Fire1;w3.2;m530;w0.2;m529;w0.2;m527;w0.2;m525;w0.2;m523;w0.2;m522;w1.6;m491;f;m510;" +
		"w1;m485;f;m492;w0.2;m495;w0.2;m497;w1;m517;f;m511;w0.2;m513;w0.2;m514;w0.2;m480;w4.2;m434;w2.6;" +
		"m459;f;m452;w0.2;m454;w1.4;m428;f;m480;w1.3;look;m480;w4;m439;w0.2;m437;w0.2;m436;w0.2;m434;" +
		"w0.2;m433;w0.2;m432;w0.2;m431;w1.6;m432;w0.2;m456;f;m434;w1.4;m456;f;m450;w0.2;m452;w1.2;m527;f;" +
		"m480;w5.6;m528;w0.2;m527;w0.2;m525;w0.2;m529;w0.2;m527;w0.2;m525;w0.2;m522;w0.2;m520;w0.2;m518;" +
		"w0.2;m515;w2;m476;f;m511;w0.4;m467;f;m474;f;m500;w0.2;m502;w0.2;m503;w0.2;m505;w0.2;m506;w2;" +
		"m434;f;m507;w0.2;m433;f;m509;w0.2;m433;f;m510;w0.2;m432;f;m518;w1.8;m455;f;m521;w0.4;m454;f;" +
		"m512;w1;m511;w0.2;m512;w0.2;m475;f;m509;w0.4;m474;f;m500;w1;m480;f;m497;w0.4;m491;f;m486;w1.4;" +
		"m504;f;m483;w0.4;m507;f;m480;w1.1;look;m480;w3.2;m511;w0.2;m508;w0.2;m506;w0.2;m505;w1.2;m534;" +
		"click ShootButton;m529;w0.2;m527;w0.2;m525;w0.2;m523;w0.2";

	const string StoredItemScript =
		"w3;m480;down Fire1;w3.6;m527;w0.2;m526;w0.2;m524;w0.2;m523;w1.8;m519;w0.4;m502;w1.2;m492;w0.2;" +
		"m490;w0.2;m487;w0.2;m485;w1.6;m480;w0.4;m453;w1.4;m457;w1.6;m454;w0.6;m452;w0.2;look;" +
		"click ItemSlot1;look;m452;w1;m457;w1.4;m461;w0.4;m479;w0.8;m478;w1.4";

	const string BurstItemScript =
		"w3;m480;down Fire1;w3.4;m427;w0.4;m426;w0.4;m425;w1.8;m447;w1.6;m451;w0.4;m456;w0.4;m470;w0.2;" +
		"m474;w0.2;m477;w0.6;m477;m384;w4.8";

	const string ChallengesScript =
		"w8.3;look;m480;down Fire1;m425;w0.7;look;m425;w0.2;m448;f;m447;w1.4;m471;f;m451;w0.2;m475;f;" +
		"m462;w0.4;m463;w0.2;m462;w0.4;m463;w0.2;m510;f;m467;w0.2;m512;f;m480;w1;look;m480;w2.8;m521;" +
		"w0.2;m519;w0.2;m516;w0.2;m514;w0.2;m511;w0.2;m509;w0.2;m507;w1.4;m475;f;m484;w0.2;m527;w2.1;" +
		"look;m527;w0.2;m506;f;m523;w0.4;m505;f;m520;w1.4;m503;f;m519;w0.4;m501;f;m514;w0.8;m448;f;m511;" +
		"w0.4;m445;f;m480;w6.4;m528;w0.2;m526;w0.2;m524;w0.2;m522;w1.7;look;m522;w0.2;m478;f;m512;w2;" +
		"m524;f;m510;w1.4;m447;f;m480;w2.1;look;m480;w4;m435;w2.2;m453;f;w0.2;m448;w1.2;m467;f;w0.2;m465;" +
		"w1.2;m482;f;w0.2;m480;w0.4;m487;w1.6;m504;f;w0.2;m480;w0.2;m439;w1.8;m455;f;w0.2;m443;w0.2;m459;" +
		"f;w0.2;m519;w1.2;m473;f;w0.2;m468;w0.2";

	const string LivesScript =
		"w3;m480;down Fire1;w3.2;m530;w0.2;m529;w0.2;m527;w0.2;m525;w0.2;m523;w0.2;m522;w1.6;m491;f;m510;" +
		"w0.4;m510;m384;w8.5;look;m384;w3.4";

	const string OneKillScript =
		"w3;m480;down Fire1;w3.2;m530;w0.2;m529;w0.2;m527;w0.2;m525;w0.2;m523;w0.2;m522;w1.6;m491;f;m510;" +
		"w0.4";

	const string TutorialScript =
		"click ButtonPlay;w3;look;m480;down Fire1;w2.3;look;up Fire1;m480;down Fire1;w6.3;look;up Fire1;" +
		"m480;down Fire1;m439;w0.2;m440;w0.2;m442;w0.2;m443;w0.2;m445;w0.2;m447;w0.2;m448;w0.2;m450;w0.2;" +
		"m452;w0.2;m454;w0.2;m455;w1.9;look;up Fire1;m480;down Fire1;m459;f;m473;w0.2;m475;w0.2;m455;" +
		"w0.3;look;up Fire1;m480;down Fire1;m455;w1;m498;f;m490;w0.2;m492;w0.2;m494;w0.2;m495;w1.6;m525;" +
		"f;m480;w1.7;look;click ButtonPause;w0.5;up Fire1;down Fire1;w0.5;look;click ButtonResume;w0.5;" +
		"up Fire1;m480;down Fire1;w0.1;look;up Fire1;m480;down Fire1;w0.1;look;up Fire1;m480;down Fire1;" +
		"w5;m535;w0.2;m533;w2.2;m521;w1.4;m487;w0.2;m483;w0.2;m479;w0.6;m465;w0.2;m460;w0.2;m456;w0.3;" +
		"look;up Fire1;m480;down Fire1;w0.1;look;up Fire1;m480;down Fire1;w0.1;look;up Fire1;m480;" +
		"down Fire1;w0.1;look;up Fire1;m480;down Fire1";
}
