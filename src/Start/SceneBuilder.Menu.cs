/*
 * The menu side of the scene: the intro, the rollover effect that leads into a round, the proto
 * menu, the offer-wall service and the main menu with its shop, options, confirm popup and score
 * screen. Only the intro and the offer-wall service are active at start.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
	static void BuildMenu()
	{
		GameObject intro = Make("Intro", null);
		intro.AddComponent<IntroController>().sceneManager = sceneManager;
		intro.AddComponent<XMenuController>();
		MenuButton("ButtonPlay", intro.transform, "Play");

		// The clip first closes the menu and fades the round in, then starts the round.
		rolloverEffect = Make("RolloverEffect", null);
		Animate(rolloverEffect, true, Clip("Rollover", 1.5f, "MainMenuClose", 0.5f, "StartGame", 1f));
		rolloverEffect.AddComponent<RolloverEvents>().sceneManager = sceneManager;
		rolloverEffect.active = false;

		GameObject proto = Make("ProtoMenu", null);
		protoMenu = proto.AddComponent<ProtoMenu>();
		protoMenu.sceneManager = sceneManager;
		protoMenu.area = new Rect(40f, 40f, 880f, 560f);
		proto.active = false;

		Make("OfferWall", null).AddComponent<TapjoyWrapper>();

		BuildMainMenu();
	}

	/// <summary>
	/// The main-menu root; the child names are the paths the controller looks up.
	/// </summary>
	static void BuildMainMenu()
	{
		GameObject root = Make("MainMenu", null);
		mainMenu = root.AddComponent<MainMenuGUIController>();
		root.AddComponent<XMenuController>();
		mainMenu.sceneManager = sceneManager;
		mainMenu.clickSound = Sound("Click");
		mainMenu.itemPurchasedSound = Sound("ItemPurchased");

		// Shown in the shop and the options state.
		Transform helper = Make("AnimationHelper", root.transform).transform;
		Label("LabelCoins", helper);
		Label("LabelLevel", helper);
		MenuButton("ButtonPlay", helper, "Play");
		MenuButton("ButtonHelp", helper, "Help");
		KeyButton("ButtonShop", helper, DictKey.TabShop);
		KeyButton("ButtonUpgrades", helper, DictKey.TabUpgrades);
		KeyButton("ButtonItems", helper, DictKey.TabItems);
		MenuButton("ButtonSkins", helper, "Skins");
		MenuButton("ButtonOptions", helper, "Options");
		MenuButton("ButtonProto", helper, "Proto");
		KeyButton("ButtonFacebook", helper, DictKey.LikeUs);
		KeyButton("ButtonFree", helper, DictKey.ButtonGetFreePoints);
		MenuButton("ButtonRateGame", helper, "Rate");
		MenuButton("ButtonHP", helper, "Home page");
		MenuButton("HPBanner", helper, "News");
		MenuButton("ButtonMoreGames", helper, "More games");
		BuildShop(helper);

		// Not under AnimationHelper: the shop state switches that on as a whole.
		GameObject options = Make("OptionsMenu", root.transform);
		mainMenu.optionsMenu = options;
		mainMenu.buttonSoundOn = MenuButton("ButtonSoundOn", options.transform, "Sound: on").gameObject;
		mainMenu.buttonSoundOff = MenuButton("ButtonSoundOff", options.transform, "Sound: off").gameObject;
		mainMenu.buttonMusicOn = MenuButton("ButtonMusicOn", options.transform, "Music: on").gameObject;
		mainMenu.buttonMusicOff = MenuButton("ButtonMusicOff", options.transform, "Music: off").gameObject;
		mainMenu.buttonEnglish = MenuButton("ButtonEnglish", options.transform, "English").gameObject;
		mainMenu.buttonGerman = MenuButton("ButtonGerman", options.transform, "Deutsch").gameObject;
		MenuButton("ButtonOpenFeint", options.transform, "Leaderboards");

		// Popup actions have no handlers: confirm and cancel close the popup themselves.
		// In front of the shop, its lock included.
		GameObject popup = Make("ConfirmPopup", root.transform, new Vector3(0f, 0f, -2f));
		mainMenu.confirmPopup = popup;
		Label("Label", popup.transform);
		Button("ButtonConfirm", popup.transform, "ButtonConfirm").objectsToTurnOff = new GameObject[] { popup };
		Button("ButtonCancel", popup.transform, "ButtonCancel").objectsToTurnOff = new GameObject[] { popup };
		MenuButton("ButtonFree", popup.transform, "Free!");

		Label("LabelLoading", root.transform).Text = "Loading...";
		BuildScoreScreen(root.transform);

		root.SetActiveRecursively(false);
	}

	/// <summary>
	/// The swipe list of shop elements and the description area of the active one.
	/// </summary>
	static void BuildShop(Transform helper)
	{
		GameObject shop = Make("ShopMenu", helper);
		mainMenu.shopMenu = shop;

		GameObject container = Make("SwipeContainer", shop.transform);
		container.AddComponent<BoxCollider>();
		AudioSource swipeSound = container.AddComponent<AudioSource>();
		swipeSound.clip = Sound("Swipe");
		swipeSound.playOnAwake = false;
		mainMenu.swipeContainer = container.AddComponent<XMenuSwipeContainer>();
		mainMenu.swipeContainer.swipeElements = new List<XMenuSwipeElement>();

		// The container maths assumes elements 200 wide; sub-meshes 0, 1, 2 and 4 pick the look.
		XMenuButton element = Button("SwipeElement", null, "None");
		element.gameObject.AddComponent<XMenuSwipeElement>().width = 200;
		element.background.GetComponent<XSprite>().materials = Mats("SwipeElement", 5);
		Sprite(Make("Asset", element.transform)).gameObject.AddComponent<MenuAsset>();
		mainMenu.swipeElementPrefab = AsPrefab(element.gameObject);

		// Below the tab buttons, so that the lock in front of the buy button leaves them their taps.
		Transform area = Make("DescriptionArea", shop.transform, new Vector3(0f, -3f, 0f)).transform;
		Label("ShopItemDescription", area);
		// The controller sets its action: ButtonBuyNow, Equip, none or ButtonMoreGames.
		XMenuButton buy = Button("ButtonUpgradeSingle", area, "ButtonBuyNow");
		Label("Costs", buy.transform);
		UpgradeLevelDisplay levels = Make("UpgradeLevels", buy.transform).AddComponent<UpgradeLevelDisplay>();
		levels.icons = new GameObject[5];
		for (int i = 0; i < levels.icons.Length; i++)
		{
			levels.icons[i] = Make("Icon" + i, levels.transform);
			// Text stands in for the lit and unlit icon art.
			Make("UpgradeOn", levels.icons[i].transform).AddComponent<TextMesh>().text = "on";
			Make("UpgradeOff", levels.icons[i].transform).AddComponent<TextMesh>().text = "off";
		}
		// In front of the buy button, so that while a level is gated it takes the taps.
		KeyButton("ButtonLock3", area, DictKey.ButtonUnlock).transform.localPosition = new Vector3(0f, 0f, -1f);
	}

	/// <summary>
	/// The end-of-round screen; its clips start the count and lead back to the menu.
	/// </summary>
	static void BuildScoreScreen(Transform root)
	{
		scoreScreen = Make("ScoreScreen", root);
		mainMenu.scoreScreen = scoreScreen;
		Animate(scoreScreen, false, Clip("ScoreScreenIn", 1f, "StartCounting", 0.5f), Clip("ScoreScreenOut", 1f, "StartMenu", 0.5f));
		ScoreScreen screen = scoreScreen.AddComponent<ScoreScreen>();
		scoreScreen.AddComponent<TransitionEvents>().sceneManager = sceneManager;

		Transform t = scoreScreen.transform;
		screen.labelHighscore = Label("LabelHighscore", t).gameObject;
		screen.labelHighscore.GetComponent<XMenuLabel>().Text = "New highscore!";
		screen.labelScore = Label("LabelScore", t);
		screen.labelReachedLevel = Label("LabelReachedLevel", t);
		screen.labelUpgradePoints = Label("LabelUpgradePoints", t);
		screen.labelPlayerLevel = Label("LabelPlayerLevel", t);
		screen.labelLevelUp = Label("LabelLevelUp", t);
		screen.labelLevelUp.Text = "Level up!";
		screen.buttonContinue = MenuButton("ButtonContinue", t, "Continue");
		screen.buttonOpenFeint = MenuButton("ButtonOpenFeint", t, "Leaderboards");
		screen.xpProgressBar = Make("XpProgressBar", t).transform;
		screen.mother = dragonHead;
		screen.levelParticles = Make("LevelParticles", t).AddComponent<ParticleSystem>();
		screen.upParticles = Make("UpParticles", t).AddComponent<ParticleSystem>();
		screen.levelUpLabelParticles = Make("LevelUpLabelParticles", t).AddComponent<ParticleSystem>();
		screen.countingLoop = Sound("CountingLoop");
		screen.countingEnd = Sound("CountingEnd");
		screen.soundLevelUp = Sound("LevelUp");
	}

	/// <summary>
	/// A button whose action is its name, with a plain caption.
	/// </summary>
	static XMenuButton MenuButton(string name, Transform parent, string caption)
	{
		XMenuButton button = Button(name, parent, name);
		button.Text = caption;
		return button;
	}

	/// <summary>
	/// A button whose action is its name, with a caption from the localisation.
	/// </summary>
	static XMenuButton KeyButton(string name, Transform parent, DictKey key)
	{
		XMenuButton button = Button(name, parent, name);
		button.DictKey = key;
		return button;
	}
}
