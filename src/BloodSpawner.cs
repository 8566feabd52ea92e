using UnityEngine;

public class BloodSpawner : MonoBehaviour {

    ///<summary>
    /// An array with Blood Prefabs that can be spawned
    ///</summary>
    public GameObject[] bloodPrefs;

    ///<summary>
    /// Spawns blood
    ///</summary>
    public void SpawnBlood() {

        //random choose Blood
        GameObject blood = Instantiate(bloodPrefs[Random.Range(0, bloodPrefs.Length)]);
        Vector3 pos = this.transform.position;
        // X and z follow this object, but the height is fixed whatever this object's height is.
        pos.y = 100.005f;
        blood.transform.position = pos;
    }

}
