/*
 * Quest to reach combo level 2, whatever level is passed. Check reads Scoring directly, so Update
 * has nothing to count, and GetString always returns the same text.
 */
using UnityEngine;

public class QuestComboLevel : Quest {
	int comboLevel;

	public QuestComboLevel(int level) : base(level) {
	}
	
	public override bool Check ()
	{
		return Scoring.Instance.ComboLevel >= comboLevel;
	}
	
	public override void Update (QuestUpdateInfo info)
	{
		
	}

	public override string GetString ()
	{
		return description;
	}

	protected override void Init ()
	{
		this.comboLevel = 2;
		name = "Reach ComboLevel "+comboLevel;
		description = name;
	}
}
