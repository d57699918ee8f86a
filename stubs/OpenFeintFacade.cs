// Stand-in for the leaderboard and achievement service the scripts set up on Android.
// It keeps nothing and only prints what it is given.
using UnityEngine;

public class OpenFeintFacade
{
	public OpenFeintFacade()
	{
	}

	public void Init(string appName, string key, string secret, string id)
	{
		Debug.Log("Leaderboard service: init app \"" + appName + "\", key " + key + ", secret " + secret + ", id " + id);
	}

	public void OpenDashboard()
	{
		Debug.Log("Leaderboard service: open dashboard");
	}

	public void SubmitScore(string leaderboardId, int score)
	{
		Debug.Log("Leaderboard service: submit score " + score + " to leaderboard " + leaderboardId);
	}

	public void UpdateAchievement(int achievementId, float percentComplete)
	{
		Debug.Log("Leaderboard service: achievement " + achievementId + " at " + percentComplete + "%");
	}
}
