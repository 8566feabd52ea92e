/*
 * Changes a SimpleRotator's rotation while a pointer is held on this UI element. Start stores the
 * target's rotation, so the target must be assigned before then, as the subclasses do in Awake.
 * Pressing applies this component's rotation, and releasing restores the stored value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Velnotia
{
    public class ObjectButtonedRotator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [HideInInspector]
        public SimpleRotator target;
        public Vector3 rotation;

        Vector3 _initRotation;

        void Start()
        {
            _initRotation = target.rotation;
        }

        #region IPointerDownHandler implementation

        public void OnPointerDown (PointerEventData eventData)
        {
            target.rotation = rotation;
        }

        #endregion

        #region IPointerUpHandler implementation

        public void OnPointerUp (PointerEventData eventData)
        {
            target.rotation = _initRotation;
        }

        #endregion
    }
}
