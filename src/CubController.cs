using System;
using UnityEngine;
using Velnotia;

/// <summary>
/// A cub in the scene: plays its care animations, and shows the LOD model that fits the camera
/// distance, announcing each switch.
/// </summary>
[RequireComponent(typeof(AnimalBehaviorTest))]
public class CubController : MonoBehaviour
{
    [Serializable]
    public class LodGroup
    {
        public GameObject Model;
        public float MaxDistance;
    }

    public LodGroup[] LodGroups = new LodGroup[0];

    public Action<LodGroup> OnLodGroupChanged;

    private AnimalBehaviorTest _anim;
    private LodGroup _current;

    private void Awake()
    {
        _anim = GetComponent<AnimalBehaviorTest>();
    }

    private void Update()
    {
        var cam = Camera.main;
        if (cam == null || LodGroups.Length == 0)
        {
            return;
        }

        // The first group whose distance reaches the camera wins; past all of them the last one.
        var distance = Vector3.Distance(cam.transform.position, transform.position);
        var group = Array.Find(LodGroups, g => distance <= g.MaxDistance) ?? LodGroups[LodGroups.Length - 1];
        if (group == _current)
        {
            return;
        }

        _current = group;
        foreach (var g in LodGroups)
        {
            g.Model.SetActive(g == group);
        }

        if (OnLodGroupChanged != null) OnLodGroupChanged(group);
    }

    public void Chew()
    {
        _anim.Chew();
    }

    public void Joy()
    {
        _anim.Joy();
    }

    /// <summary>
    /// A completed session leaves the joy animation through the happy exit.
    /// </summary>
    public void EndJoy(bool completed)
    {
        _anim.EndJoy(completed ? 1 : 0);
    }

    public void OpenMouse()
    {
        _anim.OpenMouse();
    }

    public void Idle()
    {
        _anim.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_IDLE);
    }
}
