/*
 * Before the base class's Start captures the target's rotation, points the rotator at the
 * SimpleRotator on the shared cub menu object. If either object is missing, the target stays
 * unset.
 */
using UnityEngine;

namespace Velnotia
{
    public class MenuCubRotator : ObjectButtonedRotator
    {
        void Awake()
        {
            if(GeneralActions.Instance != null && GeneralActions.Instance.SharedCubMenuGO != null)
                target = GeneralActions.Instance.SharedCubMenuGO.GetComponent<SimpleRotator>();
        }
    }
}
