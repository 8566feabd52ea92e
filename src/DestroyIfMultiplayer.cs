/*
 * Removes its whole GameObject in multiplayer scenes, and otherwise removes only this component.
 */
using Velnotia;
using UnityEngine;

public class DestroyIfMultiplayer : MonoBehaviour
{
    public DestroyIfMultiplayer()
    {
    }

    void Awake()
    {
        if (LoadingSceneController.IsMultiplayerScene)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }
}
