/// <summary>
/// Quest to get the dragon head to level 3. Each update that carries a head copies the head's
/// current level, and Check compares only that latest value against 3.
/// </summary>
public class QuestMotherLevel : Quest {
	int motherLevel;
	int currentMotherLevel;
	
	public QuestMotherLevel(int level) : base(level) {
	}
	
	public override bool Check() {
		return currentMotherLevel >= motherLevel;
	}

	public override void Update(QuestUpdateInfo info) {
		if(info.dragonHead!= null) {
			this.currentMotherLevel = info.dragonHead.level;
		}
	}
	
	public override string GetString() {
		return description;
	}

	protected override void Init ()
	{
		this.motherLevel = 3;
		name = "Reach Level "+motherLevel;
		description = name;
	}
}
