/*
 * Runs the built game through GameRun with line-based scripts (click, wait, look, gui, slider,
 * key, press, quit) and checks both the printed output and the save that GameRun writes into and
 * reads back from a fresh data directory. The save-based tests start from a GameRun.Watched save,
 * change a few fields, write it, play and then load the result. Output is split on "--- screen":
 * index 0 holds what came before the first look, and index i holds the i-th look and everything
 * printed after it. The sprite and scene-script tests run components in process under Host,
 * advance frames with Host.Step, and destroy everything they create in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// Saved progress, achievements and the debug menus through the built program; sprite batching and
/// the scene scripts in process.
/// </summary>
[TestFixture]
public class ProgressTests
{
	/// <summary>
	/// Clicks the first ButtonPlay and waits long enough that the rest of the script starts on the
	/// main menu.
	/// </summary>
	const string ToMenu = "click ButtonPlay\nwait 2\n";
	/// <summary>
	/// In the first test this purchase leaves MoreBalls at level 1 and 5 upgrade points in the
	/// save.
	/// </summary>
	const string BuyFirstUpgrade = "click ButtonUpgrades\nwait 1\nclick ButtonUpgradeSingle\nclick ButtonConfirm\nwait 1\n";

	[Test]
	public void ProgressIsSavedOnQuitPauseAndPurchaseAndLoadedOnTheNextStart()
	{
		DragonDefenderGameData data = GameRun.Watched(9);
		data.highscore = 1234;
		data.upgradeLevels[UpgradeType.BiggerShield] = 2;
		// Removing these entries tests the loader: the assertions after the first run expect the
		// missing keys to read back as 0.
		data.upgradeLevels.Remove(UpgradeType.ClearScreen);
		data.dropChanceLevels.Remove(ItemType.MotherDrop);
		data.AvailableSkins[SkinnablePart.Helmet].Add(GuardType.Elk);
		data.ActiveSkins[SkinnablePart.Helmet] = GuardType.Elk;
		string dir = GameRun.NewDataDir();
		GameRun.WriteSave(dir, data);

		// Clicking the "On" buttons and ButtonEnglish flips each setting away from its current
		// value, so the next run finds sound and music off and German captions such as "Laden".
		GameRun.Play(dir, ToMenu + BuyFirstUpgrade + "click ButtonOptions\nclick ButtonSoundOn\nclick ButtonMusicOn\nclick ButtonEnglish\nwait 1\nquit");
		DragonDefenderGameData saved = GameRun.LoadSave(dir);
		Assert.AreEqual(5, saved.UpgradePoints);
		Assert.AreEqual(1, saved.upgradeLevels[UpgradeType.MoreBalls]);
		Assert.AreEqual(0, saved.upgradeLevels[UpgradeType.ClearScreen]);
		Assert.AreEqual(0, saved.dropChanceLevels[ItemType.MotherDrop]);

		// This second run loads the first run's save, starts a round and quits inside it, so its
		// output must report the pause and the save must still hold the earlier purchase.
		string second = GameRun.Play(dir, ToMenu + "look\nclick ButtonOptions\nwait 1\nlook\nclick ButtonPlay\nwait 3\nquit", "--platform", "IPhonePlayer");
		// screens[1] is the main menu and screens[2] is the options menu.
		string[] screens = second.Split("--- screen");
		StringAssert.Contains("LabelCoins/Text: 5", screens[1]);
		StringAssert.Contains("ButtonShop/Text: Laden", screens[1]);
		StringAssert.Contains("ButtonSoundOff/Text", screens[2]);
		StringAssert.Contains("ButtonMusicOff/Text", screens[2]);
		StringAssert.Contains("pause: True\n", second);
		saved = GameRun.LoadSave(dir);
		// The language is read from GameRun.SavedLanguage, not from the save object.
		Assert.AreEqual(GameLanguages.GERMAN, GameRun.SavedLanguage);
		Assert.IsFalse(saved.IsSoundActive);
		Assert.IsFalse(saved.IsMusicActive);
		Assert.IsTrue(saved.didWatchTutorial);
		Assert.AreEqual(1234, saved.highscore);
		Assert.AreEqual(5, saved.UpgradePoints);
		Assert.AreEqual(1, saved.upgradeLevels[UpgradeType.MoreBalls]);
		Assert.AreEqual(2, saved.upgradeLevels[UpgradeType.BiggerShield]);
		Assert.AreEqual(GuardType.Elk, saved.ActiveSkins[SkinnablePart.Helmet]);
		// AreEquivalent ignores order, and the count of two also catches a duplicate Elk entry.
		CollectionAssert.AreEquivalent(new[] { GuardType.Viking, GuardType.Elk }, saved.AvailableSkins[SkinnablePart.Helmet]);
	}

	[Test]
	public void AchievementsShowTheirProgressUnlockAndGoToThePlatformsService()
	{
		DragonDefenderGameData data = GameRun.Watched(5);
		// 250 of 500 kills yields 0.5 progress on screen and is reported as 50 percent.
		data.dragonsKilled = 250;
		data.timePlayed = 3600;
		data.didRateGame = true;
		string dir = GameRun.NewDataDir();
		GameRun.WriteSave(dir, data);
		// Achievement progress is printed before the purchase and before the round, so BuyUpgrade
		// still reads 0 there and the purchase is reported later.
		string phone = GameRun.Play(dir, ToMenu + "click ButtonProto\nwait 1\ngui Achievements\nwait 0.1\nlook\ngui Options\ngui Back To Main Menu\nwait 1\n" + BuyFirstUpgrade
			+ "click ButtonPlay\nwait 3\nkey s\nwait 8\npress Fire1\nwait 3\nquit", "--platform", "IPhonePlayer");
		string[] screens = phone.Split("--- screen");
		StringAssert.Contains("Kill500\n0.5\n", screens[1]);
		StringAssert.Contains("BuyUpgrade\n0\n", screens[1]);
		StringAssert.Contains("Played2\n0.5\n", screens[1]);
		StringAssert.Contains("UpgradeAllItems\n0\n", screens[1]);
		// Splitting on the round's score report separates the reports sent before it from those
		// sent after it; Kill500 at 50 must appear on both sides, so progress is sent again after
		// the score.
		string[] reports = screens[1].Split("Social.ReportScore highscores 0");
		StringAssert.Contains("Social.ReportProgress BuyUpgrade 100\n", reports[0]);
		StringAssert.Contains("Social.ReportProgress Kill500 50\n", reports[0]);
		StringAssert.Contains("Social.ReportProgress Kill500 50\n", reports[1]);
		// The iPhone platform reports only through Social, never through the leaderboard service.
		StringAssert.DoesNotContain("Leaderboard service: achievement", phone);

		// Writing the save again restores the state before the purchase, so the Android run buys
		// the same first upgrade.
		GameRun.WriteSave(dir, data);
		string android = GameRun.Play(dir, ToMenu + BuyFirstUpgrade + "quit", "--platform", "Android");
		StringAssert.Contains("Leaderboard service: achievement 1602242 at 100%", android);
		StringAssert.Contains("Leaderboard service: achievement 1602272 at 50%", android);
		StringAssert.DoesNotContain("Social.ReportProgress", android);

		// Achievements unlock during a round (kills, combos, challenges): in process, on a save of 500 kills.
		data.dragonsKilled = 500;
		// Unlike the earlier runs, this checks achievements in process against a save of 500
		// kills.
		GameRun.WriteSave(dir, data);
		// WithGameData runs the lambda with the directory's save loaded and returns the log it
		// produced.
		string log = GameRun.WithGameData(dir, () =>
		{
			// The check returns true only the first time a met achievement is seen. An unmet one,
			// or a repeat check, returns false and logs nothing.
			Assert.IsFalse(AchievementManager.CheckForNewAchievement(Achievements.Challenges50));
			Assert.IsTrue(AchievementManager.CheckForNewAchievement(Achievements.Kill500));
			Assert.IsFalse(AchievementManager.CheckForNewAchievement(Achievements.Kill500));
			// The save call is what lets LoadSave below see the unlocked flag.
			DragonDefenderGameData.Instance.Save();
		});
		StringAssert.Contains("unlocked achievement: Kill500\n", log);
		StringAssert.DoesNotContain("unlocked achievement: Challenges50", log);
		DragonDefenderGameData saved = GameRun.LoadSave(dir);
		Assert.IsTrue(saved.achievements[Achievements.Kill500]);
		Assert.IsFalse(saved.achievements[Achievements.Challenges50]);
	}

	[Test]
	public void DebugMenuSetsOptionsChancesAndUpgradesWithinTheirLimits()
	{
		string dir = GameRun.NewDataDir();
		GameRun.WriteSave(dir, GameRun.Watched(5));
		// A pass draws a value before its buttons change it: a frame more shows the new value. "+ 9" is
		// the ninth + of the pass, "Reset 2" the money's; slider 4 is the initial sink time.
		string output = GameRun.Play(dir, ToMenu + "click ButtonProto\nwait 1\nlook\ngui mirror controls\ngui god mode\ngui LaserShot\ngui Add 10\ngui Add 10\nslider 4 120\nwait 0.1\nlook\n"
			+ "gui Chances\ngui +\ngui +\ngui +\nwait 0.1\nlook\ngui -\nwait 0.1\nlook\ngui Upgrades\ngui +\ngui +\ngui +\ngui -\ngui + 9\nwait 0.1\nlook\n"
			+ "gui Options\ngui Reset 2\ngui Add 10\nwait 0.1\nlook\ngui Back To Main Menu\nwait 1\nlook\nclick ButtonProto\nwait 1\ngui Reset\nwait 0.1\nlook\ngui Back To Main Menu\nwait 1\nclick ButtonPlay\nwait 3\nkey s\nwait 5\nlook\nquit");
		// Worked sum: the money starts at 5 and two "Add 10" clicks give 25. After "Reset 2" one
		// more Add 10 gives 10, and the final Reset leaves 0.
		string[] screens = output.Split("--- screen");
		// screens[1] shows the debug defaults before any gui click: toggles off, no chance item
		// selected, sensitivity 2 in the range 1..6 and a sink time of 90 in 15..180.
		StringAssert.Contains("[ ] mirror controls\n[ ] god mode\n", screens[1]);
		StringAssert.Contains("(*) None", screens[1]);
		StringAssert.Contains("Money: 5\n", screens[1]);
		StringAssert.Contains("<2 in 1..6>\nSensitivity: 2.00\n", screens[1]);
		StringAssert.Contains("<90 in 15..180>\nInitial sink time: 90s\n", screens[1]);
		// screens[2] shows the toggles, the LaserShot choice, the added money and the slider set
		// to 120.
		StringAssert.Contains("[x] mirror controls\n[x] god mode\n", screens[2]);
		StringAssert.Contains("(*) LaserShot", screens[2]);
		StringAssert.Contains("Money: 25\n", screens[2]);
		StringAssert.Contains("<120 in 15..180>\nInitial sink time: 120s\n", screens[2]);
		StringAssert.Contains("MultiBonus: \n2\n", screens[3]);
		StringAssert.Contains("MultiBonus: \n1\n", screens[4]);
		StringAssert.Contains("MoreBalls: \n1\n", screens[5]);
		StringAssert.Contains("MotherDrop: \n1\n", screens[5]);
		// The mirror toggle survives the money reset and is only cleared by the later plain Reset.
		StringAssert.Contains("Money: 10\n", screens[6]);
		StringAssert.Contains("[x] mirror controls", screens[6]);
		// Back on the main menu, the coin label shows the debug money and the first upgrade icon
		// reads as on.
		StringAssert.Contains("LabelCoins/Text: 10", screens[7]);
		StringAssert.Contains("Icon0/UpgradeOn", screens[7]);
		StringAssert.Contains("Money: 0\n", screens[8]);
		StringAssert.Contains("[ ] mirror controls", screens[8]);
		StringAssert.Contains("LabelScore/Text: 0", screens[9]);
		// After the final Reset and a round, the save holds no points, no upgrades and no chance
		// levels.
		DragonDefenderGameData save = GameRun.LoadSave(dir);
		Assert.AreEqual(0, save.UpgradePoints);
		Assert.AreEqual(0, save.upgradeLevels[UpgradeType.MoreBalls]);
		Assert.AreEqual(0, save.dropChanceLevels[ItemType.MultiBonus]);
	}

	/// <summary>
	/// Each material gets its own 64x64 texture and a name, so batches can be told apart by their
	/// material.
	/// </summary>
	static Material Mat(string name)
	{
		Material material = new Material();
		material.name = name;
		material.mainTexture = new Texture2D(64, 64);
		return material;
	}

	/// <summary>
	/// A sprite manager of the test's own, with the batch prefab registered as the start does.
	/// </summary>
	static GameObject SpriteManager()
	{
		GameObject xMan = new GameObject("XMan");
		Host.MarkPrefab(xMan);
		xMan.AddComponent<XMan>();
		xMan.renderer.material = Mat("XMan");
		// SuperMan builds its batches from the prefab registered under this path; each batch
		// becomes a child of the returned manager.
		Host.RegisterPrefab("Prefabs/XMan/XMan", xMan);
		GameObject manager = new GameObject("SuperMan");
		manager.AddComponent<SuperMan>();
		return manager;
	}

	/// <summary>
	/// SubMesh selects which of these materials the sprite is drawn with, and so which batch holds
	/// it.
	/// </summary>
	static XSprite Sprite(string name, Vector3 position, params Material[] materials)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		XSprite sprite = go.AddComponent<XSprite>();
		sprite.materials = materials;
		return sprite;
	}

	/// <summary>
	/// Each sprite owns four consecutive vertices starting at Id * 4, in the order top-left,
	/// top-right, bottom-right, bottom-left. Unity's Vector3 == compares within a small tolerance.
	/// </summary>
	static void AssertQuad(XSprite sprite, Mesh mesh, params Vector3[] corners)
	{
		for (int i = 0; i < 4; i++)
		{
			Assert.IsTrue(mesh.vertices[sprite.Id * 4 + i] == corners[i], sprite.name + " corner " + i + " is " + mesh.vertices[sprite.Id * 4 + i]);
		}
	}

	[Test]
	public void SpritesAreBatchedIntoOneQuadEachPerMaterialAndDepth()
	{
		Material first = Mat("first");
		Material second = Mat("second");
		GameObject manager = SpriteManager();
		XSprite a = Sprite("a", new Vector3(1f, 2f, 0f), first, second);
		XSprite b = Sprite("b", new Vector3(5f, 0f, 0f), first);
		try
		{
			// Trace for a: it sits at (1, 2) with the centre pivot and an x scale of 2, so x runs
			// from 0 to 2 and y from 1.5 to 2.5. With the bottom-left pivot, b at (5, 0) spans x
			// from 5 to 6 and y from 0 to 1.
			a.transform.localScale = new Vector3(2f, 1f, 1f);
			a.uvMin = new Vector2(0f, 0.5f);
			a.uvMax = new Vector2(0.5f, 1f);
			b.pivotPosition = PivotPosition.BottomLeft;
			Host.Step();

			XMan batch = a.xMan;
			Assert.AreSame(batch, b.xMan);
			Assert.AreSame(manager.transform, batch.transform.parent);
			Assert.AreSame(first, batch.renderer.material);
			Mesh mesh = batch.GetComponent<MeshFilter>().sharedMesh;
			AssertQuad(a, mesh, new Vector3(0f, 2.5f, 0f), new Vector3(2f, 2.5f, 0f), new Vector3(2f, 1.5f, 0f), new Vector3(0f, 1.5f, 0f));
			AssertQuad(b, mesh, new Vector3(5f, 1f, 0f), new Vector3(6f, 1f, 0f), new Vector3(6f, 0f, 0f), new Vector3(5f, 0f, 0f));
			// The UVs follow the corner order: top-left is (uvMin.x, uvMax.y) = (0, 1), and
			// bottom-left is uvMin = (0, 0.5).
			Assert.AreEqual(new[] { new Vector2(0f, 1f), new Vector2(0.5f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0f, 0.5f) }, new ArraySegment<Vector2>(mesh.uv, a.Id * 4, 4));
			// b is the second sprite in the batch, so its vertices are 4 to 7 and its six indices
			// form the triangles 4-5-6 and 4-6-7.
			Assert.AreEqual(new[] { 4, 5, 6, 4, 6, 7 }, new ArraySegment<int>(mesh.triangles, b.Id * 6, 6));

			a.transform.position = new Vector3(3f, 2f, 0f);
			a.uvMin = new Vector2(0.5f, 0.5f);
			a.uvMax = Vector2.one;
			Host.Step();
			// The mesh captured earlier is updated in place: moving a by 2 in x shifts its corners
			// from 0..2 to 2..4.
			AssertQuad(a, mesh, new Vector3(2f, 2.5f, 0f), new Vector3(4f, 2.5f, 0f), new Vector3(4f, 1.5f, 0f), new Vector3(2f, 1.5f, 0f));
			Assert.AreEqual(new Vector2(0.5f, 1f), mesh.uv[a.Id * 4]);
			Assert.AreEqual(Vector2.one, mesh.uv[a.Id * 4 + 1]);

			// The slot is saved because a receives a new Id in the other batch, while its old
			// vertices in this mesh are zeroed.
			int slot = a.Id;
			a.SubMesh = 1;
			Host.Step();
			Assert.AreNotSame(batch, a.xMan);
			Assert.AreSame(second, a.xMan.renderer.material);
			Assert.AreEqual(Vector3.zero, mesh.vertices[slot * 4]);
			// The first batch stays enabled because b is still in it.
			Assert.IsTrue(batch.renderer.enabled);

			// A different z gives b a batch of its own at that depth, which leaves the first batch
			// empty, so both its renderer and its component are disabled.
			b.transform.position = new Vector3(5f, 0f, -1f);
			Host.Step();
			Assert.AreNotSame(batch, b.xMan);
			Assert.AreSame(first, b.xMan.renderer.material);
			Assert.AreEqual(-1f, b.xMan.transform.position.z, 1e-5f);
			Assert.IsFalse(batch.renderer.enabled);
			Assert.IsFalse(batch.enabled);

			// Only the aspect lock rescales a sprite; a locked one without a material keeps its scale.
			b.SetUvCoordinates(new Rect(0f, 0f, 0.5f, 0.25f));
			Assert.AreEqual(Vector3.one, b.transform.localScale);
			b.lockAspectRatio = true;
			b.materials = new Material[0];
			b.SetUvCoordinates(new Rect(0f, 0f, 0.5f, 0.25f));
			Assert.AreEqual(Vector3.one, b.transform.localScale);
		}
		finally
		{
			// The objects are destroyed even if an assertion fails, so they do not leak into other
			// tests.
			UnityEngine.Object.DestroyImmediate(a.gameObject);
			UnityEngine.Object.DestroyImmediate(b.gameObject);
			UnityEngine.Object.DestroyImmediate(manager);
		}
	}

	[Test]
	public void SceneScriptsDoTheirWorkWhenAttached()
	{
		// Every object created through make goes into made, so the finally block can destroy them
		// all.
		List<GameObject> made = new List<GameObject>();
		Func<string, GameObject> make = name =>
		{
			GameObject go = new GameObject(name);
			made.Add(go);
			return go;
		};
		// The time scale is saved because DeltaTimeTest sets it to 0.
		float timeScale = Time.timeScale;
		string dir = GameRun.NewDataDir();
		string log = GameRun.WithGameData(dir, () =>
		{
			try
			{
				made.Add(SpriteManager());
				SoundManager sound = make("SoundManager").AddComponent<SoundManager>();
				// The first clip is the one the checks below expect to be playing.
				sound.musicClips = new[] { new AudioClip("Invincible", 9f), new AudioClip("SlowMotion", 9f), new AudioClip("Shop", 9f), new AudioClip("Ingame", 9f) };
				sound.sounds = new AudioClip[8];

				// Rotating a point at distance 1 about an origin pivot: after the six steps the
				// check expects a height of sin 6°.
				GameObject rotating = make("rotating");
				rotating.transform.position = Vector3.right;
				Rotation rotation = rotating.AddComponent<Rotation>();
				rotation.pivot = make("pivot").transform;
				rotation.angularSpeed = 30f;
				SphereCollider circle = make("circle").AddComponent<SphereCollider>();
				circle.radius = 2f;
				GameObject cylinder = make("cylinder");
				cylinder.AddComponent<CylinderRotator>().circle = circle;
				// OuterCircle is expected to set this collider, and its own, to
				// Globals.swipeRadius.
				SphereCollider warningCircle = make("WarningCircle").AddComponent<SphereCollider>();
				GameObject outer = make("outer");
				outer.AddComponent<SphereCollider>();
				outer.AddComponent<OuterCircle>();

				// A shot flies down into a trigger that forwards to the hammer, inside the inner circle.
				Vector3 far = new Vector3(100f, 0f, 0f);
				GameObject hammer = make("hammer");
				hammer.AddComponent<XSprite>().materials = new[] { Mat("hammer") };
				hammer.AddComponent<Hammer>();
				GameObject forward = make("forward");
				forward.transform.position = far;
				forward.AddComponent<SphereCollider>().isTrigger = true;
				forward.AddComponent<ForwardCollision>().target = hammer;
				GameObject inner = make("inner");
				inner.tag = "InnerCircle";
				inner.transform.position = far;
				inner.AddComponent<SphereCollider>().isTrigger = true;
				inner.AddComponent<InnerCircle>();
				GameObject shotObject = make("shot");
				shotObject.tag = "Shot";
				shotObject.transform.position = far + Vector3.up;
				shotObject.AddComponent<SphereCollider>();
				ParticleEmitter emitter = shotObject.AddComponent<ParticleEmitter>();
				Shot shot = shotObject.AddComponent<Shot>();
				shot.rigidbody.useGravity = false;
				shot.rigidbody.velocity = new Vector3(0f, -3f, 0f);

				// A toggle whose background child passes taps up.
				GameObject toggleObject = make("toggle");
				make("Text").transform.parent = toggleObject.transform;
				toggleObject.transform.Find("Text").gameObject.AddComponent<TextMesh>();
				GameObject off = make("off");
				GameObject on = make("on");
				// on starts inactive here; later the test activates it so that Init must reset the
				// toggle to the off state.
				on.active = false;
				GameObject opened = make("opened");
				opened.active = false;
				XMenuToggle toggle = toggleObject.AddComponent<XMenuToggle>();
				toggle.states = new[] { off, on };
				toggle.objectsToTurnOn = new[] { opened };
				toggle.objectsToTurnOff = new GameObject[0];
				GameObject background = make("Background");
				background.transform.parent = toggleObject.transform;
				background.AddComponent<BoxCollider>();
				background.AddComponent<PromoteClick>();
				toggle.background = background;

				GameObject switched = make("switched");
				GameObject activator = make("activator");
				activator.active = false;
				ActivateOnEnable activate = activator.AddComponent<ActivateOnEnable>();
				activate.objects = new[] { switched };

				// SwitchUVs takes a Rect, so uvMax is the position plus the size: (0.25, 0.5) plus
				// (0.25, 0.5) gives (0.5, 1).
				XMenuSwitchableTexture switchable = make("switchable").AddComponent<XMenuSwitchableTexture>();
				Material lit = Mat("lit");
				switchable.Sprite.materials = new[] { Mat("unlit"), lit };

				GameObject bar = make("bar");
				GameObject graphic = make("ProgressGraphic");
				graphic.AddComponent<XSprite>();
				graphic.transform.parent = make("Progress").transform;
				graphic.transform.parent.parent = make("Graphics").transform;
				// XMenuProgressBar is expected to scale Graphics/Progress/ProgressGraphic in x by
				// Progress and to write Text into the label's TextMesh.
				graphic.transform.parent.parent.parent = bar.transform;
				GameObject label = make("label");
				label.transform.parent = bar.transform;
				make("Text").transform.parent = label.transform;
				TextMesh labelText = label.transform.Find("Text").gameObject.AddComponent<TextMesh>();
				label.AddComponent<XMenuLabel>();
				XMenuProgressBar progress = bar.AddComponent<XMenuProgressBar>();

				// After 0.05 s the object is destroyed; Unity's overloaded == then makes the entry
				// in made compare equal to null.
				make("doomed").AddComponent<TimedDestruction>().Destroy(0.05f);
				made.Add(make("GameObjectPool").AddComponent<GameObjectPool.GameObjectPool>().gameObject);
				GameObject burstPrefab = new GameObject("burst");
				Host.MarkPrefab(burstPrefab);
				// With a particle duration of 0.05 s, the checks expect the pooled burst to be
				// inactive and then handed out again by the pool and reactivated.
				burstPrefab.AddComponent<ParticleSystem>().duration = 0.05f;
				burstPrefab.AddComponent<AutoDestructParticleSystem>();
				GameObject burst = GameObjectPool.GameObjectPool.Instance.Instantiate(burstPrefab);
				int elapsed = 0;
				Timer timer = Timer.Create("test timer");
				// The checks expect exactly one Elapsed event and the timer object destroyed
				// afterwards.
				timer.Interval = 0.05f;
				timer.Elapsed += (sender, e) => elapsed++;
				timer.Run();
				DisplayFPS fps = make("fps").AddComponent<DisplayFPS>();

				PathFactory paths = make("paths").AddComponent<PathFactory>();
				paths.guardPosition = paths.transform;
				paths.outerCircle = circle;
				paths.maxYVariation = 1f;
				GameObject spline = make("spline");
				spline.AddComponent<SplineTest>().pathFactory = paths;
				GameObject delta = make("delta");
				AnimationClip clip = new AnimationClip();
				clip.name = "New Animation";
				clip.length = 1f;
				delta.AddComponent<Animation>().AddClip(clip, clip.name);
				delta.AddComponent<DeltaTimeTest>();
				GameObject player = make("player");
				player.AddComponent<XSprite>().materials = new[] { Mat("dragon") };
				// A frame set before any animation shows nothing yet.
				player.AddComponent<XAnimationPlayer>().CurrentFrame = 1;
				player.AddComponent<AnimationPlayerTest>();
				GameObject head = make("head");
				head.active = false;
				make("proto gui").AddComponent<ProtoGUI>().head = head.AddComponent<DragonHead>();
				// ScoringTest, ItemDBTest, SampleInfo and SerializationTest are checked through
				// the log and the save after WithGameData returns.
				GameObject checks = make("checks");
				checks.AddComponent<ScoringTest>();
				checks.AddComponent<ItemDBTest>();
				checks.AddComponent<SerializationTest>();
				checks.AddComponent<SampleInfo>();
				checks.AddComponent<SoundManagerTest>();

				// The spline start is recorded after this first step, so the checks see movement
				// only from the later steps.
				Host.Step();
				// Played again while playing, the animation restarts at its own pace.
				player.GetComponent<XAnimationPlayer>().Play();
				Vector3 splineStart = spline.transform.position;
				for (int i = 0; i < 5; i++) Host.Step();

				Assert.AreEqual(Mathf.Sin(6f * Mathf.Deg2Rad), rotating.transform.position.y, 1e-4f, "Rotation");
				Assert.AreEqual(new Vector3(4f, 0f, 4f), cylinder.transform.localScale, "CylinderRotator");
				// The cylinder's scale is expected to be twice the circle's radius of 2 in x and
				// z, with an 18 degree yaw after the steps.
				Assert.AreEqual(18f, cylinder.transform.localEulerAngles.y, 1e-3f, "CylinderRotator");
				Assert.AreEqual(Globals.swipeRadius, warningCircle.radius, "OuterCircle");
				Assert.AreEqual(Globals.swipeRadius, outer.GetComponent<SphereCollider>().radius, "OuterCircle");
				Rect hammerUvs = Guard.GetUvs(GuardUvType.Hammer, Element.Fire);
				Assert.AreEqual(new Vector2(hammerUvs.x, hammerUvs.y), hammer.GetComponent<XSprite>().uvMin, "Hammer");
				Assert.AreEqual(new Vector3(0f, 3f, 0f), shot.rigidbody.velocity, "ForwardCollision, Hammer");
				Assert.IsTrue(shot.IsRecoil, "Hammer");
				Assert.IsFalse(emitter.emit, "InnerCircle");

				// Init must bring the toggle back to its first state even though on was activated.
				on.active = true;
				toggle.Init();
				Assert.IsTrue(off.active && !on.active, "XMenuToggle");
				toggle.Status = true;
				Assert.IsTrue(on.active && !off.active, "XMenuToggle");
				background.SendMessage("OnMouseDown");
				Assert.IsTrue(opened.active, "PromoteClick");
				activator.active = true;
				// The check expects switched to be inactive once activator is enabled.
				Assert.IsFalse(switched.active, "ActivateOnEnable");
				switchable.SwitchMaterial(1);
				switchable.SwitchUVs(new Rect(0.25f, 0.5f, 0.25f, 0.5f));
				Assert.AreEqual(new Vector2(0.25f, 0.5f), switchable.Sprite.uvMin, "XMenuSwitchableTexture");
				Assert.AreEqual(new Vector2(0.5f, 1f), switchable.Sprite.uvMax, "XMenuSwitchableTexture");
				Host.Step();
				Assert.AreSame(lit, switchable.Sprite.xMan.renderer.material, "XMenuSwitchableTexture");
				progress.Progress = 0.5f;
				progress.Text = "half";
				Assert.AreEqual(0.5f, graphic.transform.localScale.x, "XMenuProgressBar");
				Assert.AreEqual("half", labelText.text, "XMenuProgressBar");

				Assert.IsTrue(made.Find(go => go.name == "doomed") == null, "TimedDestruction");
				Assert.IsFalse(burst.active, "AutoDestructParticleSystem");
				Assert.AreSame(burst, GameObjectPool.GameObjectPool.Instance.Instantiate(burstPrefab), "GameObjectPool");
				Assert.IsTrue(burst.active, "GameObjectPool");
				Assert.AreEqual(1, elapsed, "Timer");
				Assert.IsTrue(timer == null, "Timer");
				StringAssert.Contains("\n fps: ", fps.guiText.text, "DisplayFPS");
				Assert.AreNotEqual(splineStart, spline.transform.position, "SplineTest");
				Rect torso = Dragon.GetUvCoordinates(EnemyType.Heavy, Element.Fire, AnimationType.Torso);
				Assert.AreEqual(torso.x + torso.width, player.GetComponent<XSprite>().uvMin.x, 1e-5f, "AnimationPlayerTest");

				string screen = Host.Describe();
				StringAssert.Contains("currentShotInterval: 0\n", screen, "ProtoGUI");
				StringAssert.Contains("combo: " + Scoring.Instance.ComboLevel + "\n", screen, "ProtoGUI");
				StringAssert.Contains("MoreBalls: 0\n", screen, "SerializationTest");
				// The screen prints the link as a GUI button in square brackets; trimming them
				// gives the button text, and clicking it makes SampleInfo call
				// Application.OpenURL.
				string link = Array.Find(screen.Split('\n'), line => line.Contains("://"));
				Host.ClickGui(link.Trim('[', ']'));
				// These inputs make DeltaTimeTest play its clip; key s then sets the time scale to
				// 0.
				Host.KeyDown("p");
				Host.PressButton("Fire1");
				Host.Step();
				Assert.IsTrue(delta.animation.IsPlaying("New Animation"), "DeltaTimeTest");
				Host.KeyDown("s");
				Host.Step();
				Assert.AreEqual(0f, Time.timeScale, "DeltaTimeTest");
				// The time scale is restored right away so that the following Wait still advances
				// the music fade.
				Time.timeScale = timeScale;
				Assert.IsTrue(Array.Exists(sound.GetComponentsInChildren<AudioSource>(), source => source.clip == sound.musicClips[0] && source.isPlaying), "SoundManagerTest");
				// Music turned off and on again within its fade stays on.
				sound.IsMusicActive = false;
				sound.IsMusicActive = true;
				Host.Wait(1f);
				Assert.IsTrue(Array.Exists(sound.GetComponentsInChildren<AudioSource>(), source => source.clip == sound.musicClips[0] && !source.mute), "SoundManager");
				// Exit makes SerializationTest quit, which logs Application.Quit and saves
				// MoreBalls at level 1.
				Host.ClickGui("Exit");
				Host.Step();
			}
			finally
			{
				Time.timeScale = timeScale;
				// Reflection clears Host.QuitRequested so the quit request made here does not
				// carry into later runs.
				typeof(Host).GetProperty("QuitRequested").SetValue(null, false);
				foreach (GameObject go in made) UnityEngine.Object.DestroyImmediate(go);
			}
		});
		StringAssert.Contains("LevelForScore 6000: 2\n", log, "ScoringTest");
		StringAssert.Contains(ItemDB.Items[ItemUpgradeType.Chance][UpgradeType.LaserShot][2].textDE + "\n", log, "ItemDBTest");
		StringAssert.Contains("Application.OpenURL: http", log, "SampleInfo");
		StringAssert.Contains("Application.Quit", log, "SerializationTest");
		Assert.AreEqual(1, GameRun.LoadSave(dir).upgradeLevels[UpgradeType.MoreBalls], "SerializationTest");
	}
}
