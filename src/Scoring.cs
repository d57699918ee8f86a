/*
 * Keeps the player's score, combo state and kill-streak bonuses for a round in a lazily created
 * singleton that listens to the dragon head and the quest system. RegisterHandlers, run from
 * Instance, subscribes to the head's DragonKilled and to Quests.QuestCompleted. Each kill event
 * raises combo points through the ComboPoints setter, collects base points and streak bonuses in
 * lastScore, multiplies them by comboLevel and adds them to score. Streaks are counters that a
 * lazily created Timer zeroes when its interval elapses. Reset starts a round, StopTime freezes
 * its duration, and UI code listens through ScoreChanged, ComboRaised and ComboFull.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain C# class, not a component; its timers are cached in fields and reused for every later
/// round.
/// </summary>
public class Scoring
{
    public int score;
    /// <summary>
    /// Kills counted in the current sharpshooter streak; sharpshooterTimer's elapsed handler zeroes
    /// it.
    /// </summary>
    public int dragonsInARow;
    /// <summary>
    /// Length of the current run of same-element kills for the collector bonus.
    /// </summary>
    public int colorsInARow;
    /// <summary>
    /// Part kills in the current bosshunter streak.
    /// </summary>
    public int mothersInARow;
    /// <summary>
    /// Egg kills in the current eradicator streak.
    /// </summary>
    public int eggsInARow;
    /// <summary>
    /// Points from the most recent scored event after the combo multiplier; set to 0 at the start
    /// of each such event.
    /// </summary>
    public int lastScore;
    /// <summary>
    /// Mothers fully killed; cleared by Reset and every 60 seconds by fragTimer.
    /// </summary>
    public int mothersKilled;
    public int levelAtStartOfRound;

    private Timer collectorTimer;
    private Timer sharpshooterTimer;
    private Timer bosshunterTimer;
    private Timer eradicatorTimer;
    private Timer fragTimer;
    /// <summary>
    /// Found by name in RegisterHandlers; it stays null until a GameObject named GameMessenger
    /// exists, which keeps Instance retrying registration.
    /// </summary>
    protected GameMessenger messenger;

    /// <summary>
    /// Time.time at Reset; TimeInLevel measures from here.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Non-tutorial dragon kills this round; the first one ends Upgrades.isInvincible.
    /// </summary>
    private int numDragonsKilled;
    /// <summary>
    /// Progress toward the next combo level; the ComboPoints setter sets it back to 0 on each
    /// level-up.
    /// </summary>
    private int comboPoints = 1;
    /// <summary>
    /// Threshold for the first combo level; with comboPointsPerLevel it feeds
    /// ComboPointsForNextLevel, and Reset restores 3 and 2.
    /// </summary>
    public int comboPointsForFirstLevel = 3;
    private int comboPointsPerLevel = 2;

    private static Scoring instance;

    /// <summary>
    /// Arms after one miss; a second miss while comboLevel is above 1 drops the combo to level 1.
    /// </summary>
    private int misses;
    /// <summary>
    /// Element of the previous dragon kill, compared for the collector streak.
    /// </summary>
    private Element lastElement = Element.Standard;
    /// <summary>
    /// Distinct elements of consecutive dragon kills for the multikill bonus; cleared on a repeat
    /// or when it reaches three.
    /// </summary>
    private List<Element> lastElements = new List<Element>();


    public event EventHandler ScoreChanged;
    public event EventHandler ComboRaised;
    public event EventHandler ComboFull;

    /// <summary>
    /// -1 while the level runs; StopTime stores the elapsed level duration here, not a timestamp.
    /// </summary>
    private float endTime = -1.0f;
    private int comboLevel = 1;

    /// <summary>
    /// Copies the delegate to a local so a handler that unsubscribes between the check and the call
    /// cannot cause a null call; sender is this and args are null.
    /// </summary>
    private void OnScoreChanged()
    {
        EventHandler handler = ScoreChanged;
        if (handler != null) handler(this, null);
    }

    private void OnComboRaised()
    {
        EventHandler handler = ComboRaised;
        if (handler != null) handler(this, null);
    }

    private void OnComboFull()
    {
        EventHandler handler = ComboFull;
        if (handler != null) handler(this, null);
    }

    public int ComboLevel
    {
        get
        {
            return comboLevel;
        }
        set
        {
            // Only an increase raises ComboRaised; a lower or equal level is just stored.
            if(value > comboLevel)
            {
                OnComboRaised();
            }
            comboLevel = value;
        }
    }

    public int MaxComboLevel
    {
        // Three combo levels per level of the current dragon head, for example head level 2 allows
        // up to 6.
        get { return Quests.Head.level * 3; }
    }

    public bool IsComboFull
    {
        get
        {
            // True only when comboLevel equals the cap exactly.
            return comboLevel == MaxComboLevel; 
        }
    }

    public float TimeInLevel
    {
        get
        {
            // While running this is live elapsed time; after StopTime it is the frozen duration.
            if (endTime == -1.0f)
            {
                return Time.time - startTime;
            }
            else
            {
                return endTime;
            }
        }
    }

    public float TotalTimePlayed
    {
        get
        {
            // After StopTime the finished level's time is added to the saved total; while running,
            // only the saved total is returned.
            if (!IsLevelRunning)
            {
                return TimeInLevel + DragonDefenderGameData.Instance.timePlayed;
            }
            else
            {
                return DragonDefenderGameData.Instance.timePlayed;
            }
        }
    }

    public bool IsLevelRunning
    {
        get
        {
            return endTime == -1.0f;
        }
    }

    public int ComboPointsForNextLevel
    {
        get
        {
            // FasterMulti's value at the current upgrade level is read as the fraction of the
            // threshold to remove.
            float reduction = ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.FasterMulti][Upgrades.UpgradeLevels[UpgradeType.FasterMulti]].value;
            // Grows linearly with level: with the defaults, level 1 needs 3 and level 3 needs 3 +
            // 2 * 2 = 7.
            int comboValue = comboPointsForFirstLevel + (comboLevel - 1) * comboPointsPerLevel;
            reduction *= comboValue;
            // Truncates the reduction: 0.25 of 7 is 1.75, which becomes 1, giving 6; the result is
            // never below 1.
            return Mathf.Max(1, comboValue - (int)reduction);
        }  
    }

    /// <summary>
    /// Calls RegisterHandlers again on each read until a messenger is found. The handlers are
    /// subscribed once however often that runs.
    /// </summary>
    public static Scoring Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Scoring();
            }
            if (instance.messenger == null)
            {
                instance.RegisterHandlers();
            }
            return instance;
        }
    }

    public int ComboPoints
    {
        get
        {
            return comboPoints;
        }
        set
        {
            Debug.Log("set combo points: " + value);
            // An increase counts as a hit, 0 as a miss and -1 as a full reset; any other value
            // that is not above the current count changes nothing but still raises ScoreChanged.
            if (value > comboPoints)
            {
                misses = 0; 
                // Reaching the threshold levels up instead of storing the value, so the count
                // restarts from 0 on the new level.
                if (value >= ComboPointsForNextLevel)
                {
                    // Capped by both the preference maximum and MaxComboLevel; at the cap the
                    // points are not stored and ComboFull is raised instead.
                    if (comboLevel < Preferences.Prefs.maxCombo
                        && comboLevel < MaxComboLevel)
                    {
                        comboPoints = 0;
                        // Goes through the property so ComboRaised fires.
                        ComboLevel++;
                        SoundManager.Instance.PlayGlobalSound((int)ScoringSound.ComboUp, 30);
                        AchievementManager.CheckForNewAchievement(Achievements.Multi50);
                    }
                    else
                    {
                        OnComboFull();
                    }
                }
                else
                {
                    comboPoints = value;
                }
            }
            else if (value == -1)
            {
                comboPoints = 0;
                ComboLevel = 1;
            }
            else if (value == 0)
            {
                comboPoints = value;
                Debug.Log("misses: " + misses);
                // The first miss only arms misses; a second one with comboLevel above 1 drops to
                // level 1 and notifies quests. A second miss at level 1 changes nothing.
                if (comboPoints == 0 && misses > 0 && comboLevel > 1)
                {
                    ComboLevel = 1;
                    misses = 0;
                    SoundManager.Instance.PlayGlobalSound((int)ScoringSound.ComboDown, 30);
                    // The quest update carries only this Scoring and no kill objects.
                    Quests.Update(new QuestUpdateInfo(this, null, null, null, null, null));
                }
                else if (comboPoints == 0 && misses == 0)
                {
                    misses++;
                    comboPoints = 0;
                }
                // ComboFull is raised on every miss, whichever branch ran.
                OnComboFull();
            }
            Debug.Log("report score changed");
            OnScoreChanged();
        }

    }

    public float Multiplicator
    {
        get
        {
            // Score factor from the MorePoints upgrade at its current level; the four score
            // properties multiply by it and truncate, for example 1.5 * 15 = 22.5 gives 22.
            return ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.MorePoints][Upgrades.UpgradeLevels[UpgradeType.MorePoints]].value;
        }
    }

    public int DragonScore
    {
        get
        {
            return (int)(Multiplicator * Preferences.Prefs.pointsPerDragon);
        }
    }

    public int MotherKillScore
    {
        get
        {
            return (int)(Multiplicator * Preferences.Prefs.pointsPerMother);
        }
    }

    public int MotherPartScore
    {
        get
        {
            return (int)(Multiplicator * Preferences.Prefs.pointsPerMotherPart);
        }
    }

    public int EggScore
    {
        get
        {
            return (int)(Multiplicator * Preferences.Prefs.pointsPerEgg);
        }
    }

    public void NextMotherLevel()
    {
        // Raises ComboFull only; no combo state changes.
        OnComboFull();
    }

    public void RegisterHandlers()
    {
        DragonHead head = Quests.Head;
        // Without a head nothing is subscribed and messenger stays null, so Instance calls this
        // again on its next read.
        if (head != null)
        {
            // Removing before adding keeps one subscription per handler however often this runs.
            head.DragonKilled -= HandleHeadDragonKilled;
            head.DragonKilled += HandleHeadDragonKilled;
            Quests.QuestCompleted -= HandleQuestCompleted;
            Quests.QuestCompleted += HandleQuestCompleted;
            GameObject messengerObject = GameObject.Find("GameMessenger");
            if (messengerObject != null)
            {
                messenger = messengerObject.GetComponent<GameMessenger>();
            }
        }
    }

    private void HandleQuestCompleted(object sender, QuestCompletedEventArgs e)
    {
        // IsSubclassOf excludes Challenge itself, so only derived quest types award points, and
        // they go straight into score without the combo multiplier.
        if (e.quest.GetType().IsSubclassOf(typeof(Challenge)))
        {
            Challenge challenge = e.quest as Challenge;
            score += challenge.Points;
            SoundManager.Instance.PlayGlobalSound((int)ScoringSound.ChallengeCompleted, 25);
        }
    }

    private void HandleHeadDragonKilled(object sender, DragonKilledEventArgs e)
    {
        AchievementManager.CheckForNewAchievement(Achievements.Survive10);
        // Events flagged wasAdded skip scoring entirely but still reach Quests.Update below with
        // addedElement set.
        if (!e.wasAdded)
        {
            lastScore = 0;
            // Counts as a combo hit before points are summed, so a level-up caused by this kill
            // already multiplies this kill's points.
            ComboPoints++;
            if (e.dragon != null)
            {
                // The first counted kill of the round ends invincibility; tutorial kills neither
                // end it nor count.
                if (numDragonsKilled == 0 && !Tutorial.Instance.Active)
                {
                    Upgrades.isInvincible = false;
                }
                if (!Tutorial.Instance.Active)
                {
                    numDragonsKilled++;
                }
                lastScore += DragonScore;
                DragonDefenderGameData.Instance.dragonsKilled++;
                AchievementManager.CheckForNewAchievement(Achievements.Kill500);

                // sharpshooter
                if (dragonsInARow == 0)
                {
                    // The first kill of a streak starts the timer, and the streak must reach
                    // sharpshooterNum before extremeHunterTime elapses and the handler zeroes it;
                    // the timer is created once and reused.
                    if (sharpshooterTimer == null)
                    {
                        sharpshooterTimer = Timer.Create("ExtremeHunterTimer");
                        sharpshooterTimer.Interval = Preferences.Prefs.extremeHunterTime;
                        sharpshooterTimer.Elapsed += (a, b) => {
                            sharpshooterTimer.Stop();
                            dragonsInARow = 0;
                        };
                    }
                    sharpshooterTimer.Run();
                }
                dragonsInARow++;
                // With sharpshooterNum 3, the third kill inside the window adds the bonus;
                // FireElapsedEvent then runs the elapsed handler at once, so the next kill starts
                // a fresh streak.
                if (dragonsInARow >= Preferences.Prefs.sharpshooterNum)
                {
                    lastScore += Preferences.Prefs.sharpshooterPoints;
                    messenger.DisplayMessage(e.dragon.transform.position, "Sharpshooter", Preferences.Prefs.killMessageDuration, false);
                    sharpshooterTimer.FireElapsedEvent();
                    DragonDefenderGameData.Instance.usedSpecialSkills[(int)SpecialKill.SharpShooter] = true;
                    SoundManager.Instance.PlayRandomGlobalSound((int)ScoringSound.Multikill, 3, 30);
                }          
                // collector
                if (e.dragon.values.element == lastElement || colorsInARow == 0)
                {
                    // A streak of 0 accepts any element, so the first kill always starts a run.
                    if (colorsInARow == 0)
                    {
                        if (collectorTimer == null)
                        {
                            collectorTimer = Timer.Create("MultikillTimer");
                            collectorTimer.Elapsed += (a, b) => {
                                colorsInARow = 0;
                                collectorTimer.Stop();
                            };
                            collectorTimer.Interval = Preferences.Prefs.collectorTime;
                        }
                        collectorTimer.Run();
                    }
                    colorsInARow++;
                    // With collectorNum 3, three kills of one element within collectorTime add the
                    // bonus and reset the run through the elapsed handler.
                    if (colorsInARow >= Preferences.Prefs.collectorNum)
                    {
                        lastScore += Preferences.Prefs.collectorPoints; 
                        messenger.DisplayMessage(e.dragon.transform.position, "Collector", Preferences.Prefs.killMessageDuration, false);
                        collectorTimer.FireElapsedEvent();
                        DragonDefenderGameData.Instance.usedSpecialSkills[(int)SpecialKill.Collector] = true;
                        SoundManager.Instance.PlayRandomGlobalSound((int)ScoringSound.Multikill, 3, 30);
                    }
                }
                else
                {
                    // A different element ends the run without counting this kill; because
                    // lastElement is updated below, the next kill of that element starts a new
                    // run.
                    collectorTimer.Stop();
                    colorsInARow = 0;
                }
                lastElement = e.dragon.values.element;

                // multikill
                if (!lastElements.Contains(e.dragon.values.element))
                {
                    // Each distinct element is added once; the third distinct one in a row pays
                    // the bonus and empties the list.
                    lastElements.Add(e.dragon.values.element);
                    if (lastElements.Count == 3)
                    {
                        lastScore += Preferences.Prefs.multikillPoints;
                        messenger.DisplayMessage(e.dragon.transform.position, "Multikill", Preferences.Prefs.killMessageDuration, false);
                        lastElements.Clear();
                        DragonDefenderGameData.Instance.usedSpecialSkills[(int)SpecialKill.MultiKill] = true;
                        SoundManager.Instance.PlayRandomGlobalSound((int)ScoringSound.Multikill, 3, 30);
                    }
                }
                else
                {
                    // A repeated element empties the list and is not re-added, so kills A, B, A
                    // leave it empty and the next kill starts over.
                    lastElements.Clear();
                }
                AchievementManager.CheckForNewAchievement(Achievements.AllSpecialKills);
            }
            else if (e.egg != null)
            {
                // Eggs follow the same streak pattern, using eradicatorTime and eradicatorNum.
                lastScore += EggScore;
                // eradicator
                if (eggsInARow == 0)
                {
                    if (eradicatorTimer == null)
                    {
                        eradicatorTimer = Timer.Create("EradicatorTimer");
                        eradicatorTimer.Interval = Preferences.Prefs.eradicatorTime;
                        eradicatorTimer.Elapsed += (a, b) => {
                            eggsInARow = 0;
                            eradicatorTimer.Stop();
                        };
                    }
                    eradicatorTimer.Run();
                }
                eggsInARow++;
                if (eggsInARow >= Preferences.Prefs.eradicatorNum)
                {
                    lastScore += Preferences.Prefs.eradicatorPoints;
                    messenger.DisplayMessage(e.egg.transform.position, "Eradicator", Preferences.Prefs.killMessageDuration, false);
                    eradicatorTimer.FireElapsedEvent();
                    DragonDefenderGameData.Instance.usedSpecialSkills[(int)SpecialKill.Eradicator] = true;
                    SoundManager.Instance.PlayRandomGlobalSound((int)ScoringSound.Multikill, 3, 30);
                }
            }
            // mother killed
            else if (e.part != null)
            {
                // bosshunter
                if (mothersInARow == 0)
                {
                    // Each part kill, not only a full mother kill, counts toward the bosshunter
                    // streak.
                    if (bosshunterTimer == null)
                    {
                        bosshunterTimer = Timer.Create("BosshunterTimer");
                        bosshunterTimer.Interval = Preferences.Prefs.bosshunterTime;
                        bosshunterTimer.Elapsed += (a, b) => {
                            mothersInARow = 0;
                            bosshunterTimer.Stop();
                        };
                    }
                    bosshunterTimer.Run();
                }
                mothersInARow++;
                if (mothersInARow >= Preferences.Prefs.bosshunterNum)
                {
                    lastScore += Preferences.Prefs.bosshunterPoints;
                    messenger.DisplayMessage(e.part.transform.position, "Bosshunter", Preferences.Prefs.killMessageDuration, false);
                    bosshunterTimer.FireElapsedEvent();
                    DragonDefenderGameData.Instance.usedSpecialSkills[(int)SpecialKill.BossHunter] = true;
                    SoundManager.Instance.PlayRandomGlobalSound((int)ScoringSound.Multikill, 3, 30);
                }    
                
                // One remaining part means this hit kills the mother, and the kill score scales
                // with head level, for example level 2 doubles it; otherwise only the part score
                // is added.
                if (e.part.head.parts.Count == 1)
                {
                    lastScore += MotherKillScore * e.part.head.level;
                    mothersKilled++;
                    AchievementManager.CheckForNewAchievement(Achievements.Frag3in1);
                    // Killing a level-1 mother outside the tutorial also ends invincibility.
                    if (e.part.head.level == 1 && !Tutorial.Instance.Active)
                    {
                        Upgrades.isInvincible = false;
                    }
                }
                else
                {
                    lastScore += MotherPartScore;
                }
            }

            // The combo level multiplies base points and bonuses together: a dragon worth 100 plus
            // a 50-point bonus at combo 3 adds 450.
            lastScore *= comboLevel;
            score += lastScore;
        }

        // Runs for both added and scored events; sender is passed as the head only when it is a
        // DragonHead.
        Quests.Update(new QuestUpdateInfo(this, e.dragon, e.part, sender as DragonHead, e.shot, e.egg) { addedElement = e.wasAdded });
        OnScoreChanged();
    }

    public void Reset()
    {
        score = 0;
        // Restarts the level clock and reopens the level by clearing endTime.
        startTime = Time.time;
        endTime = -1.0f;
        numDragonsKilled = 0;
        comboLevel = 1;
        comboPoints = 0;
        // Restores the threshold defaults, overriding any value set on the public field.
        comboPointsForFirstLevel = 3;
        comboPointsPerLevel = 2;
        // Streak counters are zeroed here; a running streak timer is left as is and zeroes its
        // counter again when it elapses.
        dragonsInARow = 0;
        colorsInARow = 0;
        mothersInARow = 0;
        eggsInARow = 0;
        lastScore = 0;
        lastElement = Element.Standard;
        lastElements.Clear();
        OnScoreChanged();
        mothersKilled = 0;
        // The frag timer is created once and recurs, clearing mothersKilled every 60 seconds.
        if (fragTimer == null)
        {
            fragTimer = Timer.Create("FragTimer");
            fragTimer.Interval = 60.0f;
            fragTimer.IsRecurring = true;
            fragTimer.Elapsed += (a, b) => {
                mothersKilled = 0;
            };
            fragTimer.Run();
        }
    }

    public void StopTime()
    {
        // Stores the elapsed duration; a second call keeps it, since TimeInLevel then returns
        // endTime.
        endTime = TimeInLevel;
    }

}
