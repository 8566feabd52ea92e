/*
 * Singleton set in Awake whose JoyCompleted forwards a finished play session to
 * CubSystem.PlayWithCurrentCub.
 */
using UnityEngine;

public class JoyController : MonoBehaviour
{
    public static JoyController Instance;

    public CurrentCubView _currentCubView;

    private void Awake()
    {
        Instance = this;
    }
    public void JoyCompleted()
    {
        CubSystem.PlayWithCurrentCub();
    }
}
