using UnityEngine;

/// <summary>
/// Simple singleton to know what scene is now
/// </summary>
public class SceneConfig:MonoBehaviour 
{
	public string SceneName;
	public static SceneConfig I;
	
	/// <summary>
	/// The most recently awakened instance becomes I.
	/// </summary>
	void Awake () {
		I = this;
	}
}
