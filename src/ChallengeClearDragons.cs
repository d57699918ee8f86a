/*
 * Challenge to bring the number of active standard dragons below a target before time runs out.
 * The timer starts at construction, and the goal is re-evaluated only when an update reports a
 * kill.
 */
using UnityEngine;

public class ChallengeClearDragons : Challenge {
	int numDragons;
	bool done = false;
	
	public ChallengeClearDragons(int level) : base(level) {
		if(!timer.IsRunning) {
			timer.Run();
		}
	}
	
	public override bool Check () {
		return done;
	}
	
	public override void Update (QuestUpdateInfo info) {
		if(info.dragonKilled != null) {
			done = info.dragonHead.GetNumActiveDragons(Element.Standard) < numDragons;
		}
	}
	
	public override string GetString ()
	{
		return description.Replace("<numDragons>", numDragons.ToString());
	}
	
	protected override void Init ()
	{
		type = ChallengeType.ClearDragons;
		// The target falls with level and never goes below 1: from level 2 every dragon must go.
		numDragons = Mathf.Max(3-level, 1);
		// Each level takes 3 s off a 15 s base: level 0 gives 15 s and level 1 gives 12 s.
		time = 15-level*3f;
		name = GameDictionary.GetKey(DictKey.ClearDragonsCompleted).Replace("<numDragons>", numDragons.ToString()).Replace("<time>", time.ToString("0"));
		description = GameDictionary.GetKey(DictKey.ClearDragonsChallenge);
		points = 250 + level*50;
	}
}
