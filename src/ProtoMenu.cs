/*
 * Debug menu drawn with Unity's immediate-mode GUI. Each frame, OnGUI draws the panel chosen by
 * state and then one button per MenuState value to switch panels. The panels read and write game
 * data, preferences and the Upgrades tables directly, so every change takes effect at once. The
 * game data is saved when the object is disabled or the application quits.
 */
using UnityEngine;
using System;

public class ProtoMenu : MonoBehaviour {
	public GUISkin skin;
	public Rect area;
	public SceneManager sceneManager;
	
	private enum MenuState {
		Options,
		Chances,
		Upgrades,
		Achievements
	}
	
	MenuState state = MenuState.Options;
	
	void OnGUI() {
		GUI.skin = skin;
		// Everything is laid out for a 960x640 screen and scaled to the real screen size, so area
		// is given in those reference units.
		GUI.matrix = Matrix4x4.Scale(new Vector3( Screen.width/960.0f, Screen.height/640.0f,1.0f ));
		GUILayout.BeginArea(area);
		
		switch(state) {
		case MenuState.Chances: ShowChances();
			break;
		case MenuState.Options: ShowOptions();
			break;
		case MenuState.Upgrades: ShowUpgrades();
			break;
		case MenuState.Achievements: ShowAchievements();
			break;
		}
		
		GUILayout.BeginHorizontal();
		
		// The tab row is drawn after the panel, so it appears below the panel inside the same
		// area.
		foreach(MenuState stat in System.Enum.GetValues(typeof(MenuState))) {
			if(GUILayout.Button(stat.ToString())) {
				state = stat;
			}
		}
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
	}
	
	private void StartGame() {
		sceneManager.StartGame();
	}
	
	private void OnApplicationQuit() {
		DragonDefenderGameData.Instance.Save();
		Debug.Log("quit applicaton");
	}
	
	/// <summary>
	/// Saving on disable as well as on quit keeps the changes made here when the menu goes away
	/// without the application closing.
	/// </summary>
	private void OnDisable() {
		DragonDefenderGameData.Instance.Save();
	}
	
	private void ShowAchievements() {
		foreach(Achievements achv in (Achievements[])System.Enum.GetValues(typeof(Achievements))) {
			GUILayout.BeginHorizontal();
			GUILayout.Label(achv.ToString());
			
			float progress = AchievementManager.GetProgress(achv);
			GUILayout.Label(progress.ToString());
			GUILayout.EndHorizontal();
		}
	}
	
