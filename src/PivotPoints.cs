/*
 * Builds a static lookup of unit-quad corners for each pivot position, which XMan transforms into
 * sprite vertices. Each row holds the corners in the order top-left, top-right, bottom-right,
 * bottom-left, offset so the chosen pivot sits at the origin. Init must run before points is read,
 * so callers check isInitialized first.
 */
using UnityEngine;

public class PivotPoints 
{
	public static bool isInitialized = false;
	public static Vector3[][] points;
	
	public static void Init()
	{
		// Rows are sized by the number of names in the enum and indexed by casting the loop index
		// to PivotPosition, so the enum values serve as array positions.
		int numPivots = System.Enum.GetNames(typeof(PivotPosition)).Length;
		points = new Vector3[numPivots][];
		
		for(int i = 0; i < numPivots; i++)
		{
			points[i] = new Vector3[numPivots];
			
			// Only the first four entries of each row are filled, and a value with no case keeps
			// its row zeroed. For CenterLeft the quad spans x 0 to 1, so the pivot is the midpoint
			// of its left edge.
			switch((PivotPosition)i)
			{
				case PivotPosition.Center:
					points[i][0] = new Vector3(-0.5f, 0.5f, 0);
					points[i][1] = new Vector3(0.5f, 0.5f, 0);
					points[i][2] = new Vector3(0.5f, -0.5f, 0);
					points[i][3] = new Vector3(-0.5f, -0.5f, 0);
				break;
				
				case PivotPosition.CenterLeft:
					points[i][0] = new Vector3(0, 0.5f, 0);
					points[i][1] = new Vector3(1, 0.5f, 0);
					points[i][2] = new Vector3(1, -0.5f, 0);
					points[i][3] = new Vector3(0, -0.5f, 0);
				break;
				
				case PivotPosition.BottomLeft:
					points[i][0] = new Vector3(0, 1, 0);
					points[i][1] = new Vector3(1, 1, 0);
					points[i][2] = new Vector3(1, 0, 0);
					points[i][3] = new Vector3(0, 0, 0);
				break;
				
				case PivotPosition.BottomCenter:
					points[i][0] = new Vector3(-0.5f, 1, 0);
					points[i][1] = new Vector3(0.5f, 1, 0);
					points[i][2] = new Vector3(0.5f, 0, 0);
					points[i][3] = new Vector3(-0.5f, 0, 0);
				break;
				
				case PivotPosition.CenterRight:
					points[i][0] = new Vector3(-1, 0.5f, 0);
					points[i][1] = new Vector3(0, 0.5f, 0);
					points[i][2] = new Vector3(0, -0.5f, 0);
					points[i][3] = new Vector3(-1, -0.5f, 0);
				break;
			}
			
			PivotPoints.isInitialized = true;
		}
	}
}
