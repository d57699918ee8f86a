/*
 * Drives the mother boss: a chain of DragonPart segments, with parts[0] as the head and the last
 * entry as the tail, that follows a spline path from PathFactory while each segment chases the one
 * ahead. Hits reach OnTriggerEnter, either directly or forwarded by a part. A shot matching the
 * head's element removes the segment behind the head, and any other shot grows the body and spawns
 * an egg. When only the head is left, SpawnNextLevel clears the body, may drop an item, may raise
 * the level, shortens sinkTime and calls Init again. The class also tracks active dragons and
 * eggs, keeps eggs coming for elements that are under-represented, and paces dragon shots through
 * currentShotInterval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameObjectPool;


public class DragonHead : MonoBehaviour
{
	public List<DragonPart> parts;
	
	/// <summary>
	/// Filled once by ParseUVs on the first GetBossAtlasUVs call and then shared by every part,
	/// keyed by version, then atlas type, then element, then state.
	/// </summary>
	public static Dictionary<UpdateVersion, Dictionary<BossAtlasType, Dictionary<Element, Dictionary<int, Rect>>>> bossAtlasUVs;
	
	public ParticleSystem killParticles;
	public GameObject[] dragonPartPrefabs;
	public GameObject[] dragonHeadPrefabs;
	public GameObject[] killParticlesPrefabs;
	public GameObject dragonEggPrefab;
	
	[NonSerialized]
	public DragonFactory dragonFactory;
	[NonSerialized]
	public PathFactory pathFactory;
	[NonSerialized]
	public ItemSlotsController itemSlotsController;
	[NonSerialized]
	public GameMessenger messenger;
	[NonSerialized]
	public Guard guard;
	
	public AudioClip soundHit, soundDie;
	
	public float speed = 2.0f;
	public float distance = 1.0f;
	public int level = 5;
	/// <summary>
	/// Number of mother kills needed before the level rises, once the score level is 2 or more;
	/// below that SpawnNextLevel uses 3 instead.
	/// </summary>
	public int motherRepeats = 2;
	public float dragonRespawnTime = 3.0f;
	/// <summary>
	/// Multiplies head speed during forward movement only; SlowMotion lowers it and its timer puts
	/// it back to 1.
	/// </summary>
	public float slowFactor = 1.0f;
	public bool noSpawning;
	
	public event EventHandler<DragonKilledEventArgs> DragonKilled;
	public event EventHandler MotherDamaged;
	
	[NonSerialized]
	public Path path;
	
	private Material dragonSharedMaterial;
	/// <summary>
	/// Passed to GetMotherPath as the time budget, so a smaller value gives a path with fewer
	/// zigzag rows. Each mother kill shrinks it by sinkTimePercentage.
	/// </summary>
	private float sinkTime = 90.0f;
	private float sinkTimePercentage = 0.8f;
	
	private float initialSpawnInterval = 1.0f;
	private float dragonShootInterval = 2.0f;
	private float shotVariance = 0.25f;
	private float dragonShootIntervalModifier = 0.1f;
	private float currentShotInterval;
	
	/// <summary>
	/// Waypoint in path.positions that the leading segment is currently moving towards.
	/// </summary>
	private int pathIndex;
	private List<Dragon> activeDragons = new List<Dragon>();
	private List<DragonEgg> eggs = new List<DragonEgg>();
	
	/// <summary>
	/// Several parts forward the same trigger, so this limits handling to one shot per frame.
	/// </summary>
	private int lastCollisionFrame = -1;
	
	private List<Timer> slowDownTimers = new List<Timer>();
	
	private Timer initQuestsTimer;

	/// <summary>
	/// -1 means normal forward movement; any other value is the waypoint the body backs up to, with
	/// the tail leading.
	/// </summary>
	private int resetIndex = -1;
	private int currentMotherRepeats = 0;
	
	private void OnDragonKilled(Dragon dragon, DragonPart part, Shot shot, DragonEgg egg, bool addedPart)
	{
		if(DragonKilled != null)
		{
			DragonKilledEventArgs e = new DragonKilledEventArgs(dragon, part, shot, egg);
			e.wasAdded = addedPart;
			DragonKilled(this, e);
		}
	}
	
	private void OnMotherDamaged()
	{
		if(MotherDamaged != null)
			MotherDamaged(this, null);
	}
	
	public float CurrentShotInterval
	{
		get
		{
			return currentShotInterval;
		}
	}
	
	/// <summary>
	/// Counts body parts per element, head included; an element with no parts gets no key.
	/// </summary>
	public Dictionary<Element, int> PossibleElements
	{
		get
		{
			Dictionary<Element, int> possibleElements = new Dictionary<Element, int>();
			foreach(DragonPart dragonPart in parts)
			{
				if(!possibleElements.ContainsKey(dragonPart.element))
				{
					possibleElements.Add(dragonPart.element, 0);
				}
				possibleElements[dragonPart.element]++;
			}
			return possibleElements;
		}
	}
	
	public int Length
	{
		get
		{
			return parts.Count;
		}
	}
	
	/// <summary>
	/// Loaded lazily from the first dragon prefab's head sprite, so dragonFactory must already be
	/// set.
	/// </summary>
	public Material DragonSharedMaterial
	{
		get
		{
			if(dragonSharedMaterial == null)
			{
				dragonSharedMaterial = dragonFactory.dragonPrefabs[0].GetComponent<Dragon>().head.GetComponent<XSprite>().materials[0];
			}
			return dragonSharedMaterial;
		}
	}
	
	private DDPreferences Prefs
	{
		get { return Preferences.Instance.preferences; }
	}
	
	/// <summary>
	/// Starts from the preference interval, shrinks it by the modifier fraction once for each
	/// active dragon beyond the first, then grows it once for each level above motherLevelLimit.
	/// Example: 2.0 with modifier 0.1 and three dragons gives 2.0, 1.8, 1.62; one level over the
	/// limit then gives 1.782.
	/// </summary>
	private void CalculateShotInterval()
	{
		dragonShootInterval = Preferences.Prefs.shotInterval;
		dragonShootIntervalModifier = Preferences.Prefs.shotIntervalIncrement;

		currentShotInterval = dragonShootInterval;
		for (int i = 1; i < activeDragons.Count; i++)
		{
			currentShotInterval -= currentShotInterval * dragonShootIntervalModifier;
		}
		int levelForModification = level - Preferences.Prefs.motherLevelLimit;
		if (levelForModification > 0)
		{
			for (int i = 0; i < levelForModification; i++)
			{
				currentShotInterval += currentShotInterval * dragonShootIntervalModifier;
			}
		}
	}
	
	/// <summary>
	/// Restores the starting level and sink time but leaves the body alone; Init rebuilds the body.
	/// </summary>
	public void Reset()
	{
		currentMotherRepeats = 0;
		level = Preferences.Prefs.initialLevel[0];
		sinkTime = Preferences.Prefs.initialSinkTime;
		eggs.Clear();
	}
	
	/// <summary>
	/// Destroys every Dragon and Shot found in the scene, not only the tracked ones, and returns
	/// parts to the pool. Eggs are left in place.
	/// </summary>
	public void CleanUp()
	{
		Debug.Log(String.Format("DragonHead CleanUp timestamp: {0}", Time.timeScale));
		Dragon[] dragons = FindObjectsOfType(typeof(Dragon)) as Dragon[];
		foreach(Dragon dragon in dragons)
		{
			Destroy(dragon.gameObject);
		}
		
		foreach(DragonPart part in parts)
		{
			part.gameObject.Release();
		}
		
		activeDragons.Clear();
		parts.Clear();
		
		Shot[] shots = FindObjectsOfType(typeof(Shot)) as Shot[];
		foreach(Shot shot in shots)
		{
			Destroy(shot.gameObject);
		}
	}
	
	public void AddActiveDragon(Dragon dragon)
	{
		activeDragons.Add(dragon);
		
		CalculateShotInterval();
	}
	
	/// <summary>
	/// Only an egg that was shot raises DragonKilled; any other removal is silent.
	/// </summary>
	public void RemoveEgg(DragonEgg egg, bool wasShot)
	{
		eggs.Remove(egg);
		
		if(wasShot)
			OnDragonKilled(null, null, null, egg, false);
	}
	
	/// <summary>
	/// Standard counts dragons of every element.
	/// </summary>
	public int GetNumActiveDragons(Element e)
	{
		if(e == Element.Standard)
		{
			return activeDragons.Count;
		}
		
		int count = 0;
		foreach(Dragon dragon in activeDragons)
		{
			if (dragon.values.element == e)
			{
				count++;
			}
		}
		return count;
	}
	
	public int GetNumEggs(Element e)
	{
		if(e == Element.Standard)
		{
			return eggs.Count;
		}
		
		int count = 0;
		foreach(DragonEgg egg in eggs)
		{
			if (egg.element == e)
			{
				count++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Unlike the two counters above, Standard gets no wildcard here, and the head is counted too.
	/// </summary>
	public int GetNumPartsOfElement(Element e)
	{
		int count = 0;
		foreach(DragonPart part in parts)
		{
			if (part.element == e)
			{
				count++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Rebuilds the body from the current level and sinkTime. Coroutines from the previous body are
	/// stopped before new ones start, so the shoot and spawn loops never run twice.
	/// </summary>
	public void Init()
	{
		sinkTimePercentage = Preferences.Prefs.sinkTimePercentage;
		dragonShootIntervalModifier = Prefs.shotIntervalIncrement;
		
		Quests.Update(new QuestUpdateInfo(null, null, null, this, null, null));
		StopAllCoroutines();
		
		//Clean inactive eggs
		for(int i = 0; i < eggs.Count; i++)
		{
			// SpawnEgg hides an egg while its SpawnEggRoutine waits. With that routine just
			// stopped, any still-inactive egg is destroyed, and i-- keeps the index on the entry
			// that shifts into slot i.
			if(!eggs[i].gameObject.active)
			{
				Destroy(eggs[i].gameObject);
				eggs.RemoveAt(i--);
			}
		}
		
		slowDownTimers.Clear();
		
		pathIndex = 0;
		path = pathFactory.GetMotherPath(speed, sinkTime);
		// The body length grows with the level but is capped at motherLevelLimit; the loop builds
		// tailIndex+1 parts, with index 0 as the head.
		int tailIndex = Mathf.Min(level, Preferences.Prefs.motherLevelLimit);
		// Built from tail to head, each part inserted at 0, so the head ends in parts[0] and the
		// tail in parts[tailIndex]. With tailIndex 5 the body has six parts.
		for (int i = tailIndex; i >= 0; i--)
		{
			int state = 0;
			Element e = (Element)UnityEngine.Random.Range(0, 3);
			GameObject partObject = null;
			if (i == 0)
			{
				// Head prefabs are picked by element, body prefabs by state.
				partObject = dragonHeadPrefabs[(int)e].InstantiateFromPool();
			}
			else
			{
				if (i == tailIndex)
				{
					// The tail always uses state 3 and middle parts use 0 to 2, so
					// dragonPartPrefabs needs at least four entries.
					state = 3;
				}
				else
				{
					state = UnityEngine.Random.Range(0, 3);
				}
				partObject = dragonPartPrefabs[state].InstantiateFromPool();
			}
			DragonPart part = partObject.GetComponentInChildren<DragonPart>();
			part.element =  e;
			part.state = state;
			part.transform.position = path.positions[0];
			part.head = this;
			part.transform.parent = transform;
			part.dragonFactory = dragonFactory;
			part.UpdateUVs();
			parts.Insert(0, part);
		}
		// The tail takes the head's element, overriding its own random pick.
		parts[tailIndex].element = parts[0].element;
		parts[tailIndex].UpdateUVs();
		
		// The loop gave the head state 0; this sets its state and UVs through HeadState.
		OpenMouth(HeadState.Closed);
		
		parts[0].transform.position = path.positions[0];
		
		if (!noSpawning)
		{
			// InitialSpawnRoutine tries one egg per part.
			StartCoroutine(InitialSpawnRoutine());
		}
		
		StartCoroutine(DragonShootRoutine());
		
		// The timer is created once and reused across Inits; a challenge starts after eight
		// seconds only when none is running.
		if(initQuestsTimer == null)
		{
			initQuestsTimer = Timer.Create("InitQuestsTimer");
			initQuestsTimer.Elapsed += delegate(object a, EventArgs b) { Quests.NewChallenge(); };
		}
		if(Quests.Challenge == null)
		{
			initQuestsTimer.Interval = 8.0f;
			initQuestsTimer.Run();
		}
	}
	
	/// <summary>
	/// Each dragon death schedules a new egg after a random delay between eggSpawnTime.x and
	/// eggSpawnTime.y.
	/// </summary>
	public void RemoveActiveDragon(Dragon dragon, Shot shot)
	{
		activeDragons.Remove(dragon);
		SpawnEgg(UnityEngine.Random.Range(Preferences.Prefs.eggSpawnTime.x, Preferences.Prefs.eggSpawnTime.y));
		CalculateShotInterval();
		OnDragonKilled(dragon, null, shot, null, false);
	}
	
	/// <summary>
	/// Unlike CleanUp, this releases the tracked dragons to the pool, destroys eggs and ends slow
	/// motion.
	/// </summary>
	public void Stop()
	{
		Debug.Log(String.Format("DragonHead Stop timestamp: {0}", Time.timeScale));
		StopAllCoroutines();
		slowFactor = 1.0f;
		foreach(DragonPart part in parts)
		{
			part.Destroy();
		}
		parts.Clear();
		foreach(Dragon dragon in activeDragons)
		{
			dragon.gameObject.Release();
		}
		activeDragons.Clear();
		Shot[] shots = FindObjectsOfType(typeof(Shot)) as Shot[];
		foreach(Shot shot in shots)
		{
			Destroy(shot.gameObject);
		}
		foreach(DragonEgg egg in eggs)
		{
			Destroy(egg.gameObject);
		}
		eggs.Clear();
	}
	
	public void OpenMouth(HeadState state)
	{
		parts[0].state = (int)state;
		parts[0].UpdateUVs();
	}
	
	void Start()
	{
		dragonFactory = (DragonFactory)FindObjectOfType(typeof(DragonFactory));
		pathFactory = dragonFactory.GetComponent<PathFactory>();
		itemSlotsController = (ItemSlotsController)FindObjectOfType(typeof(ItemSlotsController));
		messenger = GameObject.Find("GameMessenger").GetComponent<GameMessenger>();
		guard = (Guard)FindObjectOfType(typeof(Guard));
	}
	
	/// <summary>
	/// In forward mode parts[0] leads and each later part is moved so that its dock meets the
	/// position of the part before it. During a reset the tail leads backwards and each earlier
	/// part is moved onto the dock of the part after it. The z offset grows with the index, so the
	/// segments layer in depth.
	/// </summary>
	void Update()
	{
		if(parts.Count < 1)
			return;
		
		int headIndex = resetIndex == -1 ? 0 : parts.Count - 1;
		int dir = resetIndex == -1 ? 1 : -1;
		
		Vector3 burningPos = parts[headIndex].transform.position + parts[headIndex].transform.forward * 10.0f;
		burningPos = burningPos + UnityEngine.Random.insideUnitSphere;
		burningPos.z = transform.position.z;
		
		Vector3 headDirection = (path.positions[pathIndex] - parts[headIndex].transform.position).normalized * speed;
		
		// Backing up runs at triple speed and ignores slow motion.
		if(resetIndex != -1)
			headDirection *= 3.0f;
		else
			headDirection *= slowFactor;
			
		headDirection *= Time.deltaTime;
		
		//Move the head
		Vector3 newPosition = parts[headIndex].transform.position + headDirection;
		parts[headIndex].transform.position = newPosition;
		
		//Calculate preferred direction
		Vector3 preferredDir = -Mathf.Sign(headDirection.x) * Vector3.forward;
		//Invert if head is on the right!
		if(resetIndex != -1)
			preferredDir = -preferredDir;
		
		if(resetIndex != -1)
			headDirection = -headDirection;
		
		// When paused, headDirection is zero, which would give LookRotation a zero up vector.
		if(Time.deltaTime > 0)
			parts[headIndex].transform.rotation = Quaternion.LookRotation(preferredDir, Vector3.Cross(headDirection, preferredDir));
		
		int stop = resetIndex == -1 ? parts.Count : -1;
		int i = headIndex + dir;
		while(i != stop)
		{	
			if(resetIndex == -1)
				headDirection = parts[i-dir].transform.position + Vector3.forward * SuperMan.Instance.depthSteps * i * 2.0f - parts[i].dock.position;
			else
				headDirection = parts[i-dir].dock.position + Vector3.forward * SuperMan.Instance.depthSteps * i * 2.0f - parts[i].transform.position;
			
			preferredDir = -Mathf.Sign(headDirection.x) * Vector3.forward;
			//Invert if head is on the right!
			if(resetIndex != -1)
				preferredDir = -preferredDir;
			
			parts[i].transform.Translate(headDirection, Space.World);
			
			if(resetIndex != -1)
				headDirection = -headDirection;
				
			// Each segment moves 10% per frame towards its neighbour's rotation, so turns ripple
			// down the body.
			parts[i].transform.rotation = Quaternion.Lerp(parts[i].transform.rotation, parts[i - dir].transform.rotation, 0.1f);
			
			i += dir;
		}
		
		// In forward mode waypoints wrap around the path. When backing up, the index steps down
		// until it reaches resetIndex or 0, and forward movement then resumes.
		if(Vector3.Distance(parts[headIndex].transform.position, path.positions[pathIndex]) < 1.0f)
		{
			if(resetIndex == -1)
			{
				pathIndex = (pathIndex + 1) % path.positions.Count;
			}
			else
			{
				if(pathIndex == resetIndex)
				{
					resetIndex = -1;
				}
				else
				{
					pathIndex--;
					if(pathIndex < 0)
					{
						resetIndex = -1;
						pathIndex = 0;
					}
				}
			}
		}
	}

	private void OnTriggerEnter(Collider c)
	{
		if(lastCollisionFrame == Time.frameCount)
			return;
		
		Shot s = c.GetComponent<Shot>();
		if(s != null)
		{
			if(s.Element == parts[0].element)
			{
				// Removes the segment right behind the head.
				int index = parts.Count > 1 ? 1 : 0;
				CalculateShotInterval();
				parts[index].gameObject.Release();
				DragonPart hit = parts[index];
				Vector3 lastPosition = hit.transform.position;
				parts.RemoveAt(index);
				 
				OnDragonKilled(null, hit, s, null, false);
			
				// Only the head is left, so the mother is beaten.
				if(parts.Count == 1)
				{
					SoundManager.Instance.Play(soundDie, 25);
					SpawnNextLevel(lastPosition);
					
					if(Tutorial.Instance.Active)
						Tutorial.Instance.ShowStep(5);
						
				}
				else
				{
					SoundManager.Instance.Play(soundHit, 25);
					// The head takes the removed part's element, so the next matching shot must
					// use that element. Example: with a fire head and a water segment behind it, a
					// fire shot removes the water segment and the head becomes water. The tail
					// follows the head.
					parts[0].element = hit.element;
					parts[0].UpdateUVs();
					
					DragonPart last = parts[parts.Count - 1];
					last.ChangeElement(parts[0].element);
					last.UpdateUVs();
					StartCoroutine(ShockedRoutine());
				}
			}
			else
			{
				// A mismatched shot adds a segment of the shot's element with a random state from
				// 0 to 2. It goes before the tail, so the tail stays last, or is appended when
				// only the head exists. It also spawns an egg after one second and costs a combo
				// point.
				int rnd = UnityEngine.Random.Range(0, 3);
				DragonPart newPart = dragonPartPrefabs[rnd].InstantiateFromPool().GetComponent<DragonPart>();
				newPart.element = s.Element;
				newPart.UpdateUVs();
				newPart.transform.parent = transform;
				newPart.dragonFactory = dragonFactory;
				newPart.head = this;
				
				int lastIndex = parts.Count - 1;
				newPart.transform.position = parts[lastIndex].transform.position;
				if(parts.Count == 1)
					parts.Add(newPart);
				else
					parts.Insert(lastIndex, newPart);
				
				SpawnEgg(1.0f);
				
				Scoring.Instance.ComboPoints--;
				
				OnDragonKilled(null, null, s, null, true);
			}
			
			lastCollisionFrame = Time.frameCount;
			Destroy(s.gameObject);
		}
	}
	
	private void OnApplicationQuit()
	{
		if(DragonSharedMaterial != null)
		{
			DragonSharedMaterial.color = new Color(1,1,1,1);
		}
	}
	
	private IEnumerator ShockedRoutine()
	{
		OpenMouth(HeadState.Shocked);
		yield return new WaitForSeconds(0.5f);
		OpenMouth(HeadState.Closed);
	}
	
	/// <summary>
	/// Plays the kill particles at the head, then clears the body. lastPosition, the place of the
	/// removed segment, is where a drop appears.
	/// </summary>
	private void SpawnNextLevel(Vector3 lastPosition)
	{	
		GameObject o = killParticlesPrefabs[(int)parts[0].element].InstantiateFromPool();
		o.transform.position = parts[0].transform.position;
		o.GetComponent<ParticleSystem>().Play();
		
		foreach(DragonPart part in parts)
		{
			part.Destroy();
		}
		parts.Clear();
		
		//Chance on elemental boss death to spawn mother's egg
		float rand = UnityEngine.Random.value;
		// A drop needs the random roll to pass and the guard to have fewer lives than sheep slots.
		if(rand <= Upgrades.MotherDropChance && guard.Lifes < Upgrades.NumSheepSlots)
		{
			Item item = new Item();
			item.type = ItemType.MotherDrop;
			GameObject itemDropObject = GameObject.Instantiate(dragonEggPrefab.GetComponent<DragonEgg>().itemPrefab,
				lastPosition, Quaternion.identity) as GameObject;
			itemDropObject.GetComponent<ItemDrop>().item = item;
			itemDropObject.GetComponent<ItemDrop>().dragonHead = this;
		}
		
		currentMotherRepeats++;
		
		int score = DragonDefenderGameData.Instance.totalScore + Scoring.Instance.score;
		int levelForScore = Preferences.Prefs.GetLevelForScore(score);
		if((levelForScore >= 2 && currentMotherRepeats >= motherRepeats) || (levelForScore < 2 && currentMotherRepeats >= 3))
		{
			level++;
			
			currentMotherRepeats = 0;
			
			messenger.DisplayMessage(new Vector2(0.5f, 0.5f), "Level " + level, Preferences.Prefs.killMessageDuration, true);
			
			Scoring.Instance.NextMotherLevel();
		}
		
		// Example: 90 with 0.8 becomes 18, giving the next path fewer rows.
		sinkTime -= sinkTime * sinkTimePercentage;
		
		Init();
	}
	
	/// <summary>
	/// Goes through the dragons in turn, waiting currentShotInterval plus or minus 25% after each
	/// shot, so 2.0 gives waits from 1.5 to 2.5. Count is read again each pass, so dragons removed
	/// mid-loop shorten it. With no dragons it waits dragonShootInterval and checks again.
	/// </summary>
	private IEnumerator DragonShootRoutine()
	{
		while(true)
		{
			if(activeDragons.Count > 0)
			{
				for(int i = 0; i < activeDragons.Count; i++)
				{
					activeDragons[i].Shoot();
					yield return new WaitForSeconds(currentShotInterval + UnityEngine.Random.Range(-shotVariance, shotVariance) * currentShotInterval);
				}
			}
			else
			{
				yield return new WaitForSeconds(dragonShootInterval);
			}
			
		}
	}
	
	private IEnumerator InitialSpawnRoutine()
	{
		// Works on a snapshot, so hits that change parts during the waits do not disturb the loop.
		DragonPart[] arrParts = parts.ToArray();
		foreach(DragonPart part in arrParts)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, initialSpawnInterval));
			if(part != null)
				SpawnEgg(0.0f);
		}
	}
	
	/// <summary>
	/// Heads and torsos come only from Standard rows; a missing key makes the dictionary indexer
	/// throw.
	/// </summary>
	public static Rect GetBossAtlasUVs(BossAtlasType type, Element element, int state)
	{
		if(bossAtlasUVs == null)
		{
			ParseUVs();
		}
		
		UpdateVersion version = Preferences.Prefs.version;
		// Only eggs have separate art per version; heads and parts always read the Standard
		// rows.
		if(type != BossAtlasType.Egg)
		{
			version = UpdateVersion.Standard;
		}
		
		return bossAtlasUVs[version][type][element][state];
	}
		 
	/// <summary>
	/// Each CSV row adds one rect. A repeated state for the same version, type and element makes
	/// Dictionary.Add throw.
	/// </summary>
	private static void ParseUVs()
	{
		bossAtlasUVs = new Dictionary<UpdateVersion, Dictionary<BossAtlasType, Dictionary<Element, Dictionary<int, Rect>>>>();
		CsvReader<BossAtlasRow> bossAtlasUVsData = new CsvReader<BossAtlasRow>(Resources.Load("TextAssets/Bossgegner_Atlas") as TextAsset, ",");
		foreach(BossAtlasRow row in bossAtlasUVsData.Table)
		{
			if(!bossAtlasUVs.ContainsKey(row.version))
			{
				bossAtlasUVs.Add(row.version, new Dictionary<BossAtlasType, Dictionary<Element, Dictionary<int, Rect>>>());
			}
			
			if(!bossAtlasUVs[row.version].ContainsKey(row.type))
			{
				bossAtlasUVs[row.version].Add(row.type, new Dictionary<Element, Dictionary<int, Rect>>());
			}
			
			if(!bossAtlasUVs[row.version][row.type].ContainsKey(row.element))
			{
				bossAtlasUVs[row.version][row.type].Add(row.element, new Dictionary<int, Rect>());
			}
			
			bossAtlasUVs[row.version][row.type][row.element].Add(row.state, row.Uvs);
		}
	}
	
	/// <summary>
	/// Sends the body back by a share of the waypoints already passed. Example: pathIndex 50 with
	/// percent 0.4 gives resetIndex 30 and pathIndex 49, and Update then walks down to 30.
	/// </summary>
	public void MotherReset(float percent)
	{
		resetIndex = pathIndex - (int)(pathIndex * percent);
		pathIndex--;
		if(pathIndex < 0)
			pathIndex = 0;
		Debug.Log("return to index: " + resetIndex + " currently: " + pathIndex);
	}
	
	/// <summary>
	/// Closes any running slow-down timer first, so repeated use restarts the duration instead of
	/// stacking. The duration comes from the upgrade's current level, and when the timer ends it
	/// restores speed, crossfades the music back and removes itself.
	/// </summary>
	public void SlowMotion()
	{
		slowFactor = Preferences.Prefs.slowMotionFactor;
		foreach(Timer timer in slowDownTimers)
		{
			timer.Close(false);
		}
		
		slowDownTimers.Clear();
		
		Timer t = Timer.Create();
		t.Interval = ItemDB.Items[ItemUpgradeType.Upgrade][UpgradeType.SlowMotion][Upgrades.UpgradeLevels[UpgradeType.SlowMotion]].value;
		t.Elapsed += delegate(object sender, EventArgs e) { slowFactor = 1.0f; SoundManager.Instance.CrossfadeMusic(MusicID.SlowMotion, MusicID.Ingame, 0.75f); slowDownTimers.Remove(t); };
		t.Run();
		slowDownTimers.Add(t);
		SoundManager.Instance.CrossfadeMusic(MusicID.Ingame, MusicID.SlowMotion, 0.75f);
	}
	
	/// <summary>
	/// Steps back after each Kill, so the loop relies on Kill taking the dragon out of
	/// activeDragons.
	/// </summary>
	public void ClearScreen(Element element)
	{
		for(int i = 0; i < activeDragons.Count; i++)
		{
			if(activeDragons[i].values.element == element)
				activeDragons[i--].Kill(null);
		}
	}
	
	private int GetElementTotal(Element e)
	{
		return GetNumEggs(e) + GetNumActiveDragons(e);
	}
	
	/// <summary>
	/// Creates the egg at the head without registering it; the public overload does that.
	/// </summary>
	private DragonEgg SpawnEgg(Element element)
	{
		GameObject eggObj = Instantiate(dragonEggPrefab) as GameObject;
		DragonEgg egg = eggObj.GetComponent<DragonEgg>();
		egg.element = element;
		egg.factory = dragonFactory;
		egg.transform.position = parts[0].transform.position;
		return egg;
	}
	
	/// <summary>
	/// Picks the first element, in enum order, whose eggs plus dragons are fewer than its body
	/// parts. Example: two element-0 parts, one egg and no dragons gives 1 &lt; 2, so an element-0
	/// egg spawns. If the search reaches Standard first, nothing spawns and null is returned.
	/// </summary>
	public DragonEgg SpawnEgg(float delay)
	{
		Element element = Element.Standard;
		
		for(int i = 0; i < 4; i++)
		{
			element = (Element)i;
			if(element == Element.Standard)
				break;
			if(GetElementTotal(element) < GetNumPartsOfElement(element))
				break;
		}
		
		DragonEgg egg = null;
		if(element != Element.Standard)
		{
			egg = SpawnEgg(element);
			egg.gameObject.SetActiveRecursively(false);
			eggs.Add(egg);
			StartCoroutine(SpawnEggRoutine(egg, delay));
		}
		
		return egg;
	}
	
	/// <summary>
	/// After the delay, waits until the head is at least 5% inside either side of the screen. It
	/// then pushes the egg down when the head is in the upper 40% of the screen and up otherwise,
	/// turned by a random angle within eggAngle.
	/// </summary>
	private IEnumerator SpawnEggRoutine(DragonEgg egg, float delay)
	{
		yield return new WaitForSeconds(delay);
		if(egg != null)
		{
			Vector3 viewPortPosition = Camera.main.WorldToViewportPoint(parts[0].transform.position);
			float tolerance = 0.05f;
			while(viewPortPosition.x < tolerance || viewPortPosition.x > 1.0f - tolerance)
			{
				yield return 0;
				viewPortPosition = Camera.main.WorldToViewportPoint(parts[0].transform.position);
			}
			
			Vector3 direction = Vector3.zero;
			if(viewPortPosition.y > 0.6f)
				direction = Vector3.down;
			else
				direction = Vector3.up;
			
			// Checked again because frames have passed while waiting.
			if(egg != null && egg.transform != null)
			{
				egg.transform.position = parts[0].transform.position;
				direction = Quaternion.AngleAxis(UnityEngine.Random.Range(-Prefs.eggAngle, Prefs.eggAngle), Vector3.forward) * direction;
				egg.PushEgg(direction);
				egg.StartSpawnRoutine();
			}
		}
	}
	
	/// <summary>
	/// Raises the event without removing the egg from eggs.
	/// </summary>
	public void DestroyedEgg(DragonEgg egg)
	{
		OnDragonKilled(null, null, null, egg, false);
	}
}

/// <summary>
/// wasAdded is true when a mismatched shot grew the body rather than removing part of it.
/// </summary>
public class DragonKilledEventArgs : EventArgs
{
	public Dragon dragon;
	public DragonPart part;
	public Shot shot;
	public DragonEgg egg;
	public bool wasAdded;
	
	public DragonKilledEventArgs(Dragon dragon, DragonPart part, Shot shot, DragonEgg egg)
	{
		this.dragon = dragon;
		this.part = part;
		this.shot = shot;
		this.egg = egg;
	}
}

public class BossAtlasRow : AtlasRow
{
	public BossAtlasType type;
	public int state;
	public Element element;
	
	public UpdateVersion version;
}
