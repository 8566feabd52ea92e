/*
 * Loads the audio config asset from Resources/Config once, in the static constructor, and returns
 * the first SoundItem whose clipName equals the given name. The empty Init only forces that load.
 */
using UnityEngine;

public static class AudioConfig
{
    private static AudioConfigDataHolder _data;

    static AudioConfig()
    {
        _data = (AudioConfigDataHolder)Resources.Load("Config/AudioConfig");
        if (_data == null)
        {
            Debug.LogError("Can't load player config");
        }
    }

    public static void Init()
    {

    }


    public static SoundItem GetSoundByName(string soundName) {
        return _data.soundClips.Find(t => t.clipName == soundName);
    }
}
