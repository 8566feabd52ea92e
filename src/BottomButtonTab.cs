/*
 * Holds the normal and pressed sprites of one bottom tab.
 */
using UnityEngine;

public class BottomButtonTab : MonoBehaviour
{
    public Sprite Active;
    public Sprite Pressed;
}
