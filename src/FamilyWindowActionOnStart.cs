/*
 * At Start, shows or hides the assigned window depending on IsShowWindow, so the inspector flag
 * sets the window's initial state.
 */
using UnityEngine;


public class FamilyWindowActionOnStart : MonoBehaviour
{
    public bool IsShowWindow;
    public ShowableWindow window;

    // Use this for initialization
    void Start()
    {
        if (IsShowWindow)
        {
            window.ShowWindow();
        }
        else
        {
            window.HideWindow();
        }
    }
}
