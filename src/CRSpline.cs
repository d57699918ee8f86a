/*
 * Evaluates a Catmull-Rom spline through an array of control points. It gives a position and a
 * local tangent for a parameter t spanning the whole curve, and draws both as gizmos.
 */
using UnityEngine;
using System;

[Serializable]
public class CRSpline
{
	public Vector3[] pts;
	public CRSpline(params Vector3[] pts)
	{
		// Copies the arguments so that later edits to the caller's array don't move the curve.
		this.pts = new Vector3[pts.Length];
		Array.Copy(pts, this.pts, pts.Length);
	}
	
	public Vector3 Interp(float t)
	{
		// With n points there are n-3 segments, so at least four points are needed, and the curve
		// runs from pts[1] to pts[n-2]. For six points, t=0.5 gives 1.5, which is segment 1 with
		// u=0.5; t=1 is clamped to segment 2 with u=1.
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections-1);
		float u = t*numSections - currPt;
		
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
		return 0.5f*(( -a + 3f*b - 3f*c + d)*(u*u*u) 
							+ (2f*a - 5f*b + 4f*c - d)*(u*u) 
							+ (-a + c)*u 
							+ 2f*b);			
	}
	
	/// <summary>
	/// Derivative of Interp with respect to the segment-local u, not t.
	/// </summary>
	public Vector3 Velocity(float t)
	{
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections-1);
		float u = t*numSections - currPt;
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
				
		return 1.5f*(-a + 3f*b - 3f*c + d)*(u*u)
				+ (2f*a - 5f*b + 4f*c - d)*u + .5f*c - .5f*a;
	}
	
	public void GizmoDraw(float t)
	{
		Gizmos.color = Color.white;

		Vector3 prev = Interp(0);
		for(int i=1;i<=20;i++) 
		{
			float pm = i / 20f;
			Vector3 current = Interp(pm);
			Gizmos.DrawLine(current, prev);
			prev = current;
		}
		
		Gizmos.color = Color.blue;
		Vector3 loc = Interp(t);
		Gizmos.DrawLine(loc, loc + Velocity(t));	
	}
}
