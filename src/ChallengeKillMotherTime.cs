using System;
using UnityEngine;

/// <summary>
/// Kill the mother before the timer ends; the countdown starts at creation.
/// </summary>
public class ChallengeKillMotherTime : Challenge {
	bool motherKilled = false;
	int motherLength;
	
	public ChallengeKillMotherTime(int level) : base(level) {
		timer.Run();
		
	}
	
	public override bool Check() {
		return motherKilled;
	}
	
	public override void Update(QuestUpdateInfo info) {
		// The part is removed before the event, so a head left with one entry is the mother beaten.
		if(info.partKilled != null && info.partKilled.head.Length <= 1) {
			//if this is the end
			motherKilled = true;
		}
	}
	
	protected override void Init() {
		this.type = ChallengeType.KillMotherTime;
		DragonHead head = Quests.Head;
		int numParts = 0;
		if(head!=null&&head.parts!=null)
			numParts = head.parts.Count;
		// Time is parts times max(1, 5-level): 6 parts at level 1 give 24 s; zero parts fall back
		// to 5 s.
		time = numParts * Mathf.Max(1, (5-level));
		if(time==0)time=5;
		name = GameDictionary.GetKey(DictKey.KillMotherTimeCompleted).Replace("<time>",time.ToString("0"));
		description = GameDictionary.GetKey(DictKey.KillMotherTimeChallenge);
		points = 500 + level*100;
	}
	
	public override string GetString() {
		return description;
	}
}
