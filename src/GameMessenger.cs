/*
 * Creates GameMessage objects from one of two prefabs at a world or viewport position, passing
 * duration and text before their Start runs.
 */
using UnityEngine;

public class GameMessenger : MonoBehaviour {

  public GameObject messagePrefab;
  public GameObject textMessagePrefab;

  public GameMessage DisplayMessage(Vector3 position, string text, float duration, bool isText) {

    GameMessage msg;
    if (isText) {
      msg = (Instantiate(textMessagePrefab) as GameObject).GetComponent<GameMessage>();
    } else {
      msg = (Instantiate(messagePrefab) as GameObject).GetComponent<GameMessage>();
    }
    msg.duration = duration;
    msg.text = text;
    msg.transform.position = position;

    return msg;
  }

  public GameMessage DisplayMessage(Vector2 viewportPosition, string text, float duration, bool isText) {
    // A z of 5 places the message five units in front of the main camera.
    Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(viewportPosition.x, viewportPosition.y, 5f));

    return DisplayMessage(pos, text, duration, isText);
  }
 
}
