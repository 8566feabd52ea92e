using UnityEngine;

/// <summary>
/// Base of the parts that let an animal deal with water.
/// </summary>
public abstract class AbstractWaterSystem : MonoBehaviour
{
}
