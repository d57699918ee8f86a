using UnityEngine;
using System.Collections;

public class DragonEgg : MonoBehaviour {

	/// <summary>
	/// The top shell piece.
	/// </summary>
	public XSprite topShell;
	
	/// <summary>
	/// The bottom shell piece.
	/// </summary>
	public XSprite bottomShell;
	
	public Element element;
	
	// References for prefab and dragon orb in egg. 
	public GameObject itemPrefab;
	public Item item;
	
	public DragonFactory factory;
	
	public AudioClip soundOnHit;
	
	public float explosionForce = 500;
	
	/// <summary>
    /// The destruction delay.
    /// </summary>
	public float destructionDelay = 3.0f;
	
	/// <summary>
    /// Speed of the egg when it is pushed around by dragon dust
    /// </summary>
	public float speed = 1.0f;
	
	/// <summary>
    /// Minimum height of where the egg can float to
    /// </summary>
	public float minHeight = 0.6f;
	
	/// <summary>
    /// The max height the egg can float to
    /// </summary>
	public float maxHeight = 0.95f;
	
	
	private Vector3 velocity = Vector3.zero;
	private float angularVelocity = 90.0f;
    IEnumerator SpawnRoutine()
	{
		// Gives each egg a random spin between -90 and 90 degrees per second in either direction.
		angularVelocity *= Random.Range(-1.0f, 1.0f);
		yield return new WaitForSeconds(Random.Range(Preferences.Prefs.eggBreakTime.x, Preferences.Prefs.eggBreakTime.y));
		// After the random delay from eggBreakTime (x is the minimum, y the maximum), the egg
		// hatches a dragon of its own element.
		Dragon dragon = factory.Spawn(element);
		dragon.gameObject.SetActiveRecursively(true);
		dragon.Init();
		dragon.transform.position = this.transform.position;
		dragon.mother.AddActiveDragon(dragon);
		// The false flag marks a hatch, unlike a hit, which passes true and also spawns a
		// replacement egg.
		dragon.mother.RemoveEgg(this, false);
		
		// Shells are detached in Break before the egg object is destroyed, so they survive it.
		Break();
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// destroy this instance. This all happens if the egg is split apart.
	/// </summary>
	/// <see cref="DragonEgg#Break"/>
	public void Destroy()
	{
		Break();
		Destroy(this.gameObject);
		// on dragon egg hit, spawn a new dragon egg.
		factory.head.RemoveEgg(this, true);
		factory.head.SpawnEgg(1.0f);
		// sound.
		SoundManager.Instance.Play(soundOnHit, 30);
	}

    /// <summary>
    /// Starts the dragon egg timer. 
    /// Set to true so that dragon egg is placed in game. (GameObject egg hierarchy has a dragonEgg parent)
    /// Starts the coroutine
    /// </summary>
    public void StartSpawnRoutine()
    {
        gameObject.SetActiveRecursively(true);
        UpdateUVs();
        StartCoroutine(SpawnRoutine());
    }
	
	public void PushEgg(Vector3 velocity)
	{
		// Normalized, so the push only sets direction and the egg always moves at speed.
		this.velocity = velocity.normalized * speed;
	}
	
	// Update is called once per frame
	void Update () {
		float border = 0.05f;
		Vector3 newPosition = transform.position + velocity * Time.deltaTime;
		Vector3 viewPos = Camera.main.WorldToViewportPoint(newPosition);
		// Bounces off a 5% viewport margin on each side, so x stays between 0.05 and 0.95.
		if (viewPos.x < border || viewPos.x > 1 - border) velocity.x = -velocity.x;
		// minHeight and maxHeight are viewport fractions (0 to 1), not world units.
		if (viewPos.y < minHeight || viewPos.y > maxHeight) velocity.y = -velocity.y;
		
		transform.Translate(velocity * Time.deltaTime, Space.World);
		transform.Rotate(Vector3.forward, Time.deltaTime * angularVelocity);
	}
	
	/// <summary>
    /// set top and bottom shell free (no parent). Give the top shell an upward velocity
    /// and the bottom shell a downward velocity, then destroy the shells after a delay.
    /// </summary>
	void Break()
	{
		// shell top and bottom free
		topShell.transform.parent = null;
		bottomShell.transform.parent = null;
		
		// set is kinematic to false so gravity gets applied
		topShell.rigidbody.isKinematic = false;
		bottomShell.rigidbody.isKinematic = false;
		
		// The top shell flies along its own up axis and the bottom shell opposite, at 10 units per
		// second.
		topShell.rigidbody.velocity = topShell.transform.up * 10.0f;
		bottomShell.rigidbody.velocity = -bottomShell.transform.up * 10.0f;
		
		topShell.GetComponent<TimedDestruction>().Destroy(destructionDelay);
		bottomShell.GetComponent<TimedDestruction>().Destroy(destructionDelay);
	}
	
	public void UpdateUVs()
	{
		topShell.SetUvCoordinates(DragonHead.GetBossAtlasUVs(BossAtlasType.Egg, element, 1));
		bottomShell.SetUvCoordinates(DragonHead.GetBossAtlasUVs(BossAtlasType.Egg, element, 2));
	}
}
