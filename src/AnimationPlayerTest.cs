/*
 * Builds an XAnimation from a dragon sprite's UV rect and plays it at start.
 */
using UnityEngine;

public class AnimationPlayerTest : MonoBehaviour
{
    void Start()
    {
        Rect uv = Dragon.GetUvCoordinates(EnemyType.Heavy, Element.Fire, AnimationType.Torso);

        XAnimation anim = new XAnimation(10, 3, uv);

        GetComponent<XAnimationPlayer>().Play(anim);
    }

}
