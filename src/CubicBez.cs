/*
 * Evaluates a cubic Bezier curve from st to en shaped by two control points, with its exact
 * derivative and a gizmo preview of both.
 */
using UnityEngine;
using System;

[Serializable]
public class CubicBez
{
	public Vector3 st, en, ctrl1, ctrl2;
	
	public CubicBez(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2)
	{
		this.st = st; this.en = en; this.ctrl1 = ctrl1; this.ctrl2 = ctrl2;
	}
	
	public Vector3 Interp(float t)
	{
		float omt = 1f-t;
		return omt*omt*omt*st + 3f*omt*omt*t*ctrl1 + 3f*omt*t*t*ctrl2 + t*t*t*en;
	}
	
	/// <summary>
	/// Derivative of Interp in expanded polynomial form; at t=0 it is 3*(ctrl1-st), and at t=1 it
	/// is 3*(en-ctrl2).
	/// </summary>
	public Vector3 Velocity(float t)
	{
		return (-3f*st + 9f*ctrl1 - 9f*ctrl2 + 3f*en) * t * t +
				(6f*st - 12f*ctrl1 + 6f*ctrl2) *t -3*st + 3*ctrl1;
	}
	
	/// <summary>
	/// Red lines show the control handles, white is a 20-segment polyline of the curve, and blue is
	/// the tangent at t.
	/// </summary>
	public void GizmoDraw(float t)
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl1);
		Gizmos.DrawLine(ctrl2, en);
		Gizmos.color = Color.white;

		Vector3 prev = st;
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
