/*
 * Pairs a raycast success flag with the hit it produced.
 */
using UnityEngine;

public class qb_RaycastResult {

	public bool success;
	public RaycastHit hit;

	public qb_RaycastResult(bool success, RaycastHit hit) {

		this.success = success;
		this.hit = hit;
	}
}
