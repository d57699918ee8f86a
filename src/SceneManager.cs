/*
 * Moves the game between its three screens, the shop menu, the round and the score screen, by
 * switching their object trees on and off. The usual path is StartMenu, then CloseMenu with
 * FadeInGame, then TransitionToGame and StartGame, and finally StartScoreScreen. FadeInGame must
 * run before StartGame, because it looks up guiController, which StartGame uses. At start it also
 * signs in to Game Center on iOS or sets up OpenFeint on Android, and ScoreScreen uses that static
 * OpenFeint instance to post scores.
 */
using UnityEngine;
using System;

public class SceneManager : MonoBehaviour
{
    #region Editor Object References
    public ProtoMenu protoMenu;
    public MainMenuGUIController mainMenu;
    public BackgroundManager backgroundManager;
    public GameObject rolloverEffect;
    public Guard guard;
    public GameObject mainGame;
    public GameObject scoreScreen;
    public Tutorial tutorial;
    public XMenuButton lastTutorialButton;
    #endregion
    
    private InGameGUIController guiController;
    /// <summary>
    /// Static so ScoreScreen can post scores through it; it stays null unless the Android setup ran
    /// with a network.
    /// </summary>
    public static OpenFeintFacade openFeint;
    
    #region leaderboards
    /// <summary>
    /// True until the first StartMenu, which leaves the shop music started in Start playing instead
    /// of restarting it.
    /// </summary>
    private bool isStartup = true;

    private string appName = "Damn You Dragons!";
    private string key = "YOUR_OPENFEINT_KEY";
    private string secret = "YOUR_OPENFEINT_SECRET";
    private string id = "YOUR_OPENFEINT_APP_ID";
    #endregion
	
