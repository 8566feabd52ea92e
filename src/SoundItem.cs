/*
 * Serializable entry pairing a name with a clip, a 0–1 volume and a loop flag.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundItem
{
    public string clipName;
    public AudioClip clip;
    [Range(0,1)]
    public float clipVolume = 1;
    public bool isLooped;
}
