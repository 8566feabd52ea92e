/*
 * Orbits the camera around m_Target at a distance held between m_MinDistance and m_MaxDistance.
 * The orbit is driven by the mouse wheel, a one-finger drag, two-finger pinch or slide gestures,
 * and optional constant auto-rotation. Start aims the camera at the target and clamps the starting
 * distance. Each Update reads the current Euler angles back into yaw m_X and pitch m_Y, adjusts
 * them and m_Distance from input, and calls UpdatePosition to rebuild the transform when something
 * changed. m_OrbitSpeedDelayTime ramps from 0 to 1 across UpdatePosition calls and scales drag and
 * auto-rotation, so orbiting eases in after a touch begins.
 */
using UnityEngine;

/**
 *  "Free Orbit Camera"
 *  
 *  HOW TO USE
 *  Ensure script is applied to camera.
 *  Click and drag to orbit around a target object.
 *  Scroll to zoom in / out.
*/

public class FreePlayerCamera : MonoBehaviour
{
	public Transform m_Target;
	/// <summary>
	/// Current orbit radius; Start replaces this initial value with the real distance to the
	/// target, clamped to the min/max range.
	/// </summary>
	private float m_Distance = 10.0f;
	public float m_MinDistance = 5.0f;
	public float m_MaxDistance = 25.0f;
	public bool m_XInvert;
	public bool m_YInvert;
	public bool m_ZoomInvert;
	/// <summary>
	/// Touch drags scale yaw by m_XSpeed * 0.005 per pixel, and auto-rotation scales it by m_XSpeed
	/// * 0.02.
	/// </summary>
	public float m_XSpeed = 250.0f;
	public float m_YSpeed = 120.0f;
	public float m_ZoomSpeed = 5.0f;
	/// <summary>
	/// Pitch limits in degrees, applied through ClampAngle in UpdatePosition.
	/// </summary>
	public float m_YMinLimit = 1.0f;
	public float m_YMaxLimit = 70.0f;

	[Space(5.0f)]
	[Header("Auto rotation")]
	public bool isPermanentRotation;
	/// <summary>
	/// Added to yaw on every Update while isPermanentRotation is set, with no Time.deltaTime
	/// factor. With m_XSpeed 250 and the ramp at 1, a speed of 1 turns the camera 5 degrees per
	/// frame.
	/// </summary>
	public float permanentRotationSpeed;
	/// <summary>
	/// How fast the ramp climbs per second of UpdatePosition calls; with 2, the ramp reaches 1
	/// after half a second.
	/// </summary>
	public float m_OrbitSpeedMultiplier = 2.0f;
	private float m_X;
	private float m_Y;
	/// <summary>
	/// Ramp from 0 to 1 that multiplies orbit deltas; ScrollByTouch resets it to 0 when a touch
	/// begins or ends.
	/// </summary>
	private float m_OrbitSpeedDelayTime;
	
	// Zooming pinch variables.
	private float m_CurrDist;
	private float m_LastDist;
	/// <summary>
	/// Cached between frames and refreshed only for Moved or Stationary touches, so a touch in its
	/// Began frame reuses the previous values.
	/// </summary>
	private Vector2 m_CurrTouch1 = Vector2.zero;	// pinch zoom
	private Vector2 m_LastTouch1 = Vector2.zero;
	private Vector2 m_CurrTouch2 = Vector2.zero;
	private Vector2 m_LastTouch2 = Vector2.zero;
	public ZoomMethod m_ZoomMethod = ZoomMethod.PinchZoom;
	/// <summary>
	/// Set once a two-finger gesture starts off the UI while the player is not moving; it keeps its
	/// value across frames until reassigned.
	/// </summary>
	private bool _canZoom = false;
	/// <summary>
	/// Whether the current drag finger started off the UI; the one-touch and two-touch paths share
	/// it.
	/// </summary>
	private bool _isScrolling = false;
	/// <summary>
	/// Which of two touches (0 or 1) drives orbiting while the player is moving.
	/// </summary>
	private int _scrollTouchIndex = -1;
	
