/*
 * Lets other code destroy this whole GameObject after a delay given in seconds.
 */
using UnityEngine;

public class TimedDestruction : MonoBehaviour {

  public void Destroy(float delay)
  {
    Destroy(this.gameObject, delay);
  }
}
