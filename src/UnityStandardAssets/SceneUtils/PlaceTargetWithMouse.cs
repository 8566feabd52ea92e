using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
    // This simple script demonstrates how to place a target using a raycast on click
    // This might be useful for non mobile platforms
    // Attach or remove this script from target objects
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public GameObject setTargetOn;
        public float surfaceOffset = 1.5f;
        
        private void Update()
        {
            if (!Input.GetMouseButtonDown(0)) {
                return;
            }
            
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // A click that hits nothing leaves the target where it is.
            if (!Physics.Raycast(ray, out hit)) {
                return;
            }
                        
            // Lifts the target off the surface along its normal; with offset 1.5, a hit at y=0 on
            // flat ground gives y=1.5.
            transform.position = hit.point + hit.normal * surfaceOffset;
            
            if (setTargetOn != null) {
                setTargetOn.SendMessage ("SetTarget", transform);
            }
        }
    }
}
