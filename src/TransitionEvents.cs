/*
 * Forwards the start-game, start-menu and score-screen steps to SceneManager, one method each.
 */
using UnityEngine;

public class TransitionEvents : MonoBehaviour
{
	#region Editor config
	
	public SceneManager sceneManager;
	
	#endregion
	
	private void StartGame()
	{
		sceneManager.StartGame();
	}
	
	private void StartMenu()
	{
		sceneManager.StartMenu();
	}
	
	private void StartScoreScreen()
	{
		sceneManager.StartScoreScreen();
	}
}
