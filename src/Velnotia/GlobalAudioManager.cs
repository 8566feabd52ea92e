/*
 * A static facade that forwards play and stop calls to one AudioManager. On first use it finds one
 * in the scene, or creates one on a new GameObject handed to Utils.DontDestroyOnLoad. The cached
 * reference is looked up again whenever Unity's null check reports it destroyed.
 */
using UnityEngine;
using Velnotia.SimEngine;

namespace Velnotia
{
    public static class GlobalAudioManager
    {

        private static AudioManager _impl;
        private static AudioManager Player
        {
            get
            {
                if (_impl == null)
                {
                    _impl = Object.FindObjectOfType<AudioManager>();
                    if (_impl == null)
                    {
                        _impl = new GameObject("AudioManager")
                            .AddComponent<AudioManager>();
                        // Only a newly created manager is passed here; an instance found in the
                        // scene is used as it is.
                        Utils.DontDestroyOnLoad(_impl.gameObject);
                    }
                }

                return _impl;
            }
        }

        public static void PlaySound(string soundName)
        {
            Player.PlaySound(soundName);
        }

        public static void StopSound(string soundName)
        {
            Player.StopSound(soundName);
        }

        public static void StopAllSounds()
        {
            Player.StopAllSounds();
        }
    }
}
