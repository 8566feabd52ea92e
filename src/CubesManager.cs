using UnityEngine;

/// <summary>
/// Home-scene singleton that knows which cub is being cared for and finds its scene object.
/// </summary>
public class CubesManager : MonoBehaviour
{
    public static CubesManager Instance;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    public int CurrentCubId
    {
        get { return CubSystem.CurrentCubId; }
        set { CubSystem.CurrentCubId = value; }
    }

    /// <summary>
    /// The scene cub whose CubIdHolder carries the current id, or null when none is spawned.
    /// </summary>
    public CubController CurrentCub
    {
        get
        {
            var id = CurrentCubId.ToString();
            foreach (CubIdHolder holder in FindObjectsOfType(typeof(CubIdHolder)))
            {
                if (holder.Id == id)
                {
                    return holder.GetComponent<CubController>();
                }
            }
            return null;
        }
    }
}
