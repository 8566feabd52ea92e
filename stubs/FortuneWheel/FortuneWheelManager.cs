// Stand-in for the fortune-wheel asset's FortuneWheelManager: turns to the asked (or a random) sector over
// SpinDuration seconds and raises OnSpinOver with that sector (1-based).
using System;
using UnityEngine;

public class FortuneWheelManager : MonoBehaviour
{
    public int SectorsCount = 8;
    public float SpinDuration = 4f;

    public event Action<int> OnSpinOver;

    int _sector;
    float _elapsed;
    float _angle;
    float _startAngle;
    float _finalAngle;
    bool _spinning;

    /// <summary>index is the sector to land on, 1 to SectorsCount; -1 picks one at random.</summary>
    public void TurnWheel(int index = -1)
    {
        _sector = index > 0 ? index : UnityEngine.Random.Range(1, SectorsCount + 1);
        _startAngle = _angle % 360f;
        float sectorAngle = 360f / SectorsCount * (_sector - 1);
        // A few full turns, then stop with the sector at the top.
        _finalAngle = 360f * 5 + sectorAngle;
        _elapsed = 0f;
        _spinning = true;
    }

    void Update()
    {
        if (!_spinning)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(_elapsed / SpinDuration);
        float eased = 1f - (1f - t) * (1f - t);
        _angle = Mathf.Lerp(_startAngle, _finalAngle, eased);
        transform.rotation = Quaternion.Euler(0f, 0f, _angle);
        if (t >= 1f)
        {
            _spinning = false;
            if (OnSpinOver != null)
            {
                OnSpinOver(_sector);
            }
        }
    }
}
