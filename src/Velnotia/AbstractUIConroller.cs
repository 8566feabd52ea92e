/*
 * Base for windows that show and hide a Root object. Open plays a click, activates Root and then
 * calls the OnOpened hook. Close plays a click and hides Root through SetInfoWindow, which
 * subclasses may override to keep extra state in step.
 */
using UnityEngine;

namespace Velnotia
{
    public abstract class AbstractUIConroller : MonoBehaviour
    {
        public GameObject Root;

        public virtual void Open()
        {
            GlobalAudioManager.PlaySound("click");
            Root.SetActive(true);

            OnOpened();
        }

        public virtual void Close()
        {
            GlobalAudioManager.PlaySound("click");
            SetInfoWindow(false);
        }

        public virtual void SetInfoWindow(bool state)
        {
            Root.SetActive(state);
        }

        public virtual void OnOpened()
        {
            
        }
    }
}
