/*
 * Draggable ham: each touched frame, a ray from the first touch decides whether the pointer is
 * over something on the Cubs layer. Dragging stops any return move, opens the cub's mouth and
 * follows the pointer. Releasing over a cub feeds it through FeedController and destroys the ham;
 * otherwise the ham glides back to where it started and the cub goes idle.
 */
using System.Collections;
using UnityEngine;

namespace Velnotia {
    public class HamController : MonoBehaviour
    {
        public float timeToComeBack;

        private bool _isCanEat;

        private Vector3 _startPosition;

        private Coroutine _coroutine;

        private void Start()
        {
            _startPosition = transform.position;
        }

        private void Update()
        {
            if (Input.touchCount != 0)
            {
                Touch touch = Input.touches[0];
                var ray = Camera.main.ScreenPointToRay(touch.position);
                // Hits up to 100 units away count; the flag keeps its last value on frames with no
                // touch, so OnUp uses the result from the last touched frame.
                if (Physics.Raycast(ray, out var hit, 100f, LayerMask.GetMask("Cubs")))
                {
                    _isCanEat = true;
                }
                else
                {
                    _isCanEat = false;
                }
            }
        }

        public void OnDrag()
        {
            // Stops a running return move so it does not pull the ham away from the pointer.
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }

            if (CubesManager.Instance != null)
            {
                CubesManager.Instance.CurrentCub.OpenMouse();
            }
            transform.position = Input.mousePosition;
        }

        public void OnUp()
        {
            if (_isCanEat)
            {
                FeedController.Instance.Eat();
                Destroy(gameObject);
            }
            else
            {
                _coroutine = StartCoroutine(Transition());
                if (CubesManager.Instance != null)
                {
                    CubesManager.Instance.CurrentCub.Idle();
                }
            }
        }

        private IEnumerator Transition()
        {
            float t = 0.0f;
            while (t < 1.0f)
            {
                t += Time.deltaTime * (Time.timeScale / timeToComeBack);

                // Lerping from the current position with a growing t moves quickly at first and
                // lands exactly on the start when t reaches 1, after about timeToComeBack seconds.
                transform.position = Vector3.Lerp(transform.position, _startPosition, t);

                yield return 0;
            }
        }
    }
}
