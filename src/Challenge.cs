/*
 * Base for timed challenges. The constructor runs the subclass Init first, and Init must set time
 * because the new timer takes it as its interval straight after. Each subclass decides when the
 * timer starts. When the timer elapses, the challenge is reported as failed to Quests. Close
 * closes the timer if one exists.
 */
using System;
using UnityEngine;

public abstract class Challenge : AQuest {
	public ChallengeType type;
	protected Timer timer;
	protected float time;
	
    public Challenge(int level) {
        this.level = level;
        this.Init();
		timer = Timer.Create();
		timer.Interval = this.time;
		timer.Elapsed += new EventHandler(this.HandleTimerElapsed);
    }

	public static string GetElementName(Element e) {
		return GameDictionary.GetKey(ElementToDictKey(e));
	}
	
	public static DictKey ElementToDictKey(Element e) {
		return (DictKey)Enum.Parse(typeof(DictKey), "Element"+e.ToString());
	}
	
	public float TimeLeft {
		get {
			if(timer != null) {
				return timer.TimeLeft;
			}
			
			return 0;
		}
	}
	
	public float TimeLeftNormalized {
		get {
			if(TimeLeft <= 0) {
				return 0;
			}
			
			return TimeLeft/timer.Interval;
		}
	}

	public override int Points {
		get {
			// Above player level 30 every challenge pays double, so 300 points become 600.
			if(DragonDefenderGameData.Instance.PlayerLevel>30) {
				return points*2;
			}
			
			return points;
		}
	}

	public override void Close ()
	{
		if(timer != null)
			timer.Close(false);
	}


	private void HandleTimerElapsed (object sender, EventArgs e)
	{
		Quests.ChallengeFailed(this);
	}
}
