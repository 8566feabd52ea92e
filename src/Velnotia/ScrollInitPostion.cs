/*
 * Sets the attached Scrollbar to 1 each time the object is enabled, waiting until the end of the
 * frame before writing the value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class ScrollInitPostion : MonoBehaviour
    {
        private Scrollbar _scrollbar;

        void Start()
        {
            // Start runs after the first OnEnable, but the end-of-frame wait lets that first reset
            // see the scrollbar found here.
            _scrollbar = GetComponent<Scrollbar>();
        }

        void OnEnable()
        {
            SetUpInitPossition();
        }

        private void SetUpInitPossition()
        {
            StartCoroutine(setUpInitPossition());
        }

        private IEnumerator setUpInitPossition()
        {
            yield return new WaitForEndOfFrame();

            _scrollbar.value = 1f;
        }
    }
}
