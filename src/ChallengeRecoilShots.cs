/*
 * Challenge to kill dragons with their own shots. A shot counts when an update's killed dragon is
 * that shot's origin, and the timer runs from construction.
 */
using System;
using UnityEngine;

public class ChallengeRecoilShots : Challenge {
	int shotsToRecoil;
	int recoiledShots = 0;
	
	public ChallengeRecoilShots(int level) : base(level) {
		name = GetString();
		timer.Run();
	}
	
	public override bool Check () {
		return recoiledShots >= shotsToRecoil;
	}
	

	public override void Update (QuestUpdateInfo info) {
		if(info.shot != null && info.dragonKilled == info.shot.origin) {
			recoiledShots++;
		}
	}

	public override string GetString ()
	{
		return description.Replace("<numShots>", (shotsToRecoil-recoiledShots).ToString());
	}

	protected override void Init ()
	{
		type = ChallengeType.RecoilShots;
		description = GameDictionary.GetKey(DictKey.RecoilShotsChallenge);
		shotsToRecoil = 2+level*2;
		// Level 1 asks for 4 shots in 6.4 s, and level 2 asks for 6 shots in 7.8 s.
		time = 5.0f+level*1.4f;
		name = description.Replace("<numShots>", shotsToRecoil.ToString());
		points = 150 + level*30;
	}
}
