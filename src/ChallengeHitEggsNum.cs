/*
 * Challenge to hit a count of eggs of any element; for example, level 1 needs 3 eggs in 10 s. The
 * timer starts only with the first egg hit, so the clock does not run before then.
 */
using UnityEngine;

public class ChallengeHitEggsNum : Challenge {
	int numEggs;
	int eggsHit = 0;
	
	public ChallengeHitEggsNum(int level) : base(level) {
		
	}
	
	public override bool Check () {
		return eggsHit >= numEggs;
	}

	public override void Update (QuestUpdateInfo info) {
		if(info.egg != null) {
			eggsHit++;
			
			if(!timer.IsRunning)
				timer.Run();
		}
	}

	public override string GetString ()
	{
		return description.Replace("<numEggs>", (numEggs-eggsHit).ToString());
	}

	protected override void Init ()
	{
		type = ChallengeType.HitEggsNum;
		numEggs = 2+level;
		time = 8+2*level;
		description = GameDictionary.GetKey(DictKey.HitEggsNumChallenge);
		name = description.Replace("<numEggs>", numEggs.ToString());
		points = 250 + level*50;
	}
}
