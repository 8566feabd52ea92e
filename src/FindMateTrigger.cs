// Game's own trigger that the mate prefab holds, spawned by GameFamilySpawner: the player reaching
// the mate that is not yet found finds it, and the family comes back at that place.
using UnityEngine;
using Velnotia;

public class FindMateTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (!RpgUtils.IsPlayer(other.gameObject) || RpgData.FindMate)
        {
            return;
        }

        RpgData.FindMate = true;
        AnalyticsController.FindMate();
        GameFamilySpawner.Instance.RespawnCheetahsInGame(transform.position);
    }
}
