/*
 * Accumulates a list of points; AddPoint appends a new point and makes it the current one.
 */
using UnityEngine;
using System.Collections.Generic;

public class qb_Stroke 
{

	List<qb_Point> points;

	qb_Point curPoint;

	public qb_Stroke() {
		points = new List<qb_Point>();

	}

	public qb_Point AddPoint(Vector3 position, Vector3 upVector, Vector3 dirVector) {
		qb_Point newPoint = new qb_Point(position, upVector, dirVector);
		points.Add(newPoint);
		curPoint = newPoint;
		return curPoint;

	}

	/// <summary>
	/// Returns the live list, not a copy, so changes made by callers affect the stroke.
	/// </summary>
	public List<qb_Point> GetPoints() {
		return points;
	}

	public qb_Point GetCurPoint() {
		return curPoint;
	}
}
