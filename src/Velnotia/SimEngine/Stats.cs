using UnityEngine;

namespace Velnotia.SimEngine
{
    /// <summary>
    /// An animal's combat and movement values; name identifies the kind of animal (remote stats,
    /// kill counts, spawners), and is carried by copies.
    /// </summary>
    public class Stats : MonoBehaviour
    {
        public new string name;

        public int maxHealth = 100;
        public float attack = 10f;
        public float critPercents;
        public float hitDistance = 2f;
        public float hitAngle = 60f;
        public float senseDistance = 15f;

        public float walkSpeed = 2f;
        public float runSpeed = 6f;
        public float turnSpeed = 120f;

        public int rewardXp;
        public int rewardMana;
        public int rewardHealth;
    }
}
