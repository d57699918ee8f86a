/*
 * Handles the intro's play button: destroys the intro object, then opens the menu if the tutorial
 * was watched, otherwise the game.
 */
using UnityEngine;

public class IntroController : AXMenuActionListener {

	public SceneManager sceneManager;

	public override void ButtonPressed (XMenuButton button)
	{
		switch (button.action) {
			case "ButtonPlay":
			GameObject.Destroy(this.gameObject);
			if (DragonDefenderGameData.Instance.didWatchTutorial) {
				sceneManager.StartMenu();
			} else {
				sceneManager.TransitionToGame();
			}
			break;
		}
	}
	
    public override void ButtonPressed( string action ) { }
}
