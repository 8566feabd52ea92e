/*
 * Moves Projectile along a ballistic arc from this object to targetPos, then fires OnCompleted and
 * removes this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ThrowSimulation : MonoBehaviour {
	public float firingAngle = 45.0f;
	public float gravity = 9.8f;
	public UnityEvent OnCompleted;
	

	public Vector3 targetPos;

	//Projectile
	public Transform Projectile;
	Transform myTransform;

	void Awake() {
		myTransform = transform;
	}

    // Use this for initialization
    void Start () {
		StartCoroutine (SimulateProjectile ());
	}
	
	IEnumerator SimulateProjectile() {
		Projectile.position = myTransform.position + new Vector3(0, 0.0f, 0);

		float target_Distance = Vector3.Distance (Projectile.position, targetPos);
		// The range formula R = v²·sin(2θ)/g solved for v²: 10 units at 45° with gravity 9.8 gives
		// v² = 98, so v ≈ 9.9.
		float squaredVelocity = target_Distance / (Mathf.Sin (2 * firingAngle * Mathf.Deg2Rad) / gravity);

		float Vx = Mathf.Sqrt (squaredVelocity) * Mathf.Cos (firingAngle * Mathf.Deg2Rad);
		float Vy = Mathf.Sqrt (squaredVelocity) * Mathf.Sin (firingAngle * Mathf.Deg2Rad);

		// Horizontal distance over horizontal speed; the example gives Vx ≈ 7 and about 1.43 s.
		float flightDuration = target_Distance / Vx;

		Projectile.rotation = Quaternion.LookRotation (targetPos - Projectile.position);
		
		float elapse_time = 0;
	
		while (elapse_time < flightDuration) {
			// Local z heads to the target; y follows Vy − g·t.
			Projectile.Translate (0, (Vy - (gravity * elapse_time)) * Time.deltaTime, Vx * Time.deltaTime);					
			elapse_time += Time.deltaTime;
			yield return null;
		}

		if(OnCompleted != null){
			OnCompleted.Invoke();
		}
		
		Destroy(this);
	}
}
