using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds, looping or one-shot music and the background music. Created on first use and
/// kept across scene loads. Clips are loaded from Resources by path.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager s_Instance;

    private AudioSource m_Effects;
    private AudioSource m_BgMusic;
    private float m_BgMusicVolume = 1;
    // One player per music path, so a path can be stopped by name.
    private Dictionary<string, AudioSource> m_Music = new Dictionary<string, AudioSource>();

    public static AudioManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                var go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<AudioManager>();
            }
            return s_Instance;
        }
    }

    public float bgMusicVolume
    {
        get { return m_BgMusicVolume; }
        set
        {
            m_BgMusicVolume = value;
            m_BgMusic.volume = value;
        }
    }

    private void Awake()
    {
        m_Effects = gameObject.AddComponent<AudioSource>();
        m_BgMusic = gameObject.AddComponent<AudioSource>();
        m_BgMusic.loop = true;
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (delay > 0)
        {
            StartCoroutine(PlayEffectLater(clip, volume, delay));
        }
        else
        {
            m_Effects.PlayOneShot(clip, volume);
        }
    }

    private IEnumerator PlayEffectLater(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        m_Effects.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// A path that is still playing is left alone unless restart is set.
    /// </summary>
    public void PlayMusic(string path, float volume = 1, bool loop = false, bool restart = false)
    {
        AudioSource source;
        if (!m_Music.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(path);
            m_Music[path] = source;
        }
        else if (source.isPlaying && !restart)
        {
            return;
        }
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (m_Music.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    public void PlayBgMusic(AudioClip clip)
    {
        m_BgMusic.clip = clip;
        m_BgMusic.volume = m_BgMusicVolume;
        m_BgMusic.Play();
    }
}
