/*
 * Runs the player character: score, lives, hits from shots and dragon parts, skin swaps and the
 * end of a round. The Lifes setter clamps the count, shows one baby per life and calls GameOver at
 * zero. OnTriggerEnter takes a life and starts a timed invincibility window. GameOver calls
 * CleanUp, records play time, shows a message and schedules SwitchToMenu. Static dictionaries of
 * atlas UV rects are built from a CSV text asset in ParseGuardUvs and are read by the face code
 * and by Shot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Guard : MonoBehaviour
{
	public ParticleEmitter hitParticles;
	public GameObject[]    babies;
	public DragonHead      dragonHead;
	public AltShield       shield;
	public Animation       animator;
	public ParticleSystem  clearScreenEffect;
	public GameObject      invincibleEffect;
	public ParticleSystem  motherEatEffect;

	[HideInInspector]
	public SceneManager    sceneManager;
	
	/// <summary>
	/// Raised by the Score setter, with null event args.
	/// </summary>
	public event EventHandler ScoreChanged;
	
	public AudioClip       soundLost;
	public AudioClip       soundHit;

	

	private void OnScoreChanged()
	{
		if (ScoreChanged != null)
		{
			ScoreChanged(this, null);
		}
	}
	
	
	private XSprite torso;
	public XSprite Torso
	{
		get
		{
			// The part is looked up by hierarchy path once and then cached; InitSkinnableParts
			// overwrites the cache when it swaps the part.
			if (torso == null)
			{
				torso = animator.transform.Find("Torsos/Torso_Viking").GetComponent<XSprite>();
			}
			
			return torso;
		}
	}
	
	private XSprite head;
	public XSprite Head
	{
		get
		{
			if (head == null)
			{
				head = animator.transform.Find("Torsos/Heads/Viking").GetComponent<XSprite>();
			}

			return head;
		}
	}
	
	private XSprite face;
	public XSprite Face
	{
		get
		{
			if (face == null)
			{
				// The face is taken as the first child of the current head.
				face = Head.transform.GetChild(0).GetComponent<XSprite>();
			}
			
			return face;
		}
	}

	private XSprite hammer;
	public XSprite Hammer
	{
		get
		{
			if (hammer == null)
			{
				hammer = animator.transform.Find("Torsos/Frontarms/HammerHeads/Hammer_Viking").GetComponent<XSprite>();
			}
			
			return hammer;
		}
	}

	private int score = 0;
	public int Score
	{
		get
		{
			return score;
		}
		set
		{
			score = value;
			OnScoreChanged();
		}
	}
	
	[SerializeField]
	private int lifes;
	public int Lifes
	{
		get
		{
			return lifes;
		}
		set
		{
			// In god mode, decreases are dropped and increases still go through.
			if (Preferences.Prefs.isGodMode && value < lifes)
			{
				return;
			}
			
			// Losing a life sets combo points to -1; this compares against the old value before
			// clamping.
			if (lifes > value)
			{
				Scoring.Instance.ComboPoints = -1;
			}

			lifes = value;
			// A request of 7 lives with 5 sheep slots stores 5.
			lifes = Mathf.Clamp(lifes, 0, Upgrades.NumSheepSlots);
			
			for (int i = 0; i < babies.Length; i++)
			{
				// Active babies at or above the new count die with their animation when the score
				// is above zero; otherwise they are simply hidden. Going from 2 lives to 1 makes
				// babies[1] die.
				if (i >= lifes && babies[i].active)
				{
					if (Scoring.Instance.score > 0)
					{
						babies[i].GetComponent<DragonBaby>().Die();
						Debug.Log("time in level " + Scoring.Instance.TimeInLevel);
					}
					else
					{
						babies[i].SetActiveRecursively(false);
					}
				}
				else
				{
					// Babies below the count are shown and moved back to their parent's origin.
					babies[i].SetActiveRecursively(i < lifes);
					babies[i].transform.localPosition = Vector3.zero;
				}
			}
			
			// A setter call that leaves no lives ends the game; GameOver runs once per round.
			if (lifes < 1)
			{
				GameOver();
			}
		}
	}

	/// <summary>
	/// Indexed by character, then body part, then phase.
	/// </summary>
	static Dictionary<GuardType, Dictionary<BodyType, Dictionary<GuardPhase, Rect>>> guardUvs;
	static Dictionary<Element, Rect> hammerUvs;
	static Dictionary<GuardUvType, Rect> shieldUvs;
	static Dictionary<Element, Rect> boltUvs;

	/// <summary>
	/// Builds the tables on first use; a missing key throws KeyNotFoundException.
	/// </summary>
	public static Rect GetCharUvs(GuardType type, BodyType bodyType, GuardPhase phase)
	{
		if (guardUvs == null)
		{
			ParseGuardUvs();
		}
		
		return guardUvs[type][bodyType][phase];
	}
	
	public static Rect GetUvs(GuardUvType type, Element element)
	{
		// hammerUvs stands in for all four tables, since ParseGuardUvs builds them together.
		if (hammerUvs == null)
		{
			ParseGuardUvs();
		}
		
		if (type == GuardUvType.Hammer)
		{
			return hammerUvs[element];
		}

		if (type == GuardUvType.Bolt)
		{
			return boltUvs[element];
		}

		// Any type other than Hammer or Bolt is looked up in shieldUvs.
		return shieldUvs[type];
	}
	
	/// <summary>
	/// Rebuilds all four tables from scratch on each call. Dictionary.Add throws on a duplicate
	/// key, so a repeated CSV row raises an ArgumentException.
	/// </summary>
	static void ParseGuardUvs()
	{
		guardUvs = new Dictionary<GuardType, Dictionary<BodyType, Dictionary<GuardPhase, Rect>>>();
		hammerUvs = new Dictionary<Element, Rect>();
		shieldUvs = new Dictionary<GuardUvType, Rect>();
		boltUvs = new Dictionary<Element, Rect>();

		CsvReader<GuardUvRow> csvReader = new CsvReader<GuardUvRow>(Resources.Load("TextAssets/Character_Atlas") as TextAsset, ",");
		
		foreach (GuardUvRow row in csvReader.Table)
		{
			// Rows typed Char hold the per-character body-part UVs rather than going to
			// shieldUvs.
			if (row.type == GuardUvType.Char)
			{
				if (!guardUvs.ContainsKey(row.character))
				{
					guardUvs.Add(row.character, new Dictionary<BodyType, Dictionary<GuardPhase, Rect>>());
				}

				if (!guardUvs[row.character].ContainsKey(row.bodypart))
				{
					guardUvs[row.character].Add(row.bodypart, new Dictionary<GuardPhase, Rect>());
				}

				Rect uvs = new Rect(row.x, row.y, row.w, row.h);
				guardUvs[row.character][row.bodypart].Add(row.phase, uvs);
			}
			else if (row.type == GuardUvType.Hammer)
			{
				hammerUvs.Add(row.element, row.Uvs);
			}
			else if (row.type == GuardUvType.Bolt)
			{
				boltUvs.Add(row.element, row.Uvs);
			}
			else
			{
				shieldUvs.Add(row.type, row.Uvs);
			}
		}
	}
	
	
	void Start()
	{
		ParseGuardUvs();
		// SetFace reads guardUvs directly, so it depends on the parse on the line above.
		SetFace(GuardPhase.Standard);
	}
	
	public void Init()
	{
		GetComponent<ItemSlotsController>().Init();
		InitSkinnableParts();
	}

	private void InitSkinnableParts()
	{

		foreach (GameObject baby in babies)
		{
			// Each baby's skin comes from the Baby entry in ActiveSkins, converted with
			// ToBabySkin.
			baby.GetComponent<DragonBaby>().Init(DragonDefenderGameData.Instance.ActiveSkins[SkinnablePart.Baby].ToBabySkin());
		}
		
		//swap hammer
		string resourcePath = "Prefabs/Guard/HammerHeads/Hammer_" + DragonDefenderGameData.Instance.ActiveSkins[SkinnablePart.Hammer].ToString();
		Debug.Log(resourcePath);
		GameObject newHammerhead = Resources.Load(resourcePath) as GameObject;
		newHammerhead = (GameObject)GameObject.Instantiate(newHammerhead);
		
		// The prefab's own position and scale are read after instantiation and applied again as
		// local values under the old hammer's parent. The old name is copied so path lookups still
		// match.
		Vector3 position = newHammerhead.transform.position;
		Vector3 scale = newHammerhead.transform.localScale;
		
		newHammerhead.name = this.Hammer.name;
		newHammerhead.transform.parent = this.Hammer.transform.parent;
		newHammerhead.transform.localPosition = position;
		newHammerhead.transform.localScale = scale;
		
		//Destroy old hammer
		GameObject.Destroy(this.Hammer.gameObject);
		
		//Assign new hammer
		hammer = newHammerhead.GetComponent<XSprite>();
		
		//swap head
		resourcePath = "Prefabs/Guard/Heads/" + DragonDefenderGameData.Instance.ActiveSkins[SkinnablePart.Helmet].ToString();

		GameObject headInstance = Resources.Load(resourcePath) as GameObject;
		headInstance = (GameObject)GameObject.Instantiate(headInstance);
		
		position = headInstance.transform.position;
		scale = headInstance.transform.localScale;
		
		headInstance.name = this.Head.name;
		headInstance.transform.parent = this.Head.transform.parent;
		headInstance.transform.localPosition = position;
		// The new head also copies the old head's local rotation.
		headInstance.transform.localRotation = this.Head.transform.localRotation;
		headInstance.transform.localScale = scale;
		
		//Destroy old Head
		GameObject.Destroy(this.Head.gameObject);
		
		//Assign new head
		head = headInstance.GetComponent<XSprite>();
		
		//reassign face, child of head
		face = this.Head.transform.GetChild(0).GetComponent<XSprite>();
	}

	public void SetFace(GuardPhase phase)
	{
		GuardType skin = DragonDefenderGameData.Instance.ActiveSkins[SkinnablePart.Helmet];
		// Looks up the face rect for the current helmet skin and the given phase.
		Rect uvs = guardUvs[skin][BodyType.Face][phase];
		Face.SetUvCoordinates(uvs);
	}
	
	
	public void SetAnimation(float time)
	{
		// A negative input plays TorsoLeft at time+1 and moves the face to z -0.1; otherwise it
		// plays TorsoRight at 1-time with z 0.1. An input of -0.25 gives TorsoLeft at 0.75, and
		// 0.25 gives TorsoRight at 0.75.
		time += 1;
		
		if (time < 1)
		{
			animator.SetAnimationTime("TorsoLeft", time);
			Vector3 p = face.transform.localPosition;
			p.z = -0.1f;
			face.transform.localPosition = p;
		}
		else
		{
			time -= 1;
			time = 1f - time;
			animator.SetAnimationTime("TorsoRight", time);
			Vector3 p = face.transform.localPosition;
			p.z = 0.1f;
			face.transform.localPosition = p;
		}
	}

	
	public void StartSetFace(GuardPhase phase)
	{
		// The running routine is stopped first, so only the latest phase reverts to Standard after
		// 0.3 seconds.
		this.StopCoroutine("SetFaceRoutine");
		this.StartCoroutine("SetFaceRoutine", phase);
	}
	
	private IEnumerator SetFaceRoutine(GuardPhase phase)
	{
		SetFace(phase);
		
		yield return new WaitForSeconds(0.3f);
		
		SetFace(GuardPhase.Standard);
	}


	private Timer invincibleTimer;
	private void OnTriggerEnter(Collider other)
	{
		// Only shots that are not recoiling and use no gravity count as hits.
		if (other.CompareTag("Shot") && !other.GetComponent<Shot>().IsRecoil && !other.rigidbody.useGravity)
		{
			// Shots parked on the shield never hurt the guard.
			if (!shield.IsShotOnShield(other.GetComponent<Shot>()))
			{
				if (!Upgrades.isInvincible)
				{
					Lifes--;
					
					StartSetFace(GuardPhase.Block);
					SoundManager.Instance.PlayGlobalSound((int)ScoringSound.ComboDown, 30);
					SoundManager.Instance.Play(soundHit, 30);
					hitParticles.Emit();

					// The timer is created once and reused. Its Elapsed handler stops it and ends
					// invincibility after timeInvincibleAfterHit.
					Upgrades.isInvincible = true;
					if (invincibleTimer == null)
					{
						invincibleTimer = Timer.Create("InvincibleTimer");
						invincibleTimer.Elapsed += delegate(object sender, EventArgs e) {
							invincibleTimer.Stop();
							Upgrades.isInvincible = false;
						};
					}
					invincibleTimer.Interval = Preferences.Prefs.timeInvincibleAfterHit;
					invincibleTimer.Run();
				}
				
				// Setting this flag destroys the shot through Shot's setter, even while the guard
				// is invincible.
				other.GetComponent<Shot>().IsMarkedForDestruction = true;
			}
			else
			{
				Debug.LogWarning("This would have been an exception!");
			}
		}
		else
		{
			// Any other collider that carries a DragonPart ends the game at once.
			DragonPart part = other.GetComponent<DragonPart>();
			
			if (part != null)
			{
				motherEatEffect.Play();
				GameOver();
			}
		}
	}
	
	
	public void CleanUp()
	{
		// Closes every Timer, destroys shots, eggs and messages, clears item slots and the shield,
		// and resets the upgrade flags; the guard is left invincible at the end.
		Timer[] timers = FindObjectsOfType(typeof(Timer)) as Timer[];
		foreach (Timer timer in timers)
		{
			timer.Close(false);
		}
		
		Shot[] shots = FindObjectsOfType(typeof(Shot)) as Shot[];
		foreach (Shot shot in shots)
		{
			shot.IsMarkedForDestruction = true;
		}
		
		DragonEgg[] eggs = FindObjectsOfType(typeof(DragonEgg)) as DragonEgg[];
		foreach (DragonEgg egg in eggs)
		{
			Destroy(egg.gameObject);
		}
		
		GameMessage[] messages = FindObjectsOfType(typeof(GameMessage)) as GameMessage[];
		foreach (GameMessage message in messages)
		{
			Destroy(message.gameObject);
		}
		
		
		ItemSlotsController itemSlots = GetComponent<ItemSlotsController>();
		itemSlots.ClearSlots();
		
		shield.ClearShots();
		
		Upgrades.hasLasershot = false;
		
		if (dragonHead.DragonSharedMaterial != null)
		{
			dragonHead.DragonSharedMaterial.color = Color.white;
		}
		
		Upgrades.isMilfHunterActive = false;
		
		Upgrades.isInvincible = true;
	}
	
	private bool isGameOver = false;
	private GameMessage gameOverMessage;
	private void GameOver()
	{
		// The round's time stops here, so a second call before the next round does nothing.
		if (!Scoring.Instance.IsLevelRunning)
		{
			return;
		}
		
		CleanUp();
		
		dragonHead.Stop();
		
		Scoring.Instance.StopTime();
		// Time is added to the total before the longest-survival check, which uses the same
		// TimeInLevel.
		DragonDefenderGameData.Instance.timePlayed += Scoring.Instance.TimeInLevel;
		
		if (Scoring.Instance.TimeInLevel > DragonDefenderGameData.Instance.longestSurvival)
		{
			DragonDefenderGameData.Instance.longestSurvival = Scoring.Instance.TimeInLevel;
		}
		
		Google.analytics.logEvent("/PlayerDeath", "Player", "Death", "Score", this.score);
		
		SoundManager.Instance.Play(soundLost, 20);
		
		animator.Play("CharDie");
		
		GameMessenger messenger = FindObjectOfType(typeof(GameMessenger)) as GameMessenger;
		this.gameOverMessage = messenger.DisplayMessage(new Vector2(0.5f, 0.5f), "Game Over", 10000f, true);

		isGameOver = true;
		// SwitchToMenu runs after 3 seconds, or sooner on Fire1 through Update; the isGameOver
		// flag makes a second call do nothing.
		this.Invoke("SwitchToMenu", 3f);

		Quests.Reset();
	}
	
	private void SwitchToMenu()
	{
		if (isGameOver)
		{
			GameObject.Destroy(this.gameOverMessage.gameObject);
			sceneManager.FadeOutGame();
			
			isGameOver = false;
		}
	}
	
	
	void Update()
	{
		if (isGameOver && Input.GetButtonDown("Fire1"))
		{
			SwitchToMenu();
		}
		
		// The effect is switched only when its state differs from the flag.
		if (invincibleEffect.active != Upgrades.isInvincible)
		{
			invincibleEffect.SetActiveRecursively(Upgrades.isInvincible);
		}
	}
	
	private void UpdateUVs()
	{
		// Always uses the Viking standard face, whatever skin is active.
		Face.SetUvCoordinates(Guard.GetCharUvs(GuardType.Viking, BodyType.Face, GuardPhase.Standard));
	}
}

/// <summary>
/// Holds one row of the Character_Atlas CSV, as read by CsvReader.
/// </summary>
public class GuardUvRow
{
	public GuardUvType  type;
	public Element      element;
	public BodyType     bodypart;
	public GuardPhase   phase;
	public GuardType    character;
	public float        x;
	public float        y;
	public float        w;
	public float        h;
	
	public Rect         Uvs
	{
		get
		{
			return new Rect(x, y, w, h);
		}
	}
}
