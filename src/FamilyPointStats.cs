using UnityEngine;

/// <summary>
/// The point near the player where the family gathers; companions slow down to the player's pace
/// inside SmallRadius and hurry back once outside BigRadius.
/// </summary>
public class FamilyPointStats : MonoBehaviour
{
    public float SmallRadius = 1.5f;
    public float BigRadius = 4f;
}
