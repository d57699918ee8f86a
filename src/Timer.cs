/*
 * Countdown component created on its own object under a shared TimerGroup object; it raises
 * Elapsed once Time.time passes the interval measured from the start time. Run starts it, Reset
 * restarts the count without changing the running state, and Update checks each frame. After
 * firing, a recurring timer starts counting again; otherwise it is destroyed when AutoClose is
 * set, or just stopped.
 */
using UnityEngine;


public class Timer : MonoBehaviour 
{
	private static GameObject timerGroup;
	
	public event System.EventHandler Elapsed;
	private void OnElapsed()
	{
		// Copied to a local so that the null check and the call use the same delegate; the event
		// args passed are null.
		System.EventHandler handler = Elapsed;
		if(handler != null) handler(this, null);
	}
	
	
	private float interval;
	public float Interval 
	{
		get { return interval; }
		set { interval = value; }
	}
	
	
	private float startTime;
	
	
	private bool isRunning;
	
	
	private bool isRecurring;
	public bool IsRecurring 
	{
		get { return isRecurring; }
		set { isRecurring = value; }
	}
	
	
	public float TimeLeft 
	{
		get 
		{
			// When not running this is the full interval, not what was left when the timer
			// stopped.
			if(isRunning) 
				return interval - (Time.time - startTime);
			
			return interval;
		}
	}
	
	
	private bool autoClose = true;
	public bool AutoClose 
	{
		get { return autoClose; }
		set { autoClose = value; }
	}
	
	
	public bool IsRunning 
	{
		get { return isRunning; }
	}
	
	
	public static Timer Create()
	{
		GameObject timerObj = new GameObject("Timer");
		
		if(timerGroup == null)
			timerGroup = new GameObject("TimerGroup");
		
		timerObj.transform.parent = timerGroup.transform;
		return timerObj.AddComponent<Timer>();
	}	
	
	
	public static Timer Create(string name)
	{
		Timer timer = Create();
		timer.name = name;
		return timer;
	}
	
	
	public void Run() 
	{
		// Calling Run on a running timer keeps its original start time.
		if(!isRunning)
		{
			startTime = Time.time;
			isRunning = true;
		}
	}
    
	
	public void Reset() 
	{
		startTime = Time.time;
	}
    
	
	public void Stop() 
	{
		isRunning = false;
	}
    
	
	public void FireElapsedEvent()
	{
		OnElapsed();
	}
	
	
	public void Close(bool triggerEvent)
	{
		Stop();
		
		if(triggerEvent)
			OnElapsed();
		
		Destroy(gameObject);
	}
	
	
	void Update() 
	{
		if(isRunning)
		{
			if(Time.time - startTime > interval)
			{
				OnElapsed();
				
				if(isRecurring)
					startTime = Time.time;
				else 
					if(autoClose)
						Close(false);
					else 
						Stop();
			}
		}
	}
}
