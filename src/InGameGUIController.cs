/*
 * Drives the in-game HUD. It refreshes the score, combo and challenge displays, shows completed
 * quests, and turns menu button actions into shooting, item use, pausing, audio toggles, mirroring
 * the layout and returning to the menu. Score changes only set a dirty flag, and Update reads that
 * flag once per frame. Combo events from Scoring make the combo label pop and the meter pulse.
 * Item slots are shown up to the ItemSlots upgrade level and are filled from the slots
 * controller's items. Pausing sets Time.timeScale to zero, and resuming or leaving for the menu
 * sets it back to one.
 */
using UnityEngine;
using System.Collections;

public class InGameGUIController : AXMenuActionListener {
	public XMenuLabel scoreLabel;
	public XMenuLabel comboLabel;
	public XMenuLabel challengeLabel;
	public XSprite challengeTimerProgress;
	public GameObject completedGameObject;
	public XMenuLabel completedLabel;
	public Transform swipeBottom;
	public Transform swipeSide;
	public GameObject tutorial;
	public XMenuButton pauseButton;
	public XMenuButton resumeButton;
	public GameObject pauseMenu;
	public GameObject comboMeter;
	public ShootingController controller;
	public ItemSlotsController slotsController;
	public AltShield shield;
	public GameObject buttonMusicOn;
	public GameObject buttonMusicOff;
	public GameObject buttonSoundOn;
	public GameObject buttonSoundOff;
	public GameObject controlsLeft;
	public ItemSlot[] itemSlots;
	public float comboBlinkTime = 0.5f;
	/// <summary>
	/// Backing value for IsMirrored; assigning this public field directly skips both the preference
	/// write and the Mirror call.
	/// </summary>
	public bool isMirrored = true;
	

	/// <summary>
	/// Set by score changes and by OnEnable, so Update rewrites the score and combo labels only
	/// after something has changed.
	/// </summary>
	private bool needsUpdate;
	/// <summary>
	/// True while the red pulse runs; it keeps Update from rescaling the meter and stops a repeated
	/// ComboFull event from starting a second tween.
	/// </summary>
	private bool isComboFull;

	public bool IsMirrored {
		get {
			return isMirrored;
		}
		set {
			// Only a real change writes the preference and mirrors, because Mirror flips the layout
			// in x and running it twice restores the original layout.
			if (isMirrored != value) {
				DragonDefenderGameData.Instance.userPrefs.mirroredControls = value;
				isMirrored = value;
				Mirror();	
			}
		}
	}

	void Start () {
		// Combo events are attached here rather than in OnEnable, so they stay attached across
		// disable and enable cycles.
		Scoring.Instance.ComboFull += new System.EventHandler(HandleScoringInstanceComboFull);
		Scoring.Instance.ComboRaised += new System.EventHandler(HandleScoringInstanceComboRaised);
	}

	void HandleScoringInstanceComboRaised (object sender, System.EventArgs e)
	{
		Debug.Log("HandleComboRaised");
		StartCoroutine(ComboPopRoutine());
	}

	IEnumerator ComboPopRoutine()
	{
		// Scales the label by 1.5 for half a second (a scale of 1 becomes 1.5, then 1 again), and
		// copies each scale to the shadow so the two stay the same size.
		Transform label = comboLabel.TextComponent.transform;
		Transform shadow = comboLabel.textShadow.transform;
		Vector3 origScale = label.localScale;
		label.localScale = origScale * 1.5f;
		shadow.localScale = label.localScale;
		// WaitForSeconds counts scaled time, so at a timeScale of zero the label stays enlarged
		// until the game resumes.
		yield return new WaitForSeconds(0.5f);
		label.localScale = origScale;
		shadow.localScale = label.localScale;		
	}

