/*
 * Serializable per-sector setting that holds only a relative selection weight, which defaults to
 * 100.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;


[Serializable]
public class FortuneWheelSector
{
    [Tooltip("Chance that this sector will be randomly selected")]
    public int Probability = 100;
}
