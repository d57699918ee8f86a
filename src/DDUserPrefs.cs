/*
 * Player-adjustable settings saved inside the game data: mirrored controls and shield sensitivity.
 */
using UnityEngine;
using System;

[Serializable]
public class DDUserPrefs {
  public bool mirroredControls;
  public float shieldSensitivity = 2f;

  public DDUserPrefs () {
	}
	
}