	void HandleScoringInstanceComboFull (object sender, System.EventArgs e)
	{
		// The handler reads the current state, so the same event starts the pulse when the combo
		// is full and stops it otherwise.
		if (Scoring.Instance.IsComboFull) {
			if (isComboFull) {
				return;
			}
			// The meter is drawn at full height because Update stops scaling it while the combo is
			// full.
			comboMeter.transform.localScale = Vector3.one;
			isComboFull = true;
			GameObject bg = comboMeter.GetComponent<XSprite>().xMan.gameObject;
			iTween.ColorTo(bg, new Hashtable(){{"color", Color.red}, {"time", 1}, {"looptype", iTween.LoopType.pingPong}});
		} else {
			iTween.Stop(comboMeter.GetComponent<XSprite>().xMan.gameObject);
			// Stopping the tween leaves the colour wherever it was, so it is set back to white by
			// hand.
			comboMeter.GetComponent<XSprite>().xMan.renderer.material.color = Color.white;
			isComboFull = false;
		}
	}
	
	void OnEnable () {
		Scoring.Instance.ScoreChanged += new System.EventHandler(HandleScoreChanged);
		Quests.QuestCompleted += new System.EventHandler<QuestCompletedEventArgs>(HandleQuestCompleted);
		slotsController.SlotsChanged += new System.EventHandler(HandleSlotsControllerSlotsChanged);
		
		// Changes made while the object was disabled were missed, so the labels, slots and audio
		// buttons are refreshed at once.
		needsUpdate = true;
		HandleSlotsControllerSlotsChanged(null, null);
		ToggleButtons();
	}

	void OnDisable () {
		// A new delegate still removes the handler, because C# delegate equality compares the
		// target and the method.
		Scoring.Instance.ScoreChanged -= new System.EventHandler(HandleScoreChanged);
		Quests.QuestCompleted -= new System.EventHandler<QuestCompletedEventArgs>(HandleQuestCompleted);
		slotsController.SlotsChanged -= new System.EventHandler(HandleSlotsControllerSlotsChanged);
	}

	public void DisableSwipeDisplay(bool state)
	{
		// Acts only when a change is needed: true hides both swipe hints and false shows them, and
		// the side hint follows the bottom one.
		if (swipeBottom.gameObject.active == state) {
			swipeBottom.gameObject.SetActiveRecursively(!state);
			swipeSide.gameObject.SetActiveRecursively(!state);
		}
	}
	/// <summary>
	/// Mirrors x positions (a viewport x becomes 1 - x, a local x is negated), so each call swaps
	/// between the right-handed and left-handed layout.
	/// </summary>
	public void Mirror ()
	{
		// activate this object so we can mirror its map.
		controlsLeft.transform.Find("ChallengeLabel").gameObject.SetActiveRecursively(true);
		// Item slots are left out here and mirrored through itemSlots below, so none is flipped
		// twice.
		foreach (RelativeTransform t in controlsLeft.GetComponentsInChildren<RelativeTransform>()) {
			if (!t.name.Contains("ItemSlot")) {
				MirrorRelativeTransform(t);
			}
		}
		// Hidden again; Update shows it on the next frame if a challenge is running.
		controlsLeft.transform.Find("ChallengeLabel").gameObject.SetActiveRecursively(false);

		MirrorTransform(comboLabel.transform.FindChild("Text"));
		MirrorTransform(comboLabel.transform.FindChild("Shadow"));
		foreach (ItemSlot itemSlot in itemSlots) {
			MirrorRelativeTransform(itemSlot.GetComponent<RelativeTransform>());
			MirrorTransform(itemSlot.transform.Find("CounterBackground"));
		}

		Debug.Log("t " + itemSlots[0].GetComponent<RelativeTransform>().position);
	}

	public void EnableTutorialElements(bool state)
	{
		EnableShootButton(state);
		EnableMultiBar(state);
	}

	public void EnableShootButton(bool state)
	{
		transform.Find("AnimationMasterGUI/Controlsleft/ShootButton").gameObject.SetActiveRecursively(state);
		// False hides every slot, while true shows only the slots below the upgrade level; at
		// level 2, slots 0 and 1 appear and the rest stay as they were.
		for (int i = 0; i < itemSlots.Length; i++) {
			if (!state)
				itemSlots[i].gameObject.SetActiveRecursively(false);
			else
				if (Upgrades.UpgradeLevels[UpgradeType.ItemSlots] > i)itemSlots[i].gameObject.SetActiveRecursively(true);
		}
	}
	
