/*
 * Runs the play field: one component shows a random background set by toggling child objects,
 * another turns touch or mouse drags into a shield angle and fires shots along it, and each dragon
 * walks a waypoint path, shoots at its target and spins away once its hitpoints run out. Dragon
 * sprite rectangles come from a CSV table parsed once into a static lookup shared by every dragon.
 * A dragon needs its mother, path and target set and Init called before it moves or fires, and it
 * reports its death to the mother before the death animation releases the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameObjectPool;

public class BackgroundManager : MonoBehaviour {
    public bool selfTest = false;
    /// <summary>
    /// Resources path of a text asset in which each line is one set: comma-separated names of child
    /// objects that are shown together.
    /// </summary>
    public string backgroundSetList = "TextAssets/Background_Atlas";

    /// <summary>
    /// Filled lazily by ParseSetList, one inner list per line of the asset, and kept for the life
    /// of the component.
    /// </summary>
    List<List<string>> setList;

    /// <summary>
    /// Runs as a coroutine: with selfTest it picks a new set every 5 seconds forever, otherwise it
    /// picks once at startup.
    /// </summary>
    IEnumerator Start () {
        if (selfTest) {
            while (true) {
                ActivateRandomSet();
                yield return new WaitForSeconds(5);
            }
        } else {
            ActivateRandomSet();
        }
    }

    void ParseSetList () {
        setList = new List<List<string>>();
        
        System.IO.TextReader reader = new System.IO.StringReader(((TextAsset) Resources.Load(backgroundSetList)).text);
        
        string row;
        
        while ( (row = reader.ReadLine()) != null) {
            List<string> elements;
            
            // Empty fields are dropped, so "a,,b," yields [a, b]; a blank line yields an empty
            // set, which hides every child.
            string[] names = row.Split(",".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
            
            elements = new List<string>(names);
            setList.Add(elements);
        }
    }

    public void ActivateRandomSet () {
        if (setList == null) ParseSetList();
        // The integer overload excludes the upper bound, so every line can be chosen; the asset
        // must hold at least one line or the indexing below fails.
        int setIndex = Random.Range(0, setList.Count);
        List<string> setNames = setList[setIndex];
        
        // Children not named in the chosen set are switched off, so only one set is visible; names
        // must match exactly, case included.
        foreach (Transform child in transform) {
            child.gameObject.active = setNames.Contains(child.name);
        }
    }
}

public class ShootingController : MonoBehaviour {
    public LaserBeam laser;

    public AltShield shield;

    public float shotOffset = 2;
    public float sensitivity = 10;

    public float maxSpeed = 10;
    public Transform shieldPivot;
    public InGameGUIController guiController;
    /// <summary>
    /// Viewport fractions used by BreakoutUpdate: bottomArea is the height of the bottom tap strip
    /// and leftArea is the width of the side strip.
    /// </summary>
    public float bottomArea = 0.25f;
    public float leftArea = 0.2f;
    private float tapAreaWidth;
    public float maxAngle = 90;
    /// <summary>
    /// Viewport distance a drag must travel from its start before the control axis is chosen; the
    /// horizontal test scales it by the camera aspect.
    /// </summary>
    public float calibrationThreshold = 0.15f;
    public bool useVerticalControls;
    public AudioClip soundShoot;

    /// <summary>
    /// Viewport point where the current press began; angles are measured from it.
    /// </summary>
    private Vector3 center = Vector3.zero;
    public float blendTime = 2;
    private Vector3 velocity;
    private Vector3 worldPosition;
    private Vector3 viewportPos;
    private Shot currentShot;
    private bool isSwiping;
    private bool eventFired;
    private bool moveEventFired;
    /// <summary>
    /// Seconds the current press has been held, reset to zero whenever nothing is pressed; it
    /// drives the one-shot Moved event.
    /// </summary>
    private float holdTime;
    private float swipeStartTime;
    
    public event System.EventHandler Moved;
    
    private Guard guard;
    /// <summary>
    /// Raises Moved with null event args, and does nothing when there are no subscribers.
    /// </summary>
    void OnMoved () {
        if(Moved != null) {
            Moved(this, null);
        }
    }

    void Start () {
        // The Guard on the same object is required, because VirtualController reads its animator
        // every frame.
        guard = GetComponent<Guard>();
    }

    void Update () {
        VirtualController();
    }

    void VirtualController () {
        // Input is ignored while the death animation plays or while the game is paused with
        // timeScale 0.
        if (guard.animator.IsPlaying("CharDie") || Time.timeScale == 0) {
            return;
        }
        
        tapAreaWidth = 1f / sensitivity;
        
        // The secondary button fires only while no touch is active, so it acts as a desktop fire
        // button.
        if (Input.GetButtonDown("Fire2") && Input.touches.Length == 0) {
            FireShot();
        } 
        
        if (Input.touches.Length > 0 || Input.GetButton("Fire1")) {
            float angle = float.MaxValue;
            
            // Moved fires once per press, after more than two seconds of holding; a new press
            // clears the flag and a release resets the timer.
            if (!moveEventFired && holdTime > 2) {
                moveEventFired = true;
                OnMoved();
            }
            
            if (Input.touches.Length > 0) {
                viewportPos = Camera.main.ScreenToViewportPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y));
                // A new touch or click recentres the control, so the shield angle starts from zero
                // at that point.
                if (Input.touches[0].phase == TouchPhase.Began) {
                    moveEventFired = false;
                    center = viewportPos;
                }
            } else {
                viewportPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                if (Input.GetButtonDown("Fire1")) {
                    moveEventFired = false;
                    center = viewportPos;
                }
            }
            
            // The chosen axis stays until a drag crosses a threshold, and the vertical test is
            // checked first; with aspect 1.5 the horizontal threshold is 0.225 of the width,
            // against 0.15 of the height.
            if (Mathf.Abs(viewportPos.y - center.y) > calibrationThreshold) {
                useVerticalControls = true;
            } else if (Mathf.Abs(viewportPos.x - center.x) > Camera.main.aspect * calibrationThreshold) {
                useVerticalControls = false;
            }
            
            if (useVerticalControls) {
                angle = viewportPos.y - center.y;
            } else {
                angle = viewportPos.x - center.x;
            }
            
            // Example: in horizontal mode, centre x 0.50 and current x 0.53 give 0.03 × 90 = 2.7,
            // then × 10 sensitivity = 27 degrees, inside the ±90 clamp, so SetAnimation receives
            // 0.3.
            angle = angle * maxAngle;
            
            if (angle < float.MaxValue) {
                angle = Mathf.Clamp(angle * sensitivity, -maxAngle, maxAngle);
                guard.SetAnimation(angle / maxAngle);
                // The same clamped angle drives the guard's pose and the pivot, so the two stay in
                // step.
                shieldPivot.rotation = Quaternion.AngleAxis(angle, -Vector3.forward);
            }
            
            holdTime += Time.deltaTime;
        } else {
            holdTime = 0;
        }
    }
    
    /// <summary>
    /// Zone-based control: presses in a side strip or a narrow bottom-centre strip map straight to
    /// angles, and the swipe hint is shown or hidden as a press enters or leaves those zones.
    /// </summary>
    void BreakoutUpdate () {
        if(guard.animator.IsPlaying("CharDie") || Time.timeScale == 0) return;

        tapAreaWidth = 1.0f / sensitivity;
        
        if (Input.GetButtonDown("Fire2") && Input.touches.Length == 0) {
            FireShot();
        } 
        
        if (Input.touches.Length > 0 || Input.GetButton("Fire1")) {
            if (Input.touches.Length > 0) {
                viewportPos = Camera.main.ScreenToViewportPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y));
            } else {
                viewportPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            }
            
            float angle = float.MaxValue;
            bool mirrored = DragonDefenderGameData.Instance.userPrefs.mirroredControls;
            
            // The side strip is on the left, or on the right when the user has mirrored controls.
            // Example: y 0.6 gives (1.2 - 1) × 90 = 18 degrees, then × 10 = 180, which is clamped
            // to 90.
            if(!mirrored && viewportPos.x < leftArea || mirrored && viewportPos.x > 1 - leftArea) {
                angle = (viewportPos.y * 2 - 1) * maxAngle;
                
                if(!isSwiping) {
                    isSwiping = true;
                    eventFired = false;
                    swipeStartTime = Time.time;
                }
            } else if(viewportPos.y < bottomArea && viewportPos.x <= 0.5f + tapAreaWidth / 2.0f && viewportPos.x >= 0.5f - tapAreaWidth / 2.0f) {
                // The bottom strip is centred on x 0.5 with width 1/sensitivity, so at sensitivity
                // 10 it spans x 0.45 to 0.55.
                angle = (viewportPos.x * 2 - 1) * maxAngle;
                
                if(!isSwiping) {
                    isSwiping = true;
                    eventFired = false;
                    swipeStartTime = Time.time;
                }
            } else {
                if(isSwiping) {
                    isSwiping = false;
                    eventFired = false;
                }
            }
            
            if(angle < float.MaxValue) {
                angle = Mathf.Clamp(angle * sensitivity, -maxAngle, maxAngle);
                guard.SetAnimation(angle / maxAngle);
                shieldPivot.rotation = Quaternion.AngleAxis(angle, -Vector3.forward);
            }
        } else {
            if(isSwiping) {
                isSwiping = false;
                eventFired = false;
            }
        }
        
        // eventFired lets each hint change happen once per state: after blendTime seconds of
        // swiping the display is told true, and when the swipe ends it is told false. On the first
        // frame with nothing pressed, the false call fires at once.
        if(!eventFired && isSwiping && Time.time - swipeStartTime >= blendTime) {
            guiController.DisableSwipeDisplay(true);
            eventFired = true;
        } else if(!isSwiping && !eventFired) {
            guiController.DisableSwipeDisplay(false);
            eventFired = true;
        }
    }

    /// <summary>
    /// Takes a shot from the shield and puts it at the shield's position; currentShot stays null
    /// when the shield gives none.
    /// </summary>
    void SpawnShot () {
        currentShot = shield.GetShot();
        
        if (currentShot != null) {
            currentShot.transform.position = shield.transform.position;
        }
    }

    /// <summary>
    /// Launches the held shot with the stored velocity, or destroys it when that speed is under
    /// 0.5; either way the held shot and the velocity are cleared.
    /// </summary>
    void ReleaseShot () {
        if (currentShot != null) {
            if (velocity.magnitude < 0.5f) {
                Destroy(currentShot.gameObject);
            } else {
                currentShot.rigidbody.velocity = velocity;
            }

            currentShot = null;
            velocity = Vector3.zero;
        }
    }

    public void FireShot () {
        SpawnShot();

        if(currentShot != null) {
            // The speed is maxSpeed times the quick-shot upgrade factor, along the pivot's up
            // axis, so the shot leaves in the direction the shield points.
            currentShot.rigidbody.velocity = shieldPivot.up * maxSpeed * Upgrades.QuickShotFactor;
            
            // With the laser upgrade and a locked target, the shot flies four times faster and
            // takes the target's element.
            if(Upgrades.hasLasershot && laser.HasTarget) {
                currentShot.rigidbody.velocity = currentShot.rigidbody.velocity * 4;
                currentShot.Element = laser.TargetElement;
            }
            
            currentShot.isPunchthrough = Upgrades.isPunchthroughActive;
            currentShot.isMilfHunter = Upgrades.isMilfHunterActive;
            
            // The fired shot is not kept for ReleaseShot, and the attack face and sound play only
            // when a shot was actually spawned.
            currentShot = null;
            guard.StartSetFace(GuardPhase.Attack);
            SoundManager.Instance.Play(soundShoot, 30);
        }
    }
}

/// <summary>
/// Per-dragon tuning that can be serialized; Hit lowers hitpoints during play, so each dragon needs
/// its own instance.
/// </summary>
[System.Serializable]
public class DragonValues {
    public string id;
    public Element element;
    public EnemyType type;
    public AttackType attackType;
    public float moveSpeed = 0;
    public float shotInterval = 1;
    public float shotSpeed = 1;
    public int value = 1;
    public int hitpoints = 3;
    public float rushAfter = 5;
    public float chanceOfRush = 0.3f;
    public float rushSpeed = 8;
}

public class Dragon : MonoBehaviour {
    public DragonValues values = new DragonValues();
    public XSprite head;
    public XSprite torso;
    public Path path;
    public DragonFactory dragonFactory;
    
    public GameObject shotPrefab;
    public Transform target;

    public AudioClip soundDie;
    public AudioClip[] soundsFiring;

    /// <summary>
    /// Shared by all dragons and filled once by ParseUvCoordinates, keyed by enemy type, then
    /// element, then animation, to a sprite rectangle.
    /// </summary>
    private static Dictionary<EnemyType, Dictionary<Element, Dictionary<AnimationType, Rect>>> uvCoordinates;
    private int pathIndex;
    /// <summary>
    /// Step along path.positions: +1 walks forward and -1 walks back; FollowPathRoutine flips it at
    /// the ends.
    /// </summary>
    private int pathInc = 1;
    
    public int PathIndex {
        get {
            return pathIndex;
        } set {
            pathIndex = value;
        }
    }

    private Vector3 velocity;
    public float fallSpeed = 4.0f;
    private bool isInitialized = false;
    public bool IsInitialized {
        get {
            return isInitialized;
        }
    }
    
    /// <summary>
    /// Receives this dragon's death, and its slowFactor scales path speed; FollowPathRoutine reads
    /// it every frame after Init.
    /// </summary>
    public DragonHead mother;
    
    /// <summary>
    /// Static, so one distance applies to every dragon: no shot is fired from closer than this to
    /// the target.
    /// </summary>
    public static float minShootingDistance = 5;

    /// <summary>
    /// Each CSV row is added under its type and element; a second row for the same type, element
    /// and animation makes Dictionary.Add throw.
    /// </summary>
    public static void ParseUvCoordinates () {
        CsvReader<DragonUVCoordinatesRow> reader = new CsvReader<DragonUVCoordinatesRow>((TextAsset) Resources.Load("TextAssets/" + Globals.uvCoordinatesFile), ",");
        
        uvCoordinates = new Dictionary<EnemyType, Dictionary<Element, Dictionary<AnimationType, Rect>>>();
        
        foreach (DragonUVCoordinatesRow row in reader.Table) {
            if (!uvCoordinates.ContainsKey(row.EnemyClass)) {
                uvCoordinates.Add(row.EnemyClass, new Dictionary<Element, Dictionary<AnimationType, Rect>>());
            }
            if (!uvCoordinates[row.EnemyClass].ContainsKey(row.Element)) {
                uvCoordinates[row.EnemyClass].Add(row.Element, new Dictionary<AnimationType, Rect>());
            }
            uvCoordinates[row.EnemyClass][row.Element].Add(row.Animation, row.Rect);
        }
    }
    
    /// <summary>
    /// Removes the dragon from the mother's active set before the animation starts, then advances a
    /// running tutorial to step 4.
    /// </summary>
    public void Kill(Shot shot) {
        mother.RemoveActiveDragon(this, shot);
        StartDieAnimation(shot);
        
        if (Tutorial.Instance.Active) Tutorial.Instance.ShowStep(4);
    }
    
    public void StartDieAnimation (Shot shot) {
        // Stopping every coroutine ends path following and shooting, so neither moves the body nor
        // fires during the death animation.
        StopAllCoroutines();
        StartCoroutine(DieAnimationRoutine(shot));
        SoundManager.Instance.Play(soundDie, 30);
    }
    
    IEnumerator DieAnimationRoutine (Shot shot) {
        torso.GetComponent<XAnimationPlayer>().Stop();
        torso.SetUvCoordinates(GetUvCoordinates(values.type, Element.Standard, AnimationType.Dead));
        // Hiding the head also makes Update skip Turn, and turning off the collider keeps further
        // shots from hitting a dying dragon.
        head.gameObject.SetActiveRecursively(false);
        collider.enabled = false;
        
        float duration = 1;
        float t = 0, nt = 0;
        Vector3 scale = transform.localScale;
        Vector3 oldScale = scale;
        Vector3 driftVelocity;
        
        // The drift velocity makes the dragon drift at half the killing shot's speed or, with no
        // shot, straight away from the guard at 5 units per second.
        if(shot != null) {
            driftVelocity = shot.rigidbody.velocity * 0.5f;
        } else {
            Vector3 dir = transform.position - Quests.Head.guard.transform.position;
        
            driftVelocity = dir.normalized * 5;
        }
        
        // The scale jumps to 1.25 times normal and then shrinks linearly to zero over one second;
        // halfway, nt is 0.5 and the scale is 0.625 of the original. The torso spins at 900
        // degrees per second, about two and a half turns.
        scale = scale * 1.25f;

        while ((nt = t / duration) < 1) {
            t += Time.deltaTime;
            transform.Translate(driftVelocity * Time.deltaTime, Space.World);
            transform.localScale = scale * (1 - nt);
            
            torso.transform.Rotate(Vector3.forward, 900 * Time.deltaTime);
            
            yield return 0;
        }

        // Collider, scale and torso rotation are restored before the object goes back to the pool,
        // so a reused dragon starts in its normal state.
        collider.enabled = true;
        transform.localScale = oldScale;
        torso.transform.localRotation = Quaternion.identity;
        gameObject.Release();
    }
    
    /// <summary>
    /// Example: 3 hitpoints and damage 2 leave 1, and a second hit of 2 gives -1 and kills; the
    /// death routine then turns off the collider straight away.
    /// </summary>
    public void Hit(Guard guard, int damage, Shot shot) {
        values.hitpoints -= damage;

        if(values.hitpoints <= 0) {
            Kill(shot);
        }
    }

    /// <summary>
    /// Parses the table on first use; a type, element or animation missing from it throws
    /// KeyNotFoundException.
    /// </summary>
    public static Rect GetUvCoordinates (EnemyType type, Element element, AnimationType animation) {
        if(uvCoordinates == null) {
            ParseUvCoordinates();
        }
        
        return uvCoordinates[type][element][animation];
    }
    
    private void StartTorsoAnimation () {
        // Skipped when the torso is inactive; otherwise restarts the torso animation from frame 0
        // with the rectangle for this type and element.
        if(!torso.gameObject.active) return;
        
        XAnimation animation = new XAnimation(10, 3, GetUvCoordinates(values.type, values.element, AnimationType.Torso));
        torso.GetComponent<XAnimationPlayer>().Play(animation);
        torso.GetComponent<XAnimationPlayer>().CurrentFrame = 0;
    }
    
    private void StartRoutines () {
        StartCoroutine("FollowPathRoutine");
        StartTorsoAnimation();
    }
    
    public void InitUVs () {
        OpenMouth(false);
        StartTorsoAnimation();
    }
    
    /// <summary>
    /// UVs are set first, then the path and torso coroutines start, and only then is the dragon
    /// marked initialized; during the tutorial it shows step 2.
    /// </summary>
    public void Init () {
        InitUVs();
        
        StartRoutines();
        
        isInitialized = true;
        
        Debug.Log("init dragon " + DragonDefenderGameData.Instance.didWatchTutorial);
        
        if (Tutorial.Instance.Active) {
            Debug.Log("show next step");
            Tutorial.Instance.ShowStep(2);
        }
    }
    
    void Teleport () {
        // Jumps to a random waypoint, which also becomes the next path target, then faces the
        // target; a positive x difference gives Turn(1).
        pathIndex = Random.Range(0,path.positions.Count);
        transform.position = path.positions[pathIndex];
        
        Vector3 dir = target.transform.position - transform.position;
        
        print ("dir: " + dir);
        
        if(dir.x > 0) {
            Turn(1);
        } else {
            Turn(0);
        }
    }
    
    void Update () {
        // velocity holds the last per-frame step from FollowPathRoutine; its x sign picks the
        // facing, and a zero step leaves the facing as it is.
        if(velocity.magnitude != 0) {
            int dir = 0;
            
            if(velocity.x > 0) {
                dir = 1;
            }
            
            if(head.gameObject.active)
                Turn(dir);
        }
    }
    
    /// <summary>
    /// dir 1 turns the body 180 degrees about up, and any other value restores identity; turning
    /// about up flips the head's z offset, so the head is placed 0.1 below the body's z each time.
    /// </summary>
    void Turn (int dir) {
        Quaternion rot = Quaternion.identity;
        
        if(dir == 1) {
            rot = Quaternion.AngleAxis(180, Vector3.up);
        }
        
        transform.rotation = rot;
        
        Vector3 headPos = head.transform.position;
        headPos.z = transform.position.z - 0.1f;
        head.transform.position = headPos;
    }
    
    public void OpenMouth (bool isOpen) {
        AnimationType animation = isOpen ? AnimationType.HeadOpen : AnimationType.HeadClosed;
        Rect rect = GetUvCoordinates(values.type, values.element, animation);
        head.SetUvCoordinates(rect);
    }
    
    void LookAtCharacter () {
        Vector3 dir = target.position - transform.position;
        // Vector3.Angle is unsigned, 0 to 180, so the head tilts 0 to 60 degrees and is mirrored
        // while moving right.
        float angle = Vector3.Angle(dir, Vector3.right);
        angle = Mathf.Min(angle,60);
        head.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        if(velocity.x > 0) {
            head.transform.Rotate(Vector3.up, 180, Space.World);
        }
    }
    
    IEnumerator FollowPathRoutine() {
        while (true) {
            // The step is per frame: moveSpeed × deltaTime toward the current waypoint, scaled by
            // the mother's slowFactor.
            velocity = path.positions[pathIndex] - transform.position;
            velocity = velocity.normalized * values.moveSpeed * Time.deltaTime;
            velocity *= mother.slowFactor;
            
            // A waypoint counts as reached when this frame's step would reach or pass it, or when
            // the step is zero while the game runs, which snaps the dragon onto it. With 4
            // waypoints from index 0 the order is 1, 2, 3 (flip), 2, 1, 0 (flip), 1, so the dragon
            // ping-pongs.
            if(Vector3.Distance(path.positions[pathIndex], transform.position) <= velocity.magnitude || (velocity.magnitude == 0 && Time.timeScale != 0)) {
                transform.position = path.positions[pathIndex];
                pathIndex += pathInc;
                if(pathIndex >= path.positions.Count-1 || pathIndex == 0) {
                    pathInc = -pathInc;
                }
                // Keeps the index from pointing one past the end of the list.
                if(pathIndex == path.positions.Count) {
                    pathIndex--;
                }
            } else {
                transform.Translate(velocity, Space.World);
            }
            
            // A negative index restarts forward travel from index 1.
            if(pathIndex < 0) {
                pathIndex = 1;
                pathInc = 1;
            }
            
            yield return 0;
        }
    }
    
    IEnumerator TeleportRoutine() {
        yield return new WaitForSeconds(1);
        
        Teleport();
    }
    
    /// <summary>
    /// Fires three volleys separated by shotInterval plus up to 0.2 seconds of jitter, opening the
    /// mouth 0.2 seconds before each Shoot and closing it 0.2 seconds after. After every three, a
    /// Heavy dragon rests for 20 × shotInterval, 20 seconds at interval 1, while other types start
    /// the next three at once.
    /// </summary>
    IEnumerator ShootRoutine() {
        int count = 0;
        
        while(true) {
            if(count < 3) {
                OpenMouth(true);

                yield return new WaitForSeconds(0.2f);

                if (gameObject.active) {
                    Shoot();
                }
                
                yield return new WaitForSeconds(0.2f);

                OpenMouth(false);
                count++;

                yield return new WaitForSeconds(values.shotInterval + Random.Range(-0.2f, 0.2f));
            } else {
                count = 0;
                if(values.type == EnemyType.Heavy) {
                    yield return new WaitForSeconds(values.shotInterval * 20);
                }
            }
        }
    }
    
    /// <summary>
    /// Heavy dragons fire two shots half a second apart.
    /// </summary>
    IEnumerator ShotComboRoutine () {
        int count = 0;
        int numShots = 2;
        
        while (count < numShots) {
            StartCoroutine(FireShot());
            count++;
            yield return new WaitForSeconds(0.5f);
        }
    }
    
    public void Shoot () {
        if (this == null) {
            Debug.Log("this == null");
            Debug.Break();
        }
            
        if (gameObject.active) {
            if (values.type != EnemyType.Heavy) {
                StartCoroutine(FireShot());
            } else {
                StartCoroutine(ShotComboRoutine());
            }
        }
    }
    
    /// <summary>
    /// Opens the mouth, waits 0.25 seconds and fires a shot with this dragon's speed and element
    /// only when the target is at least minShootingDistance away; after another 0.25 seconds it
    /// closes the mouth, whether or not it fired.
    /// </summary>
    IEnumerator FireShot() {
        OpenMouth(true);

        yield return new WaitForSeconds(0.25f);

        if (Vector3.Distance(transform.position, target.position) >= minShootingDistance) {
            GameObject go = Instantiate(shotPrefab) as GameObject;
            go.transform.position = transform.position;
            
            Shot shot = go.GetComponent<Shot>();
            shot.speed = values.shotSpeed;
            shot.Element = values.element;
            shot.origin = this;
            
            SoundManager.Instance.Play(soundsFiring, 30);
            shot.Fire(target);
        }
        
        yield return new WaitForSeconds(0.25f);

        OpenMouth(false);
    }
}

/// <summary>
/// One row of the UV table read by CsvReader; Rect builds a new rectangle from x, y, w and h on
/// every read.
/// </summary>
public class DragonUVCoordinatesRow {
    public float x = 0;
    public float y = 0;
    public float w = 0;
    public float h = 0;

    public AnimationType Animation;
    public Element Element;
    public EnemyType EnemyClass;
    
    public Rect Rect {
        get {
            return new Rect(x, y, w, h);
        }
    }
}
