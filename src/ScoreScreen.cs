/*
 * Runs the end-of-round score screen. OnEnable resets the labels, and StartCounting then animates
 * the score from zero to the round's result over countDuration seconds. As it counts, the level
 * and progress bar follow the lifetime total, and each level reached grants upgrade points. A tap
 * cuts the count short, and the finish adds the score to the total, updates the highscore, saves,
 * and posts scores to Game Center or OpenFeint.
 */
using UnityEngine;
using System.Collections;

public class ScoreScreen : MonoBehaviour
{
	#region Editor config
	
	public GameObject labelHighscore;
	public XMenuLabel labelScore;
	public XMenuLabel labelReachedLevel;
	public XMenuLabel labelUpgradePoints;
	public XMenuLabel labelPlayerLevel;
	public XMenuButton buttonContinue;
	public XMenuButton buttonOpenFeint;
	
	public XMenuLabel labelLevelUp;
	
	public Transform xpProgressBar;
	public DragonHead mother;
	public ParticleSystem levelParticles;
	public ParticleSystem upParticles;
	public ParticleSystem levelUpLabelParticles;
	
	public float countDuration = 5;
	
	public AudioClip countingLoop;
	public AudioClip countingEnd;
	public AudioClip soundLevelUp;
	
	#endregion
	
	#region private members
	
	private int score;
	private int level;
	
	private bool isCounting = false;
	
	#endregion
	
	private void OnEnable()
	{
		Debug.Log("enable scorescreen");
		score = 0;
		level = 0;
		labelHighscore.SetActiveRecursively(false);
		labelLevelUp.gameObject.SetActiveRecursively(false);
		labelReachedLevel.Text = GameDictionary.GetKey(DictKey.LabelReachedLevel).Replace("<level>", mother.level.ToString());
		buttonOpenFeint.gameObject.SetActiveRecursively(Application.platform == RuntimePlatform.Android);
		
		level = DragonDefenderGameData.Instance.PlayerLevel;
		buttonContinue.IsActive = false;
		UpdateDisplay();
	}
	
	public void StartCounting()
	{
		StartCoroutine(CountRoutine());
	}
	
	IEnumerator CountRoutine()
	{
		float t = 0;
		score = 0;
		int finalScore = Scoring.Instance.score;
		level = Scoring.Instance.levelAtStartOfRound;
		int lastLevel = level;
		
		isCounting = true;
		SoundManager.Instance.PlayAsLoop(countingLoop, 15);
		// Fire1 in Update clears isCounting to skip ahead, and a countDuration of 0 skips the loop
		// and goes straight to the final values.
		while (t < countDuration && isCounting)
		{
			float factor = t / countDuration;
			// The shown score grows linearly: with countDuration 5, t 2.5 and a final score of
			// 1000, it reads 500.
			score = (int)(factor * finalScore);
			
			int total = score + DragonDefenderGameData.Instance.totalScore;
			level = Preferences.Prefs.GetLevelForScore(total);
			if (lastLevel < level)
			{
				LevelUp(level - lastLevel);
				lastLevel = level;
			}
			// The bar fills with the share of the current level's span already earned: the total
			// minus the points where this level starts, divided by GetPointsForNextLevel for that
			// level.
			float scale = (float)(total - Preferences.Prefs.GetPointsForLevel(level)) / (float)Preferences.Prefs.GetPointsForNextLevel(level);
			xpProgressBar.localScale = new Vector3(scale, 1, 1);
			
			UpdateDisplay();
			t += Time.deltaTime;
			yield return 0;
		}
		isCounting = false;
		
		buttonContinue.IsActive = true;
		score = Scoring.Instance.score;
		DragonDefenderGameData.Instance.totalScore += Scoring.Instance.score;
		// Level-ups the count did not reach, as after a skip, are granted here from the saved
		// player level.
		level = DragonDefenderGameData.Instance.PlayerLevel;
		if (lastLevel < level)
		{
			Debug.Log("lastLevel: " + lastLevel + " level: " + level);
			LevelUp(level - lastLevel);
		}
		// The bar shows the final total too, also after a skip.
		xpProgressBar.localScale = new Vector3((float)(DragonDefenderGameData.Instance.totalScore - Preferences.Prefs.GetPointsForLevel(level)) / (float)Preferences.Prefs.GetPointsForNextLevel(level), 1, 1);
		if (score > DragonDefenderGameData.Instance.highscore)
			DragonDefenderGameData.Instance.highscore = score;
		UpdateDisplay();
		
		DragonDefenderGameData.Instance.Save();
		SoundManager.Instance.StopLoop(countingLoop);
		SoundManager.Instance.Play(countingEnd);
		
		ReportScores();
	}
	
	private void LevelUp(int numLevels)
	{
		// Points scale with the number of levels gained at once; for example, two levels at 3
		// points each give 6.
		DragonDefenderGameData.Instance.UpgradePoints += Preferences.Prefs.upgradePointsPerLevel * numLevels;
		SoundManager.Instance.Play(soundLevelUp);
		labelLevelUp.gameObject.SetActiveRecursively(true);
		levelUpLabelParticles.Play();
		upParticles.Play();
		levelParticles.Play();
	}
	
	private void ReportScores()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Social.ReportScore(DragonDefenderGameData.Instance.totalScore, "totalScore", ReportScoreCallback);
			Social.ReportScore(this.score, "highscores", ReportScoreCallback);
			
			AchievementManager.ReportProgress();
		}
		
		if (Application.platform == RuntimePlatform.Android && SceneManager.openFeint != null)
		{
			// Both services get this round's score and the lifetime total.
			SceneManager.openFeint.SubmitScore("1125807", score);
			SceneManager.openFeint.SubmitScore("1127697", DragonDefenderGameData.Instance.totalScore);
			
			AchievementManager.ReportProgress();
		}
	}
	
	void ReportScoreCallback(bool success)
	{
		Debug.Log("report score success: " + success);
	}
	
	void Update()
	{
		if (Input.GetButtonDown("Fire1")) 
			isCounting = false;
	}
	
	void UpdateDisplay()
	{
		// The highscore label also shows when the score only ties the stored best.
		labelHighscore.SetActiveRecursively(score >= DragonDefenderGameData.Instance.highscore);
		labelScore.Text = score.ToString();
		labelUpgradePoints.Text = DragonDefenderGameData.Instance.UpgradePoints.ToString();
		labelPlayerLevel.Text = level.ToString();
	}
}
