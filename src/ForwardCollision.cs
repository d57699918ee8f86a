/*
 * Passes this object's collision and trigger enter events on to target through SendMessage.
 */
using UnityEngine;

public class ForwardCollision : MonoBehaviour {

  public GameObject target;

  void OnCollisionEnter(Collision collision) {
    target.SendMessage("OnCollisionEnter", collision);
  }

  void OnTriggerEnter(Collider col) {
    target.SendMessage("OnTriggerEnter", col);
  }
}
