/*
 * Asset type holding the SoundItem list that AudioConfig loads and searches by clip name.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
[CreateAssetMenu(fileName = "AudioConfigConfig", menuName = "Scriptables/Audio/AudioConfig", order = 3)]
public class AudioConfigDataHolder : ScriptableObject
{
    public List<SoundItem> soundClips;
}