	public void EnableMultiBar(bool state)
	{
		transform.Find("AnimationMasterGUI/Controlsleft/ComboLabel").gameObject.SetActiveRecursively(state);
	}
	
	void MirrorRelativeTransform (RelativeTransform t)
	{
		// A viewport x of 0.2 becomes 0.8, and SetPosition applies it.
		t.position.x = 1 - t.position.x;
		t.SetPosition();
	}
	
	void MirrorTransform (Transform t)
	{
		Vector3 v = t.localPosition;
		// A local x of 30 becomes -30, mirroring the object about its parent's origin.
		v.x = -v.x;
		t.localPosition = v;
	}
	
	void HandleSlotsControllerSlotsChanged (object sender, System.EventArgs e)
	{
		for (int i = 0; i < itemSlots.Length; i++) {
			// With 3 slots, level 2 and one item: slot 0 shows the item, slot 1 is visible but
			// gets null, and slot 2 is hidden.
			itemSlots[i].gameObject.SetActiveRecursively(i < Upgrades.UpgradeLevels[UpgradeType.ItemSlots]);
			Item item = null;
			if (i < slotsController.items.Count) {
				item = slotsController.items[i];
			}
			itemSlots[i].UpdateDisplay(item);
		}
	}
	
	void HandleScoreChanged (object sender, System.EventArgs e)
	{
		needsUpdate = true;
	}
	
	void HandleQuestCompleted (object sender, QuestCompletedEventArgs e)
	{
		completedGameObject.SetActiveRecursively(true);
		completedLabel.Text = e.quest.name;
		// The banner hides after 2 seconds of scaled time.
		StartCoroutine(HideCompletedLabelRoutine(2));
	}
	
	
	void Update () {
		if (needsUpdate) {
			scoreLabel.Text = Scoring.Instance.score.ToString();
			comboLabel.Text = Scoring.Instance.ComboLevel.ToString() + "x";
			if (!isComboFull) {
				// Meter height is points over points needed, so 30 of 120 gives 0.25.
				comboMeter.transform.localScale = new Vector3(1, (float)Scoring.Instance.ComboPoints / (float)Scoring.Instance.ComboPointsForNextLevel, 1);
			}
			needsUpdate = false;
		}
		// Updated every frame because the challenge timer runs down continuously, and the bar's x
		// scale follows the remaining fraction.
		if (Quests.Challenge != null) {
			if(!challengeLabel.gameObject.active) {
				challengeLabel.gameObject.SetActiveRecursively(true);
			}
			challengeLabel.Text = Quests.Challenge.GetString();
			Vector3 scale = challengeTimerProgress.transform.localScale;
			scale.x = Quests.Challenge.TimeLeftNormalized;
			challengeTimerProgress.transform.localScale = scale;
		} else {
			challengeLabel.gameObject.SetActiveRecursively(false);
		}
	}
	
	IEnumerator HideCompletedLabelRoutine (float delay)
	{
		yield return new WaitForSeconds(delay);
		completedGameObject.SetActiveRecursively(false);
	}
	
	IEnumerator ComboBlinkRoutine()
	{
		yield return new WaitForSeconds(comboBlinkTime);
	}
	
