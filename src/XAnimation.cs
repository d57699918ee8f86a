/*
 * Describes a sprite-sheet animation: frames of equal width laid side by side starting at
 * firstFrame, played at fps or with random per-frame times between frameLengthMinMax.x and .y
 * seconds.
 */
using UnityEngine;

[System.Serializable]
public struct XAnimation
{
	public int fps;
	public int numFrames;
	public Rect firstFrame;
	
	public bool randomFrameLength;
	public Vector2 frameLengthMinMax;
	
	public XAnimation(int fps, int numFrames, Rect firstFrame)
	{
		this.fps = fps;
		this.numFrames = numFrames;
		this.firstFrame = firstFrame;
		
		randomFrameLength = false;
		frameLengthMinMax = new Vector2();
	}
	
	public void SetRandomFrameLength(float min, float max)
	{
		randomFrameLength = true;
		frameLengthMinMax = new Vector2(min, max);
	}
}
