/*
 * Base for button behaviours: subclasses implement OnBtnClick, which stays subscribed to the
 * sibling Button's onClick only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public abstract class AbstractButton : MonoBehaviour
{
    private LazyLoadProperty<Button> _btn = new LazyLoadProperty<Button>();

    public Button Btn
    {
        get
        {
            // The Button is looked up once; the flag is set first, so a missing Button logs a
            // single error and later reads return the cached null.
            if (!_btn.isInited)
            {
                _btn.isInited = true;
                _btn.value = GetComponent<Button>();
                if (_btn.value == null)
                {
                    Debug.LogError("Component missong: " + name);
                }
            }
            return _btn.value;
        }
    }

    protected void OnEnable()
    {
        Btn.onClick.AddListener(OnBtnClick);        
    }

    protected void OnDisable()
    {
        Btn.onClick.RemoveListener(OnBtnClick);
    }

    public abstract void OnBtnClick();
}