	public override void ButtonPressed (XMenuButton button)
	{
		
		if (button.action.Contains("ItemSlot")) {
			// Deal with ItemSlots[1-n]
			int itemIdx = int.Parse(button.action.Replace("ItemSlot", string.Empty)) - 1;
			if (itemSlots[itemIdx].IsReady) {
				slotsController.ActivateItem(itemIdx);
				iTween.PunchScale(itemSlots[itemIdx].gameObject, new Vector3(1, 1, 1), 0.5f);
			} else {
				Debug.Log("slot " + itemIdx + " isready: " + itemSlots[itemIdx].IsReady);
			}
		} else {
			switch(button.action) {
				case "ShootButton":
				controller.FireShot();
				break;
			case "ButtonHelp":
				break;
			case "ButtonPause":
				PauseGame();
				break;
			case "ButtonResume":
				ResumeGame();
				break;
			// An Off button is shown while the audio is off, so pressing it turns the audio on;
			// ToggleButtons then swaps which button of the pair is visible.
			case "ButtonMusicOff":
				DragonDefenderGameData.Instance.IsMusicActive = true;
				ToggleButtons();
				break;
			case "ButtonMusicOn":
				Debug.Log("turn off music");
				DragonDefenderGameData.Instance.IsMusicActive = false;
				ToggleButtons();
				break;
			case "ButtonSoundOff":
				DragonDefenderGameData.Instance.IsSoundActive = true;
				ToggleButtons();
				break;
			case "ButtonSoundOn":
				DragonDefenderGameData.Instance.IsSoundActive = false;
				ToggleButtons();
				break;
			case "ButtonMenu":
				SceneManager sceneManager = FindObjectOfType(typeof(SceneManager)) as SceneManager;
				
				Tutorial.Instance.Active = false;
				// reset animation
				pauseMenu.animation.SetAnimationTime("PauseMenu", 0f);
				pauseMenu.animation.Stop();
				pauseMenu.GetComponent<RelativeTransform>().SetPosition();
				pauseMenu.GetComponent<RelativeTransform>().enabled = false;
				// PauseGame set the timeScale to zero, so it is restored before the scene changes.
				Time.timeScale = 1.0f;

				sceneManager.Reset();
				sceneManager.StartMenu();
				break;
			case "MirroredControlsOn": 
			case "MirroredControlsOff":
				// Both actions just flip the setting; PauseGame shows only the button that matches
				// the opposite state.
				IsMirrored = !IsMirrored;
				break;
			default:				
				break;	
			}
		}
		
	}
	
	/// <summary>
	/// Shows exactly one button of each On/Off pair, matching the current audio settings.
	/// </summary>
	private void ToggleButtons()
	{
		buttonMusicOn.SetActiveRecursively(DragonDefenderGameData.Instance.IsMusicActive);
		buttonMusicOff.SetActiveRecursively(!DragonDefenderGameData.Instance.IsMusicActive);
		buttonSoundOn.SetActiveRecursively(DragonDefenderGameData.Instance.IsSoundActive);
		buttonSoundOff.SetActiveRecursively(!DragonDefenderGameData.Instance.IsSoundActive);
	}
	
	private void PauseGame()
	{
		pauseMenu.GetComponent<RelativeTransform>().enabled = true;
		// MirroredControlsOn is shown while the controls are not mirrored.
		pauseMenu.transform.Find("MirroredControlsOn").gameObject.SetActiveRecursively(!IsMirrored);
		pauseMenu.transform.Find("MirroredControlsOff").gameObject.SetActiveRecursively(IsMirrored);
		
		StartCoroutine(pauseMenu.GetComponent<Animation>().PlayRoutine("PauseMenu", 1));
		Time.timeScale = 0.0f;
	}
	
	private void ResumeGame()
	{		
		// Plays the same animation with -1 instead of PauseGame's 1.
		StartCoroutine(pauseMenu.GetComponent<Animation>().PlayRoutine("PauseMenu", -1));

		Time.timeScale = 1.0f;
	}
	
	void OnApplicationPause(bool isPaused) {
		Debug.Log("pause: " + isPaused);
		if(isPaused) {
			// When the app goes to the background, this presses the HUD pause button in code.
			pauseButton.Press();
		}
	}
	
	void OnDestroy() {
		// Removing a handler that is not attached does nothing, so this is harmless after
		// OnDisable.
		Quests.QuestCompleted -= new System.EventHandler<QuestCompletedEventArgs>(HandleQuestCompleted);
	}
	
    /// <summary>
    /// Left empty; this class handles its actions through the XMenuButton overload.
    /// </summary>
    public override void ButtonPressed( string action ) { }
}
