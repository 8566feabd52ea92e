/*
 * Serializable phrase entry holding a key, English and Russian clips, and a length.
 */
using UnityEngine;

[System.Serializable]
public class PhraseData {
	public string phraseKey;

	public AudioClip audioEn;

	public AudioClip audioRu;

	public float audioLength = 1f;
}