	// Use this for initialization
	void Start ()
	{
		// Set up starting orbit values (based on camera's looking at the target mesh)
		gameObject.transform.LookAt(m_Target);
		// LookAt runs first so these angles point at the target; Euler y becomes yaw and x becomes
		// pitch.
		Vector3 vecTemp = transform.eulerAngles;
		m_X = vecTemp.y;
		m_Y = vecTemp.x;
		
		// Ensure max distance is larger than min distance
		if(m_MaxDistance < m_MinDistance)
		{
			// Guarantees the max is above the min; for example, min 30 and max 25 become max 31.
			m_MaxDistance = m_MinDistance + 1;
		}
		
		if(m_MinDistance > m_MaxDistance)
		{
			m_MinDistance = m_MaxDistance + 1;
		}
		
		// Initialize distance
		m_Distance = Vector3.Distance(transform.position, m_Target.transform.position);
		
		// A camera placed 30 units away with max 25 starts at 25, and UpdatePosition then moves it
		// in.
		if (m_Distance < m_MinDistance)
		{
			m_Distance = m_MinDistance;
		}
		else if(m_Distance > m_MaxDistance)
		{
			m_Distance = m_MaxDistance;
		}
		
		// Initialize rigidbody
		if(GetComponent<Rigidbody>())
		{
			// Freezing physics rotation keeps a Rigidbody from turning the camera away from the
			// orbit that UpdatePosition sets.
			GetComponent<Rigidbody>().freezeRotation = true;
		}
		
		// Calculate position of camera
		UpdatePosition();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Re-reading the angles each frame restores the yaw and pitch applied last frame and
		// adopts any rotation set elsewhere; eulerAngles reports values in 0..360.
		Vector3 vecTemp = transform.eulerAngles;
		m_X = vecTemp.y;
		m_Y = vecTemp.x;

		// When the target has been destroyed, end update loop
		if (!m_Target) {
			// Unity's overloaded bool check treats a destroyed target as false.
			return;
		}

		// shouldUpdatePosition marks a distance change, shouldUpdateOrbit an angle change, and
		// needZooom stops the mouse wheel from also zooming in a frame that handled a two-finger
		// gesture.
		bool shouldUpdatePosition = false;
		bool shouldUpdateOrbit = false;
		bool needZooom = false;

		// Pinch the screen to zoom in or out.
		if (Input.touchCount == 2) {
			if (m_ZoomMethod == ZoomMethod.PinchZoom) {
				if (Input.touchCount != 2) {
					m_CurrDist = 0.0f;
					m_LastDist = 0.0f;
				}
				
				if (Input.touchCount == 2) {
					Touch t1 = Input.GetTouch(0);
					Touch t2 = Input.GetTouch(1);
					
					// Check if we're currently moving.
					if (Velnotia.RpgPlayerController.Instance.IsMoving) {
						// If we just touched, check if we touched the scroll area.
						if (t1.phase == TouchPhase.Began) {
							// While the player moves, the finger that has just begun off the UI
							// becomes the orbit finger. If both begin in the same frame, t1 is
							// checked first and wins.
							if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t1.fingerId)) {
								_scrollTouchIndex = 0;
								_isScrolling = true;
							} else {
								_isScrolling = false;
							}
						} else if (t2.phase == TouchPhase.Began) {
							if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t2.fingerId)) {
								_scrollTouchIndex = 1;
								_isScrolling = true;
							} else {
								_isScrolling = false;
							}
						}
						
						// Perform scrolling;
						if (_isScrolling) {
							Touch t = _scrollTouchIndex == 0 ? t1 : t2;
							ScrollByTouch(t, ref shouldUpdateOrbit);
							UpdatePosition();
						}
						
						// While moving, two touches never zoom. This return also skips the wheel,
						// auto-rotation and the final UpdatePosition, which already ran above when
						// scrolling.
						return;
					} else {
						// We're currently not moving.
						if (_isScrolling) {
							// Checks the touch that just began, falling back to t2; off the UI
							// enables zoom, over the UI stops scrolling.
							Touch t = t1.phase == TouchPhase.Began ? t1 : t2;
							if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t.fingerId)) {
								_canZoom = true;
							} else {
								_isScrolling = false;
							}
						} else {
							// Zoom is enabled here only when both fingers begin in the same frame
							// and neither lies over the UI.
							if (t1.phase == TouchPhase.Began && t2.phase == TouchPhase.Began) {
								if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t1.fingerId) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t2.fingerId)) {
									_canZoom = true;
								} else {
									_canZoom = false;
								}
							}
						}
						
						// Check if we can zoom.
						if (!_canZoom) {
							// Leaves Update entirely, so there is no wheel, auto-rotation or
							// repositioning this frame.
							return;
						}
					}
					
					needZooom = true;
					
					shouldUpdatePosition = true;
					
					// Check if we started on the UI.
					for (int i = 0; i < Input.touchCount; i++) {
						Touch t = Input.GetTouch(i);
						// Any finger over the UI aborts the whole frame before the distance
						// changes.
						if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t.fingerId)) {
							return;
						}
						
						if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) {
							if (i == 0) {
								m_CurrTouch1 = t.position;
								m_LastTouch1 = m_CurrTouch1 - t.deltaPosition;
							} else {
								m_CurrTouch2 = t.position;
								m_LastTouch2 = m_CurrTouch2 - t.deltaPosition;
							}
						}
					}
					
					// Spreading the fingers makes the current gap larger, so scrollValue is
					// negative and the camera moves in. For example, a gap growing from 200 to 220
					// px gives -20, and with m_ZoomSpeed 5 the distance changes by -20 * 5 * 0.01
					// = -1 unit.
					m_CurrDist = Vector2.Distance(m_CurrTouch1, m_CurrTouch2);
					m_LastDist = Vector2.Distance(m_LastTouch1, m_LastTouch2);
					float scrollValue = m_LastDist - m_CurrDist;

					if (m_ZoomInvert) {
						scrollValue *= -1;
					}

					m_Distance += scrollValue * m_ZoomSpeed * 0.01f;
					
					if (m_Distance < m_MinDistance)
					{
						m_Distance = m_MinDistance;				 
					}
					else if(m_Distance > m_MaxDistance)
					{
						m_Distance = m_MaxDistance;
					}
				}
			} else if (m_ZoomMethod == ZoomMethod.SlideZoom) {
				if (Input.touchCount != 2) {
					m_CurrDist = 0.0f;
					m_LastDist = 0.0f;
				} 
				
				if (Input.touchCount == 2) {
					shouldUpdatePosition = true;
					needZooom = true;
					
					// Check if we started on the UI.
					for (int i = 0; i < Input.touchCount; i++) {
						Touch t = Input.GetTouch(i);
						if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t.fingerId)) {
							return;
						}
						
						if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) {
							if (i == 0) {
								m_CurrTouch1 = t.position;
								m_LastTouch1 = m_CurrTouch1 - t.deltaPosition;
							} else {
								m_CurrTouch2 = t.position;
								m_LastTouch2 = m_CurrTouch2 - t.deltaPosition;
							}
						}
					}
					
					// Slide zoom acts only when the finger gap changes by less than 2 px, meaning
					// both fingers move together. The change in their average y then drives zoom:
					// both moving up 10 px gives scrollValue -10, or -0.5 units with m_ZoomSpeed
					// 5.
					float dif = Vector2.Distance(m_LastTouch1, m_LastTouch2) - Vector2.Distance(m_CurrTouch1, m_CurrTouch2);
					if (dif > -2 && dif < 2) {
						shouldUpdatePosition = true;
						needZooom = true;
						
						m_CurrDist = (m_CurrTouch1.y + m_CurrTouch2.y) / 2;
						m_LastDist = (m_LastTouch1.y + m_LastTouch2.y) / 2;
						float scrollValue = m_LastDist - m_CurrDist;
					
						if (m_ZoomInvert) 
						{
							scrollValue *= -1;
						}

						m_Distance += scrollValue * m_ZoomSpeed * 0.01f;
					
						if (m_Distance < m_MinDistance)
						{
							m_Distance = m_MinDistance;				 
						}
						else if(m_Distance > m_MaxDistance)
						{
							m_Distance = m_MaxDistance;
						}
					}
				}
			}
		}
		
		if (!needZooom) {
			// Update position if player is using the scroll wheel on a PC.
			if ((Input.GetAxis("Mouse ScrollWheel") < -0.01f || Input.GetAxis("Mouse ScrollWheel") > 0.01f)) {
				shouldUpdatePosition = true;
				
				float scrollValue = Input.GetAxis("Mouse ScrollWheel"); 
				
				if (m_ZoomInvert) {
					scrollValue *= -1;
				}

				m_Distance -= scrollValue * m_ZoomSpeed;
				if (m_Distance < m_MinDistance) {
					m_Distance = m_MinDistance;
				} else if(m_Distance > m_MaxDistance) {
					m_Distance = m_MaxDistance;
				}
			}
		}
		
		// Rotate the camera around the target automatically.
		if (isPermanentRotation) {
			shouldUpdateOrbit = true;
			
			float rotationSpeed = permanentRotationSpeed;
			if (m_XInvert) {
				rotationSpeed *= -1;
			}
			
			// Scaled by the same ramp as dragging, so auto-rotation slows to nothing just after a
			// touch begins or ends.
			m_X += rotationSpeed * m_XSpeed * 0.02f * m_OrbitSpeedDelayTime;
		}

		// Single touch controls
		bool isOneTouch = false;
		if (Input.touchCount == 1) {
			isOneTouch = true;
			Touch touch = Input.GetTouch(0);
			
			if (touch.phase == TouchPhase.Began) {
				// Whether a single-finger drag orbits is decided once, in its Began frame, by
				// whether it started over the UI.
				_isScrolling = !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId);
			}
			
			if (_isScrolling) {
				ScrollByTouch(touch, ref shouldUpdateOrbit);
			}
		}
		
		// Update the camera position.
		if (shouldUpdatePosition || shouldUpdateOrbit) {
			// Besides Start and the moving-drag path, this is the only place the ramp advances, so
			// the ramp grows only on frames that move the camera.
			UpdatePosition();
		}
	}
	
	/// <summary>
	/// Began and Ended/Canceled reset the ramp so each drag starts slow, and Ended/Canceled also
	/// end scrolling. A Stationary touch changes nothing.
	/// </summary>
	private void ScrollByTouch(Touch touch, ref bool shouldUpdateOrbit) {
		if (touch.phase == TouchPhase.Began) {
			m_OrbitSpeedDelayTime = 0;	// Orbit by single touch.
		} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
			m_OrbitSpeedDelayTime = 0;
			_isScrolling = false;
		} else  if (touch.phase == TouchPhase.Moved && _isScrolling) {
			shouldUpdateOrbit = true;
			
			float xDeltaPos = touch.deltaPosition.x;
			float yDeltaPos = touch.deltaPosition.y;
			
			// If invert is enabled, move invert values.
			if (m_XInvert) {
				xDeltaPos *= -1;
			}
			
			if (m_YInvert) {
				yDeltaPos *= -1;
			}
			
			// A finger moving 20 px right, with the ramp at 1 and m_XSpeed 250, adds 20 * 250 *
			// 0.005 = 25 degrees of yaw. Dragging up lowers pitch.
			m_X += xDeltaPos * m_XSpeed * 0.005f * m_OrbitSpeedDelayTime;
			m_Y -= yDeltaPos * m_YSpeed * 0.005f * m_OrbitSpeedDelayTime;
		}
	}


	void UpdatePosition() {
		// Ramp example: at 60 fps with multiplier 2, each call adds about 0.033, so the ramp
		// reaches 1 after about 30 calls.
		m_OrbitSpeedDelayTime += Time.deltaTime * m_OrbitSpeedMultiplier;
		if (m_OrbitSpeedDelayTime > 1f) {
			m_OrbitSpeedDelayTime = 1.0f;
		}
		
		// Pitch is held between m_YMinLimit and m_YMaxLimit degrees.
		m_Y = ClampAngle(m_Y, m_YMinLimit, m_YMaxLimit);
		
		// Rotating the offset (0, 0, -distance) places the camera behind the target along its own
		// forward axis, so it keeps facing the target. Yaw 0, pitch 0 and distance 10 put it at
		// the target plus (0, 0, -10).
		Quaternion rotation = Quaternion.Euler(m_Y, m_X, 0);
		Vector3 position = new Vector3(0, 0, -m_Distance);
		Vector3 worldPosition = (rotation * position) + m_Target.position;
		
		transform.rotation = rotation;
		transform.position = worldPosition;
	}
	
	// Clamps the angle between a min and max range.
	static float ClampAngle (float angle, float min, float max) {
		// Wraps once only beyond ±360, then clamps. For example, 400 becomes 40 and stays 40,
		// while -370 becomes -10 and clamps to 1 under the default limits.
		if (angle < -360) {
			angle += 360;
		}
		if (angle > 360) {
			angle -= 360;
		}
		return Mathf.Clamp (angle, min, max);
	}

	/// <summary>
	/// Selected in the inspector or through SetZoomMethod; it affects only two-touch input.
	/// </summary>
	public enum ZoomMethod {
		PinchZoom = 1,
		SlideZoom = 2
	};
	
	public void SetZoomMethod(ZoomMethod zoomMethod) {
		m_ZoomMethod = zoomMethod;
	}
}
