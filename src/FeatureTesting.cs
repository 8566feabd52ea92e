/*
 * Debug keys: Tab adds 99 XP through the player's RPGSYS, and Space calls decHealth(10) on the
 * player controller's LS.
 */
using UnityEngine;

using Velnotia;

public class FeatureTesting : MonoBehaviour {

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {            
            RpgPlayerController.Instance.RPGSYS.IncXp(99);
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            RpgPlayerController.Instance.LS.decHealth(10);
        }
    }
}
