using UnityEngine;
using System.Collections;

[RequireComponent(typeof(XSprite))]
public class XAnimationPlayer : MonoBehaviour
{
	private int currentFrame;
	public Rect FirstFrame
	{
		get{ return animation.firstFrame; }
	}
	
	public int CurrentFrame
	{
		get{ return currentFrame; }
		set
		{
			currentFrame = value;
			SetToFrame(currentFrame);
		}
	}
	
	private bool isPlaying;
	public bool IsPlaying
	{
		get{ return isPlaying; }		
	}
	
	private XAnimation animation;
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
		
		this.animation = animation;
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
		// fps must be nonzero. numFrames must be too, since frames wrap modulo it.
		float interval = 1f/animation.fps;
		while(true)
		{
			if(animation.randomFrameLength)
			{
				yield return new WaitForSeconds(Random.Range(animation.frameLengthMinMax.x, animation.frameLengthMinMax.y));
			}
			else
			{
				yield return new WaitForSeconds(interval);
			}
			
			currentFrame++;
			currentFrame %= animation.numFrames;
			SetToFrame(currentFrame);
		}
	}
	
	private void SetToFrame(int frame)
	{
        // Before any animation is played there is no frame to show.
        if(animation.numFrames == 0)
            return;
        frame %= animation.numFrames;
        currentRect = animation.firstFrame;
        // Frames sit in one row to the right of the first frame, each with the same width.
        currentRect.x += frame * animation.firstFrame.width;
        currentRect.width -= .001f;

		if(sprite == null)
		{
			// SetToFrame may run before Start, for example when CurrentFrame is set right after
			// the component is added.
			sprite = GetComponent<XSprite>();
		}
		sprite.SetUvCoordinates(currentRect);
	}

}
