/*
 * Orbits the camera around target at a fixed radius and height. Update turns triggers and
 * one-finger swipes into yaw. RotateBy, LookAtPos and LookAtVec only add to a pending angle in
 * _deltaAngle, and FixedUpdate spends that angle at rotationSpeed degrees per second, keeps the
 * yaw within 0..360, and places and rotates the camera from it.
 */
using Velnotia;
using UnityEngine;
using UnityEngine.EventSystems;

public class RpgCameraController : MonoBehaviour
{
    public static RpgCameraController Instance;

    public Transform target;
    public float damping = 3f;
    public float rotationSpeed = 120f;
    public float camGroundAngle;
    public float camRotationAngle;
    public float radius;
    public float height;

    public bool isSmooth;

    public int multiplier = 10;

    private float _deltaAngle;
    // swype input
    private Vector3 lastPos;
    private Vector2 lastTouchPos;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (!GameController.Instance.IsRunning
            || DialogController.Instance.DialogActive)
        {
            return;
        }

        var trig1 = Input.GetAxis("LeftTrigger");
        var trig2 = Input.GetAxis("RightTrigger");

        if (trig1 == 1f)
        {
            // Triggers change yaw directly at 120 degrees per second, bypassing the pending angle,
            // and only at full press, because the test is exact equality with 1.
            camRotationAngle += 120 * Time.deltaTime;
        }
        if (trig2 == 1f)
        {
            camRotationAngle -= 120 * Time.deltaTime;
        }

        var vAxis = CnControls.CnInputManager.GetAxis("Vertical");
        var hAxis = CnControls.CnInputManager.GetAxis("Horizontal");
        bool isMoving = Mathf.Abs(vAxis) > 0.1f || Mathf.Abs(hAxis) > 0.1f;

        bool isSwype = false;
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            lastTouchPos = Input.GetTouch(0).position;
        }

        isSwype = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved;

        // Swipes rotate only when the touch is not over UI and the movement stick is idle. For
        // example, a 54-pixel drag on a 1080-pixel-wide screen with multiplier 10 and
        // rotationSpeed 120 queues 0.05 * 10 * 120 = 60 degrees.
        if (isSwype && !EventSystem.current.IsPointerOverGameObject() && !isMoving)
        {
            int screenWidth = Screen.width;
            float dx = 0.0f;
            Vector2 currentPos = Input.GetTouch(0).position;
            dx = currentPos.x - lastTouchPos.x;
            lastTouchPos = currentPos;

            var dxPercent = dx / screenWidth;
            var angle = dxPercent * multiplier * rotationSpeed;
            RotateBy(angle);
        }
    }

    public void LookAtPos(Vector3 pos)
    {
        Vector3 toPos = pos - transform.position;
        Vector2 focusPosXZ = new Vector2(toPos.x, toPos.z);
        Vector2 forwardXZ = new Vector2(transform.forward.x, transform.forward.z);
        float angle = Vector2.SignedAngle(focusPosXZ, forwardXZ);

        RotateBy(angle);
    }

    public void LookAtVec(Vector3 vec)
    {
        Vector2 vecPosXZ = new Vector2(vec.x, vec.z);
        Vector2 av = Vector2.up;

        float side = Vector2.Dot(vecPosXZ, Vector2.right);
        float angle = Vector2.Angle(vecPosXZ, av);

        // Angle only gives 0..180 from the +z axis, so directions with negative x are mapped to
        // 180..360. For example, vec (-1,0,0) gives 270; with camRotationAngle 10 the difference
        // of 260 wraps to -100, the shorter turn.
        if (side < 0) angle = 360 - angle;
        float camAngle = angle - camRotationAngle;

        if (camAngle > 180) camAngle -= 360;
        else if (camAngle < -180) camAngle += 360;

        RotateBy(camAngle);
    }

    public void RotateBy(float angle)
    {
        _deltaAngle += angle;
    }

    private void FixedUpdate()
    {
        // C# % keeps the sign, so -30 stays -30 here, and the next line turns it into 330.
        camRotationAngle %= 360.0f;
        if (camRotationAngle < 0.0f)
        {
            camRotationAngle = 360.0f + camRotationAngle;
        }

        if (_deltaAngle != 0)
        {
            float deltaAngle = rotationSpeed * Time.fixedDeltaTime;
            if (_deltaAngle < 0)
            {
                deltaAngle *= -1;
            }

            camRotationAngle += deltaAngle;

            _deltaAngle -= deltaAngle;
            // With rotationSpeed 120 and fixedDeltaTime 0.02, each step turns 2.4 degrees. A
            // queued 30 stops after 11 steps at 26.4, once less than 5 remain.
            if (Mathf.Abs(_deltaAngle) < 5)
            {
                _deltaAngle = 0;
            }
        }

        transform.rotation = Quaternion.Euler(camGroundAngle, camRotationAngle, 0);

        Vector3 cameraPos = target.position;
        cameraPos.y = cameraPos.y + height;
        // Yaw 0 puts the camera radius units toward negative z from the target and yaw 90 toward
        // negative x, so the camera stays behind the direction it faces.
        cameraPos.x = cameraPos.x - radius * Mathf.Sin(Mathf.Deg2Rad * camRotationAngle);
        cameraPos.z = cameraPos.z - radius * Mathf.Cos(Mathf.Deg2Rad * camRotationAngle);

        if (isSmooth == true)
        {
            transform.position = Vector3.Lerp(transform.position, cameraPos, Time.deltaTime * damping);
        }
        else
        {
            transform.position = cameraPos;
        }
    }
}