	private void ShowOptions() {
		DDUserPrefs userPrefs = DragonDefenderGameData.Instance.userPrefs;
		
		DragonDefenderGameData data = DragonDefenderGameData.Instance;
		GUILayout.Label("total score: " + data.totalScore);	
		GUILayout.Label("player level: " + Preferences.Instance.preferences.GetLevelForScore(data.totalScore));
		
		if(GUILayout.Button("Back To Main Menu")) {
			sceneManager.StartMenu();
		}
		// Each toggle and slider writes its result back every frame, so the stored value is always
		// whatever the control shows.
		userPrefs.mirroredControls = GUILayout.Toggle(userPrefs.mirroredControls, "mirror controls");
		Preferences.Prefs.isGodMode = GUILayout.Toggle(Preferences.Prefs.isGodMode, "god mode");
		// The grid index is used as the ItemType value, which works only while the names from
		// GetNames follow the enum values 0, 1, 2 and so on.
		Upgrades.alwaysDropItem = (ItemType)GUILayout.SelectionGrid((int)Upgrades.alwaysDropItem, System.Enum.GetNames(typeof(ItemType)), 3);
		GUILayout.BeginHorizontal();
			GUILayout.Label("Time played: " + DragonDefenderGameData.Instance.timePlayed.ToString("0"));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			userPrefs.shieldSensitivity = GUILayout.HorizontalSlider(userPrefs.shieldSensitivity, 1.0f, 6.0f, GUILayout.Width(150));
			GUILayout.Label("Sensitivity: "+userPrefs.shieldSensitivity.ToString("0.00"));
		
		// This Reset sits in the same row as the sensitivity slider and resets the game data. The
		// Reset further down only zeroes the upgrade points.
		if(GUILayout.Button("Reset")) {
			DragonDefenderGameData.Instance.Reset();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
			Preferences.Prefs.shotInterval = GUILayout.HorizontalSlider(Preferences.Prefs.shotInterval, .2f, 3f, GUILayout.Width(150));
			GUILayout.Label("ShotInterval: "+Preferences.Prefs.shotInterval.ToString("0.0"));
			GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Box("Money: "+DragonDefenderGameData.Instance.UpgradePoints);
		if(GUILayout.Button("Add 10")) {
			DragonDefenderGameData.Instance.UpgradePoints += 10;
		}
		if(GUILayout.Button("Reset")) {
			DragonDefenderGameData.Instance.UpgradePoints = 0;
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		Preferences.Prefs.shotIntervalIncrement = GUILayout.HorizontalSlider(Preferences.Prefs.shotIntervalIncrement, -.5f, .5f,GUILayout.Width(150));
		GUILayout.Label("shot interval increment: " + Preferences.Prefs.shotIntervalIncrement.ToString("F"));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		// The slider is given the value cast to int, so any fraction is truncated on each frame
		// the slider is not dragged. The range is 15 to 180 seconds.
		Preferences.Prefs.initialSinkTime = GUILayout.HorizontalSlider((int)Preferences.Prefs.initialSinkTime, 15, 180,GUILayout.Width(150));
		GUILayout.Label("Initial sink time: " + Preferences.Prefs.initialSinkTime + "s");
		GUILayout.EndHorizontal();
		
		
		GUILayout.BeginHorizontal();
		Preferences.Prefs.sinkTimePercentage = GUILayout.HorizontalSlider(Preferences.Prefs.sinkTimePercentage, .01f, 1f, GUILayout.Width(150));
		// The value is stored as a fraction and shown as a percent, so 0.25 reads 25%.
		GUILayout.Label("sink time increment%: " + (Preferences.Prefs.sinkTimePercentage * 100).ToString() + "%");
		GUILayout.EndHorizontal();
	}
	
	private void ShowChances() {
		// The loop casts the index to ItemType, so it relies on the dictionary holding one key per
		// enum value counting up from 0.
		for(int typeIndex = 0; typeIndex < Upgrades.DropChanceLevels.Keys.Count; typeIndex++) {
			ItemType curType = (ItemType)typeIndex;
			if(curType == ItemType.None) {
				continue;
			}
			GUILayout.BeginHorizontal();
			
			GUILayout.Label(curType.ToString() + ": ");
			
			int myLevel = Upgrades.DropChanceLevels[curType];
			GUILayout.Label(myLevel.ToString());
			if(GUILayout.Button("+")) {
				Upgrades.DropChanceLevels[curType]++;
			}
			
			if(GUILayout.Button("-")) {
				Upgrades.DropChanceLevels[curType]--;
			}
			
			// Clamping after the buttons keeps each level between 0 and the type's maximum, so
			// pressing - at 0 leaves the level at 0.
			Upgrades.DropChanceLevels[curType] = Mathf.Clamp(Upgrades.DropChanceLevels[curType], 0, Upgrades.GetMaxChanceLevel(curType));
			
			GUILayout.EndHorizontal();
		}
	}
	
	private void ShowUpgrades() {
		for(int typeIndex = 0; typeIndex < Upgrades.UpgradeLevels.Keys.Count; typeIndex++) {
			UpgradeType curType = (UpgradeType)typeIndex;
			GUILayout.BeginHorizontal();
			
			GUILayout.Label(curType.ToString() + ": ");
			
			int myLevel = Upgrades.UpgradeLevels[curType];
			GUILayout.Label(myLevel.ToString());
			
			if(GUILayout.Button("+")) {
				Upgrades.UpgradeLevels[curType]++;
			}
			
			if(GUILayout.Button("-")) {
				Upgrades.UpgradeLevels[curType]--;
			}
			
			if(Upgrades.UpgradeLevels.ContainsKey(curType)) {
				Upgrades.UpgradeLevels[curType] = Mathf.Clamp(Upgrades.UpgradeLevels[curType], 0, Upgrades.GetMaxUpgradeLevel(curType));
			}
			
			GUILayout.EndHorizontal();
		}
	}
}
