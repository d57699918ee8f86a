/*
 * Builds in code what the scene and the prefabs held: the objects, their components, the fields
 * that were set in the editor, placeholder materials, blank textures and placeholder sounds. It
 * builds only as far as the scripts reach; it draws no art and writes no scene file.
 */
using UnityEngine;

public static partial class SceneBuilder
{
	#region Shared objects
	static SceneManager sceneManager;
	static Camera mainCamera;
	static SoundManager soundManager;
	static BackgroundManager backgroundManager;
	#endregion

	#region Set by BuildGame
	static GameObject mainGame;
	static Guard guard;
	static DragonHead dragonHead;
	static InGameGUIController inGameGui;
	static Tutorial tutorial;
	#endregion

	#region Set by BuildMenu
	static MainMenuGUIController mainMenu;
	static ProtoMenu protoMenu;
	static GameObject rolloverEffect;
	static GameObject scoreScreen;
	#endregion

	public static void Build()
	{
		Host.BeginLoad();

		GameObject cameraObject = Make("Main Camera", null, new Vector3(0f, 0f, -10f));
		cameraObject.tag = "MainCamera";
		mainCamera = cameraObject.AddComponent<Camera>();
		mainCamera.orthographicSize = 10f;

		BuildPrefabResources();

		soundManager = Make("SoundManager", null).AddComponent<SoundManager>();
		soundManager.musicClips = Sounds("Music", 4, 60f);
		soundManager.sounds = Sounds("Sound", 8, 0.5f);

		GameObject background = Make("Background", null, new Vector3(0f, 0f, 20f));
		backgroundManager = background.AddComponent<BackgroundManager>();
		foreach (string child in new string[] { "BackgroundDay", "BackgroundNight", "BackgroundEaster", "CloudsDay", "CloudsNight" })
		{
			Sprite(Make(child, background.transform));
		}

		sceneManager = Make("SceneManager", null).AddComponent<SceneManager>();
		sceneManager.backgroundManager = backgroundManager;

		BuildGame();
		BuildMenu();

		sceneManager.mainGame = mainGame;
		sceneManager.guard = guard;
		sceneManager.tutorial = tutorial;
		sceneManager.mainMenu = mainMenu;
		sceneManager.protoMenu = protoMenu;
		sceneManager.rolloverEffect = rolloverEffect;
		sceneManager.scoreScreen = scoreScreen;

		Host.EndLoad();
	}

	/// <summary>
	/// The prefabs that the scripts load through Resources.
	/// </summary>
	static void BuildPrefabResources()
	{
		GameObject xMan = Prefab("XMan");
		xMan.AddComponent<XMan>();
		xMan.renderer.material = Mat("XMan");
		Host.RegisterPrefab("Prefabs/XMan/XMan", xMan);

		GameObject preferences = Prefab("Preferences");
		DDPreferences prefs = new DDPreferences();
		prefs.isGodMode = false;
		prefs.initialShotSlots = 3;
		prefs.eggSpawnTime = new Vector2(2f, 4f);
		prefs.eggBreakTime = new Vector2(3f, 5f);
		preferences.AddComponent<Preferences>().preferences = prefs;
		Host.RegisterPrefab(Preferences.path, preferences);
	}

	#region Helpers
	/// <summary>
	/// A new object under parent at the local origin.
	/// </summary>
	static GameObject Make(string name, Transform parent)
	{
		return Make(name, parent, Vector3.zero);
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>
	/// A new object that is a prefab: outside the scene until it is instantiated.
	/// </summary>
	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		Host.MarkPrefab(go);
		return go;
	}

	/// <summary>
	/// Marks a finished tree as a prefab and returns it.
	/// </summary>
	static GameObject AsPrefab(GameObject go)
	{
		Host.MarkPrefab(go);
		return go;
	}

	/// <summary>
	/// A placeholder material with a blank texture.
	/// </summary>
	static Material Mat(string name)
	{
		Material material = new Material();
		material.name = name;
		material.mainTexture = new Texture2D(64, 64);
		return material;
	}

	static Material[] Mats(string name, int count)
	{
		Material[] materials = new Material[count];
		for (int i = 0; i < count; i++)
		{
			materials[i] = Mat(name + i);
		}
		return materials;
	}

	static XSprite Sprite(GameObject go)
	{
		XSprite sprite = go.AddComponent<XSprite>();
		sprite.materials = new Material[] { Mat(go.name) };
		return sprite;
	}

	static AudioClip Sound(string name)
	{
		return new AudioClip(name, 0.5f);
	}

	static AudioClip[] Sounds(string name, int count, float length)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
		{
			clips[i] = new AudioClip(name + i, length);
		}
		return clips;
	}

	/// <summary>
	/// An animation clip whose events call the named methods, each at its given time.
	/// </summary>
	static AnimationClip Clip(string name, float length, params object[] eventsAndTimes)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		for (int i = 0; i + 1 < eventsAndTimes.Length; i += 2)
		{
			AnimationEvent e = new AnimationEvent();
			e.functionName = (string)eventsAndTimes[i];
			e.time = (float)eventsAndTimes[i + 1];
			clip.AddEvent(e);
		}
		return clip;
	}

	/// <summary>
	/// An Animation holding the clips; the first is the default clip.
	/// </summary>
	static Animation Animate(GameObject go, bool playAutomatically, params AnimationClip[] clips)
	{
		Animation animation = go.AddComponent<Animation>();
		animation.playAutomatically = playAutomatically;
		foreach (AnimationClip clip in clips)
		{
			animation.AddClip(clip, clip.name);
		}
		animation.clip = clips.Length > 0 ? clips[0] : null;
		return animation;
	}

	/// <summary>
	/// A child of that name with a TextMesh.
	/// </summary>
	static TextMesh TextChild(Transform parent, string name)
	{
		return Make(name, parent).AddComponent<TextMesh>();
	}

	/// <summary>
	/// A child named Background with a collider, a mesh and a sprite, as the menu widgets have.
	/// </summary>
	static GameObject Background(Transform parent)
	{
		GameObject background = Make("Background", parent);
		background.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.2f);
		background.AddComponent<MeshFilter>();
		background.AddComponent<MeshRenderer>();
		Sprite(background);
		background.AddComponent<PromoteClick>();
		return background;
	}

	static XMenuLabel Label(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		TextChild(go.transform, "Text");
		return go.AddComponent<XMenuLabel>();
	}

	static XMenuButton Button(string name, Transform parent, string action)
	{
		GameObject go = Make(name, parent);
		TextChild(go.transform, "Text");
		XMenuButton button = go.AddComponent<XMenuButton>();
		button.background = Background(go.transform);
		button.action = action;
		button.objectsToTurnOn = new GameObject[0];
		button.objectsToTurnOff = new GameObject[0];
		return button;
	}
	#endregion
}
