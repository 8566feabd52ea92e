/*
 * Keeps a set number of one named mob type alive in multiplayer. Only the master client that owns
 * this view acts, checking at Start and then every three seconds. A check counts the children of
 * the object tagged NetworkAnimals whose mob stats name matches, then spawns the shortfall as
 * scene objects at random terrain points inside a width-by-height rectangle around the spawner.
 */
using System;
using Velnotia;
using Velnotia.SimEngine;
using UnityEngine;

public class NetworkAnimalSpawner : Photon.MonoBehaviour
{
    private static readonly UnityLogger.ILog Log;
	public Color GizmoColor;
	
	static NetworkAnimalSpawner()
	{
		Log = UnityLogger.LogManager.GetLogger("NetworkAnimalSpawner");
		Log.Color = Color.green;
	}
	
	[SerializeField] private int _count = 1;
	[SerializeField] private string _mobName;
	private float _checkDelay = 3f;
	
	[SerializeField] private float _width = 20;
	[SerializeField] private float _height = 20;
	
	private float _timePassed;
	
	private Transform _animalGroup;

	public Transform AnimalGroup
	{
		get { return _animalGroup; }
	}
	
	public void Start()
	{
		var group = GameObject.FindGameObjectWithTag("NetworkAnimals");
		if (group == null)
		{
			Log.Err("Group object not found");
			return;
		}
		
		_animalGroup = group.transform;
		
		if (IsControlling)
		{
			PerformCheck();
		}
	}

    private bool IsControlling
    {
        get
        {
            return Velnotia.LoadingSceneController.IsMultiplayerScene && photonView.isMine &&
                   PhotonNetwork.isMasterClient;
        }
    }

    private void Update()
	{
        if (!IsControlling)
		{
			return;
		}

		_timePassed += Time.deltaTime;
		if (_timePassed > _checkDelay)
		{
			_timePassed = 0;
			PerformCheck();
		}
	}
	
	private void PerformCheck()
	{
        if (_animalGroup == null)
        {
            return;
        }

		// Example: with _count 3 and one matching mob, missingCount is 2, so two mobs spawn. More
		// matches than _count make the value negative, and the loop then spawns none.
		int missingCount = _count;

        foreach (Transform t in _animalGroup)
        {
			if (t.GetComponent<MobAi>().Stats.name == _mobName)
			{
				missingCount--;
			}
        }

		for (int i = 0; i < missingCount; i++)
		{
			SpawnMob();
		}
	}
	
	private void SpawnMob()
	{	
		float height = 300f;
		// With _width 20 and x at 100, posx falls between 90 and 110. The probe starts at height
		// 300, and the spawn is skipped when GetTerrainPoint returns false.
		float posx = transform.position.x - _width / 2 + UnityEngine.Random.Range(0, _width);
		float posz = transform.position.z - _height / 2 + UnityEngine.Random.Range(0, _height);
		Vector3 pos = new Vector3(posx, height, posz);
		
		Vector3 realPos=pos;
		
		bool found = Utils.GetTerrainPoint(pos, ref realPos);
		if (found)
		{
			PhotonNetwork.InstantiateSceneObject(_mobName, realPos, Quaternion.identity, 0, null);
		}
	}
	
	
	private void OnDrawGizmosSelected ()
	{
		Gizmos.color = GizmoColor;
		Gizmos.DrawCube (transform.position, new Vector3(_width, 80f, _height));
	}
}
