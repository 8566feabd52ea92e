/*
 * Asset holding the phrases of one cutscene as an ordered array.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "GameConfig", menuName = "Scriptables/Cut scene data", order = 3)]
public class CutsceneData : ScriptableObject {
    public PhraseData[] data;
}
