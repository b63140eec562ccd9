/*
 * Plays sound effects and tracked music from a singleton that is created on first use and kept
 * across scene loads. Every effect goes through the one AudioSource added with the instance,
 * either at once or after a coroutine delay. Each PlayMusic call adds its own AudioSource to the
 * same object and returns an id for it, which StopMusicByGUID takes; StopMusicByPath finds those
 * ids by clip. Sources that have stopped playing are cleared only at the next PlayMusic call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;

    private AudioSource m_effectSource;
    private Dictionary<string, AudioSource> m_musics = new Dictionary<string, AudioSource>();
    private int m_musicCount;

    public static AudioManager Instance
    {
        get
        {
            // m_instance and m_effectSource are assigned only here, so an AudioManager component
            // added any other way has no effect source.
            if (m_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
                m_instance.m_effectSource = go.AddComponent<AudioSource>();
            }
            return m_instance;
        }
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        PlaySoundEffect(Resources.Load<AudioClip>(path), volume, delay);
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1, float delay = 0)
    {
        // A delay of zero or less plays the clip at once.
        if (delay > 0)
        {
            StartCoroutine(PlayDelayed(clip, volume, delay));
        }
        else
        {
            m_effectSource.PlayOneShot(clip, volume);
        }
    }

    IEnumerator PlayDelayed(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        m_effectSource.PlayOneShot(clip, volume);
    }

    public string PlayMusic(string path, float volume = 1, bool loop = false, bool single = false)
    {
        return PlayMusic(Resources.Load<AudioClip>(path), volume, loop, single);
    }

    public string PlayMusic(AudioClip clip, float volume = 1, bool loop = false, bool single = false)
    {
        // Loops over a copy so entries can be removed from m_musics inside the loop.
        foreach (KeyValuePair<string, AudioSource> music in new List<KeyValuePair<string, AudioSource>>(m_musics))
        {
            // A source that is no longer playing is destroyed here, so its id is no longer known
            // to StopMusicByGUID.
            if (!music.Value.isPlaying)
            {
                Destroy(music.Value);
                m_musics.Remove(music.Key);
            }
            else if (single && music.Value.clip == clip)
            {
                // With single set, a clip that is already playing is not started again; the caller
                // gets the id it already has.
                return music.Key;
            }
        }

        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();

        // The counter only grows, giving music1, music2 and so on, so no id is handed out twice.
        string id = "music" + (++m_musicCount);
        m_musics[id] = source;
        return id;
    }

    public void StopMusicByPath(string path)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        foreach (KeyValuePair<string, AudioSource> music in new List<KeyValuePair<string, AudioSource>>(m_musics))
        {
            // Every tracked source playing the loaded clip is stopped, not just the first one
            // found.
            if (music.Value.clip && music.Value.clip == clip)
            {
                StopMusicByGUID(music.Key);
            }
        }
    }

    public void StopMusicByGUID(string id)
    {
        AudioSource source;
        if (m_musics.TryGetValue(id, out source))
        {
            source.Stop();
            Destroy(source);
            m_musics.Remove(id);
        }
    }
}
