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
	
	public Path GetMotherPath(float dragonSpeed, float time)
	{
		Path p = new Path();
		Vector3 left = new Vector3(0.0f, 0.0f, guardPosition.position.z);
		float z = Mathf.Abs(left.z - Camera.mainCamera.transform.position.z);
		
		// Random.Range with int arguments returns 0 or 1, which picks the screen side the path
		// starts on; top takes the opposite side.
		float rand = Random.Range(0, 2);
		Vector3 right = Camera.mainCamera.ViewportToWorldPoint(new Vector3(rand, 0.0f, z));
		rand = rand == 1.0f ? 0 : 1;
		Vector3 top = Camera.mainCamera.ViewportToWorldPoint(new Vector3(rand, 0.9f, z));
		
		right.y = guardPosition.position.y + 2.0f;
		
		float dist = Mathf.Abs(top.x - right.x);
		float distPerSecond = dist / dragonSpeed;
		
		// This is how many crossings fit in the time; each crossing drops by heightStep. E.g. 20
		// units wide at speed 2 and 90s gives 9 steps.
		int heightSteps = (int)(time / distPerSecond);
		float heightStep = (top.y - right.y) / heightSteps; 
		
		left = top;
		for(int i = 0; i < heightSteps + 1; i++)
		{
			p.positions.Add(left);
			// Points alternate between the two sides at each height, which gives the zigzag
			// descent.
			left.x = left.x == right.x ? top.x : right.x;
			p.positions.Add(left);
			left.y -= heightStep;
		}
		p.positions.Add(left);
		
		left = top;
		left.x = right.x;
		left.y += heightStep;
		// An extra point above the start gives the spline a lead-in, so the curve begins at the
		// first real point.
		p.positions.Insert(0, left);
		
		return PathToBezier(p);
	}
	
	
	
	public Path GetNewPath(EnemyType type)
	{
		Path p = new Path();
		
		float var = 0.0f;
		if(type == EnemyType.Light)
			var = maxYVariation / 10.0f;
		if(type == EnemyType.Medium)
			var = maxYVariation;
		if(type == EnemyType.Heavy)
			var = 0;
		
		float x = -gridWidth;
		currentY = UnityEngine.Random.value * gridHeight;
		if(type == EnemyType.Heavy)
			currentY = Mathf.Clamp(currentY, 7.0f, gridHeight);
		if(type == EnemyType.Light)
			currentY = Mathf.Clamp(currentY, 0.0f, gridHeight);
		currentY = Mathf.Clamp(currentY, minHeight, gridHeight);
		while(x <= gridWidth)
		{
			currentY += UnityEngine.Random.Range(-1.0f, 1.0f) * var;
			currentY = Mathf.Clamp(currentY, minHeight, gridHeight);
			
			Vector3 point = Vector3.zero;
			point.x = x;
			point.y = currentY;
			point.z = guardPosition.position.z;
			
			// Only Medium and Heavy paths are lifted up out of the guard's circle, to 2.5 units
			// above its edge.
			if(type != EnemyType.Light && Vector3.Distance(point, outerCircle.transform.position) < outerCircle.radius)
			{
				float ad = Mathf.Abs(point.x - outerCircle.transform.position.x);
				float np = Mathf.Sqrt(outerCircle.radius * outerCircle.radius - ad * ad);
				point.y = outerCircle.transform.position.y + np + 2.5f;
			}
			
			p.positions.Add(point);
			
			x += gridStep;
		}
		
		return PathToBezier(p);
	}
	
	private Path PathToBezier(Path path)
	{
		CRSpline bezier = new CRSpline(path.positions.ToArray());
		path.positions.Clear();
		// Sampled every 0.01, which gives about 100 points whatever the length of the control
		// path.
		for(float t = 0.0f; t <= 1.0f; t += 0.01f)
		{
			path.positions.Add(bezier.Interp(t));
		}
		return path;
	}

}
