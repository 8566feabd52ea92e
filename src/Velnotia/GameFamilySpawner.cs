/*
 * Spawns the player's mate and cubs according to RpgData's flags and tracks each spawned object so
 * a respawn can remove them first. Awake sets the singleton, resets CubUtils.ShiftPosition and
 * fills any unassigned spawn points from named markers. Start spawns at those markers unless the
 * scene is multiplayer. The RespawnCheetahsInGame overloads delete the previous mate and tracked
 * objects, then spawn again either at the markers or around a given position. Cubs appear only
 * when hunting with family.
 */
using System.Collections.Generic;
using Velnotia.SimEngine;
using UnityEngine;

namespace Velnotia
{
    public class GameFamilySpawner : MonoBehaviour
    {
        public static GameFamilySpawner Instance;
        [Header("Mate configuration")] public Transform SpawnCubsPoint;
        public Transform SpawnMateFoundPoint;
        public Transform SpawnMateNotFoundPoint;
        public GameObject MatePrefab;
        public GameObject CubPrefab;
        private GameObject mate;
        /// <summary>
        /// Invoked after each mate is instantiated.
        /// </summary>
        public System.Action OnMateCreated;
        /// <summary>
        /// Holds the mate and cubs created so far and is emptied on respawn.
        /// </summary>
        private readonly List<GameObject> _createdObjects = new List<GameObject>();

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(this);
                Debug.LogFormat("[{0}] deleted the copy of instance", name);
                return;
            }

            Instance = this;
            CubUtils.ShiftPosition = 0;
            FindPositions();
        }

        private void Start()
        {
            InitFamilyState();
        }

        public void RespawnCheetahsInGame()
        {
            DeleteMate();
            DeleteCreatedCheetahs();
            InitFamilyState();
        }

        public void RespawnCheetahsInGame(Vector3 pos)
        {
            DeleteMate();
            DeleteCreatedCheetahs();
            CreateFamilyInPos(pos);
        }

        /// <summary>
        /// Hunting with a found mate puts the mate at pos; hunting without one puts it at the
        /// not-found marker instead. Not hunting and not found spawns only that marker mate, and
        /// not hunting but found spawns nothing.
        /// </summary>
        public void CreateFamilyInPos(Vector3 pos)
        {
            if (RpgData.IsHuntingWithFamily)
            {
                if (RpgData.FindMate)
                {
                    CreateMate(pos);
                }
                else
                {
                    CreateUnfounedMate();
                }
                CreateCubs(pos);
            }
            else if (!RpgData.FindMate)
            {
                CreateUnfounedMate();
            }
        }
        private void FindPositions()
        {
            if (SpawnCubsPoint == null)
            {
                // Markers are looked up only for points left empty in the inspector.
                SpawnCubsPoint = Utils.FindMarkerTransform("CubsPos");
            }

            if (SpawnMateFoundPoint == null)
            {
                SpawnMateFoundPoint = Utils.FindMarkerTransform("MateFoundPos");
            }

            if (SpawnMateNotFoundPoint == null)
            {
                SpawnMateNotFoundPoint = Utils.FindMarkerTransform("MateNotFoundPos");
            }
        }

        private void InitFamilyState()
        {
            // Multiplayer scenes skip spawning here and in the parameterless respawn; the position
            // overload does not check this.
            if (LoadingSceneController.IsMultiplayerScene)
            {
                return;
            }
            
            if (RpgData.IsHuntingWithFamily)
            {
                if (RpgData.FindMate)
                {
                    CreateAlreadyFoundMate();
                }
                else
                {
                    CreateUnfounedMate();
                }

                CreateCubsInGameScene();
            }
            else if (!RpgData.FindMate)
            {
                CreateUnfounedMate();
            }
        }

        private void DeleteCreatedCheetahs()
        {
            // The mate is in this list too, so it is destroyed along with the cubs.
            _createdObjects.ForEach(chee => { Destroy(chee); });
            _createdObjects.RemoveAll(o => o != null);
        }

        private void CreateCubs(Vector3 pos)
        {
            for (int i = 0; i < CubDatabase.cubIds.Count; ++i)
            {
                // Cubs step diagonally from pos: cub i sits at +(i + 0.5) on x and z, so the third
                // cub is offset by 2.5.
                var tmpPos = new Vector3(pos.x + i + 0.5f, pos.y, pos.z + i + 0.5f);
                var cub = Instantiate(CubPrefab, tmpPos, Quaternion.Euler(Vector3.zero));
                // Order follows CubDatabase.cubIds. The prefab must carry a CubIdHolder and a
                // child TextMesh for the name label, and scale comes from the cub's progress.
                CubData tmpData = CubDatabase.cubData[CubDatabase.cubIds[i]];
                CubIdHolder cid = cub.GetComponent<CubIdHolder>();
                cid.Id = CubDatabase.cubIds[i].ToString();
                float scale = CubUtils.GetCubScaleByProgress(tmpData.progress);
                cub.transform.localScale = new Vector3(scale, scale, scale);
                cub.GetComponentInChildren<TextMesh>().text = tmpData.cubName;
                _createdObjects.Add(cub);
            }
        }

        private void CreateCubsInGameScene()
        {
            CreateCubs(SpawnCubsPoint.position);
        }

        private void CreateAlreadyFoundMate()
        {
            CreateMate(SpawnMateFoundPoint.position);
        }

        private void CreateUnfounedMate()
        {
            CreateMate(SpawnMateNotFoundPoint.position);
        }

        private void CreateMate(Vector3 pos)
        {
            // The mate spawns only when the found-mate marker exists, whichever position was
            // passed.
            if (SpawnMateFoundPoint != null)
            {
                mate = Instantiate(MatePrefab, pos, Quaternion.Euler(Vector3.zero));
                _createdObjects.Add(mate);
                if (OnMateCreated != null) OnMateCreated();
            }
        }

        private void DeleteMate()
        {
            // Only the most recent mate is referenced here.
            if (mate != null)
            {
                Destroy(mate);
            }
        }
    }
}