	private void Start()
    {
		SoundManager.Instance.PlayMusic(MusicID.Shop);
		InitGame();	
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Social.localUser.Authenticate(AuthenticationCallback);
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
		  	// OpenFeint is only set up when a carrier or local network is reachable, and the
		  	// instance is created once and then reused.
		  	if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
			    Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
			{
				if (openFeint == null)
					openFeint = new OpenFeintFacade();
				
				Debug.Log("init openfeint");
				openFeint.Init(appName, key, secret, id);
			}
		}
	}
	
	void AuthenticationCallback(bool success)
	{
		Debug.Log("authentication was successful: " + success);
	}
	
	void Update()
	{
        // Pressing S ends the round by sending GameOver to the first active Guard found.
        if (Input.GetKeyDown("s"))
        {
            Guard guard = FindObjectOfType(typeof(Guard)) as Guard;
            if (guard != null)
            {
                guard.SendMessage("GameOver");
            }
        }
	}
	
	public void StartMenu()
	{
		mainGame.SetActiveRecursively(false);
		mainMenu.gameObject.active = true;
        protoMenu.gameObject.SetActiveRecursively(false);
		mainMenu.SetState(MainMenuGUIController.MenuStates.Shop);
		
		if (!isStartup)
		{
			SoundManager.Instance.FadeOutAllMusic(1);
			SoundManager.Instance.PlayMusic(MusicID.Shop);
		}
		isStartup = false;
		
		// rate game popup
		if (DragonDefenderGameData.Instance.NeedsRateGamePopup)
		{
			// The popup opens one second later through a timer.
			Timer timer = Timer.Create("RateGamePopupTimer");
			timer.Elapsed += (a, b) => { mainMenu.ShowRateGamePopup(); };
			timer.Interval = 1f;
			timer.Run();
		}
		
		// featured ad page
		if (DragonDefenderGameData.Instance.NeedsFeaturedAd)
		{
			// The ad time is stamped on every platform, but the ad is only shown on Android.
			DragonDefenderGameData.Instance.lastFeaturedAdTime = DateTime.Now;
			if (Application.platform == RuntimePlatform.Android)
				mainMenu.ShowFeaturedAd();
		}
	}
	
	public void CloseMenu()
	{
		mainMenu.gameObject.SetActiveRecursively(false);
		backgroundManager.ActivateRandomSet();
	}
	
	public void TransitionToGame()
	{
		rolloverEffect.SetActiveRecursively(true);
		SoundManager.Instance.FadeOutMusic(MusicID.Shop, 0.5f);
		SoundManager.Instance.PlayMusic(MusicID.Ingame);
		Google.analytics.logPageView("/GameStart", "Game started");
	}
	
	public void StartScoreScreen()
	{
		mainGame.SetActiveRecursively(false);
		mainMenu.gameObject.active = true;
		mainMenu.SetState(MainMenuGUIController.MenuStates.Score);
		scoreScreen.animation.Play("ScoreScreenIn");
	}
	
	public void Reset()
	{
		// FindObjectOfType returns null when no DragonHead is active.
		DragonHead head = FindObjectOfType(typeof(DragonHead)) as DragonHead;
		head.CleanUp();
		guard.CleanUp();
	}
	
	public void StartGame()
	{
		rolloverEffect.SetActiveRecursively(false);
		Scoring.Instance.Reset();
		Quests.Reset();
		mainMenu.gameObject.SetActiveRecursively(false);
		protoMenu.gameObject.SetActiveRecursively(false);
						
		DragonHead head = FindObjectOfType(typeof(DragonHead)) as DragonHead;
		head.Reset();
		
		if (guard == null)
			guard = FindObjectOfType(typeof(Guard)) as Guard;
		
		guiController.transform.Find("AnimationMasterGUI").localPosition = Vector3.zero;
		guiController.BroadcastMessage("SetPosition");
		
		guard.Init();
		// Stores the level before the round so the score screen can count level-ups from it.
		Scoring.Instance.levelAtStartOfRound = DragonDefenderGameData.Instance.PlayerLevel;
		
		// After being switched on, the tutorial stays active only for players who have not watched
		// it.
		tutorial.gameObject.active = true;
		tutorial.gameObject.active = !DragonDefenderGameData.Instance.didWatchTutorial;
		
		// While the tutorial runs, the dragon head is not initialized here; otherwise the round
		// starts at once.
		if (Tutorial.Instance.Active)
		{
			tutorial.ShowNextStep();
			guiController.EnableTutorialElements(false);
		}
		else
		{
			head.Init();
		}
		
		Upgrades.isInvincible = true;
	}
	
	public void FadeOutGame()
	{
		guiController.transform.GetChild(0).animation.Play("GuiOut");
	}
	
	public void FadeInGame()
	{
		mainGame.SetActiveRecursively(true);
		
		guiController = FindObjectOfType(typeof(InGameGUIController)) as InGameGUIController;
		guiController.IsMirrored = DragonDefenderGameData.Instance.userPrefs.mirroredControls;
		
		// Each fade-in gives the guard three lives and links it back to this manager.
		guard.Lifes = 3;
		guard.sceneManager = this;
		guard.Init();
		guard.SetAnimation(0);
		guard.GetComponent<ShootingController>().shieldPivot.rotation = Quaternion.identity;
	}
	
	public void SwitchToProtoMenu()
	{
		mainMenu.gameObject.SetActiveRecursively(false);
		protoMenu.gameObject.SetActiveRecursively(true);
	}
	
	private void OnApplicationQuit()
	{
		DragonDefenderGameData.Instance.Save();
	}
	
	/// <summary>
	/// Unity calls this on pause and on resume, and both save the game data.
	/// </summary>
	private void OnApplicationPause()
	{
		DragonDefenderGameData.Instance.Save();
	}
	
	void InitGame()
	{
		// Calls both UV lookups once with fixed arguments and discards the results.
		Dragon.GetUvCoordinates(EnemyType.Heavy, Element.Fire, AnimationType.HeadOpen);
		DragonHead.GetBossAtlasUVs(BossAtlasType.Egg, Element.Fire, 2);
	}
}
