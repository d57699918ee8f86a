/*
 * Static hub for quests and timed challenges. Update first feeds every open quest and moves
 * finished ones to the completed list, then feeds the single current challenge. A finished
 * challenge raises that type's level and fires QuestCompleted. After a finished or failed
 * challenge, a timer waits 15 to 45 s before NewChallenge picks a random type that fits the
 * current dragons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public static class Quests {
	static int numQuestTypes = Enum.GetValues(typeof(QuestType)).Length;
	static int numChallengeTypes = Enum.GetValues(typeof(ChallengeType)).Length;
	
	static List<Quest> questList = new List<Quest>();
	static List<Quest> completedQuestList = new List<Quest>();
	
	static Challenge challenge;
	/// <summary>
	/// Counts completed challenges per type; that count is the level a new challenge of that type
	/// is built with.
	/// </summary>
	static Dictionary<ChallengeType, int> challengeLevels = new Dictionary<ChallengeType, int>();
	
	/// <summary>
	/// x and y are the shortest and longest wait, in seconds, before the next challenge.
	/// </summary>
	static Vector2 challengeInterval = new Vector2(15, 45);

	static DragonHead dragonHead;
	
	static Timer timer;
	
	public static event EventHandler<QuestCompletedEventArgs> QuestCompleted;
	
	static void OnQuestCompleted(AQuest quest) {
		if(QuestCompleted != null)
			QuestCompleted(null, new QuestCompletedEventArgs(quest));
	}

	public static int NumQuestTypes { get { return numQuestTypes; } }
	
	public static int NumChallengeTypes { get { return numChallengeTypes; } }
	
	public static List<Quest> QuestList {
		get { return questList; }
	}
	
	public static Challenge Challenge { get { return challenge; } }
	
	/// <summary>
	/// The head is found once with FindObjectOfType and then cached.
	/// </summary>
	public static DragonHead Head {
		get {
			if(dragonHead == null)
				dragonHead = GameObject.FindObjectOfType(typeof(DragonHead)) as DragonHead;
			return dragonHead;
		}
	}
	
	public static void Reset() {
		if(challenge!=null){
			challenge.Close();
			challenge = null;
		}
		challengeLevels = new Dictionary<ChallengeType, int>();
	}

	static Quest GetRandomQuest ()
	{
		return GetQuest(QuestType.MotherLevel);
	}
	
	static Challenge GetRandomChallenge ()
	{
		List<ChallengeType> typeList = new List<ChallengeType>();
		
		foreach(ChallengeType type in Enum.GetValues(typeof(ChallengeType))) {
			typeList.Add(type);
		}
		
		// Types that need more dragons or parts than are present are dropped. For example, with 4
		// dragons only ClearDragons is removed on dragon count.
		int numDragons = Head.GetNumActiveDragons(Element.Standard);
		if(numDragons <= 3) {
			typeList.Remove(ChallengeType.RecoilShots);
		}
		if(numDragons <= 5) {
			typeList.Remove(ChallengeType.ClearDragons);
		}
		if(numDragons <= 2) {
			typeList.Remove(ChallengeType.KillDragonsNumColorTime);
		}
		if(numDragons == 0) {
			typeList.Remove(ChallengeType.ReachCombo);
		}
		if(Head.parts.Count <= 3) {
			typeList.Remove(ChallengeType.KillMotherParts);
		}
		
		ChallengeType randType = typeList[UnityEngine.Random.Range(0, typeList.Count)];
		// The override replaces the pick after filtering, so it can choose a type the filter
		// removed.
		if(Preferences.Prefs.overrideChallenges) {
			randType = Preferences.Prefs.challenge;
		}
		
		Challenge retChal = null;
		switch(randType) {
		case ChallengeType.KillDragonsNumColorTime: 	
			retChal = new ChallengeKillDragonsNumColorTime(GetChallengeLevel(randType));
			break;
		case ChallengeType.KillMotherTime: 
			retChal = new ChallengeKillMotherTime(GetChallengeLevel(randType));
			break;
		case ChallengeType.RecoilShots:
			retChal = new ChallengeRecoilShots(GetChallengeLevel(randType));
			break;
		case ChallengeType.HitEggsNum:
			retChal = new ChallengeHitEggsNum(GetChallengeLevel(randType));
			break;
		case ChallengeType.ReachCombo:
			retChal = new ChallengeReachCombo(GetChallengeLevel(randType));
			break;
		case ChallengeType.KillMotherParts: 
			// Called only to register the type so that the completion step can increment its
			// entry; the part count is passed as level instead.
			GetChallengeLevel(randType);
			retChal = new ChallengeKillMotherParts(Head.parts.Count);
			break;
		case ChallengeType.HitEggsColor:
			retChal = new ChallengeHitEggsColor(GetChallengeLevel(randType), Head.PossibleElements);
			break;
		case ChallengeType.ClearDragons:
			retChal = new ChallengeClearDragons(GetChallengeLevel(randType));
			break;
		}

		return retChal;
	}
	
	/// <summary>
	/// Adds a 0 entry on first use. Every creation path goes through here, so
	/// challengeLevels[type]++ on completion always finds the key.
	/// </summary>
	public static int GetChallengeLevel(ChallengeType type) {
		if(!challengeLevels.ContainsKey(type)) {
			challengeLevels.Add(type, 0);
		}
		return challengeLevels[type];
	}
	
	public static void NewChallenge() {
		challenge = GetRandomChallenge();
		SoundManager.Instance.PlayGlobalSound((int)ScoringSound.NewChallenge,25);
	}
	
	/// <summary>
	/// Adds one quest of each of the three types on every call, so calling it twice gives
	/// duplicates.
	/// </summary>
	public static void NewQuests() {
		questList.Add(GetQuest(QuestType.ComboLevel));
		questList.Add(GetQuest(QuestType.KillDragonsNum));
		questList.Add(GetQuest(QuestType.MotherLevel));
	}
	
	static Quest GetQuest(QuestType type) {
		Quest q = null;
		switch(type) {
		case QuestType.ComboLevel:
			q = new QuestComboLevel(0);
			break;
		case QuestType.KillDragonsNum:
			q = new QuestKillDragonsNum(0);
			break;
		case QuestType.MotherLevel:
			q = new QuestMotherLevel(0);
			break;
		}
		
		return q;
	}
	
	public static void ChallengeFailed (Challenge challenge)
	{
		Quests.challenge = null;
		timer = Timer.Create();
		// Random.Range with float bounds gives any wait from 15 to 45 s, for example 32.7 s.
		timer.Interval = UnityEngine.Random.Range(challengeInterval.x, challengeInterval.y);
		timer.Elapsed += (a,b) => {
			NewChallenge();
		};
		timer.Run();
	}
	
	public static void Update(QuestUpdateInfo info) {
		//first update quests
		if(info.dragonHead != null) {
			for(int i = 0; i < questList.Count; i++) {
				Quest q = questList[i];
				q.Update(info);
				
				if(q.Check()) {
					completedQuestList.Add(q);
					questList.Remove(q);
					// Stepping back after the removal stops the next quest, which has moved into
					// this index, from being skipped.
					i--;
					
					OnQuestCompleted(q);
				}
			}
		}
		//update challenge
		if(challenge!=null)
		{
			challenge.Update(info);
			
			//check the challenge & new challenge
			if(challenge!=null) {
				if(challenge.Check()) {
					// The next challenge of this type is built one level higher.
					challengeLevels[challenge.type]++;
                    DragonDefenderGameData.Instance.challengesCompleted++;
                    AchievementManager.CheckForNewAchievement(Achievements.Challenges50);
					
					OnQuestCompleted(challenge);
					
					challenge.Close();
					challenge = null;
				}
				
				// Reached once no challenge is held; the next one is scheduled the same way as in
				// ChallengeFailed.
				if(challenge == null) {
					timer = Timer.Create();
					timer.Interval = UnityEngine.Random.Range(challengeInterval.x, challengeInterval.y);
					timer.Elapsed += (a, b) => {
						NewChallenge();
					};
					timer.Run();
				}
			}
		}
	}
}

public class QuestCompletedEventArgs : EventArgs {
	public AQuest quest;
	
	public QuestCompletedEventArgs(AQuest quest) {
		this.quest = quest;
	}
}

/// <summary>
/// Bundles everything one game event can report. Unused fields stay null, and each consumer tests
/// the field it needs before reading it. The constructor does not set addedElement.
/// </summary>
public class QuestUpdateInfo {
	public Scoring scoring;
	public Dragon dragonKilled;
	public DragonPart partKilled;
	public DragonHead dragonHead;
	public Shot shot;
	public DragonEgg egg;
	public bool addedElement;
	
	public QuestUpdateInfo(Scoring scoring, Dragon dragon, DragonPart part, DragonHead head, Shot shot, DragonEgg egg) {
		this.shot = shot;
		this.scoring = scoring;
		this.dragonKilled = dragon;
		this.partKilled = part;
		this.dragonHead = head;
		this.egg = egg;
	}
}
