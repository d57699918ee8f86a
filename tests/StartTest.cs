/*
 * Plays the game from a scripted input that waits, prints the screen, presses Play and prints it
 * again, and checks the text shown for a first run and for a save that has already seen the
 * tutorial.
 */
using NUnit.Framework;

[TestFixture]
public class StartTest
{
	/// <summary>
	/// Each line is one step: a pause in seconds, a dump of the shown labels, a click on the named
	/// button, or the end.
	/// </summary>
	const string Script = "wait 1\nlook\nclick ButtonPlay\nwait 5\nlook\nquit";

	[Test]
	public void FirstRunShowsTheIntroThenStartsTheTutorialRound()
	{
		string output = GameRun.Play(GameRun.NewDataDir(), Script);

		StringAssert.Contains("ButtonPlay/Text: Play", output);
		StringAssert.Contains("show step: 0", output);
		StringAssert.Contains("TutorialLabel/Text: Move to turn your shield.", output);
	}

	[Test]
	public void WatchedTutorialGoesToTheShopMenu()
	{
		string dir = GameRun.NewDataDir();
		// A save with the tutorial already watched and 7 coins skips the tutorial steps and opens
		// the shop.
		GameRun.WriteSave(dir, GameRun.Watched(7));

		string output = GameRun.Play(dir, Script);

		StringAssert.DoesNotContain("show step", output);
		StringAssert.Contains("LabelCoins/Text: 7", output);
		StringAssert.Contains("LabelLevel/Text: 0", output);
		StringAssert.Contains("ShopItemDescription/Text: 400 upgrade points.", output);
	}
}
