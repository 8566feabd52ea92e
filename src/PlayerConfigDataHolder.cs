/*
 * Player tuning asset. The field initializers only fill a newly created asset; after that, Unity
 * serializes and uses the values stored in the asset. The restore and drain values are per second.
 */
using UnityEngine;
using UnityEngine.Rendering;

[System.Serializable]
[CreateAssetMenu(fileName = "PlayerConfig", menuName = "Scriptables/Player config", order = 3)]
public class PlayerConfigDataHolder : ScriptableObject
{
    [Header("Stats speed (per second)")]
   public float HealthRestoreSpeed = 5; 
   public float EnergyRestoreSpeed = 5; 
   public float RunDecreaseEnergySpeed = 4;

   [Space]
   [Header("Stats per point")]
   public int HealthPerPoint =10;
   public int EnergyPerPoint =10;
   public int AttackPerPoint =10;

   [Space]
   [Header("Other")]
   public int MaxEnergy = 100;
   public float StealthAttackAngle = 40;
   public float RestoreStatsDelay = 5;

   [Space]
   [Header("Home Elements")]
   public int MasterCheeAttackInc = 5;
}
