/*
 * Quest to kill 25 dragons of any kind, where each update that reports a kill counts as one. name
 * keeps the full target, while GetString shows how many are left, for example 20 after 5 kills.
 */
using UnityEngine;

public class QuestKillDragonsNum : Quest {
	int numDragonsToKill;
	int dragonsKilled;
	
	public QuestKillDragonsNum(int level) : base(level) {
		
	}
	
	public override bool Check() {
		return dragonsKilled >= numDragonsToKill;
	}

	public override void Update(QuestUpdateInfo info) {
		if(info.dragonKilled != null) {
			dragonsKilled++;
		}
	}

	protected override void Init ()
	{
		numDragonsToKill = 25;
		name = "Kill "+numDragonsToKill+" dragons!";
		description = "Kill <numDragons> dragons!";
	}
	
	public override string GetString() {
		return description.Replace("<numDragons>", (numDragonsToKill-dragonsKilled).ToString());
	}
}
