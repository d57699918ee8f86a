/*
 * Plays an XAnimation on the XSprite of the same object by moving its UV rectangle across the
 * sheet. Play stores the animation, shows frame 0 and starts a coroutine. The coroutine waits,
 * advances the frame modulo numFrames and pushes the new rect to the sprite. Stop only halts the
 * coroutine, leaving the last frame shown.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(XSprite))]
public class XAnimationPlayer : MonoBehaviour
{
	private int currentFrame;
	public Rect FirstFrame
	{
		get{ return currentAnimation.firstFrame; }
	}
	
	public int CurrentFrame
	{
		get{ return currentFrame; }
		set
		{
			// Setting the frame shows it at once; the stored value is not wrapped here, but
			// SetToFrame and the next advance wrap it.
			currentFrame = value;
			SetToFrame(currentFrame);
		}
	}
	
	private bool isPlaying;
	public bool IsPlaying
	{
		get{ return isPlaying; }		
	}
	
	private XAnimation currentAnimation;
	private XSprite sprite;
	private Rect currentRect;

	void Start()
	{
		sprite = GetComponent<XSprite>();
	}
	
	public void Play(XAnimation animation)
	{
		if(isPlaying)
		{
			Stop();
		}
		
		currentAnimation = animation;
		Play();
	}
	
	public void Play()
	{
		CurrentFrame = 0;
		// Frame 0 is shown first, and the coroutine waits before each advance. A running
		// animation is restarted, not played twice.
		StopAllCoroutines();
		StartCoroutine(PlayRoutine());	
		isPlaying = true;
	}
	
	public void Stop()
	{
		isPlaying = false;
		StopAllCoroutines();
	}

	IEnumerator PlayRoutine()
	{
		// The fixed wait is 1/fps seconds, e.g. 0.1 s at 10 fps.
		float interval = 1f/currentAnimation.fps;
		while(true)
		{
			if(currentAnimation.randomFrameLength)
			{
				yield return new WaitForSeconds(Random.Range(currentAnimation.frameLengthMinMax.x, currentAnimation.frameLengthMinMax.y));
			}
			else
			{
				yield return new WaitForSeconds(interval);
			}
			
			currentFrame++;
			currentFrame %= currentAnimation.numFrames;
			SetToFrame(currentFrame);
		}
	}
	
	private void SetToFrame(int frame)
	{
        // Before any animation is played there is no frame to show.
        if(currentAnimation.numFrames == 0)
            return;
        // Example: a firstFrame at x 0 with width 0.25 and frame 2 give x 0.5. The width is cut by
        // 0.001 so the right edge stops short of the next frame.
        frame %= currentAnimation.numFrames;
        currentRect = currentAnimation.firstFrame;
        currentRect.x += frame * currentAnimation.firstFrame.width;
        currentRect.width -= .001f;

		// Play can run before Start has cached the sprite.
		if(sprite == null)
		{
			sprite = GetComponent<XSprite>();
		}
		sprite.SetUvCoordinates(currentRect);
	}

}
