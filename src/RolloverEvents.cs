/*
 * Forwards the menu-close and game-start steps to SceneManager; the menu is closed before the game
 * fades in.
 */
using UnityEngine;

public class RolloverEvents : MonoBehaviour
{
	#region Editor config
	
	public SceneManager sceneManager;
	
	#endregion
	
	private void MainMenuClose()
	{
		sceneManager.CloseMenu();
		sceneManager.FadeInGame();
	}
	
	private void StartGame()
	{
		sceneManager.StartGame();
	}
}
