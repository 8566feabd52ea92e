/*
 * Asset listing the dev-mode features that DevModeController reports as enabled.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DevModeSettings", menuName = "Scriptables/DevModeSettings", order = 10)]
[System.Serializable]
public class DevModeSettings : ScriptableObject
{
    public DevModeFeature[] EnabledFeatures;
}
