/*
 * Wraps one AudioSource as a reusable, prioritised player owned by a SoundManager; Create builds
 * it as a child of the manager, and Play and Stop drive it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ManagedAudioClip : MonoBehaviour
{
    public int Priority
    {
        get
        {
            return audio.priority;
        }
        set
        {
            audio.priority = value;
        }
    }

    public bool IsPlaying
    {
        get
        {
            return audio.isPlaying;
        }
    }

    public SoundManager soundManager;

    public static ManagedAudioClip Create(SoundManager manager)
    {
        GameObject clipObject = new GameObject(GetName(null));
        ManagedAudioClip clip = clipObject.AddComponent<ManagedAudioClip>();
        clip.soundManager = manager;
        // playOnAwake is turned off so the new source stays silent until Play.
        clip.audio.playOnAwake = false;
        clipObject.transform.parent = manager.transform;
        return clip;
    }

    private static string GetName(AudioClip clip)
    {
        string clipName = clip == null ? "empty" : clip.name;
        return "Audio - " + clipName;
    }

    public void Play(AudioClip clip, int priority)
    {
        // Renames the GameObject after the clip it plays, for example "Audio - empty" for null.
        name = GetName(clip);
        Priority = priority;
        audio.clip = clip;
        audio.Play();
    }

    public void Stop()
    {
        audio.Stop();
        // Clears loop and volume changes made by loops and fades, so a reused player starts clean.
        audio.loop = false;
        audio.volume = 1;
    }
}
