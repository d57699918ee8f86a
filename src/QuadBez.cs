/*
 * Evaluates a quadratic Bezier curve from st to en pulled toward one control point, with its
 * derivative and a gizmo preview.
 */
using UnityEngine;
using System;

[Serializable]
public class QuadBez
{
	public Vector3 st, en, ctrl;
	public QuadBez(Vector3 st, Vector3 en, Vector3 ctrl)
	{
		this.st = st; this.en = en; this.ctrl = ctrl;
	}
	
	public Vector3 Interp(float t)
	{
		float omt = 1f-t;
		return omt*omt*st + 2f*omt*t*ctrl + t*t*en;
	}
	
	/// <summary>
	/// Derivative of Interp: 2*(ctrl-st) at t=0 and 2*(en-ctrl) at t=1.
	/// </summary>
	public Vector3 Velocity(float t) 
	{
		return (2f*st-4f*ctrl+2f*en)*t + 2f*ctrl-2f*st;
	}
	
	public void GizmoDraw(float t)
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl);
		Gizmos.DrawLine(ctrl, en);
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
