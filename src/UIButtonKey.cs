/*
 * Lets a keyboard key trigger a UI Button. In each frame where Key goes down, the button's onClick
 * listeners are invoked as if it had been clicked.
 */
using UnityEngine;
using UnityEngine.UI;


using UnityLogger;

[RequireComponent(typeof(Button))]
public class UIButtonKey : MonoBehaviour
{
    #region Static fields

    private static readonly ILog Log;

    #endregion

    public KeyCode Key;

    Button _btn;

    static UIButtonKey()
    {
        Log = LogManager.GetLogger("UIButtonKey");
    }

    void Awake()
    {
        _btn = GetComponent<Button>();


    }

    void Update()
    {
        if (Input.GetKeyDown(Key))
        {
            _btn.onClick.Invoke();
        }

    }

}
