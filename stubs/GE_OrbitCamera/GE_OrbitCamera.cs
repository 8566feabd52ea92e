// Stand-in for the GE_OrbitCamera asset script: holds its orbit target.
using UnityEngine;

public class GE_OrbitCamera : MonoBehaviour
{
    public Transform m_Target;
}
