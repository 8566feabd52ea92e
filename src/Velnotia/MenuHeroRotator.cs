/*
 * Sets the rotator's target to the SimpleRotator on the player's menu object in Awake, but only
 * when that object exists.
 */
using UnityEngine;

namespace Velnotia
{
    public class MenuHeroRotator : ObjectButtonedRotator
    {
        void Awake()
        {
            if(GeneralActions.Instance != null && GeneralActions.Instance.PlayerMenuGO != null)
                target = GeneralActions.Instance.PlayerMenuGO.GetComponent<SimpleRotator>();
        }
    }
}
