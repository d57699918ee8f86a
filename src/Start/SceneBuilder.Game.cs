/*
 * The round: mainGame with the guard, his shield, the dragon mother, the dragon factory and the
 * in-game GUI; the prefabs of the round; the game messenger; and the tutorial with its pause flag.
 * mainGame and the tutorial start inactive, and the rollover's events switch them on.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
	// Layers the scripts do not name: the dragons' incoming bolts and the shield graphics.
	const int BoltLayer = 11;
	const int ShieldLayer = 12;

	static readonly Vector3 guardPosition = new Vector3(0f, -7f, 0f);

	static void BuildGame()
	{
		SetLayerCollisions();
		BuildGuardResources();
		GameObject itemDrop = BuildItemDrop();
		BuildMessenger();

		// Turned on by the pause button and off by resume and menu, so the tutorial ignores taps
		// while the game is paused.
		GameObject pauseFlag = Make("TutorialPauseFlag", null);
		pauseFlag.active = false;

		mainGame = Make("MainGame", null);

		// The outer circle is the shield's range and the paths' keep-out circle.
		GameObject warningCircle = Make("WarningCircle", mainGame.transform, guardPosition);
		warningCircle.tag = "WarningCircle";
		SphereCollider outerCircle = TriggerSphere(warningCircle, Globals.swipeRadius);
		GameObject innerCircle = Make("InnerCircle", mainGame.transform, guardPosition);
		innerCircle.tag = "InnerCircle";
		TriggerSphere(innerCircle, 2.4f);

		dragonHead = Make("DragonHead", mainGame.transform).AddComponent<DragonHead>();
		BuildMotherPrefabs(itemDrop);
		guard = BuildGuard(outerCircle, itemDrop);
		BuildDragonFactory(outerCircle);
		BuildGui(pauseFlag);
		guard.GetComponent<ItemSlotsController>().guiController = inGameGui;

		BuildTutorial(pauseFlag);

		mainGame.SetActiveRecursively(false);
	}

	/// <summary>
	/// The layer matrix: a dragon's bolt passes dragons, the mother and eggs; once caught it flies on
	/// VikingShots, which hits them but not the shield again. The shield meets only incoming bolts.
	/// </summary>
	static void SetLayerCollisions()
	{
		int dragons = LayerMask.NameToLayer("Dragons");
		Physics.IgnoreLayerCollision(BoltLayer, dragons);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("VikingShots"), ShieldLayer);
		Physics.IgnoreLayerCollision(ShieldLayer, 0);
		Physics.IgnoreLayerCollision(ShieldLayer, dragons);
	}

	#region Guard
	static Guard BuildGuard(SphereCollider outerCircle, GameObject itemDrop)
	{
		GameObject go = Make("Guard", mainGame.transform, guardPosition);
		TriggerSphere(go, 1.5f);
		go.AddComponent<Rigidbody>().isKinematic = true;
		Guard g = go.AddComponent<Guard>();
		ShootingController shooting = go.AddComponent<ShootingController>();
		ItemSlotsController slots = go.AddComponent<ItemSlotsController>();
		g.dragonHead = dragonHead;
		g.soundHit = Sound("GuardHit");
		g.soundLost = Sound("GuardLost");
		slots.head = dragonHead;
		slots.soundUseItem = Sound("UseItem");

		// The body: the torso poses come from TorsoLeft and TorsoRight; head and hammer are
		// placeholders that Guard.Init swaps for the Resources prefabs of the active skins.
		GameObject body = Make("Body", go.transform);
		AnimationClip die = Clip("CharDie", 1.5f);
		die.wrapMode = WrapMode.Once;
		g.animator = Animate(body, false, die, Clip("TorsoLeft", 1f), Clip("TorsoRight", 1f));
		Transform torsos = Make("Torsos", body.transform).transform;
		Sprite(Make("Torso_Viking", torsos));
		GameObject head = Make("Viking", Make("Heads", torsos).transform, new Vector3(0f, 1.5f, -0.05f));
		Sprite(head);
		Sprite(Make("Face", head.transform, new Vector3(0f, 0f, -0.05f)));
		Transform hammerHeads = Make("HammerHeads", Make("Frontarms", torsos).transform).transform;
		Sprite(Make("Hammer_Viking", hammerHeads, new Vector3(0.8f, 0.5f, -0.1f)));

		Transform pivot = Make("ShieldPivot", go.transform).transform;
		g.shield = BuildShield(pivot, outerCircle, itemDrop);
		shooting.shieldPivot = pivot;
		shooting.shield = g.shield;
		shooting.soundShoot = Sound("Shoot");

		// Just beyond the shield, so the ray starts outside the guard and the circles.
		GameObject laser = Make("LaserBeam", pivot, new Vector3(0f, Globals.swipeRadius + 0.8f, 0f));
		shooting.laser = laser.AddComponent<LaserBeam>();
		shooting.laser.shield = g.shield;
		shooting.laser.beams = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			shooting.laser.beams[i] = Make("Beam" + (Element)i, laser.transform);
		}

		// One baby per possible life (3 + the MoreSheepsSlots levels), each on its own anchor,
		// since Lifes puts every baby back at its parent's origin.
		BabySize[] sizes = { BabySize.Big, BabySize.Medium, BabySize.Small, BabySize.Big, BabySize.Medium, BabySize.Small };
		g.babies = new GameObject[sizes.Length];
		for (int i = 0; i < sizes.Length; i++)
		{
			float x = (i % 2 == 0 ? -1f : 1f) * (2f + 0.8f * (i / 2));
			GameObject baby = Make("Baby" + i, Make("BabyAnchor" + i, go.transform, new Vector3(x, -1.5f, -0.2f)).transform);
			Sprite(baby);
			baby.AddComponent<XAnimationPlayer>();
			DragonBaby dragonBaby = baby.AddComponent<DragonBaby>();
			dragonBaby.size = sizes[i];
			dragonBaby.blinkInterval = new Vector2(2f, 5f);
			Animate(baby, false, Clip("BabyDie", 1f, "Remove", 0.9f));
			g.babies[i] = baby;
		}

		g.hitParticles = Make("HitParticles", go.transform).AddComponent<ParticleEmitter>();
		g.invincibleEffect = Make("InvincibleEffect", go.transform);
		g.motherEatEffect = StillParticles("MotherEatEffect", go.transform);
		g.clearScreenEffect = StillParticles("ClearScreenEffect", go.transform);
		return g;
	}

	/// <summary>
	/// The shield rides the outer circle; each graphic forwards its collisions to the shield.
	/// </summary>
	static AltShield BuildShield(Transform pivot, SphereCollider outerCircle, GameObject itemDrop)
	{
		GameObject go = Make("AltShield", pivot, Globals.swipeRadius * Vector3.up);
		AltShield shield = go.AddComponent<AltShield>();
		shield.range = outerCircle;
		shield.prefabItemDrop = itemDrop;
		shield.soundCollect = Sound("Collect");
		shield.itemDropPoint = Make("ItemDropPoint", go.transform, new Vector3(0f, 1.5f, 0f)).transform;

		// One graphic per BiggerShield level, 0 to 3.
		string[] names = { "ShieldNormal", "ShieldBig", "ShieldLarge", "ShieldHuge" };
		shield.shieldGraphics = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject graphic = Make(names[i], go.transform);
			graphic.layer = ShieldLayer;
			Sprite(graphic);
			graphic.AddComponent<BoxCollider>().size = new Vector3(2.5f + i, 0.6f, 1f);
			graphic.AddComponent<ForwardCollision>().target = go;
			shield.shieldGraphics[i] = graphic;
		}

		// Prefs.initialShotSlots (3) plus the MoreBalls levels (2).
		shield.slots = new Transform[5];
		for (int i = 0; i < shield.slots.Length; i++)
		{
			shield.slots[i] = Make("Slot" + i, go.transform, new Vector3(-1.2f + 0.6f * i, 0.5f, -0.1f)).transform;
		}
		return shield;
	}

	/// <summary>
	/// Hammers and helmets by skin, loaded by Guard.Init; the root keeps its UVs, a helmet's first
	/// child is the face.
	/// </summary>
	static void BuildGuardResources()
	{
		string[] hammers = { "Viking", "Pig", "Dragon", "Magic" };
		for (int i = 0; i < hammers.Length; i++)
		{
			GameObject hammer = Make("Hammer_" + hammers[i], null, new Vector3(0.8f, 0.5f, -0.1f));
			PresetSprite(hammer, new Rect(0.25f * i, 0.5f, 0.0625f, 0.0625f));
			Host.RegisterPrefab("Prefabs/Guard/HammerHeads/Hammer_" + hammers[i], AsPrefab(hammer));
		}
		string[] helmets = { "Viking", "Elk", "Trooper", "Easter" };
		for (int i = 0; i < helmets.Length; i++)
		{
			GameObject helmet = Make(helmets[i], null, new Vector3(0f, 1.5f, -0.05f));
			PresetSprite(helmet, new Rect(0.25f * i, 0.5625f, 0.0625f, 0.0625f));
			Sprite(Make("Face", helmet.transform, new Vector3(0f, 0f, -0.05f)));
			Host.RegisterPrefab("Prefabs/Guard/Heads/" + helmets[i], AsPrefab(helmet));
		}
	}
	#endregion

	#region Dragons
	/// <summary>
	/// The mother's heads (by element), parts (by state), kill particles (by element) and egg.
	/// </summary>
	static void BuildMotherPrefabs(GameObject itemDrop)
	{
		dragonHead.parts = new List<DragonPart>();
		dragonHead.soundHit = Sound("MotherHit");
		dragonHead.soundDie = Sound("MotherDie");
		dragonHead.dragonHeadPrefabs = new GameObject[3];
		dragonHead.killParticlesPrefabs = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			dragonHead.dragonHeadPrefabs[i] = MotherPart("MotherHead" + (Element)i, true, 0);
			dragonHead.dragonHeadPrefabs[i].GetComponent<DragonPart>().element = (Element)i;

			GameObject particles = Make("KillParticles" + (Element)i, null);
			StillParticles(particles).duration = 1.5f;
			particles.AddComponent<AutoDestructParticleSystem>();
			dragonHead.killParticlesPrefabs[i] = AsPrefab(particles);
		}
		dragonHead.dragonPartPrefabs = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			dragonHead.dragonPartPrefabs[i] = MotherPart("MotherPart" + i, false, i);
		}

		GameObject egg = Make("DragonEgg", null);
		egg.layer = LayerMask.NameToLayer("Dragons");
		TriggerSphere(egg, 0.8f);
		DragonEgg dragonEgg = egg.AddComponent<DragonEgg>();
		dragonEgg.topShell = Shell("TopShell", egg.transform, 0.3f);
		dragonEgg.bottomShell = Shell("BottomShell", egg.transform, -0.3f);
		dragonEgg.itemPrefab = itemDrop;
		dragonEgg.soundOnHit = Sound("EggHit");
		dragonHead.dragonEggPrefab = AsPrefab(egg);
	}

	/// <summary>
	/// A link of the mother: its trigger reaches the DragonHead through DragonPart, and the next link
	/// docks behind it.
	/// </summary>
	static GameObject MotherPart(string name, bool isHead, int state)
	{
		GameObject go = Make(name, null);
		go.layer = LayerMask.NameToLayer("Dragons");
		TriggerSphere(go, isHead ? 1.2f : 1f);
		DragonPart part = go.AddComponent<DragonPart>();
		part.isHead = isHead;
		part.state = state;
		Sprite(Make("Sprite", go.transform));
		part.dock = Make("Dock", go.transform, new Vector3(-1.5f, 0f, 0f)).transform;
		return AsPrefab(go);
	}

	static XSprite Shell(string name, Transform egg, float y)
	{
		GameObject go = Make(name, egg, new Vector3(0f, y, 0f));
		XSprite sprite = Sprite(go);
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<TimedDestruction>();
		return sprite;
	}

	/// <summary>
	/// The factory hatches Light, Medium and Heavy dragons with chances 0.5, 0.3 and 0.2 on paths
	/// across the upper half of the screen, and they shoot at the guard.
	/// </summary>
	static void BuildDragonFactory(SphereCollider outerCircle)
	{
		GameObject go = Make("DragonFactory", mainGame.transform);
		DragonFactory factory = go.AddComponent<DragonFactory>();
		PathFactory paths = go.AddComponent<PathFactory>();
		paths.guardPosition = guard.transform;
		paths.outerCircle = outerCircle;
		paths.maxYVariation = 1f;
		paths.gridWidth = 13f;
		paths.gridHeight = 8f;
		paths.gridStep = 2f;
		paths.minHeight = 1f;
		factory.target = guard.gameObject;
		factory.head = dragonHead;
		factory.chances = new float[] { 0.5f, 0.3f, 0.2f };

		GameObject bolt = BuildBolt();
		// One material for all dragons: MilfHunter fades it through dragonPrefabs[0].
		Material material = Mat("Dragons");
		factory.dragonPrefabs = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject dragon = Make("Dragon" + (EnemyType)i, null);
			dragon.layer = LayerMask.NameToLayer("Dragons");
			TriggerSphere(dragon, 1f);
			Dragon d = dragon.AddComponent<Dragon>();
			d.values.type = (EnemyType)i;
			d.values.moveSpeed = 3f - 0.5f * i;
			d.values.shotSpeed = 5f;
			d.values.hitpoints = 1 + i;
			d.head = SharedSprite(Make("Head", dragon.transform, new Vector3(0.8f, 0.3f, -0.1f)), material);
			GameObject torso = Make("Torso", dragon.transform);
			d.torso = SharedSprite(torso, material);
			torso.AddComponent<XAnimationPlayer>();
			d.shotPrefab = bolt;
			d.soundsFiring = new AudioClip[] { Sound("DragonFire") };
			d.soundDie = Sound("DragonDie");
			factory.dragonPrefabs[i] = AsPrefab(dragon);
		}
	}

	/// <summary>
	/// A dragon's bolt: a moving body without gravity whose solid collider the shield catches.
	/// </summary>
	static GameObject BuildBolt()
	{
		GameObject go = Make("Bolt", null);
		go.tag = "Shot";
		go.layer = BoltLayer;
		go.AddComponent<SphereCollider>().radius = 0.4f;
		go.AddComponent<ParticleEmitter>();
		Shot shot = go.AddComponent<Shot>();
		go.rigidbody.useGravity = false;
		shot.sprite = Sprite(Make("Sprite", go.transform));
		shot.particles = new ParticleSystem[3];
		for (int i = 0; i < 3; i++)
		{
			shot.particles[i] = Make((Element)i + "Particles", go.transform).AddComponent<ParticleSystem>();
		}
		return AsPrefab(go);
	}
	#endregion

	#region Items and messages
	/// <summary>
	/// A dropped item: it flies to a slot, or its animation bursts it on the spot.
	/// </summary>
	static GameObject BuildItemDrop()
	{
		GameObject go = Make("ItemDrop", null);
		ItemDrop drop = go.AddComponent<ItemDrop>();
		Animate(go, false, Clip("ItemDropBurst", 1.2f, "Burst", 1f));
		drop.sprite = Sprite(Make("Sprite", go.transform));
		drop.emitter = Make("Emitter", go.transform).AddComponent<ParticleEmitter>();
		drop.trailEmitter = Make("Trail", go.transform).AddComponent<ParticleSystem>();
		drop.soundDrop = Sound("ItemDrop");
		return AsPrefab(go);
	}

	/// <summary>
	/// Found by name; it shows atlas messages and text messages.
	/// </summary>
	static void BuildMessenger()
	{
		GameMessenger messenger = Make("GameMessenger", null).AddComponent<GameMessenger>();

		GameObject message = Make("Message", null);
		Sprite(message);
		message.AddComponent<GameMessage>();
		messenger.messagePrefab = AsPrefab(message);

		GameObject text = Make("TextMessage", null);
		text.AddComponent<TextMesh>();
		text.AddComponent<MeshRenderer>();
		text.AddComponent<GameMessage>().isText = true;
		messenger.textMessagePrefab = AsPrefab(text);
	}
	#endregion

	#region GUI
	/// <summary>
	/// The HUD and the pause menu, seen by a camera of their own far above the play field.
	/// </summary>
	static void BuildGui(GameObject pauseFlag)
	{
		GameObject root = Make("InGameGUI", mainGame.transform, new Vector3(0f, 100f, 0f));
		Camera camera = root.AddComponent<Camera>();
		camera.orthographicSize = 10f;
		camera.depth = 1f;
		inGameGui = root.AddComponent<InGameGUIController>();
		root.AddComponent<XMenuController>().guiCamera = camera;
		// The layout below is the unmirrored one, as the saved controls are at first.
		inGameGui.isMirrored = false;
		inGameGui.controller = guard.GetComponent<ShootingController>();
		inGameGui.slotsController = guard.GetComponent<ItemSlotsController>();

		// Child 0: GuiOut ends the round on the score screen.
		GameObject master = Make("AnimationMasterGUI", root.transform);
		Animate(master, false, Clip("GuiOut", 1f, "StartScoreScreen", 0.9f));
		master.AddComponent<TransitionEvents>().sceneManager = sceneManager;

		GameObject controls = Make("Controlsleft", master.transform);
		inGameGui.controlsLeft = controls;
		XMenuButton shoot = Button("ShootButton", controls.transform, "ShootButton");
		shoot.Text = "Shoot";
		HudPlace(shoot.gameObject, camera, 0.92f, 0.12f);
		inGameGui.comboLabel = Label("ComboLabel", controls.transform);
		TextChild(inGameGui.comboLabel.transform, "Shadow");
		HudPlace(inGameGui.comboLabel.gameObject, camera, 0.08f, 0.88f);
		inGameGui.comboMeter = Make("ComboMeter", inGameGui.comboLabel.transform, new Vector3(0f, -1f, 0f));
		Sprite(inGameGui.comboMeter);
		inGameGui.challengeLabel = HudLabel("ChallengeLabel", controls.transform, new Vector3(0f, 8f, 0f));
		inGameGui.challengeTimerProgress = Sprite(Make("TimerProgress", inGameGui.challengeLabel.transform, new Vector3(0f, -0.8f, 0f)));
		// One slot per ItemSlots level, 1 to 3.
		inGameGui.itemSlots = new ItemSlot[3];
		for (int i = 0; i < inGameGui.itemSlots.Length; i++)
		{
			XMenuButton button = Button("ItemSlot" + (i + 1), controls.transform, "ItemSlot" + (i + 1));
			ItemSlot slot = button.gameObject.AddComponent<ItemSlot>();
			slot.button = button;
			button.Text = "Item slot " + (i + 1);
			GameObject counter = Make("CounterBackground", button.transform, new Vector3(0.6f, -0.6f, 0f));
			Sprite(counter);
			slot.counterText = TextChild(counter.transform, "Counter");
			HudPlace(button.gameObject, camera, 0.06f, 0.3f + 0.15f * i);
			inGameGui.itemSlots[i] = slot;
		}

		inGameGui.scoreLabel = HudLabel("ScoreLabel", master.transform, new Vector3(11f, 9f, 0f));
		inGameGui.completedGameObject = Make("Completed", master.transform, new Vector3(0f, 4f, 0f));
		inGameGui.completedLabel = Label("CompletedLabel", inGameGui.completedGameObject.transform);
		inGameGui.pauseButton = HudButton("ButtonPause", master.transform, "ButtonPause", new Vector3(14f, 9f, 0f), "Pause");
		inGameGui.pauseButton.objectsToTurnOn = new GameObject[] { pauseFlag };

		// The pause menu plays its clip on real time while the game stands still: it grows from
		// nothing into view, and shrinks back on resume.
		GameObject pause = Make("PauseMenu", root.transform);
		pause.transform.localScale = Vector3.zero;
		AnimationClip clip = Clip("PauseMenu", 0.5f);
		clip.wrapMode = WrapMode.Once;
		foreach (string axis in new string[] { "x", "y", "z" })
		{
			clip.SetCurve("", typeof(Transform), "localScale." + axis, AnimationCurve.Linear(0f, 0f, 0.5f, 1f));
		}
		Animate(pause, false, clip);
		HudPlace(pause, camera, 0.5f, 0.5f);
		inGameGui.pauseMenu = pause;
		HudButton("ButtonResume", pause.transform, "ButtonResume", new Vector3(0f, 3f, 0f), "Resume").objectsToTurnOff = new GameObject[] { pauseFlag };
		HudButton("ButtonMenu", pause.transform, "ButtonMenu", new Vector3(0f, 1.5f, 0f), "Menu").objectsToTurnOff = new GameObject[] { pauseFlag };
		HudButton("MirroredControlsOn", pause.transform, "MirroredControlsOn", new Vector3(0f, 0f, 0f), "Mirror controls");
		HudButton("MirroredControlsOff", pause.transform, "MirroredControlsOff", new Vector3(0f, 0f, 0f), "Unmirror controls");
		inGameGui.buttonMusicOn = HudButton("ButtonMusicOn", pause.transform, "ButtonMusicOn", new Vector3(-1.5f, -1.5f, 0f), "Music: on").gameObject;
		inGameGui.buttonMusicOff = HudButton("ButtonMusicOff", pause.transform, "ButtonMusicOff", new Vector3(-1.5f, -1.5f, 0f), "Music: off").gameObject;
		inGameGui.buttonSoundOn = HudButton("ButtonSoundOn", pause.transform, "ButtonSoundOn", new Vector3(1.5f, -1.5f, 0f), "Sound: on").gameObject;
		inGameGui.buttonSoundOff = HudButton("ButtonSoundOff", pause.transform, "ButtonSoundOff", new Vector3(1.5f, -1.5f, 0f), "Sound: off").gameObject;
	}

	/// <summary>
	/// Outside mainGame, so that only its own steps switch its labels on.
	/// </summary>
	static void BuildTutorial(GameObject pauseFlag)
	{
		GameObject go = Make("Tutorial", null, new Vector3(0f, 100f, -1f));
		tutorial = go.AddComponent<Tutorial>();
		tutorial.labels = new XMenuLabel[]
		{
			Label("TutorialLabel", go.transform),
			HudLabel("TutorialLabelSheep", go.transform, new Vector3(-10f, -6f, 0f)),
			HudLabel("TutorialLabelMulti", go.transform, new Vector3(-10f, 6f, 0f)),
			HudLabel("TutorialLabelChallenge", go.transform, new Vector3(0f, 7f, 0f))
		};
		tutorial.labels[1].DictKey = DictKey.TutorialSheep;
		tutorial.labels[2].DictKey = DictKey.TutorialMulti;
		tutorial.labels[3].DictKey = DictKey.TutorialChallenge;
		tutorial.virtualPad = Make("VirtualPad", go.transform, new Vector3(0f, -6f, 0f));
		tutorial.guiController = inGameGui;
		tutorial.pauseMenu = pauseFlag;
		go.SetActiveRecursively(false);
	}
	#endregion

	#region Helpers of the round
	static SphereCollider TriggerSphere(GameObject go, float radius)
	{
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = true;
		return sphere;
	}

	static ParticleSystem StillParticles(string name, Transform parent)
	{
		return StillParticles(Make(name, parent));
	}

	static ParticleSystem StillParticles(GameObject go)
	{
		ParticleSystem particles = go.AddComponent<ParticleSystem>();
		particles.playOnAwake = false;
		return particles;
	}

	static XSprite SharedSprite(GameObject go, Material material)
	{
		XSprite sprite = go.AddComponent<XSprite>();
		sprite.materials = new Material[] { material };
		return sprite;
	}

	/// <summary>
	/// A sprite whose UVs no code sets.
	/// </summary>
	static void PresetSprite(GameObject go, Rect uvs)
	{
		XSprite sprite = Sprite(go);
		sprite.uvMin = new Vector2(uvs.x, uvs.y);
		sprite.uvMax = new Vector2(uvs.x + uvs.width, uvs.y + uvs.height);
	}

	/// <summary>
	/// Keeps the object at a viewport position of the GUI camera.
	/// </summary>
	static void HudPlace(GameObject go, Camera camera, float x, float y)
	{
		RelativeTransform relative = go.AddComponent<RelativeTransform>();
		relative.guiCamera = camera;
		relative.position = new Vector2(x, y);
	}

	static XMenuLabel HudLabel(string name, Transform parent, Vector3 localPosition)
	{
		XMenuLabel label = Label(name, parent);
		label.transform.localPosition = localPosition;
		return label;
	}

	static XMenuButton HudButton(string name, Transform parent, string action, Vector3 localPosition, string caption)
	{
		XMenuButton button = Button(name, parent, action);
		button.transform.localPosition = localPosition;
		button.Text = caption;
		return button;
	}
	#endregion
}
