// Game's own follow camera: stays behind and above its target, easing its height and heading.
using UnityEngine;

namespace Velnotia.SimEngine
{
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;
        public float distance = 10f;
        public float height = 5f;
        public float rotationDamping = 3f;
        public float heightDamping = 2f;

        private void LateUpdate()
        {
            if (target == null)
            {
                return;
            }

            float wantedAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;
            float currentAngle = transform.eulerAngles.y;
            // The shorter way round, e.g. from 350 to 10 turns by +20.
            float delta = ((wantedAngle - currentAngle) % 360f + 540f) % 360f - 180f;
            float angle = currentAngle + delta * Mathf.Clamp01(rotationDamping * Time.deltaTime);
            float currentHeight = Mathf.Lerp(transform.position.y, wantedHeight, heightDamping * Time.deltaTime);

            Vector3 position = target.position - Quaternion.Euler(0, angle, 0) * Vector3.forward * distance;
            position.y = currentHeight;
            transform.position = position;
            transform.LookAt(target);
        }
    }
}
