using UnityEngine;

public class SplineTest : MonoBehaviour
{

    public PathFactory pathFactory;

    private CRSpline spline;

    private float t = 0.0f;
    public float time = 10.0f;

    private int direction = 1;

	// Use this for initialization
	void Start ()
    {
        InitSpline();
	}

    void InitSpline()
    {
        Path path = pathFactory.GetNewPath(EnemyType.Medium);
        Debug.Log(path.positions.Count + " " + path.positions.ToArray().Length);

        spline = new CRSpline(path.positions.ToArray());
    }
	
	// Update is called once per frame
	void Update ()
    {

        // Moves back and forth along the spline: t runs to the time value, then reverses.
        transform.position = spline.Interp(t/time);

        t += Time.deltaTime * direction;

        // t can overshoot either end by one frame; it is clamped back to the end it passed.
        if (t > time || t < 0.0f)
        {
            direction = -direction;
        }
        if (t < 0.0f)
        {
            t = 0.0f;
        }
        if (t > time)
        {
            t = time;
        }
	}
}
