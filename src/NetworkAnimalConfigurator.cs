/*
 * When the scene is not multiplayer, strips the networking and network-only components from an
 * animal. In every case it then removes itself.
 */
using MalbersAnimations;
using UnityEngine;

public class NetworkAnimalConfigurator : MonoBehaviour
{
	private void Start()
	{
		if (!Velnotia.LoadingSceneController.IsMultiplayerScene)
		{
            DestroyComponent<PhotonAnimatorView>();
			DestroyComponent<PhotonTransformView>();
			DestroyComponent<PhotonView>();
			DestroyComponent<StatUpdater>();
			DestroyComponent<QuestChanger>();			
		}
		
		Destroy(this);
	}

	private void DestroyComponent<T>() where T : Component
	{
        var component = GetComponent<T>();
		if (component != null)
		{
			Destroy(component);
		}
		else
		{
			// A missing component is only logged, and the remaining removals still run.
			UnityLogger.Log.ErrF("Component not found: {0}", typeof(T));
		}
	}
}
