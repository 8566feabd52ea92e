using UnityEngine;

/// <summary>
/// Puts the eat trigger on a killed prey so the player can eat it there.
/// </summary>
public static class EatPreySystem
{
    public static GameObject SpawnTrigger(GameObject prey)
    {
        return Object.Instantiate(PrefabManager.EatPreyTrigger, prey.transform.position, prey.transform.rotation, prey.transform);
    }
}
