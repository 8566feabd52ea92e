/*
 * Component with no behaviour; its constructor and Start are empty.
 */
using UnityEngine;

public class DailyMob : MonoBehaviour
{

    public DailyMob()
    {
    }

    void Start()
    {
    }
}
