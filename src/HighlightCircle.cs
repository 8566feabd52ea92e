/*
 * Hides the required sprite in Awake and lets callers show or hide it; Enable and Disable need
 * Awake to have run first.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class HighlightCircle : MonoBehaviour
{
    SpriteRenderer _sprite;

    void Awake()
    {
        _sprite = GetComponent<SpriteRenderer>();
        _sprite.enabled = false;
    }

    public void Enable()
    {
        _sprite.enabled = true;
    }

    public void Disable()
    {
        _sprite.enabled = false;
    }
}
