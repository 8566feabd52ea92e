/*
 * Plain holder for distance, angle and an attack flag.
 */
using UnityEngine;

public class CombatData {

	public CombatData () {
	}

    public float Distance { get; set; }

    public float Angle { get; set; }

    public bool CanAttack { get; set; }
}
