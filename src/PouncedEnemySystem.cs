using UnityEngine;

/// <summary>
/// Shows the stunned sign over a pounced enemy; the sign follows the enemy until destroyed.
/// </summary>
public static class PouncedEnemySystem
{
    public static GameObject SpawnSign(GameObject enemy)
    {
        return Object.Instantiate(PrefabManager.DummySign, enemy.transform.position, Quaternion.identity, enemy.transform);
    }
}
