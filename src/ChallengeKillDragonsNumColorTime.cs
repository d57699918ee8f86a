/*
 * Challenge to kill a number of dragons of one random element in the given time. The countdown
 * starts with the first matching kill, so only the span from that kill onward is limited.
 */
using System;
using UnityEngine;

public class ChallengeKillDragonsNumColorTime : Challenge {
	public int numToKill;
	public Element element;
	
	int numKilled = 0;
	
	public ChallengeKillDragonsNumColorTime(int level) : base(level) {
		
	}
	
	protected override void Init ()
	{
		this.type = ChallengeType.KillDragonsNumColorTime;
		numToKill = 2 + level;
		// For example, level 2 needs 4 kills in 7 s.
		time = 5 + level;
		// Random.Range with int bounds excludes the upper bound, so only the first three Element
		// values can be picked.
		element = (Element)UnityEngine.Random.Range(0, 3);
		description = GameDictionary.GetKey(DictKey.KillDragonsNumColorTimeChallenge).Replace("<element>", GetElementName(element));
		name = GameDictionary.GetKey(DictKey.KillDragonsNumColorTimeCompleted).Replace("<numToKill>", numToKill.ToString()).Replace("<time>", time.ToString("0")).Replace("<element>", GetElementName(element));
		points = 250 + level*50;
	}
	
	public override bool Check() {
		if(numKilled >= numToKill) {
			return true;
		}
		
		return false;
	}
	
	public override void Update(QuestUpdateInfo info) {
		if(info.dragonKilled != null && info.dragonKilled.values.element == element) {
			numKilled++;
			if(!timer.IsRunning) {
				timer.Run();
			}
		}
	}
	
	public override string GetString() {
		return description.Replace("<numToKill>", (numToKill - numKilled).ToString());
	}
}
