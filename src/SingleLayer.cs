/*
 * Serializable single layer index with its bit mask; Set ignores values outside 1 to 31, and layer
 * 8 gives mask 256.
 */
using System;
using UnityEngine;

[Serializable]
public class SingleLayer {
    [SerializeField] private int m_LayerIndex;
    public int LayerIndex {
        get { return m_LayerIndex; }
    }
    public void Set(int _layerIndex) {
        if (_layerIndex > 0 && _layerIndex < 32) {
            m_LayerIndex = _layerIndex;
        }
    }
    public int Mask {
        get { return 1 << m_LayerIndex; }
    }
}
