/*
 * Holds a string id and passes each newly assigned value to OnIdChanged, even when the value is
 * unchanged.
 */
using UnityEngine;
using System;

public class CubIdHolder : MonoBehaviour 
{
	public Action<string> OnIdChanged;

    private string _id;
	public string Id
	{
		get { return _id; }

		set
		{
			_id = value;
			if (OnIdChanged != null)
				OnIdChanged(value);
		}
	}
}
