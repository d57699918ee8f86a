/*
 * Challenge to destroy parts of the mother in time. The timer starts when the first part is
 * killed.
 */
using UnityEngine;

public class ChallengeKillMotherParts : Challenge {
	int partsToKill;
	int partsKilled = 0;
	
	public ChallengeKillMotherParts(int level) : base(level){
	}
	
	public override bool Check () {
		return partsKilled >= partsToKill;
	}
	
	
	public override void Update (QuestUpdateInfo info) {
		if(info.partKilled != null) {
			partsKilled++;
			
			if(! timer.IsRunning) {
				timer.Run();
			}
		}
	}
	
	public override string GetString ()
	{
		return description.Replace("<parts>", (partsToKill-partsKilled).ToString());
	}
	
	protected override void Init ()
	{
		type = ChallengeType.KillMotherParts;
		// Quests passes the head's part count as level, so 9 parts means 3 parts to kill within 99
		// s.
		partsToKill = Mathf.Max(1, level/3);
		time = level * 11;
		description = GameDictionary.GetKey(DictKey.KillMotherPartsChallenge);
		name = description.Replace("<parts>", partsToKill.ToString());
		points = 250 + level*50;
	}
}
