/*
 * Plays one-shot and looping effects through a capped pool of ManagedAudioClip children, and keeps
 * separate, unpooled players for music, one per MusicID. FreeSlot picks a pooled player: an idle
 * one, else a new one while under poolSize, else the least important one, which is taken over.
 * PlayMusic creates music players, coroutines on this component fade or crossfade them, and
 * StopMusic destroys them. The sound and music flags gate effects and mute music, and a static
 * Instance finds or creates the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip[] sounds;
    public AudioClip[] musicClips;
    /// <summary>
    /// Players for effects; grows up to poolSize and is never shrunk.
    /// </summary>
    private List<ManagedAudioClip> pool = new List<ManagedAudioClip>();
    public int poolSize = 10;
    /// <summary>
    /// One dedicated player per music track; an entry exists from PlayMusic until StopMusic.
    /// </summary>
    private Dictionary<MusicID, ManagedAudioClip> activeMusic = new Dictionary<MusicID, ManagedAudioClip>();
    /// <summary>
    /// Maps a looping clip to the pooled player that plays it, so PlayAsLoop and StopLoop address
    /// the same player.
    /// </summary>
    private Dictionary<AudioClip, ManagedAudioClip> activeLoops = new Dictionary<AudioClip, ManagedAudioClip>();
    private bool isSoundActive = true;
    private bool isMusicActive = true;
    public bool IsSoundActive
    {
        get
        {
            return isSoundActive;
        }
        set
        {
            // Only gates new effects; sounds already playing are not stopped.
            if (value != isSoundActive)
            {
                isSoundActive = value;
            }
        }
    }

    public bool IsMusicActive
    {
        get
        {
            return isMusicActive;
        }
        set
        {
            if(value == isMusicActive)
            {
                return;
            }
            isMusicActive = value;
            // Turning music off fades every track over half a second without stopping it, and the
            // fade routine then mutes it and restores volume 1. Turning music on unmutes the
            // tracks, which kept playing muted.
            if(isMusicActive == false)
            {
                FadeOutAllMusic(0.5f, false);
            }
            else
            {
                foreach(ManagedAudioClip clip in activeMusic.Values)
                {
                    clip.audio.mute = !isMusicActive;
                }
            }
        }
    }

    private static SoundManager instance = null;
    public static SoundManager Instance
    {
        get
        {
            // Uses the scene's manager if there is one, otherwise creates one with no clips
            // assigned.
            if(instance == null) {
                instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                if(instance == null)
                {
                    Debug.LogWarning("There is no SoundManager in your scene!");
                    GameObject go = new GameObject("SoundManager");
                    instance = go.AddComponent<SoundManager>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // A manager that wakes later replaces the cached one.
        instance = this;
    }

    public ManagedAudioClip FreeSlot
    {
        get
        {
            foreach (ManagedAudioClip clip in pool)
            {
                if (!clip.IsPlaying)
                {
                    return clip;
                }
            }

            // no free clip found, create new clip if there are enough slots left
            if (pool.Count < poolSize)
            {
                ManagedAudioClip newClip = ManagedAudioClip.Create(this);
                pool.Add(newClip);
                return newClip;
            }


            // find clip with lowest priority and return it
            ManagedAudioClip lowestPriorityClip = null;
            // In Unity a larger AudioSource priority number means less important, so this keeps
            // the highest number, and ties keep the earliest; the caller's Play interrupts the
            // chosen player.
            foreach (ManagedAudioClip clip in pool)
            {
                if (lowestPriorityClip == null)
                {
                    lowestPriorityClip = clip;
                }
                if (clip.Priority > lowestPriorityClip.Priority)
                {
                    lowestPriorityClip = clip;
                }
            }
            return lowestPriorityClip;
        }
    }

    public void PlayGlobalSound(int index, int priority = 128)
    {
        // Indexes sounds directly; the sound flag is checked in Play.
        Play(sounds[index], priority);
    }

    public void PlayRandomGlobalSound(int index, int range, int priority)
    {
        if (isSoundActive)
        {
            // Random.Range with ints excludes the upper bound, so index 5 with range 3 picks 5, 6
            // or 7.
            int soundIndex = Random.Range(0, range) + index;
            FreeSlot.Play(sounds[soundIndex], priority);
        }
    }

    public void Play(AudioClip clip, int priority = 128)
    {
        if (clip == null)
        {
            // Only warns; the call continues.
            Debug.LogWarning("AudioClip is missing!");
        }
        if (isSoundActive)
        {
            FreeSlot.Play(clip, priority);
        }
    }

    public void Play(AudioClip[] clips, int priority)
    {
        if (isSoundActive)
        {
            // Picks one clip uniformly from the array and plays it through the single-clip Play.
            Play(clips[UnityEngine.Random.Range(0, clips.Length)], priority);
        }
    }

    public void PlayAsLoop(AudioClip clip, int priority)
    {
        if (isSoundActive)
        {
            ManagedAudioClip activeClip;
            // A clip already in the map restarts on its recorded player; a new clip takes a free
            // slot and keeps it in the map.
            if (activeLoops.ContainsKey(clip))
            {
                activeClip = activeLoops[clip];
            }
            else
            {
                activeClip = FreeSlot;
                activeLoops.Add(clip, activeClip);
            }
            activeClip.Play(clip, priority);
            // loop is set after Play; ManagedAudioClip.Stop clears it again.
            activeClip.audio.loop = true;
        }
    }

    public void StopLoop(AudioClip clip)
    {
        if (activeLoops.ContainsKey(clip))
        {
            // Stops the player but keeps the mapping, so a later PlayAsLoop reuses the same
            // player.
            activeLoops[clip].Stop();
        }
    }

    public void PlayMusic(MusicID musicId)
    {
        PlayMusic(musicId, true);
    }

    public void PlayMusic(MusicID id, bool isLoop)
    {
        if (activeMusic.ContainsKey(id))
        {
            activeMusic[id].Stop();
            // Restarts an existing track from the beginning on its own player.
            activeMusic[id].Play(musicClips[(int)id], 0);
        }
        else
        {
            // Music bypasses the pool and uses priority 0, the most important level for an
            // AudioSource.
            ManagedAudioClip clip = ManagedAudioClip.Create(this);
            clip.Play(musicClips[(int)id], 0);
            activeMusic.Add(id, clip);
        }
        activeMusic[id].audio.loop = isLoop;  
        // A track started while music is off plays muted, so turning music on resumes it in place.
        activeMusic[id].audio.mute = !isMusicActive;
    }

    public void CrossfadeMusic(MusicID fromId, MusicID toId, float time)
    {
        // Without a current track there is nothing to fade from, so the target just starts.
        if (!activeMusic.ContainsKey(fromId))
        {
            PlayMusic(toId);
            return;
        }
        if (!activeMusic.ContainsKey(toId))
        {
            PlayMusic(toId);
        }
        // Starts the target at the source's sample position so both stay in step during the fade.
        activeMusic[toId].audio.timeSamples = activeMusic[fromId].audio.timeSamples;
        activeMusic[toId].audio.Play();
        // Cancels every fade and crossfade running on this manager, fade-outs included, before
        // starting the new one.
        StopAllCoroutines();
        StartCoroutine(CrossfadeRoutine(fromId, toId, time));
    }

    public void FadeOutAllMusic(float time)
    {
        FadeOutAllMusic(time, true);
    }

    public void FadeOutAllMusic(float time, bool stop)
    {
        foreach(MusicID id in activeMusic.Keys)
        {
            // Each track gets its own coroutine, and they run side by side.
            StartCoroutine(FadeoutRoutine(id, time, stop));
        }
    }

    public void FadeOutMusic(MusicID id, float time)
    {
        FadeOutMusic(id, time, true);
    }

    public void FadeOutMusic(MusicID id, float time, bool stop)
    {
        if (activeMusic.ContainsKey(id))
        {
             StartCoroutine(FadeoutRoutine(id, time, stop));
        }
    }

    private IEnumerator FadeoutRoutine(MusicID id, float time, bool stop)
    {
        // Measures real time, so fades keep going while Time.timeScale is 0.
        float startTime = Time.realtimeSinceStartup;
        ManagedAudioClip clip = activeMusic[id];
        float t = 0.0f;
        while (t < time)
        {
            // The player can be destroyed mid-fade, for example by StopMusic, and Unity's null
            // check then ends the loop.
            if (clip == null)
            {
                break;
            }
            // Linear ramp: with time 2, at t = 0.5 the volume is 0.75.
            clip.audio.volume = 1.0f - t/time;
            t = Time.realtimeSinceStartup - startTime;
            yield return 0;
        }
        if (clip != null)
        {
            if (stop)
            {
                StopMusic(id);
            }
            else
            {
                // A fade that does not stop restores full volume but leaves the track muted while
                // music is off.
                clip.audio.mute = !isMusicActive;
                clip.audio.volume = 1.0f;
            }
        }
    }

    private IEnumerator CrossfadeRoutine(MusicID fromId, MusicID toId, float time)
    {
        ManagedAudioClip fromClip = activeMusic[fromId];
        ManagedAudioClip toClip = activeMusic[toId];
        float t = 0.0f;
        while (t < time)
        {
            // The two volumes always sum to 1: with time 1, at t = 0.25 the target is at 0.25 and
            // the source at 0.75. t advances by Time.deltaTime, so it follows the game's time
            // scale.
            toClip.audio.volume = t / time;
            fromClip.audio.volume = 1.0f - toClip.audio.volume;
            t += Time.deltaTime;
            yield return 0;
        }
        toClip.audio.volume = 1.0f;
        // The source track is stopped and its player destroyed.
        StopMusic(fromId);
    }

    public void StopMusic(MusicID musicId)
    {
        if (activeMusic.ContainsKey(musicId))
        {
            activeMusic[musicId].Stop();
            // Destroys the player's GameObject and removes the entry, so a later PlayMusic creates
            // a new one.
            Destroy(activeMusic[musicId].gameObject);
            activeMusic.Remove(musicId);
        }
    }

    public void MuteMusic(MusicID id, bool mute)
    {
        if (activeMusic.ContainsKey(id))
        {
            activeMusic[id].audio.mute = mute;
        }
    }
}
