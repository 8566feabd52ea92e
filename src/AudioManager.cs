// Game's own sound player: plays the AudioConfig clips by name, one source per clip, at the saved
// sound level, and keeps the scene's music at the saved music level.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velnotia.SimEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;

    public AudioSource music;

    private readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
    private readonly Dictionary<AudioSource, float> _clipVolumes = new Dictionary<AudioSource, float>();
    private float _volume = 1f;
    private bool _muted;

    /// <summary>
    /// The scene's manager, or a new one that survives scene loads.
    /// </summary>
    public static AudioManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<AudioManager>();
            if (_instance == null)
            {
                _instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                Utils.DontDestroyOnLoad(_instance.gameObject);
            }
        }
        return _instance;
    }

    private void OnEnable()
    {
        RpgData.OnSoundChanged += ApplyVolume;
        RpgData.OnMusicChanged += ApplyMusicVolume;
        SceneManager.sceneLoaded += OnSceneLoaded;
        ApplyMusicVolume();
    }

    private void OnDisable()
    {
        RpgData.OnSoundChanged -= ApplyVolume;
        RpgData.OnMusicChanged -= ApplyMusicVolume;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Muting lasts for the scene it was asked in.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        _muted = false;
    }

    public void setVolume(float volume)
    {
        _volume = Mathf.Clamp01(volume);
        ApplyVolume();
    }

    public void muteOn()
    {
        _muted = true;
        StopAllSounds();
    }

    /// <summary>
    /// A looped clip already playing goes on; any other clip starts again.
    /// </summary>
    public void PlaySound(string soundName)
    {
        if (_muted)
        {
            return;
        }

        var item = AudioConfig.GetSoundByName(soundName);
        if (item == null)
        {
            Debug.LogError("No sound named " + soundName);
            return;
        }

        AudioSource source;
        if (!_sources.TryGetValue(soundName, out source) || source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            _sources[soundName] = source;
        }

        if (item.isLooped && source.isPlaying)
        {
            return;
        }

        source.clip = item.clip;
        source.loop = item.isLooped;
        _clipVolumes[source] = item.clipVolume;
        source.volume = item.clipVolume * _volume * RpgData.SoundLevel;
        source.Play();
    }

    public void StopSound(string soundName)
    {
        AudioSource source;
        if (_sources.TryGetValue(soundName, out source) && source != null)
        {
            source.Stop();
        }
    }

    public void StopAllSounds()
    {
        foreach (var source in _sources.Values)
        {
            if (source != null)
            {
                source.Stop();
            }
        }
    }

    private void ApplyVolume()
    {
        foreach (var pair in _clipVolumes)
        {
            if (pair.Key != null)
            {
                pair.Key.volume = pair.Value * _volume * RpgData.SoundLevel;
            }
        }
    }

    /// <summary>
    /// A manager made at run time by GetInstance has no music.
    /// </summary>
    private void ApplyMusicVolume()
    {
        if (music != null)
        {
            music.volume = RpgData.MusicLevel;
        }
    }
}
