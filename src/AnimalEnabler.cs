using Velnotia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityLogger;
using Velnotia.SimEngine;

public class AnimalEnabler : MonoBehaviour
{
    private readonly List<GameObject> _trackedAnimals = new List<GameObject>();
    private static ILog Log = LogManager.GetLogger("AnimalEnabler");
    /// <summary>
    /// Between the two distances nothing changes: at 50 units an active animal stays active and an
    /// inactive one stays inactive.
    /// </summary>
    private const float EnableDistance = 40f;
    private const float DisableDistance = 55f;

    #region Singleton

    private static AnimalEnabler _instance;

    /// <summary>
    /// If no instance is cached, this looks for one in the scene and otherwise creates a GameObject
    /// holding the component, whose Awake then starts the polling.
    /// </summary>
    public static AnimalEnabler I
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AnimalEnabler>();
                if (_instance == null)
                {
                    var animalsGO = new GameObject();
                    animalsGO.name = "AnimalEnabler";
                    _instance = animalsGO.AddComponent<AnimalEnabler>();
                }

            }
            return _instance;
        }
    }

    #endregion
    void Awake()
    {
        // A second instance removes only its own component, so the first instance keeps the
        // tracked list and the single polling loop.
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            Log.ErrF("Copy destroyed, object {0}", name);
        }
        else
        {
            _instance = this;
            StartCoroutine(CheckRoutine());
        }
    }

    private IEnumerator CheckRoutine()
    {
        // One wait object is created and reused on every pass of the loop.
        WaitForSeconds pause = new WaitForSeconds(0.5f);

        while (true)
        {
            yield return pause;
            CheckAnimals();
        }
    }

    private void CheckAnimals()
    {
        // Nothing is toggled until a player exists, so animals keep their current state.
        if (RpgPlayerController.Instance == null)
        {
            return;
        }
        var playerPosition = RpgPlayerController.Instance.transform;
        foreach (var animal in _trackedAnimals)
        {
            // Distance is measured in 3D. For example, an active animal at 60 units is disabled,
            // and an inactive one at 30 units is enabled.
            float distance = Vector3.Distance(animal.transform.position, playerPosition.position);
            if (distance > DisableDistance && animal.activeSelf)
            {
                animal.SetActive(false);
            }
            else if (distance < EnableDistance && !animal.activeSelf)
            {
                animal.SetActive(true);
            }
        }

    }

    public void StartTracking(GameObject g)
    {
        // Duplicates are not rejected: an object added twice is checked twice and needs two
        // StopTracking calls to leave the list.
        _trackedAnimals.Add(g);
    }
    public void StopTracking(GameObject g)
    {
        _trackedAnimals.Remove(g);
    }

    /// <summary>
    /// In the editor this draws the enable radius in green and the disable radius in red around the
    /// player.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        if (RpgPlayerController.Instance != null)
        {
            Gizmos.DrawWireSphere(RpgPlayerController.Instance.transform.position, EnableDistance);
        }

        Gizmos.color = Color.red;
        if (RpgPlayerController.Instance != null)
        {
            Gizmos.DrawWireSphere(RpgPlayerController.Instance.transform.position, DisableDistance);
        }
    }
}
