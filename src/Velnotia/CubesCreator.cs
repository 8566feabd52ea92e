/*
 * Spawns one scene object per cub at spawnPoint and keeps them by cub id. At Start it spawns every
 * cub in CubDatabase in cubIds order; while enabled, it also spawns each cub CubSystem reports as
 * added. Releasing a cub removes its data from CubDatabase, destroys its object and reports it to
 * analytics. Only the first instance is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using Velnotia.SimEngine;

namespace Velnotia
{
    public class CubesCreator : MonoBehaviour
    {
        public static CubesCreator Instance;

        public Transform spawnPoint;
        public GameObject CubPrefab;

        private Dictionary<int, GameObject> cubes = new Dictionary<int, GameObject>();

        private void OnEnable()
        {
            CubSystem.OnCubAdded += AddCub;
        }

        private void OnDisable()
        {
            CubSystem.OnCubAdded -= AddCub;
        }

        private
            void Awake()
        {
            // Destroy(this) removes only this component from a later copy, not its GameObject.
            if (Instance != null && Instance != this)
            {
                Debug.LogFormat("[{0}] : copy was deleted", name);
                Destroy(this);
                return;
            }

            Instance = this;
        }

        void Start()
        {
            for (int i = 0; i < CubDatabase.cubIds.Count; i++)
            {
                AddCub(CubDatabase.cubData[CubDatabase.cubIds[i]]);
            }
        }

        public GameObject GetCub(int id)
        {
            // An id with no spawned cub throws KeyNotFoundException.
            return cubes[id];
        }

        public void ReleaseCurrentCub()
        {
            RealeaseCub(CubSystem.CurrentCubId);
        }

        public bool RealeaseCub(int id)
        {
            bool removedData = CubDatabase.cubData.Remove(id);
            // An id missing from cubes throws here, after its data entry has already been removed
            // above.
            Destroy(cubes[id]);
            bool removedObject = cubes.Remove(id);
            AnalyticsController.ReleaseCub();
            // Returns true only when both the data entry and the object entry existed.
            return removedData && removedObject;
        }

        void AddCub(CubData data)
        {
            // The name is set on the prefab's Stats before Instantiate, so the new cub starts with
            // it.
            ConfigCub(CubPrefab, data);
            GameObject cub = Instantiate(CubPrefab, spawnPoint.position, spawnPoint.rotation);

            float scale = CubUtils.GetCubScaleByProgress(data.progress);
            cub.transform.localScale = new Vector3(scale, scale, scale);

            // for getting cub v2
            CubIdHolder cubIdHolder = cub.GetComponent<CubIdHolder>();
            cubIdHolder.Id = data.id.ToString();

            // Add throws ArgumentException if a cub with this id has already been spawned.
            cubes.Add(data.id, cub);
        }

        void ConfigCub(GameObject cub, CubData data)
        {
            Stats cubStats = cub.GetComponent<Stats>();
            cubStats.name = data.cubName;
        }
    }
}
