/*
 * Sends pointer down and pointer up on a UI element to the InputController as a press and release
 * of the virtual button set in Name. The handler is fetched in Start, and fetching it creates the
 * controller if none exists yet.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UnityLogger;

namespace Assets.Scripts.Input
{
    public class UiButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        #region Static fields

        private static readonly ILog Log;

        #endregion

        public VButtonType Name;

        IButtonHandler _handler;

        static UiButton()
        {
            Log = LogManager.GetLogger("UiButton");
        }

        void Start()
        {
            _handler = InputController.I;
        }

        #region IPointerDownHandler implementation

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            _handler.ButtonPressed(Name);
        }

        #endregion

        #region IPointerUpHandler implementation

        public void OnPointerUp(PointerEventData eventData)
        {
            _handler.ButtonReleased(Name);
        }

        #endregion
    }
}
