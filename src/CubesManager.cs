using UnityEngine;

/// <summary>
/// Home-scene singleton that knows which cub is being cared for and finds its scene object.
/// </summary>
public class CubesManager : MonoBehaviour
{
    public static CubesManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public int CurrentCubId
    {
        get { return CubSystem.CurrentCubId; }
        set { CubSystem.CurrentCubId = value; }
    }

    /// <summary>
    /// The current cub's object that CubesCreator spawned (the menu copy carries the same id).
    /// </summary>
    public CubController CurrentCub
    {
        get { return Velnotia.CubesCreator.Instance.GetCub(CurrentCubId).GetComponent<CubController>(); }
    }
}
