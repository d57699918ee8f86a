using UnityEngine;

public class SoundManagerTest : MonoBehaviour
{

    public MusicID id = MusicID.Ingame;

	// Use this for initialization
	void Start ()
    {
        SoundManager.Instance.PlayMusic(MusicID.Ingame);
	}

    // Update is called once per frame
    void Update()
    {
        // change ingame with invincible
        if (Input.GetButtonDown("Fire1"))
        {
            // Fire1 swaps between the ingame and invincible tracks. Fire2 only works from the
            // ingame track, and there is no way back from slow motion.
            if (id == MusicID.Ingame)
            {
                SoundManager.Instance.CrossfadeMusic(id, MusicID.Invincible, 1.0f);
                id = MusicID.Invincible;
            }
            else
            {
                SoundManager.Instance.CrossfadeMusic(id, MusicID.Ingame, 1.0f);
                id = MusicID.Ingame;
            }
        }

        // change ingame to slow motion
        if (Input.GetButtonDown("Fire2"))
        {
            if (id == MusicID.Ingame)
            {
                SoundManager.Instance.CrossfadeMusic(id, MusicID.SlowMotion, 1.0f);
                id = MusicID.SlowMotion;
            }
        }
    }
}
