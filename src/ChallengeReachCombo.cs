/*
 * Challenge to raise the combo level above its value at creation; at combo 3 and level 0 the
 * target is 5 within 24 s. Check reads Scoring directly, so Update has nothing to track.
 */
using System;
using UnityEngine;

public class ChallengeReachCombo : Challenge {
	int comboLevel;

	public ChallengeReachCombo(int level) : base(level) {
		name = GetString();
		timer.Run();
	}
	
	public override bool Check () {
		return (Scoring.Instance.ComboLevel >= comboLevel);
	}
	
	public override void Update (QuestUpdateInfo info) {
		
	}
	
	public override string GetString ()
	{
		return description.Replace("<comboLevel>", comboLevel.ToString());
	}
	
	protected override void Init ()
	{
		type = ChallengeType.ReachCombo;
		description = GameDictionary.GetKey(DictKey.ReachComboChallenge);
		this.comboLevel = Scoring.Instance.ComboLevel + (level+1) * 2;
		this.time = Mathf.Max(Scoring.Instance.ComboLevel*8, 8);
		points = 150 + level*30;
		name = GetString();
	}
	
}
