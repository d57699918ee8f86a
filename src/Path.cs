/*
 * Builds paths for the mother and for ordinary enemies. Each generator first lays down control
 * points, then PathToSpline resamples them through CRSpline into evenly spaced parameter steps,
 * and movers steer from point to point in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class Path
{
	public List<Vector3> positions = new List<Vector3>();
	
	public Path(List<Vector3> positions)
	{
		this.positions = positions;
	}
	
	public Path()
	{
		
	}
}

public class PathFactory : MonoBehaviour
{
	public float maxYVariation;
	public Transform guardPosition;
	public SphereCollider outerCircle;
	
	public float gridWidth = 10.0f;
	public float gridHeight = 10.0f;
	public float gridStep = 1.0f;
	public float minHeight = 5.0f;
	
	private float currentY;
	
	/// <summary>
	/// Zigzags between opposite screen edges, from 90% height down to two units above the guard.
	/// The row count is time divided by the seconds one crossing takes: a 20-unit crossing at speed
	/// 2 takes 10 s, so a time of 90 gives 9 steps. A lead-in point one step above the top is put
	/// first.
	/// </summary>
	public Path GetMotherPath(float dragonSpeed, float time)
	{
		Path p = new Path();
		Vector3 point = new Vector3(0.0f, 0.0f, guardPosition.position.z);
		float z = Mathf.Abs(point.z - Camera.mainCamera.transform.position.z);
		
		float side = Random.Range(0, 2);
		Vector3 bottom = Camera.mainCamera.ViewportToWorldPoint(new Vector3(side, 0.0f, z));
		side = side == 1.0f ? 0 : 1;
		Vector3 top = Camera.mainCamera.ViewportToWorldPoint(new Vector3(side, 0.9f, z));
		
		bottom.y = guardPosition.position.y + 2.0f;
		
		float dist = Mathf.Abs(top.x - bottom.x);
		float secondsPerCrossing = dist / dragonSpeed;
		
		int heightSteps = (int)(time / secondsPerCrossing);
		float heightStep = (top.y - bottom.y) / heightSteps; 
		
		point = top;
		for(int i = 0; i < heightSteps + 1; i++)
		{
			p.positions.Add(point);
			point.x = point.x == bottom.x ? top.x : bottom.x;
			p.positions.Add(point);
			point.y -= heightStep;
		}
		p.positions.Add(point);
		
		point = top;
		point.x = bottom.x;
		point.y += heightStep;
		p.positions.Insert(0, point);
		
		return PathToSpline(p);
	}
	
	
	
	/// <summary>
	/// Runs left to right across the grid at gridStep. Height follows a random walk whose range
	/// depends on the type and is clamped between minHeight and gridHeight. Points of any type
	/// except Light that fall inside outerCircle are lifted 2.5 above its edge.
	/// </summary>
	public Path GetNewPath(EnemyType type)
	{
		Path p = new Path();
		
		float yVariation = 0.0f;
		if(type == EnemyType.Light)
			yVariation = maxYVariation / 10.0f;
		if(type == EnemyType.Medium)
			yVariation = maxYVariation;
		if(type == EnemyType.Heavy)
			yVariation = 0;
		
		float x = -gridWidth;
		currentY = UnityEngine.Random.value * gridHeight;
		if(type == EnemyType.Heavy)
			currentY = Mathf.Clamp(currentY, 7.0f, gridHeight);
		if(type == EnemyType.Light)
			currentY = Mathf.Clamp(currentY, 0.0f, gridHeight);
		currentY = Mathf.Clamp(currentY, minHeight, gridHeight);
		while(x <= gridWidth)
		{
			currentY += UnityEngine.Random.Range(-1.0f, 1.0f) * yVariation;
			currentY = Mathf.Clamp(currentY, minHeight, gridHeight);
			
			Vector3 point = Vector3.zero;
			point.x = x;
			point.y = currentY;
			point.z = guardPosition.position.z;
			
			if(type != EnemyType.Light && Vector3.Distance(point, outerCircle.transform.position) < outerCircle.radius)
			{
				float dx = Mathf.Abs(point.x - outerCircle.transform.position.x);
				float dy = Mathf.Sqrt(outerCircle.radius * outerCircle.radius - dx * dx);
				point.y = outerCircle.transform.position.y + dy + 2.5f;
			}
			
			p.positions.Add(point);
			
			x += gridStep;
		}
		
		return PathToSpline(p);
	}
	
	/// <summary>
	/// Replaces the control points with spline samples at t steps of 0.01, reusing the same Path.
	/// </summary>
	private Path PathToSpline(Path path)
	{
		CRSpline spline = new CRSpline(path.positions.ToArray());
		path.positions.Clear();
		for(float t = 0.0f; t <= 1.0f; t += 0.01f)
		{
			path.positions.Add(spline.Interp(t));
		}
		return path;
	}

}
