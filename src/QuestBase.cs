/// <summary>
/// AQuest holds what quests and challenges share. Quest's constructor sets level and then calls the
/// subclass Init, so Init runs before the subclass constructor body. A Quest has nothing to release
/// on Close.
/// </summary>
public abstract class AQuest {
	protected int points = 150;
	public int level;
	public string name;
	protected string description;
	
	public abstract bool Check();
	public abstract void Close();
	public virtual int Points { get { return points; } }
	public abstract void Update(QuestUpdateInfo info);
	public abstract string GetString();
	
	protected abstract void Init();
}

public abstract class Quest : AQuest {
	QuestType type;
	
    public Quest(int level) {
		this.level = level;
		this.Init();
    }

	public override void Close ()
	{
	}
}
