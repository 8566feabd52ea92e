/*
 * Adds one to RpgData.TotalCubsRised for each cub that CubSystem reports as added while this
 * component is enabled.
 */
using UnityEngine;

public class MasterDataController : MonoBehaviour {

    void OnEnable()
    {
        CubSystem.OnCubAdded += AddCub;
    }

    void OnDisable()
    {
        CubSystem.OnCubAdded -= AddCub;
    }

    void AddCub(CubData data)
    {
        RpgData.TotalCubsRised++;
    }

}
